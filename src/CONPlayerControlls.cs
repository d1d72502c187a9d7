using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player car (also the rescued companion): fuel, rockets, turrets and the ram. Acceleration is
/// the driver's input for this frame: 1 gas, -1 brake, 0 none.
/// </summary>
[RequireComponent(typeof(CONVehicleController))]
public class CONPlayerControlls : CONDamageActor, IControllsVehicle
{
    public float benzineCapacity = 100f;
    [HideInInspector]
    public float startCapacity;
    public float boosterFuel;
    public float startFuelBoost;
    /// <summary>
    /// Fuel burnt per second at full throttle.
    /// </summary>
    public float fuelPerSecond = 1f;
    public bool infiniteFuel;
    public bool autoAccelerating;
    public float Damage = 1f;
    public float RamPower = 10f;
    [SerializeField]
    private int rockets = 3;

    public Action PlayerStarted;
    public Action OnFuelEnd;
    public Action<Vector3, float> Impulsed;
    public Action<bool> onRocketLaunch;
    public Action<int> onRamShot;

    public CONSkinnerController skinner;

    private bool _started;
    private bool _fuelEnded;

    public int Acceleration { get; set; }
    public int CurrentAcceleration { get; private set; }
    public CONVehicleController Vehicle { get; private set; }
    public ACTWeapon[] Weapons { get; private set; }
    public ACTWeapon RocketLauncher { get; private set; }
    public List<IControllsVehicle> Vehicles { get; set; }
    public bool GoToPlayerDirection { get; set; }
    public float OffsetPlayerDirection { get; set; }

    public int Rockets
    {
        get { return rockets; }
        set { rockets = Mathf.Max(0, value); }
    }

    public float MaxSpeed
    {
        get { return Vehicle.EngineModule.MaxSpeed; }
        set { Vehicle.EngineModule.MaxSpeed = value; }
    }

    /// <summary>
    /// The lane the car keeps to.
    /// </summary>
    public float Direction
    {
        get { return Vehicle.targetZPosition; }
    }

    /// <summary>
    /// Garage previews switch the car's driving off.
    /// </summary>
    public bool Enable
    {
        set
        {
            enabled = value;
            GetComponent<CONVehicleController>().enabled = value;
        }
    }

    private void Awake()
    {
        Vehicle = GetComponent<CONVehicleController>();
        if (skinner == null)
        {
            skinner = GetComponent<CONSkinnerController>();
        }
        var all = GetComponentsInChildren<ACTWeapon>(true);
        var turrets = new List<ACTWeapon>();
        foreach (var weapon in all)
        {
            if (weapon.isRocketLauncher)
            {
                RocketLauncher = weapon;
            }
            else
            {
                turrets.Add(weapon);
            }
        }
        Weapons = turrets.ToArray();
    }

    public override void Start()
    {
        base.Start();
        startCapacity = benzineCapacity;
    }

    /// <summary>
    /// The task giver's weapon skin; -1 hides them all.
    /// </summary>
    public void ChangeWeapon(int index)
    {
        if (skinner != null)
        {
            skinner.SetWeapon(index);
        }
    }

    /// <summary>
    /// True when the collider belongs to the car the race drives as the player.
    /// </summary>
    public static bool IsRacePlayer(Collider other)
    {
        var car = other.GetComponentInParent<CONPlayerControlls>();
        return car != null && MANBaseManager.Instance != null && car == MANBaseManager.Instance.playerControlls;
    }

    public int GetPercentFuel()
    {
        return startCapacity > 0f ? (int)(benzineCapacity / startCapacity * 100f) : 0;
    }

    public int GetPercentHp()
    {
        return health > 0f ? (int)(Health / health * 100f) : 0;
    }

    private void Update()
    {
        int acceleration = autoAccelerating ? 1 : Acceleration;
        if (_dead || Health <= 0f || (_fuelEnded && !autoAccelerating))
        {
            acceleration = 0;
        }
        CurrentAcceleration = acceleration;
        Vehicle.Accelerate(acceleration > 0 ? 1f : 0f);
        Vehicle.Break(acceleration < 0);

        if (acceleration > 0 && !autoAccelerating)
        {
            if (!_started)
            {
                _started = true;
                if (PlayerStarted != null)
                {
                    PlayerStarted();
                }
            }
            BurnFuel(fuelPerSecond * Time.deltaTime);
        }
        benzineCapacity = Mathf.Min(benzineCapacity, startCapacity);
    }

    /// <summary>
    /// Booster fuel goes first. The tank running dry is reported once.
    /// </summary>
    private void BurnFuel(float value)
    {
        if (infiniteFuel || _fuelEnded)
        {
            return;
        }
        float fromBooster = Mathf.Min(boosterFuel, value);
        boosterFuel -= fromBooster;
        benzineCapacity = Mathf.Max(0f, benzineCapacity - (value - fromBooster));
        if (benzineCapacity <= 0f && boosterFuel <= 0f)
        {
            _fuelEnded = true;
            if (OnFuelEnd != null)
            {
                OnFuelEnd();
            }
        }
    }

    /// <summary>
    /// The turret button: each turret turns to its next target and fires if reloaded.
    /// </summary>
    public void FireTurret()
    {
        foreach (var weapon in Weapons)
        {
            weapon.NextTarget();
            weapon.TryShoot();
        }
    }

    /// <summary>
    /// Reports false when there is no rocket left, and does nothing without a target in range.
    /// </summary>
    public void LaunchRocket()
    {
        if (Rockets <= 0 || RocketLauncher == null)
        {
            if (onRocketLaunch != null)
            {
                onRocketLaunch(false);
            }
            return;
        }
        if (RocketLauncher.Shoot(ACTDamageObject.eTypeDamage.Rocket))
        {
            Rockets--;
            if (onRocketLaunch != null)
            {
                onRocketLaunch(true);
            }
        }
    }

    /// <summary>
    /// Ramming hurts an enemy by RamPower and shakes the camera.
    /// </summary>
    private void OnCollisionEnter(Collision col)
    {
        var enemy = col.collider.GetComponentInParent<CONEnemyControllerBase>();
        if (enemy == null || enemy.IsDead || _dead)
        {
            return;
        }
        enemy.SetDamage(RamPower, ACTDamageObject.eTypeDamage.Ram);
        if (onRamShot != null)
        {
            onRamShot(col.gameObject.layer);
        }
        if (Impulsed != null)
        {
            Impulsed(enemy.transform.position - transform.position, RamPower);
        }
    }

    public override void SetDamage(float damage, ACTDamageObject.eTypeDamage type = ACTDamageObject.eTypeDamage.None)
    {
        base.SetDamage(damage, type);
        if (skinner != null && Health <= 0f)
        {
            skinner.SetDestroySkinner(true);
        }
    }
}
