/*
 * Ties a piece's game state (definition, color, durability, drop state) to a pooled GameObject
 * that shows it. Setting PD or calling Reset swaps the visual through ChangePiece, which returns
 * the old object to BMPool and takes a new one by mold name. Destroy lowers durability and plays a
 * hit or destroy effect. It adds the score now or after the effect delay, then either releases or
 * rebuilds the piece, or hands off to the owner board's panel. Drop and the highlight methods
 * animate and tint the current object, using tween ids derived from its instance id and the scale
 * captured in orgScale.
 */
using PriveLio.Diagnostics;
using DG.Tweening;
using System;
using UnityEngine;

/// <summary>
/// 게임에 배치되는 피스
/// </summary>
public class GamePiece
{
    /// <summary>
    /// Drop sets DROP, and the completion callback of the drop tween sets STABLE again; IsStable
    /// reads this state.
    /// </summary>
    public enum STATE
    {
        STABLE,
        DROP,
    }

    public bool isHit;
    public bool isComboHit;
    public bool isSpecial;
    public bool isJustSpawn;

	/// <summary>
	/// MatchPump sets this to BOARD_ALL on the last matched piece; Reset puts it back to NONE.
	/// </summary>
	public PERFORMPOWER ComboPerformPower = PERFORMPOWER.NONE;
    public int ColorIndex { get; set; }
    public int DestroyScore { get; set; }

	public object previewData;
	public object originalData;

    private bool isPreview;
    public bool IsPreview
    {
        get { return isPreview; }
        set { isPreview = value; }
    }
    /// <summary>
    /// Captured in ChangePiece after auto-scaling; drop, bounce and highlight code restore the
    /// piece to this scale.
    /// </summary>
    private Vector3 orgScale;
    private STATE state = STATE.STABLE;
    public STATE State {
        get { return state;  }
        private set {
            if (state == value) return;

            state = value;
        }
    }

    private GameManager GM { get { return JMFUtils.GM; } }
    private Transform pieceTransform;
    public Transform PieceTransform { get { return pieceTransform; } }

    private Material PieceMaterial;
    public Material material {
        get
        {
            return PieceMaterial;
        }

        set
        {
            PieceMaterial = value;
        }
    }

    private SpriteRenderer glowLight;

    private GameObject piece;
    /// <summary>
    /// A non-null object bound to an owned piece gets its Block owner set, is snapped to the board
    /// position, and has its transform, glow material and glow light cached. Setting null clears
    /// only this reference, and the cached transform, material and light still refer to the old
    /// object.
    /// </summary>
    public GameObject GO
    {
        get
        {
            return piece;
        }
        private set
        {
            piece = value;
            if (piece != null && Owner != null)
            {
                var block = piece.GetComponent<Block>();
                block.Owner = this;
                pieceTransform = piece.transform;
                Position = Owner.Position;
                PieceMaterial = block.glowMaterial;
                glowLight = block.glowLight;
            }
        }
    }
    Board owner;
    /// <summary>
    /// Keeps the pooled object's PieceTracker point in step with the new owner's point.
    /// </summary>
    public Board Owner
    {
        get
        {
            return owner;
        }
        set
        {
            if (owner == value) return;

            owner = value;
            if (GO != null)
            {
                GO.GetComponent<PieceTracker>().PT = owner.PT;
            }
        }
    }

    PieceDefinition pd;
    public PieceDefinition PD
    {
        get
        {
            return pd;
        }

        // A non-null definition rebuilds the visual from the mold at ColorIndex. Null only clears
        // the field, so Destroy and Remove can detach the definition without creating an object.
        private set
        {
            if (pd == value) return;

            pd = value;
            if (pd != null)
            {
                Debugger.Assert(ColorIndex < pd.skin.Length, "PieceDefinition.PD : Color index is wrong.");
                ChangePiece(pd.GetMold(ColorIndex).name);
            }
        }
    }

    public Vector3 Position
    {
        get
        {
            if (GO == null) return Vector3.zero;
            return pieceTransform.position;
        }
        set
        {
            if (GO == null) return;
            pieceTransform.position = value;
        }
    }

