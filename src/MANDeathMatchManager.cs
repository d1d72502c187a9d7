/*
 * Runs a timed death-match wave. Init arms it with scheduled cars, a duration and an optional
 * animator trigger. Each Update, called by its owner, advances the clock and spawns cars whose
 * time has come. When the clock passes the duration, it disarms, fires the trigger and raises
 * OnDeathMatchEnd.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DeathZoneCars
{
	public int typeCar;
	public float onTime;
	public Vector3 coords;
	public int difficulty;
}

/// <summary>
/// Manager for death zone
/// </summary>
public class MANDeathMatchManager
{
	public System.Action OnDeathMatchEnd;
	private float _time;
	private float _needTime;
	private List<DeathZoneCars> _cars;
	private bool _activated;
	private Animator _anim;
	private string _needKey;
	private Transform _player;


	public MANDeathMatchManager(Transform player)
	{
		_player = player;
	}

	/// <summary>
	/// The caller's list is stored as is, and Update removes each entry it spawns from it.
	/// </summary>
	public void Init(List<DeathZoneCars> cars, float time, Animator anim, string needKey)
	{
		_activated = true;
		_time = 0;
		_needTime = time;
		_cars = cars;
		_anim = anim;
		_needKey = needKey;
	}

	public void Update()
	{
		if (!_activated)
		{
			return;
		}
		_time += Time.deltaTime;

		for (int i = 0; i < _cars.Count; i++)
		{
			// A car spawns once, on the first update where its onTime is strictly below the
			// elapsed time. RemoveAt(i--) keeps the loop on the next entry.
			if (_cars[i].onTime < _time)
			{
				var enemy = MANSpawnerManager.SpawnEnemyVehicle (_cars [i].typeCar, _cars [i].difficulty, _cars [i].coords, 0, false);

				// Cars spawned to the right of the player are turned 180 degrees about y and
				// driven backward, toward the player.
				if (_player.transform.position.x < enemy.transform.position.x)
				{
					(enemy as CONEnemyVehicle).Vehicle.DirVectored = Vector3.back;
					(enemy as CONEnemyVehicle).Vehicle.rigid.rotation *= Quaternion.Euler (0, 180, 0);
				}
				_cars.RemoveAt(i--);
			}
		}

		if (_time > _needTime)
		{
			_activated = false;
			if (_anim != null)
			{
				_anim.SetTrigger (_needKey);
			}
			if (OnDeathMatchEnd != null)
			{
				OnDeathMatchEnd ();
			}
		}
	}

	public bool Activated
	{
		get
		{
			return _activated;
		}
	}

	public float TimeElapsed
	{
		get
		{
			return _time;
		}
	}

	public float NeedTime
	{
		get
		{
			return _needTime;
		}
	}
}
