/*
 * Singleton that creates shadow receiver objects for projectors, each tied to one shared mesh tree
 * and root transform. Awake sets the instance and OnDestroy clears it.
 */
using FastShadowReceiver;
using UnityEngine;


public class MANShadowProjectionManager : MonoBehaviour
{
    static MANShadowProjectionManager _instance;
    public static MANShadowProjectionManager Instance { get { return _instance; } }

	[SerializeField]
    public MeshTree meshTree;
    [SerializeField]
    public Transform root;
	[SerializeField]
	private Material inviseMaterial;

	/// <summary>
	/// Each call creates a new GameObject on the "Water" layer, with its own copy of the material.
	/// The projector is set to ignore every layer outside the mask built from Water, Obs and
	/// Nothing.
	/// </summary>
	public MeshShadowReceiver CreateProjectionReceiver(Projector projector)
	{
		GameObject go = new GameObject("__ShadowReceiver");
		MeshShadowReceiver msr = go.AddComponent<MeshShadowReceiver>();
		msr.unityProjector = projector;
		msr.meshTree = meshTree;
		msr.meshTransform = root;
		msr.updateOnlyWhenProjectorMoved = true;
		msr.multiThreadEnabled = true;
		msr.cullBackFace = true;
		msr.predictEnabled = true;
		msr.gameObject.layer = LayerMask.NameToLayer("Water");
		int mask = LayerMask.GetMask(new string[] { "Water", "Obs", "Nothing" });
        projector.ignoreLayers = ~mask;
		go.GetComponent<MeshRenderer>().sharedMaterial = new Material(inviseMaterial);
        go.layer = LayerMask.NameToLayer("Water");
		return msr;
	}

    void Awake()
    {
		_instance = this;
	}

	void OnDestroy()
	{
	    _instance = null;
	}
}
