using UnityEngine;
using Lorvizo.Audio;

/// <summary>
/// Music manager.
/// </summary>
public class MusicManager : MonoBehaviour
{
   
    /// <summary>
    /// Guards the looping low-time warning: SetNowTime starts it only while false, and
    /// StopAllMusic, FinishStopMusic and DisableAudioEfectToFinish reset it.
    /// </summary>
    private static bool time = false;
    /// <summary>
    /// On Garage Music
    /// </summary>
    private static bool sGarage = false;

    /// <summary>
    /// On Saloon 
    /// </summary>
    private static bool sSaloon = false;

    /// <summary>
    /// On Map
    /// </summary>
    private static bool sMap = false;

    /// <summary>
    /// On Video
    /// </summary>
    private static bool sVideo = false;


    /// <summary>
    /// Set while the low-health loop plays, so SetNowHp never starts a second copy; StopHp and the
    /// stop-all methods clear it.
    /// </summary>
    public static bool hp = false;
    /// <summary>
    /// Set while the low-fuel loop plays, so SetNowFuel never starts a second copy; StopFuel and
    /// the stop-all methods clear it.
    /// </summary>
    public static bool fuel = false;
    public static bool fireCross = false;

    /// <summary>
    /// Handles of looping sounds are kept so they can be stopped later; a sound started without
    /// keeping its handle can only be silenced by stopping the whole AudioManager.
    /// </summary>
    private static AudioAction fuelAudio;
    private static AudioAction hpAudio;
    private static AudioAction gameAudio;

    private static AudioAction MarkerGarage;
    private static AudioAction MarkerSaloon;
    private static AudioAction MarkerMap;
    private static AudioAction MarkerVideo;

    private static AudioAction MarkerPlayMap;
    private static AudioAction timeAudio;
    private static AudioAction guiAudio;
    private static AudioAction crossFire;
    private static AudioAction SaloonNoise;

    private static AudioAction BriefingMusic;
    private static AudioAction GarageEffect;

    private static AudioAction ShopMusic;

    private static AudioAction transition;
    public static bool IsSaloon = false;

    private static AudioAction CarMotorInGarage;
    private static AudioAction TickUpgrade;
    private static AudioAction DialText;

    private static AudioAction ChargesFinishStat;


    private static bool stopTimer = false;
   

    /// <summary>
    /// Plays the preloader audio.
    /// </summary>
    public static void SoundPreloader()
    {
        Audio.PlayAction(Audio.Action.SoundPreloader, false);
    }

    /// <summary>
    /// Set sound button click
    /// </summary>
    public static void SetButtonMusic()
    {
        Audio.PlayAction(Audio.Action.OnButtonClick);
    }

    public static void SetButtonBackMusic()
    {
        Audio.PlayAction(Audio.Action.OnButtonClickBack);
    }


    /// <summary>
    /// Set audio on Start Motor Car
    /// </summary>
    public static void SetStartMotor()
    {
        Audio.PlayAction(Audio.Action.OnStartMotor, false);
    }

    /// <summary>
    /// Set click to car
    /// </summary>
    public static void MetalClickToCar()
    {
        Audio.PlayAction(Audio.Action.SoundClickToMetalCar, false);
    }

    /// <summary>
    /// Set Motor Loop Passive
    /// </summary>
    public static void MotorNewLoopPasive()
    {
        Audio.PlayAction(Audio.Action.OnLoopMotor, true);
    }

    /// <summary>
    /// Motor GarageCar
    /// </summary>
    public static void MotorGarageCar()
    {
        // The null check keeps a second motor loop from starting, so StopGarageMotor must clear
        // the handle or the motor never plays again.
        if (CarMotorInGarage == null)
            CarMotorInGarage = Audio.PlayAction(Audio.Action.SoundMotorGarage, true);
    }

    /// <summary>
    /// Reward In Saloon
    /// </summary>
    public static void SoundRewardInSaloon()
    {
        Audio.PlayAction(Audio.Action.SoundRewardInSaloon, false);
    }

