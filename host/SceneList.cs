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
			// They sit in a row under the board, with their toggles, not over its centre cell.
			tk2dUIToggleButton[] toggles = { overlay.spoonItem, overlay.plusMove, overlay.removeColor, overlay.vertMarsh, overlay.horizonMarsh };
			for( int i = 0; i < overlay.itemButtons.Length; i++ )
			{
				overlay.itemButtons[i].itemType = (PLAY_ITEM_TYPE)i;
				overlay.itemButtons[i].transform.localPosition = toggles[i].transform.localPosition = new Vector3( i - 2, -5f, 0f );
			}
			// The boss's thrown things: the 11 sprites Boss's code indexes.
			overlay.multiMission.bossAnimator.GetComponent<Boss>().sprites = Enumerable.Range( 0, 11 ).Select( i => new Sprite { name = "sprites" + i } ).ToArray();
			break;
		case "MainScene":
			// The level-map button is art: a sprite shows it.
			go.GetComponent<MainSceneHandler>().levelSceneBtn.GetComponent<tk2dSprite>().spriteName = "btn_map";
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

	static FieldInfo Field( string name ) { return typeof( LevelWidgetHandler ).GetField( name, BindingFlags.Instance | BindingFlags.NonPublic ); }
	static void Set( LevelWidgetHandler level, string name, object value ) { Field( name ).SetValue( level, value ); }

	/// <summary>Two letters a cell: colour (R Y G B O) or kind, then the special mark (c cracker, v vine, u bowl, ? mystery); L and its hits a leaf, "St" a stone, "##" where there is no cell.</summary>
	public static string CellCode( Board b )
	{
		if( b != null && b.PND is StonePanel ) return "St";
		if( b == null || b.PND is EmptyPanel ) return "##";
		if( !b.IsFilled ) return "..";
		string colour = b.ColorIndex >= 0 && b.ColorIndex < 5 ? "RYGBO"[b.ColorIndex].ToString() : "?";
		// A piece under vine can't be chained, whatever it is.
		if( b.VineInfo >= 0 ) return colour + "v";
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
