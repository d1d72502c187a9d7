using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A gun on a car. It aims at the nearest living target in range, those tagged highPriorityTag
/// first, and hits it directly: countShoots shots every Delay seconds. A rocket launcher fires only
/// when told to.
/// </summary>
public class ACTWeapon : MonoBehaviour
{
    public List<Transform> targets = new List<Transform>();
    public string highPriorityTag = "";
    public bool isPlayerWeapon;
    public bool isRocketLauncher;
    public bool disableTargets;
    public float damage = 1f;
    public int countShoots = 1;
    public float range = 30f;
    /// <summary>
    /// The damage upgrade level; a rocket gets a quarter stronger with each.
    /// </summary>
    public int upgrade;
    public Pool.eTypePool hitEffect = Pool.eTypePool.None;
    [SerializeField]
    private float delay = 0.5f;

    public event Action<Transform> changedTarget;

    private Transform _target;
    private float _reload;
    private CONDamageActor _owner;

    public float Delay
    {
        get { return delay; }
    }

    /// <summary>
    /// Turrets scale with the player's Damage, enemy guns with their difficulty.
    /// </summary>
    public float ShotDamage
    {
        get
        {
            if (isRocketLauncher)
            {
                return damage * (1f + upgrade * 0.25f);
            }
            var player = _owner as CONPlayerControlls;
            if (player != null)
            {
                return damage * player.Damage;
            }
            var enemy = _owner as CONEnemyControllerBase;
            return enemy != null ? damage * enemy.DifficultyCoof : damage;
        }
    }

    private void Awake()
    {
        _owner = GetComponentInParent<CONDamageActor>();
        _reload = delay;
    }

    private void Update()
    {
        _reload += Time.deltaTime;
        if (disableTargets || (_owner != null && _owner.Health <= 0f))
        {
            SetTarget(null);
            return;
        }
        if (!IsValid(_target))
        {
            SetTarget(FindTarget(null));
        }
        if (!isRocketLauncher)
        {
            TryShoot();
        }
    }

    public void TryShoot()
    {
        if (_reload >= delay && Shoot(ACTDamageObject.eTypeDamage.Bullet))
        {
            _reload = 0f;
        }
    }

    /// <summary>
    /// Hits the current (or nearest) target; false when there is none in range.
    /// </summary>
    public bool Shoot(ACTDamageObject.eTypeDamage type)
    {
        if (disableTargets)
        {
            return false;
        }
        if (!IsValid(_target))
        {
            SetTarget(FindTarget(null));
        }
        if (_target == null)
        {
            return false;
        }
        var item = _target.GetComponentInParent<IDamageItem>();
        for (int i = 0; i < countShoots && item != null; i++)
        {
            item.SetDamage(ShotDamage, type);
        }
        if (hitEffect != Pool.eTypePool.None)
        {
            Pool.Element(_target.position, hitEffect);
        }
        return true;
    }

    /// <summary>
    /// Switches to the nearest valid target other than the current one, if there is any.
    /// </summary>
    public void NextTarget()
    {
        var next = FindTarget(_target);
        if (next != null)
        {
            SetTarget(next);
        }
    }

    private Transform FindTarget(Transform except)
    {
        Transform best = null;
        bool bestPriority = false;
        float bestDistance = float.MaxValue;
        foreach (var t in targets)
        {
            if (t == except || !IsValid(t))
            {
                continue;
            }
            bool priority = highPriorityTag.Length > 0 && t.CompareTag(highPriorityTag);
            float distance = (t.position - transform.position).sqrMagnitude;
            if ((priority && !bestPriority) || (priority == bestPriority && distance < bestDistance))
            {
                best = t;
                bestPriority = priority;
                bestDistance = distance;
            }
        }
        return best;
    }

    private bool IsValid(Transform t)
    {
        if (t == null || !t.gameObject.activeInHierarchy || (t.position - transform.position).magnitude > range)
        {
            return false;
        }
        var actor = t.GetComponentInParent<CONDamageActor>();
        return actor == null || actor.Health > 0f;
    }

    private void SetTarget(Transform target)
    {
        if (_target == target)
        {
            return;
        }
        _target = target;
        if (changedTarget != null)
        {
            changedTarget(target);
        }
    }
}
