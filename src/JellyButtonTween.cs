/*
 * Gives a tk2d UI button an elastic press effect: pressing scales the target away from its resting
 * scale and releasing tweens it back. FENCY mode changes the sprite's own scale, and CHILD mode
 * changes a separate transform's localScale. The resting scale is captured in Awake, and OnEnable
 * hooks the uiItem events and snaps back to rest. isTweeningUp and internalTweenInProgress
 * coordinate presses that overlap.
 */
using UnityEngine;
using Holoville.HOTween;

public class JellyButtonTween : tk2dUIBaseItemControl {

		public enum TWEEN_MODE {
				FENCY, 
				CHILD
		}
	
		//	Private variables
		private const string TWEEN_KEY = "BUTTON_TWEEN_";

		/// <summary>
		/// Starts true, so TweenButton ignores a release with no press before it.
		/// </summary>
		private bool isTweeningUp = true;
		public TWEEN_MODE mode;
		public bool isDownScale;

		//	Inspector Variables
		[SerializeField]
		private bool useOnReleaseInsteadOfOnUp;

		public bool UseOnReleaseInsteadOfOnUp {
				get {
						return useOnReleaseInsteadOfOnUp;
				}
		}
		
		private bool internalTweenInProgress;
		
		
		public Transform target;
		private Vector3 targetUpScale;
		private tk2dBaseSprite targetSprite;
		
		public float onDownScale = 0.90f;
		public float onUpScale = 1.1f;
		public float tweenDuration = 1.3f;
		
		private void Awake () {
		InitData();
	}

		private void OnEnable()
		{
				if (uiItem)
				{
						uiItem.OnDown += ButtonDown;
						// OnDisable removes whichever event the flag selects at that time, so it
						// must match the choice made here.
						if (useOnReleaseInsteadOfOnUp) {
								uiItem.OnRelease += ButtonUp;
						} else {
								uiItem.OnUp += ButtonUp;
						}
				}
				
				internalTweenInProgress = false;
				
				SetUpScale();
		}
		
		
		private void OnDisable()
		{
				if (uiItem)
				{
						uiItem.OnDown -= ButtonDown;
						if (useOnReleaseInsteadOfOnUp) {
								uiItem.OnRelease -= ButtonUp;
						} else {
								uiItem.OnUp -= ButtonUp;
						}
				}
		}

		void ButtonDown () {
				// Without a tween, a press snaps straight to the down scale only when isDownScale
				// is set; otherwise the scale stays at rest.
				if (tweenDuration <= 0) {
						if (isDownScale) {
								SetDownScale();
						} else {
								SetUpScale();
						}
				} else {
						// With a tween, the target first snaps to the scale opposite its end
						// point. With rest 1 and isDownScale false, it jumps to 0.9 and springs to
						// 1.1. With isDownScale true, it starts at 1 and shrinks to 0.9.
						if (isDownScale) {
								SetUpScale();
						} else {
								SetDownScale();
						}
						
						TweenButton(false);
						internalTweenInProgress = true;
				}
		}
		

		void ButtonUp () {
				if (tweenDuration <= 0) {
						// With no tween, release snaps back to the resting scale either way.
						if (isDownScale) {
								SetUpScale();
						} else {
								SetUpScale();
						}
				} else {
						TweenButton(true);
						internalTweenInProgress = true;
				}
		}
		

		void TweenButton (bool forUp) {
				// A repeated request in the same direction is dropped. An unfinished tween is
				// completed instantly before the new one starts.
				if(isTweeningUp == forUp) return;
				if (internalTweenInProgress) {
						// The tween ID is built from the object's name, so objects that share a
						// name share an ID.
						HOTween.Complete(TWEEN_KEY + gameObject.name);
				}
				
				isTweeningUp = forUp;
				
				Vector3 scale = Vector3.zero;
				float scaleMod = isDownScale ? onDownScale : onUpScale;
				// The pressed target is the rest scale times onDownScale or onUpScale, depending
				// on isDownScale. The release target is the rest scale itself.
				scale = forUp ? targetUpScale : targetUpScale * scaleMod;
				
				TweenParms tp = new TweenParms()
						.Id(TWEEN_KEY + gameObject.name)
						.Ease(EaseType.EaseOutElastic, 1.2f, 0.15f)
						.OnComplete(OnCompleteTween);
				
				switch (mode) {
						case TWEEN_MODE.FENCY:
						tp.Prop("scale", scale);
						HOTween.To(targetSprite, tweenDuration, tp);
						break;
						case TWEEN_MODE.CHILD:
						tp.Prop("localScale", scale);
						HOTween.To(target, tweenDuration, tp);
						break;
				}
		}
		
		void OnCompleteTween () {
				internalTweenInProgress = false;
		}

		/// <summary>
		/// For inspector use.
		/// </summary>
		public void InternalSetUseOnReleaseInsteadOfOnUp(bool state) {
				this.useOnReleaseInsteadOfOnUp = state;
		}

		void SetUpScale () {
				switch (mode) {
						case TWEEN_MODE.FENCY:
						targetSprite.scale = targetUpScale;
						break;
						case TWEEN_MODE.CHILD:
						target.localScale = targetUpScale;
						break;
				}
		}
		

		void SetDownScale () {
				switch (mode) {
						case TWEEN_MODE.FENCY:
						targetSprite.scale = targetUpScale * onDownScale;
						break;
						case TWEEN_MODE.CHILD:
						target.localScale = targetUpScale * onDownScale;
						break;
				}
		}
		
		/// <summary>
		/// Reads the mode once. The scale seen here is treated as the resting scale for all later
		/// snaps and tweens.
		/// </summary>
		void InitData () {
				switch (mode) {
						case TWEEN_MODE.FENCY:
						targetSprite = transform.GetComponent<tk2dBaseSprite>();
						targetUpScale = targetSprite.scale;
						break;
						case TWEEN_MODE.CHILD:
						targetUpScale = target.localScale;
						break;
				}
		}
}
