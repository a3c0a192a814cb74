/// <summary>What RibbonPopup shows before a level starts.</summary>
public class RibbonInfo
{
	public Data.Level level;
}

/// <summary>What ClearPopup shows: the cleared level, its stars before and now, the score.</summary>
public class ClearInfo
{
	public Data.Level level;
	public int prevGrade;
	public int currGrade;
	public int score;
}

/// <summary>What FailPopup shows: the failed level and the score reached.</summary>
public class FailInfo
{
	public Data.Level level;
	public int score;
}
