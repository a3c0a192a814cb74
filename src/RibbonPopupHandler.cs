/*
 * Plays a short banner showing the level's mission, then closes itself. OnEnterPopup finishes any
 * running tween, fills missionItem from the RibbonInfo level and starts a HOTween sequence. The
 * sequence slides the contents in from y 18 to 0, holds, slides them back out and closes the popup
 * when complete. It uses the object's instance id, so OnClick and OnclickAnimationSkip can
 * complete it early, which also runs the close callback.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using PriveLio.Diagnostics;

public class RibbonPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	#region Member variables
	public Transform contents = null;
	#endregion


	#region Member variables
	public GameObject mission = null;
	public MissionItem missionItem = null;

	private Vector3 character0OriginalPosition = Vector3.zero;
	private Vector3 character1OriginalPosition = Vector3.zero;
	#endregion

	#region UnityEngine methods
	private void Awake()
	{
		// auto init
		Director.InspectPublicField(this);

		// 내용 박스를 숨겨둔다.
		contents.localPosition = Vector3.up * 15;
	}
	#endregion
	
	#region IHandlerBase methods
	public void DoDataExchange ()
	{

	}
	#endregion

	#region IPopupWnd methods
	public void OnEnterPopup (object param)
	{
		Debugger.Assert((param is RibbonInfo), "RibbonPopupHandler.OnEnterPopup : Param is wrong.");
		// Completing by instance id finishes a sequence left from an earlier entry before a new
		// one is built.
		HOTween.Complete(gameObject.GetInstanceID());

		RibbonInfo info = (RibbonInfo)param;
		mission.SetActive(true);
		ArrangeMission(info.level);
		AnimationMissionInfo();
	}
	
	public void OnLeavePopup ()
	{
	}
	#endregion
	
	#region UI event anfe methods
	public void OnClick(tk2dUIItem item)
	{
		if(HOTween.IsTweening(gameObject.GetInstanceID()))
		{
			HOTween.Complete(gameObject.GetInstanceID());
		}
	}
	private void ArrangeMission ( Data.Level level )
	{		
		Debugger.Assert( level != null, "PlayReadyPopupHandler.ArrangeMission : Level is null." );
		missionItem.Init();
		missionItem.scale = 0.8f;
		missionItem.ArrangeMission(level);
	}
	private void AnimationMissionInfo()
	{
		contents.transform.localPosition = new Vector3(0, 18, 0);

		// Timeline: 0.3 s wait, 0.3 s slide in, 1.5 s hold, 0.3 s slide out, so the popup closes
		// about 2.4 s after entry.
		Sequence sequeueSet = new Sequence(new SequenceParms().IntId(gameObject.GetInstanceID())
			.OnComplete(()=>
			{
				Scene.ClosePopup("RibbonPopup");
			}));
		sequeueSet.AppendInterval(0.3f);
		sequeueSet.Append(HOTween.To(contents.transform, 0.3f,  new TweenParms().Prop
		                             ("localPosition", new Vector3(0.0f, 0, 0), false)
		                             .Ease(EaseType.EaseOutBack)));

		sequeueSet.InsertCallback(0.3f, ()=>
		{
			BMSoundHelper.Play("play_ready");
		});

		sequeueSet.AppendInterval(1.5f);
		sequeueSet.Append(HOTween.To(contents.transform, 0.3f,  new TweenParms().Prop
		                             ("localPosition", new Vector3(0.0f, 18, 0), false)
		                             .Ease(EaseType.EaseInBack)));
		// At 2.1 s, that is 0.3 + 0.3 + 1.5, the slide-out starts and the popdown sound plays with
		// it.
		sequeueSet.InsertCallback(2.1f, ()=>
		{
			BMSoundHelper.Play("popdown");
		});
		sequeueSet.Play();
	}

	private static Vector2 GetScreenSize()
	{
		Vector3 a = Camera.main.ViewportToWorldPoint(new Vector3(0,0,Camera.main.nearClipPlane));
		Vector3 b = Camera.main.ViewportToWorldPoint(new Vector3(1,1,Camera.main.nearClipPlane));
		
		// Width and height, in world units, of the main camera's view at its near clip plane.
		Vector2 screenSize = new Vector2(b.x-a.x, b.y-a.y);
		
		return screenSize;
	}

	void OnclickAnimationSkip()
	{
		HOTween.Complete(this.gameObject.GetInstanceID());
	}
	#endregion
}
