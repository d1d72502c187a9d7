/*
 * Pauses or resumes rigidbodies, particle systems and animators by camera visibility, using one
 * CullingGroup per component type. Init builds a list for each type with a callback that gets a
 * visibility flag and the component. Instance finds the scene's manager or adds one to the main
 * camera.
 */
using System;
using UnityEngine;

public partial class MANObjectManager : MonoBehaviour
{
    private static MANObjectManager _instance;
    private bool inited;
    public Transform objActivator;
    private ObjectList<Rigidbody> rigidbodies;
    private ObjectList<ParticleSystem> particleSystems;
    private ObjectList<MeshRenderer> meshes;
    private ObjectList<Animator> animators;

    /// <summary>
    /// Searches the scene first and only adds a component if none is found, so Camera.main must
    /// exist at that point.
    /// </summary>
    public static MANObjectManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MANObjectManager>();
            }

            if (_instance == null)
            {
                _instance = Camera.main.gameObject.AddComponent<MANObjectManager>();
            }

            return _instance;
        }
    }

    public void Init()
    {
        // Hidden bodies are put to sleep and visible ones woken, so off-screen physics stops
        // simulating.
        rigidbodies = new ObjectList<Rigidbody>((visible, obj) =>
        {
            if (!visible)
            {
                obj.Sleep();
            }
            else
            {
                obj.WakeUp();
            }
        }
            , 5);
        particleSystems = new ObjectList<ParticleSystem>((visible, obj) =>
        {
            if (visible)
            {
                obj.Play();
            }
            else
            {
                obj.Pause();
            }
        }
        , 5);
        animators = new ObjectList<Animator>((visible, obj) => { obj.enabled = visible; }, 5);
        inited = true;
    }
    /// <summary>
    /// Clearing the static reference makes the next Instance call search again instead of returning
    /// a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        _instance = null;
        rigidbodies.Dispose();
        particleSystems.Dispose();
        animators.Dispose();
    }

    public partial class ObjectList<T> where T : Component
    {
        private CullingGroup _cullingGroup;
        private Action<bool, T> _executeAction;
        private T[] objects;

        /// <summary>
        /// Applies each object's current visibility through the callback, so objects start in the
        /// right state before any change event arrives.
        /// </summary>
        private void SetDefaultStates()
        {
            for (var i = 0; i < objects.Length; i++)
            {
                _executeAction(_cullingGroup.IsVisible(i), objects[i]);
            }
        }

        /// <summary>
        /// The event index selects the object, so objects[i] must match bounding sphere i of the
        /// culling group.
        /// </summary>
        private void StateChanged(CullingGroupEvent ev)
        {
            _executeAction(ev.isVisible, objects[ev.index]);
        }

        public void Dispose()
        {
            _cullingGroup.Dispose();
        }
    }
}