    public Vector3 LocalPosition
    {
        get
        {
            if (GO == null) return Vector3.zero;
            return pieceTransform.localPosition;
        }
        set
        {
            // Unlike Position, which ignores writes when there is no object, this asserts that the
            // object exists.
            Debugger.Assert(GO != null, "GamePiece.LocalPosition : GO is null");
            pieceTransform.localPosition = value;
        }
    }

    /// <summary>
    /// -1 is the floor. The setter clamps lower values, so lowering 0 gives -1, and lowering -1
    /// stays at -1.
    /// </summary>
    int durability = -1;
    public int Durability
    {
        get
        {
            return durability;
        }
        set
        {
            value = Mathf.Max(-1, value);
            if (durability == value) return;

            durability = value;
        }
    }

    public float velocity;

    public bool IsStable
    {
        get
        {
            return State == STATE.STABLE;
        }
    }

    public GamePiece(Board _Owner)
    {
        Owner = _Owner;
    }

    /// <summary>
    /// Reset here needs Owner already set, because it writes Owner.IsThirdSpecial and ChangePiece
    /// reads Owner.PT.
    /// </summary>
    public GamePiece(Board _Owner, PieceDefinition _pd, int _colorIndex, int _durability)
    {
        Owner = _Owner;
        Reset(_pd, _colorIndex, _durability);
    }

    /// <summary>
    /// An out-of-range durability is clamped into 0..skin.Length-1. With three skins, -1 becomes 0
    /// and 5 becomes 2. Invalidate passes -1 for specials, which becomes 0.
    /// </summary>
    public void Reset(PieceDefinition _pd, int _colorIndex, int _durability, bool _isPreview=false, bool _isOn = false)
    {
        Debugger.Assert(_pd != null, "GamePiece.Reset : PieceDefinition is null.");
        if (_durability < 0 || _durability > _pd.skin.Length)
        {
            _durability = Mathf.Clamp(_durability, 0, _pd.skin.Length-1);
        }
        isHit = false;
        isComboHit = false;
        ComboPerformPower = PERFORMPOWER.NONE;
        State = STATE.STABLE;
        velocity = GM.startVelocity;

        // PieceDefinition을 가장 먼저 셋팅
        this.pd = _pd;
        // The backing field is written instead of PD so the setter does not run ChangePiece early;
        // the single ChangePiece below picks the mold once.
        ColorIndex = _colorIndex;
        durability = _durability;
        DestroyScore = PD.destroyScore;
        Owner.IsThirdSpecial = false;
        // Durability chooses the mold first: durability 2 uses mold 1. Mystery pieces take their
        // color from the definition and overwrite ColorIndex. Other pieces use their color mold.
        if (durability > 0)
        {
            ChangePiece(PD.GetMold(Durability - 1).name);
        }
        else if (PD is MisteriousPiece)
        {
            int _colorType = PD.GetColorOfMystery(this);
            ColorIndex = _colorType;
            ChangePiece(PD.GetMold(_colorType).name);
        }
        else
        {
            ChangePiece(PD.GetMold(ColorIndex).name);
        }

		// Preview pieces get the dimmed or lit tint. Other pieces are reset to opaque white with
		// the glow off, but only when a material exists.
		if (_isPreview)
		{
			SetHighLight(_isOn);
		}
		else
		{
			if (PieceMaterial != null)
			{
				PieceMaterial.SetColor("_Color", Color.white);
				if (glowLight != null)
				{
					glowLight.enabled = false;
				}
			}
		}
    }

	/// <summary>
	/// On gives opaque white. Off gives alpha 0.6, or 1 if HighLight has turned isLightOn on. The
	/// glow light is switched off in every case.
	/// </summary>
	private void SetHighLight(bool isOn)
	{
		var _color = Color.white;

		if (isOn) { }
		else
		{
			_color.a = 0.6f;
			if (isLightOn)
				_color.a = 1f;
		}

		if (PieceMaterial != null)
		{
			PieceMaterial.SetColor("_Color", _color);
		}

		if (glowLight != null)
		{
			glowLight.enabled = false;
		}
	}

