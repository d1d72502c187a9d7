/*
 * Sets up and runs the briefing shown before a mission. SetLevelMision(id) stores the task id, may
 * open the map tutorial, and shows the fuel cost; the start button later reads that stored id. On
 * start, a task tied to one car selects that car if it is owned, or opens the garage if not.
 * Otherwise AnimationFuel plays the fuel-spending animation when the task needs fuel, then loads
 * the level. Closing goes through IsActive, which fires onClose first.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using System;

public class GUIBriefingWindow : MonoBehaviour {

	[System.Serializable]
	public struct BriefTask {
		public MANTaskManager.eTypeTask typeTask;
		public Text textTask;
	}

	public Action onClose;
	[SerializeField] private BriefTask[] tasks;
	[SerializeField] private RawImage[] rewards;
	[SerializeField] private Text levelName;
	[SerializeField] private Text countFuel;
	[SerializeField] private Animator fuelAnim;
	[SerializeField] private Button startBtn;
	[SerializeField] private Button closeBriefing;
	[SerializeField] private GameObject AvatarsGo;
	[SerializeField] private GUIFriendList friendList;
	[SerializeField] private GameObject TutorialMapObject;
	[SerializeField] private GameObject fuelPrice;
	int level;
	int pack;
	int idTask;
	bool PlayAnimation = false;
	private Level currentLevel;
	private RewardType RewardListRewards;

	public int ActiveIdTask { get { return idTask; } }

	// Use this for initialization
	public void Awake() {
		startBtn.onClick.AddListener(() => StartClicked());
		// Going through IsActive makes onClose fire before the window hides.
		closeBriefing.onClick.AddListener(() => IsActive = false);
		friendList.playAction = OnPlayFaceBook;
	}

	void ClickCloseBriefing() {
		gameObject.SetActive(false);
	}

	private void StartClicked() {
		MusicManager.SetButtonMusic();
		SCRTasksRelations.TaskItem curTask = ConfigLoader.TaskRelations.Task(ActiveIdTask);
		// A car-specific task starts only if that car is bought; otherwise the garage scene opens
		// and no level loads.
		if(curTask.onlyOneCar) {
			if(ProgressCokies.shop.cars[curTask.needCar].bought) {
				ProgressCokies.progressGame.choosenCar = curTask.needCar;
				StartCoroutine(AnimationFuel());
			} else {
				MANGameManager.LoadScene(MANGameManager.eScenes.GarageScene, true);
			}
		} else {
			StartCoroutine(AnimationFuel());
		}
	}

	public void OnPlayFaceBook(int friendId) {
		MANLevelBuilder.friendId = friendId;
	}

	IEnumerator AnimationFuel() {
		bool needFuel = MANGameManager.IsNeedFuel(ConfigLoader.TaskRelations.Task(idTask).task);
		// The animation spends 5 fuel, so it needs at least 5. PlayAnimation is only ever set to
		// true, so repeated clicks cannot start a second run.
		if(needFuel && ProgressCokies.progressGame.CountFuel >= 5 && !PlayAnimation) {
			PlayAnimation = true;
			var _listDown = new List<GUIShopPanel.UpAnimation>();
			fuelAnim.Play("New State");
			_listDown.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Fuel, 5));
			GUIUpperPanel.Instance._shopPanelAnimationDownPlay(_listDown);
			MusicManager.StartButtonMap();
			ProgressCokies.progressGame.IndexAlly = idTask;
			// Waits one length of the current layer-0 animator state so the animation can finish
			// before the scene changes.
			yield return new WaitForSeconds(fuelAnim.GetCurrentAnimatorStateInfo(0).length);
		}
		if(!ProgressCokies.progressGame.TutorialMapStart) { ProgressCokies.progressGame.TutorialMapStart = true; }
		MANLevelBuilder.LoadLevel(idTask, needFuel);
		LogicCrossMenu.Enters.Clear();
	}
	[Obsolete("Use task Item")]
	private void SetMission(Level typeTask) {
		for(int i = 0; i < tasks.Length; i++) {
			tasks[i].textTask.gameObject.SetActive(tasks[i].typeTask == typeTask.task);
			if(typeTask.task == MANTaskManager.eTypeTask.KillEnemies && tasks[i].typeTask == typeTask.task) {
				tasks[i].textTask.text = tasks[i].textTask.text.Replace("*", typeTask._value.ToString());
			}
		}
	}

	/// <summary>
	/// Only text entries matching the task type stay visible. For KillEnemies, the '*' is replaced
	/// with the target, e.g. 'Kill *' with needValue 10 becomes 'Kill 10'.
	/// </summary>
	private void SetMission(SCRTasksRelations.TaskItem typeTask) {
		for(int i = 0; i < tasks.Length; i++) {
			tasks[i].textTask.gameObject.SetActive(tasks[i].typeTask == typeTask.task);
			if(typeTask.task == MANTaskManager.eTypeTask.KillEnemies && tasks[i].typeTask == typeTask.task) {
				tasks[i].textTask.text = tasks[i].textTask.text.Replace("*", typeTask.needValue.ToString());
			}
		}
	}

	public void SetLevelMision(int id) {
		idTask = id;
		// The map tutorial opens only if it hasn't started and at most one level has been won.
		if(!ProgressCokies.progressGame.TutorialMapStart && ProgressCokies.levels.CountWonLevels <= 1) {
			MANInputBackManager.Instance.DestroyAll();
			TutorialMapObject.SetActive(true);
		}
		SCRTasksRelations.TaskItem curTask = Array.Find(ConfigLoader.TaskRelations.tasks, w => w.id == id);
		ProgressCokies.Levels.LevelsItem levelCurrent = ProgressCokies.levels.GetLevelByID(id);

		// The price badge appears only for tasks needing fuel; the chosen car's cost is shown
		// negated, e.g. 5 reads '-5'.
		fuelPrice.gameObject.SetActive(MANGameManager.IsNeedFuel(curTask.task));
		countFuel.text = string.Format("-{0}", DPGameConfig.GetNeedFuel(ProgressCokies.progressGame.choosenCar));
	}

	[Obsolete("Use ID")]
	public void SetLevelMision(int pack, int level) {
		this.level = level;
		this.pack = pack;
		currentLevel = ConfigLoader.LevelsConfig._listLocation[pack]._level[level];
		for(int i = 0; i < rewards.Length; i++) {
			// Once the blueprint is won, a BluePrint slot shows the next reward's image, and the
			// last slot wraps to reward 0. E.g. with rewards [Coins, BluePrint, Gold], slot 1
			// shows Gold.
			if(ProgressCokies.levels.Pack(pack).Level(level).WinsBluePrint && ConfigLoader.LevelsConfig._listLocation[pack]._level[level]._reward[i].TypeReward == "BluePrint") {
				rewards[i].texture = i == ConfigLoader.LevelsConfig._listLocation[pack]._level[level]._reward.Count - 1 ?
					SearchImageReward(ConfigLoader.LevelsConfig._listLocation[pack]._level[level]._reward[0].TypeReward) :
					SearchImageReward(ConfigLoader.LevelsConfig._listLocation[pack]._level[level]._reward[i + 1].TypeReward);
			} else {
				rewards[i].texture = SearchImageReward(ConfigLoader.LevelsConfig._listLocation[pack]._level[level]._reward[i].TypeReward);
			}
		}
		// D2 pads each number to two digits: pack 0 and level 2 give 'Mission 01_03'.
		levelName.text = string.Format("Mission {0:D2}_{1:D2}", pack + 1, level + 1);
		SetMission(currentLevel);
		countFuel.text = "5";
	}

	private Texture2D SearchImageReward(string type) {
		// The asset is loaded from Resources on first use and cached; a type with no match returns
		// null.
		if(RewardListRewards == null) {
			RewardListRewards = Resources.Load("CNFRewardType") as RewardType;
		}
		for(int i = 0; i < RewardListRewards.RewardList.Count; i++) {
			if(RewardListRewards.RewardList[i].TypeReward == type) {
				return RewardListRewards.RewardList[i].Image;
			}
		}

		return null;
	}

	public bool IsActive {
		get { return gameObject.activeSelf; }
		set {
			// onClose runs on every assignment, opening as well as closing.
			if(onClose != null) {
				onClose();
			}
			gameObject.SetActive(value);
		}
	}
}
