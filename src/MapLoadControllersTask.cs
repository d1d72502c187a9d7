using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LevelsItem = ProgressCokies.Levels.LevelsItem;
using TaskItem = SCRTasksRelations.TaskItem;

/// <summary>
/// Builds one mission entry per open level from a pool, fills its name, rewards, stars, avatar and
/// map point, and orders the entries by mission index. Entries go back to the pool when the
/// component is disabled and are rebuilt on the next enable.
/// </summary>
public class MapLoadControllersTask:MonoBehaviour {
    [SerializeField] private PrototypeScript prototypeMission;
    [SerializeField] private MissionPointsList listSpawm;
    [SerializeField] private Button map;
    [SerializeField] private RawImage imageReward;
    [SerializeField] private GameObject MissionArea;

    /// <summary>
    /// Pool of entries returned by OnDisable; InitMission pops from it before creating new ones.
    /// </summary>
    private Stack<PrototypeScript> stackPrototype=new Stack<PrototypeScript>();
    /// <summary>
    /// Entries built during the current enable, in display order after SortPrototypes.
    /// </summary>
    private List<PrototypeScript> listPrototypes=new List<PrototypeScript>();
    private List<SpamPosition> activePoint = new List<SpamPosition>();
    private List<int> initMission = new List<int>();
    public string findBl = string.Empty;

    private void Start () {
        // Pressing the map button shows every entry again after a click has narrowed the list to
        // one.
        map.onClick.AddListener(() => {
            ClearAllMission();
        });
    }

    public void OnEnable() {

        // Only levels flagged open get an entry and a map point; their order here does not matter
        // because SortPrototypes reorders afterwards.
        List<LevelsItem> listMissions = ProgressCokies.levels.levelTasks.FindAll(w => w.isOpen);

        for (int i = 0; i < listMissions.Count; i++) {
            
            InitMission(listMissions[i].id, listMissions[i], ConfigLoader.TaskRelations.Task(listMissions[i].id));
        }
        SortPrototypes();
    }

    private void InitMission(int idMission, LevelsItem save, TaskItem task) {

        PrototypeScript prototype = null;

        if (stackPrototype.Count != 0) {
            // A pooled entry keeps its parent, scale and stars from last time. A click may have
            // hidden it and marked it, so it is shown again unmarked; the rest is set again below.
            prototype = stackPrototype.Pop();
            prototype.gameObject.SetActive(true);
            prototype.ClickMission.SetActive(false);
           
        } else {

            prototype = Instantiate(prototypeMission);

            // The parent is set before scale and z are reset, so the new entry sits in MissionArea
            // at unit scale and depth zero.
            prototype.transform.SetParent(MissionArea.transform);
            prototype.transform.localScale = Vector3.one;
            prototype.transform.localPosition = new Vector3(prototype.transform.localPosition.x, prototype.transform.localPosition.y, 0);
        }
        
        prototype.NameConfigMission = task.name;
        string s = string.Empty;
        s= SmartLocalization.MANLocalizationManager.Instance.GetWord(task.realNameMission);
        prototype.NameMission.text = task.indexMission + " " + s;

        prototype.indexMission = task.indexMission;
        InitReward(prototype, save, task);

        // Stars and reward slots split on the same count. With rewardBluePrint 2 and three
        // rewards, stars 0 and 1 show, reward slots 0 and 1 hide and only slot 2 stays visible.
        for (int i = 0; i < prototype.Stars.Count; i++) {
            prototype.Stars[i].gameObject.SetActive(i < save.rewardBluePrint);
        }

        if (prototype.AvatarsGanters != null) {
            prototype.AvatarsGanters.GetComponent<RawImage>().texture = ConfigLoader.AvatarsMap.FindTexture(ConfigLoader.TaskRelations.Task(idMission).taskGiver);
        }

        // Pooled entries still carry the listener from their previous mission, so it is removed
        // first or one click would open both missions.
        prototype.ButtonMission.onClick.RemoveAllListeners();
        prototype.ButtonMission.onClick.AddListener(() => {
            ClickToMission(idMission, true);
        });

        InitPoints(idMission, save, task);
        listPrototypes.Add(prototype);
    }