	/// <summary>
	/// Returns the score at once: 0 when the piece only took a hit. The score is added to the game
	/// here or after the effect delay, and the panel hand-off below returns its own result instead.
	/// </summary>
	public int Destroy(bool isByMatch, PERFORMPOWER _performPower, bool force, bool isShowEffect, Action onComplete = null)
	{
        Debugger.Assert(PD != null, "GamePiece.Destroy : PieceDefinition is null.");
        Debugger.Assert(GO != null, "GamePiece.Destroy : GameObject is null.");

        float delayTime = 0f;
        int score = 0;

        // The definition and object are copied because PD and GO may be cleared below, before the
        // effect and cleanup use them.
        PieceDefinition _pd = PD;
        GameObject _piece = GO;

        // Example: 2 becomes 1, which is still above 0, so only a hit effect plays. 1 becomes 0,
        // and 0 or -1 becomes -1, and both take the destroy path.
        Durability--;

        if (Durability > 0)
        {
            delayTime = PD.ShowHitEffect(this);
        }
        else
		{
			if(isShowEffect)
				delayTime = PD.ShowDestroyEffect(this);
			else
				delayTime = PD.ShowDestroyEffect(this);


			if (_performPower != PERFORMPOWER.NONE)
			{
                PD.PerformPower(this, _performPower);
			}

            score = DestroyScore;
			score += PD.FireOnPieceDestroy(this, isByMatch);
        }

        // Leaf and ant pieces score with no color.
        int _colorIndex = ColorIndex;
        if (PD is LeafPiece || PD is AntPiece)
            _colorIndex = (int)PIECE_COLOR.none;

        // Ordinary definitions detach the piece here. The old object stays in _piece so Invalidate
        // can release it or rebuild it.
        if (!Owner.PND.IsPieceEffectAndDestroy())
        {
            PD = null;
            GO = null;
        }

        // With an effect delay, cleanup and jewel collection happen now, and only the score and
        // onComplete wait for the delay on a DOTween sequence.
        if ( delayTime > 0f )
        {
            if (!Owner.PND.IsPieceEffectAndDestroy()) {
                Invalidate(_piece, _pd);

                // 정액 채집으로 인한 득점 처리
                if (_pd.isDestroyable)
                {
                    GM.CollectJewel(_piece, _pd, Owner.PT, _colorIndex);
                }
            }
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(delayTime);
			sequence.AppendCallback(() => {
                // 점수 처리
                if (score > 0)
                {
                    GM.IncreaseScore(score, Owner.PT, _colorIndex);
                }
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
        else
        {
            // 점수 처리
            if (score > 0)
            {
                // With no delay, scoring, cleanup and the callback all run during this call.
                GM.IncreaseScore(score, Owner.PT, _colorIndex);
            }

            if (!Owner.PND.IsPieceEffectAndDestroy())
            {
                Invalidate(_piece, _pd);

                // 개미미션달성
                if (PD is AntPiece)
                {
                    GM.AnimateAntBossMission(Owner, 0);
                }
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }

        // Definitions marked effect-and-destroy keep the piece and destroy the board's panel
        // instead. When that succeeds, the board is flagged for a drop check, and a panel whose
        // durability falls below 0 fires its destroyed event.
        if (Owner.PND.IsPieceEffectAndDestroy())
        {
            return Owner.Panel.Destroy(isByMatch, false, -1, (success) =>
            {
                if (success) // 낙하 체크
                {
                    Owner.IsNeedDropCheck = true;
                    if(Owner.Panel.Durability < 0)
                    {
                        Owner.PND.FireOnPanelDestroyed(Owner);
                    }
                }
            });
        }

        return score;
    }

    public void Remove()
	{
		Remove(0f, null);
    }

    /// <summary>
    /// The piece is detached at once so the board reads as empty, while the captured object is
    /// returned to the pool only after the delay.
    /// </summary>
    public void Remove(float delay, Action onComplete)
    {
        var _go = GO;
        PD = null;
        GO = null;

        if (delay > 0f)
        {
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(delay);
            sequence.AppendCallback(() =>
            {
                RemovePiece(_go);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
        else
        {
            RemovePiece(_go);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    public void Drop(bool isEndOfDrop, bool isDropFromSide, Action onComplete = null)
    {
        Debugger.Assert(GO != null, "GamePiece.Drop GO is null.");

        // Bonus mode uses a fixed speed. Otherwise speed grows by gravity times frame time on each
        // drop call, capped at maxVelocity. SetSpeedBased below reads this value as units per
        // second.
        if (GM.State == JMF_GAMESTATE.BONUS)
        {
            velocity = GM.bonusDropVelocity;
        }
        else
        {
            velocity += Time.deltaTime * GM.gravity;
        }
        velocity = Mathf.Min(GM.maxVelocity, velocity);
        var targetPos = Owner.Position;
        // Keeps the current depth so that only x and y move toward the board.
        targetPos.z = pieceTransform.position.z;

        State = STATE.DROP;

        // Tween ids are the instance id plus an offset: +0 the move, +1 finished and +2 (the landing
        // bounce) killed before a new drop starts.
        if (DOTween.IsTweening(GO.GetInstanceID()+1))
        {
            DOTween.Complete(GO.GetInstanceID()+1);
        }

        if (DOTween.IsTweening(GO.GetInstanceID() + 2))
        {
            DOTween.Kill(GO.GetInstanceID() + 2, false);
        }
        var startTween = pieceTransform
            .DOMove(targetPos, velocity)
            .SetSpeedBased()
            .SetEase(Ease.Linear)
            .SetId(GO.GetInstanceID());

        Vector3 expandScale = Vector3.zero;

        // Stretch amount = (velocity - startVelocity) / (maxVelocity - startVelocity), capped at
        // sloshingRatio. With start 5, max 15, velocity 10 and sloshing 0.3, 0.5 is capped to 0.3,
        // so x is scaled by 0.7 and y by 1.3.
        if (GM.useJellyBounce && !isDropFromSide)
        {
            float jellyRatio = Mathf.Min(GM.sloshingRatio, (velocity - GM.startVelocity) / (GM.maxVelocity - GM.startVelocity));
            expandScale = orgScale * jellyRatio;
            pieceTransform.localScale = new Vector3(orgScale.x - expandScale.x, orgScale.y + expandScale.y, orgScale.z);
        }

        // Only the last drop of a fall, and not a side slide, gets the bounce. The bounce sequence
        // uses id +2 so that a new Drop or RemovePiece can kill it.
        if (isEndOfDrop && !isDropFromSide)
            {
                startTween.OnComplete(() =>
                {
                    velocity = GM.startVelocity;
                    var sequence = DOTween.Sequence().SetId(pieceTransform.gameObject.GetInstanceID() + 2);
                    // Rises Size times bounceRatio. Two yoyo loops go up and back down over 2 ×
                    // bounceDuration, and the squash plays in the first half and the restore in
                    // the second.
                    var endPos = targetPos + Vector3.up * GM.Size * GM.bounceRatio;
                    var bounceUpTween = pieceTransform.DOMove(endPos, GM.bounceDuration)
                        .SetEase(Ease.OutQuad)
                        .SetLoops(2, LoopType.Yoyo);
                    sequence.Append(bounceUpTween);

                    if (GM.useJellyBounce)
                    {
                        var squashScale = new Vector3(orgScale.x * (1f + GM.sloshingRatio), orgScale.y * (1f - GM.sloshingRatio), orgScale.z);
                        sequence.Insert(0f, pieceTransform.DOScale(squashScale, GM.bounceDuration).SetEase(Ease.OutQuad));
                        sequence.Insert(GM.bounceDuration, pieceTransform.DOScale(orgScale, GM.bounceDuration).SetEase(Ease.InQuad));
                    }

                    // GO and Owner are checked because the piece may have been removed while the
                    // tween ran. The final snap clears any drift left by the bounce or the
                    // stretch.
                    sequence.OnComplete(() => {
                        BMSoundHelper.Play("block_down");
                        State = STATE.STABLE;
                        if (GO != null && Owner != null)
                        {
                            pieceTransform.position = Owner.Position;
                            pieceTransform.localScale = orgScale;
                        }

                        if (onComplete != null)
                        {
                            onComplete();
                        }
                    });

                });
            }
            else
            {
                // This path does not reset velocity, so speed keeps building across drops that
                // have no bounce.
                startTween.OnComplete(() =>
                {
                    BMSoundHelper.Play("block_down");
                    State = STATE.STABLE;
                    if (GO != null && Owner != null)
                    {
                        pieceTransform.position = Owner.Position;
                        pieceTransform.localScale = orgScale;
                    }

                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            }
    }

    public bool IsMatchable()
    {
        Debugger.Assert(PD != null, "GamePiece.IsMatchable : PD is null.");
        return PD.isMatchable;
    }

    public bool IsFallable()
    {
        Debugger.Assert(PD != null, "GamePiece.AllowGravity : PD is null.");
        return PD.isFallable;
    }

    public bool IsDestroyable()
    {
        Debugger.Assert(PD != null, "GamePiece.IsDestroyable : PD is null.");
        return PD.isDestroyable;
    }

    /// <summary>
    /// A fallable piece never slides sideways, whatever its definition says.
    /// </summary>
    public bool IsSlidableSide()
    {
        Debugger.Assert(PD != null, "GamePiece.IsSlidableSide : PD is null.");
        if (IsFallable()) return false;

        return PD.isSlidableSide;
    }

    public bool IsSplashHitable()
    {
        Debugger.Assert(PD != null, "GamePiece.IsSplashHitable : PD is null.");
        return PD.isSplashHitable;
    }
    
    public bool IsSpecialPiece()
    {
        Debugger.Assert(PD != null, "GamePiece.IsSpecialPiece : PD is null.");
        return PD.isSpecialPiece;
    }

    /// <summary>
    /// Sets only the preview flag; no visual changes here.
    /// </summary>
    public void SpecialHitOn(bool isOn)
    {
        this.isPreview = isOn;
    }

    bool isLightOn = false;
    /// <summary>
    /// isLightOn also decides the tint SetHighLight uses when it is off.
    /// </summary>
    public void HighLight(bool _isOn)
    {
        if (_isOn) {
            isLightOn = true;
            ScaleUp();
        }
        else
        {
            isLightOn = false;
            ScaleDown();
        }
        if(glowLight != null) glowLight.enabled = _isOn;
    }

    /// <summary>
    /// Punches by 0.7 × orgScale for 0.2 s, then settles at 1.1 × orgScale until ScaleDown.
    /// </summary>
    void ScaleUp()
    {
        var sequence = DOTween.Sequence();
        sequence.Append(
            pieceTransform.DOPunchScale(orgScale * 0.7f, 0.2f, 1, 0.2f).OnComplete(() => {
                pieceTransform.localScale = orgScale * 1.1f;
            })
        );
    }

    void ScaleDown()
    {
        pieceTransform.localScale = orgScale;
    }

	/// <summary>
	/// Off dims to alpha 0.6. The same tint goes to the panel, and to the vine and cracker objects
	/// when VineInfo or ShadedDurability is 0 or above.
	/// </summary>
	public void HighLightSameColor(bool isOn = false)
	{
		var _color = Color.white;

		if (isOn) { }
		else
			_color.a = 0.6f;

        if (PieceMaterial != null)
        {
			PieceMaterial.SetColor("_Color", _color);
        }

        if (Owner.Panel != null)
        {
            Owner.Panel.HighLightSameColor(_color);
        }

        if (Owner.VineInfo >= 0)
        {
            Owner.ObjectOnPreview(Owner.VineGO, _color);
        }

        if (Owner.ShadedDurability >= 0)
        {
            Owner.ObjectOnPreview(Owner.CrackerGO, _color);
        }
    }

	/// <summary>
	/// Full opacity when _colorIndex is -1 or matches this piece. With isIgnoreSpecial, special
	/// pieces also stay full. Example: target 2 and piece color 3 gives alpha 0.6. isLightOn is
	/// always set to true.
	/// </summary>
	public void HighLightSameColor(int _colorIndex, bool isIgnoreSpecial = false)
    {
		var _color = Color.white;

		isLightOn = true;
		if (isIgnoreSpecial)
        {
			if (IsSpecialPiece())
			{ }
			else
			{
                if (_colorIndex == -1 || ColorIndex == _colorIndex)
                {}
				else
					_color.a = 0.6f;
			}
        }
        else
        {
            if (_colorIndex == -1 || ColorIndex == _colorIndex)
            {

            }
            else
                _color.a = 0.6f;
        }

        if (PieceMaterial != null)
        {
            PieceMaterial.SetColor("_Color", _color);
        }

        if (Owner.Panel != null)
        {
            Owner.Panel.HighLightSameColor(_color);
        }

        if (Owner.VineInfo >= 0)
        {
            Owner.ObjectOnPreview(Owner.VineGO, _color);
        }

        if (Owner.ShadedDurability >= 0)
        {
            Owner.ObjectOnPreview(Owner.CrackerGO, _color);
        }
    }

	public void OnPreView(bool _isOn, bool _isPreview = false)
	{
		if (PD != null)
		{
			PD.OnPreView(this, _isOn,_isPreview);
		}
	}

    /// <summary>
    /// The current object goes back to the pool before a new one is fetched by mold name, then
    /// reset in rotation, parented under the manager and auto-scaled. Larva gets a fixed 1.05
    /// scale. orgScale is taken after that, and the create event fires last, once the visual is
    /// ready.
    /// </summary>
    void ChangePiece(string name)
    {
        RemovePiece(GO);
        GO = BMPool.GetItem(name);
        pieceTransform.localEulerAngles = Vector3.zero;
        pieceTransform.parent = GM.gameObject.transform;
        GO.GetComponent<PieceTracker>().PT = Owner.PT;
        JMFUtils.autoScalePadded(GO);

        if (PD is LarvaPiece)
        {
            pieceTransform.localScale = Vector3.one * 1.05f;
        }

        orgScale = pieceTransform.localScale;

        PD.FireOnPieceCreate(this);
    }

    /// <summary>
    /// The move tween is completed so the object ends at its target. The +1 and +2 tweens are
    /// killed without completing, and then the object returns to the pool.
    /// </summary>
    void RemovePiece(GameObject go)
    {
        if (go != null)
        {
            Debugger.Assert(go != null, "GamePiece.RemovePiece GameObject NULL");
            if (DOTween.IsTweening(go.GetInstanceID()))
            {
                DOTween.Complete(go.GetInstanceID());
            }

            if (DOTween.IsTweening(go.GetInstanceID() + 1))
            {
                DOTween.Kill(go.GetInstanceID() + 1, false);
            }

            if (DOTween.IsTweening(go.GetInstanceID() + 2))
            {
                DOTween.Kill(go.GetInstanceID() + 2, false);
            }

            BMPool.Abandon(go);
        }
    }

    /// <summary>
    /// Releases the old object. A piece with durability left is rebuilt from the same definition. A
    /// marshmallow on the board turns the piece into a special: cross if IsThirdSpecial is set,
    /// otherwise vertical or horizontal at 50/50, or always horizontal while the tutorial overlay
    /// is active. The marshmallow is then removed.
    /// </summary>
    void Invalidate(GameObject _piece, PieceDefinition _pd)
    {
        RemovePiece(_piece);

        if (Durability > 0)
        { // durability가 있는 경우에는 비파괴 상태로 원복
            Reset(_pd, ColorIndex, Durability);
        }

        if (Owner.marsh != null)
        {
            int rndType = UnityEngine.Random.Range(0, 2);
            if (Owner.IsThirdSpecial)
            {
                Reset(GM.GetPieceType<CrossPiece>(), ColorIndex, -1);
            }
            else if (rndType == 0 && !TutorialOverlayHandler.IsActive())
            {
                Reset(GM.GetPieceType<VerticalPiece>(), ColorIndex, -1);
            }
            else
            {
                Reset(GM.GetPieceType<HorizontalPiece>(), ColorIndex, -1);
            }

            Owner.DeleteMarshmallow();
        }
    }

    public override string ToString()
    {
        return string.Format("GP[Point:{0}, PD:{1}, Color:{2}]",
            Owner == null ? "(?,?)" : Owner.PT.ToString(),
            PD == null ? "Unknown" : PD.GetType().FullName,
            ColorIndex);
    }
}
