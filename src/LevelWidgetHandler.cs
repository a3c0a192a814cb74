/*
 * Shows one level as a button: SetInfo stores the theme and level indices, labels it with the
 * global level number, sends clicks to the current scene's OnClickLevel and sets stars by cleared,
 * opened or locked state. An opened but uncleared level pulses in a looping tween keyed by its
 * instance ID, which Init kills before reuse.
 */
using UnityEngine;

public class LevelWidgetHandler : BMRecycler
{
	const string OPEN_IMAGE_NAME = "bt_circle";
	const string CLOSE_IMAGE_NAME = "bt_circle";

	[SerializeField] tk2dSprite background = null;
	[SerializeField] tk2dUIItem uiItem = null;
	[SerializeField] GameObject[] starShadows = null;
	[SerializeField] GameObject[] stars = null;
	[SerializeField] tk2dTextMesh levelNum = null;

	int themeIndex = 0;
	int levelIndex = 0;

	/// <summary>
	/// Reset inity vars and data.
	/// </summary>
	public void Init()
	{
		// Kills the PuddingAnimation tween by its instance ID, then undoes the scale it left
		// behind.
		Holoville.HOTween.HOTween.Kill( base.GetInstanceID() );
		base.transform.localScale = Vector3.one;
	}

	public void SetInfo( Data.Level level )
	{
		themeIndex = level.theme.Index;
		levelIndex = level.Index;
		levelNum.text = string.Format( "{0}", level.GlobalIndex );

		uiItem.sendMessageTarget = Scene.CurrentScene();
		uiItem.SendMessageOnClickMethodName = "OnClickLevel";

		if( level.record.Cleared )
		{						
			background.spriteName = OPEN_IMAGE_NAME;

			for( int i = 0; i<stars.Length; i++ )
			{	
				stars[i].SetActive( false );
				starShadows[i].SetActive( true );
			}
			// Grade is the number of lit stars, so it must not exceed stars.Length; a grade of 2
			// lights stars 0 and 1.
			for( int i = 0; i<level.record.Grade; i++ )
			{
				stars[i].SetActive( true );
			}
		}
		else
		if( level.Opened )
		{			
			background.spriteName = OPEN_IMAGE_NAME;
			
			for( int i = 0; i<stars.Length; i++ )
			{				
				stars[i].SetActive( false );
				starShadows[i].SetActive( true );
			}
			PuddingAnimation();
		}
		else
		{			
			background.spriteName = CLOSE_IMAGE_NAME;
			
			for( int i = 0; i<stars.Length; i++ )
			{				
				stars[i].SetActive( false );
				starShadows[i].SetActive( false );
			}
		}
	}

	public Data.Level GetLevel()
	{
		// Reads the level back from the shared data using the two indices stored by SetInfo.
		return DataContainer<Data.Root>.Data.themes[ this.themeIndex ].levels[ this.levelIndex ];
	}

	private void PuddingAnimation()
	{
		Vector3 to = new Vector3( 1.1f, 1.1f, 1.1f );

		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms()
			.Prop( "localScale", to )
			.Loops( -1, Holoville.HOTween.LoopType.Yoyo )
			.IntId( this.GetInstanceID() )
			;

		Holoville.HOTween.HOTween.To( this.transform, 0.5f, parms );
	}
}