    private void InitPoints(int id, LevelsItem save, TaskItem task) {
       // A mission with no matching map point is left without one; its list entry is still kept.
       SpamPosition spam= listSpawm.FindSpam(task.name);
      
        if (spam == null) {
            return;
        }

        if (!spam.gameObject.activeSelf) {
            spam.gameObject.SetActive(true);
        }

        spam.NamePoint.text = string.Format("{0}", task.indexMapNumber);

        // Each giver's avatar texture is added to the point only once, so several missions from
        // the same giver share one avatar.
        if (spam.MorduChuvaki.Find(w => w == ConfigLoader.AvatarsMap.FindTexture( task.taskGiver)) == null) {
            spam.MorduChuvaki.Add(ConfigLoader.AvatarsMap.FindTexture(task.taskGiver));
        }

        spam.missionPoint.texture = ConfigLoader.MarkerMission.FindMarker(task.task);


    }

    private void InitReward(PrototypeScript prot, LevelsItem save, TaskItem task) {

        RawImage rewardImage = null;

        // Slots run over typeReward.Length, as far as the task has rewards. Existing child images
        // are reused and extra ones are created only when children run out.
        for (int i = 0; i < prot.typeReward.Length && i < task.rewards.Length; i++) {

            // Before any index i is used, _rewardText must hold at least as many items as the loop
            // runs.
            if (prot.Rewars.transform.childCount > i) {
                rewardImage = prot.Rewars.transform.GetChild(i).GetComponent<RawImage>();
            } else {
                rewardImage = Instantiate(imageReward);
                rewardImage.transform.SetParent(prot.Rewars.transform);
                rewardImage.transform.localScale = Vector3.one;
                rewardImage.transform.localPosition = new Vector3(rewardImage.transform.localPosition.x, rewardImage.transform.localPosition.y, 0);
            }

            rewardImage.texture = SearchImageReward(task.rewards[i].TypeReward);
            rewardImage.gameObject.SetActive(i >= save.rewardBluePrint);
            prot._rewardText[i].gameObject.SetActive(i >= save.rewardBluePrint);
            prot._rewardText[i].text = "+ " + task.rewards[i].Suma.ToString();
            prot.typeReward[i] = task.rewards[i].TypeReward;

        }
    }

    /// <summary>
    /// With isPrototype false nothing changes. Otherwise every entry is hidden and only the one
    /// whose config name matches the clicked mission is shown again and marked.
    /// </summary>
    private void ClickToMission(int id, bool isPrototype) {

        if (isPrototype) {

            for (int i = 0; i < listPrototypes.Count; i++) {
                listPrototypes[i].gameObject.SetActive(false);
            }

            PrototypeScript pro = listPrototypes.Find(w => w.NameConfigMission == ConfigLoader.TaskRelations.Task(id).name);
            pro.gameObject.SetActive(true);
            pro.ClickMission.SetActive(true);
        }

    }

    /// <summary>
    /// Shows all entries again and turns off each ActiveMission object that is on.
    /// </summary>
    private void  ClearAllMission() {
        for (int i = 0; i < listPrototypes.Count; i++) {
            if (!listPrototypes[i].gameObject.activeSelf) {
                listPrototypes[i].gameObject.SetActive(true);
            }

            if (listPrototypes[i].ActiveMission.activeSelf) {
                listPrototypes[i].ActiveMission.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Linear search that returns the image of the first reward type that matches, or null when
    /// none does.
    /// </summary>
    private Texture2D SearchImageReward(string type) {

        for (int i = 0; i < ConfigLoader.TypeReward.RewardList.Count; i++) {
            if (ConfigLoader.TypeReward.RewardList[i].TypeReward == type) {
                return ConfigLoader.TypeReward.RewardList[i].Image;
            }
        }
        return null;
    }
    
    /// <summary>
    /// After sorting, each entry's sibling index matches its list position, so the order on screen
    /// follows the sort.
    /// </summary>
    private void SortPrototypes() {
        listPrototypes.Sort(sortPrototypes);

        for (int i = 0; i < listPrototypes.Count; i++) {
            listPrototypes[i].gameObject.transform.SetSiblingIndex(i);
        }

    }

    /// <summary>
    /// The order is descending: entries with index 1, 3 and 2 end up as 3, 2, 1, and the highest
    /// index gets sibling 0.
    /// </summary>
    private int sortPrototypes(PrototypeScript x, PrototypeScript y) {
        return y.indexMission.CompareTo(x.indexMission);
    }
    /// <summary>
    /// The entries stay in the scene and keep their state; they only move into the pool, and the
    /// list is emptied so the next OnEnable starts from zero.
    /// </summary>
    private void OnDisable() {
        for (int i = 0; i < listPrototypes.Count; i++) {
            stackPrototype.Push(listPrototypes[i]);
        }

        listPrototypes.Clear();

    }
}
