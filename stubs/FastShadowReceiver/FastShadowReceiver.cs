// Stand-in for the Fast Shadow Receiver asset: holds the receiver's settings; no shadow mesh is built.
using UnityEngine;

namespace FastShadowReceiver
{
    public class MeshTree : ScriptableObject
    {
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class MeshShadowReceiver : MonoBehaviour
    {
        public Projector unityProjector;
        public MeshTree meshTree;
        public Transform meshTransform;
        public bool updateOnlyWhenProjectorMoved;
        public bool multiThreadEnabled;
        public bool cullBackFace;
        public bool predictEnabled;
    }
}
