// The host's scene list: what only a scene or prefab would hold, named once. Windows and pooled
// items are blank objects; here they get the components that sit beside their handler and the few
// values that a job's result depends on.
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class SceneList
{
	/// <summary>Called for each new blank object before its Awake.</summary>
	public static void Prepare( GameObject go )
	{
		switch( go.name )
		{
		case "PlayScene":
			go.GetComponent<GameManager>();
			break;
		case "PlayOverlay":
			go.GetComponent<Daisy>();
			go.GetComponent<TimeOrMove>();
			go.GetComponent<ScoreProgress>();
			// One button for each item, in the order of PLAY_ITEM_TYPE.
			PlayOverlayHandler overlay = go.GetComponent<PlayOverlayHandler>();
			foreach( ItemButton extra in overlay.itemButtons.Skip( 5 ) ) Object.Destroy( extra.gameObject );
			overlay.itemButtons = overlay.itemButtons.Take( 5 ).ToArray();
			// They sit in a row under the board, not over its centre cell; each is its item's toggle,
			// on the collider that a locked item turns off.
			tk2dUIToggleButton[] toggles = overlay.itemButtons.Select( b => b.GetComponent<tk2dUIToggleButton>() ).ToArray();
			overlay.spoonItem = toggles[0]; overlay.plusMove = toggles[1]; overlay.removeColor = toggles[2]; overlay.vertMarsh = toggles[3]; overlay.horizonMarsh = toggles[4];
			string[] toggled = { "OnClickSpoon", "OnClickPlusMove", "OnClickRemoveColor", "", "" };
			for( int i = 0; i < overlay.itemButtons.Length; i++ )
			{
				overlay.itemButtons[i].itemType = (PLAY_ITEM_TYPE)i;
				overlay.itemButtons[i].transform.localPosition = new Vector3( i - 2, -5f, 0f );
				toggles[i].uiItem = toggles[i].GetComponent<tk2dUIItem>();
				toggles[i].sendMessageTarget = go;
				toggles[i].SendMessageOnToggleMethodName = toggled[i];
			}
			// The boss's thrown things: the 11 sprites Boss's code indexes.
			overlay.multiMission.bossAnimator.GetComponent<Boss>().sprites = Enumerable.Range( 0, 11 ).Select( i => new Sprite { name = "sprites" + i } ).ToArray();
			break;
		case "MainScene":
			// The level-map button is art: a sprite shows it.
			GameObject map = go.GetComponent<MainSceneHandler>().levelSceneBtn;
			map.GetComponent<tk2dSprite>().spriteName = "btn_map";
			Button( map, "OnClickLevelScene", go );
			break;
		case "ReadyPopup":
			// Each booster's button (whose collider a gifted one turns off) sits under its shown icon,
			// the video button under the offer.
			ReadyPopupHandler ready = go.GetComponent<ReadyPopupHandler>();
			string[] boosters = { "OnClickLineBreaker", "OnClickPlusMoves", "OnClickColorChange" };
			for( int i = 0; i < 3; i++ )
			{
				ready.collider[i].transform.SetParent( ready.itemsOn[i].transform, false );
				Button( ready.collider[i].gameObject, boosters[i], go );
			}
			Button( ready.rewardParent.transform.Find( "videoBtn" ).gameObject, "OnClickShowVideo", go );
			break;
		case "ContinuePopup":
			Button( go.GetComponent<ContinuePopupHandler>().rewardParent.transform.Find( "videoBtn" ).gameObject, "OnClickVideoAd", go );
			break;
		case "LevelScene":
			// The map's level button (a prefab in the theme widget's prefab) takes its own taps and
			// has three stars over three shadows, each a sprite; the prefab's own stay hidden.
			Transform themePrefab = go.transform.Find( "themeWidgetPrefab" );
			GameObject levelPrefab = themePrefab.GetComponent<ThemeWidgetHandler>().transform.Find( "levelWidgetPrefab" ).gameObject;
			LevelWidgetHandler level = levelPrefab.GetComponent<LevelWidgetHandler>();
			Set( level, "uiItem", levelPrefab.GetComponent<tk2dUIItem>() );
			foreach( string field in new[] { "starShadows", "stars" } )
			{
				GameObject[] stars = ( (GameObject[])Field( field ).GetValue( level ) ).Take( 3 ).ToArray();
				foreach( GameObject star in stars ) { star.GetComponent<tk2dSprite>().spriteName = field == "stars" ? "star" : "star_shadow"; star.SetActive( false ); }
				Set( level, field, stars );
			}
			break;
		case "StarJamPopup":
			StarJamPopupHandler starJam = go.GetComponent<StarJamPopupHandler>();
			starJam.items = starJam.items.Take( 3 ).ToArray();
			break;
		case "StorePopup":
			// The bank's entries, ad removal sixth; each button, named by its store key, sits on its entry.
			StorePopupHandler store = go.GetComponent<StorePopupHandler>();
			store.bankItems = new System.Collections.Generic.List<GameObject>();
			foreach( string key in new[] { "coin1", "coin2", "coin3", "coin4", "coin5", "adfree" } )
			{
				GameObject entry = new GameObject( key + "Entry" );
				entry.transform.SetParent( go.transform, false );
				entry.AddComponent<StoreItem>().storeKey = key;
				new GameObject( key, typeof( tk2dUIItem ) ).transform.SetParent( entry.transform, false );
				store.bankItems.Add( entry );
			}
			break;
		case "HowToPlayPopup":
			// Five pages; the buttons are told apart by their names.
			HowToPlayPopupHandler howTo = go.GetComponent<HowToPlayPopupHandler>();
			howTo.scrollPage.pages = howTo.scrollPage.pages.Take( 5 ).ToArray();
			howTo.prevBtn.GetComponent<tk2dUIItem>();
			howTo.nextBtn.GetComponent<tk2dUIItem>();
			new GameObject( "closeBtn", typeof( tk2dUIItem ) ).transform.SetParent( go.transform, false );
			break;
		}
	}

	/// <summary>A button on the object that sends method to the window when tapped.</summary>
	static void Button( GameObject on, string method, GameObject window )
	{
		tk2dUIItem item = on.GetComponent<tk2dUIItem>();
		item.SendMessageOnClickMethodName = method;
		item.sendMessageTarget = window;
	}

	static FieldInfo Field( string name ) { return typeof( LevelWidgetHandler ).GetField( name, BindingFlags.Instance | BindingFlags.NonPublic ); }
	static void Set( LevelWidgetHandler level, string name, object value ) { Field( name ).SetValue( level, value ); }

	/// <summary>Two letters a cell: colour (R Y G B O) or kind, then the special mark (c cracker, v vine, u bowl, ? mystery, * lit); L and its hits a leaf, "St" a stone, "##" where there is no cell.</summary>
	public static string CellCode( Board b )
	{
		if( b != null && b.PND is StonePanel ) return "St";
		if( b == null || b.PND is EmptyPanel ) return "##";
		if( !b.IsFilled ) return "..";
		string colour = b.ColorIndex >= 0 && b.ColorIndex < 5 ? "RYGBO"[b.ColorIndex].ToString() : "?";
		// A piece under vine can't be chained, whatever it is; a lit one (the hint) shows a star.
		if( b.VineInfo >= 0 ) return colour + "v";
		if( b.Piece.GO.GetComponent<Block>().glowLight.enabled ) return colour + "*";
		switch( b.PD )
		{
		case HorizontalPiece _: return colour + "-";
		case VerticalPiece _: return colour + "|";
		case CrossPiece _: return colour + "+";
		case LeafPiece _: return "L" + Mathf.Max( 1, b.Piece.Durability );
		case MisteriousPiece _: return colour + "?";
		case NormalPiece _: return colour + ( b.ShadedDurability >= 0 ? "c" : b.PND is WoodenBowlPanel ? "u" : " " );
		default: return b.PD.GetType().Name.Substring( 0, 2 );
		}
	}
}