    /// <summary>
    /// Sound Time Upgrade
    /// </summary>
    public static void SoundTimeUpgrade()
    {
        Debug.Log("Sound Upgrade Upgrade");
        // This checks the action's own playing state, not the TickUpgrade handle, so a tick
        // started from anywhere blocks a new one.
        if (!Audio.GetAction(Audio.Action.SoundTimeUpgrade).isPlaying)
            TickUpgrade = Audio.PlayAction(Audio.Action.SoundTimeUpgrade, true);
    }

    /// <summary>
    /// Start garage effect.
    /// </summary>
    public static void StartGarageEffect()
    {
     
    }

    /// <summary>
    /// Stops the garage effect.
    /// </summary>
    public static void StopGarageEffect()
    {
        if (GarageEffect != null)
            GarageEffect.Stop();
        GarageEffect = null;
    }

    /// <summary>
    /// Stops the time upgrade.
    /// </summary>
    public static void StopTimeUpgrade()
    {
        if (TickUpgrade != null)
            TickUpgrade.Stop();
        TickUpgrade = null;
    }

    /// <summary>
    /// Stops the garage motor.
    /// </summary>
    public static void StopGarageMotor()
    {      
            // The handle is cleared even when nothing played, so the next MotorGarageCar call
            // always starts fresh.
            if (CarMotorInGarage != null)
                CarMotorInGarage.Stop();
        CarMotorInGarage = null;
    }
    
    /// <summary>
    /// Texts the dial sound.
    /// </summary>
    public static void TextSaloonDial()
    {
        // A one-shot that ended by itself keeps its handle, so one no longer playing starts again.
        if (DialText == null || !DialText.isPlaying)
            DialText = Audio.PlayAction(Audio.Action.SoundTextDial, false);
    }

    /// <summary>
    /// Stops the text dial.
    /// </summary>
    public static void StopTextDial()
    {
        if (DialText != null)
            DialText.Stop();
        DialText = null;
    }

    /// <summary>
    /// Starts the button map.
    /// </summary>
    public static void StartButtonMap()
    {
        Audio.PlayAction(Audio.Action.SoundStartButton, false);
    }

    /// <summary>
    /// Sets the game music.
    /// </summary>
    public static void SetGameMusic()
    {
        gameAudio = Audio.PlayAction(Audio.Action.GameMusic);
    }

    /// <summary>
    /// On Saloon Open Door state sound
    /// </summary>
    public static void OnSaloonOpenDoor()
    {
        Audio.PlayAction(Audio.Action.OnSaloonEnter);
    }
    
    /// <summary>
    /// On Entry to Garage to mark Sound Door Open
    /// </summary>
    public static void OnGarageEnter()
    {
        Audio.PlayAction(Audio.Action.OnGarageEnter);
    }

    /// <summary>
    /// Se bol kliknute na tlameidlo plus
    /// </summary>
    public static void SeIsClickButtonPlus(bool value)
    {
        if (value)
            Audio.PlayAction(Audio.Action.OnBayClickPlus);
        else Audio.PlayAction(Audio.Action.OnBayClickMinus);
    }

    /// <summary>
    /// On Add coins.
    /// </summary>
    public static void AddSoundCoins()
    {
        Audio.PlayAction(Audio.Action.SoundCoinsAdd, false);
    }

    /// <summary>
    /// Soundes the click bad box.
    /// </summary>
    public static void ClickBadBox()
    {
        Audio.PlayAction(Audio.Action.SoundBadBoxClick, false);
    }

    /// <summary>
    /// Sets the window open shop.
    /// </summary>
    public static void SetWindowOpenShop()
    {
        Audio.PlayAction(Audio.Action.OnShopWindowOpen, false);
    }


    public static void SetNoiseSaloon()
    {
        SaloonNoise = Audio.PlayAction(Audio.Action.OnNoiseSaloon, true);
    }

    public static void BriefindSound()
    {
        Audio.PlayAction(Audio.Action.SoundBriefingMusic);
    }

    public static void StopBriefing()
    {
        AudioManager.instance.StopBackgroundMusic();
    }


