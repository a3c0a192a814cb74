/*
 * Fills a pre-play mission panel from a level's goal flags. Init hides every mission icon and both
 * counters. ArrangeMission then turns on, for each flag, its icon, its description text and a
 * target count. Counts come from the level data or from the static TotalCount of the matching
 * board objects, so those objects must already be enabled. When several flags are set, later
 * branches overwrite the description and the first counter. missionCount, read by GetMissionCount,
 * advances only through SetMissionInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionItem : MonoBehaviour {
    public GameObject[] missions;
    public tk2dTextMesh[]   count;
    public tk2dTextMesh     description;

    [SerializeField]
    public float scale = DEFAULT_SCALE;


    /// <summary>
    /// Holds the icons shown by ArrangeMission, in the order their branches ran.
    /// SettingMissionObject places targets[0] and targets[1].
    /// </summary>
    private List<GameObject> targets    = new List<GameObject>();
    /// <summary>
    /// Indexed by the branches in ArrangeMission, not by Mission.KIND: 0 is the jam goal, 4 is
    /// shared by ants and larvae, and 5 is the boss.
    /// </summary>
    private readonly string[] contents = new string[] {
        "Collect\nthe Fruits!",
        "Collect\nthe Crackers!",
        "Get\nthe Bowls!",
        "Get\nthe Bottles!",
        "Capture\nthe Bugs!",
        "Defeat\nthe Thief!"
    };


    private const float DEFAULT_SCALE = 1.0f;
    private int missionCount;
    private const int MAX_COUNT = 6;

    /// <summary>
    /// Call this before ArrangeMission when the panel is reused. It does not reset missionCount;
    /// ArrangeMission zeroes that itself.
    /// </summary>
    public void Init() {
        for (int i = 0; i < missions.Length; ++i) {
            missions[i].SetActive(false);
        }

        // Clearing the list keeps icons from an earlier level out of the layout.
        targets.Clear();
        count[0].gameObject.SetActive(false);
        count[1].gameObject.SetActive(false);
    }

    public void ArrangeMission(Data.Level level) {
        PriveLio.Diagnostics.Debugger.Assert(level != null, "PlayReadyPopupHandler.ArrangeMission : Level is null.");
        // Only SetMissionInfo raises this, and only the larva-only branch calls it.
        missionCount = 0;

        if (level.isCollectCracker) {
            missions[1].SetActive(true);
            targets.Add(missions[1]);
            description.text = contents[1];
            count[0].gameObject.SetActive(true);
            count[0].text = string.Format("{0}", level.ShadeCount.ToString());
        }

        if (level.isEliminateBowl) {
            missions[2].SetActive(true);
            targets.Add(missions[2]);
            description.text = contents[2];
            count[0].gameObject.SetActive(true);
            count[0].text = string.Format("{0}", WoodenBowlPanel.TotalCount.ToString());
        }

        if (level.isEliminateAnt) {
            missions[4].SetActive(true);
            targets.Add(missions[4]);
            description.text = contents[4];
            // missions[4] has two child variants. Only "ant" is shown here; the larva branch swaps
            // to "both" when the level has both goals.
            missions[4].transform.Find("ant").gameObject.SetActive(true);
            missions[4].transform.Find("both").gameObject.SetActive(false);
            count[0].gameObject.SetActive(true);
            count[0].text = string.Format("{0}", Ant.TotalCount.ToString());
        }

        if (level.isEliminateLarva) {
            // 개미와 공용으로 사용됨. 
            if (level.isEliminateAnt) {
                missions[4].transform.Find("ant").gameObject.SetActive(false);
                missions[4].transform.Find("both").gameObject.SetActive(true);
                // Both goals share one icon and show a combined count, e.g. 4 ants and 3 larvae
                // show 7. The return then skips the jam, bottle and boss branches.
                int counts = Ant.TotalCount + GrowingMonster.TotalCount;
                count[0].text = string.Format("{0}", counts.ToString());
                return;
            }
            else {
                // Larvae alone get their own icon but reuse the shared ant/larva description.
                missions[5].SetActive(true);
                targets.Add(missions[5]);
                description.text = contents[4];
                // This writes count[0] and sets missionCount to 1; the lines below write the same
                // text again and show the counter.
                SetMissionInfo(GrowingMonster.TotalCount.ToString());

                count[0].gameObject.SetActive(true);
                count[0].text = string.Format("{0}", GrowingMonster.TotalCount.ToString());
            }
        }

        if(level.isGetTypesGame) {
            missions[0].SetActive(true);
            targets.Add(missions[0]);
            description.text = contents[0];
            // The jam goal uses the second counter, so its number can sit beside another goal's
            // number in count[0].
            count[1].gameObject.SetActive(true);
            count[1].text = string.Format("{0}", level.jamCollectCount.ToString());
        }

        // The bottle goal is shown only when the level needs at least one spoon.
        if(level.isSinkerGame && level.jamSpoon > 0) {
            missions[3].SetActive(true);
            targets.Add(missions[3]);
            description.text = contents[3];
            count[0].gameObject.SetActive(true);
            count[0].text = string.Format("{0}", level.jamSpoon.ToString());
        }

        if(level.isBossGame) {
            // The boss goal has no number, so both counters are hidden even if earlier branches
            // turned them on.
            count[0].gameObject.SetActive(false);
            count[1].gameObject.SetActive(false);

            missions[6].SetActive(true);
            description.text = contents[5];
            targets.Add(missions[6]);
        }
    }

    public int GetMissionCount() {
        return missionCount;
    }

    private void SettingMissionObject() {
        // One target gets its icon on the left with the counter to its right. Two targets get two
        // icon-and-counter pairs side by side. Any other count changes no positions, and a
        // negative count fails the assertion.
        switch (missionCount) {
            case 0:
                break;
            case 1:
                count[0].gameObject.SetActive(true);
                count[0].gameObject.transform.localPosition = new Vector3(1.53f, 0.05f, 0.0f);
                targets[0].transform.localPosition = new Vector3(-1.13f, 0.21f, 0.0f);
                break;

            case 2:
                count[0].gameObject.SetActive(true);
                count[1].gameObject.SetActive(true);
                targets[0].transform.localPosition = new Vector3(-2.95f, 0.21f, 0.0f);
                targets[1].transform.localPosition = new Vector3(1.12f, 0.21f, 0.0f);
                
                count[0].gameObject.transform.localPosition = new Vector3(-0.67f, 0.16f, 0.0f);
                count[1].gameObject.transform.localPosition = new Vector3(3.62f, 0.16f, 0.0f);
                break;
            default:
                PriveLio.Diagnostics.Debugger.Assert(missionCount > 0 && missionCount <= MAX_COUNT);
                break;
        }
    }

    void SetMissionInfo(string missionText) {
        PriveLio.Diagnostics.Debugger.Assert(missionText != null, "MissionItem.SetMissionInfo missionText is null");
        // Each call writes count[missionCount] and then advances it, so successive calls fill
        // count[0], count[1] and so on. At MAX_COUNT it does nothing.
        if (missionCount >= MAX_COUNT)
            return;

        count[missionCount].text = string.Format("{0}", missionText);
        missionCount++;
    }
}
