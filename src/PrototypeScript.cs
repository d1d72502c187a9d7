using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mission card of the map's side list: name, task line, the three rewards with their stars and
/// chests, difficulty and the giver's portrait. The three-slot parts are single fields, shown to
/// the map as lists.
/// </summary>
public class PrototypeScript : MonoBehaviour
{
    [Serializable]
    public class TaskText
    {
        public MANTaskManager.eTypeTask typeTask;
        public Text textTask;
    }

    private string nameConfigMission;

    // The mission's name in the config; the card is named after it.
    public string NameConfigMission
    {
        get { return nameConfigMission; }
        set
        {
            nameConfigMission = value;
            name = "Card_" + value;
        }
    }

    public int indexMission;
    public bool isActive;

    public Button ButtonMission;
    public Text NameMission;
    public TaskText[] tasks;
    public GameObject ActiveMission;
    public GameObject ClickMission;
    public GameObject Rewars;
    public GameObject BoxImage;
    public RawImage AvatarsGanters;

    // The reward types shown, in slot order.
    public string[] typeReward = new string[3];

    [SerializeField] private GameObject star1, star2, star3;
    [SerializeField] private Text rewardText1, rewardText2, rewardText3;
    [SerializeField] private GameObject chestClose1, chestClose2, chestClose3;
    [SerializeField] private GameObject difficulty1, difficulty2, difficulty3;

    public List<GameObject> Stars
    {
        get { return new List<GameObject> { star1, star2, star3 }; }
    }

    public Text[] _rewardText
    {
        get { return new Text[] { rewardText1, rewardText2, rewardText3 }; }
    }

    public GameObject[] chestClose
    {
        get { return new GameObject[] { chestClose1, chestClose2, chestClose3 }; }
    }

    /// <summary>
    /// Each win makes the mission harder: never won shows one mark, won twice or more shows three.
    /// </summary>
    public void SetDifficulty(int countWon)
    {
        GameObject[] marks = { difficulty1, difficulty2, difficulty3 };
        for (int i = 0; i < marks.Length; i++)
        {
            marks[i].SetActive(i <= countWon);
        }
    }
}
