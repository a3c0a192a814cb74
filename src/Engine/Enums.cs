/// <summary>
/// Which pump runs the board this frame.
/// </summary>
public enum PUMP_STATE
{
	IDLE,
	MATCH,
	DROP,
	WAIT,
	SHUFFLE,
	CLEAR,
	FAIL,
	MYSTERIOUS,
	ANT,
	GROWING,
	VINE,
	BOSS,
	BASKET,
}

/// <summary>
/// READY until StartGame, PLAY while the player may move, SHUFFLE while the board is remixed,
/// FINAL once the end is decided, BONUS while the remaining moves fire specials, OVER at the end.
/// PAUSE holds the board while a popup is open.
/// </summary>
public enum JMF_GAMESTATE
{
	READY,
	PLAY,
	PAUSE,
	SHUFFLE,
	FINAL,
	BONUS,
	OVER,
}

/// <summary>
/// What a special piece clears when it goes: a row, a column, both, three of each, or the board.
/// </summary>
public enum PERFORMPOWER
{
	NONE,
	HORIZONTAL,
	VERTICAL,
	CROSS,
	CROSSTRIPLE,
	BOARD_ALL,
}

public enum GAMEOVER_REASON
{
	NONE,
	MOVE,
	NO_MORE_TO_MATCH,
	QUIT,
}

/// <summary>
/// Piece colours in the order of Mission.GetBlockName; none scores without a colour.
/// </summary>
public enum PIECE_COLOR
{
	red = 0,
	yellow = 1,
	green = 2,
	blue = 3,
	orange = 4,
	none = 5,
}

public enum JMF_DIRECTION
{
	UP,
	DOWN,
	LEFT,
	RIGHT,
	UP_LEFT,
	UP_RIGHT,
	DOWN_LEFT,
	DOWN_RIGHT,
}

public enum BOSS_STATE
{
	IDLE,
	READY,
	ATTACK,
}

public enum JAM_STATE
{
	STOP,
	MOVE,
}

/// <summary>
/// Values match the indices of Mission.KIND, because MultiMission reads
/// Mission.GetMissionIconName[(int)TREASURE_TYPE.X].
/// </summary>
public enum TREASURE_TYPE
{
	NONE = 0,
	FRUIT = 1,
	CRACKER = 2,
	TREASURE = 3,
	WOODENBOWL2 = 4,
	GROWING_O = 5,
	ANT = 6,
}
