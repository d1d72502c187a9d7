using System;
using UnityEngine;

/// <summary>
/// Every mission of the map: its task, rewards, giver, scene and the missions that open it.
/// </summary>
public class SCRTasksRelations : ScriptableObject
{
    [Serializable]
    public class TaskItem
    {
        public int id;
        // The second character is the map stage digit, e.g. "M2_03" is on stage 2.
        public string name;
        // Localization keys of the mission name, the giver's line and the prize line.
        public string realNameMission;
        public string dialog;
        public string rewardDialog;
        public MANTaskManager.eTypeTask task;
        public int needValue;
        public float needTime;
        // Ids that must be won before this mission opens, and ids this mission helps to open.
        public int[] openBy;
        public int[] openId;
        // Three chest rewards, and the prize the giver pays in the saloon.
        public Reward[] rewards;
        public Reward[] rewardInSalon;
        // Saloon giver slot; it also picks the giver's avatar and the car's weapon.
        public int taskGiver;
        public int indexMission;
        public int indexMapNumber;
        public string sceneLoad;
        public string xmlLoad;
        public int bossOrder;
        public bool finalBoss;
        public bool onlyOneCar;
        public int needCar;
        public GameObject carSupp;
        public int carCompanion;
        public int damageCompanion;
        public int armorCompanion;
        public int fuelCompanion;
        public int speedCompanion;
        public GameObject parallax;
        public Material materialGroundSet;
        public Material materialRockSet;
        public Material materialTotemSet;
    }

    public TaskItem[] tasks;

    /// <summary>
    /// The mission with that id, or null when the config has none.
    /// </summary>
    public TaskItem Task(int id)
    {
        return Array.Find(tasks, w => w.id == id);
    }
}
