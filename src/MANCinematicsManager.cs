/*
 * Runs the intro cinematic on top of the base level flow. It sets MANLevelBuilder.taskId to -1,
 * fades the game music in, and uses the scene's car as an auto-accelerating player. It also pans
 * the camera onto the car and hides the normal HUD. The skip button, or the player's death
 * followed by a two-second music fade and the family-lost screen, leads to NextStep, which logs
 * the tutorial step and loads the garage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MANCinematicsManager : MANBaseManager
{
	public float cameraShift = 15;
	private float TimeUpMusic = 1.5f;

	void Awake ()
	{
		MANLevelBuilder.taskId = -1;
		Debug.Log("cinematic start");
		StartCoroutine (StartMusic());
	}

	/// <summary>
	/// The base setup runs with tutorial false before the HUD is disabled. From then on, revive is
	/// turned off and the skip button is bound to NextStep.
	/// </summary>
	protected override void SetManagers(bool tutorial = false)
	{
		base.SetManagers(false);
		LogicHUDController.Instance.DisableHud();
		
		_playerManager.playerControlls.onActorDead += OnDeadPlayer;
		_playerManager.SetUpStats(0, -1, 0, 0);
		MANInputBackManager.Instance.DestroyAll ();
	    _playerManager.disableRevive = true;
		LogicHUDController.Instance.SkipCinimatic(NextStep);
	}

	IEnumerator ShowSkipCinematic()
	{
		yield return new WaitForSeconds (2.5f);
		LogicHUDController.Instance.ActiveSkipCinematic = true;
	}

	/// <summary>
	/// After a 1.5 second wait, the music rises from 0 to the saved volume over TimeUpMusic seconds
	/// of unscaled time, so a slowed time scale does not stretch the fade.
	/// </summary>
	IEnumerator StartMusic()
	{
		yield return new WaitForSeconds(1.5f);
		Lorvizo.Audio.AudioManager.instance.musicVolume = 0;
        float currentTime = 0;
        MusicManager.SetGameMusic();
        while (currentTime < TimeUpMusic)
        {
            currentTime += Time.unscaledDeltaTime;
			Lorvizo.Audio.AudioManager.instance.musicVolume = Mathf.Lerp(0, ProgressCokies.progressGame.musicVolume, currentTime / TimeUpMusic);
            yield return new WaitForEndOfFrame();
        }
    }

	void OnDeadPlayer()
	{
		StartCoroutine (DeadTransition ());
	}

	/// <summary>
	/// DampingVolume runs alongside the two-second wait, so the music is silent by the time it
	/// stops. The saved volume is then restored so later music plays at normal level.
	/// </summary>
	IEnumerator DeadTransition()
	{
		StartCoroutine (DampingVolume ());
		yield return new WaitForSeconds (2f);
		LogicHUDController.Instance.ActiveSkipCinematic = false;
		MusicManager.StopAllMusic();
		Lorvizo.Audio.AudioManager.instance.musicVolume = ProgressCokies.progressGame.musicVolume;
		LogicHUDController.Instance.SetFamilyLost (NextStep);
	}

	private void NextStep()
	{
		GlobalGame.Instance.LogEvent("Tutorial", new Dictionary<string, object>() { { "step_name", "Cinematics" } });
		MANGameManager.LoadScene (MANGameManager.eScenes.GarageScene, true);
	}

	IEnumerator DampingVolume()
	{
		float time = 0;
		float startvalue = Lorvizo.Audio.AudioManager.instance.musicVolume;
		while (time < 2f)
		{
			yield return null;
			time += Time.unscaledDeltaTime;
			Lorvizo.Audio.AudioManager.instance.musicVolume = Mathf.Lerp (startvalue, 0, time / 2f);
		}
	}

	protected override void OnStart()
    {
		base.OnStart ();
		_started = true;
	}

	// The intro's car is placed in the scene (playerControlls), not made from the chosen car.
	public override void CreatePlayerCar()
	{
		_player = playerControlls.gameObject;
		SetCameraAndPlayer();
	}

	protected override void SetCameraAndPlayer()
	{
		playerControlls.autoAccelerating = true;
		StartCoroutine (CamerDrag ());
	}

	protected override void OnReviveRequest()
	{
		// Declines every revive request, so the player's death always ends the cinematic.
		_playerManager.ReviveDecide (false);
	}

    public override void GamePause()
    {
        base.GamePause();
    }

	/// <summary>
	/// The camera offset starts at -cameraShift and eases to 0 over 11 seconds of scaled time; with
	/// a shift of 15 it is -7.5 at 5.5 seconds. Afterward timeSmooth falls from 0.4 by deltaTime /
	/// 15 per frame and reaches 0 after about 6 seconds.
	/// </summary>
	IEnumerator CamerDrag()
	{
		_cameraControlls.timeSmooth = .4f;
		float begin = _cameraControlls.addDirection = -cameraShift;
		_cameraControlls.Target = _player.transform;
		_cameraControlls.SnapToPosition ();
		playerControlls.autoAccelerating = true;
		float maxTime = 11;
		float time = 0;
		Vector3 dist = _player.transform.position - _cameraControlls.transform.position;
		while (time < maxTime)
		{
			time += Time.deltaTime;
			_cameraControlls.addDirection = Mathf.Lerp (begin, 0, time / maxTime);
			yield return new WaitForEndOfFrame ();
		}

		LogicHUDController.Instance.ActiveSkipCinematic = true;

		while (_cameraControlls.timeSmooth > 0)
		{
			_cameraControlls.timeSmooth = Mathf.Clamp01 (_cameraControlls.timeSmooth - Time.deltaTime / 15f);
			yield return null;
		}
	}
}