    /// <summary>
    /// Firms the audio of come noise in saloon.
    /// </summary>
    public static void SetDisableSaloonNoise()
    {
        // SaloonNoise is assigned only in SetNoiseSaloon, so this must follow that call.
        SaloonNoise.Stop();
        SetStopSaloonMusic();
    }

    /// <summary>
    /// On Everyone Interface and Save Game Play Music Not Stop
    /// </summary>
    public static void SetInterfaceMusic()
    {
        // Everything is stopped first and the warning flags reset, so the interface music starts
        // alone.
        StopAllMusic();
        guiAudio = Audio.PlayAction(Audio.Action.InterfaceMusic, true);
    }

    /// <summary>
    /// On In Shop Car Upgrade and Paint
    /// </summary>
    public static void SetStartUpgrade()
    {
        Audio.PlayAction(Audio.Action.OnStartUpgrade, false);
    }

    public static AudioAction RocketSound()
    {
        return Audio.PlayAction(Audio.Action.OnSoundRocketStart);
    }

    public static void AddBluePrintFinish()
    {
        Audio.PlayAction(Audio.Action.OnFinishBluePrint);
    }

    /// <summary>
    /// On Play audio.
    /// </summary>
    /// <param name="audio">Audio.</param>
    /// <param name="volumeSound">Volume sound.</param>
	/// <param name="isBack">Is back.</param>
    public static void PlayAudio(Audio.Action audio, float volumeSound, bool isBack = false)
    {     
        Audio.PlayAction(audio, false);        
    }

    /// <summary>
    /// Plays the charges finish counting.
    /// </summary>
    public static void PlayChargesFinishStat()
    {
        Audio.PlayAction(Audio.Action.SoundChargesFinishStat);
    }

   /// <summary>
   /// Firms the rocket sound.
   /// </summary>
    public static void SetNowRocket()
    {
        Audio.PlayAction(Audio.Action.OnNowRocket, false);
    }
  
    /// <summary>
    /// On Play Health Sound Is Working
    /// </summary>
    public static void SetNowHp()
    {
        // The warning starts only during the Game state and only once; StopHp or a stop-all method
        // must run before it can start again.
        if (!hp && MANGameManager.CurrentState == MANGameManager.eStates.Game)
        {
            hpAudio = Audio.PlayAction(Audio.Action.OnNowHp, true);
            hp = true;
        }
    }

    /// <summary>
    /// Firms the booster fuel sound.
    /// </summary>
    public static void BoosterFuelSound()
    {
        Audio.PlayAction(Audio.Action.SoundBoosterFuel);
    }

    /// <summary>
    /// On Change Marker in Map to Set Cartiridge
    /// </summary>
    public static void SetPlayMarkerInMap()
    {
        // Restarts the marker loop if it has ended or was stopped, and reuses the handle
        // otherwise.
        if (MarkerPlayMap == null || !MarkerPlayMap.isPlaying)
            MarkerPlayMap = Audio.PlayAction(Audio.Action.OnMarkerMap, true);
    }

    /// <summary>
    /// On Deactive Marker in Map
    /// </summary>
    public static void OnDeactiveMarkerMap()
    {
        if (MarkerPlayMap != null && MarkerPlayMap.isPlaying)
            MarkerPlayMap.Stop();
    }

    /// <summary>
    /// On Show Fire Cross in Menu.
    /// </summary>
    public static void OnFireCrossmenu()
    {
        crossFire = Audio.PlayAction(Audio.Action.OnFire, true);
    }

    /// <summary>
    /// On Disable Fire Cross in Menu.
    /// </summary>
    public static void OnDisableFireCrossmenu()
    {        
        if (crossFire != null && crossFire.isPlaying)
        {
            crossFire.Stop();
            crossFire = null;
        }
        // guiAudio is assigned only by SetInterfaceMusic, so that must have run before this.
        guiAudio.Stop();
    }

    /// <summary>
    /// On Click Camera Button
    /// </summary>
    public static void CameraClick()
    {
        Audio.PlayAction(Audio.Action.SoundCamera);
    }

    /// <summary>
    /// On Audio Set in Fuel Marker
    /// </summary>
    public static void SetNowFuel()
    {
        if (!fuel && MANGameManager.CurrentState == MANGameManager.eStates.Game)
        {
            fuelAudio = Audio.PlayAction(Audio.Action.OnNowFuel, true);
            fuel = true;
        }
    }

