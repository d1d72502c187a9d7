// Stand-in for Unity's engine: Transform hierarchy and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();
        Vector3 localPositionField;
        Quaternion localRotationField = Quaternion.identity;
        Vector3 localScaleField = Vector3.one;

        internal Transform() { }

        internal void CopyFrom(Transform o)
        {
            localPositionField = o.localPositionField;
            localRotationField = o.localRotationField;
            localScaleField = o.localScaleField;
            parentField = o.parentField;
            if (parentField != null) parentField.children[parentField.children.IndexOf(o)] = this;
            children = o.children;
            foreach (Transform c in children) c.parentField = this;
            o.children = new List<Transform>();
            o.parentField = null;
        }

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentField) return;
            for (Transform t = p; t != null; t = t.parentField) if (t == this) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObjectField.activeInHierarchy;
            if (parentField != null)
            {
                parentField.children.Remove(this);
            }
            if (p == null) gameObjectField.sceneData = root.gameObjectField.sceneData;
            parentField = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScaleField = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool nowActive = gameObjectField.activeInHierarchy;
            if (nowActive != wasActive) EngineLoop.ActivationChanged(gameObjectField, nowActive);
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// The loop walks a copy of the child list taken when it starts, so reparenting children
        /// inside a foreach still visits each one once; Unity's enumerator reads children by index
        /// as it goes, so the same loop there skips some.
        /// </summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        /// <summary>
        /// On a transform with no parent this does nothing here, whereas Unity reorders it among
        /// the scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (parentField == null) return;
            List<Transform> list = parentField.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }
        public Quaternion localRotation { get { return localRotationField; } set { localRotationField = Quaternion.Normalize(value); } }
        public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }
        public Vector3 localEulerAngles { get { return localRotationField.eulerAngles; } set { localRotationField = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// The scales are multiplied axis by axis here and rotations between levels are ignored,
        /// whereas Unity derives lossyScale from the world matrix, so the two differ under rotated
        /// parents with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale { get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPositionField + localRotationField * Vector3.Scale(localScaleField, p);
            return parentField == null ? local : parentField.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parentField == null ? p : parentField.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotationField) * (local - localPositionField);
            return new Vector3(Div(v.x, localScaleField.x), Div(v.y, localScaleField.y), Div(v.z, localScaleField.z));
        }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotationField * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 anchorMinField = new Vector2(0.5f, 0.5f);
        Vector2 anchorMaxField = new Vector2(0.5f, 0.5f);
        Vector2 pivotField = new Vector2(0.5f, 0.5f);
        Vector2 sizeDeltaField = new Vector2(100f, 100f);

        internal RectTransform() { }

        internal void CopyRect(RectTransform r)
        {
            anchorMinField = r.anchorMinField;
            anchorMaxField = r.anchorMaxField;
            pivotField = r.pivotField;
            sizeDeltaField = r.sizeDeltaField;
        }

        public Vector2 sizeDelta { get { return sizeDeltaField; } set { sizeDeltaField = value; } }

        Vector2 ParentSize()
        {
            RectTransform p = parentField as RectTransform;
            return p != null ? p.Size() : new Vector2(Screen.width, Screen.height);
        }
        Vector2 Size() { return sizeDeltaField + Vector2.Scale(anchorMaxField - anchorMinField, ParentSize()); }
        // position of the anchor reference point in the parent's local space
        Vector2 AnchorReference()
        {
            RectTransform p = parentField as RectTransform;
            if (p == null) return Vector2.zero;
            Vector2 ps = p.Size();
            Vector2 min = -Vector2.Scale(p.pivotField, ps);
            Vector2 a = new Vector2(Mathf.LerpUnclamped(anchorMinField.x, anchorMaxField.x, pivotField.x), Mathf.LerpUnclamped(anchorMinField.y, anchorMaxField.y, pivotField.y));
            return min + Vector2.Scale(a, ps);
        }
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-pivotField.x * size.x, -pivotField.y * size.y, size.x, size.y);
            }
        }
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference(); }
            set { Vector2 v = value + AnchorReference(); localPosition = new Vector3(v.x, v.y, localPosition.z); }
        }
    }
}
