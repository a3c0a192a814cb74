/*
 * Static lookup tables that turn mission kinds, colour indices and piece names into sprite names.
 * The colour lookups share one order: red, yellow, green, blue, orange. Any index or name outside
 * the listed cases returns an empty string, not an error. The two arrays are read by position, so
 * their order carries meaning.
 */
using Holoville.HOTween;
using UnityEngine;

public static class Mission
{
    /// <summary>
    /// GetMissionIconName has one entry per member, in the same order. Adding or moving a member
    /// means updating that array too.
    /// </summary>
    public enum KIND
    {
        /// <summary>
        /// 스코어
        /// </summary>
        SCORE,
        /// <summary>
        /// 과일 모으기
        /// </summary>
        COLLECT_FRUITS,
        /// <summary>
        /// 쿠키 모으기
        /// </summary>
        COLLECT_CRACKER,
        /// <summary>
        /// 보물찾기
        /// </summary>
        COLLECT_TREASURE,
        /// <summary>
        /// 나무 그릇 제작
        /// </summary>
        ELIMINATE_BOWL,
        /// <summary>
        /// 애벌래
        /// </summary>
        ELIMINATE_LARVA,
        /// <summary>
        /// 개미 떼
        /// </summary>
        ELIMINATE_ANT,
        /// <summary>
        /// 숨바꼭질
        /// </summary>
        ELIMINATE_BOSS,
        /// <summary>
        /// 바구니와 병 모으기
        /// </summary>
        ELIMINATE_BASKETANDJAM
    };

    /// <summary>
    /// Example: index 2 gives block_green. GetJamName(int) maps the same index to the same colour.
    /// </summary>
    public static string GetBlockName(int index)
    {
        switch (index)
        {
            case 0:
                return "block_red";
            case 1:
                return "block_yellow";
            case 2:
                return "block_green";
            case 3:
                return "block_blue";
            case 4:
                return "block_orange";
        }

        return string.Empty;
    }

    public static string GetJamName(int index)
    {
        switch (index)
        {
            case 0:
                return "jam_red";
            case 1:
                return "jam_yellow";
            case 2:
                return "jam_green";
            case 3:
                return "jam_blue";
            case 4:
                return "jam_orange";
        }

        return string.Empty;
    }

    /// <summary>
    /// Turns a block sprite name into the jam of the same colour, e.g. block_blue gives jam_blue.
    /// Any other name, including a jam name, gives an empty string.
    /// </summary>
    public static string GetJamName(string name)
    {
        switch (name)
        {
            case "block_red":
                return "jam_red";
            case "block_yellow":
                return "jam_yellow";
            case "block_green":
                return "jam_green";
            case "block_blue":
                return "jam_blue";
            case "block_orange":
                return "jam_orange";
        }

        return string.Empty;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, e.g. "Cracker" is not matched and returns an empty
    /// string.
    /// </summary>
    public static string GetCollectBG(string name)
    {
        switch (name)
        {
            case "cracker":
                return "top_Cracker";
            case "woodenbowl":
                return "top_woodenball";
            case "worm":
                return "top_sack";
            case "sinker":
                return "top_bottle";
        }

        return string.Empty;
    }

    /// <summary>
    /// An empty entry means that mission kind has no icon.
    /// </summary>
    public static string[] GetMissionIconName = new string[]
    {
        string.Empty,       //score
        string.Empty,       //COLLECT_FRUITS,
        "Cracker",          //COLLECT_CRACKER,
        "bottle",           //COLLECT_TREASURE,
        "bowl_bottom",      //ELIMINATE_BOWL,
        "earthworm",        //ELIMINATE_LARVA,
        "ant",              //ELIMINATE_ANT,
        string.Empty,       //ELIMINATE_BOSS,
        "Cracker_3"         //ELIMINATE_BASKETANDJAM
    };

    /// <summary>
    /// The first five entries follow GetBlockName's colour order, so indices 0 to 4 give the same
    /// names it does.
    /// </summary>
    public static string[] GetAttackSpriteName = new string[]
    {
        "block_red",       "block_yellow",      "block_green", "block_blue", "block_orange",
        "leaf",            "Cracker","stone_1", "vine",        "ant",        "crater"
    };
};
