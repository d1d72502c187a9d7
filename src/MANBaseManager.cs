/*
 * Abstract base for a level's gameplay manager. Init runs as a coroutine: it loads the HUD scene
 * additively, finds the tagged Start and Finish points, warms up the pooled enemy cars, then calls
 * AfterHudLoad and SetAllElements. SetAllElements builds the player car, adds the player, enemy
 * and input components, and wires the HUD and camera callbacks. Once _inited is set, Update
 * applies the custom time scale and drives camera framing and the progress bar every frame.
 * Subclasses fill the empty virtual hooks (death, fuel end, boss death, pause) that the added
 * managers call back into.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Lorvizo.Audio;

public abstract class MANBaseManager : MonoBehaviour
{
    /// <summary>
    /// A value of -1 means no task is selected, and then SetAllElements starts the engine sound at
    /// once. Whatever the value, it is passed on to both the enemy and player manager Init calls.
    /// </summary>
    public static int taskId = -1;
    public static int difficulty = 0;

    public static Action PlayerBooster;
    protected static int buttonControlls = 0;
    /// <summary>
    /// This is the target scale that Update copies into Time.timeScale each frame, except while
    /// Time.timeScale is 0. The TimeScale setter keeps it in (0, 1].
    /// </summary>
    private float _timeScale = 1;

    protected static MANBaseManager _instance;

	public float TimeStartMusic = 1.5f;

    protected GameObject _player;
    [HideInInspector]
    public CONPlayerControlls playerControlls;
    protected CONCameraController _cameraControlls;

    public Action PlayerBoosterFuel;

    protected bool _started;
    protected bool _finished;
    protected bool _inited;
    protected bool _canPause;

    protected Transform _startPoint;
    protected Transform _finishPoint;

    protected MANEnemyManager _enemyManager;
    public MANPlayerManager _playerManager;
    protected MANTaskManager _taskManager;
    protected MANDeathMatchManager _deathManager;
    protected InputHelper inputs;

    protected bool managerEnabled;

    protected float _timeElapsed;
    protected float moneyEarned = 0;
    protected int countEnemy;
    protected int kills;
    protected int moneyComboKill;

    public string levelName;

    protected int comboKills;
    protected bool _startMusic;

    /// <summary>
    /// These limits feed SetCameraDistance. Enemies farther than maxDistLeft or maxDistRight from
    /// the player on x do not steer the camera. maxMoveLeft and maxMoveRight bound the sideways
    /// shift. Zoom adds player speed times coofSpeedZoom to enemy distance times coofEnemyZoom.
    /// </summary>
    [SerializeField] [Header("FOR CAMERA")]
    private float maxDistLeft = 30.0f;
    [SerializeField]
    private float maxDistRight = 30.0f;
    [SerializeField]
    private float maxMoveLeft = 5.0f;
    [SerializeField]
    private float maxMoveRight = 5.0f;
    [SerializeField]
    private float zoomFactor = 1.0f;
    [SerializeField]
    private float coofSpeedZoom = 5;

    [SerializeField]
    private float coofEnemyZoom = 1;

    public static MANBaseManager Instance
    {
        get
        {
            // The scene is searched only while the cache is null. The first manager found, which
            // is always a subclass because this type is abstract, stays cached. If none exists,
            // null is returned and the search repeats on the next access.
            if (_instance == null)
            {
                _instance = FindObjectOfType<MANBaseManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The pool's static delegate is pointed at this manager here and cleared in OnDestroy, so it
    /// does not keep calling into a destroyed manager.
    /// </summary>
    void Start()
    {
        GenerationEventInPool.GenerateDelegate = GenerateObject;
    }

    void OnDestroy()
    {
        GenerationEventInPool.GenerateDelegate = null;
    }

    private void GenerateObject(GenerationEventInPool obj)
    {
        obj.Generate();
    }

    /// <summary>
    /// The order matters. One frame is yielded after the additive load so the HUD scene is present
    /// before FindPoints and the HUD-dependent steps run. _canPause turns on only after about 1.5
    /// seconds of scaled time, so a focus or pause event during setup does not open the pause.
    /// </summary>
    public IEnumerator Init()
    {
        SceneManager.LoadScene("HUD", LoadSceneMode.Additive);
		AudioManager.instance.musicVolume = ProgressCokies.progressGame.musicVolume;
		AudioManager.instance.soundVolume = ProgressCokies.progressGame.soundVolume;
		yield return null;
        FindPoints();
        
        yield return StartCoroutine(InitializeCarInPool());
        
        maincam = Camera.main;

        AfterHudLoad();
        
        SetAllElements();
        
        float time = 0f;
        while (time < 1.5f)
        {
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
		_canPause = true;
	}

    private IEnumerator InitializeCarInPool()
    {
        // Активируем все объекты, чтобы на них точно применился шейдер
        SetAllCarActive(true);

        // ждем, чтобы шейдеры точно применили
        yield return new WaitForEndOfFrame();

        // деактивируем обратно
        SetAllCarActive(false);
    }

    /// <summary>
    /// Each pooled car is moved far from the level before it is toggled. Each one sits 10 units
    /// further on every axis than the last (-1000, then -1010, then -1020 and so on), so the
    /// briefly active cars are spread apart.
    /// </summary>
    private  void SetAllCarActive(bool active)
    {
        List<TypeCarInPool> list = CarPoolEnemy.Instance.Pool;
        Vector3 startPosition = new Vector3(-1000, -1000, -1000);
        for (int i = 0; i < list.Count; i++)
        {
            for (int c = 0; c < list[i].stackGameObject.Count; c++)
            {
                list[i].stackGameObject[c].GO.transform.position = startPosition;
                list[i].stackGameObject[c].GO.SetActive(active);
                startPosition -= Vector3.one * 10;
            }
        }
    }

    IEnumerator DeactivateAfterTime(GameObject go)
    {
        float time = 0f;
        while (time < 10f)
        {
            time++;
            yield return new WaitForEndOfFrame();
        }
    }

    public virtual void AfterHudLoad()
    {
    }

    /// <summary>
    /// CreatePlayerCar must set _player and playerControlls before SetManagers passes
    /// playerControlls to the managers and SetHudElements hands it to the HUD. _cameraControlls is
    /// read by the per-frame camera code, which starts only once _inited is true.
    /// </summary>
    public virtual void SetAllElements()
    {
        
        MANGameManager.StateChange(MANGameManager.eStates.Game, true);
        managerEnabled = true;
        _cameraControlls = Camera.main.GetComponent<CONCameraController>();
        MusicManager.StopGui();

        CreatePlayerCar();

        SetManagers();
        
        SetHudElements();

        _inited = true;

        _cameraControlls.SuperLateUpdate = SuperLateUpdate;
        PreloaderGUI.Instance.Activate(false, true);
		// The engine start waits for the briefing window to close only when a task is selected and
		// at least one level has been won. With no task, or before any win, the engine starts
		// immediately.
		if (taskId == -1 || ProgressCokies.levels.CountWonLevels == 0)
		{
			StartSoundEngine();
		}
		else
		{
			LogicHUDController.Instance.brifWindows.onClose += StartSoundEngine;
		}
    }

	void StartSoundEngine()
	{
		_playerManager.SetStartMotor();
	}

	IEnumerator StartMotorPasive()
	{
		MusicManager.SetStartMotor();
		float currentTime = 0;
		while (currentTime < 1f)
		{
			currentTime += Time.unscaledDeltaTime;
			yield return new WaitForEndOfFrame();
		}

		MusicManager.MotorNewLoopPasive();
	}

	/// <summary>
	/// The dialogue is hidden after 1.5 seconds of unscaled time, so it still closes while the game
	/// is paused at time scale 0.
	/// </summary>
	public void ForceDialogue(string dialogue)
	{
		LogicHUDController.Instance.SetDialogueWindow(ConfigLoader.Dialogue(dialogue));
		StartCoroutine(DisableDialogue());
	}

	IEnumerator DisableDialogue()
	{
		float time = 0f;
		while (time < 1.5f)
		{
			time += Time.unscaledDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		LogicHUDController.Instance.HideDialogue();
	}

	protected virtual void SetHudElements()
	{
		LogicHUDController.Instance.SetValue += OnEventValue;
		LogicHUDController.Instance.player = playerControlls;
	}

    /// <summary>
    /// Scene enemies not tagged EnemyStatic are registered with the HUD progress bar. The
    /// unfiltered oldEnemies array, static enemies included, still goes to both Init calls. The
    /// player manager callbacks are assigned before EnableDelegates so they route into the virtual
    /// hooks.
    /// </summary>
    protected virtual void SetManagers(bool tutorial = false)
    {
        _playerManager = gameObject.AddComponent<MANPlayerManager>();
        _enemyManager = gameObject.AddComponent<MANEnemyManager>();
		inputs = gameObject.AddComponent<InputHelper> ();
        var oldEnemies = FindObjectsOfType<CONEnemyControllerBase>();
        foreach (var oldEnemy in oldEnemies)
        {
            if (!oldEnemy.CompareTag("EnemyStatic"))
            {
                Instance.RegisterEnemy(oldEnemy, false);
            }
        }
		_enemyManager.OnEnemyDie += OnEnemyDie;
        _enemyManager.OnEnemyAdd += OnEnemyAdd;
        _enemyManager.OnBossDead += OnBossDie;
        _enemyManager.Init(playerControlls, oldEnemies, taskId);
        CalculationEnemis();
        _playerManager.Init(playerControlls, oldEnemies, taskId, tutorial);

		_playerManager.playerDead = OnPlayerDead;
		_playerManager.playerImpulse = Imulsed;
		_playerManager.playerFuelEnd = OnFuelEnd;
		_playerManager.companionDead = OnCompanionDead;
	    _playerManager.playerRevive = OnReviveRequest;

        _playerManager.EnableDelegates();

    }

    /// <summary>
    /// The count adds trigger activators, the death-match car list and shootable enemies not tagged
    /// Lock. For example, 3 activators, 4 death-match cars and 2 shootables (one tagged Lock) give
    /// 3 + 4 + 1 = 8.
    /// </summary>
    private void CalculationEnemis()
    {
        countEnemy = FindObjectsOfType<TRGEnemyActivator>().Length;
        TRGDeathMatch death = FindObjectOfType<TRGDeathMatch>();
        if (death != null)
        {
            countEnemy += death.carItems.Count;
        }

        CONEnemyShootable[] shootable = FindObjectsOfType<CONEnemyShootable>();
        if (shootable != null)
        {
            for (int i = 0; i < shootable.Length; i++)
            {
                if (shootable[i].gameObject.tag != "Lock")
                {
                    countEnemy++;
                }
            }
        }
    }

    protected virtual void OnStart()
    {
		StartCoroutine (StartBackMusic());
        Input.multiTouchEnabled = true;
		AudioManager.instance.musicVolume = 0;
    }

    /// <summary>
    /// Writing _timeScale only when Time.timeScale is non-zero leaves a pause at 0 in place. Any
    /// other non-zero value set elsewhere is overwritten every frame.
    /// </summary>
    void Update()
    {
        if (!_inited)
        {
            return;
        }
        if (Time.timeScale != 0.0f)
        {
            Time.timeScale = _timeScale;
        }
        UpdateBase();
    }

    protected virtual void UpdateBase()
    {
        SetCameraDistance();
        UpdateHudElements();
    }

    /// <summary>
    /// Progress equals the player's x distance past Start, floored at 0, divided by the
    /// Start-to-Finish span. With Start at 0 and Finish at 200, a player at 50 gives 0.25, and a
    /// player behind Start gives 0. There is no upper clamp, so moving past Finish gives more than
    /// 1.
    /// </summary>
    protected virtual void UpdateHudElements()
    {
		float progressPercent;
		progressPercent = Mathf.Clamp (_player.transform.position.x - _startPoint.position.x, 0, float.PositiveInfinity);
		LogicHUDController.Instance.SetProgressBar(progressPercent / (_finishPoint.transform.position.x - _startPoint.transform.position.x));
    }

	/// <summary>
	/// Fades the music from 0 up to the saved volume over TimeStartMusic seconds of scaled time.
	/// </summary>
	IEnumerator StartBackMusic()
	{
		MusicManager.SetGameMusic ();
        float realTime = 0;
		while (realTime < TimeStartMusic)
		{
			realTime += Time.deltaTime;
			AudioManager.instance.musicVolume = Mathf.Lerp (0, ProgressCokies.progressGame.musicVolume, realTime / TimeStartMusic);
			yield return new WaitForEndOfFrame ();
		}
	}

    void SuperLateUpdate()
    {
        LogicHUDController.Instance.UpdateProgressPositions(maincam);
    }

    void FindPoints()
    {
        _startPoint = GameObject.FindGameObjectWithTag("Start")?.transform;
        _finishPoint = GameObject.FindGameObjectWithTag("Finish")?.transform;

        if (_startPoint == null)
        {
            Debug.LogError("There no Start");
        }
        if (_finishPoint == null)
        {
            Debug.LogError("There no Finish");
        }
    }

	public virtual void CreatePlayerCar()
    {
        
    }

    /// <summary>
    /// Sets are ignored while Time.timeScale is 0. Otherwise the value is clamped to [Epsilon, 1],
    /// so 0 cannot be stored and 2 becomes 1.
    /// </summary>
    public float TimeScale
    {
        get { return _timeScale; }
        set
        {
            if (Time.timeScale != 0f)
            {
                _timeScale = Mathf.Clamp(value, Mathf.Epsilon, 1);                
            }
        }
    }

    /// <summary>
    /// Only CONEnemyShootable enemies count. maxDistance ends as the farthest enemy behind the
    /// player within maxDistLeft, and minDistance as the farthest one ahead within maxDistRight.
    /// distEnemy is the largest camera-to-enemy x distance under the combined range.
    /// </summary>
    public void SetCameraDistance()
    {
        var enemies = _enemyManager.AllEnemies;
        
        float minDistance = 0;
        float maxDistance = 0;
        
        float zoom = 0;

        Vector3 velosityPlayer = playerControlls.Vehicle.rigid.velocity;

        zoom = Mathf.Abs(velosityPlayer.x) * coofSpeedZoom;

        float distEnemy = 0;
        for (int i = 0; i < enemies.Count; i++)
        {
            var temp = enemies[i] as CONEnemyShootable;
            if (temp == null)
            {
                continue;
            }
            var distAllEnemy = Mathf.Abs(enemies[i].transform.position.x - _cameraControlls.transform.position.x);
            var now = enemies[i].transform.position.x - _player.transform.position.x;

            if (now < maxDistance && Mathf.Abs(now) < maxDistLeft)
            {
                maxDistance = now;
            }
            else if (now > minDistance && Mathf.Abs(now) < maxDistRight)
            {
                minDistance = now;
            }

            if (distAllEnemy < maxDistRight + maxDistLeft && distAllEnemy > distEnemy)
            {
                distEnemy = distAllEnemy;
            }
        }
        // With the default fields, a player speed of 2 gives 10 and an enemy 20 away gives 20, so
        // zoom is 30 (capped at 60). The camera distance then becomes -30 / 30 * 1 = -1.
        zoom = Mathf.Clamp(distEnemy * coofEnemyZoom + zoom, 0, maxDistLeft + maxDistRight);

        // An enemy 12 ahead and one 4 behind give (12 - 4) / 2 = 4, which lies inside the -5 to 5
        // bounds.
        var direction = Mathf.Clamp((minDistance - Mathf.Abs(maxDistance)) / 2, -maxMoveLeft, maxMoveRight);
        _cameraControlls.SetNewDirection(direction);
        _cameraControlls.SetNewDistance(-zoom / ((maxDistLeft + maxDistRight) / 2) * zoomFactor);

    }

    protected virtual void OnPlayerDead()
    {
    }
	protected virtual void OnCompanionDead()
	{
	}
    protected virtual void OnReviveRequest()
    {
    }
	protected virtual void OnFuelEnd()
	{
	}
	protected virtual void OnBossDie(CONEnemyControllerBase enemy)
	{

	}
    protected virtual void OnEnemyAdd(CONEnemyControllerBase enemy)
    {
    }
	protected virtual void OnEnemyDie(CONEnemyControllerBase[] enemies)
	{

	}

	protected virtual void SetCameraAndPlayer()
	{

	}

	public virtual void OnPlayerFail(MANTaskManager.eTypeOver dead)
	{

	}

    private Camera maincam;
    /// <summary>
    /// The hit direction is flattened to the x-y plane and normalised. Shake size is damage / 400,
    /// clamped to 0 to 1.5, so 200 damage gives 0.5 and anything from 600 up gives 1.5.
    /// </summary>
    public virtual void Imulsed(Vector3 dir, float damage)
    {
		dir.z = 0;
		dir.Normalize ();
		float amo = Mathf.Clamp (damage / 400, 0, 1.5f);
		_cameraControlls.SetShakeDist (dir * amo);
		_cameraControlls.SetCameraShake (.3f, amo);
    }

	public virtual void Booster(ACTBooster.eTypeBooster type, float value, CONDamageActor actor)
	{
		CONPlayerControlls player = actor as CONPlayerControlls;

        switch (type)
        {
            case ACTBooster.eTypeBooster.Health:
                // oldHp is the health expected if the whole pickup applied. For example, at 80
                // health with a 30 pickup, oldHp is 110. If health ends at 100, the 10 left over
                // goes into boosterHp, capped at startHpBoost.
                float oldHp = actor.Health + value;
                actor.SetDamage(-value, ACTDamageObject.eTypeDamage.None);
 
                if (oldHp > actor.health)
                {
                    actor.boosterHp = Mathf.Clamp(oldHp - actor.health + actor.boosterHp, 0, actor.startHpBoost);
                }

                if (oldHp > 0 && PlayerBooster != null)
                {
                    PlayerBooster();
                }
			    break;
	            case ACTBooster.eTypeBooster.Benzine:

                    // Fuel pickups do nothing when the actor is not a CONPlayerControlls.
                    if (player == null)
                    {
                        break;
                    }

                    // Fuel above startCapacity spills into boosterFuel, capped at startFuelBoost.
                    // For example, 90 fuel plus 20 against a start capacity of 100 adds 10.
                    float oldBenzine = player.benzineCapacity + value;

                    player.benzineCapacity += value;
                    if (oldBenzine > player.startCapacity)
                    {
                        player.boosterFuel = Mathf.Clamp(
                        oldBenzine - playerControlls.startCapacity + playerControlls.boosterFuel, 0,
                        playerControlls.startFuelBoost);
                    }

                    if (PlayerBoosterFuel != null)
                    {
                        PlayerBoosterFuel();
                    }
                    break;
	            case ACTBooster.eTypeBooster.Rocket:
                // The rocket value is truncated to an int before it is added.
                player.Rockets += (int)value;
                break;
        }
	}
	public virtual void OnTaskState(bool v, MANTaskManager.eTypeOver finish)
	{
	}

	/// <summary>
	/// Registers the enemy with the enemy manager and adds its transform to the player manager's
	/// wish list.
	/// </summary>
	public virtual void EnemyAdded(CONEnemyControllerBase controller, bool isBoss)
	{
		_enemyManager.AddEnemy (controller.gameObject, isBoss);
		_playerManager.AddEnemyToWishList (controller.transform);
	}
    public virtual void RegisterEnemy(CONEnemyControllerBase controller, bool isBoss)
    {
	    float progressPercent;
	    // Uses the same floored ratio as the player's progress bar, applied to the enemy's x
	    // position.
	    progressPercent = Mathf.Clamp(controller.transform.position.x - _startPoint.position.x, 0, float.PositiveInfinity);
	    LogicHUDController.Instance.SetEnemyProgress(progressPercent/(_finishPoint.transform.position.x - _startPoint.transform.position.x));

        if (isBoss)
		{
			// The boss bar slot is the task's bossOrder minus one, so bossOrder 1 uses slot 0.
			LogicHUDController.Instance.CreateBossPbr(ConfigLoader.TaskRelations.Task(taskId).bossOrder - 1, controller);
		}
		
		LogicHUDController.Instance.RegisterProgress(controller, false);
    }


	public virtual void ExplosionPerfomed(Vector3 center, float power, float radius, float damage)
	{

		if (!managerEnabled)
		{
			return;
		}

		float distance = Vector3.Distance(_player.transform.position, center);

		// Shake strength is radius / distance and is not clamped. A radius of 10 gives 0.5 at
		// distance 20 and 2 at distance 5.
		float distanceCoof = radius / distance;
		_cameraControlls.SetCameraShake(.3f, distanceCoof);
	}

	public virtual void OnDeathMatchBegin(List<DeathZoneCars> carItems, float needTime, Animator animAfterPass, string needKey)
	{
	}

	/// <summary>
	/// Maps HUD button names to swipe or touch input of +1 or -1. Any other message is ignored.
	/// </summary>
	public virtual void OnEventValue(string message)
	{
		switch (message)
		{
			case "Rocket":
				_playerManager.SetSwipe(+1);
				break;
			case "Turel":
				_playerManager.SetSwipe(-1);
				break;
			case "Gas":
				_playerManager.SetTouch(+1);
				break;
			case "Break":
				_playerManager.SetTouch(-1);
				break;
		}
	}

	public virtual void SetTutorial(TRGTutorial.eTypeTutorialTip type, bool v)
	{

	}
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            PauseFocus();
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            PauseFocus();
        }
    }

    /// <summary>
    /// Pause opens on regaining focus or on an application pause. It happens only after Init
    /// allowed it, and never during the briefing or revive states.
    /// </summary>
    private void PauseFocus()
    {
        if (_canPause && MANGameManager.CurrentState != MANGameManager.eStates.BriefGame && MANGameManager.CurrentState != MANGameManager.eStates.Revive)
        {
            GamePause();
        }
    }

    public virtual void GamePause()
    {
        
    }
}
