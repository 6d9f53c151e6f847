using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The host's shorthand for what a scene or prefab holds: objects, labels, sprites and wired buttons.
/// </summary>
public static class Make
{
	public static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	public static GameObject Obj(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	public static UISprite Sprite(string name, GameObject parent, string spriteName = "")
	{
		UISprite sprite = Add<UISprite>(name, parent);
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>A button: its click runs the actions, as the scene's click list did (the text is what was typed).</summary>
	public static GameObject Button(string name, GameObject parent, params Action<string>[] onClick)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<UIButton>();
		Wire(go, onClick);
		return go;
	}

	public static void Wire(GameObject go, params Action<string>[] onClick)
	{
		NGUITools.AddMissingComponent<ClickList>(go).actions.AddRange(onClick);
	}

	/// <summary>The scene's Main Camera at (0, 0, -10).</summary>
	public static GameObject Camera()
	{
		GameObject go = Obj("Main Camera", null, new Vector3(0, 0, -10));
		go.AddComponent<UnityEngine.Camera>();
		return go;
	}
}

/// <summary>What a button's click list held in the scene: run on OnClick with the typed text.</summary>
public class ClickList : MonoBehaviour
{
	public List<Action<string>> actions = new List<Action<string>>();

	public void OnClick(string text)
	{
		foreach (Action<string> action in actions.ToArray())
			action(text);
	}
}
