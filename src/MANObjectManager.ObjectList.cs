using System;
using UnityEngine;

public partial class MANObjectManager
{
    public partial class ObjectList<T>
    {
        /// <summary>
        /// Watches every active T of the scenes with a sphere of the given radius around it, seen
        /// by the main camera; action gets each object's visibility now and on every change.
        /// </summary>
        public ObjectList(Action<bool, T> executeAction, int radius)
        {
            _executeAction = executeAction;
            objects = FindObjectsOfType<T>();
            var spheres = new BoundingSphere[objects.Length];
            for (var i = 0; i < objects.Length; i++)
            {
                spheres[i] = new BoundingSphere(objects[i].transform.position, radius);
            }
            _cullingGroup = new CullingGroup();
            _cullingGroup.targetCamera = Camera.main;
            _cullingGroup.SetBoundingSpheres(spheres);
            _cullingGroup.SetBoundingSphereCount(objects.Length);
            _cullingGroup.onStateChanged = StateChanged;
            SetDefaultStates();
        }
    }
}
