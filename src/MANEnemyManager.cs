/*
 * Tracks the enemies alive in a level and the vehicles they fight. Init resets the lists for a
 * player, sets the replay difficulty and registers each enemy through AddEnemy, which needs the
 * target list to exist first. Player, support, companion and extra target changes are pushed to
 * every tracked enemy. Each death removes the enemy, rolls a weighted reward drop, and joins a
 * batch that is raised through OnEnemyDie once the multi-kill window ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MANEnemyManager : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the window that groups deaths into one OnEnemyDie call.
    /// </summary>
    public const float MULTIKILLTIME = 0.3f;
    public delegate void OnEnemyEvent(CONEnemyControllerBase enemy);
    public delegate void OnMultiKill(CONEnemyControllerBase[] enemies);

    public event OnMultiKill OnEnemyDie;
    public event OnEnemyEvent OnEnemyAdd;
    public event OnEnemyEvent OnBossDead;

    private bool _inited;
    private CONPlayerControlls _player;
    private List<CONEnemyControllerBase> _allEnemies = new List<CONEnemyControllerBase>();
    /// <summary>
    /// Deaths collected during the current multi-kill window.
    /// </summary>
    private List<CONEnemyControllerBase> _enemyMultiList = new List<CONEnemyControllerBase>();
    /// <summary>
    /// Every enemy that is a vehicle gets this same list instance, so later additions and removals
    /// are seen by all of them.
    /// </summary>
    public List<IControllsVehicle> _vehicles = new List<IControllsVehicle>();

    /// <summary>
    /// Vehicles that newly added enemies target. It is null until Init or ChangePlayer runs.
    /// </summary>
    private List<IControllsVehicle> _targets;

    private float _currentMultiTime;
    private bool _counting;

    /// <summary>
    /// One list instance shared by every enemy added; ToAddTarget appends to it.
    /// </summary>
    private List<Transform> otherEnemies = new List<Transform>();

    /// <summary>
    /// Starts at 1 and rises with each support or companion. A value above 1 moves health drops one
    /// unit along z.
    /// </summary>
    private int countEnemies = 1;
    private bool _hasCompanion;

    /// <summary>
    /// Needs _targets to be set, so Init or ChangePlayer must run first. A boss gets both death
    /// handlers, so its death is batched and also raised through OnBossDead.
    /// </summary>
    public void AddEnemy(GameObject go, bool isBoss = false)
    {
        var enemyControllerBase = go.GetComponent<CONEnemyControllerBase>();

        _allEnemies.Add(enemyControllerBase);

        enemyControllerBase.OnDead += OnEnemyDead;

        if (isBoss)
        {
            enemyControllerBase.OnDead += OnBossDie;
        }

        foreach (var target in _targets)
        {
            enemyControllerBase.SetTarget(target);
        }

        enemyControllerBase.otherEnemies = otherEnemies;

        var veh = enemyControllerBase as IControllsVehicle;

        if (veh != null)
        {
            _vehicles.Add(veh);
            veh.Vehicles = _vehicles;
        }

        if (OnEnemyAdd != null)
            OnEnemyAdd(enemyControllerBase);
    }

    /// <summary>
    /// Only the enemy whose transform is the new target gets AimTarget true. All other enemies are
    /// cleared.
    /// </summary>
    private void PlayerChangedTarget(Transform newTarget)
    {
        for (int i = 0; i < _allEnemies.Count; i++)
        {
            _allEnemies[i].AimTarget = _allEnemies[i].transform == newTarget;
        }
    }

    public void SetWeaponShot(bool enable)
    {
        // Only shootable enemies that have a weapon are changed; disableTargets is the inverse of
        // enable.
        for (int i = 0; i < AllEnemies.Count; i++)
        {
            var enemy = AllEnemies[i] as CONEnemyShootable;
            if (enemy != null)
                if (enemy.weapon)
                    enemy.weapon.disableTargets = !enable;
        }
    }

    public void ChangePlayer(CONPlayerControlls player)
    {
        _player = player;
        // Replaces any support or companion targets, so later enemies target only this player.
        _targets = new List<IControllsVehicle> { _player };
        for (int i = 0; i < _allEnemies.Count; i++)
        {
            _allEnemies[i].SetTarget(_player);
        }
    }

    private void OnBossDie(CONEnemyControllerBase con)
    {
        if (OnBossDead != null) OnBossDead(con);
    }

    public void AddSupport(IControllsVehicle veh)
    {
        // Unlike AddCompanion, this replaces the target list, so enemies added later target only
        // the support vehicle.
        countEnemies++;
        _targets = new List<IControllsVehicle> { veh };

        _vehicles.Add(veh);

        for (int i = 0; i < _allEnemies.Count; i++)
        {
            _allEnemies[i].SetTarget(veh);
        }
    }

    public void AddCompanion(IControllsVehicle veh)
    {
        countEnemies++;
        // Appends instead of replacing, so later enemies target both the player and the companion.
        _targets.Add(veh);
        _vehicles.Add(veh);
        _hasCompanion = true;
        for (int i = 0; i < _allEnemies.Count; i++)
        {
            _allEnemies[i].SetTarget(veh);
        }
    }

    public void ToAddTarget(IControllsVehicle t)
    {
        // Existing enemies are told about the new transform directly. Later enemies see it through
        // the shared otherEnemies list.
        otherEnemies.Add(t.Vehicle.transform);
        _vehicles.Add(t);
        for (int i = 0; i < _allEnemies.Count; i++)
        {
            _allEnemies[i].AddEnemy(t.Vehicle.transform);
        }
    }

    public void Init(CONPlayerControlls player, CONEnemyControllerBase[] enemies, int idtask)
    {
        _allEnemies = new List<CONEnemyControllerBase>();
        _player = player;
        _targets = new List<IControllsVehicle> { _player };
        _vehicles.Clear();
        _vehicles.Add(_player);

        var tLevel = ProgressCokies.levels.GetLevelByID(idtask);
        if (tLevel != null)
        {
            // Any win resets the replay difficulty. Without a win it drops by half the losses, so
            // 4 losses gives -2.
            if (tLevel.countWon != 0)
            {
                CONEnemyControllerBase.difficultyByReplay = 0;
            }
            else
            {
                CONEnemyControllerBase.difficultyByReplay = -tLevel.loses/2;
            }
        }

        for (int i = 0; i < enemies.Length; i++)
        {
            AddEnemy(enemies[i].gameObject);
        }

        _inited = true;

        if (_player.Weapons.Length > 0)
        {
            // Removing the handler before adding it keeps repeated Init calls from subscribing it
            // twice.
            _player.Weapons[0].changedTarget -= PlayerChangedTarget;
            _player.Weapons[0].changedTarget += PlayerChangedTarget;
        }
    }

    private void OnEnemyDead(CONEnemyControllerBase con)
    {
        // Only the first death in a window starts the timer. Later deaths within 0.3 s join the
        // same batch.
        if (!_counting)
        {
            StartCoroutine(EnemyDead());
        }
        _enemyMultiList.Add(con);

        _allEnemies.Remove(con);
        con.OnDead -= OnEnemyDead;
        var veh = con as IControllsVehicle;
        if (veh != null) _vehicles.Remove(veh);
        GenerateReward(con);
    }

    public int CountEnemies { get { return _allEnemies.Count; } }

    /// <summary>
    /// Adds frame time until MULTIKILLTIME is reached, then reports the batch. Deaths at 0.0 s and
    /// 0.2 s arrive in one array. The flag is cleared last so that the next death starts a new
    /// window.
    /// </summary>
    private IEnumerator EnemyDead()
    {
        _counting = true;
        _currentMultiTime = 0f;
        while (_currentMultiTime < MULTIKILLTIME)
        {
            _currentMultiTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (OnEnemyDie != null) OnEnemyDie(_enemyMultiList.ToArray());
        _enemyMultiList.Clear();
        _counting = false;
    }

    /// <summary>
    /// Picks one reward by weight. With weights 2 (None), 1, 1 the sum is 4. A Random.value of 0.6
    /// gives 2.4, which passes the first weight of 2 and stops at the running total of 3, so index
    /// 1 is chosen.
    /// </summary>
    private void GenerateReward(CONEnemyControllerBase enemy)
    {
        var rewardItems = enemy.rewards;
        if (rewardItems.Length == 0) return;
        float full = 0;
        foreach (var ri in rewardItems)
        {
            full += ri.chanceValue;
        }
        var resultRandom = UnityEngine.Random.value * full;

        float current = rewardItems[0].chanceValue;
        int targetId = 0;

        // The index bound keeps the pick on the last item even if the roll equals the full sum.
        while (resultRandom > current && targetId < rewardItems.Length - 1)
        {
            targetId++;
            current += rewardItems[targetId].chanceValue;
        }

        // Chance for nothing
        if (rewardItems[targetId].killReward == CONEnemyControllerBase.ItemReward.None)
        {
            return;
        }

        GameObject go = Pool.Element(enemy.transform.position, rewardItems[targetId].killReward.ToString());
        var booster = go.GetComponentInChildren<ACTBooster>();
        // Drops land on the player's z line. A health drop, or any drop when a companion is
        // present, is offset by one unit.
        var dropZ = _player.Direction;
        if (booster != null && booster.type == ACTBooster.eTypeBooster.Health && countEnemies > 1)
            dropZ += 1;
        else
        {
            if (_hasCompanion)
                dropZ += 1;
        }
        Vector3 posTo = new Vector3(enemy.transform.position.x + 10f, enemy.transform.position.y, dropZ);
        RaycastHit hit;
        int mask = 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Obs");
        // Casts down from 2.7 units above the spot against the Ground and Obs layers and, on a
        // hit, places the drop 0.666 above that surface.
        if (Physics.Raycast(posTo + Vector3.up*2.7f, Vector3.down, out hit, 100f, mask))
        {
            posTo = hit.point + new Vector3(0, 0.666f, 0);
        }
        MANBaseManager.Instance.StartCoroutine(Helpers.SetPosition(go.transform, posTo, 3f, 1f));
    }

    public void SetToPlayerDirection(UnityEngine.GameObject enemy, bool toPlayer)
    {
        // Finds the vehicle by its GameObject. An unknown object is ignored.
        var res = _vehicles.Find((w) => w.Vehicle.gameObject == enemy);

        if (res != null)
        {
            res.GoToPlayerDirection = toPlayer;
            // The int overload of Random.Range excludes the maximum, so the offset is -2, -1, 0 or
            // 1.
            res.OffsetPlayerDirection = UnityEngine.Random.Range(-2, 2);
        }
    }

    public List<CONEnemyControllerBase> AllEnemies { get { return _allEnemies; } }


}
