/*
 * Each public property hands its own static field by ref to the generic Load, along with a path
 * under Resources, so the first read fills that field and later reads return it. Nothing has to be
 * called in any order beforehand. Dialogue is the one lookup with no cached field, so every call
 * goes to Resources.
 */
using UnityEngine;

/// <summary>
/// The game's configs, each loaded from Resources on first use and kept after that.
/// </summary>
public static class ConfigLoader
{
    /// <summary>
    /// Each field is written only through Load and stays null until its property is first read.
    /// </summary>
    private static SCRTasksRelations _taskRelations;
    private static CarUpgrade _carUpgrade;
    private static SCRUniqueMission _uniqueMission;
    private static SCRDailyTasks _dailyTasks;
    private static SCRDailyRewards _dailyRewards;
    private static SCRDailyRewardNew _dailyRewardNew;
    private static SCRDailyMission _dailyMission;
    private static SCRLevelsConfig _levelsConfig;
    private static SCRAvatarsMap _avatarsMap;
    private static MarkerInMission _markerMission;
    private static RewardType _typeReward;
    private static SCRSubstituteBlueprint _substituteBlueprint;
    private static SCRShopMagazine _newShop;
    private static SCRShowMegapacks _showMegapacksLevels;
    private static SCRGameConfig _gameConfig;
    private static SCRFinishCoef _finishCoef;
    private static SCRSkinnerSettings _skinnerConfig;

    public static SCRTasksRelations TaskRelations { get { return Load(ref _taskRelations, "Configs/TaskRelations"); } }
    public static CarUpgrade CarUpgrade { get { return Load(ref _carUpgrade, "Configs/CarUpgrade"); } }
    public static SCRUniqueMission UniqueMission { get { return Load(ref _uniqueMission, "Configs/UniqueMission"); } }
    public static SCRDailyTasks DailyTasks { get { return Load(ref _dailyTasks, "Configs/DailyTasks"); } }
    public static SCRDailyRewards DailyRewards { get { return Load(ref _dailyRewards, "Configs/DailyRewards"); } }
    public static SCRDailyRewardNew DailyRewardNew { get { return Load(ref _dailyRewardNew, "Configs/DailyRewardNew"); } }
    // The daily missions and the week plan of them live in one asset.
    public static SCRDailyMission DailyMission { get { return Load(ref _dailyMission, "Configs/DailyMission"); } }
    /// <summary>
    /// This property returns the same object as DailyMission and shares its cache, so it never
    /// loads a second copy.
    /// </summary>
    public static SCRDailyMission WeekMission { get { return DailyMission; } }
    public static SCRLevelsConfig LevelsConfig { get { return Load(ref _levelsConfig, "Configs/LevelsConfig"); } }
    public static SCRAvatarsMap AvatarsMap { get { return Load(ref _avatarsMap, "Configs/AvatarsMap"); } }
    public static MarkerInMission MarkerMission { get { return Load(ref _markerMission, "Configs/MarkerMission"); } }
    /// <summary>
    /// This path sits at the root of Resources, not under Configs.
    /// </summary>
    public static RewardType TypeReward { get { return Load(ref _typeReward, "CNFRewardType"); } }
    public static SCRSubstituteBlueprint SubstituteBlueprint { get { return Load(ref _substituteBlueprint, "Configs/SubstituteBlueprint"); } }
    public static SCRShopMagazine NewShop { get { return Load(ref _newShop, "Configs/NewShop"); } }
    public static SCRShowMegapacks ShowMegapacksLevels { get { return Load(ref _showMegapacksLevels, "Configs/ShowMegapacksLevels"); } }
    public static SCRGameConfig GameConfig { get { return Load(ref _gameConfig, "Configs/GameConfig"); } }
    public static SCRFinishCoef FinishCoef { get { return Load(ref _finishCoef, "Configs/FinishCoef"); } }
    public static SCRSkinnerSettings SkinnerConfig { get { return Load(ref _skinnerConfig, "Configs/SkinnerConfig"); } }

    /// <summary>
    /// The dialogue pack of that name, or null when there is none.
    /// </summary>
    public static SCRDialogueBase Dialogue(string name)
    {
        // Nothing is stored here, so each call runs Resources.Load again for the name it gets.
        return Resources.Load<SCRDialogueBase>("Dialogues/" + name);
    }

    /// <summary>
    /// The ref parameter lets one helper fill whichever static field the caller passes. With only
    /// UnityEngine imported, Object here is UnityEngine.Object, which Resources.Load&lt;T&gt;
    /// requires.
    /// </summary>
    private static T Load<T>(ref T asset, string path) where T : Object
    {
        // Unity's == also treats a destroyed asset as missing, so it is loaded again then.
        if (asset == null)
        {
            // When nothing exists at the path, this stays null and is returned as null. The next
            // read of the property then tries the load again.
            asset = Resources.Load<T>(path);
        }
        return asset;
    }
}
