/*
 * Connects the player's vehicle to the level. Init stores the controls, picks a weapon from the
 * task config, attaches vehicle and sound components, registers enemies as weapon targets and
 * applies the chosen car's shop upgrades. EnableDelegates then forwards controller events to the
 * public Action fields, and ChangePlayer moves those subscriptions and components to another
 * vehicle. _targets is mirrored into player, support and companion weapons. Running out of health
 * starts a one-time slow-motion revive, which ends through ReviveDecide, a booster, or
 * OnReviveStopFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static ProgressCokies;

public class MANPlayerManager : MonoBehaviour
{
    /// <summary>
    /// Counts revives. OnEndHp offers a revive only while this is 0, and a booster during a revive
    /// resets it.
    /// </summary>
    public int playerRevives = 0;
    public Action playerMove;
    public Action playerDead;
    public Action<int> playerDamage;
    public Action playerRevive;
    public Action playerFuelEnd;
    public Action companionDead;
    public Action<Vector3, float> playerImpulse;
    public Action playerHpBooster;
    private IEnumerator startRevive;
    public bool disableRevive;
    public bool disableTouch;
    public bool disableSwipe;

    private bool _inited;
    private GameObject _player;
    private ACTWeapon[] _playerWeapon;
    /// <summary>
    /// Holds every registered enemy so ChangePlayer can hand the full list to a new vehicle's
    /// weapons.
    /// </summary>
    private List<Transform> _targets = new List<Transform>();
    public CONSupportController support;
    public CONPlayerControlls playerControlls, companionControlls;

    public float needActivationX;
    SCRTasksRelations.TaskItem taskItem;

    private CONPlayableVehicleController _playable;
    private CONSoundPlayerController _sound;

    /// <summary>
    /// Only damage is hooked here; the other controller events need EnableDelegates. Without a task
    /// the weapon index is 0, and tutorial forces damage upgrade 3 in place of shop progress.
    /// </summary>
    public void Init(CONPlayerControlls player, CONEnemyControllerBase[] enemies, int id, bool tutorial = false)
    {
        _inited = true;
        _player = player.gameObject;
        playerControlls = player;
        playerRevives = 0;
        playerControlls.PlayerStarted = OnPlayerStarted;
        taskItem = ConfigLoader.TaskRelations.Task(id);
        playerControlls.ChangeWeapon(taskItem == null ? 0 : taskItem.taskGiver);
        playerControlls.onActorDamage += PlayerDamageReceive;
        _playable = _player.AddComponent<CONPlayableVehicleController>();
        _sound = _player.AddComponent<CONSoundPlayerController>();
        _playerWeapon = _player.GetComponentsInChildren<ACTWeapon>();
        foreach (var v in _playerWeapon)
        {
            v.highPriorityTag = "Enemy";
        }

        foreach (var v in enemies)
        {
            AddEnemyToWishList(v.transform);
        }

        SetUpgradeToCar(playerControlls, progressGame.choosenCar, shop.cars[progressGame.choosenCar].armorProgress,
            tutorial?3: shop.cars[progressGame.choosenCar].damageProgress,
            shop.cars[progressGame.choosenCar].speedProgress, shop.cars[progressGame.choosenCar].fuelProgress);
    }

    /// <summary>
    /// Reports damage as a truncated percentage of max health, e.g. 25 damage on 200 max health
    /// gives 12.
    /// </summary>
    private void PlayerDamageReceive(CONDamageActor actor, float damage)
    {
        playerDamage?.Invoke((int) (damage / actor.MaxHealth * 100));
    }

    /// <summary>
    /// Unsubscribes every handler from the old controls and disables, rather than removes, its
    /// sound and vehicle components before adding fresh ones to the new vehicle.
    /// </summary>
    public void ChangePlayer(CONPlayerControlls player)
    {

        playerControlls.onActorDead -= PlayerDead;
        playerControlls.onEndHp -= OnEndHp;
        playerControlls.OnFuelEnd -= playerFuelEnd;
        playerControlls.Impulsed -= playerImpulse;
        playerControlls.onActorDamage -= PlayerDamageReceive;
        playerControlls.onRocketLaunch -= OnRocketLaunch;
        playerControlls.onRamShot -= onRamShot;

        _sound.enabled = false;
        playerControlls = player;
        _sound = player.gameObject.AddComponent<CONSoundPlayerController>();

        player.onActorDead += PlayerDead;
        player.onEndHp += OnEndHp;
        player.OnFuelEnd += playerFuelEnd;
        playerControlls.onActorDamage += PlayerDamageReceive;

        player.Impulsed += playerImpulse;
        player.onRocketLaunch += OnRocketLaunch;
        player.onRamShot += onRamShot;

        _playable.enabled = false;
        _playable = player.gameObject.AddComponent<CONPlayableVehicleController>();
        _player = player.gameObject;
        
        _playerWeapon = _player.GetComponentsInChildren<ACTWeapon>();

        foreach (var v in _playerWeapon)
        {
            v.isPlayerWeapon = true;
            v.highPriorityTag = "Enemy";
            // New weapons receive all targets gathered so far, since AddEnemyToWishList only
            // reached the old weapons.
            v.targets.AddRange(_targets);
        }
    }

    /// <summary>
    /// Call after Init. Init subscribes only the damage handler.
    /// </summary>
    public void EnableDelegates()
    {
        playerControlls.onActorDead += PlayerDead;
        playerControlls.onEndHp += OnEndHp;
        playerControlls.OnFuelEnd += playerFuelEnd;
        playerControlls.Impulsed += playerImpulse;
        playerControlls.onRocketLaunch += OnRocketLaunch;
        playerControlls.onRamShot += onRamShot;
    }

    public void SetWeaponsShot(bool enable)
    {
        foreach (var v in _playerWeapon)
        {
            v.disableTargets = !enable;
        }
    }

    /// <summary>
    /// Ignored while disableTouch is set or before Init has added the vehicle component.
    /// </summary>
    public void SetTouch(int value)
    {
        if (!disableTouch && _playable != null)
        {
            _playable.touchValue = value;
        }
    }

    public void SetSwipe(int value)
    {
        if (!disableSwipe && _playable != null)
            _playable.swipeValue = value;
    }

    public void SetStartMotor()
    {
        _sound.SetStart();
    }

    /// <summary>
    /// 1 &lt;&lt; layer turns the layer index into a mask bit. Hits on Player, Enemy or Support
    /// layers play the high-hit sound, and anything else plays the medium one.
    /// </summary>
    void onRamShot(int layer)
    {
        if (Helpers.HasLayerMask(LayerMask.GetMask(new string[]{"Player","Enemy", "Support"}), 1 << layer))
            MusicManager.PlayAudio(Audio.Action.OnRamHighthit, 1f);
        else
            MusicManager.PlayAudio(Audio.Action.OnRamMedHit, 1f);
    }

    /// <summary>
    /// Without a task the companion gets weapon -1, while the player gets 0. The companion has
    /// infinite fuel and copies the targets and priority tag of the player's first weapon.
    /// </summary>
    public void CreateCompanion(GameObject go, int choosen, int damage, int armor, int speed, int fuel)
    {
        companionControlls = go.GetComponent<CONPlayerControlls>();
        companionControlls.infiniteFuel = true;
        companionControlls.ChangeWeapon(taskItem == null ? -1 : taskItem.taskGiver);

        var supp = go.AddComponent<CONCompanionController>();
        supp.player = playerControlls;

        SetUpgradeToCar(companionControlls, choosen, armor, damage, speed, fuel);

        foreach (var tu in companionControlls.Weapons)
        {
            tu.targets.AddRange(playerControlls.Weapons[0].targets);
            tu.highPriorityTag = playerControlls.Weapons[0].highPriorityTag;
        }

        // The companion dies as soon as its health ends and has no revive.
        companionControlls.onEndHp += delegate
        {
            companionControlls.Dead(ACTDamageObject.eTypeDamage.None);
        };
        companionControlls.onActorDead += SuppDead;

        // Fire rate per weapon is damage / Delay * countShoots. The player/companion ratios of
        // damage stat, max health and fire rate are averaged, and the difficulty is the truncated
        // reciprocal. Ratios of 2 give 1/2 = 0.5, which truncates to 0, and ratios of 0.5 give 2,
        // so only a companion stronger on average adds difficulty.
        float plDamage = playerControlls.Weapons[0].damage / playerControlls.Weapons[0].Delay * playerControlls.Weapons[0].countShoots;
        float sDamage = companionControlls.Weapons[0].damage / companionControlls.Weapons[0].Delay * companionControlls.Weapons[0].countShoots;
        float averageDifference = (playerControlls.Damage / companionControlls.Damage + playerControlls.MaxHealth / companionControlls.MaxHealth + plDamage / sDamage) / 3;
        var companionDifficulty = (int)(1 / averageDifference);
        CONEnemyControllerBase.difficultyByCompanion = companionDifficulty;
        Debug.Log("Plus difficult: " + companionDifficulty);

        // The companion is configured but left inactive.
        go.SetActive(false);
    }

    void SuppDead()
    {
        companionDead?.Invoke();
    }

    /// <summary>
    /// true counts a launched rocket in the daily progress, and false notifies the music manager.
    /// </summary>
    void OnRocketLaunch(bool obj)
    {
        if (obj)
            ProgressCokies.Daily.launchedRockets.count++;
        else
            MusicManager.SetNowRocket();
    }

    /// <summary>
    /// The setter also copies the flag to the support unit when one is assigned.
    /// </summary>
    public bool Immortal
    {
        get { return playerControlls.immortal; }
        set
        {
            playerControlls.immortal = value;
            if (support)
                support.immortal = value;
        }
    }

    /// <summary>
    /// The first health end, unless revives are disabled, starts the slow-motion revive and listens
    /// for a booster. Any later end before a reset kills the player directly.
    /// </summary>
    void OnEndHp()
    {
        if (playerRevives == 0 && !disableRevive)
        {
            startRevive = Reviving();
            StartCoroutine(startRevive);
            MANBaseManager.PlayerBooster += OnReviveHelpsBooster;
            playerRevives++;
        }
        else
        {
            playerControlls.Dead(ACTDamageObject.eTypeDamage.None);
        }
    }

    /// <summary>
    /// A booster during a revive cancels the slow-motion, returns the game state to Game and eases
    /// time back to normal.
    /// </summary>
    void OnReviveHelpsBooster()
    {
        playerRevives = 0;
        MANBaseManager.PlayerBooster -= OnReviveHelpsBooster;
        if (startRevive != null)
            StopCoroutine(startRevive);
        MANGameManager.StateChange(MANGameManager.eStates.Game, true);
        StartCoroutine(NextFrame());
        playerControlls.skinner.SetDestroySkinner(false);
        LogicHUDController.Instance.OnHpBoosterInRevive();
    }

    /// <summary>
    /// Lerps TimeScale from its current value to 1 over 0.35 s of scaled time. Starting at 0.1,
    /// halfway (0.175 s) gives 0.55. Immortal is cleared at the end.
    /// </summary>
    IEnumerator NextFrame()
    {
        float currentTime = 0f;
        float maxTime = 0.35f;
        float startValue = MANBaseManager.Instance.TimeScale;
        while (currentTime < maxTime)
        {
            currentTime += Time.deltaTime;
            MANBaseManager.Instance.TimeScale = Mathf.Lerp(startValue, 1f, currentTime / maxTime);
            yield return new WaitForEndOfFrame();
        }
        Immortal = false;
        MANBaseManager.Instance.TimeScale = 1f;
    }

    /// <summary>
    /// Lowers the time scale by 0.5 per unscaled second down to 0.1, so from 1 this takes 1.8 s.
    /// While Time.timeScale is 0 nothing is written and the re-read keeps the old value, so the
    /// loop waits out a pause. playerRevive fires at the end.
    /// </summary>
    IEnumerator Reviving()
    {
        var timescale = MANBaseManager.Instance.TimeScale;
        while (timescale != 0.1f)
        {
            timescale = Mathf.Clamp(timescale - Time.unscaledDeltaTime * 0.5f, 0.1f, 1f);
            if (Time.timeScale != 0)
                MANBaseManager.Instance.TimeScale = timescale;
            timescale = MANBaseManager.Instance.TimeScale;

            yield return new WaitForEndOfFrame();
        }

        playerRevive?.Invoke();
    }

    /// <summary>
    /// Stops the slow-motion and restores normal time unless the HUD revive is active, in which
    /// case the HUD is told the revive finished.
    /// </summary>
    public void OnReviveStopFinish()
    {
        if (startRevive != null)
        {
            StopCoroutine(startRevive);
            if (!LogicHUDController.Instance.ActiveRevive)
                MANBaseManager.Instance.TimeScale = 1f;
        }
        if (LogicHUDController.Instance.ActiveRevive)
            LogicHUDController.Instance.ReviveFinishOk(true);
    }

    /// <summary>
    /// Accepting passes minus half of MaxHealth to SetDamage, adds half the starting fuel capacity
    /// and grants immortality for 1 s of scaled time. Declining kills the player.
    /// </summary>
    public void ReviveDecide(bool isUse)
    {
        MANBaseManager.PlayerBooster -= OnReviveHelpsBooster;
        MANBaseManager.Instance.TimeScale = 1f;
        if (isUse)
        {
            playerControlls.SetDamage(-playerControlls.MaxHealth / 2f);
            playerControlls.benzineCapacity += playerControlls.startCapacity * 0.5f;
            if (playerControlls.skinner)
            {
                playerControlls.skinner.SetDestroySkinner(false);
            }

            Immortal = true;
            StartCoroutine(ImmortalInRevive());
        }
        else
        {
            Immortal = false;
            playerControlls.Dead(ACTDamageObject.eTypeDamage.None);
        }
    }

    IEnumerator ImmortalInRevive()
    {
        float currentTime = 0f;
        float maxTime = 1f;
        while (currentTime < maxTime)
        {
            currentTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        Immortal = false;
    }

    void PlayerDead()
    {
        playerDead?.Invoke();
    }



    /// <summary>
    /// Returns early without a skinner, so no stats are applied. Fuel is doubled before any level
    /// is won, e.g. a config value of 50 becomes 100.
    /// </summary>
    void SetUpgradeToCar(CONPlayerControlls playerControlls, int choosen, int armor, int damage, int speed, int fuel)
    {
        if (playerControlls.skinner == null)
        {
            return;
        }

        playerControlls.skinner.SetAllUpgrades(damage, speed, armor, fuel);
        playerControlls.MaxSpeed = DPGameConfig.GetValueConfig(choosen, "Speed", speed);
        playerControlls.Damage = DPGameConfig.GetValueConfig(choosen, "Damage", damage);
        float levelDivide = ProgressCokies.levels.CountWonLevels == 0 ? 2f : 1f;
        playerControlls.benzineCapacity = DPGameConfig.GetValueConfig(choosen, "Fuel", fuel) * levelDivide;
        playerControlls.RamPower = DPGameConfig.GetRamConfig(choosen, armor);
        playerControlls.health = DPGameConfig.GetValueConfig(choosen, "Armor", armor);
        playerControlls.RocketLauncher.upgrade = damage;
        playerControlls.skinner.SetToGameShader();
    }

    /// <summary>
    /// The skinner receives the raw values, and only the stat lookups use values clamped to at
    /// least 0. Stats always come from the chosen car.
    /// </summary>
    public void SetUpStats(int speed, int damage, int fuel, int armor)
    {
        playerControlls.skinner.SetAllUpgrades(damage, speed, armor, fuel);
        damage = (int)Mathf.Clamp(damage, 0, Mathf.Infinity);
        speed = (int)Mathf.Clamp(speed, 0, Mathf.Infinity);
        armor = (int)Mathf.Clamp(armor, 0, Mathf.Infinity);
        fuel = (int)Mathf.Clamp(fuel, 0, Mathf.Infinity);
        playerControlls.MaxSpeed = DPGameConfig.GetValueConfig(ProgressCokies.progressGame.choosenCar, "Speed", speed);
        playerControlls.Damage = DPGameConfig.GetValueConfig(ProgressCokies.progressGame.choosenCar, "Damage", damage);
        float levelDivide = ProgressCokies.levels.CountWonLevels == 0 ? 2f : 1f;
        playerControlls.benzineCapacity = DPGameConfig.GetValueConfig(ProgressCokies.progressGame.choosenCar, "Fuel", fuel) * levelDivide;
        playerControlls.RamPower = DPGameConfig.GetRamConfig(ProgressCokies.progressGame.choosenCar, armor);
        playerControlls.health = DPGameConfig.GetValueConfig(ProgressCokies.progressGame.choosenCar, "Armor", armor);
        playerControlls.RocketLauncher.upgrade = damage;
    }

    /// <summary>
    /// Set as PlayerStarted in Init. It fires playerMove and lets the support unit start.
    /// </summary>
    void OnPlayerStarted()
    {
        playerMove?.Invoke();
        if (support != null) support.starting = true;
    }

    /// <summary>
    /// List.Add keeps duplicates, so adding one enemy twice makes every weapon hold it twice, and a
    /// single remove drops one occurrence.
    /// </summary>
    public void AddEnemyToWishList(Transform enemy)
    {
        _targets.Add(enemy);
        AddTargets(_playerWeapon, enemy);
        if (support != null && support.weapons != null)
        {
            AddTargets(support.weapons, enemy);
        }

        if (companionControlls != null)
        {
            AddTargets(companionControlls.Weapons, enemy);
        }
    }

    public void RemoveEnemyFromWishList(Transform enemy)
    {
        _targets.Remove(enemy);
        RemoveTargets(_playerWeapon, enemy);
        if (support != null && support.weapons != null)
        {
            RemoveTargets(support.weapons, enemy);
        }

        if (companionControlls != null)
        {
            RemoveTargets(companionControlls.Weapons, enemy);
        }
    }

    private void AddTargets(ACTWeapon[] weapons, Transform enemy)
    {
        foreach (var v in weapons)
            v.targets.Add(enemy);
    }

    private void RemoveTargets(ACTWeapon[] weapons, Transform enemy)
    {
        foreach (var v in weapons)
            v.targets.Remove(enemy);
    }

    public GameObject Player => _player;
}
