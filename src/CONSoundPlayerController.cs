/*
 * Plays engine sounds for the player's vehicle from three AudioSources added in Awake: start, loop
 * and stop. Each sound is switched by enabling or disabling its source, and enabling a source with
 * playOnAwake starts playback. Every frame it reads the current acceleration, smooths the pitch,
 * and plays the stop sound when acceleration changes to -1.
 */
using Lorvizo.Audio;
using System.Collections;
using UnityEngine;

public class CONSoundPlayerController : MonoBehaviour
{
	/// <summary>
	/// SmoothDamp times in seconds: 1.2 while the pitch falls (acceleration ≤ 0), 0.7 while it
	/// rises.
	/// </summary>
	private const float SPEEDPITCHINGDOWN = 1.2f;

	private const float SPEEDPITCHINGUP = 0.7f;

	private const float PITCHPASSIVE = 0.5f;

	private const float PITCHBACK = 0.6f;

	private CONPlayerControlls _playerControlls;

	private int _prevAcceleration;

	private AudioSource _start;

	private AudioSource _loop;

	private AudioSource _break;

	private float pitchSound;

	private float _pitchVelocity;

	public static bool pause;

	private bool _paused;

	private void Awake()
	{
		_playerControlls = GetComponent<CONPlayerControlls>();
		Create();
	}

	public void SetStart()
	{
		pitchSound = 1f;
		StartCoroutine(StartGas());
	}

	private void Create()
	{
		AttachSound(Audio.Action.OnStartMotor, out _start, loop: false);
		AttachSound(Audio.Action.OnLoopMotor, out _loop, loop: true);
		AttachSound(Audio.Action.OnStopMotor, out _break, loop: false);
	}

	private void OnDisable()
	{
		if (Application.isPlaying)
		{
			AudioManager.AudioSourceAdded(_start, false);
			AudioManager.AudioSourceAdded(_loop, false);
			AudioManager.AudioSourceAdded(_break, false);
		}
	}

	/// <summary>
	/// Uses the action's first clip and volume. The source starts disabled, so it stays silent
	/// until a coroutine enables it.
	/// </summary>
	private void AttachSound(Audio.Action action, out AudioSource source, bool loop)
	{
		source = gameObject.AddComponent<AudioSource>();
		AudioAction audioAction = Audio.GetAction(action);
		source.clip = audioAction.clips[0].clip;
		source.volume = audioAction.clips[0].volume;
		source.loop = loop;
		source.enabled = false;
		source.playOnAwake = true;
		AudioManager.AudioSourceAdded(source, true);
	}

	private IEnumerator StartGas()
	{
		_start.enabled = true;
		_break.enabled = (_loop.enabled = false);
		yield return new WaitForSeconds(_start.clip.length);
		_start.enabled = false;
		_loop.enabled = true;
	}

	/// <summary>
	/// Only when the loop pitch is above 0.8, it plays the stop clip at the current pitch, then
	/// restarts the start-then-loop sequence.
	/// </summary>
	private IEnumerator BreakGas()
	{
		if (_loop.pitch > 0.8f)
		{
			_break.pitch = _loop.pitch;
			_start.enabled = (_loop.enabled = false);
			_break.enabled = true;
			yield return new WaitForSeconds(_break.clip.length);
			_break.enabled = false;
			StartCoroutine(StartGas());
		}
	}

	private void Update()
	{
		// Pitch and state are left unchanged while time is frozen.
		if (Time.timeScale != 0f)
		{
			int currentAcceleration = _playerControlls.CurrentAcceleration;
			CheckPitch(currentAcceleration);
			CheckState(currentAcceleration);
		}
	}

	private void CheckState(int acceleration)
	{
		if (_prevAcceleration != acceleration && acceleration == -1)
		{
			StartCoroutine(BreakGas());
		}
		// This rereads CurrentAcceleration instead of using the parameter.
		_prevAcceleration = _playerControlls.CurrentAcceleration;
	}

	private void CheckPitch(int acceleration)
	{
		float target = 1f;
		if (acceleration < 0)
		{
			target = PITCHBACK;
		}
		else if (acceleration == 0)
		{
			target = PITCHPASSIVE;
		}
		// Maps a time scale of 0 to 1 onto a factor of 0.1 to 1, applied to both the target and
		// the output. For example, at time scale 0.5 the factor is 0.55, so full throttle settles
		// near 0.55 × 0.55 ≈ 0.30.
		float timeScaleFactor = 0.1f + Time.timeScale * 0.9f;
		pitchSound = Mathf.SmoothDamp(pitchSound, target * timeScaleFactor, ref _pitchVelocity, (acceleration <= 0) ? SPEEDPITCHINGDOWN : SPEEDPITCHINGUP);
		float scaledPitch = pitchSound * timeScaleFactor;
		_loop.pitch = scaledPitch;
		_break.pitch = scaledPitch;
		_start.pitch = scaledPitch;
	}
}