    /// <summary>
    /// On Set Audio for onTime.
    /// </summary>
    public static void SetNowTime()
    {
        // Same once-only rule as SetNowHp: time stays true until a stop-all method resets it.
        if (!(time) && MANGameManager.CurrentState == MANGameManager.eStates.Game)
        {
            timeAudio = Audio.PlayAction(Audio.Action.OnTimer, true);
            time = true;
            Debug.Log("start time");
        }
    }

    public static void StopTimer()
    {
        // Only stops the sound; time stays true, so SetNowTime will not restart the warning until
        // a stop-all method resets the flag.
        if (time && timeAudio != null)
            timeAudio.Stop();
        return;
    }
   
    /// <summary>
    /// On Task in Garage Game
    /// </summary>
    public static void OnTask()
    {
        Audio.PlayAction(Audio.Action.OnTask, false);
    }

    /// <summary>
    /// Set sound On finish upgrade
    /// </summary>
    public static void SetFinishUpgrade()
    {
        Audio.PlayAction(Audio.Action.OnFinishUpgrade, false);
    }
   
    /// <summary>
    /// Play Open Box Sound
    /// </summary>
    public static void SetOpenBox()
    {
        Audio.PlayAction(Audio.Action.OnOpenBox, false);
    }

    /// <summary>
    /// On Transition Window Play 
    /// </summary>
    public static void SetTransitionWindow()
    {
        if (transition == null || !transition.isPlaying)
            transition = Audio.PlayAction(Audio.Action.OnTransitionWindow);
    }
    
    /// <summary>
    /// Sets the shot gun.
    /// </summary>
    /// <param name="action">Action.</param>
    public static void SetShotGun(Audio.Action action, float soundVolume = 0)
    {
        if (action == Audio.Action.None) return;       
        Audio.PlayAction(action);
    }

    /// <summary>
    /// Sets the shot gun.
    /// </summary>
    /// <param name="action">Action.</param>
    public static void SetShotGun(string action, float soundVolume = 0)
    {
        if (string.IsNullOrEmpty(action)) return;
        
        // Plays the first clip of the named action through AudioManager at volume 1; the
        // soundVolume argument is not used.
        AudioManager.instance.Play(Audio.GetAction(action).clips[0].clip, 1, false);
    }

    /// <summary>
    /// Sets the shot gun.
    /// </summary>
    /// <param name="action">Action.</param>
    public static void SetShotGun(string action, Vector3 position,float soundVolume = 0)
    {
        if (string.IsNullOrEmpty(action)) return;

        // Positional playback at the given point; the 10 and 500 are passed as-is to
        // Audio.PlayAction.
        Audio.PlayAction(action, position, 10, 500);
    }

    /// <summary>
    /// Sets the shop music.
    /// </summary>
    public static void SetShopMusic()
    {
       ShopMusic = Audio.PlayAction(Audio.Action.SoundShopInterface);
    }

    /// <summary>
    /// Stops the shop music.
    /// </summary>
    public static void StopShopMusic()
    {
        if (ShopMusic != null)
            ShopMusic.Stop();
        ShopMusic = null;
    }

    /// <summary>
    /// On Music In Gui with Won Coins
    /// </summary>
    public static void SetMusicWinGame()
    {
        Audio.PlayAction(Audio.Action.SoundWinGame);
    }

    /// <summary>
    /// On Event After Bay in Shop OK Button
    /// </summary>
    /// <param name="value">Value.</param>
    public static void OnBayShop(int value)
    {
        Audio.PlayAction(Audio.Action.OnBuyShop, false);
    }

    // On Open Map

    /// <summary>
    /// On Open Map Map
    /// </summary>
    public static void OnOpenMap()
    {
        Audio.PlayAction(Audio.Action.OnMapEnter);
    }

    public static void SetMarkerDeactive()
    {
        SetMarkerMap(false);
    }

