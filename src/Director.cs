using UnityEngine;
using System.Collections.Generic;
using PriveLio;
using PriveLio.ControlCenter;
using PriveLio.InspectorIntegration;
using PriveLio.Diagnostics;
using PriveLio.Context;
using PriveLio.Store;
using Facebook.Unity;

public class Director : MonoBehaviour 
{
#region static fields	
	public static List<Msg> pushMessages;
#endregion

	public static string dataPostfix;

void Awake()
{
	//full screen option is needed for only standalone win or mac
	Screen.fullScreen = false;	

	dataPostfix = "A";
		
	    // db setting
	DataContainer<Data.Root>.SetPostfix( dataPostfix);
	
	    // db setting
	PlayerPrefs.SetString( "DataSet", dataPostfix );
	
	Platform.Init();
	    
	    DataContainer<Data.Root>.Data.Initialize();
	    
	    if (FB.IsInitialized) {
	        FB.ActivateApp();
	    } else {
	        //Handle FB.Init
	        FB.Init( ()=>{
	            FB.ActivateApp();
	        });
	    }
	
	
	Scene.EnableAndroidEscapeEvent = true;	
	Scene.SceneChangeTime = 0.7f;
	
	Screen.sleepTimeout = SleepTimeout.NeverSleep;
}

	void Start() 
	{
		if( Application.systemLanguage == SystemLanguage.Korean && !BMTerms.IsTermsAgree() )
		{
			BMTerms.ShowTerms();
		}
		else
		{
		}
		    
		
	if( !UncleBill.IsRich ) 
	{
		AdManager.Run();
		string bottomAdUnitID = string.Empty;
#if DEBUG_TEST_MODE    
	
#elif UNITY_IPHONE
		bottomAdUnitID = "ca-app-pub-0000000000000000/0000000000";
#elif UNITY_ANDROID
		bottomAdUnitID = "ca-app-pub-0000000000000000/0000000000";
#else
		
#endif
		ResumeAdManager.Initialize( this.gameObject, bottomAdUnitID );
			
		if( BMPlatform.isFirstRun )
		{
			AdManager.SkipInterstitial( 180 );
		}
	}
	else
	{
		AdManager.Stop();
		BannerAnchor.BannerActive = false;
	}
		
		string clearFirst = PlayerPrefs.GetString( "CLEARFIRSTLEVEL", "NONE" );
		if( clearFirst.Equals( "NONE" ) )
		{
			Data.Level level = GameData.GetLastClearedLevel();
			Scene.ChangeTo( "PlayScene", level );
		}
		else
		{		
			Scene.ChangeTo( "MainScene", MAIN_RESULT.START );
		}
		
		BMSoundHelper.SetMaxChannelForClip( "block_down", 1 );
		BMSoundHelper.SetMaxChannelForClip( "goal_complete", 1 );
		BMSoundHelper.SetMaxChannelForClip( "boss_damage", 1 );
		BMSoundHelper.SetMaxChannelForClip( "boss_attack", 1 );
		BMSoundHelper.SetMaxChannelForClip( "cracker_destroy", 1 );
		BMSoundHelper.SetMaxChannelForClip( "mysterious_change", 1 );
		BMSoundHelper.SetMaxChannelForClip( "vines_destroy", 1 );
		BMSoundHelper.SetMaxChannelForClip( "special2", 1 );
		BMSoundHelper.SetMaxChannelForClip( "boss_death", 1 );
	}

	void OnEnable()
	{
		Wallet.itemChangedCallback += OnChangeItem;
	}

	void OnDisable()
	{
		Wallet.itemChangedCallback -= OnChangeItem;
	}

	void OnChangeItem( InventoryItem item, int count )
	{
		Debugger.Assert( item != null, "Director.InventoryItem : Item is null." );

		switch ( item.id ) 
		{
		case "adfree":
	    if( BannerAnchor.BannerActive && 0 < count )
	        {
				AdManager.Stop();
				BannerAnchor.BannerActive = false;
	        }
			break;
			
		}
	}

	public static void InspectPublicField( object o )
	{
		PriveLio.Diagnostics.Debugger.Assert( o != null, "Director.InspectPublicField o is null" ); 
	}
	
	void OnApplicationPause( bool paused )
	{
		if( paused )
		{
		}
		else
		{
		}
	}
	
	void OnApplicationQuit()
	{
	}
}
