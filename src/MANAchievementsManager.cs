/*
 * Holds one list of achievement items for the whole game. The first read of Instance creates the
 * manager on its own host object and fills the list with sixteen fixed entries from
 * ProgressCokies.achivs. Callers only read the public achievements list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MANAchievementsManager : MonoBehaviour
{
    private static MANAchievementsManager _instance;

    /// <summary>
    /// The list order follows the Add calls in Init, so each item's index is fixed by that
    /// sequence. Init is private and is called only from the Instance getter, so a component added
    /// any other way keeps this list empty.
    /// </summary>
    public List<ProgressCokies.Achievements.AchievementItem> achievements = new List<ProgressCokies.Achievements.AchievementItem>();

    public static MANAchievementsManager Instance
    {
        get
        {
            // Creates its own host object lazily and fills the list once, so no scene has to
            // contain this manager.
            // DontDestroyOnLoad keeps the list across scenes.
            if (_instance == null)
            {
                var obj = new GameObject("__AchievementsManager");
                _instance = obj.AddComponent<MANAchievementsManager>();
                _instance.Init();
                DontDestroyOnLoad(obj);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Runs once, right after the component is created. Calling it again would append the same
    /// sixteen items a second time as duplicates.
    /// </summary>
    private void Init()
    {
        achievements.Add(ProgressCokies.achivs.Mech1);
        achievements.Add(ProgressCokies.achivs.Mech2);
        achievements.Add(ProgressCokies.achivs.Mech3);
        achievements.Add(ProgressCokies.achivs.RoadRoller);
        achievements.Add(ProgressCokies.achivs.Rocket1);
        achievements.Add(ProgressCokies.achivs.Rocket2);
        achievements.Add(ProgressCokies.achivs.Champion);
        achievements.Add(ProgressCokies.achivs.Magnat);
        achievements.Add(ProgressCokies.achivs.Defend1);
        achievements.Add(ProgressCokies.achivs.Defend2);
        achievements.Add(ProgressCokies.achivs.Defend3);
		achievements.Add (ProgressCokies.achivs.Boss1);
		achievements.Add (ProgressCokies.achivs.Boss2);
		achievements.Add (ProgressCokies.achivs.Boss3);
		achievements.Add (ProgressCokies.achivs.Boss4);
		achievements.Add (ProgressCokies.achivs.Boss5);
    }
}
