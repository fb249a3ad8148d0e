// Stand-in for Unity's Transform and RectTransform: the hierarchy and its position, rotation and
// scale maths (local and world values).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Transform, this one doesn't implement IEnumerable, so its children can't be
    /// looped over with foreach.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTrf;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition; localRotation = old.localRotation; localScale = old.localScale;
            parentTrf = old.parentTrf;
            if (parentTrf != null) parentTrf.children[parentTrf.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var c in children) c.parentTrf = this;
        }

        internal IEnumerable<Transform> SelfAndDescendants() => new[] { this }.Concat(children.ToList().SelectMany(c => c.SelfAndDescendants()));

        public Transform parent { get => parentTrf; set => SetParent(value, true); }
        public Transform root => parentTrf == null ? this : parentTrf.root;
        public int childCount => children.Count;
        /// <summary>
        /// Matches only direct children by exact name; Unity's Transform.Find also follows a
        /// '/'-separated path.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public void SetSiblingIndex(int index)
        {
            if (parentTrf == null) return;
            parentTrf.children.Remove(this);
            parentTrf.children.Insert(Math.Min(index, parentTrf.children.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>Moves the hierarchy into the DontDestroyOnLoad scene or the active one; unparenting keeps the scene, as in Unity.</summary>
        internal void SetScene(bool keepOnLoad)
        {
            foreach (var t in SelfAndDescendants()) t.gameObject.keepOnLoad = keepOnLoad;
        }

        internal void Detach()
        {
            parentTrf?.children.Remove(this);
            parentTrf = null;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTrf) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            Detach();
            parentTrf = p;
            p?.children.Add(this);
            if (p != null) SetScene(p.gameObject.keepOnLoad);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.ParentChanged(gameObject, wasActive);
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTrf == null ? local : parentTrf.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTrf != null) p = parentTrf.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }


        public Vector3 position
        {
            get => parentTrf == null ? localPosition : parentTrf.TransformPoint(localPosition);
            set => localPosition = parentTrf == null ? value : parentTrf.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTrf == null ? localRotation : parentTrf.rotation * localRotation;
            set => localRotation = parentTrf == null ? value : Quaternion.Inverse(parentTrf.rotation) * value;
        }

        public Vector3 lossyScale => parentTrf == null ? localScale : Vector3.Scale(parentTrf.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

    }

    /// <summary>The UI transform: anchoredPosition is its local x/y; sizeDelta its size.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

    }
}
