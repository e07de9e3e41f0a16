// The host's stand-in for Unity's scenes and prefabs: each scene or prefab that the scripts load by
// name is built as a plain object graph with the inspector values the scripts need (host/Scenes/*).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class BuildsAttribute : Attribute
{
	public readonly string Name;
	public BuildsAttribute(string name) { Name = name; }
}

public static partial class SceneBuilders
{
	static readonly Dictionary<string, MethodInfo> Scenes = Find(typeof(SceneBuilders));

	internal static Dictionary<string, MethodInfo> Find(Type owner)
	{
		return owner.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.SelectMany(m => m.GetCustomAttributes<BuildsAttribute>().Select(a => (a.Name, m)))
			.ToDictionary(p => p.Name, p => p.m, StringComparer.OrdinalIgnoreCase);
	}

	public static void Build(string name)
	{
		if (!Scenes.TryGetValue(name, out MethodInfo method))
		{
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			return;
		}
		// The scene is built inactive so that every inspector value is in place before Awake, as in Unity.
		GameObject root = new GameObject(name + "Scene");
		root.SetActive(false);
		method.Invoke(null, new object[] { root.transform });
		root.SetActive(true);
	}
}

public static partial class PrefabBuilders
{
	static readonly Dictionary<string, MethodInfo> Prefabs = SceneBuilders.Find(typeof(PrefabBuilders));

	public static GameObject Build(string path)
	{
		return Prefabs.TryGetValue(path, out MethodInfo method) ? (GameObject)method.Invoke(null, null) : null;
	}
}

/// <summary>Small helpers to put object graphs together.</summary>
public static class B
{
	public static GameObject Go(string name, Transform parent, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(this GameObject go, object fields = null) where T : Component
	{
		T c = go.AddComponent<T>();
		if (fields != null) c.Set(fields);
		return c;
	}

	/// <summary>Sets inspector fields (public or serialized private) from an anonymous object.</summary>
	public static T Set<T>(this T target, object fields)
	{
		foreach (PropertyInfo p in fields.GetType().GetProperties())
		{
			Type t = target.GetType();
			FieldInfo f = null;
			for (; t != null && f == null; t = t.BaseType) f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) { f.SetValue(target, p.GetValue(fields)); continue; }
			PropertyInfo prop = target.GetType().GetProperty(p.Name);
			if (prop == null) throw new MissingFieldException(target.GetType().Name, p.Name);
			prop.SetValue(target, p.GetValue(fields));
		}
		return target;
	}

	public static UILabel Label(Transform parent, string name, string text = "", float x = 0f, float y = 0f)
	{
		UILabel label = Go(name, parent, x, y).Add<UILabel>();
		label.text = text;
		return label;
	}

	public static UISprite Sprite(Transform parent, string name, float x = 0f, float y = 0f, int width = 100, int height = 100)
	{
		UISprite sprite = Go(name, parent, x, y).Add<UISprite>();
		sprite.width = width;
		sprite.height = height;
		return sprite;
	}

	/// <summary>An NGUI button whose click calls the named method on the target, as an inspector EventDelegate.</summary>
	public static UIButton Button(GameObject go, MonoBehaviour target, string method)
	{
		go.Add<BoxCollider>();
		UIButton button = go.Add<UIButton>();
		if (target != null) button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>The navigation bar's home button, on the game's NavUIController.</summary>
	public static void HomeButton(Transform ui)
	{
		Button(Sprite(ui, "HomeButton", -450f, 330f, 80, 80).gameObject, NavUIController.Instance, "OnHomeButtonClicked");
	}

	public static Camera Camera(Transform parent, string name = "Main Camera", float x = 0f, float y = 1f, float z = -10f)
	{
		GameObject go = Go(name, parent, x, y, z);
		go.tag = "MainCamera";
		Camera cam = go.Add<Camera>();
		go.Add<UICamera>();
		return cam;
	}
}
