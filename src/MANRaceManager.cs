/*
 * Runs one race mission on top of MANBaseManager. It spawns the player car behind the start point
 * and rolls it in while the camera catches up. Once OnStart fires it counts elapsed time, watches
 * for the finish line and tallies kills and money. SetManagers opens a briefing window with a
 * music fade-in for players who have won a level before, otherwise it starts play directly, and it
 * creates the task manager, the death-match manager and an optional support or companion car.
 * Player death, fuel loss and companion loss each go through OnPlayerFail to the task manager. Its
 * SetState event calls OnTaskState, which runs Finishing to save progress, log analytics and show
 * the finish window before the scene unloads.
 */
#define PC
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using FyberPlugin;
using Object = UnityEngine.Object;
using Lorvizo.Audio;
using Lorvizo.Analytics;
using GameWrapperPlatform;

public class MANRaceManager : MANBaseManager {
	/// <summary>
	/// Used twice: as the distance the player and companion are pulled back behind the start point,
	/// and as the number of seconds left at which the countdown sound starts.
	/// </summary>
	public const float STARTDISTANCE = 10;

	/// <summary>
	/// Offset along Vector3.forward (z) for the support and companion cars, so they spawn beside
	/// the player's path rather than on it.
	/// </summary>
	public const float DISTANCETOSUPP = 2.4f;

	public static int level = 1;

	public static int pack = 1;
	
	#region versus mode helpers

	private bool playerDead;
	#endregion

	/// <summary>
	/// Holds the running DampingSoundUp coroutine so SetTimeScale can stop the fade-in when the
	/// briefing closes early.
	/// </summary>
	private IEnumerator dumpingup;
	
	private void Awake()
	{
	}

	/// <summary>
	/// Latch so MusicManager.SetNowTime fires only once per race, on the first frame under the time
	/// threshold.
	/// </summary>
	private bool startTime;
	/// <summary>
	/// Does nothing until OnStart sets _started, and stops once _finished is set. Time advances
	/// before the finish check, so the task manager sees the time of the frame in which the finish
	/// happened.
	/// </summary>
	protected override void UpdateBase()
	{
		base.UpdateBase();
		if(!_started || _finished)
			return;

		_timeElapsed += Time.deltaTime;
		CheckPlayerFinish();
		_inited = true;

		_taskManager.TimeSet = _timeElapsed;

		_deathManager.Update();
	}

	public override void SetAllElements()
	{
	    // Negative task ids become 0 before base setup reads them; for example -3 becomes 0.
	    // Non-negative ids are unchanged.
	    MANBaseManager.taskId = (int)Mathf.Clamp(MANBaseManager.taskId, 0, float.PositiveInfinity);
        
		base.SetAllElements();
        
		if(_taskManager.currentTask == MANTaskManager.eTypeTask.KillBoss)
		{
			StartCoroutine(SetDialogue());
		}
	}

	/// <summary>
	/// Waits 0.5 s of scaled time, then loads the dialogue named after the mission's boss order
	/// (bossOrder 2 gives "boss 2"). It freezes time while the window is open, and the window's
	/// close callback restores timeScale to 1. The local `level` hides the static field.
	/// </summary>
	private IEnumerator SetDialogue()
	{
		yield return new WaitForSeconds(0.5f);
		int level = ConfigLoader.TaskRelations.Task(taskId).bossOrder;
		var dlg = ConfigLoader.Dialogue("boss " + level);
		Time.timeScale = 0;
		LogicHUDController.Instance.SetDialogueWindow(dlg, () => { Time.timeScale = 1; });
	}

	public override void AfterHudLoad()
	{
	}

	/// <summary>
	/// For fuel and hp, count is a multiplier of the car's capacity: with a 100 fuel capacity and
	/// count 0.5, the boost is 50. For rockets it is added as a whole number, with any fraction
	/// truncated. The start* copies keep the initial boost amount.
	/// </summary>
	public void BuyBustersCar(SCRBoosters.ETypeBossters type, float count)
	{
		switch (type)
		{
			case SCRBoosters.ETypeBossters.fuel:
				playerControlls.boosterFuel = playerControlls.benzineCapacity * count;
				playerControlls.startFuelBoost = playerControlls.boosterFuel;
				break;
			case SCRBoosters.ETypeBossters.hp:
				playerControlls.boosterHp = playerControlls.Health * count;
				playerControlls.startHpBoost = playerControlls.boosterHp;
				break;
			case SCRBoosters.ETypeBossters.rocket:
				playerControlls.Rockets += (int)count;
				break;
		}
	}

