// Stand-in for Unity's Object.Instantiate: a deep copy of a hierarchy in which references inside
// the copy point at the copies and references outside stay, copying what Unity would serialise
// (public and [SerializeField] fields, [Serializable] classes, arrays and lists).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is ScriptableObject so) return (Object)new Copier(new Dictionary<object, object>(ReferenceEqualityComparer.Instance)).CopyObject(so, true);
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool outer = Engine.Building;
            Engine.Building = true;
            GameObject root;
            try
            {
                root = CopyTree(srcRoot, map);
                var copier = new Copier(map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src) copier.CopyFields(src, pair.Value, src.GetType());
                root.name = srcRoot.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }
            finally { Engine.Building = outer; }
            if (!outer && root.activeInHierarchy) Engine.Activate(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.active = src.active;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.components.Skip(1))
            {
                var copy = dst.AddComponentInternal(c.GetType());
                Engine.ComponentAdded(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTrf = dst.transform;
                dst.transform.children.Add(childCopy.transform);
            }
            return dst;
        }

        class Copier
        {
            readonly Dictionary<object, object> map;
            internal Copier(Dictionary<object, object> map) => this.map = map;

            static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

            internal void CopyFields(object src, object dst, Type type)
            {
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || f.IsInitOnly) continue;
                        if (!IsEngineType(t) && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        var v = CopyValue(f.GetValue(src));
                        if (v != Skip) f.SetValue(dst, v);
                    }
            }

            internal object CopyObject(object src, bool force = false)
            {
                var type = src.GetType();
                // A plain serialisable object reached through two fields maps to one copy here, so
                // the two fields still share it in the copy. Unity's serializer instead gives each
                // field its own copy, unless the field is marked [SerializeReference].
                if (!type.IsValueType && map.TryGetValue(src, out var done)) return done;
                if (!force && !type.IsSerializable) return Skip;
                var dst = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType) map[src] = dst;
                CopyFields(src, dst, type);
                return dst;
            }

            object CopyValue(object v)
            {
                switch (v)
                {
                    // A null field of a [Serializable] class stays null in this copy. Unity's
                    // serializer fills such a field with a new default instance, unless it is
                    // marked [SerializeReference].
                    case null: return null;
                    case Object o: return map.TryGetValue(o, out var m) ? m : o;
                    case string _: return v;
                    // Unity does not serialise delegate fields, so its copy keeps only the value
                    // the new object was constructed with. This stub copies every delegate and
                    // points targets inside the hierarchy at their copies.
                    case Delegate d: return Delegate.Combine(d.GetInvocationList().Select(Remap).ToArray());
                    case Array a:
                        var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i)); if (e != Skip) arr.SetValue(e, i); }
                        return arr;
                    case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var item in list) { var e = CopyValue(item); copy.Add(e == Skip ? null : e); }
                        return copy;
                }
                var type = v.GetType();
                if (type.IsValueType && (type.IsPrimitive || type.IsEnum || IsEngineType(type) || !type.IsSerializable)) return v;
                return CopyObject(v);
            }

            Delegate Remap(Delegate d) =>
                d.Target is Object o && map.TryGetValue(o, out var target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
        }
    }
}
