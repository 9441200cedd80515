// Part of the stand-in for the Unity engine (Unity is not on this machine): Object.Instantiate.
// A GameObject is copied with its whole tree and components; each component gets the fields Unity would serialize
// (public or [SerializeField], not readonly/[NonSerialized]/delegates; for the engine's own stand-in components every
// such field, public or not), copied deeply through arrays, lists and [Serializable] classes, and every reference to an
// object of the copied tree is pointed at its copy. Then the copy wakes (Awake/OnEnable) if it is active.
// Other objects (ScriptableObject, Material, Sprite...) are copied field by field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class StandInClone
	{
		const int MaxDepth = 10;
		static readonly Assembly s_Engine = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return CloneAsset(original);

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneStructure(src, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, 0);
			copy.m_Name = src.m_Name + "(Clone)";

			Transform ct = copy.transform, st = src.transform;
			var all = new List<Transform>(ct.SelfAndDescendants());
			// The copy and its whole tree always go into the active scene, even when a parent is
			// given; Unity instead puts an object instantiated under a parent into that parent's
			// scene.
			Scene scene = SceneManager.GetActiveScene();
			foreach (Transform t in all)
			{
				t.m_GameObject.m_Scene = scene;
				StandInWorld.Register(t.m_GameObject);
				foreach (Component c in t.m_GameObject.m_Components)
					if (c is MonoBehaviour mb) StandInWorld.RegisterBehaviour(mb);
			}
			if (parent != null)
			{
				ct.m_Parent = parent;
				parent.m_Children.Add(ct);
			}
			if (position.HasValue)
			{
				ct.position = position.Value;
				ct.rotation = rotation ?? Quaternion.identity;
			}
			else if (parent == null || worldStays)
			{
				ct.position = st.position;
				ct.rotation = st.rotation;
			}
			if (copy.activeInHierarchy) StandInWorld.PropagateActive(copy, true);
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CloneStructure(GameObject src, Dictionary<object, object> map)
		{
			Transform st = src.transform;
			var go = new GameObject(src.m_Name, false, st is RectTransform);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			Transform t = go.transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			if (st is RectTransform sr && t is RectTransform tr)
			{
				tr.m_AnchorMin = sr.m_AnchorMin;
				tr.m_AnchorMax = sr.m_AnchorMax;
				tr.m_AnchoredPosition = sr.m_AnchoredPosition;
				tr.m_SizeDelta = sr.m_SizeDelta;
				tr.m_Pivot = sr.m_Pivot;
			}
			map[src] = go;
			map[st] = t;
			for (int i = 1; i < src.m_Components.Count; i++)
			{
				Component sc = src.m_Components[i];
				var c = (Component)Activator.CreateInstance(sc.GetType(), true);
				go.AttachRaw(c);
				if (sc is Behaviour sb) ((Behaviour)c).m_Enabled = sb.m_Enabled;
				map[sc] = c;
			}
			foreach (Transform child in st.m_Children)
			{
				GameObject cc = CloneStructure(child.m_GameObject, map);
				cc.transform.m_Parent = t;
				t.m_Children.Add(cc.transform);
			}
			return go;
		}

		static Object CloneAsset(Object original)
		{
			Object copy;
			if (original is ScriptableObject so)
			{
				copy = ScriptableObject.CreateRaw(so.GetType());
				CopyFields(so, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
			}
			else
			{
				copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.m_InstanceID = new Object().m_InstanceID;
				copy.m_Destroyed = false;
			}
			copy.m_Name = original.m_Name + "(Clone)";
			if (copy is ScriptableObject)
			{
				StandInWorld.Message(copy, "Awake");
				StandInWorld.Message(copy, "OnEnable");
			}
			return copy;
		}

		/// <summary>Copies the serializable fields of src into dst (same type).</summary>
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type k = src.GetType(); k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component)
				&& k != typeof(Behaviour) && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject); k = k.BaseType)
			{
				bool engine = k.Assembly == s_Engine;
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (TryCopy(f.GetValue(src), map, engine, depth, out object v)) f.SetValue(dst, v);
				}
			}
		}

		/// <summary>What Unity's serializer gives a new script component: its serialized lists and arrays of serializable
		/// elements are empty, its fields of the game's [Serializable] classes hold new objects, never null.</summary>
		internal static void InitSerializedCollections(Component c) => InitSerialized(c, 0);

		/// <summary>As Unity's deserialization: a serialized list, array or field of a [Serializable] class of the game is
		/// never null (a new [Serializable] object gets the same treatment).</summary>
		static void InitSerialized(object c, int depth)
		{
			for (Type k = c.GetType(); k != null && k.Assembly != s_Engine; k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), true) || f.GetValue(c) != null) continue;
					Type t = f.FieldType, e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
						: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
					if (e == null && depth < MaxDepth && t.Assembly != s_Engine && !t.IsGenericType && IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null)
					{
						object v = Activator.CreateInstance(t);
						f.SetValue(c, v);
						InitSerialized(v, depth + 1);
						continue;
					}
					if (e == null || !(e.IsPrimitive || e.IsEnum || e == typeof(string) || typeof(Object).IsAssignableFrom(e)
						|| !e.IsGenericType && !e.IsInterface && (e.IsValueType || IsSerializableClass(e)))) continue;
					f.SetValue(c, t.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(t));
				}
		}

		static bool IsSerializableClass(Type t) =>
			t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && (t.Assembly == s_Engine || t.IsSerializable && !t.Assembly.GetName().Name.StartsWith("System", StringComparison.Ordinal) && t.Assembly != typeof(object).Assembly);

		static bool TryCopy(object value, Dictionary<object, object> map, bool engine, int depth, out object result)
		{
			result = value;
			if (value == null) return false;
			if (value is Object o)
			{
				if (map.TryGetValue(o, out object mapped)) result = mapped;
				return true;
			}
			Type vt = value.GetType();
			if (vt.IsValueType || value is string) return true;
			if (value is Delegate || depth >= MaxDepth) return false;
			if (value is Array arr)
			{
				Type et = vt.GetElementType();
				if (typeof(Delegate).IsAssignableFrom(et)) return false;
				Array copy = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++)
					if (TryCopy(arr.GetValue(i), map, engine, depth + 1, out object e)) copy.SetValue(e, i);
				result = copy;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = vt.GetGenericArguments()[0];
				if (typeof(Delegate).IsAssignableFrom(et)) return false;
				var copy = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)value)
					copy.Add(TryCopy(item, map, engine, depth + 1, out object e) ? e : (et.IsValueType ? Activator.CreateInstance(et) : null));
				result = copy;
				return true;
			}
			if (IsSerializableClass(vt))
			{
				object copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(vt, true)
					: RuntimeHelpers.GetUninitializedObject(vt);
				CopyFields(value, copy, map, depth + 1);
				result = copy;
				return true;
			}
			return engine;
		}
	}
}
