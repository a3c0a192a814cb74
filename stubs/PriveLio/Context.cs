// Stand-in for the maker's Context, the services a window reaches as Context.X without importing
// PriveLio.Context (ContinuePopupHandler's rewarded video). It hands on to the PriveLio.Context ones.
using System;

public static class Context
{
	public static class AdManager
	{
		public static void ShowVideo( string placement, Action<bool> callback )
		{
			global::PriveLio.Context.AdManager.ShowVideo( placement, callback );
		}
	}
}