	/// <summary>
	/// Briefing close handler. It removes itself from the back-button stack, stops the fade-in
	/// wherever it has reached, resumes audio, makes the back button open the pause menu and
	/// switches to the Game state.
	/// </summary>
	public void SetTimeScale()
	{
        MANInputBackManager.Instance.DestroyLast(SetTimeScale);
		if (dumpingup != null)
			StopCoroutine(dumpingup);
		MusicManager.StopBriefing();
		AudioManager.instance.Resume();
		MANInputBackManager.Instance.RegisterAction(LogicHUDController.Instance.ClickHandlerPause);
		MANGameManager.StateChange(MANGameManager.eStates.Game);
	}

	/// <summary>
	/// Raises music volume linearly from 0 to the saved setting over 5 s. It uses unscaled time, so
	/// it keeps running while the game is paused behind the briefing. At 2.5 s the volume is half
	/// the setting.
	/// </summary>
	private IEnumerator DampingSoundUp()
	{
		float currectTime = 0f, maxTime = 5f;
		float val = 0f;
		while (currectTime < maxTime)
		{
			currectTime += Time.unscaledDeltaTime;
			val = Mathf.Lerp(0f, ProgressCokies.progressGame.musicVolume, currectTime/maxTime);
			AudioManager.instance.musicVolume = val;
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// The tutorial argument is ignored and false is always passed to the base. The task manager
	/// must be created and initialised before currentTask is read to decide on a support car or
	/// companion.
	/// </summary>
	protected override void SetManagers(bool tutorial = false)
	{
		base.SetManagers(false);
		GlobalGame.Instance.AddUserProperty("missions_played", 1);
        MANInputBackManager.Instance.DestroyAll();
        // Players with at least one won level get the briefing, with boosters, paused audio and
        // the music fade-in. First-time players go straight to play with the booster panel hidden.
        if (ProgressCokies.levels.CountWonLevels != 0)
		{
			MANGameManager.StateChange(MANGameManager.eStates.BriefGame);
			LogicHUDController.Instance.brifWindows.Init();
			LogicHUDController.Instance.brifWindows.onClose += SetTimeScale;
			LogicHUDController.Instance.brifWindows.BoosterAddValue += BuyBustersCar;
			AudioManager.instance.Pause();
			AudioManager.instance.musicVolume = 0f;
			dumpingup = DampingSoundUp();
			StartCoroutine(dumpingup);
			MusicManager.BriefindSound();
		}
		else
		{
            MANInputBackManager.Instance.RegisterAction(LogicHUDController.Instance.ClickHandlerPause);
            LogicHUDController.Instance.DisableBoosterParent();
        }

        _taskManager = new MANTaskManager();
		// Tracks the player's transform. Its end callback is DeathMatchOver.
		_deathManager = new MANDeathMatchManager(_player.transform);
		_deathManager.OnDeathMatchEnd = DeathMatchOver;
		// Restores the saved control scheme before the input handlers are wired.
		buttonControlls = ProgressCokies.progressGame.controls;
		ChangeControlls();
		_taskManager.Init(taskId);
		// Subscribed after Init, so the task result reaches OnTaskState.
		_taskManager.SetState += OnTaskState;
		levelName = ConfigLoader.TaskRelations.Task(taskId).name;

		if (_taskManager.currentTask == MANTaskManager.eTypeTask.Support)
		{
			CreateSupportCar();
		}
		else if (_taskManager.currentTask == MANTaskManager.eTypeTask.RescueFriend)
		{
			CreateCompanion();
		}

		// The player stays immortal during the intro roll-in. OnStart clears this.
		_playerManager.Immortal = true;

		var level = ProgressCokies.levels.GetLevelByID(taskId);
		var chestLevel = level.countWon;
		// The chest id is countWon for 0 to 2 wins; 3 or more wins are reported as -1. For
		// example, countWon 5 gives -1.
		if (chestLevel > 2)
			chestLevel = -1;
		GlobalGame.Instance.LogEvent("Mission_Start", new Dictionary<string, object> { { "mission_id", ConfigLoader.TaskRelations.Task(taskId).indexMission }, { "chest_id", chestLevel } });


		LogicHUDController.Instance.RegisterPlayerCar(_playerManager.playerControlls);

		LogicHUDController.Instance.SetKills(kills);
		
		// Only hits of 50 damage or more are shown on the HUD.
		_playerManager.playerDamage = PlayerDamageReceive;
		MANObjectManager.Instance.Init();
	}

	private void PlayerDamageReceive(int damage)
	{
		if(damage >= 50)
			LogicHUDController.Instance.SetPlayerDamage(damage);
	}

	private void OnCloseBriefing()
	{
        MANInputBackManager.Instance.RegisterAction(LogicHUDController.Instance.ClickHandlerPause);
    }

	/// <summary>
	/// Fires once, when the player's x passes the finish point, because _finished then blocks it.
	/// The car keeps auto-accelerating past the line while the camera stops following it.
	/// </summary>
	private void CheckPlayerFinish()
	{
		if(_player.transform.position.x > _finishPoint.position.x && !_finished)
		{
			_finished = true;
			playerControlls.autoAccelerating = true;
			_cameraControlls.Target = null;
			_taskManager.OnPlayerFinish();
			_playerManager.OnReviveStopFinish();
		}
	}

	protected override void SetHudElements()
	{
		base.SetHudElements();
        

		// Shows the task's full time limit before the race starts; UpdateHudElements then counts
		// it down.
		LogicHUDController.Instance.SetTimer(_taskManager.NeedTime);
		LogicHUDController.Instance.SetTaskInHUD();

        LogicHUDController.Instance.NameMission();
    }

	public override void CreatePlayerCar()
	{
		base.CreatePlayerCar();
		// The prefab comes from the saved chosen-car index.
		var carPlayerPrefab = ConfigLoader.CarUpgrade.Cars[ProgressCokies.progressGame.choosenCar].Car;
		_player = Instantiate(carPlayerPrefab, _startPoint.position, carPlayerPrefab.transform.rotation);
		playerControlls = _player.GetComponent<CONPlayerControlls>();
		SetCameraAndPlayer();
	}

	/// <summary>
	/// Handles HUD messages after the base class. On Reset, if MANLevelBuilder refuses the restart,
	/// it returns to the cross menu with the fuel shop panel set to open. Reset and Exit both save
	/// the game.
	/// </summary>
	public override void OnEventValue(string message)
	{
		base.OnEventValue(message);

		switch(message)
		{
			case "Reset":
				var canReset = MANLevelBuilder.Restart(taskId);
				if(canReset)
				{
					MANGameManager.StateChange(MANGameManager.eStates.Game);
				}
				else
				{
					MANGameManager.StateChange(MANGameManager.eStates.CrossMenu);
					MANGameManager.LoadScene(MANGameManager.eScenes.CrossMenu);
					GUIUpperPanel.OpenInAwake = GUIShopPanel.eTypePanel.Fuel;
				}
				GameWrapper.SaveGameSave();
				break;
			case "Change":
				// Cycles the scheme 0 → 1 → 2 → 0.
				buttonControlls = (buttonControlls + 1)  == 3 ? 0 : buttonControlls + 1;
                ProgressCokies.progressGame.controls = buttonControlls;
				ChangeControlls();
				break;
			case "Exit":
				MANGameManager.LoadScene(MANGameManager.eScenes.CrossMenu);
                GameWrapper.SaveGameSave(); 
                break;
		}
	}

	/// <summary>
	/// Clears any pending swipe or touch direction. Scheme 0 subscribes the gesture handlers;
	/// schemes 1 and 2 unsubscribe them, so gestures drive the car only in scheme 0.
	/// </summary>
	private void ChangeControlls()
	{
		_playerManager.SetSwipe(0);
		_playerManager.SetTouch(0);
		LogicHUDController.Instance.ChangeControls(buttonControlls);
		if(buttonControlls > 0)
		{
			inputs.OnSwipe -= Swiped;
			inputs.OnTouch -= Touched;
		}
		else
		{
			inputs.OnSwipe += Swiped;
			inputs.OnTouch += Touched;
		}
	}

	protected override void UpdateHudElements()
	{
		base.UpdateHudElements();

		// Starts the countdown sound once, when a timed task has fewer than 10 s left. For
		// example, NeedTime 60 and elapsed 50.5 leaves 9.5 s, which triggers it.
		if (_taskManager.needTime && (_taskManager.NeedTime - _timeElapsed) < STARTDISTANCE && !startTime)
		{
			MusicManager.SetNowTime();
            startTime = true;
		}

		// The remaining time shown never drops below 0.
		LogicHUDController.Instance.SetTimer(Mathf.Clamp(_taskManager.NeedTime - _timeElapsed, 0, float.PositiveInfinity));
	}

	
	protected override void OnPlayerDead() {
		playerDead = true;
		OnPlayerFail(MANTaskManager.eTypeOver.Dead);
	}

	protected override void OnBossDie(CONEnemyControllerBase enemy) {
		_taskManager.bossDead = true;
	}

	protected override void OnFuelEnd()
	{
		base.OnFuelEnd();
		OnPlayerFail(MANTaskManager.eTypeOver.Fuel);
	}

	protected override void OnStart() {
		base.OnStart();
		_started = true;
		_playerManager.Immortal = false;
	}

	private void DeathMatchOver() {
		
	}

	protected override void OnEnemyAdd(CONEnemyControllerBase enemy)
	{
        if (enemy as CONEnemyStatic != null)
            return;
    }

	/// <summary>
	/// Direction -1 sends "Break", anything else sends "Gas". The switch in OnEventValue has no
	/// case for these, so only the base handler can act on them.
	/// </summary>
	private void Touched(int dir)
	{
		OnEventValue(dir == -1 ? "Break" : "Gas");
		_playerManager.SetTouch(dir);
	}

	private void Swiped(int dir)
	{
		OnEventValue(dir == -1 ? "Turel" : "Rocket");
		_playerManager.SetSwipe(dir);
	}
	/// <summary>
	/// The outcome is handled in a coroutine so Finishing can wait before showing results.
	/// </summary>
	public override void OnTaskState(bool completed, MANTaskManager.eTypeOver type) {
	    StartCoroutine(Finishing(completed, type));
	}

	/// <summary>
	/// The back button is registered only if usedRevives is above 0. The revive window reports its
	/// result to OnRevive.
	/// </summary>
	protected override void OnReviveRequest()
	{
		if(ProgressCokies.progressGame.usedRevives > 0)
	        MANInputBackManager.Instance.RegisterAction(LogicHUDController.Instance.BackClickInput);
		MANGameManager.StateChange(MANGameManager.eStates.Revive,false);
		LogicHUDController.Instance.OpenRevive(OnRevive);
	}

	/// <summary>
	/// Logs Delay_Death only when the player accepts a revive, and returns to the Game state either
	/// way.
	/// </summary>
	private void OnRevive(bool revived) {
		_playerManager.ReviveDecide(revived);
		if (revived)
		{
			GlobalGame.Instance.LogEvent("Delay_Death", new Dictionary<string, object> { { "mission_id", ConfigLoader.TaskRelations.Task(taskId).indexMission } });
		}
		MANGameManager.StateChange(MANGameManager.eStates.Game);
	}

	public TRGTutorial.eTypeTutorialTip currentTutorial;
	public List<TRGTutorial.eTypeTutorialTip> passedTutorials = new List<TRGTutorial.eTypeTutorialTip>();
	public int tutorialCharges;
	public bool wasSet;
	/// <summary>
	/// Switching to a different tip resets its charge count. Clearing wasSet lets the next matching
	/// CheckTutorial count one charge.
	/// </summary>
	public override void SetTutorial(TRGTutorial.eTypeTutorialTip tutorial, bool show)
	{
		var hud = LogicHUDController.Instance;
		if (!hud)
			return;

		if (currentTutorial != tutorial)
		{
			tutorialCharges = 0;
		}

		show = show && passedTutorials.IndexOf(tutorial) == -1;
		currentTutorial = tutorial;
		wasSet = false;
	}

	/// <summary>
	/// Counts at most one charge per SetTutorial call for the current tip; the second charge marks
	/// the tip as passed. For example, SetTutorial(A), CheckTutorial(A) gives 1 charge; a repeat
	/// check counts nothing; another SetTutorial(A) and CheckTutorial(A) gives 2, and A is added to
	/// passedTutorials.
	/// </summary>
	public void CheckTutorial(TRGTutorial.eTypeTutorialTip tut)
	{
		if (tut == currentTutorial)
		{
			if (wasSet == false)
			{
				tutorialCharges += 1;
				if (tutorialCharges == 2)
					passedTutorials.Add(tut);
			}
		}
		wasSet = true;
	}
	#region estener

	private Camera cameraMain;

	/// <summary>
	/// Makes the player immortal, waits 1.5 s, then lets the task manager settle the result, which
	/// may change `won` through ref. The order matters: ChangeAnaliticks reads countWon for the
	/// chest id before incrementing it, and totals are added before the leaderboards get them.
	/// </summary>
	public IEnumerator Finishing(bool won, MANTaskManager.eTypeOver type)
	{
		_playerManager.Immortal = true;
		yield return new WaitForSeconds(1.5f);
		type = this._taskManager.GetFinishResultal(ref won, type);
		_finished = true;
		StartCoroutine(DampingVolume());
		var task = ConfigLoader.TaskRelations.Task(taskId);
	    if (won)
	    {
	        var reward = LogicHUDController.Instance.HUD.RewardInFinishNew.GetComponent<RewardWinBox>();
	        if (reward != null)
	            reward.GetRewardFromBox();
	    }

	    ChangeAchievment(won);

	    // Adds to the saved running totals, which ChangeAnaliticks later submits to the
	    // leaderboards.
	    ProgressCokies.progressGame.countKills += kills;
	    ProgressCokies.progressGame.score += (int) moneyEarned;


        ChangeAnaliticks(won, type, task);
        ChangeManipulation(won, task);

        AudioManager.instance.musicVolume = ProgressCokies.progressGame.musicVolume;
		LogicHUDController.Instance.SetFinishWindow(type, (int)moneyEarned, kills, _timeElapsed, won, comboKills, countEnemy);

		// Each bonus is the remaining rockets, fuel percent or hp percent times its coefficient,
		// truncated to int. For example, 3 rockets with a rocket coefficient of 10 gives 30.
		LogicHUDController.Instance.InitStatistik(type, won, (int) moneyEarned, playerControlls.GetPercentFuel(),
			playerControlls.Rockets, playerControlls.GetPercentHp(),
			(int) (playerControlls.Rockets*ConfigLoader.FinishCoef.coefRocketWin), moneyComboKill,
			(int) (playerControlls.GetPercentFuel()*ConfigLoader.FinishCoef.coefFuelWin),
			(int) (playerControlls.GetPercentHp()*ConfigLoader.FinishCoef.coefHealthWin));
		MANGameManager.SceneUnload();
	}


    /// <summary>
    /// Hides the main camera. A level's won flag is never reset to false by a loss. On a win,
    /// normal missions set winRewardSalon and advance level activation. RescueFriend and TheftAuto
    /// do both only once rewardBluePrint reaches 3, and then log an unlock event if the level was
    /// still active.
    /// </summary>
    private void ChangeManipulation(bool won, SCRTasksRelations.TaskItem task)
    {
        cameraMain = Camera.main;
        cameraMain.gameObject.SetActive(false);

        var levels = ProgressCokies.levels.GetLevelByID(taskId);

        if (!levels.won)
        {
            levels.won = won;
        }

        ProgressCokies.progressGame.lastid = taskId;
        ProgressCokies.progressGame.lastResult = won;

        if (won)
        {
            if (!levels.winRewardSalon && task.task != MANTaskManager.eTypeTask.RescueFriend && task.task != MANTaskManager.eTypeTask.TheftAuto)
            {
                levels.winRewardSalon = won;
            }
            else if (!levels.winRewardSalon && levels.rewardBluePrint >= 3)
            {
                if (task.task == MANTaskManager.eTypeTask.RescueFriend || task.task == MANTaskManager.eTypeTask.TheftAuto)
                {
                    levels.winRewardSalon = won;
                }
            }

            if (task.task != MANTaskManager.eTypeTask.RescueFriend && task.task != MANTaskManager.eTypeTask.TheftAuto)
            {
                levels.activatedLevel = false;
                ProgressCokies.levels.CheckActivatedAfterWon(taskId);
            }
            else if (task.task == MANTaskManager.eTypeTask.RescueFriend || task.task == MANTaskManager.eTypeTask.TheftAuto)
            {
                if (levels.rewardBluePrint >= 3)
                {
                    if (levels.activatedLevel)
                    {
                        switch (task.task)
                        {
                            case MANTaskManager.eTypeTask.RescueFriend:
                                AnalyticsManager.Log_Event("level_win", "open_next_arena_"+task.indexMission, ProgressCokies.progressGame.choosenCar.ToString());
                                break;
                            case MANTaskManager.eTypeTask.TheftAuto:
                                AnalyticsManager.Log_Event("level_win", "open_next_TheftAuto_" + task.indexMission, ProgressCokies.progressGame.choosenCar.ToString());
                                break;
                        }
                    }
                    levels.activatedLevel = false;
                    ProgressCokies.levels.CheckActivatedAfterWon(taskId);
                }
            }
        }
    }

    /// <summary>
    /// Counts wins and losses as user properties. Support wins feed the Defend achievements and the
    /// convoy daily mission. Boss wins raise the kill count and the rate prompt flag, and feed the
    /// boss achievement for orders 1 to 5. The daily KillBoss mission counts only when that boss's
    /// Bosses entry is false. Other boss orders get no per-boss update.
    /// </summary>
    private void ChangeAchievment(bool won)
    {
        if (won)
            GlobalGame.Instance.AddUserProperty("missions_win", 1);
        else
            GlobalGame.Instance.AddUserProperty("missions_lost", 1);
        if (won && _taskManager.currentTask == MANTaskManager.eTypeTask.Support)
        {
            ProgressCokies.achivs.Defend1.IncreaseValue(1);
            ProgressCokies.achivs.Defend2.IncreaseValue(1);
            ProgressCokies.achivs.Defend3.IncreaseValue(1);

            ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.WinConvoi).MyValues += 1;
        }
        else if (won && _taskManager.currentTask == MANTaskManager.eTypeTask.KillBoss)
        {
            ProgressCokies.progressGame.countKillBoss++;
            LogicCrossMenu.isShowRate = true;

            switch (ConfigLoader.TaskRelations.Task(taskId).bossOrder)
            {
                case 1:
                    if (!ProgressCokies.levels.Bosses[0])
                        ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.KillBoss).MyValues += 1;
                    ProgressCokies.achivs.Boss1.IncreaseValue(1);
                    break;
                case 2:
                    if (!ProgressCokies.levels.Bosses[1])
                        ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.KillBoss).MyValues += 1;
                    ProgressCokies.achivs.Boss2.IncreaseValue(1);
                    break;
                case 3:
                    if (!ProgressCokies.levels.Bosses[2])
                        ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.KillBoss).MyValues += 1;
                    ProgressCokies.achivs.Boss3.IncreaseValue(1);
                    break;
                case 4:
                    if (!ProgressCokies.levels.Bosses[3])
                        ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.KillBoss).MyValues += 1;
                    ProgressCokies.achivs.Boss4.IncreaseValue(1);
                    break;
                case 5:
                    if (!ProgressCokies.levels.Bosses[4])
                        ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.KillBoss).MyValues += 1;
                    ProgressCokies.achivs.Boss5.IncreaseValue(1);
                    break;
            }
        }
    }

    private void ChangeAnaliticks(bool won, MANTaskManager.eTypeOver type, SCRTasksRelations.TaskItem task)
    {
        var level = ProgressCokies.levels.GetLevelByID(taskId);
        var chestLevel = level.countWon;
        if (chestLevel > 2)
            chestLevel = -1;
        GlobalGame.Instance.LogEvent("Mission_Complete", new Dictionary<string, object> { { "mission_id", task.indexMission }, { "chest_id", chestLevel }, { "result", (!won ? "Lost" : "Win") }, { "time", _timeElapsed } });

        // For example, indexMission 7 and chestLevel 1 give "Level_07_1"; chestLevel -1 gives
        // "Level_07_-1".
        string level_event = string.Format("Level_{0:D2}_{1}", task.indexMission, chestLevel);

        AnalyticsManager.Log_Event("Double",level_event,string.Empty,comboKills);
        if (won)
        {
            ProgressCokies.Daily.missionPassed.count++;
            ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.MissionPassed).MyValues += 1;
            ProgressCokies.levels.GetLevelByID(taskId).countWon = ProgressCokies.levels.GetLevelByID(taskId).countWon + 1;
			AnalyticsManager.Log_Event("level_win", level_event, ProgressCokies.progressGame.choosenCar.ToString());
		}
        else
        {
            ProgressCokies.levels.GetLevelByID(taskId).loses = ProgressCokies.levels.GetLevelByID(taskId).loses + 1;
            string typeloseMessage = string.Empty;
            // Builds the loss reason. A Finish loss in a task that is not a kill task gives an
            // empty reason, so only "_" and the car index are logged.
            switch (type)
            {
                case MANTaskManager.eTypeOver.ByTime:
                    typeloseMessage = "time";
                    if (_taskManager.currentTask == MANTaskManager.eTypeTask.KillEnemiesByTime)
                        typeloseMessage += "_killenemies";
                    break;
                case MANTaskManager.eTypeOver.Dead:
                    typeloseMessage += "dead";
                    break;
                case MANTaskManager.eTypeOver.Fuel:
                    typeloseMessage += "fuel";
                    break;
                case MANTaskManager.eTypeOver.Finish:
                    if (_taskManager.currentTask == MANTaskManager.eTypeTask.KillEnemies ||
                        _taskManager.currentTask == MANTaskManager.eTypeTask.KillEnemiesByTime)
                        typeloseMessage += "nonono kill enemies";
                    else if (_taskManager.currentTask == MANTaskManager.eTypeTask.KillBoss)
                        typeloseMessage += "nonono kill boss";
                    break;
                case MANTaskManager.eTypeOver.Support:
                    typeloseMessage += "Support is dead";
                    break;
            }
            
            AnalyticsManager.Log_Event("level_lose", level_event, typeloseMessage + "_" + ProgressCokies.progressGame.choosenCar.ToString());
		}

        // Submits the cumulative totals, not this race's values.
        GameWrapper.LeaderboardHighscoreSubmit(ProgressCokies.progressGame.score);
        GameWrapper.LeaderboardKillsSubmit(ProgressCokies.progressGame.countKills);
    }

    /// <summary>
    /// Pause is ignored while the briefing or the revive window is open.
    /// </summary>
    public override void GamePause()
    {
        if (MANGameManager.CurrentState != MANGameManager.eStates.BriefGame && MANGameManager.CurrentState != MANGameManager.eStates.Revive)
        {
            LogicHUDController.Instance.ClickHandlerPause();
        }
    }

    /// <summary>
    /// Fades music from its current volume to 0 over 1.5 s of scaled time. The first step comes one
    /// frame after the start.
    /// </summary>
    private IEnumerator DampingVolume()
    {
        var time = 0f;
        var startvalue = AudioManager.instance.musicVolume;
        while (time < 1.5f)
        {
			yield return null;
            time += Time.deltaTime;
            AudioManager.instance.musicVolume = Mathf.Lerp(startvalue, 0, time/1.5f);
        }
    }

    #endregion

	/// <summary>
	/// Handles enemies that die together. Every enemy adds its reward, but only non-static enemies
	/// without the "Lock" tag count as kills. Two or more kills in one call is one combo, worth one
	/// combo bonus and one comboKills increment. For example, three enemies with one static gives 2
	/// kills and a combo.
	/// </summary>
	protected override void OnEnemyDie(CONEnemyControllerBase[] enemy)
	{
		float m = 0f;
		int countKills = 0;
		for(int i = 0; i < enemy.Length; i++)
		{
			m += enemy[i].Reward;
            if(enemy[i] as CONEnemyStatic == null && enemy[i].gameObject.tag != "Lock")
			{
				kills++;
				LogicHUDController.Instance.SetKills(kills);
				if(ConfigLoader.TaskRelations.Task(taskId).task == MANTaskManager.eTypeTask.KillEnemies
					|| ConfigLoader.TaskRelations.Task(taskId).task == MANTaskManager.eTypeTask.KillEnemiesByTime)
                    LogicHUDController.Instance.SetCountKilsEnemy(kills);
				ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.KillEnemis).MyValues += 1;
				countKills++;
				_taskManager.killedEnemies++;
			}

			_playerManager.RemoveEnemyFromWishList(enemy[i].transform);
		}
		if(countKills > 1)
		{
			moneyComboKill += (int)ConfigLoader.FinishCoef.rewardForComboKill;
        }

		moneyEarned += m;
		if(countKills > 1)
		{
			comboKills++;
			ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.KomboKills).MyValues += 1;
            
            LogicHUDController.Instance.ComboKillsVisibleEffect(countKills);
        }
	}

	/// <summary>
	/// The companion's car and stat levels come from the task config. It is spawned inactive,
	/// placed behind the start by STARTDISTANCE and offset on z, then registered with the HUD, the
	/// enemy manager and the player manager.
	/// </summary>
	private void CreateCompanion()
	{
		var job = 0;
		int damN, armorN, fuelN, speedN; 
		int dam = 0, armor = 0, speed = 0, fuel = 0;

		var i = ProgressCokies.progressGame.choosenCar;
        dam = ProgressCokies.shop.cars[job].damageProgress;
		armor = ProgressCokies.shop.cars[job].armorProgress;
		fuel = ProgressCokies.shop.cars[job].fuelProgress;
		speed = ProgressCokies.shop.cars[job].speedProgress;

		var task = ConfigLoader.TaskRelations.Task(taskId);

		job = task.carCompanion;
		damN = task.damageCompanion;
		armorN = task.armorCompanion;
		fuelN = task.fuelCompanion;
		speedN = task.speedCompanion;
		
		var comp = ConfigLoader.CarUpgrade.Cars[job].Car;
		comp = Instantiate(comp);
		comp.SetActive(false);
		comp.transform.position = _startPoint.position + Vector3.forward * DISTANCETOSUPP - Vector3.right * STARTDISTANCE;
		LogicHUDController.Instance.RegisterSupport(comp.GetComponent<CONPlayerControlls>(), comp.GetComponent<CONPlayerControlls>());
		_enemyManager.AddCompanion(comp.GetComponent<CONPlayerControlls>());
		_playerManager.CreateCompanion(comp, job, damN, armorN, speedN, fuelN);
	}

	/// <summary>
	/// Places the support car 20 units ahead of the player on x, offset on z and set on the ground.
	/// It wires the car into the HUD health bar and starts its progress tracking.
	/// </summary>
	private void CreateSupportCar()
	{
		var go = Instantiate(ConfigLoader.TaskRelations.Task(taskId).carSupp);
		Helpers.SetOnGround(go.transform, _player.transform.position + Vector3.forward * DISTANCETOSUPP + Vector3.right * 20);
		var sup = go.GetComponent<CONSupportController>();
		sup.player = this.playerControlls;
		_playerManager.support = sup;
		_enemyManager.AddSupport(sup);
		LogicHUDController.Instance.RegisterSupport(sup, null);
		LogicHUDController.Instance.HUD.friendHp.Init(sup.GetComponent<CONDamageActor>());
		LogicHUDController.Instance.HUD.friendHp.Active = true;
		LogicHUDController.Instance.HUD.friendHp.IsSupport = true;
        LogicHUDController.Instance.EnableAllyProgreesBar();
		StartCoroutine(HPSupport());
	}

	/// <summary>
	/// Loops every frame with no exit. Progress is the support's distance past the start divided by
	/// the track length; with the start at 0, the finish at 200 and the support at x 50, it shows
	/// 0.25. Positions behind the start count as 0.
	/// </summary>
	private IEnumerator HPSupport()
	{
		while(true)
		{
			var posSupp = _playerManager.support.transform.position;
			var dist = Mathf.Clamp(posSupp.x - _startPoint.position.x, 0, float.PositiveInfinity);
			LogicHUDController.Instance.SetAllyProgressBar(dist / (_finishPoint.transform.position.x - _startPoint.transform.position.x));
			yield return new WaitForEndOfFrame();
		}
	}

    protected override void SetCameraAndPlayer()
	{
		Starting();
	}

	/// <summary>
	/// Hides the HUD, snaps the camera to the spawn point, then moves the car back by STARTDISTANCE
	/// and lets it drive itself forward.
	/// </summary>
	private void Starting()
	{
		LogicHUDController.Instance.SetCanvasAlpha(0);
		_cameraControlls.SnapToPosition(_player.transform);
		_player.transform.position -= Vector3.right*STARTDISTANCE;
		Helpers.SetOnGround(_player.transform, _player.transform.position);
		playerControlls.autoAccelerating = true;
		StartCoroutine(SetCamera());
	}

	/// <summary>
	/// The camera slides right at 3 units/s while the player is more than OffsetX behind it. Once
	/// the car catches up, control passes to the player, the camera follows, spawning is enabled
	/// and OnStart begins the race.
	/// </summary>
	private IEnumerator SetCamera()
	{
		while (_player.transform.position.x - _cameraControlls.transform.position.x < -_cameraControlls.OffsetX)
		{
			_cameraControlls.transform.position += Vector3.right*3*Time.deltaTime;
		    yield return new WaitForEndOfFrame();
        }
	    playerControlls.autoAccelerating = false;
        _cameraControlls.Target = _player.transform;
		LogicHUDController.Instance.EnableSpawn();
        OnStart();
	}

	public void EnemyDirectionTrigger(Rigidbody col, bool on)
	{
        // Ignored while managerEnabled is false.
        if(managerEnabled)
    		_enemyManager.SetToPlayerDirection(col.gameObject, on);
	}

	protected override void OnCompanionDead()
	{
		OnPlayerFail(MANTaskManager.eTypeOver.Support);
	}

	/// <summary>
	/// All failure kinds go to the task manager, whose SetState event is wired to OnTaskState.
	/// </summary>
	public override void OnPlayerFail(MANTaskManager.eTypeOver type)
	{
		_taskManager.OnPlayerDead(type);
	}

	public override void OnDeathMatchBegin(List<DeathZoneCars> cars, float needTime, Animator anim, string needKey)
	{
		_deathManager.Init(cars, needTime, anim, needKey);
	}

}