    /// <summary>
    /// On Map Marker True and False
    /// </summary>
    /// <param name="value">Value.</param>
    public static void SetMarkerMap(bool value)
    {
        if (value)
        {
            // Unlike SetPlayMarkerInMap, this checks only for null, so a stopped but uncleared
            // handle blocks a restart; the false branch clears it.
            if (MarkerMap == null)
                MarkerMap = Audio.PlayAction(Audio.Action.OnMarkerMap, true);
        }
        else
        {
            if (MarkerMap != null)
            {
                MarkerMap.Stop();
                MarkerMap = null;
            }
        }
    }

    /// <summary>
    /// On Getting Time for Car Changing
    /// </summary>
    /// <returns>Time to Change Audio Lenght</returns>
    public static float GetChangeCar(int cars)
    {        
        // Returns the clip length in seconds so callers can wait for the change sound; cars 2 and
        // 4 share the tank clip, and any other index falls back to 1.5 seconds.
        switch (cars)
        {
            
            case 0:
                return Audio.GetAction(Audio.Action.OnChangeCarJeep).clips[0].clip.length;
            case 1:
                return Audio.GetAction(Audio.Action.OnChangeCarViper).clips[0].clip.length;
            case 2:
                return Audio.GetAction(Audio.Action.OnChangeCarTank).clips[0].clip.length;
            case 3:
                return Audio.GetAction(Audio.Action.OnChangeCarBaggy).clips[0].clip.length;
            case 4:
                return Audio.GetAction(Audio.Action.OnChangeCarTank).clips[0].clip.length;
        }
        
        
			return 1.5f;
    }

    /// <summary>
    /// On Setting Change as Bay Selected Car
    /// </summary>
    /// <param name="cars">Cars.</param>
    public static void SetChangeCar(int cars)
    {
        // Index order must match GetChangeCar so the played clip and the waited length agree;
        // other indices play nothing.
        switch (cars)
        {
            case 0:
                Audio.PlayAction(Audio.Action.OnChangeCarJeep, false);
                break;
            case 1:
                Audio.PlayAction(Audio.Action.OnChangeCarViper, false);
                break;
            case 2:
                Audio.PlayAction(Audio.Action.OnChangeCarTank, false);
                break;
            case 3:
                Audio.PlayAction(Audio.Action.OnChangeCarBaggy, false);
                break;
			case 4:
				Audio.PlayAction (Audio.Action.OnChangeCarTank, false);
				break;
        }
    }

    /// <summary>
    /// On set Sound is Upgrade an item Car
    /// </summary>
    /// <param name="upgrade">Upgrade.</param>
    public static void SetUpgrade(int upgrade)
    {
        // 0 missile, 1 armor, 2 engine, 3 fuel; any other value plays nothing.
        switch (upgrade)
        {
            case 0:
                Audio.PlayAction(Audio.Action.OnUpgradeMissile, false);
                break;
            case 1:
                Audio.PlayAction(Audio.Action.OnUpgradeArmor, false);
                break;
            case 2:
                Audio.PlayAction(Audio.Action.OnUpgradeEngine, false);
                break;
            case 3:
                Audio.PlayAction(Audio.Action.OnUpgradeFuel, false);
                break;           
        }
    }

    /// <summary>
    /// Sets the sound finish.
    /// </summary>
    /// <param name="win">If set to <c>true</c> win.</param>
    public static void SetSoundFinish(bool win)
    {
        if (win)
            Audio.PlayAction(Audio.Action.OnFinishWin, false);
        else Audio.PlayAction(Audio.Action.OnFinishLose, false); 
    }

    /// <summary>
    /// Prepairs the audio for Setting the Finish.
    /// </summary>
    /// <returns>Lenght Audio Finish</returns>
    /// <param name="win">If set to <c>true</c> win.</param>
    public static float LenghtFinishSound(bool win)
    {
        if (win)
            return Audio.GetAction(Audio.Action.OnFinishWin).clips[0].clip.length;
        return Audio.GetAction(Audio.Action.OnFinishLose).clips[0].clip.length;
    }

    /// <summary>
    /// Saloon music return.
    /// </summary>
    public static void SaloonMusicBack()
    {
        backSaloon = Audio.PlayAction(Audio.Action.SaloonMusic);
    }

