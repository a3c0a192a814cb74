/// <summary>
/// Shows the remaining-moves counter and animates it. While enabled it subscribes to JMFRelay game
/// events and writes the move count on game ready and on each change. At 5 moves or fewer outside
/// the bonus state, it turns the text red with a repeating pulse and an alert sound. All tweens use
/// the text GameObject's instance ID, so Kill or Complete with that ID affects the warning pulse
/// and the extra-moves bounce alike. InitWarningTextEffect restores white text at normal scale.
/// </summary>
public class TimeOrMove : UnityEngine.MonoBehaviour
{
    private const int WARNING_MOVE_AMOUNT = 5;
    private bool isAniWarring = false;

	/// <summary>
	/// The text mesh.
	/// </summary>
	public tk2dTextMesh textMesh;

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		// Handlers are added here and removed in OnDisable, so a disabled counter gets no updates
		// and each enable adds them only once.
		JMFRelay.OnGameReady += OnGameReady;
		JMFRelay.OnChangeRemainMove += this.OnChangeRemainMove;
        JMFRelay.OnContinueGameEvent += this.OnContinueGameEvent;
        JMFRelay.OnChangeMove += this.OnChangeMove;
	}

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    void OnDisable()
	{
		JMFRelay.OnGameReady -= OnGameReady;
		JMFRelay.OnChangeRemainMove -= this.OnChangeRemainMove;
        JMFRelay.OnContinueGameEvent -= this.OnContinueGameEvent;
        JMFRelay.OnChangeMove -= this.OnChangeMove;
    }

	/// <summary>
	/// Raises the game ready event.
	/// </summary>
	private void OnGameReady()
	{
		// Only max-moves games set the count. Any other game type keeps the old text and just
		// logs.
		if(JMFUtils.GM.CurrentLevel.isMaxMovesGame)
			textMesh.text = JMFUtils.GM.AllowedMoves.ToString();
		else
			UnityEngine.Debug.Log("Error : Unknown Type Game.");

		textMesh.Commit ();

		// Clears any warning state left from a previous game.
		InitWarningTextEffect ();
	}

	/// <summary>
	/// Ons the change remain move.
	/// </summary>
	/// <param name="remainMove">Remain move.</param>
	private void OnChangeRemainMove(int remainMove)
	{
		// Negative counts are shown as 0, so -1 displays "0".
		textMesh.text = UnityEngine.Mathf.Max(0, remainMove).ToString();
		textMesh.Commit();

        // 5 남은순간
        if (remainMove == WARNING_MOVE_AMOUNT && JMFUtils.GM.State != JMF_GAMESTATE.BONUS && JMFUtils.GM.CountinueCount == 0)
        {
            // Fires only when the count is exactly 5, outside the bonus state and while
            // CountinueCount is 0.
            JMFUtils.GM.playOverlayHandler.ShowMoveAlarm();
        }

        // 5 이하
        if( remainMove <= WARNING_MOVE_AMOUNT && JMFUtils.GM.State != JMF_GAMESTATE.BONUS )
		{
			textMesh.color = UnityEngine.Color.red;
			if( !isAniWarring )
				AnimateWarring( textMesh.gameObject );
            BMSoundHelper.Play("alert5move_v2");

            // The pulse is started only once; later updates at or below 5 leave the running tween
            // alone while the alert sound plays again.
            isAniWarring = true;
        }
        else
		{
            // Above 5 moves, or in the bonus state, the pulse is stopped and the text reset. For
            // example, extra moves that raise the count from 4 to 9 end the warning.
            InitWarningTextEffect();
        }

        // 보너스 전환
        if (JMFUtils.GM.State == JMF_GAMESTATE.BONUS)
        {
            if (isAniWarring)
            {
                textMesh.color = UnityEngine.Color.white;
                Holoville.HOTween.HOTween.Kill(textMesh.gameObject.GetInstanceID());
            }
        }
    }

    private void OnChangeMove(int plus)
    {
        // Completes any tween under this ID, including the warning pulse, before starting the
        // bounce that shares the ID.
        Holoville.HOTween.HOTween.Complete(textMesh.gameObject.GetInstanceID());

        // Two yoyo loops of 0.2 seconds grow the text to 1.5 times its size and shrink it back,
        // 0.4 seconds in all.
        Holoville.HOTween.TweenParms tParams = new Holoville.HOTween.TweenParms()
        .Prop("localScale", UnityEngine.Vector3.one * 1.5f)
        .IntId(textMesh.gameObject.GetInstanceID())
        .Loops(2, Holoville.HOTween.LoopType.Yoyo)
        .Ease(Holoville.HOTween.EaseType.EaseInQuad);

        Holoville.HOTween.HOTween.To(textMesh.gameObject.transform, 0.2f, tParams);
    }

    private void OnContinueGameEvent()
    {
        textMesh.color = UnityEngine.Color.white;

        Holoville.HOTween.HOTween.Kill(textMesh.gameObject.GetInstanceID());
    }

    private void AnimateWarring( UnityEngine.GameObject _go )
	{
        // Loops(-1) repeats the 0.14-second grow to 1.2 and shrink without end, until the tween is
        // killed by this ID.
        Holoville.HOTween.TweenParms tParams = new Holoville.HOTween.TweenParms()
            .Prop("localScale", UnityEngine.Vector3.one * 1.2f)
            .IntId(_go.GetInstanceID())
            .Loops(-1, Holoville.HOTween.LoopType.Yoyo)
            .Ease(Holoville.HOTween.EaseType.EaseInQuad);

        Holoville.HOTween.HOTween.To(_go.transform, 0.14f, tParams);
	}

	private void InitWarningTextEffect()
	{
		Holoville.HOTween.HOTween.Kill (textMesh.gameObject.GetInstanceID ());

		isAniWarring = false;
		// Killing leaves the scale wherever the tween stopped, so it is set back to one here.
		textMesh.transform.localScale = UnityEngine.Vector3.one;
		textMesh.color = UnityEngine.Color.white;
	}
}
