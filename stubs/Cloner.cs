// Stand-in for the Unity engine's Instantiate: clones the whole object tree, copies the fields the
// engine would serialize, and points the clone's references that led inside the original at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(source, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
                CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";

            Transform t = copy.transform;
            Vector3 worldPosition = position ?? source.transform.position;
            Quaternion worldRotation = rotation ?? source.transform.rotation;
            t.parentTransform = parent;
            if (parent != null) parent.children.Add(t);
            else Engine.roots.Add(copy);
            if (parent == null || worldPositionStays || position.HasValue)
            {
                t.position = worldPosition;
                t.rotation = worldRotation;
            }
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name, false);
            copy.layer = source.layer;
            copy.active = source.active;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c.destroyed) continue;
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AddRaw(d);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map, pairs);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    object value;
                    if (TryCopy(f.GetValue(source), f.FieldType, map, out value))
                        f.SetValue(target, value);
                }
            }
        }

        // What the engine serializes: numbers, strings, enums, its own value types, references to its
        // objects, [Serializable] classes and structs, and arrays or lists of these. Events and delegates
        // are left as the new object made them.
        static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsGenericType || type.IsArray) return false;
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return false;
            return type.IsSerializable;
        }

        static bool TryCopy(object value, Type type, Dictionary<object, object> map, out object result)
        {
            result = value;
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (!Serializable(element)) return false;
                if (value == null) return true;
                IList list = (IList)value;
                IList copy = type.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < list.Count; i++)
                {
                    object item;
                    TryCopy(list[i], element, map, out item);
                    if (type.IsArray) copy[i] = item;
                    else copy.Add(item);
                }
                result = copy;
                return true;
            }
            if (!Serializable(type)) return false;
            // Here a null Serializable class field, or a null list item of such a class, stays
            // null. Unity's serializer instead gives the clone a new default instance.
            if (value == null || type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (value is Object)
            {
                object mapped;
                if (map.TryGetValue(value, out mapped)) result = mapped;
                return true;
            }
            if (type.Namespace == "UnityEngine") return true;
            // The copy takes the value's runtime type, so a subclass stays a subclass. Unity
            // copies such fields as their declared type unless they use SerializeReference.
            result = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, result, map);
            return true;
        }
    }
}
