/*
 * Controls how a vehicle looks: which upgrade parts are shown for the damage, speed, armor and
 * fuel levels, which weapon is active, and which shader each mesh uses. Each upgrade track is an
 * array of SkinItem tiers. Setting a level clamps it, shows that tier's parts, and can then switch
 * those renderers between the normal and holographic shader. Holographic renderers are tracked in
 * hologramMeshes, or for the whole car by allMeshesSetHologram, so that Update can pulse their
 * _Glossiness every frame. Coroutines fade parts from the hologram colour and a scaled size back
 * to normal. Because the shader settings are read from ConfigLoader.SkinnerConfig in Awake, Awake
 * must run before any shader method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CONSkinnerController : MonoBehaviour
{
	/// <summary>
	/// Chooses which shader Update puts on the shared materials in edit mode. It is compared with
	/// prevShader, so each change is applied only once.
	/// </summary>
	public enum eTypeTestShaders
	{
		Garage,
		Game
	}

	/// <summary>
	/// One upgrade tier. Its changeSkin objects are shown only while this tier is the current
	/// level. Its addSkin objects stay shown for this level and every higher one.
	/// </summary>
	[Serializable]
	public struct SkinItem
	{
		public GameObject[] changeSkin;

		public GameObject[] addSkin;
	}

	/// <summary>
	/// SetWeapon toggles mainGo. ShowShooter toggles skinGo, and only for the selected weapon.
	/// </summary>
	[Serializable]
	public struct WeaponObject
	{
		public GameObject mainGo;

		public GameObject skinGo;
	}

	/// <summary>
	/// These inspector sliders also hold the current levels. Each Set*Upgrade writes its level
	/// after clamping it to the tier array, and SetGolographic* reads it to pick a tier.
	/// </summary>
	[Range(0f, 4f)]
	[Header("Stats(Editor only)")]
	public int dmg;

	[Range(0f, 4f)]
	public int speed;

	[Range(0f, 4f)]
	public int fuel;

	[Range(0f, 4f)]
	public int armor;

	[SerializeField]
	[Header("Skinners")]
	private SkinItem[] _damageUp;

	[SerializeField]
	private SkinItem[] _speedUp;

	[SerializeField]
	private SkinItem[] _healthUp;

	[SerializeField]
	private SkinItem[] _fuelUp;

	[SerializeField]
	private GameObject _wheelsParent;

	[SerializeField]
	private CONVehicleController _vehicle;

	[SerializeField]
	private ParticleSystem[] destroyParticleSystems;

	[SerializeField]
	private WeaponObject[] _weapons;

	[SerializeField]
	private MergeMeshes[] mergeMeshes;

	/// <summary>
	/// AnimationUp raises this after the upgrade fade and a further half second of unscaled time.
	/// </summary>
	public Action OnUpgradeComplete;

	/// <summary>
	/// While true, Update pulses _Glossiness on every renderer in allMeshes instead of only those
	/// in hologramMeshes.
	/// </summary>
	private bool allMeshesSetHologram;

	/// <summary>
	/// Renderers of single tiers that are currently holographic. HologramList adds and removes
	/// them, and whole-car shader changes clear the list.
	/// </summary>
	private List<MeshRenderer> hologramMeshes = new List<MeshRenderer>();

	/// <summary>
	/// Snapshot from the last GetComponentsInChildren call. RotateCar, SetAnimatedCar and Update
	/// iterate it, so it must be filled first, for example by SetAllCarHolographic.
	/// </summary>
	private MeshRenderer[] allMeshes;

	private SCRSkinnerSettings _skinSettings;

	public eTypeTestShaders testShaderType;

	private eTypeTestShaders prevShader;

	[SerializeField]
	private int weapon = -1;

	public bool Animating { get; private set; }

	private void Awake()
	{
		_skinSettings = ConfigLoader.SkinnerConfig;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Takes a fresh renderer snapshot and swaps shader and colour on each renderer not tagged
	/// NoGameShader. With set true, glossiness starts at 0.1 and Update then pulses it for the
	/// whole car.
	/// </summary>
	public void SetAllCarHolographic(bool set)
	{
		allMeshes = GetComponentsInChildren<MeshRenderer>();
		allMeshesSetHologram = set;
		hologramMeshes.Clear();
		for (int i = 0; i < allMeshes.Length; i++)
		{
			if (allMeshes[i].tag != "NoGameShader")
			{
				allMeshes[i].material.shader = ((!set) ? _skinSettings.normalShader : _skinSettings.golographicShader);
				allMeshes[i].material.color = ((!set) ? Color.white : _skinSettings.hologramColor);
				allMeshes[i].material.SetColor("_ShadowColor", _skinSettings.colorShadow);
				if (set)
				{
					allMeshes[i].material.SetFloat("_Glossiness", 0.1f);
				}
			}
		}
	}

	/// <summary>
	/// Assigning a shader can reset a material's render queue, so the queue is saved before the
	/// swap and restored after it. Merge runs only after every material has been switched.
	/// </summary>
	public void SetToGameShader()
	{
		allMeshes = GetComponentsInChildren<MeshRenderer>();
		allMeshesSetHologram = false;
		hologramMeshes.Clear();
		for (int i = 0; i < allMeshes.Length; i++)
		{
			if (allMeshes[i].tag != "NoGameShader")
			{
				int renderQueue = allMeshes[i].material.renderQueue;
				allMeshes[i].material.shader = _skinSettings.gameShader;
				allMeshes[i].material.renderQueue = renderQueue;
				allMeshes[i].material.color = Color.white;
			}
		}
		Merge();
	}

	/// <summary>
	/// Turns the whole car holographic, then RotateCar lifts and spins it while SetAnimatedCar
	/// restores the meshes one by one. complete is invoked at the end.
	/// </summary>
	public void SetAllCarNormalWithAnimation(Action complete)
	{
		SetAllCarHolographic(true);
		StartCoroutine(RotateCar(complete));
	}

	private IEnumerator RotateCar(Action complete)
	{
		Animating = true;
		// The body is kinematic during the scripted lift and spin so physics does not move it. It
		// is made non-kinematic again afterwards.
		Rigidbody rigid = GetComponent<Rigidbody>();
		rigid.isKinematic = true;
		// The spin lasts as long as restoring every mesh in turn, plus 10%. For example, 20
		// meshes, timeToNormal 0.5 and settingDelay 0.1 give 20 × 0.6 × 1.1 = 13.2 s.
		float maxTime = allMeshes.Length * (_skinSettings.timeToNormal + _skinSettings.settingDelay) * 1.1f;
		float time = 0f;
		float maxUp = 0.5f;
		Debug.Log("fdsfsdfsdfsdfs");
		Vector3 position = transform.position;
		// Lifts the car 0.4 units over 0.5 s.
		while (time < maxUp)
		{
			time += Time.deltaTime;
			transform.position = Vector3.Lerp(position, position + Vector3.up * 0.4f, time / maxUp);
			yield return new WaitForEndOfFrame();
		}
		// This starts only after the lift ends and runs at the same time as the spin.
		StartCoroutine(SetAnimatedCar());
		time = 0f;
		Vector3 startEuler = transform.eulerAngles;
		Debug.Log("Rotate");
		while (time < maxTime)
		{
			time += Time.deltaTime;
			// The animBehaviour curve remaps linear progress before lerping through one full turn
			// about Y.
			float t = _skinSettings.animBehaviour.Evaluate(time / maxTime);
			transform.eulerAngles = Vector3.Lerp(startEuler, startEuler + Vector3.up * 360f, t);
			yield return new WaitForEndOfFrame();
		}
		rigid.isKinematic = false;
		Animating = false;
		// complete is invoked 0.3 s after Animating becomes false.
		yield return new WaitForSeconds(0.3f);
		complete();
	}

	/// <summary>
	/// Clears the hologram flags so Update stops pulsing. Then it restores one mesh at a time:
	/// normal shader, colour fading from hologram to white, scale growing from startScale back to
	/// full over timeToNormal, followed by a settingDelay wait.
	/// </summary>
	private IEnumerator SetAnimatedCar()
	{
		allMeshesSetHologram = false;
		hologramMeshes.Clear();
		foreach (MeshRenderer mesh in allMeshes)
		{
			// Renderers tagged "NoGameShader" were left as they are by SetAllCarHolographic.
			if (mesh.tag == "NoGameShader")
			{
				continue;
			}
			mesh.material.shader = _skinSettings.normalShader;
			mesh.material.color = Color.white;
			// The scale is captured before shrinking and serves as the target, so the animation
			// works relative to each mesh's own scale.
			Vector3 curScale = mesh.transform.localScale;
			mesh.transform.localScale *= _skinSettings.startScale;
			float time = 0f;
			while (time < _skinSettings.timeToNormal)
			{
				time += Time.deltaTime;
				mesh.material.color = Color.Lerp(_skinSettings.hologramColor, Color.white, time / _skinSettings.timeToNormal);
				mesh.transform.localScale = Vector3.Lerp(curScale * _skinSettings.startScale, curScale, time / _skinSettings.timeToNormal);
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(_skinSettings.settingDelay);
		}
	}

	/// <summary>
	/// Applies the level for the named stat, then animates that tier's parts. "Armor" uses the
	/// _healthUp tiers. Any other key does nothing.
	/// </summary>
	public void AnimateUpgrade(string key, int index)
	{
		switch (key)
		{
		case "Armor":
			SetArmorUpgrade(index);
			StartCoroutine(AnimationUp(_healthUp[index].changeSkin, _healthUp[index].addSkin));
			break;
		case "Fuel":
			SetFuelUpgrade(index);
			StartCoroutine(AnimationUp(_fuelUp[index].changeSkin, _fuelUp[index].addSkin));
			break;
		case "Damage":
			SetDamageUpgrade(index);
			StartCoroutine(AnimationUp(_damageUp[index].changeSkin, _damageUp[index].addSkin));
			break;
		case "Speed":
			SetSpeedUpgrade(index);
			StartCoroutine(AnimationUp(_speedUp[index].changeSkin, _speedUp[index].addSkin));
			break;
		}
	}

	public void SetDestroySkinner(bool enable)
	{
		foreach (ParticleSystem particle in destroyParticleSystems)
		{
			particle.gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// Gathers the renderers of the tier's changed and added parts and records their scales. It
	/// fades colour and scale back over timeToNormal, then waits 0.5 s of unscaled time, so a zero
	/// time scale does not hold the wait.
	/// </summary>
	private IEnumerator AnimationUp(GameObject[] change, GameObject[] add)
	{
		List<MeshRenderer> meshes = new List<MeshRenderer>();
		int i;
		for (i = 0; i < change.Length; i++)
		{
			meshes.AddRange(change[i].GetComponentsInChildren<MeshRenderer>());
		}
		for (i = 0; i < add.Length; i++)
		{
			meshes.AddRange(add[i].GetComponentsInChildren<MeshRenderer>());
		}
		Vector3[] scales = new Vector3[meshes.Count];
		for (i = 0; i < scales.Length; i++)
		{
			scales[i] = meshes[i].transform.localScale;
		}
		float time = 0f;
		float maxTime = _skinSettings.timeToNormal;
		while (time < maxTime)
		{
			time += Time.deltaTime;
			for (int j = 0; j < meshes.Count; j++)
			{
				MeshRenderer mesh = meshes[j];
				mesh.material.color = Color.Lerp(_skinSettings.hologramColor, Color.white, time / _skinSettings.timeToNormal);
				mesh.transform.localScale = Vector3.Lerp(scales[j] * _skinSettings.startScale, scales[j], time / _skinSettings.timeToNormal);
			}
			yield return new WaitForEndOfFrame();
		}
		time = 0f;
		maxTime = 0.5f;
		while (time < maxTime)
		{
			time += Time.unscaledDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		if (OnUpgradeComplete != null)
		{
			OnUpgradeComplete();
		}
	}

	/// <summary>
	/// Clamps skin to the range -1 to the last index. For example, with 3 weapons, 7 becomes 2, and
	/// -1 hides every weapon. With an empty array nothing changes, including weapon.
	/// </summary>
	public void SetWeapon(int skin)
	{
		if (_weapons.Length != 0)
		{
			weapon = Mathf.Clamp(skin, -1, _weapons.Length - 1);
			for (int i = 0; i < _weapons.Length; i++)
			{
				_weapons[i].mainGo.SetActive(i == weapon);
			}
		}
	}

	/// <summary>
	/// Returns null while no weapon is selected.
	/// </summary>
	public GameObject ActiveWeapon => (weapon != -1) ? _weapons[weapon].mainGo : null;

	public bool ShowShooter
	{
		set
		{
			// Checks weapon against the array bounds and skinGo for null before toggling it.
			if (weapon != -1 && weapon < _weapons.Length && _weapons[weapon].skinGo != null)
			{
				_weapons[weapon].skinGo.SetActive(value);
			}
		}
	}

	/// <summary>
	/// In play mode only, switches the renderers of the current damage tier (dmg) between
	/// holographic and normal, and records them in hologramMeshes. The three methods below follow
	/// the same pattern for their own tiers; armor uses _healthUp.
	/// </summary>
	public void SetGolographicDamage(bool set)
	{
		if (!Application.isPlaying || _damageUp.Length == 0)
		{
			return;
		}
		MeshRenderer[] allRenderers = GetAllRenderers(_damageUp[dmg], dmg);
		for (int i = 0; i < allRenderers.Length; i++)
		{
			allRenderers[i].material.shader = ((!set) ? _skinSettings.normalShader : _skinSettings.golographicShader);
			allRenderers[i].material.color = ((!set) ? Color.white : _skinSettings.hologramColor);
			allRenderers[i].material.SetColor("_ShadowColor", _skinSettings.colorShadow);
			HologramList(set, allRenderers[i]);
		}
	}

	public void SetGolographicArmor(bool set)
	{
		if (!Application.isPlaying || _healthUp.Length == 0)
		{
			return;
		}
		MeshRenderer[] allRenderers = GetAllRenderers(_healthUp[armor], armor);
		for (int i = 0; i < allRenderers.Length; i++)
		{
			allRenderers[i].material.shader = ((!set) ? _skinSettings.normalShader : _skinSettings.golographicShader);
			allRenderers[i].material.color = ((!set) ? Color.white : _skinSettings.hologramColor);
			allRenderers[i].material.SetColor("_ShadowColor", _skinSettings.colorShadow);
			HologramList(set, allRenderers[i]);
		}
	}

	public void SetGolographicSpeed(bool set)
	{
		if (_speedUp.Length == 0 || !Application.isPlaying)
		{
			return;
		}
		MeshRenderer[] allRenderers = GetAllRenderers(_speedUp[speed], speed);
		for (int i = 0; i < allRenderers.Length; i++)
		{
			allRenderers[i].material.shader = ((!set) ? _skinSettings.normalShader : _skinSettings.golographicShader);
			allRenderers[i].material.color = ((!set) ? Color.white : _skinSettings.hologramColor);
			allRenderers[i].material.SetColor("_ShadowColor", _skinSettings.colorShadow);
			HologramList(set, allRenderers[i]);
		}
	}

	public void SetGolographicFuel(bool set)
	{
		if (!Application.isPlaying || _fuelUp.Length == 0)
		{
			return;
		}
		MeshRenderer[] allRenderers = GetAllRenderers(_fuelUp[fuel], fuel);
		for (int i = 0; i < allRenderers.Length; i++)
		{
			allRenderers[i].material.shader = ((!set) ? _skinSettings.normalShader : _skinSettings.golographicShader);
			allRenderers[i].material.color = ((!set) ? Color.white : _skinSettings.hologramColor);
			allRenderers[i].material.SetColor("_ShadowColor", _skinSettings.colorShadow);
			HologramList(set, allRenderers[i]);
		}
	}

	/// <summary>
	/// List.Add keeps duplicates, so a renderer set twice is added twice, and Remove takes out only
	/// one occurrence.
	/// </summary>
	private void HologramList(bool set, MeshRenderer mesh)
	{
		if (set)
		{
			hologramMeshes.Add(mesh);
		}
		else
		{
			hologramMeshes.Remove(mesh);
		}
	}

	/// <summary>
	/// No hologram is requested, but each Set* call still calls its SetGolographic* method with
	/// false, which sets the current tier to the normal shader.
	/// </summary>
	public void SetAllUpgrades(int dmg, int speed, int armor, int fuel)
	{
		SetDamageUpgrade(dmg);
		SetSpeedUpgrade(speed);
		SetArmorUpgrade(armor);
		SetFuelUpgrade(fuel);
	}

	/// <summary>
	/// For example, with 3 tiers and change 1: tier 0 shows only addSkin, tier 1 shows both, and
	/// tier 2 shows neither. If canChange is false, the shader update is skipped.
	/// </summary>
	public void SetDamageUpgrade(int change, bool hologram = false, bool canChange = true)
	{
		if (_damageUp.Length == 0)
		{
			return;
		}
		change = Mathf.Clamp(change, 0, _damageUp.Length - 1);
		dmg = change;
		for (int i = 0; i < _damageUp.Length; i++)
		{
			SetChangeSkin(_damageUp[i].changeSkin, i == change);
			SetChangeSkin(_damageUp[i].addSkin, i <= change);
		}
		if (canChange)
		{
			SetGolographicDamage(hologram);
		}
	}

	/// <summary>
	/// Hides the parent of the first changeSkin object in each damage tier.
	/// </summary>
	public void DisableRocket()
	{
		for (int i = 0; i < _damageUp.Length; i++)
		{
			_damageUp[i].changeSkin[0].transform.parent.gameObject.SetActive(false);
		}
	}

	public void SetArmorUpgrade(int change, bool hologram = false, bool canChange = true)
	{
		if (_healthUp.Length == 0)
		{
			return;
		}
		change = Mathf.Clamp(change, 0, _healthUp.Length - 1);
		armor = change;
		for (int i = 0; i < _healthUp.Length; i++)
		{
			SetChangeSkin(_healthUp[i].changeSkin, i == change);
			SetChangeSkin(_healthUp[i].addSkin, i <= change);
		}
		if (canChange)
		{
			SetGolographicArmor(hologram);
		}
	}

	public void SetSpeedUpgrade(int change, bool hologram = false, bool canChange = true)
	{
		if (_speedUp.Length == 0)
		{
			return;
		}
		change = Mathf.Clamp(change, 0, _speedUp.Length - 1);
		speed = change;
		for (int i = 0; i < _speedUp.Length; i++)
		{
			SetChangeSkin(_speedUp[i].changeSkin, i == change);
			SetChangeSkin(_speedUp[i].addSkin, i <= change);
		}
		// Rebinds the vehicle's graphWheels to the parent of each wheel renderer, in hierarchy
		// order. GetComponentsInChildren skips inactive objects by default, so only the wheels of
		// the shown tier are counted.
		MeshRenderer[] wheelRenderers = _wheelsParent.GetComponentsInChildren<MeshRenderer>();
		for (int j = 0; j < wheelRenderers.Length; j++)
		{
			_vehicle.graphWheels[j] = wheelRenderers[j].gameObject.transform.parent.gameObject;
		}
		if (canChange)
		{
			SetGolographicSpeed(hologram);
		}
	}

	public void SetFuelUpgrade(int change, bool hologram = false, bool canChange = true)
	{
		if (_fuelUp.Length == 0)
		{
			return;
		}
		change = Mathf.Clamp(change, 0, _fuelUp.Length - 1);
		fuel = change;
		for (int i = 0; i < _fuelUp.Length; i++)
		{
			SetChangeSkin(_fuelUp[i].changeSkin, i == change);
			SetChangeSkin(_fuelUp[i].addSkin, i <= change);
		}
		if (canChange)
		{
			SetGolographicFuel(hologram);
		}
	}

	/// <summary>
	/// Null entries are skipped.
	/// </summary>
	private void SetChangeSkin(GameObject[] objs, bool active)
	{
		for (int i = 0; i < objs.Length; i++)
		{
			if (objs[i] != null)
			{
				objs[i].SetActive(active);
			}
		}
	}

	private void Merge()
	{
		foreach (MergeMeshes merge in mergeMeshes)
		{
			merge.Merge();
		}
	}

	/// <summary>
	/// Collects renderers under addSkin first, then changeSkin, logging and skipping null entries.
	/// up appears only in the log text.
	/// </summary>
	private MeshRenderer[] GetAllRenderers(SkinItem skin, int up)
	{
		List<MeshRenderer> list = new List<MeshRenderer>();
		for (int i = 0; i < skin.addSkin.Length; i++)
		{
			if (skin.addSkin[i] == null)
			{
				Debug.LogError("Add Skin on " + up + " has no object");
				continue;
			}
			list.AddRange(skin.addSkin[i].GetComponentsInChildren<MeshRenderer>());
		}
		for (int j = 0; j < skin.changeSkin.Length; j++)
		{
			if (skin.changeSkin[j] == null)
			{
				Debug.LogError("Change Skin on " + up + "has no object");
				continue;
			}
			list.AddRange(skin.changeSkin[j].GetComponentsInChildren<MeshRenderer>());
		}
		return list.ToArray();
	}

	/// <summary>
	/// In edit mode, it rescans renderers, applies the test shader when the selection changes, and
	/// re-applies the serialized levels and weapon every frame so inspector edits show at once. In
	/// play mode it pulses glossiness.
	/// </summary>
	private void Update()
	{
		if (!Application.isPlaying)
		{
			allMeshes = GetComponentsInChildren<MeshRenderer>();
			if (testShaderType == eTypeTestShaders.Garage && testShaderType != prevShader)
			{
				for (int i = 0; i < allMeshes.Length; i++)
				{
					if (allMeshes[i].tag != "NoGameShader")
					{
						// Editing sharedMaterial changes the material asset itself, and so every
						// object that uses it.
						allMeshes[i].sharedMaterial.shader = _skinSettings.normalShader;
						allMeshes[i].sharedMaterial.color = Color.white;
						allMeshes[i].sharedMaterial.SetFloat("_Glossiness", 0.1f);
					}
				}
			}
			else if (testShaderType == eTypeTestShaders.Game && testShaderType != prevShader)
			{
				for (int j = 0; j < allMeshes.Length; j++)
				{
					if (allMeshes[j].tag != "NoGameShader")
					{
						allMeshes[j].sharedMaterial.shader = _skinSettings.gameShader;
						allMeshes[j].sharedMaterial.color = Color.white;
					}
				}
			}
		}
		prevShader = testShaderType;
		if (!Application.isPlaying)
		{
			SetArmorUpgrade(armor);
			SetSpeedUpgrade(speed);
			SetDamageUpgrade(dmg);
			SetFuelUpgrade(fuel);
			SetWeapon(weapon);
		}
		else if (allMeshesSetHologram)
		{
			for (int k = 0; k < allMeshes.Length; k++)
			{
				// Because |sin| runs from 0 to 1, glossiness swings between minFernelAll and
				// maxFernelAll. For example, min 0.1 and max 0.5 give 0.1 + 0.4 × |sin|.
				allMeshes[k].material.SetFloat("_Glossiness", _skinSettings.minFernelAll + Mathf.Abs(Mathf.Sin(Time.time * _skinSettings.timeAll)) * (_skinSettings.maxFernelAll - _skinSettings.minFernelAll));
			}
		}
		else
		{
			for (int l = 0; l < hologramMeshes.Count; l++)
			{
				hologramMeshes[l].material.SetFloat("_Glossiness", _skinSettings.minFernel + Mathf.Abs(Mathf.Sin(Time.time * _skinSettings.time)) * (_skinSettings.maxFernel - _skinSettings.minFernel));
			}
		}
	}
}
