/*
 * Splash screen that applies the saved music and sound volumes, then wires the Facebook login and
 * tap-to-continue buttons. The login button shows only while Facebook is initialised and no user
 * is logged in. Login results arrive through FBLeaderboard events, which are subscribed in Start
 * and removed in OnDestroy.
 */
using Lorvizo.Audio;
using Lorvizo.Social;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GUISplashScreenTap : MonoBehaviour {

	public Button fbButton;
	public Button tapButton;
	public FBWindowNice fbScreen;
	public GameObject FbFail;
	// Use this for initialization
	void Start() {
		AudioManager.instance.musicVolume = ProgressCokies.progressGame.musicVolume;
		AudioManager.instance.soundVolume = ProgressCokies.progressGame.soundVolume;
		MusicManager.SoundPreloader();
		fbButton.gameObject.SetActive(FBLeaderboard.IsFBInited && !FBLeaderboard.IsUserLoggedIn);
		fbButton.onClick.AddListener(() => {
			MusicManager.StopGui();
			FBLeaderboard.LogIn();
		});
		tapButton.onClick.AddListener(() => {
			// Players who have passed the tutorial go to the cross menu; everyone else starts the
			// tutorial.
			if(ProgressCokies.progressGame.TutorialPassed) {
				MANGameManager.LoadScene(MANGameManager.eScenes.CrossMenu, true);
			} else {
				MANLevelBuilder.LoadTutorial();
			}
		});
		fbScreen._btnSing.onClick.AddListener(() => {
			fbScreen.gameObject.SetActive(false);
		});
		FBLeaderboard.OnUserLoggedIn += OnEnableUser;
		FBLeaderboard.OnUserLoginError += UserConnectError;
	}

	void OnEnableUser(bool succeeded) {
		Debug.Log("is ok user");
		DisableMusic();
		// Checked again here so the login button hides once a user is logged in.
		fbButton.gameObject.SetActive(FBLeaderboard.IsFBInited && !FBLeaderboard.IsUserLoggedIn);
		// The first successful connection opens the reward screen and grants the configured
		// Facebook coins, gold and fuel. FirstConnectFacebook stops the bonus from being granted
		// again.
		if(succeeded && !ProgressCokies.progressGame.FirstConnectFacebook) {
			fbScreen.gameObject.SetActive(true);
			ProgressCokies.progressGame.FirstConnectFacebook = true;
			ProgressCokies.shop.money += DPGameConfig.GetFaceBook()["Coins"];
			ProgressCokies.shop.AddPremMoney(DPGameConfig.GetFaceBook()["Gold"], "Facebook connect", "Splash Screen");
			ProgressCokies.progressGame.CountFuel += DPGameConfig.GetFaceBook()["Fuel"];
			DPPrices.AddFuelPack(DPGameConfig.GetFaceBook()["Fuel"], "Facebook connect", "Splash Screen");
		}
	}

	void OnDestroy() {
		FBLeaderboard.OnUserLoggedIn -= OnEnableUser;
		FBLeaderboard.OnUserLoginError -= UserConnectError;
	}

	void UserConnectError() {
		DisableMusic();
		FbFail.gameObject.SetActive(true);
	}

	void DisableMusic() {
		MusicManager.SoundPreloader();
	}
}
