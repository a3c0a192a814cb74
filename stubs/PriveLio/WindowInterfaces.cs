// Stand-in for the maker's window contracts (IHandlerBase, IGameScene, IPopupWnd, IUIOverlay,
// IScrollPage, IBankItem): the members the window manager sends to a window's handler.
using UnityEngine;

#region Window handlers
/// <summary>Every window handler; the window manager calls DoDataExchange before the window enters.</summary>
public interface IHandlerBase
{
	void DoDataExchange();
}

/// <summary>A scene's handler: entered with ChangeTo's parameter, left when the next scene comes.</summary>
public interface IGameScene
{
	void OnEnterScene( object param );
	void OnLeaveScene();
}

/// <summary>A popup's handler. OnWillLeavePopup (before leaving) and OnEscape are optional messages.</summary>
public interface IPopupWnd
{
	void OnEnterPopup( object param );
	void OnLeavePopup();
}

/// <summary>An overlay's handler (the names are spelt as the game spells them).</summary>
public interface IUIOverlay
{
	void OnEnterUIOveray( object param );
	void OnLeaveUIOveray();
}
#endregion

#region Markers
/// <summary>Marks a window that shows a scroll page; nothing is called through it.</summary>
public interface IScrollPage
{
}

/// <summary>Marks a store bank entry; nothing is called through it.</summary>
public interface IBankItem
{
}
#endregion
