/*
 * Drives a support vehicle next to the player. It keeps its spawn lane on z, or follows the
 * player's lane plus an offset. It accelerates unless it is more than 7 units ahead on x, and
 * destroys itself after staying stuck upside down. Its death reports a mission failure.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CONVehicleController))]
public class CONSupportController : CONDamageActor, IControllsVehicle
{
	public CONPlayerControlls playerControlls;

	public CONVehicleController vehicle;

	private float _defaultDirection;

	public ACTWeapon[] weapons;

	public CONPlayerControlls player;

	public bool starting;

	public float dist;

	public float instantDeath;

	[SerializeField]
	private float _coofSpeedCar = 1f;

	public List<IControllsVehicle> Vehicles { get; set; }

	public float Direction
	{
		get
		{
			return vehicle.targetZPosition;
		}
		set
		{
			vehicle.targetZPosition = value;
		}
	}

	public float MaxSpeed
	{
		get
		{
			return Vehicle.EngineModule.MaxSpeed;
		}
		set
		{
			Vehicle.EngineModule.MaxSpeed = value;
		}
	}

	public bool GoToPlayerDirection { get; set; }

	public float OffsetPlayerDirection { get; set; }

	public CONVehicleController Vehicle => vehicle;

	public bool Enable
	{
		set
		{
			enabled = value;
		}
	}

	public override void Start()
	{
		base.Start();
		if (vehicle == null)
		{
			vehicle = GetComponent<CONVehicleController>();
			Debug.LogError(name + ": Vehicle is not assigned");
		}
		// The default lane is the z position at spawn.
		_defaultDirection = transform.position.z;
		Direction = _defaultDirection;
		// Top speed is the player's top speed scaled by _coofSpeedCar, so player must be assigned.
		MaxSpeed = player.MaxSpeed * _coofSpeedCar;
	}

	private void Update()
	{
		if (GoToPlayerDirection)
		{
			Direction = OffsetPlayerDirection + player.Direction;
		}
		else
		{
			Direction = _defaultDirection;
		}
		vehicle.Break(false);
		// Coasts while more than 7 units ahead of the player on x.
		vehicle.Accelerate((transform.position.x - player.transform.position.x > 7f) ? 0 : 1);
		if (instantDeath > 1f)
		{
			SetDamage(Health, ACTDamageObject.eTypeDamage.None);
		}
	}

	/// <summary>
	/// instantDeath grows only while the vehicle is nearly still (speed under 0.2, spin under 5)
	/// and upside down, and any other contact frame resets it. Once it passes 1 s, Update deals
	/// damage equal to Health.
	/// </summary>
	private void OnCollisionStay(Collision col)
	{
		Vector3 velocity = Vehicle.rigid.velocity;
		if (velocity.magnitude < 0.2f)
		{
			Vector3 angularVelocity = Vehicle.rigid.angularVelocity;
			if (angularVelocity.magnitude < 5f)
			{
				if (transform.up.y < 0f)
				{
					instantDeath += Time.deltaTime;
					return;
				}
			}
		}
		instantDeath = 0f;
	}

	public override void Dead(ACTDamageObject.eTypeDamage type)
	{
		base.Dead(type);
		MANBaseManager.Instance.OnPlayerFail(MANTaskManager.eTypeOver.Support);
	}
}
