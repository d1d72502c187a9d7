/*
 * Sets up a level scene when it starts and holds static load parameters between scenes. A
 * non-negative taskId means a real task: difficulty comes from the task's XML, and tagged ground,
 * rock and totem objects get the task's materials. Otherwise the scene is treated as a test scene.
 * The static loaders set taskId and tutorial before calling MANGameManager, and Start reads them
 * in the new scene, passes them to MANBaseManager and starts its Init.
 */
using UnityEngine;
using Lorvizo.GameManager;
using UnityEngine.SceneManagement;


public class MANLevelBuilder : MonoBehaviour
{
    public static int levelDifficulty;
    private static int currentLevel = -1;
    private static int currentPack = -1;
    /// <summary>
    /// -1 means no task, which Start treats as a test scene.
    /// </summary>
    public static int taskId = -1;
    public static int friendId = -1;
    public static bool testScene;
    public static bool tutorial;

    public string NameParallax;
    [SerializeField]
    private Camera _parallaxCam;

    /// <summary>
    /// Records the scene that Start last ran in, so that a test scene can be restarted.
    /// </summary>
    public static string prevScene = string.Empty;

    private bool hasTutorial;

    private void Start()
    {
        if (taskId >= 0)
        {
            testScene = false;
            ReadXMLInfo();
            SetGroundMaterials(taskId);
            SetRockMaterials(taskId);
            SetTotemMaterials(taskId);
        }
        else
        {
            testScene = true;
            var obj = FindObjectOfType<ObjectInXmlActive>();
            if (obj)
                levelDifficulty = (int)Mathf.Clamp(obj.showLevel - 1, 0, Mathf.Infinity);
        }
        prevScene = SceneManager.GetActiveScene().name;

        MANBaseManager.taskId = taskId;
        MANBaseManager.difficulty = levelDifficulty;
        Parallax();
        StartCoroutine(MANBaseManager.Instance.Init());
    }

    private void ReadXMLInfo()
    {
        levelDifficulty = XMLLevelRead.ReadObject(ConfigLoader.TaskRelations.Task(taskId).xmlLoad, ProgressCokies.levels.GetLevelByID(taskId).rewardBluePrint);
    }

    [System.Obsolete("Use Id instead")]
    public static bool LoadLevel(int pack, int level)
    {
        // Pack and level are 1-based; pack 1 and level 1 read the first entries.
        var k = ConfigLoader.LevelsConfig._listLocation[pack - 1]._level[level - 1].loadedLevel;
        currentLevel = level;
        currentPack = pack;
        return MANGameManager.LoadLevelScene(k, true);
    }

    public static bool Restart(int id)
    {
        var task = ConfigLoader.TaskRelations.Task(id);
        var k = task.sceneLoad;
        bool decrease = MANGameManager.IsNeedFuel(task.task);
        
        // A test scene has no task scene, so restarting reloads the scene recorded in Start.
        if (!testScene)
        {
            taskId = id;
            return MANGameManager.LoadLevelScene(k, decrease);
        }
        else
        {
            return MANGameManager.LoadLevelScene(prevScene, decrease);
        }
    }

    public static bool LoadLevel(int id, bool fuelDecrease = true)
    {
        tutorial = false;
        var k = ConfigLoader.TaskRelations.Task(id).sceneLoad;
        taskId = id;
        // When signed in to the Facebook leaderboard, the task id and the chosen car's upgrade
        // progress are packed into the score before loading.
        if (Lorvizo.Social.FBLeaderboard.IsFBInited && Lorvizo.Social.FBLeaderboard.IsUserLoggedIn &&
            Lorvizo.Social.FBLeaderboard.CurrentUser != null)
        {
            int carIndex = ProgressCokies.progressGame.choosenCar;

            Lorvizo.Social.FBLeaderboard.CurrentUser.SetScore(
                Helpers.EncodeScore(id, carIndex, ProgressCokies.shop.cars[carIndex].damageProgress, 
                    ProgressCokies.shop.cars[carIndex].armorProgress, ProgressCokies.shop.cars[carIndex].speedProgress, ProgressCokies.shop.cars[carIndex].fuelProgress)
                );
        }
        return MANGameManager.LoadLevelScene(k, fuelDecrease);
    }

    public static void LoadTutorial()
    {
        tutorial = true;
        // Clears taskId so that Start takes the test-scene path for the tutorial level.
        taskId = -1;
        MANGameManager.LoadLevelScene("Lvl_01_00", false);
    }

    public void SetGroundMaterials(int id)
    {
        var mat = ConfigLoader.TaskRelations.Task(id).materialGroundSet;

        // A task without a ground material leaves the scene's materials unchanged.
        if (mat == null) return;

        var grounds = GameObject.FindGameObjectsWithTag("SetMaterialGround");

        if (grounds == null) return;

        var inst = Instantiate(mat);

        for (int i = 0; i < grounds.Length; i++)
        {
            var r = grounds[i].GetComponent<MeshRenderer>();
            if (r == null) continue;
            // Objects without a MeshRenderer are skipped; the rest get the task material.
            r.sharedMaterial = mat;
        }
    }

    public void SetRockMaterials(int id)
    {
        var mat = ConfigLoader.TaskRelations.Task(id).materialRockSet;

        if (mat == null) return;

        var ar = GameObject.FindGameObjectsWithTag("SetMaterialRock");

        if (ar == null) return;

        for (int i = 0; i < ar.Length; i++)
        {
            var r = ar[i].GetComponent<MeshRenderer>();
            if (r == null) continue;
            r.sharedMaterial = mat;
        }
    }

    public void SetTotemMaterials(int id)
    {
        var mat = ConfigLoader.TaskRelations.Task(id).materialTotemSet;

        if (mat == null) return;

        var ar = GameObject.FindGameObjectsWithTag("SetMaterialTotem");

        if (ar == null) return;

        for (int i = 0; i < ar.Length; i++)
        {
            var r = ar[i].GetComponent<MeshRenderer>();
            if (r == null) continue;
            r.sharedMaterial = mat; 
        }
    }

    private void Parallax()
    {
        // An empty name falls back to the default parallax. The tutorial always uses the
        // configured tutorial background instead.
        if (NameParallax.Length == 0) NameParallax = "ParallaxTown_UPD";

        if (!tutorial)
        {
            ParallaxManager.Init(_parallaxCam, NameParallax);
        }
        else
        {
            ParallaxManager.Init(_parallaxCam, ConfigLoader.GameConfig.tutorialBack);
        }
    }

    void Update() {
    }
}
