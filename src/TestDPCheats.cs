/*
 * Builds a debug window of cheat buttons for the race, shop, levels, ads, Facebook leaderboard and
 * mission map. CeateCheats makes one instance on a new object with its own EventSystem and
 * StandaloneInputModule, then calls Show. Show reopens the stored window if ModalWindow still has
 * it and otherwise builds the button list once. The map buttons share a lazily found
 * MissionLoadMultiTasks and two paging cursors kept on the instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using UnityEngine.EventSystems;
using Lorvizo.DebugModule;
using Lorvizo.Social;


public class TestDPCheats : MonoBehaviour {

	/// <summary>
	/// The single instance made by CeateCheats; OnDestroy clears it so the next call builds a fresh
	/// object.
	/// </summary>
	private static TestDPCheats _instance;

	private ModalWindow _modal;

	/// <summary>
	/// Stays -1 until the first Show stores the id returned by modal.Show, which later calls use to
	/// reopen that window.
	/// </summary>
	public int cheatsWindow = -1; // номер модального окна

	/// <summary>
	/// Set by whichever map button runs first and reused by the rest; Unity's null check on a
	/// destroyed object makes them search again.
	/// </summary>
	private MissionLoadMultiTasks map;//var optimization

	/// <summary>
	/// Index where the next "Disable 10 mission" press starts.
	/// </summary>
	private int lastcloseindex;
	
	/// <summary>
	/// Index where the next "disable point in map" press starts, separate from the mission cursor.
	/// </summary>
	private int lastcloseindexPoint;


	public static void CeateCheats() {
		if (TestDPCheats._instance == null) {
			TestDPCheats._instance = new GameObject ().AddComponent<TestDPCheats> (); //создаём компонент на новом объекте
			// The input components go on the same object, so pointer input can reach the window's
			// buttons.
			TestDPCheats._instance.gameObject.AddComponent<EventSystem> ();
			TestDPCheats._instance.gameObject.AddComponent<StandaloneInputModule> ();
		}
		TestDPCheats._instance.Show (); //Выведем модальное окно
	}
	
	void OnDestroy() {
		// Clearing the static reference lets CeateCheats create a new instance after this one is
		// gone.
		TestDPCheats._instance = null;
	}


	//Получим доступ к модульному окну
	public ModalWindow modal {
		get {
			// Looked up from ModalWindow.instance on first use, then cached.
			if (_modal == null) {
				_modal = ModalWindow.instance;
			}
			return _modal;
		}

	}

	public void Show() {
		// Reopening the stored window avoids building a second copy of the button list.
		if (modal.HasWindow (cheatsWindow)) {
			modal.Show(cheatsWindow, true);
			return;
		}

		// Every label is fixed here, when the window is first built.
		cheatsWindow = modal.Show ("DP Game Cheats", new[] {
			new ButtonInfo("Win Race", () => 
            {
                // Does nothing when MANBaseManager has no instance.
                if (MANBaseManager.Instance != null)
                {
                    MANBaseManager.Instance.OnTaskState(true, MANTaskManager.eTypeOver.Finish);
                }
            },-1),

			new ButtonInfo("Time2Die", () => 
            {
                if (MANBaseManager.Instance != null)
                {
                    MANBaseManager.Instance.Booster(ACTBooster.eTypeBooster.Health, -(1000000f),MANBaseManager.Instance.playerControlls);
                }
                
            },-1),

			new ButtonInfo("Open all cars", () => 
            {
                // Marks every car in the shop as bought.
                for (int i = 0; i < ProgressCokies.shop.cars.Length; i++)
                {
                    ProgressCokies.shop.cars[i].bought = true;
                }                
            },-1), 

			new ButtonInfo("Open all levels", () => 
            {
                //there used Tasks because sproject had wrongh count
                for (int i = 0; i < ConfigLoader.TaskRelations.tasks.Length; i++)
                {
                    // Opens the level that matches each task id in the task config.
                    ProgressCokies.levels.GetLevelByID(ConfigLoader.TaskRelations.tasks[i].id).isOpen = true;
                }                
            },-1), 

			new ButtonInfo("Fuel add", () => 
            {
                // Each press adds 50 fuel; "End fuel" below sets it back to zero.
                ProgressCokies.progressGame.CountFuel += 50;
            },-1),

			new ButtonInfo("End fuel", () => {
                ProgressCokies.progressGame.CountFuel = 0;
            },-1), 

			new ButtonInfo("Init", () => 
            {
                FBLeaderboard.Init();
            },-1), 

			new ButtonInfo("Login", () => 
            {
                FBLeaderboard.LogIn();
            },-1), 

			new ButtonInfo("Logout", () => 
            {
                FBLeaderboard.LogOut();
            },-1), 

			new ButtonInfo("Get Friends", () => 
            {
            },-1), 

			new ButtonInfo("ADV", () => 
            {
                // Requests an interstitial, passing null for both arguments.
                AdvertWrapper.instance.RequestInterstitialAd(null,null);
            },-1), 

            new ButtonInfo("Request Fyber", () => 
            {
                AdvertWrapper.instance.RequestFyber();
            },-1),

            new ButtonInfo("Show Fyber", () => 
            {
                AdvertWrapper.instance.ShowFyberAd();
            },-1),


			new ButtonInfo("Refresh Daily Task", () => 
            {
                ProgressCokies.Daily.Refresh();
            },-1),			

			new ButtonInfo("Test Crash", () => 
            {
            },-1),

			new ButtonInfo("All Achivs", () => 
            {
                // Each call adds a fixed amount to one counter, for example 5, 15 and 35 for Mech1
                // to Mech3; a second press adds the same amounts again.
                ProgressCokies.achivs.Boss1.IncreaseValue(1);
                ProgressCokies.achivs.Mech1.IncreaseValue(5);
                ProgressCokies.achivs.Mech2.IncreaseValue(15);
                ProgressCokies.achivs.Mech3.IncreaseValue(35);
                ProgressCokies.achivs.Boss2.IncreaseValue(1);
                ProgressCokies.achivs.Boss3.IncreaseValue(1);
                ProgressCokies.achivs.Boss4.IncreaseValue(1);
                ProgressCokies.achivs.Boss5.IncreaseValue(1);
                ProgressCokies.achivs.RoadRoller.IncreaseValue(10);
                ProgressCokies.achivs.Rocket1.IncreaseValue(100);
                ProgressCokies.achivs.Rocket2.IncreaseValue(1000);
                ProgressCokies.achivs.Magnat.IncreaseValue(10000);
                ProgressCokies.achivs.Champion.IncreaseValue(1);
                ProgressCokies.achivs.Defend1.IncreaseValue(5);
                ProgressCokies.achivs.Defend2.IncreaseValue(10);
                ProgressCokies.achivs.Defend3.IncreaseValue(20);
                
            },-1),

            new ButtonInfo("Disable TextReward",() =>
            {
                // Each map button repeats this lookup, so any of them can be pressed first.
                if (map == null)
                {
                    map = FindObjectOfType<MissionLoadMultiTasks>();
                }
                // Hides every reward text of every mission prototype.
                for (int i = 0; i < map.ListPrototype.Count;i++)
                {
                    for (int k = 0; k < map.ListPrototype[i]._rewardText.Length; k++)
                        map.ListPrototype[i]._rewardText[k].gameObject.SetActive(false);
                }
            },-1),

            new ButtonInfo("Disable lvl name",() =>
            {
               if (map == null)
                {
                    map = FindObjectOfType<MissionLoadMultiTasks>();
                }
                for (int i = 0; i < map.ListPrototype.Count;i++)
                {
                    map.ListPrototype[i].NameMission.gameObject.SetActive(false);
                } 
            },-1),

            new ButtonInfo("Disable 10 mission",()=>
            {
                if (map == null)
                {
                    map = FindObjectOfType<MissionLoadMultiTasks>();
                }
                // Each press hides the next ten missions and moves lastcloseindex on by ten, so
                // presses 1 and 2 cover 0-9 and 10-19; it stops at the end of the list.
                for (int i = lastcloseindex; i < lastcloseindex+10;i++)
                {
                    // With 25 missions the third press hides 20-24 and returns at 25 before the +=
                    // 10, so later presses hide 20-24 again.
                    if (i == map.ListPrototype.Count)
                        return;
                    map.ListPrototype[i].gameObject.SetActive(false);
                }
                lastcloseindex+=10;
            },-1),


            new ButtonInfo("Disable mission panel",()=>
            {
                if (map == null)
                {
                    map = FindObjectOfType<MissionLoadMultiTasks>();
                }
                // Hides the whole mission area at once.
                map.MissionArea.gameObject.SetActive(false);
            },-1),

            new ButtonInfo("Add 5000 gold", () =>
            {
                ProgressCokies.shop.AddPremMoney(5000,"By Cheat");
            }, -1),
                
            new ButtonInfo("disable avatars ", () =>
            {
                if (map == null)
                {
                    map = FindObjectOfType<MissionLoadMultiTasks>();
                }
                // Hides the giver image on every map point.
                for (int i = 0; i < map.PointMap.ListNameScene.Count;i++)
                {
                    map.PointMap.ListNameScene[i].imageGiver.gameObject.SetActive(false);
                }
            }, -1),

            new ButtonInfo("disable point in map", () =>
            {
                if (map == null)
                {
                    map = FindObjectOfType<MissionLoadMultiTasks>();
                }
                // Pages map points ten at a time, like the mission button: with 25 points the
                // third press hides 20-24 and returns without moving the cursor.
                for (int i = lastcloseindexPoint; i < lastcloseindexPoint+10;i++)
                {
                    if ( i == map.PointMap.ListNameScene.Count)
                    return;
                    map.PointMap.ListNameScene[i].gameObject.SetActive(false);
                }
                lastcloseindexPoint += 10;
            }, -1),

            new ButtonInfo("disable map animation "+MissionLoadMultiTasks.disableAnimRawImage, () =>
            {
                // Flips the static flag, but the button keeps the label built with the flag's
                // value when the window was made.
                MissionLoadMultiTasks.disableAnimRawImage = !MissionLoadMultiTasks.disableAnimRawImage;
            }, -1),

            new ButtonInfo("Set immortals", () =>
            {
                if (MANBaseManager.Instance == null)
                    return;
                // Both flags flip on each press, so immortality and infinite fuel stay matched
                // only if they started equal.
                MANBaseManager.Instance._playerManager.Immortal = !MANBaseManager.Instance._playerManager.Immortal;
                MANBaseManager.Instance._playerManager.playerControlls.infiniteFuel = !MANBaseManager.Instance._playerManager.playerControlls.infiniteFuel;
            }, -1),


            new ButtonInfo("Set Facebook scores", () =>
            {
                FBLeaderboard.LoadAppScores();
            }, -1),


            new ButtonInfo("Get Friends", () =>
            {
                for (int i = 0; i < FBLeaderboard.users.Count; i++)
                {
                    var score = Helpers.Decode(FBLeaderboard.users[i].score);
                }
            }, -1),

            new ButtonInfo("Refresh Daily Mission", () =>
            {
                ProgressCokies.gamesMission.Refresh();
            }, -1),

            new ButtonInfo("Refresh videos", () =>
            {
                AdvertWrapper.instance.Refresh();
            }, -1),

            new ButtonInfo("Disable/Enable HUD", () =>
            {
                // Unity's bool test skips a missing or destroyed HUD; otherwise the canvas's
                // enabled flag is flipped.
                if (LogicHUDController.Instance)
                {
                    var canvas = LogicHUDController.Instance.GetComponent<Canvas>();
                    canvas.enabled = !canvas.enabled;
                }
            }, -1),

            new ButtonInfo("fb emo connect", () =>
            {
                FBLeaderboard.cheatConnect = true;
            }, -1),

            new ButtonInfo("fb open", () =>
            {
                // Picks the RescueFriend tasks and opens the level matching each one's id.
                var list = ConfigLoader.TaskRelations.tasks.Where(w=> w.task == MANTaskManager.eTypeTask.RescueFriend);
                ProgressCokies.Levels.LevelsItem item = null;
                foreach (var val in list)
                {
                    item = ProgressCokies.levels.GetLevelByID(val.id);
                    item.isOpen = true;
                }
            }, -1),


            new ButtonInfo("Check Garage", () =>
            {
                // Sets the upgrade flag and selects the upgradeCar tutorial for the garage.
                ProgressCokies.progressGame.ShowUpgradeCar = true;
                GUIGarageModel.ShowTutorial = GUIDataTutorial.eTypeTurorial.upgradeCar;
            }, -1),

            new ButtonInfo("Set Win levels", () =>
            {
                // Unlike "Open all levels", which walks the task config, this walks levelTasks and
                // marks each level open, won and countWon 3.
                foreach(var level in ProgressCokies.levels.levelTasks)
                {
                    level.isOpen = true;
                    level.won = true;
                    level.countWon = 3;
                }
            }, -1),

		});


	}

}
