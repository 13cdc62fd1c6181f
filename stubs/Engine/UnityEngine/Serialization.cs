// Stand-in for Unity's serializer: which fields Unity serializes, the values a new component gets (empty strings, lists and arrays; blank referenced objects in place of a scene's wiring), and the copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        // A component added by code is level 0; the blanks made for its fields are level 1, theirs level 2, and a level-2 blank gets no blanks.
        const int MaxBlankLevel = 2;
        const int MaxClassDepth = 7;

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // Instance fields that are public or [SerializeField], not [NonSerialized], of a type Unity serializes; base classes included.
        public static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields))
                return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        continue;
                    if (IsSerializable(f.FieldType, true))
                        list.Add(f);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsCustomSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface
                && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        internal static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (IsList(t))
                return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            return IsCustomSerializable(t);
        }

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // What Unity's deserialization leaves in a fresh component: no null strings, lists, arrays or serializable classes,
        // and, for a component added by code rather than by a scene, a blank object (under a child named after the field) for each null reference.
        public static void InitializeFields(Object target, Component owner, int level)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null)
                    continue;
                Type t = f.FieldType;
                if (typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t))
                {
                    if (owner != null && level < MaxBlankLevel && !t.IsAbstract)
                        f.SetValue(target, Blank(owner, f.Name, t, level + 1));
                }
                else if (!typeof(Object).IsAssignableFrom(t))
                    f.SetValue(target, DefaultValue(t, 0));
            }
        }

        static object DefaultValue(Type t, int depth)
        {
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t))
                return Activator.CreateInstance(t);
            if (t.IsValueType || depth >= MaxClassDepth)
                return null;
            object value = NewInstance(t);
            foreach (FieldInfo f in Fields(t))
            {
                if (f.GetValue(value) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(value, DefaultValue(f.FieldType, depth + 1));
            }
            return value;
        }

        static Object Blank(Component owner, string fieldName, Type type, int level)
        {
            var child = new GameObject(fieldName, owner.gameObject.m_IsAsset);
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject))
                return child;
            if (type.IsInstanceOfType(child.transform))
                return child.transform;
            // A scene's button or input field is made with its Image, as the editor's UI menu makes it.
            if (typeof(UI.Selectable).IsAssignableFrom(type))
                Engine.AddComponent(child, typeof(UI.Image), level);
            return Engine.AddComponent(child, type, level);
        }

        // Instantiate: serialized values are copied, references into the copied tree point at the copies.
        public static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
                f.SetValue(target, CloneValue(f.GetValue(source), map, 0));
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            Object o = value as Object;
            if (o != null)
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Type t = value.GetType();
            if (t.IsValueType || t == typeof(string))
                return value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (IsList(t))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                    copy.Add(CloneValue(item, map, depth));
                return copy;
            }
            if (depth >= MaxClassDepth)
                return null;
            object clone = NewInstance(t);
            foreach (FieldInfo f in Fields(t))
                f.SetValue(clone, CloneValue(f.GetValue(value), map, depth + 1));
            return clone;
        }

        public static Object Instantiate(Object original, Transform parent, bool worldSpace, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = (Object)NewInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                if (worldSpace)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
                t.SetParent(parent, worldSpace);
            }
            else if (!setPose)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            if (setPose)
            {
                t.position = position;
                t.rotation = rotation;
            }
            Engine.Activate(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                    continue;
                map[c] = Engine.CreateComponent(clone, c.GetType());
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.m_Parent = clone.transform;
                clone.transform.m_Children.Add(childClone.transform);
            }
            return clone;
        }
    }
}