    public static void SetStopSaloonMusic()
    {
        if (backSaloon !=null&& backSaloon.isPlaying)
        {
            backSaloon.Stop();
        }
    }

    /// <summary>
    /// Disables all audio efect to finish.
    /// </summary>
    public static void DisableAudioEfectToFinish()
    {
        // Stops effects and background music and resets the warning flags, but keeps the handles,
        // so stopping them again later is harmless.
        AudioManager.instance.Stop();
        time = false;
        hp = false;
        fuel = false;
        AudioManager.instance.StopBackgroundMusic();
    }

    /// <summary>
    /// Audios the on Pause.
    /// </summary>
    public static void Pause()
    {
        AudioManager.instance.Pause();
        AudioManager.instance.PauseBackgroundMusic();
    }

    /// <summary>
    /// Sounds the finish statistic.
    /// </summary>
    public static void SoundFinishStat()
    {
        Audio.PlayAction(Audio.Action.SoundFinishTickSum, false);
    }

    /// <summary>
    /// Gets the lenght finish sound.
    /// </summary>
    /// <returns>The lenght finish sound.</returns>
    public static float GetLenghtFinishSound()
    {
        return Audio.GetAction(Audio.Action.SoundFinishTickSum).clips[0].clip.length;
    }

    /// <summary>
    /// Audios the on Play.
    /// </summary>
    public static void Resume()
    {
        AudioManager.instance.Resume();
        AudioManager.instance.ResumeBackgroundMusic();
    }

    /// <summary>
    /// Stops the gui.
    /// </summary>
    public static void StopGui()
    {
        // Checks the instance for null, unlike the other methods, so this can run while
        // AudioManager is gone.
        if (AudioManager.instance != null && AudioManager.instance.isBackgroundMusicPlaying)
        {
            AudioManager.instance.StopBackgroundMusic();
        }
    }

    /// <summary>
    /// Stops the fuel.
    /// </summary>
    public static void StopFuel()
    {
        if (fuelAudio != null)
            fuelAudio.Stop();       
        fuel = false;
    }

    /// <summary>
    /// Stops the hp.
    /// </summary>
    public static void StopHp()
    {
        if (hpAudio != null)
            hpAudio.Stop();
        hp = false;
    }

    /// <summary>
    /// Map back music.
    /// </summary>
    public static void MapBackMusic()
    {
        Audio.PlayAction(Audio.Action.MapMusic, true);
    }

    /// <summary>
    /// Gets the Garage back music.
    /// </summary>
    public static void GarageBackMusic()
    {
        garageback = Audio.PlayAction(Audio.Action.GarageMusic);
    }

    /// <summary>
    /// Stops the back garage audio.
    /// </summary>
    public static void StopBackGarage()
    {
        // garageback is set only by GarageBackMusic, so that must run first.
        garageback.Stop();
    }

    private static AudioAction backSaloon;
    private static AudioAction garageback;

    /// <summary>
    /// Stop All Music
    /// </summary>
    public static void FinishStopMusic()
    {
        AudioManager.instance.StopBackgroundMusic();
        // The flags show the handles were assigned by SetNow*, so each Stop is reached only after
        // its sound started.
        if (time)
            timeAudio.Stop();
        time = false;        

        if (hp)
            hpAudio.Stop();
        hp = false;

        if (fuel)
            fuelAudio.Stop();
        fuel = false;

		AudioManager.instance.Stop ();
        // Stops AudioManager coroutines so queued or fading sounds cannot start after the finish.
        AudioManager.instance.StopAllCoroutines();
        
    }

    /// <summary>
    /// Stop All Music in Map
    /// </summary>
    public static void StopAllMusic()
    {
        time = false;
        hp = false;
        fuel = false;
        // Coroutines are stopped before the sounds so none restarts a clip that was just stopped.
        AudioManager.instance.StopAllCoroutines();
        
        AudioManager.instance.Stop();
        AudioManager.instance.StopBackgroundMusic();
        
        Debug.Log("Playing " + Audio.GetAction(Audio.Action.SoundTimeUpgrade).isPlaying);
    }
}
