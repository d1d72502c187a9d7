using System;
using UnityEngine;

/// <summary>
/// Something with health: cars, the convoy, enemies. health is the maximum, Health what is left;
/// boosterHp is an extra layer that takes damage first.
/// </summary>
public class CONDamageActor : MonoBehaviour, IDamageItem
{
    public float health = 100f;
    public float boosterHp;
    public float startHpBoost;
    public bool immortal;

    public Action<CONDamageActor, float> onActorDamage;
    /// <summary>
    /// Raised when health reaches 0. With a handler the owner decides what follows (a revive
    /// offer); without one the actor dies at once.
    /// </summary>
    public Action onEndHp;
    public Action onActorDead;

    protected float _health;
    protected bool _dead;

    public float Health
    {
        get { return _health; }
    }

    public float MaxHealth
    {
        get { return health; }
    }

    public bool IsDead
    {
        get { return _dead; }
    }

    public virtual void Start()
    {
        _health = health;
    }

    /// <summary>
    /// A negative value heals, up to health. Damage is ignored while immortal, dead, or already at
    /// 0 waiting for a revive.
    /// </summary>
    public virtual void SetDamage(float damage, ACTDamageObject.eTypeDamage type = ACTDamageObject.eTypeDamage.None)
    {
        if (_dead)
        {
            return;
        }
        if (damage > 0f)
        {
            if (immortal || _health <= 0f)
            {
                return;
            }
            float absorbed = Mathf.Min(boosterHp, damage);
            boosterHp -= absorbed;
            _health = Mathf.Clamp(_health - (damage - absorbed), 0f, health);
            if (onActorDamage != null)
            {
                onActorDamage(this, damage);
            }
            if (_health <= 0f)
            {
                if (onEndHp != null)
                {
                    onEndHp();
                }
                else
                {
                    Dead(type);
                }
            }
        }
        else
        {
            _health = Mathf.Clamp(_health - damage, 0f, health);
        }
    }

    public virtual void Dead(ACTDamageObject.eTypeDamage type)
    {
        if (_dead)
        {
            return;
        }
        _dead = true;
        _health = 0f;
        if (onActorDead != null)
        {
            onActorDead();
        }
    }

    /// <summary>
    /// Back to full health and alive, for a pooled actor used again.
    /// </summary>
    protected void Revive()
    {
        _dead = false;
        _health = health;
    }
}
