/*
 * Builds one theme page: Init destroys the previous level widgets, and SetTheme writes the title
 * and creates one widget per level in a four-column grid.
 */
using UnityEngine;

public class ThemeWidgetHandler : BMRecycler
{
	[SerializeField] tk2dTextMesh title = null;
	[SerializeField] Transform levelParent = null;
	[SerializeField] GameObject levelWidgetPrefab = null;

	const int splitCount = 4;

	/// <summary>
	/// Reset inity vars and data.
	/// </summary>
	public void Init()
	{
		LevelWidgetHandler levelWidgetHandler = null;

		// Walks the children from the end, calling Init on each level widget first so its looping
		// tween is killed before the object is destroyed.
		for( int i = levelParent.childCount - 1; 0<=i; --i )
		{		
			levelWidgetHandler = ((Transform)levelParent.GetChild(i)).gameObject.GetComponent<LevelWidgetHandler>();
			if( levelWidgetHandler != null )
			{
				levelWidgetHandler.Init();
			}
			
			Destroy( ((Transform)levelParent.GetChild(i)).gameObject );
		}
	}

	public void SetTheme( Data.Theme theme )
	{
		// Puts each space-separated word on its own line, so "Candy Forest" shows "Candy" above
		// "Forest".
		string[] split = theme.name.Split(' ');
		for( int i = 0; i < split.Length; i++ )
		{
			if( i == 0 )
			{
				title.text = string.Format( "{0}", split[i] );
			}
			else
			{
				title.text = string.Format( "{0}\n{1}", title.text, split[i] );
			}
		}

		GameObject widgetGameObject = null;
		LevelWidgetHandler levelWidget = null;
		
		for ( int i = 0; i < theme.levels.Length; i++ ) 
		{
			widgetGameObject = (GameObject)Instantiate( levelWidgetPrefab );
			if( widgetGameObject != null )
			{
				levelWidget = widgetGameObject.GetComponent<LevelWidgetHandler>();
			}
			if( levelWidget != null ) 
			{
				levelWidget.SetInfo( theme.levels[ i ] );
			}
			
			Transform trans = levelWidget.gameObject.transform;			
			trans.parent = levelParent;			
			{
				// Column and row come from the index: level 5 gives pivot 1 and group 1, so x =
				// -1.5 and y = 0; each row sits 2.6 higher.
				int pivot = i % splitCount;
				int group = i / splitCount;
				trans.localPosition = new Vector3( -4.5f + ( pivot ) * 3f, -2.6f + ( group ) * 2.6f, -1f );
				trans.localEulerAngles = Vector3.zero;
				trans.localScale = Vector3.one;
			}
		}
	}
}
