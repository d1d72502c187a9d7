/*
 * Holds the player's whole saved progress as one serializable object: general game state, currency
 * and cars, level packs and task levels, daily tasks and rewards, daily missions, and
 * achievements. Static properties such as shop, levels, Daily, gamesMission, achivs and
 * progressGame reach the nested objects through the base class's instance, and the nested classes
 * use those properties to reach each other. Initialize runs ResetProgress while progressSet is
 * false, rolls the daily tasks over when a day has passed, and then starts the platform services.
 * ResetProgress rebuilds packs, cars, tasks and counters from ConfigLoader tables. Many mutators
 * also push balances and events to GlobalGame analytics.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Serialization;
using GameWrapperPlatform;
using TaskItem = SCRDailyTasks.TaskItem;

[System.Serializable]
public class ProgressCokies : Lorvizo.Progress.ProgressBase<ProgressCokies>
{
    /// <summary>
    /// General per-player state: fuel, tutorial and dialog flags, volumes, megapack lists and video
    /// charges. ResetProgress resets most of these fields, but score, countKills, rated,
    /// hasCloudSave, countBuys and showWindowMegapack keep their values.
    /// </summary>
    [Serializable]
    public class ProgressGame
    {
        public DateTime startDate;

        /// <summary>
        /// Backing field for CountFuel, starting at 25. Writing the field directly skips the timer
        /// update that the property performs.
        /// </summary>
        public int countFuel = 25;        

        public bool progressSet = false;

        public int countBuys = 0;

        public int usedRevives = 0;
        public int choosenCar = 0;

        public bool sorryShow = false;
        public int controls = 0;
        public bool InfinityFuel = false;

        /// <summary>
        /// Fuel amount that restarts the refill timer whenever it drops.
        /// </summary>
        public int CountFuel
        {
            get { return countFuel; }
            set
            {
                // Only a decrease calls UpdateTimer. For example, 25 to 24 gives 1 > 0 and calls
                // it, while 24 to 25 or 24 to 24 does not. The call runs before the new value is
                // stored.
                if ((
                       countFuel - value
                   ) > 0)
                    GlobalGame.Instance.UpdateTimer();
                countFuel = value;
            }
        }
        public int IndexAlly = 0;
        public int lastid = 0;
        public bool lastResult=false;
        public bool TutorialPassed = false;
        public bool CrossmenuPassed = false;
        public bool ShowUpgradeCar=false;
        public bool WatchFinishAnimation = false;
        public bool setFinishDialogues = false;
        public bool showFirstGarage = false;
        public bool showCollectCar = false;
        public bool rated = false;

        public bool hasCloudSave = false;

        public DateTime prevTimeDecrease;
		public bool showTutorial = true;

		public bool firsWindowFacebook = false; //пользователь видел первое окошко с лайком страницы
        public bool secondWindowFacebook = false; //пользователь видел окошко с запросом на загрузку данных и с лайком
        public bool treeWindowsFacebook = false;
        public bool fourWindowsFacebook = false; //пользователь выбрал кнопку в основном меню (pro version)
        public bool FirstConnectFacebook = false; // Первый конект к FB. Тут показываем все
        public bool takeTutorialBoosters = false;
        public bool TutorialSaloonMission = false;
        public bool TutorialSaloonReward = false;
        public bool TutorialMapStart = false;

        public float soundVolume = 0.5f;
        public float musicVolume = 0.5f;
        public float lastSoundVolume = 0.5f;
        public float lastMusicVolume = 0.5f;
        public int countBuyMegapack = 0;
        /// <summary>
        /// Megapack lists start empty and grow as entries are added. ResetProgress swaps in new
        /// empty lists for all of them except showWindowMegapack.
        /// </summary>
        public List<bool> buyMegaPacks = new List<bool>();

        /// <summary>
        /// Three booster slots, all false by default.
        /// </summary>
        public bool[] freeBoosters = new bool[3];
        public int countKillBoss = 0;
        public int countKills=0;
        public int score = 0;
        public List<bool> showTapMegapack = new List<bool>();
        public List<bool> showWindowMegapack = new List<bool>();
        public List<bool> ActiveMegapacks = new List<bool>();
        public List<DateTime> TimeCloseMegaPack = new List<DateTime>();
        public bool FinishTutorial = false;

        #region WATCH VIDEO
        /// <summary>
        /// Ad-video state for one reward kind: when the first watch happened and how many charges
        /// are left, starting at 2. The coin, premium and fuel videos each have their own instance.
        /// </summary>
        [Serializable]
        public class WatchVideoSettings
        {
            public DateTime firstWatchVideo;
            public int charges = 2;

          
        }

        public WatchVideoSettings coinVideo = new WatchVideoSettings();
        public WatchVideoSettings premVideo = new WatchVideoSettings();
        public WatchVideoSettings fuelVideo = new WatchVideoSettings();
        #endregion


        /// <summary>
        /// Counts a new play day by comparing the stored start date with the current UTC calendar
        /// date, both formatted as yyyyMMdd strings. Any two times on the same UTC day give equal
        /// strings, so only the first call of a new day stores UtcNow and adds 1 to the
        /// days_in_game user property. The default DateTime never matches today's string, so the
        /// first call ever counts a day. The method returns true in every case.
        /// </summary>
        public bool CheckInDays()
        {

            string old = string.Format("{0:yyyyMMdd}", startDate);       
            string current = string.Format("{0:yyyyMMdd}", DateTime.UtcNow);
            if (old != current)
            {
                startDate = DateTime.UtcNow;
                GlobalGame.Instance.AddUserProperty("days_in_game", 1);
                old = current;
            }
          

            return true;
        }
       
    }

    /// <summary>
    /// Soft and premium currency, blueprint counters, the owned cars and pending upgrade timers.
    /// </summary>
    [Serializable]
    public class Shop
    {
        public Shop()
        {

        }
        /// <summary>
        /// Backing store for premMoney. The private setter means only AddPremMoney and ResetPrem
        /// change it.
        /// </summary>
        private int _premMoney = 0;
        [SerializeField]
        public int premMoney
        {
            get
            {
                return _premMoney;
            }
            private set
            {
                _premMoney = value;
            }
        }
        public void ResetPrem()
        {
            premMoney = 0;
        }

        /// <summary>
        /// Adds value to the premium balance, so a negative value is a spend. For example, a
        /// balance of 50 and AddPremMoney(-20, "Revive") leaves 30 and logs Gold_Spend with
        /// purchase_value 20. Nothing here checks affordability, so a larger spend leaves the
        /// balance negative. Every call, including a gain, then pushes gold_balance.
        /// </summary>
        public void AddPremMoney(int value, string reason, string location = "")
        {
            premMoney += value;
            if (value < 0)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("purchase_type", reason);
                dict.Add("purchase_value", -value);
                GlobalGame.Instance.LogEvent("Gold_Spend", dict);
                // After a spend, when a premium purchase was recorded in lastPremBuy, a second
                // event is logged. It carries the same keys plus productId.
                if (!string.IsNullOrEmpty(lastPremBuy))
                {
                    dict.Add("productId", lastPremBuy);
                    GlobalGame.Instance.LogEvent("Next_Buy_After_hardBuy", dict);
                }
            }
            GlobalGame.Instance.UpdateUserProperty("gold_balance", premMoney);
        }
        /// <summary>
        /// Soft currency balance. Money exposes it read-only, and SetMoney changes it by a delta.
        /// </summary>
        [SerializeField]
        public int money;
        public int Money
        {
            get { return money; }
        }

        /// <summary>
        /// Adds value to money, despite the name. Only positive amounts credit the Magnat
        /// achievement and the AssembleMoney mission. For example, money 300 and SetMoney(-300,
        /// ...) gives 0 with no credit; ResetProgress zeroes the balance this way. Every call
        /// pushes coins_balance.
        /// </summary>
        public void SetMoney(int value, string reason, string location)
        {

            if (value > 0)
            {
                ProgressCokies.achivs.Magnat.IncreaseValue(value);
                ProgressCokies.gamesMission.GetMission(SCRDailyMission.eTypeTask.AssembleMoney).MyValues += value;
            }

            money += value;
            GlobalGame.Instance.UpdateUserProperty("coins_balance", money);


        }
        /// <summary>
        /// Shop-wide blueprint counters. ResetProgress zeroes bluePrint and the four per-stat
        /// counters, but not bluePrintShow.
        /// </summary>
        public int bluePrint = 0;
        public int bluePrintShow = 0;
        public int bluePrintArmor = 0;
        public int bluePrintDamage = 0;
        public int bluePrintFuel = 0;
        public int bluePrintSpeed = 0;
        /// <summary>
        /// Product id that AddPremMoney attaches to spend events when it is non-empty. It is not
        /// assigned anywhere in this class.
        /// </summary>
        public string lastPremBuy;
        [Serializable]
        public class Car
        {
            public Car()
            {

            }
            public bool bought;
            public bool building;
            public DateTime constructTime;
            public int armorProgress;
            public int speedProgress;
            public int damageProgress;
            public int fuelProgress;
            public int bluePrint = 0;
            public int bluePrintShow = 0;
            /// <summary>
            /// Total upgrades on this car across the four stats.
            /// </summary>
            public int CountUpgrades
            {
                get
                {
                    return armorProgress + speedProgress + damageProgress + fuelProgress;
                }
            }

            /// <summary>
            /// Maps the exact, case-sensitive keys Damage, Fuel, Speed and Armor to their levels.
            /// Any other key returns 0, which cannot be told apart from an unupgraded stat.
            /// </summary>
            public int UpgradeByKey(string key)
            {
                switch (key)
                {
                    case "Damage":
                        return damageProgress;
                    case "Fuel":
                        return fuelProgress;
                    case "Speed":
                        return speedProgress;
                    case "Armor":
                        return armorProgress;
                }
                return 0;
            }
            public int showPrint = 0;
            /// <summary>
            /// Setting the blueprint count also moves bluePrintShow by the same difference. For
            /// example, going from 3 to 5 adds 2, and going from 5 to 4 subtracts 1. Writing the
            /// bluePrint field directly leaves bluePrintShow unchanged.
            /// </summary>
            public int BluePrint
            {
                get { return bluePrint; }
                set
                {
                    int dif = value - bluePrint;
                    bluePrintShow += dif;
                    bluePrint = value;


                }
            }

        }

        /// <summary>
        /// Four cars by default, but ResetProgress replaces the array with five. CheckHasAvailable
        /// and RefreshFaceBook use cars.Length, so they follow whichever array is present.
        /// </summary>
        public Car[] cars = new Car[4] {
        new Car(),
        new Car(),
        new Car(),
        new Car()};


        /// <summary>
        /// Pending upgrade timers, which HasTimerReady scans.
        /// </summary>
        public List<TimersUpgrade> upgrades = new List<TimersUpgrade>();
        public class TimersUpgrade
        {

            public int car;
            public bool ready;
            public string key;
            public DateTime timerStart;
            /// <summary>
            /// Duration in seconds, compared against the seconds elapsed since timerStart.
            /// </summary>
            public float totalTime;
        }




        /// <summary>
        /// Sum of every car's four upgrade levels, the same total as adding up each
        /// Car.CountUpgrades.
        /// </summary>
        public int CountUpgrades
        {
            get
            {
                int count = 0;
                for (int i = 0; i < cars.Length; i++)
                {
                    count += cars[i].armorProgress + cars[i].damageProgress + cars[i].fuelProgress + cars[i].speedProgress;
                }
                return count;
            }
        }

        /// <summary>
        /// True when any timer is flagged ready or has run longer than its totalTime. For example,
        /// a timer started 90 s ago with totalTime 60 counts. Elapsed time is measured against
        /// UtcNow, so timerStart must be stored in UTC. An empty list gives false.
        /// </summary>
        public bool HasTimerReady()
        {
            for (int i = 0; i < upgrades.Count; i++)
            {
                TimeSpan diff = DateTime.UtcNow - upgrades[i].timerStart;
                float totalSeconds = (float)diff.TotalSeconds;
                if (upgrades[i].ready || (totalSeconds > upgrades[i].totalTime))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Per-pack list of level records, ten slots by default. It grows on demand.
    /// </summary>
    [Serializable]
    public class PackItem
    {
        public PackItem()
        {


        }
        [SerializeField]
        public LevelsItem[] _levels = new LevelsItem[10];

        /// <summary>
        /// Uses the activeLvl stored on ProgressCokies.levels, not an index kept by this pack.
        /// </summary>
        public LevelsItem Level()
        {
            return Level(instance._levels.activeLvl);
        }
        /// <summary>
        /// Grows the array to i + 1 when needed, keeping existing entries. For example, with length
        /// 10, Level(12) makes length 13 and creates slot 12, while slots 10 and 11 stay null until
        /// requested. A missing slot is created, so the result is never null. A negative i throws.
        /// </summary>
        public LevelsItem Level(int i)
        {

            if (i >= _levels.Length)
            {
                LevelsItem[] levelsTmp = new LevelsItem[i + 1];
                Array.Copy(_levels, levelsTmp, _levels.Length);
                _levels = levelsTmp;
            }

            if (_levels[i] == null)
                _levels[i] = new LevelsItem();

            return _levels[i];
        }
        /// <summary>
        /// Index of the first level with activatedLevel set, or -1 if there is none. The predicate
        /// reads each slot directly, so every slot must be filled first; ResetProgress fills them
        /// through Level(j).
        /// </summary>
        public int FindActivated()
        {
            return Array.FindIndex(_levels, (LevelsItem w) => { return true == w.activatedLevel; });
        }
        [System.Serializable]
        public class LevelsItem
        {
            public bool won = false;
			public int rewardBluePrint=0;
            public bool WinsBluePrint = false;
            public RewardOnFinish.OpenBoxBluePrint BoxBluePrint = new RewardOnFinish.OpenBoxBluePrint();
            public float RecordTime = 0;
			public int RecordKill=-1;
        	public int RecordCombo=-1;
            public byte tasks = 0;
            public bool activatedLevel = false;
            public bool isOpen = false;
            public bool winRewardSalon = false;
            public bool tookThePrize = false;
        }

    }

    /// <summary>
    /// Counters for the eight daily task types, driven by the thresholds and visibility windows in
    /// ConfigLoader.DailyTasks.
    /// </summary>
    [Serializable]
    public class DailyTasks
    {
        public DailyTaskItem upgrades = new DailyTaskItem();
        public DailyTaskItem missionPassed = new DailyTaskItem();
        public DailyTaskItem chestsOpened = new DailyTaskItem();
        public DailyTaskItem launchedRockets = new DailyTaskItem();
        public DailyTaskItem fuelUsed = new DailyTaskItem();
        public DailyTaskItem motorcyclesKilled = new DailyTaskItem();
        public DailyTaskItem kamikadzeKilled = new DailyTaskItem();

        public DailyTaskItem dailyTasksAchieved = new DailyTaskItem();

        /// <summary>
        /// Builds a new array on every access. It holds the same item references, so changes to its
        /// elements reach the fields.
        /// </summary>
        public DailyTaskItem[] AllTasks
        {
            get
            {
                return new DailyTaskItem[]
                {
                    upgrades,
                    missionPassed,
                    chestsOpened,
                    launchedRockets,
                    fuelUsed,
                    motorcyclesKilled,
                    kamikadzeKilled,
                    dailyTasksAchieved
                };
            }
        }

        /// <summary>
        /// For each configured task, finds its counter through CurrentCount, skips hidden ones, and
        /// returns true at the first visible task whose count has reached needCount without being
        /// claimed. For example, needCount 5, count 6, shown and unclaimed gives true. CurrentCount
        /// returns null for a type it does not map, so every configured type must be one of its
        /// eight cases.
        /// </summary>
        public bool HasClaimTask()
        {
            for (int i = 0; i < ConfigLoader.DailyTasks.tasks.Count; i++)
			{
                DailyTasks.DailyTaskItem task = CurrentCount(ConfigLoader.DailyTasks.tasks[i].type);
                if (!task.showed)
                    continue;
                if (ConfigLoader.DailyTasks.tasks[i].needCount <= task.count && !task.claimed)
                {
                    return true;
                }

			}
            return false ;
        }

        /// <summary>
        /// False when any shown task is unclaimed. When nothing is shown, it returns true.
        /// </summary>
        public bool AllTasksClaimed()
        {
            for (int i = 0; i < AllTasks.Length; i++)
            {
                if (AllTasks[i].showed && !AllTasks[i].claimed)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads through the static Daily, so even when called on another DailyTasks object it
        /// returns the instance's counters. Unmapped types return null.
        /// </summary>
        public DailyTaskItem CurrentCount(SCRDailyTasks.eTypeTask task)
        {
            switch (task)
            {
                case SCRDailyTasks.eTypeTask.ChestsOpened: return Daily.chestsOpened;                    
                case SCRDailyTasks.eTypeTask.DailyTasks: return Daily.dailyTasksAchieved;                     
                case SCRDailyTasks.eTypeTask.FuelUsed: return Daily.fuelUsed ;                     
                case SCRDailyTasks.eTypeTask.KamikadzeKilled: return Daily.kamikadzeKilled;
                case SCRDailyTasks.eTypeTask.LaunchedRockets: return Daily.launchedRockets;
                case SCRDailyTasks.eTypeTask.MissionPassed: return Daily.missionPassed;
                case SCRDailyTasks.eTypeTask.MotorcycleKilled: return Daily.motorcyclesKilled;
                case SCRDailyTasks.eTypeTask.Upgrade: return Daily.upgrades;
                default: break;
            }
            return null;
        }

        public DateTime beginDate;

        /// <summary>
        /// Refresh sets beginDate to local midnight, so if a refresh happens in the afternoon, the
        /// first check on or after the next local midnight sees one whole day and refreshes again.
        /// The default beginDate makes the first check refresh.
        /// </summary>
        public void CheckDate()
        {
            if ((DateTime.Now - beginDate).Days >= 1)
            {
                Refresh();
            }
        }

        [Serializable]
        public class DailyTaskItem
        {
            public int count = 0;
            public bool claimed = false;
            public bool showed = false;

            /// <summary>
            /// Shows the task only when the won-level count is strictly below closeTo and strictly
            /// above opensAfter, with 0 disabling either bound. For example, with opensAfter 2 and
            /// closeTo 6, 3 wins shows the task, while 2 or 6 wins hide it. The count and claim
            /// flag restart either way.
            /// </summary>
            public void Reset(TaskItem item)
            {
                showed = (ProgressCokies.levels.CountWonLevels < item.closeTo || item.closeTo == 0) && (ProgressCokies.levels.CountWonLevels > item.opensAfter || item.opensAfter == 0);
                count = 0;
                claimed = false;
            }
        }

        public bool claimedReward = false;
        /// <summary>
        /// Resets all eight counters against their config entries, stamps the day, rerolls the
        /// three daily rewards and clears the claim flag.
        /// </summary>
        public void Refresh()
        {

            // Find returns null when a type is missing from the config, and Reset would then fail,
            // so the config needs an entry for each of the eight types.
            upgrades.Reset(ConfigLoader.DailyTasks.tasks.Find((TaskItem w) => { return SCRDailyTasks.eTypeTask.Upgrade == w.type; }));
            missionPassed.Reset(ConfigLoader.DailyTasks.tasks.Find((TaskItem w) => { return SCRDailyTasks.eTypeTask.MissionPassed == w.type; }));
            chestsOpened.Reset(ConfigLoader.DailyTasks.tasks.Find((TaskItem w) => { return SCRDailyTasks.eTypeTask.ChestsOpened == w.type; }));
            launchedRockets.Reset(ConfigLoader.DailyTasks.tasks.Find((TaskItem w) => { return SCRDailyTasks.eTypeTask.LaunchedRockets == w.type; }));
            fuelUsed.Reset(ConfigLoader.DailyTasks.tasks.Find((TaskItem w) => { return SCRDailyTasks.eTypeTask.FuelUsed == w.type; }));
            motorcyclesKilled.Reset(ConfigLoader.DailyTasks.tasks.Find((TaskItem w) => { return SCRDailyTasks.eTypeTask.MotorcycleKilled == w.type; }));
            kamikadzeKilled.Reset(ConfigLoader.DailyTasks.tasks.Find((TaskItem w) => { return SCRDailyTasks.eTypeTask.KamikadzeKilled == w.type; }));
            dailyTasksAchieved.Reset(ConfigLoader.DailyTasks.tasks.Find((TaskItem w) => { return SCRDailyTasks.eTypeTask.DailyTasks == w.type; }));

            beginDate = DateTime.Today;

            RefreshDailyReward();
            claimedReward = false;
        }

        /// <summary>
        /// Three indexes into ConfigLoader.DailyRewards.rewards, rerolled by RefreshDailyReward.
        /// </summary>
        public int[] allRewards = new int[] { 0,1,2 };

        /// <summary>
        /// Draws three distinct rewards by picking at random from a copy of the config and removing
        /// each pick. The config therefore needs at least three entries. Array.IndexOf returns the
        /// first matching position, so duplicate rewards map to the earliest index.
        /// </summary>
        public void RefreshDailyReward()
        {
            List<SCRDailyRewards.RewardType> rewards = new List<SCRDailyRewards.RewardType>(ConfigLoader.DailyRewards.rewards);

            for (int i = 0; i < allRewards.Length; i++)
            {
                // The integer Random.Range excludes its upper bound, so the index stays below Count.
                SCRDailyRewards.RewardType reward = rewards[UnityEngine.Random.Range(0, rewards.Count)];
                allRewards[i] = Array.IndexOf(ConfigLoader.DailyRewards.rewards, reward);
                rewards.Remove(reward);
            }

        }
    }

    /// <summary>
    /// Daily missions: the current day in ConfigLoader.WeekMission, per-mission progress items, and
    /// the daily box and reward counters.
    /// </summary>
    [Serializable]
    public class GameMission
    {

        public DateTime beginDate;
        public bool claimed;
        /// <summary>
        /// True when some mission of the current day, other than CompliteFBFriend or Exactor, is
        /// not complete and has reached its current step's threshold, needValue[CountComplited].
        /// For example, needValue {10, 20}, CountComplited 1 and MyValues 25 gives true.
        /// CountComplited must stay below the length of needValue.
        /// </summary>
        public bool HasCompliteGameMission
        {
            get
            {
                List<SCRDailyMission.DailyMission> missions = ConfigLoader.WeekMission.days[ProgressCokies.gamesMission.dayTask].missions;
                for (int i = 0; i < missions.Count; i++)
                {
                    GameMissionItem thisTask = GetMission(missions[i].typeTask);
                    if (!thisTask.isComplete && thisTask.MyValues >= missions[i].needValue[thisTask.CountComplited] && missions[i].typeTask != SCRDailyMission.eTypeTask.CompliteFBFriend && missions[i].typeTask != SCRDailyMission.eTypeTask.Exactor)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Unlike HasCompliteGameMission, this counts Exactor missions and skips only
        /// CompliteFBFriend. A day with no such missions gives true. GetMission creates items for
        /// any missing types, so reading this property can add to AllGameMission.
        /// </summary>
        public bool AllMissionComplite
        {
            get
            {
                List<SCRDailyMission.DailyMission> missions = ConfigLoader.WeekMission.days[ProgressCokies.gamesMission.dayTask].missions.FindAll((w) => { return w.typeTask != SCRDailyMission.eTypeTask.CompliteFBFriend; });
                int count = 0;

                for (int i = 0; i < missions.Count; i++)
                {

                    if (ProgressCokies.gamesMission.GetMission(missions[i].typeTask).isComplete)
                        count++;
                }
                return count == missions.Count;
            }
        }
        /// <summary>
        /// Index into WeekMission.days. Refresh wraps it to 0 at the end of the list.
        /// </summary>
        public int dayTask;
        public int gameDays;
        public bool claimedDayliReward;
        public int countOpenBox;
        public int daydailyreward;
        public DateTime openNextBox;
        public int FbDayMission;
        public int dayMissionExactor;
        public bool isUseExactor;
        public bool ExactorisInit;
        public int indexCoefExactor=0;
        /// <summary>
        /// Progress items, looked up by index or by type. Refresh empties the list each day.
        /// </summary>
        public List<GameMissionItem> AllGameMission = new List<GameMissionItem>();
        [Serializable]
        public class GameMissionItem
        {
            public int indexMission;
            public SCRDailyMission.eTypeTask typeMission;
            public int CountComplited;
            public bool isComplete;
            public int MyValues;
           
        }
        /// <summary>
        /// Finds the item by index, or creates one whose type comes from
        /// ConfigLoader.DailyMission.GetMission(index). New items start with zero progress.
        /// </summary>
        public GameMissionItem GetMission(int index)
        {
            GameMissionItem item = AllGameMission.Find(w => w.indexMission == index);
            if (item == null)
            {
                GameMissionItem newItem = new GameMissionItem();
                SCRDailyMission.DailyMission mission = ConfigLoader.DailyMission.GetMission(index);
                newItem.indexMission = index;
                newItem.typeMission = mission.typeTask;
                item = newItem;
                AllGameMission.Add(newItem);
            }
            return item;
        }


        /// <summary>
        /// Finds the first item of this type, or creates one whose index is one past the largest
        /// existing index. For example, indexes 0 and 3 give 4, and an empty list gives 0.
        /// </summary>
        public GameMissionItem GetMission(SCRDailyMission.eTypeTask type)
        {
            GameMissionItem item = AllGameMission.Find(w => w.typeMission == type);
            if (item == null)
            {
                GameMissionItem newItem = new GameMissionItem();
                int maxIndex = -1;
                for (int i = 0; i < AllGameMission.Count; i++)
                {
                    if (AllGameMission[i].indexMission > maxIndex)
                        maxIndex = AllGameMission[i].indexMission;
                }
                maxIndex++;
                newItem.indexMission = maxIndex;
                newItem.typeMission = type;
                item = newItem;
                AllGameMission.Add(newItem);

            }
            return item;
        }

        /// <summary>
        /// Starts a new mission day: clears progress, advances the counters, then bounds them.
        /// dayTask wraps to 0. daydailyreward past the end drops back to Count - 3, so with 10
        /// rewards it runs 7, 8, 9, 7, 8, 9. The reward list therefore needs at least three
        /// entries.
        /// </summary>
        public void Refresh()
        {
            AllGameMission.Clear();
            dayTask++;
            countOpenBox = 0;
            daydailyreward++;
            beginDate = DateTime.Today;
            claimedDayliReward = false;
            openNextBox = DateTime.UtcNow;
            claimed = false;
            isUseExactor = false;
            ExactorisInit = false;
            gameDays++;
            indexCoefExactor = 0;
            if (dayTask >= ConfigLoader.WeekMission.days.Count)
            {
                dayTask = 0;
            }
            if (daydailyreward >= ConfigLoader.DailyRewardNew.listRewards.Count)
            {
                daydailyreward = ConfigLoader.DailyRewardNew.listRewards.Count - 3;
            }
        }

        /// <summary>
        /// Tells whether enough content is left for a mission to be achievable. The box types count
        /// task levels won fewer than 3, 2 or 1 times. Upgrade treats each car as having 16 slots:
        /// with 5 cars that is 80, and with 70 used, 10 remain, so needCount 12 fails. Other types
        /// always return true.
        /// </summary>
        public bool CheckHasAvailable(SCRDailyMission.eTypeTask task, int needCount)
        {
            switch (task)
            {
                case SCRDailyMission.eTypeTask.BoxOpenGold:
                    return ProgressCokies.levels.levelTasks.FindAll((obj) => { return obj.countWon < 3; }).Count >= needCount;
                case SCRDailyMission.eTypeTask.BoxOpenSilver:
                    return ProgressCokies.levels.levelTasks.FindAll((obj) => { return obj.countWon < 2; }).Count >= needCount;
                case SCRDailyMission.eTypeTask.BoxOpenWood:
                    return ProgressCokies.levels.levelTasks.FindAll((obj) => { return obj.countWon < 1; }).Count >= needCount;
                case SCRDailyMission.eTypeTask.Upgrade:
                    int count = 0;
                    for (int i = 0; i < ProgressCokies.shop.cars.Length; i++)
                    {
                        count += ProgressCokies.shop.cars[i].CountUpgrades;
                    }

                    return ProgressCokies.shop.cars.Length * 16 - count >= needCount;

                default: break;
            }
            return true;
        }
        /// <summary>
        /// Acts only when RescueFriend levels exist and the last car is not bought. If the first
        /// such level has no openers left and the FB leaderboard reports it is initialised and
        /// logged in, that level is activated again and its prize flags are cleared. Every later
        /// RescueFriend level with no openers is marked finished and inactive.
        /// </summary>
        public void RefreshFaceBook()
        {
            SCRTasksRelations.TaskItem[] tasks = Array.FindAll(ConfigLoader.TaskRelations.tasks, (w) => { return w.task == MANTaskManager.eTypeTask.RescueFriend; });
            ProgressCokies.Levels.LevelsItem item = null;
            if (tasks.Length > 0 && ! ProgressCokies.shop.cars[ProgressCokies.shop.cars.Length - 1].bought)
            {
                item = ProgressCokies.levels.GetLevelByID(tasks[0].id);
                if (item.opensBy.Count == 0 && Lorvizo.Social.FBLeaderboard.IsFBInited &&
                    Lorvizo.Social.FBLeaderboard.IsUserLoggedIn)
                {
                    if (!ProgressCokies.shop.cars[ProgressCokies.shop.cars.Length - 1].bought)
                    {
                        item.activatedLevel = true;
                    }
                    item.tookThePrize = false;
                    item.rewardBluePrint = 0;
                    item.winRewardSalon = false;
                    for (int i = 1; i < tasks.Length; i++)
                    {
                        item = ProgressCokies.levels.GetLevelByID(tasks[i].id);
                        if (item.opensBy.Count == 0)
                        {
                            item.activatedLevel = false;
                            item.tookThePrize = true;
                            item.rewardBluePrint = 0;
                            item.winRewardSalon = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Level progress in two forms: the pack arrays, and levelTasks, a lazily built graph from
    /// ConfigLoader.TaskRelations in which each level lists the level ids that still block it.
    /// </summary>
    [Serializable]
    public class Levels
    {
        [Serializable]
        public class LevelsItem
        {
            public int id = 0;
            public bool won = false;
            public int countWon = 0;
            public int loses = 0;
			public int rewardBluePrint=0;
            /// <summary>
            /// Ids of levels still to be won before this one activates. The constructors leave it
            /// null; GetLevelByID fills it from the config.
            /// </summary>
            public List<int> opensBy;
            public int openProgress = 0;
            public bool WinsBluePrint = false;
            public RewardOnFinish.OpenBoxBluePrint BoxBluePrint = new RewardOnFinish.OpenBoxBluePrint();
            public float RecordTime = 0;
            public int RecordKill = 0;
			public int RecordCombo=0;
            public byte tasks = 0;
            public bool activatedLevel = false;
            public bool isOpen = false;
            public bool winRewardSalon = false;
            public bool tookThePrize = false;
            public LevelsItem()
            {

            }

            public LevelsItem(int id)
            {
                this.id = id;
            }


        }

        /// <summary>
        /// Active pack and level, read by Pack() and PackItem.Level(). ResetProgress sets both to
        /// 0.
        /// </summary>
        public int activePack = 0;
        public int activeLvl = 0;

        public List<LevelsItem> levelTasks = new List<LevelsItem>();
        /// <summary>
        /// Five packs by default. Pack(i) grows the array and creates missing entries.
        /// </summary>
        public PackItem[] _packs = new PackItem[5];
        public bool[] Bosses = new bool[5];
        #region LEVEL
        /// <summary>
        /// Reads activePack from ProgressCokies.levels, which is the stored Levels object, rather
        /// than from this object's own field.
        /// </summary>
        public PackItem Pack()
        {
            return Pack(instance._levels.activePack);
        }
        /// <summary>
        /// Grows the array to i + 1 when needed, keeping existing packs, and creates any missing
        /// pack. A negative i throws.
        /// </summary>
        public PackItem Pack(int i)
        {

            if (i >= _packs.Length)
            {
                PackItem[] packsTemp = new PackItem[i + 1];
                Array.Copy(_packs, packsTemp, _packs.Length);
                _packs = packsTemp;
            }

            if (_packs[i] == null)
                _packs[i] = new PackItem();

            return _packs[i];
        }

        /// <summary>
        /// Counts fully finished task levels: won, open, prize taken, salon reward won and no
        /// longer active.
        /// </summary>
        public int CountWinsLevels
        {
            get
            {
                int count = 0;
                for (int i = 0; i < levelTasks.Count; i++)
                {
                    if (!levelTasks[i].activatedLevel
                         && levelTasks[i].won
                         && levelTasks[i].isOpen
                         && levelTasks[i].tookThePrize
                         && levelTasks[i].winRewardSalon)
                        count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Number of task levels won at least once. DailyTaskItem.Reset uses it for the visibility
        /// windows.
        /// </summary>
        public int CountWonLevels
        {
            get
            {
                int count = 0;
                for (int i = 0; i < levelTasks.Count; i++)
                {
                    count += levelTasks[i].won ? 1 : 0;
                }
                return count;
            }
        }

        /// <summary>
        /// Sum of repeat wins over all task levels, unlike CountWonLevels, which counts each level
        /// once.
        /// </summary>
        public int CountWonTotal
        {
            get
            {
                int count = 0;
                for (int i = 0; i < levelTasks.Count; i++)
                {
                    count += levelTasks[i].countWon;
                }
                return count;
            }
        }

        public int CountLosesTotal
        {
            get
            {
                int count = 0;
                for (int i = 0; i < levelTasks.Count; i++)
                {
                    count += levelTasks[i].loses;
                }
                return count;
            }
        }

        /// <summary>
        /// Activates and opens a level in the active pack and saves immediately. Level creates any
        /// missing entry, so this returns true for any non-negative index.
        /// </summary>
        public bool OpenLvl(int level)
        {
            PackItem.LevelsItem lvl = Pack().Level(level);

            if (lvl != null)
            {
                lvl.activatedLevel = true;
                lvl.isOpen = true;
                GameWrapper.SaveGameSave();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the unlock step again for every level that is both active and won. For example, if
        /// level 3 is still blocked by {1} and level 1 is won, level 3 activates. A second run
        /// finds nothing to remove and changes nothing.
        /// </summary>
        public void CheckAfterSave()
        {

            List<LevelsItem> items = levelTasks.FindAll(w => { return w.activatedLevel && w.won; });
            for (int i = 0; i < items.Count; i++)
            {
                CheckActivatedAfterWon(items[i].id);
            }

        }

        /// <summary>
        /// Returns the stored item, or builds one with its opensBy copied from the config and
        /// stores it. An id missing from the config returns null and stores nothing.
        /// </summary>
        public LevelsItem GetLevelByID(int id)
        {
            LevelsItem item = levelTasks.Find(w => w.id == id);
            if (item == null)
            {
                item = new LevelsItem(id);
                item.opensBy = new List<int>();
                SCRTasksRelations.TaskItem task = Array.Find(ConfigLoader.TaskRelations.tasks, (w) => { return w.id == id; });
                if (task == null)
                {
                    return null;
                }

                item.opensBy.AddRange(task.openBy);

                levelTasks.Add(item);
            }
            return item;
        }

        public bool HasOpenedLevel
        {
            get
            {
                for (int i = 0; i < levelTasks.Count; i++)
                {
                    if (levelTasks[i].isOpen)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Removes the won id from every configured level's blocker list. A level activates only
        /// when its list has just become empty, so levels that were already unblocked stay as they
        /// are. For example, {2, 5} becomes {5} after level 2 is won, and empty after level 5 is
        /// won, which activates the level and saves. As a side effect, this creates items for all
        /// configured levels.
        /// </summary>
        public void CheckActivatedAfterWon(int id)
        {

            SCRTasksRelations.TaskItem[] items = ConfigLoader.TaskRelations.tasks;
            for (int i = 0; i < items.Length; i++)
            {
                ProgressCokies.Levels.LevelsItem item = GetLevelByID(items[i].id);
                int prevCount = item.opensBy.Count;
                item.opensBy.RemoveAll((w) => { return w == id; });
                if (item.opensBy.Count == 0 && prevCount != 0)
                {
                    item.activatedLevel = true;
                    GameWrapper.SaveGameSave();
                }
            }
        }

        /// <summary>
        /// Once the level's prize and salon reward are both taken, deactivates it, unlocks its
        /// dependents, then runs the RescueFriend activation again.
        /// </summary>
        private void OpenFbMissionActivedAfterShare(Levels.LevelsItem item)
        {
            if (item.tookThePrize && item.winRewardSalon)
            {
                item.activatedLevel = false;
                CheckActivatedAfterWon(item.id);
                OpenedFbMission();
            }
        }

        /// <summary>
        /// Among RescueFriend levels with no blockers, only the first one listed is activated, and
        /// only while the CompliteFBFriend mission is not complete. Looking up that mission creates
        /// its item if it is missing.
        /// </summary>
        public void OpenedFbMission()
        {
            SCRTasksRelations.TaskItem[] tasks = Array.FindAll(ConfigLoader.TaskRelations.tasks, (w) => { return w.task == MANTaskManager.eTypeTask.RescueFriend; });
            ProgressCokies.Levels.LevelsItem item = null;
            for (int i = 0; i < tasks.Length; i++)
            {
                item = ProgressCokies.levels.GetLevelByID(tasks[i].id);
                if (item.opensBy.Count == 0)
                {
                    if (i == 0 && !gamesMission.GetMission(SCRDailyMission.eTypeTask.CompliteFBFriend).isComplete)
                    {
                        item.activatedLevel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the graph, then creates and activates every configured level with no openers. The
        /// other levels are created later, with full blocker lists, the first time GetLevelByID is
        /// asked for them.
        /// </summary>
        internal void OpenAllStartLevels()
        {
            levelTasks.Clear();

            SCRTasksRelations.TaskItem[] taskItems = ConfigLoader.TaskRelations.tasks;
            for (int i = 0; i < taskItems.Length; i++)
            {
                if (taskItems[i].openBy.Length == 0)
                {
                    GetLevelByID(taskItems[i].id).activatedLevel = true;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Fixed set of named counters, each becoming activated when it reaches its own threshold.
    /// </summary>
    [Serializable]
    public class Achievements
    {
        [Serializable]
        public class AchievementItem
        {
            public string name;
            public int currentCount = 0;
            public bool activated = false;
            // Saved with the item, so a loaded item keeps the count it was made with.
            [SerializeField]
            float _needCount;
            public AchievementItem()
            {

            }
            public AchievementItem(string name, float needCount)
            {
                this.name = name;
                _needCount = needCount;
            }
            /// <summary>
            /// Adds count and notifies GameWrapper before CheckComplete runs, so during that call
            /// activated still holds its previous value. Nothing here clears activated, so once set
            /// it stays set. For example, four SetMoney(+2500) calls reach Magnat's 10000.
            /// </summary>
            public void IncreaseValue(int count)
            {
                currentCount += count;
                GameWrapper.CheckAchievementForCompletion(this);
                CheckComplete();
            }
            void CheckComplete()
            {
                if (currentCount >= _needCount)
                {
                    activated = true;
                }
            }
        }
        /// <summary>
        /// The string is stored as name, and the number is the threshold that CheckComplete
        /// compares currentCount against.
        /// </summary>
        public AchievementItem Mech1 = new AchievementItem("JuniorMechanic", 5);
        public AchievementItem Mech2 = new AchievementItem("TraineeMechanic", 15);
        public AchievementItem Mech3 = new AchievementItem("SeniorMechanic", 35);
        public AchievementItem RoadRoller = new AchievementItem("RoadRoller", 10);
        public AchievementItem Rocket1 = new AchievementItem("Rocketeer", 100);
        public AchievementItem Rocket2 = new AchievementItem("Hunter", 1000);
        public AchievementItem Champion = new AchievementItem("Champion", 1);
        public AchievementItem Magnat = new AchievementItem("Magnat", 10000);
        public AchievementItem Defend1 = new AchievementItem("Defend1", 5);
        public AchievementItem Defend2 = new AchievementItem("Defend2", 10);
        public AchievementItem Defend3 = new AchievementItem("Defend3", 20);
        public AchievementItem Boss1 = new AchievementItem("Strongman", 1);
        public AchievementItem Boss2 = new AchievementItem("Fireman", 1);
        public AchievementItem Boss3 = new AchievementItem("Unstoppable", 1);
        public AchievementItem Boss4 = new AchievementItem("Decuman", 1);
        public AchievementItem Boss5 = new AchievementItem("Juggernaut", 1);

    }

    /// <summary>
    /// Raised by the handler that Initialize attaches to GameWrapper.OnAvailableSaveFound, after
    /// HasCloud is set to true.
    /// </summary>
    public static Action OnCloudSaveAvailable;

    private static bool _hasCloud = false;
    public static bool HasCloud
    {
        get { return _hasCloud; }
        set { _hasCloud = value; }
    }

    /// <summary>
    /// Resets progress on first launch. It restores purchases only when no buys are recorded;
    /// ResetProgress leaves countBuys untouched, so the check sees the loaded value. cohort_day is
    /// stored as the eight-digit UTC date parsed to an integer. Every call attaches one more
    /// handler to OnAvailableSaveFound.
    /// </summary>
    public override void Initialize()
    {
        if (!_progress.progressSet)
        {
            ResetProgress();
            if (ProgressCokies.progressGame.countBuys == 0)
            {
                InAppManager.instance.RestorePurchases();
            }
            GlobalGame.Instance.UpdateUserProperty("cohort_day", int.Parse(string.Format("{0:yyyyMMdd}", DateTime.UtcNow)), true);
        }
        // The daily tasks start afresh on a new day
        Daily.CheckDate();
        DPPrices.Init();
        Lorvizo.Social.FBLeaderboard.Init();
		AdvertWrapper.instance.Init();
		Lorvizo.Analytics.AnalyticsManager.StartSession();
		GameWrapper.OnAvailableSaveFound += () => { Debug.Log("Saved Data available"); HasCloud = true; if (OnCloudSaveAvailable != null) OnCloudSaveAvailable(); };
    }


    private void Start()
    {
    }

	/// <summary>
	/// Rebuilds a new-game state: five empty packs sized from ConfigLoader.LevelsConfig, with only
	/// the first level of the first pack active, plus five cars, fresh daily tasks, zero currency,
	/// no timers and default flags. ConfigLoader must list at least five locations.
	/// </summary>
	public static void ResetProgress()
    {
        levels._packs = new ProgressCokies.PackItem[5];

        ProgressCokies.shop.cars = new ProgressCokies.Shop.Car[5]{
         new ProgressCokies.Shop.Car(),
         new ProgressCokies.Shop.Car(),
         new ProgressCokies.Shop.Car(),
         new ProgressCokies.Shop.Car(),
         new ProgressCokies.Shop.Car()};

		// Replaces the daily task object. Daily.Refresh further down gives it its counters,
		// visibility and rewards.
		instance._allTasks = new ProgressCokies.DailyTasks();
        // SetMoney adds, so passing the negated balance brings money to exactly 0.
        shop.SetMoney(-shop.Money, "Reset Progress", "Home");
        shop.ResetPrem();

        for (int i = 0; i < levels._packs.Length; i++)
        {
            levels.Pack(i)._levels = new PackItem.LevelsItem[ConfigLoader.LevelsConfig._listLocation[i]._level.Count];
            for (int j = 0; j < levels.Pack(i)._levels.Length; j++)
            {
                PackItem.LevelsItem lvl = levels.Pack(i).Level(j);
                if (i == 0 && j == 0)
                {
                    lvl.activatedLevel = true;
                }
                else
                {
                    lvl.activatedLevel = false;
                    lvl.isOpen = false;
                }
                lvl.tookThePrize = false;
                lvl.winRewardSalon = false;
                lvl.WinsBluePrint = false;
                lvl.BoxBluePrint.BoxOne = false;
                lvl.BoxBluePrint.BoxTwo = false;
                lvl.BoxBluePrint.BoxThree = false;
                lvl.rewardBluePrint = 0;
                lvl.won = false;
                lvl.tasks = 0;
            }
        }

        // The i--, i++ pair leaves i at 0, so each pass removes the first timer until the list is
        // empty.
        for (int i = 0; i < shop.upgrades.Count; i--, i++)
        {
            shop.upgrades.RemoveAt(i);
        }



        // maxCapacity must be refreshed before CountFuel is filled from maxCapacity + addFuel.
        // Lowering fuel through the property also calls UpdateTimer, before the explicit call
        // after it.
        GlobalGame.Instance.UpdateMaxCapacity();
        ProgressCokies.progressGame.IndexAlly=0;
        ProgressCokies.progressGame.WatchFinishAnimation = false;
        ProgressCokies.progressGame.choosenCar=0;
        ProgressCokies.progressGame.CountFuel = (int)(GlobalGame.Instance.maxCapacity + GlobalGame.Instance.addFuel);
        GlobalGame.Instance.UpdateTimer();
        shop.bluePrint = 0;
        shop.bluePrintArmor = 0;
        progressGame.firsWindowFacebook = false;
        progressGame.secondWindowFacebook = false;
        progressGame.treeWindowsFacebook = false;
        progressGame.fourWindowsFacebook = false;
        progressGame.FirstConnectFacebook = false;
        ProgressCokies.progressGame.soundVolume = 0.5f;
        ProgressCokies.progressGame.musicVolume = 0.5f;
       
        ProgressCokies.progressGame.IndexAlly=0;
        progressGame.lastMusicVolume = 0.5f;
        progressGame.lastSoundVolume = 0.5f;
        progressGame.lastid = 0;
        progressGame.lastResult = false;
        progressGame.CrossmenuPassed = false;
        progressGame.TutorialPassed = false;
        progressGame.TutorialSaloonMission = false;
        progressGame.TutorialSaloonReward = false;
        progressGame.TutorialMapStart = false;
        progressGame.showFirstGarage = false;
        progressGame.setFinishDialogues = false;
        progressGame.takeTutorialBoosters = false;
        progressGame.countBuyMegapack = 0;
        progressGame.buyMegaPacks = new List<bool>();
        progressGame.ActiveMegapacks = new List<bool>();
        progressGame.TimeCloseMegaPack = new List<DateTime>();
        progressGame.showTapMegapack = new List<bool>();
        progressGame.countKillBoss = 0;
        progressGame.showCollectCar = false;
        progressGame.InfinityFuel = false;
        progressGame.FinishTutorial = false;
        progressGame.usedRevives = 0;

        shop.bluePrintDamage = 0;
        shop.bluePrintFuel = 0;
        shop.bluePrintSpeed = 0;
        levels.Bosses = new bool[5];
        levels.activeLvl = 0;
        levels.activePack = 0;
        progressGame.controls = (int)UIControllsSettings.eControllsKey.B;
        // The first car is owned from the start.
        shop.cars[0].bought = true;
       
        // Once this is saved, Initialize stops calling ResetProgress.
        instance._progress.progressSet = true;
        // The level graph is rebuilt before Daily.Refresh because task visibility reads
        // CountWonLevels. With zero wins, only tasks whose opensAfter is 0 show.
        levels.OpenAllStartLevels();
        Daily.Refresh();
        Lorvizo.Social.FBLeaderboard.LogOut();
        // Refresh clears mission progress but also advances dayTask, daydailyreward and gameDays,
        // so the following lines set them back to the first day.
        gamesMission.Refresh();
        gamesMission.dayTask = 0;
        gamesMission.daydailyreward = 0;
        gamesMission.claimedDayliReward = false;
        gamesMission.countOpenBox = 0;
        gamesMission.FbDayMission = 0;
        gamesMission.dayMissionExactor = 0;
        gamesMission.gameDays = 0;
    }

    /// <summary>
    /// Read-only access to the stored missions. The object itself is never replaced here.
    /// </summary>
    public static GameMission gamesMission
    {
        get
        {
            return instance._gameMission;
        }
    }
    [SerializeField]
    private DailyTasks _allTasks = new DailyTasks();

    /// <summary>
    /// The daily task object. ResetProgress replaces it through the instance field.
    /// </summary>
    public static DailyTasks Daily
    {
        get { return instance._allTasks; }
    }

    [SerializeField]
    private Achievements _achivs = new Achievements();

    /// <summary>
    /// Assigning replaces the whole achievement set, thresholds included, because each item stores
    /// its own threshold.
    /// </summary>
    public static Achievements achivs
    {
        get
        {
            return instance._achivs;
        }
        set
        {
            instance._achivs = value;
        }
    }
    [SerializeField]
    private Levels _levels = new Levels();

    public static Levels levels
    {
        get
        {

            return instance._levels;
        }
        set
        {
            instance._levels = value;
        }
    }
    [SerializeField]
    private ProgressGame _progress = new ProgressGame();

    public static ProgressGame progressGame
    {
        get
        {
            return instance._progress;
        }
        set
        {
            instance._progress = value;
        }
    }
    [SerializeField]
    private GameMission _gameMission = new GameMission();
    [SerializeField]
    private Shop _shop = new Shop();

    public static Shop shop
    {
        get { return instance._shop; }
        // Assigning swaps the whole shop, including the cars, timers and balances. The setter
        // pushes no balance properties.
        set
        {

            instance._shop = value;

        }
    }
}
