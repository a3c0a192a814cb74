/*
 * Level-selection scene. On entry it shows coin and star totals and stacks one theme widget per
 * theme in a scrollable list. On leaving it reinitializes and destroys those widgets and zeroes
 * the scroll area. A level click opens a ready popup for opened levels and switches to the play
 * scene when the popup returns "play". The store, menu and escape handlers open popups or go back
 * to the main scene.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public class LevelSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	[SerializeField]
	private tk2dUIScrollableArea scrollableArea;
	[SerializeField]
	private tk2dTextMesh coinText;
	[SerializeField]
	private tk2dTextMesh starText;
	[SerializeField]
	private GameObject themeWidgetPrefab;

	#region IHandlerBase members.
	/// <summary>
	///   Do Data exchange between UI and Actual Data, with Read/Write Flag.
	/// </summary>
	public void DoDataExchange()
	{
		
	}
	#endregion

	#region IGameScene Members.

	/// <summary>
	///   Gets the callback when scene starts.
	/// </summary>
	/// <param name="param">Parameters.</param>
	public void OnEnterScene( object param )
	{
		// #,###0 groups thousands and always keeps at least one digit, so 1234567 shows as
		// 1,234,567 and 0 shows as 0.
		coinText.text = string.Format("{0:#,###0}", PriveLio.Wallet.GetItemCount("coin"));
		starText.text = string.Format("{0:#,###0}", DataContainer<Data.Root>.Data.TotalStarCount );
		SetInfo();
	}

	/// <summary>
	///   Gets the callback when scene ends.
	/// </summary>
	public void OnLeaveScene()
	{
		ThemeWidgetHandler themeToDestroyHandler = null;
		// Walks the children from last to first; each ThemeWidgetHandler gets Init before its
		// object is destroyed.
		for (int i = scrollableArea.contentContainer.transform.childCount - 1; i >= 0; i--)
		{
			themeToDestroyHandler = scrollableArea.contentContainer.transform.GetChild(i).gameObject.GetComponent<ThemeWidgetHandler>();

			if (themeToDestroyHandler != null)
			{
				themeToDestroyHandler.Init();
			}

			Object.Destroy(scrollableArea.contentContainer.transform.GetChild(i).gameObject);
		}
		scrollableArea.ContentLength = 0f;
		scrollableArea.VisibleAreaLength = 1f;
		scrollableArea.Value = 0f;
	}
	#endregion


	private void SetInfo()
	{
		GameObject themeWidget = null;
		ThemeWidgetHandler themeWidgetHandler = null;
		// After each placement this becomes the negated top of the container's render bounds, and
		// from the second widget on, 7 more is subtracted. For example, a bounds top of 30 places
		// the next widget at y -37.
		float cumulativeHeight = 0f;
		for( int i = 0; i < DataContainer<Data.Root>.Data.themes.Length; ++i)
		{
			themeWidget = UnityEngine.Object.Instantiate( themeWidgetPrefab ) as GameObject;
			if( themeWidget != null )
			{
				themeWidgetHandler = themeWidget.GetComponent<ThemeWidgetHandler>();
			}

			if( themeWidgetHandler != null )
			{
				themeWidgetHandler.SetTheme( DataContainer<Data.Root>.Data.themes[i] );
			}

			Transform t = themeWidgetHandler.gameObject.transform;
			t.parent = scrollableArea.contentContainer.transform;
			// 부모 갱신시 좌표도 갱신되기에 부모에 따른 업데이트 됫 후 좌표 수정
			t.localPosition = Vector3.zero;

			if (i > 0) cumulativeHeight -= 7f;
			t.localPosition = new Vector3(0,cumulativeHeight , -1);


			cumulativeHeight = -Scene.GetRenderBound( scrollableArea.contentContainer ).max.y;
		}

		Bounds b = Scene.GetRenderBound( scrollableArea.contentContainer );
		// Scroll length is the content's top plus a margin of 10, and the visible length is 7% of
		// that top.
		scrollableArea.ContentLength = b.max.y + 10;
		scrollableArea.VisibleAreaLength = b.max.y * 0.07f;
		// The initial scroll value is the cleared fraction after stepping back two levels, e.g. 12
		// cleared of 100 gives 10/100 = 0.10.
		scrollableArea.Value = (float)(DataContainer<Data.Root>.Data.TotalClearedLevelCount - 2) / (float)DataContainer<Data.Root>.Data.TotalLevelCount;
	}

	void OnClickLevel( tk2dUIItem item )
	{
		var levelWidgetHandler = item.gameObject.GetComponent<LevelWidgetHandler>();
		if( levelWidgetHandler == null )
		{
			PriveLio.Diagnostics.Debugger.Assert( false, "levelWidgetHandler is null!" );
			return;
		}

		BMSoundHelper.Play("button", false, 1.0f);

		var level = levelWidgetHandler.GetLevel();
		// The button sound plays even for a locked level, and then nothing more happens; for an
		// opened level, only a "play" result from the ready popup leaves the scene.
		if( level.Opened )
		{
			Scene.ShowPopup( "ReadyPopup", level, (result) => {

				var resultStr = result as string;
				if( resultStr.Equals("play") )
				{
					Scene.ChangeTo( "PlayScene", level );
				}
				
				
			});
		}


	}
	void OnEscape()
	{
		// Escape and store queue their popups rather than showing them at once.
		Scene.QueuePopup("QuitPopup");
	}
	void OnClickStore( tk2dUIItem item )
	{
		BMSoundHelper.Play("button", false, 1.0f);
		Scene.QueuePopup("StorePopup");	
	}

	void OnClickMenu( tk2dUIItem item )
	{
		BMSoundHelper.Play("button", false, 1.0f);
		Scene.ChangeTo( "MainScene", MAIN_RESULT.START );
	}
}
