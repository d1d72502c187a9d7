using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy: it takes the player's side as targets, pays Reward when killed, may drop one of its
/// rewards, and gets tougher with the difficulty.
/// </summary>
public class CONEnemyControllerBase : CONDamageActor
{
    /// <summary>
    /// Drops by their pool names; None is the weight for no drop.
    /// </summary>
    public enum ItemReward
    {
        None,
        Health_Booster_Reward,
        Rocket_Booster_Reward,
        Oil_Booster_Reward
    }

    [Serializable]
    public class RewardItem
    {
        public float chanceValue = 1f;
        public ItemReward killReward;
    }

    /// <summary>
    /// Added to the level's difficulty: negative after repeated losses, positive when a strong
    /// companion helps.
    /// </summary>
    public static int difficultyByReplay;
    public static int difficultyByCompanion;

    public RewardItem[] rewards = new RewardItem[0];
    public int difficulty;
    public Pool.eTypePool deathEffect = Pool.eTypePool.boom_car_dcr;
    [SerializeField]
    private float money = 20f;

    [NonSerialized]
    public List<IControllsVehicle> targets = new List<IControllsVehicle>();
    [NonSerialized]
    public List<Transform> otherEnemies = new List<Transform>();

    public event Action<CONEnemyControllerBase> OnDead;

    private float _baseHealth = -1f;

    public float Reward
    {
        get { return money; }
    }

    /// <summary>
    /// True while the player's turret aims at this enemy.
    /// </summary>
    public bool AimTarget { get; set; }

    /// <summary>
    /// Each step of difficulty adds a fifth, never below half strength.
    /// </summary>
    public float DifficultyCoof
    {
        get { return Mathf.Max(0.5f, 1f + 0.2f * (difficulty + MANBaseManager.difficulty + difficultyByReplay + difficultyByCompanion)); }
    }

    public override void Start()
    {
        SetDifficulty(difficulty);
    }

    /// <summary>
    /// Brings a pooled enemy back at full, difficulty-scaled health with no old listeners.
    /// </summary>
    public virtual void Spawn(int level)
    {
        OnDead = null;
        targets.Clear();
        SetDifficulty(level);
    }

    private void SetDifficulty(int level)
    {
        difficulty = level;
        if (_baseHealth < 0f)
        {
            _baseHealth = health;
        }
        health = _baseHealth * DifficultyCoof;
        Revive();
    }

    public virtual void SetTarget(IControllsVehicle target)
    {
        if (!targets.Contains(target))
        {
            targets.Add(target);
        }
    }

    /// <summary>
    /// Another car to shoot at besides the targets.
    /// </summary>
    public virtual void AddEnemy(Transform enemy)
    {
    }

    public override void Dead(ACTDamageObject.eTypeDamage type)
    {
        if (_dead)
        {
            return;
        }
        base.Dead(type);
        if (OnDead != null)
        {
            OnDead(this);
        }
        Pool.Element(transform.position, deathEffect);
        gameObject.SetActive(false);
    }
}
