// Stand-in for tk2d's paged scrolling (tk2dUIScrollPage): turns pages of a scrollable area and tells the window that shows it.
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class tk2dUIScrollPage : MonoBehaviour
{
	#region Settings
	/// <summary>The area scrolled; page i of n sits at Value i / (n - 1).</summary>
	public tk2dUIScrollableArea scrollableArea;
	/// <summary>The pages in order; their count bounds PageIndex.</summary>
	public GameObject[] pages;
	/// <summary>Seconds a page turn takes for GoToNextPage / GoToPrevPage.</summary>
	[SerializeField]
	float pageTurnTime = 0.3f;
	#endregion

	#region State
	int pageIndex;
	bool turning;
	float turnFrom;
	float turnTo;
	float turnTime;
	float turnElapsed;

	/// <summary>The page shown, or being turned to.</summary>
	public int PageIndex
	{
		get { return pageIndex; }
	}

	int PageCount
	{
		get { return pages != null && pages.Length > 0 ? pages.Length : 1; }
	}
	#endregion

	#region Turning
	/// <summary>
	/// Turns to page index (clamped to the pages there are): at once, or over duration seconds with
	/// animate. The listener hears OnUpdatePage while the area moves and OnChangedPage when it is there.
	/// </summary>
	public void ChangePage( int index, bool animate, float duration )
	{
		pageIndex = Mathf.Clamp( index, 0, PageCount - 1 );
		float target = PageCount > 1 ? (float)pageIndex / ( PageCount - 1 ) : 0f;
		if( animate && duration > 0f && scrollableArea != null )
		{
			turning = true;
			turnFrom = scrollableArea.Value;
			turnTo = target;
			turnTime = duration;
			turnElapsed = 0f;
			return;
		}
		turning = false;
		if( scrollableArea != null )
		{
			scrollableArea.Value = target;
		}
		Notify( "OnUpdatePage" );
		Notify( "OnChangedPage" );
	}

	public void GoToNextPage()
	{
		ChangePage( pageIndex + 1, true, pageTurnTime );
	}

	public void GoToPrevPage()
	{
		ChangePage( pageIndex - 1, true, pageTurnTime );
	}

	void Update()
	{
		if( !turning )
		{
			return;
		}
		turnElapsed += Time.deltaTime;
		float t = Mathf.Clamp01( turnElapsed / turnTime );
		// Eases out, slowing as the page settles.
		float eased = t * ( 2f - t );
		scrollableArea.Value = turnFrom + ( turnTo - turnFrom ) * eased;
		if( t >= 1f )
		{
			turning = false;
		}
		Notify( "OnUpdatePage" );
		if( !turning )
		{
			Notify( "OnChangedPage" );
		}
	}
	#endregion

	#region Listener
	/// <summary>
	/// Calls method(this, page, index) on the window showing this page: the nearest IScrollPage up the
	/// parents, else any active one. By name, because IScrollPage only marks the window.
	/// </summary>
	void Notify( string method )
	{
		IScrollPage listener = GetComponentInParents() ?? FindObjectOfType<IScrollPage>();
		if( listener == null )
		{
			return;
		}
		MethodInfo m = listener.GetType().GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
			null, new[] { typeof( tk2dUIScrollPage ), typeof( GameObject ), typeof( int ) }, null );
		if( m == null )
		{
			return;
		}
		GameObject page = pages != null && pageIndex < pages.Length ? pages[pageIndex] : null;
		try
		{
			m.Invoke( listener, new object[] { this, page, pageIndex } );
		}
		catch( TargetInvocationException e )
		{
			ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
		}
	}

	IScrollPage GetComponentInParents()
	{
		for( Transform t = transform; t != null; t = t.parent )
		{
			IScrollPage found = t.GetComponent<IScrollPage>();
			if( found != null )
			{
				return found;
			}
		}
		return null;
	}
	#endregion
}
