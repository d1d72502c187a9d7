using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy car. It keeps beside its first living target, followDistance ahead of it along the
/// track, in its own lane; a car turned against the track drives at the player, then turns round.
/// </summary>
public class CONEnemyVehicle : CONEnemyShootable, IControllsVehicle
{
    public CONVehicleController vehicle;
    public float followDistance = 3f;
    /// <summary>
    /// How far past its target a car driving against the track goes before it turns round.
    /// </summary>
    public float turnDistance = 10f;

    private float _lane;

    public List<IControllsVehicle> Vehicles { get; set; }
    public bool GoToPlayerDirection { get; set; }
    public float OffsetPlayerDirection { get; set; }

    public CONVehicleController Vehicle
    {
        get { return vehicle; }
    }

    public bool Enable
    {
        set { enabled = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        vehicle = GetComponent<CONVehicleController>();
    }

    public override void Spawn(int level)
    {
        base.Spawn(level);
        GoToPlayerDirection = false;
        vehicle.DirVectored = Vector3.forward;
        vehicle.targetZPosition = _lane = transform.position.z;
    }

    public override void Start()
    {
        base.Start();
        _lane = transform.position.z;
    }

    private void Update()
    {
        IControllsVehicle target = null;
        foreach (var t in targets)
        {
            var actor = t as CONDamageActor;
            if (t.Vehicle != null && t.Vehicle.gameObject.activeInHierarchy && (actor == null || actor.Health > 0f))
            {
                target = t;
                break;
            }
        }
        vehicle.targetZPosition = GoToPlayerDirection && target != null ? target.Vehicle.targetZPosition + OffsetPlayerDirection : _lane;
        if (vehicle.DirVectored.z < 0f && target != null && transform.position.x < target.Vehicle.transform.position.x - turnDistance)
        {
            // Passed its target: it turns round, its speed now against its new heading.
            vehicle.DirVectored = Vector3.forward;
            vehicle.Speed = -vehicle.Speed;
            vehicle.rigid.rotation *= Quaternion.Euler(0f, 180f, 0f);
        }
        if (target == null || vehicle.DirVectored.z < 0f)
        {
            vehicle.Accelerate(1f);
            vehicle.Break(false);
            return;
        }
        // Matches the target's speed, plus whatever closes the gap in about a second.
        float speed = target.Vehicle.Speed + target.Vehicle.transform.position.x + followDistance - transform.position.x;
        vehicle.Accelerate(speed / vehicle.EngineModule.MaxSpeed);
        vehicle.Break(speed < 0f);
    }
}
