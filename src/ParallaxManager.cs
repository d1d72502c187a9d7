/*
 * Builds a camera-aligned parallax backdrop and scrolls its layers each frame. The static Init
 * stores the camera and a far distance, then instantiates the prefab under a new parent placed at
 * the camera's position and rotation. The instance Init, run from Awake, pushes the layer near the
 * far plane and scales it to the view height. Each layer is a chain of linked copies: LateUpdate
 * measures camera movement, shifts every active copy by it, adds copies at exposed edges and
 * deactivates copies that have left the view, keeping them for reuse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ParallaxManager : MonoBehaviour {

    /// <summary>
    /// One layer: its source decor, its movement settings, every copy made of it, and the shared
    /// bounds used for spacing and visibility.
    /// </summary>
    [Serializable]
    public class ParallaxItem
    {
        public GameObject decor;
        public Vector2 dragCoof;
        public float speedFixedRun = 1;
        public float OffsetX;
        public float minY;
        public float maxY;
        public bool runFixedObject;
        [HideInInspector]
        public List<ParallaxPart> decors = new List<ParallaxPart>();
        [HideInInspector]
        public float beginY;
        [HideInInspector]
        public float currentDragByY;

        /// <summary>
        /// Union of the child sprite bounds, measured relative to the decor's position, so adding a
        /// copy's world x gives that copy's extent; SetEdges widens max.x by OffsetX afterwards.
        /// </summary>
        [HideInInspector]
        public Bounds bounds;
        public float FullWidth
        {
            get
            {
                return bounds.size.x;
            }
        }
        /// <summary>
        /// True once the copy's right edge, less a 5-unit margin, is left of the view's right
        /// border, meaning the edge has come into view. Example: height 10 and aspect 1.6 give a
        /// width of 16, so with the camera at x 0 the border is 8; bounds.max.x 10 at position 0
        /// gives 5 &lt; 8, which is true.
        /// </summary>
        public bool OuOfRight(Camera follower, GameObject deco, float height)
        {
            float frastumWidth = height * follower.aspect;
            return bounds.max.x + deco.transform.position.x - 5 < (follower.transform.position.x + frastumWidth / 2);
        }
        /// <summary>
        /// Mirror of OuOfRight: true once the left edge plus 5 is right of the view's left border.
        /// </summary>
        public bool OuOfLeft(Camera follower, GameObject deco, float height)
        {
            float frastumWidth = height * follower.aspect;
            return bounds.min.x + deco.transform.position.x + 5 > (follower.transform.position.x - frastumWidth / 2);
        }
        private Vector2 _position;
        public void MaxMinY(float beginScale)
        {
            beginY = decor.transform.localPosition.y - beginScale;
        }
        /// <summary>
        /// Adds vel*(coof-1) to the layer's accumulated drag, clamps it to [minY, maxY] and offsets
        /// it by beginY and the camera height. Example: vel 0.5 and coof 0.2 give -0.4; starting
        /// from 0 that stays inside [-1, 1], and with beginY 3 and camY 10 the result is 12.6. The
        /// accumulator belongs to the layer, so it advances once for every active copy that calls
        /// this in a frame.
        /// </summary>
        public float ClampedY(float pos,float vel,float coof,float camY)
        {
            float speed = vel * coof - vel;
            currentDragByY = Mathf.Clamp(currentDragByY + speed, minY, maxY);

            float Y = beginY + currentDragByY+camY;

            return Y;
        }

        /// <summary>
        /// Returns the first pooled copy, or null when every copy is in use.
        /// </summary>
        public ParallaxPart DeactivatedPart
        {
            get
            {
                foreach (ParallaxPart pp in decors)
                {
                    if (!pp.active)
                    {
                        return pp;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// True while any part of the copy's horizontal extent overlaps the view width at the given
        /// height.
        /// </summary>
        public bool OnVisible(Camera follower, GameObject deco, float height)
        {
            float frastumWidth = height * follower.aspect;
            return bounds.max.x + deco.transform.position.x > (follower.transform.position.x - frastumWidth / 2)
                && bounds.min.x + deco.transform.position.x < (follower.transform.position.x + frastumWidth / 2);
        }
    }

    /// <summary>
    /// Node of a layer's chain: Prev and Next link adjacent copies, and a null side is an open end
    /// that may need a new copy.
    /// </summary>
    public class ParallaxPart
    {
        public GameObject Decor;
        public ParallaxPart Next;
        public ParallaxPart Prev;
        public bool active;
    }

    private static Camera MainCam;
    private static float farCam;

    public List<ParallaxItem> Decors = new List<ParallaxItem>();
    private Vector3 beginScale = Vector3.zero;


    #region Init
    /// <summary>
    /// MainCam and farCam are set before Instantiate because a ParallaxManager on the prefab runs
    /// Awake, and so Init, during that call. farCam sits 5 units inside the far clip plane.
    /// </summary>
    public static GameObject Init(Camera cam, GameObject deco)
    {
        MainCam = cam;
        GameObject parallaxParent = new GameObject("Parallax");
        farCam = MainCam.farClipPlane - 5;
        GameObject decorGameobject = Instantiate(deco, parallaxParent.transform);
        parallaxParent.transform.localRotation = MainCam.transform.rotation;
        parallaxParent.transform.position = MainCam.transform.position;
        return decorGameobject;
    }

    /// <summary>
    /// Prefers the parallax prefab configured for the current task and falls back to loading the
    /// resource at path.
    /// </summary>
    public static GameObject Init(Camera cam, string path)
    {
        GameObject deco = null;
        if (ConfigLoader.TaskRelations.Task(MANBaseManager.taskId) !=null && ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).parallax != null)
        {
            deco = ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).parallax;
        }
        else
        {
            Debug.Log("Loading parallax on path " + path);
            deco = Resources.Load(path) as GameObject;
        }
        return Init(cam, deco);
    }

    public void Init()
    {
        if (MainCam == null)
        {
            Debug.LogError("There is no cam. Snapping to Main");
            MainCam = Camera.main;
        }

        // Moves the layer farCam along the parent's forward axis, which matches the camera's
        // because the parent copies its rotation.
        transform.localPosition = Vector3.forward * farCam;

        MainCam.orthographicSize *= beginScale.x;
        // Height of the view frustum at that distance; scaling by a tenth of it makes a
        // 10-unit-high layer fill the view. Example: a 60° field of view and farCam 1000 give
        // about 1154.7, so the scale is about 115.5.
        frustumHeight = 2.0f * farCam * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
        float scale = frustumHeight / 10;
        transform.localScale = Vector3.one * scale;

        // Reference scale that Drag divides camera movement by.
        beginScale = transform.lossyScale;
        SetEdges();

        // Seeds the previous point so the first LateUpdate measures zero movement instead of the
        // whole camera offset.
        CamPrevPoint = MainCam.transform.position;
    }


    

    public void SetEdges()
    {
        foreach (ParallaxItem pi in Decors)
        {
            // The scene decor itself becomes the first active copy of its layer.
            ParallaxPart part = SetNewItem(pi, pi.decor);
            part.active = true;

            SpriteRenderer[] r = pi.decor.GetComponentsInChildren<SpriteRenderer>();
            // A new Bounds starts at the origin with zero size, so the union always contains the
            // decor's own position.
            pi.bounds = new Bounds();
            foreach (SpriteRenderer rd in r)
            {
                Bounds bb = rd.bounds;
                bb.center -= pi.decor.transform.position;
                pi.bounds.Encapsulate(bb);
            }
            // A transform's own position in its local space is zero, so beginY ends up as the
            // decor's local y.
            pi.MaxMinY(MainCam.transform.InverseTransformPoint(MainCam.transform.position).y);
            // One inactive spare is pooled up front, so the first spawned neighbour reuses it
            // instead of instantiating.
            AddCopy(pi);

            // Widening max.x by OffsetX enlarges FullWidth, leaving that gap between neighbouring
            // copies, and shifts the right-edge and visibility tests by the same amount.
            pi.bounds.max += Vector3.right * pi.OffsetX;
        }
    }

    /// <summary>
    /// Unlinks both neighbours so each becomes an open end that CheckBounds can extend again; the
    /// part stays in the list for reuse.
    /// </summary>
    public void RemovePart(ParallaxPart part)
    {
        part.active = false;
        part.Decor.SetActive(false);

        if (part.Next != null)
        {
            part.Next.Prev = null;
            part.Next = null;
        }
        if (part.Prev != null)
        {
            part.Prev.Next = null;
            part.Prev = null;
        }
    }

    #endregion Init

    #region Life Cycle
    /// <summary>
    /// Without a decor, clones the layer's source under the same parent. The part is added
    /// inactive, and callers activate it.
    /// </summary>
    public ParallaxPart SetNewItem(ParallaxItem item, GameObject decor = null)
    {
        ParallaxPart pp = new ParallaxPart();
        pp.Decor = (decor != null) ? decor : Instantiate(item.decor, item.decor.transform.parent);
        pp.active = false;
        item.decors.Add(pp);
        return pp;
    }

    public void AddCopy(ParallaxItem item)
    {
        GameObject decorCopy = Instantiate(item.decor,transform);
        decorCopy.SetActive(false);
        SetNewItem(item, decorCopy);
    }

    /// <summary>
    /// Velocity is measured first so Drag applies this frame's camera movement, and bounds are
    /// checked only after the copies have moved.
    /// </summary>
    void LateUpdate()
    {
        UpdateCam();
        Drag();
        CheckBounds();
    }
    float frustumHeight;

    void UpdateCam()
    {
        // Only z follows the camera; x and y motion reaches the layers through CamVelocity in
        // Drag.
        transform.parent.position = new Vector3(transform.parent.position.x, transform.parent.position.y, MainCam.transform.position.z);

        CamVelocity.x = MainCam.transform.position.x - CamPrevPoint.x;
        CamVelocity.y = MainCam.transform.position.y - CamPrevPoint.y;
        CamPrevPoint = MainCam.transform.position;
    }

    Vector2 CamVelocity = new Vector2();
    Vector2 CamPrevPoint = new Vector2();
    Vector3 offsetCam = Vector3.zero;
    private void Drag()
    {
        foreach (ParallaxItem item in Decors)
        {
            for (int i = 0; i < item.decors.Count; i++)
            {
                ParallaxPart pp = item.decors[i];
                if (!pp.active) continue;
                Vector3 pos = pp.Decor.transform.localPosition;
                Vector3 lPos = pos;
                Vector3 bl = pp.Decor.transform.position;
                // Converts the camera's x movement, weighted by dragCoof.x, into local units;
                // runFixedObject layers also drift left by speedFixedRun per second. Example:
                // movement 2, dragCoof.x 0.5, beginScale.x 4 and lossyScale.x 4 give 2*0.5/4/4 =
                // 0.0625.
                pos.x += (CamVelocity.x * item.dragCoof.x / beginScale.x / pp.Decor.transform.lossyScale.x)
                    - (item.runFixedObject ? item.speedFixedRun * Time.deltaTime : 0f) * beginScale.x 
                    / pp.Decor.transform.lossyScale.x;
                pos.y = item.ClampedY(pos.y,CamVelocity.y / pp.Decor.transform.lossyScale.y, item.dragCoof.y,transform.InverseTransformPoint(MainCam.transform.position).y);
                pp.Decor.transform.localPosition = pos;
            }
        }
    }
    private void WorldDrag()
    {
        foreach (ParallaxItem item in Decors)
        {
            for (int i = 0; i < item.decors.Count; i++)
            {
                ParallaxPart pp = item.decors[i];
                if (!pp.active) continue;
                Debug.DrawLine(new Vector3(pp.Decor.transform.position.x + item.bounds.max.x, 100, 0), new Vector3(pp.Decor.transform.position.x + item.bounds.max.x, -100, 0), Color.red);
                Debug.DrawLine(new Vector3(pp.Decor.transform.position.x + item.bounds.min.x, 100, 0), new Vector3(pp.Decor.transform.position.x + item.bounds.min.x, -100, 0), Color.red);
                Vector3 pos = pp.Decor.transform.position;
                Vector3 lPos = pos;
                Vector3 bl = pp.Decor.transform.position;
                pos.x += (CamVelocity.x * item.dragCoof.x / beginScale.x - (item.runFixedObject ? item.speedFixedRun * Time.deltaTime : 0f))  * beginScale.x          ;
                pos.y = item.ClampedY(pos.y, CamVelocity.y , item.dragCoof.y, MainCam.transform.position.y);
                pp.Decor.transform.position = pos;
            }
        }
    }
    private void CheckBounds()
    {
        foreach (ParallaxItem item in Decors)
        {
            for(int i = 0; i < item.decors.Count; i++)
            { 
                ParallaxPart pp = item.decors[i];
                if (!pp.active)
                {
                    continue;
                }
                // Open ends whose edge has come into view get a new neighbour. A part appended to
                // the list here is visited later in this same loop, because Count is read on each
                // pass.
                if (pp.Prev == null && item.OuOfLeft(MainCam, pp.Decor, frustumHeight))
                {
                    GenerationPart(item, pp, false);
                }
                if (pp.Next == null && item.OuOfRight(MainCam, pp.Decor, frustumHeight))
                {
                    GenerationPart(item, pp);
                }

                // Copies wholly outside the view are unlinked and pooled.
                if (!item.OnVisible(MainCam, pp.Decor, frustumHeight))
                {
                    RemovePart(pp);
                }
            }
        }
    }

    void GenerationPart(ParallaxItem item, ParallaxPart part, bool forward = true)
    {
        // Reuses the first pooled copy when there is one, otherwise instantiates a new one.
        ParallaxPart newPart = item.DeactivatedPart == null ? SetNewItem(item) : item.DeactivatedPart;
        newPart.Decor.SetActive(true);
        newPart.Decor.transform.position = part.Decor.transform.position;
        if (forward)
        {
            // Neighbours sit exactly FullWidth apart, which includes OffsetX.
            newPart.Decor.transform.position += new Vector3(item.FullWidth, 0f);
        }
        else
        {
            newPart.Decor.transform.position -= new Vector3(item.FullWidth, 0f);
        }
        if (forward)
        {
            newPart.Prev = part;
            part.Next = newPart;
        }
        else
        {
            newPart.Next = part;
            part.Prev = newPart;
        }

        newPart.active = true;
    }


    #endregion Life Cycle

    void Awake()
    {
        Init();
    }
}
