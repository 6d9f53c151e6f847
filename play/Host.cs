/*
 * Registers the scene builders and the prefab build once, loads a scene, and turns each typed
 * command into simulated input followed by one or more engine frames. Command splits the line and
 * dispatches: click finds an object by its longest matching name, calls its parameterless OnClick
 * methods and then its ClickList with the remaining text. Tap and drag push mouse events with a
 * frame after each step, and wait runs frames for the given simulated time. Show prints the active
 * hierarchy as indented text. The only state kept between calls is the registered flag.
 */
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// What Unity's player does for the game: registers the scenes, builds the prefabs, loads the first scene and
/// turns typed commands into input and frames.
/// </summary>
public static class Host
{
	const string Usage = "Commands: click NAME [TEXT] | tap NAME | tap X Y | drag X1 Y1 X2 Y2 SECONDS | key KEY | wait SECONDS | show | pause | quit";

	/// <summary>
	/// Guards Start so that a second call registers no scene twice and builds the prefabs only
	/// once.
	/// </summary>
	static bool registered;

	public static void Start(string scene)
	{
		if (!registered) {
			Engine.RegisterScene("Intro", IntroScene.Build);
			Engine.RegisterScene("Menu", MenuScene.Build);
			Engine.RegisterScene("CharacterSelector", CharacterSelectorScene.Build);
			Engine.RegisterScene("SearchingMatch", SearchingMatchScene.Build);
			Engine.RegisterScene("Game", GameScene.Build);
			Engine.RegisterScene("Bonus", BonusScene.Build);
			Engine.RegisterScene("EndOfMatch", EndOfMatchScene.Build);
			Engine.RegisterScene("Anims", AnimsScene.Build);
			Engine.RegisterScene("Profile", ProfileScene.Build);
			Engine.Build(Prefabs.Build);
			registered = true;
		}
		// Started on a later scene: what the Intro keeps across scenes is there first, as after a real start, and
		// kept through this first load (in the Intro their own Start keeps them).
		if (scene != "Intro")
			Engine.Build(() => Array.ForEach(IntroScene.BuildPersistent(), GameObject.DontDestroyOnLoad));
		Engine.LoadScene(scene);
	}

	public static void Command(string line)
	{
		// A null separator array splits on any whitespace, and RemoveEmptyEntries drops runs of
		// spaces, so "click   Play" gives ["click", "Play"].
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		switch (words[0].ToLowerInvariant()) {
		case "click":
			if (words.Length < 2)
				break;
			int used;
			GameObject clicked = Named(words, out used);
			// Rest skips the command word and the used name words, keeping the typed text's own
			// spacing: "click HealthBar 0.5" passes "0.5".
			Click(clicked, Rest(line, 1 + used));
			Engine.Frame();
			return;
		case "tap":
			if (words.Length < 2)
				break;
			float x, y;
			// Exactly two numbers make a screen-point tap, even if an object is named that way;
			// any other words name an object whose world position is projected to the screen.
			if (words.Length == 3 && TryNumber(words[1], out x) && TryNumber(words[2], out y)) {
				Tap(new Vector3(x, y, 0));
				return;
			}
			int tapped;
			Tap(Camera.main.WorldToScreenPoint(Named(words, out tapped).transform.position));
			return;
		case "drag":
			if (words.Length != 6)
				break;
			Drag(new Vector3(Number(words[1]), Number(words[2]), 0), new Vector3(Number(words[3]), Number(words[4]), 0), Number(words[5]));
			return;
		case "key":
			if (words.Length != 2)
				break;
			// The key name is matched ignoring case, so "key escape" gives KeyCode.Escape; an
			// unknown name throws.
			Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
			Engine.Frame();
			return;
		case "wait":
			if (words.Length != 2)
				break;
			Wait(Number(words[1]));
			return;
		case "show":
			Console.Write(Show());
			return;
		case "pause":
			Engine.Broadcast("OnApplicationPause", true);
			Engine.Frame();
			return;
		case "quit":
			Application.Quit();
			return;
		}
		// Reached through every break: an unknown command or a wrong number of words.
		Console.WriteLine(Usage);
	}

	/// <summary>The active scene: each active object indented by depth, with what it shows (equal siblings in a row make one line, ×N), then what OnGUI drew last frame.</summary>
	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		// Starts from the root objects; AppendAll walks their children recursively.
		AppendAll(text, Engine.SceneObjects.Where(o => o.transform.parent == null), 0);
		if (GUI.Drawn.Count > 0)
			text.Append("GUI: ").Append(string.Join(" ", GUI.Drawn)).Append('\n');
		return text.ToString();
	}

	static void AppendAll(StringBuilder text, IEnumerable<GameObject> objects, int depth)
	{
		string last = null;
		int count = 0;
		// An inactive object is skipped together with its whole subtree.
		foreach (GameObject o in objects.Where(o => o.activeSelf)) {
			StringBuilder one = new StringBuilder();
			one.Append(new string(' ', 2 * depth)).Append(o.name).Append(Describe(o)).Append('\n');
			List<GameObject> children = new List<GameObject>();
			foreach (Transform child in o.transform)
				children.Add(child.gameObject);
			AppendAll(one, children, depth + 1);
			string s = one.ToString();
			// The whole subtree text is compared, so only consecutive siblings that are identical
			// down to their children collapse into one entry.
			if (s == last) {
				count++;
				continue;
			}
			Flush(text, last, count);
			last = s;
			count = 1;
		}
		Flush(text, last, count);
	}

	static void Flush(StringBuilder text, string subtree, int count)
	{
		if (subtree == null)
			return;
		if (count == 1) {
			text.Append(subtree);
			return;
		}
		// The count goes at the end of the first line only: three identical "Piece\n" subtrees
		// become "Piece ×3\n".
		int end = subtree.IndexOf('\n');
		text.Append(subtree, 0, end).Append(" ×").Append(count).Append(subtree, end, subtree.Length - end);
	}

	static string Describe(GameObject o)
	{
		StringBuilder s = new StringBuilder();
		// Position appears only when non-zero and scale only when not one, which keeps default
		// objects to a bare name.
		if (!o.transform.localPosition.Equals(Vector3.zero))
			s.Append(" position=").Append(Format(o.transform.localPosition));
		if (!o.transform.localScale.Equals(Vector3.one))
			s.Append(" scale=").Append(Format(o.transform.localScale));
		foreach (UILabel label in o.GetComponents<UILabel>())
			s.Append(" \"").Append((label.text ?? "").Replace("\n", "\\n")).Append('"');
		foreach (UISprite sprite in o.GetComponents<UISprite>()) {
			s.Append(" sprite=").Append(sprite.spriteName);
			if (sprite.fillAmount != 1f)
				s.Append(" fill=").Append(Format(sprite.fillAmount));
		}
		foreach (UISlider slider in o.GetComponents<UISlider>())
			s.Append(" value=").Append(Format(slider.value));
		foreach (SpriteRenderer renderer in o.GetComponents<SpriteRenderer>())
			if (renderer.sprite != null)
				s.Append(" sprite=").Append(renderer.sprite.name);
		foreach (Renderer renderer in o.GetComponents<Renderer>()) {
			Material material = renderer.material;
			if (material.color != Color.white)
				s.Append(" material color=").Append(material.color);
			foreach (KeyValuePair<string, float> value in material.floats)
				s.Append(" material ").Append(value.Key).Append('=').Append(Format(value.Value));
		}
		foreach (Animator animator in o.GetComponents<Animator>()) {
			if (!string.IsNullOrEmpty(animator.CurrentState))
				s.Append(" state=").Append(animator.CurrentState);
			if (animator.runtimeAnimatorController != null)
				s.Append(" controller=").Append(animator.runtimeAnimatorController.name);
			if (animator.speed != 1f)
				s.Append(" speed=").Append(Format(animator.speed));
		}
		return s.ToString();
	}

	static string Format(float f)
	{
		// "0.##" keeps at most two decimals and drops trailing zeros: 0.5 gives "0.5", 1.234 gives
		// "1.23", 3 gives "3".
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static string Format(Vector3 v)
	{
		return "(" + Format(v.x) + ", " + Format(v.y) + ", " + Format(v.z) + ")";
	}

	/// <summary>NGUI's click: OnClick (no parameters) to each component, then the click list wired in the scene, given the typed text.
	/// A script's exception is logged and the click goes on, as in Unity.</summary>
	static void Click(GameObject target, string text)
	{
		foreach (Component component in target.GetComponents<Component>()) {
			if (component == null)
				continue;
			// Only an OnClick with no parameters is found, so ClickList.OnClick(string) is not
			// called here but once, with the text, further down.
			MethodInfo onClick = component.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (onClick == null)
				continue;
			try {
				onClick.Invoke(component, null);
			} catch (TargetInvocationException e) {
				// Reflection wraps the script's exception in TargetInvocationException; the inner
				// one is logged, so the loop goes on to the next component.
				Debug.LogException(e.InnerException ?? e);
			}
		}
		ClickList list = target.GetComponent<ClickList>();
		if (list == null)
			return;
		try {
			list.OnClick(text);
		} catch (Exception e) {
			Debug.LogException(e);
		}
	}

	static void Tap(Vector3 screen)
	{
		Input.MouseDown(screen);
		Engine.Frame();
		// If the press frame asked to quit, no release is sent.
		if (Engine.QuitRequested)
			return;
		Input.MouseUp(screen);
		Engine.Frame();
	}

	static void Drag(Vector3 from, Vector3 to, float seconds)
	{
		// One move per frame, at least one: 0.5 s at a 0.02 s step gives 25 moves, and move 25
		// lands exactly on the end point because i / moves reaches 1.
		int moves = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
		Input.MouseDown(from);
		Engine.Frame();
		for (int i = 1; i <= moves && !Engine.QuitRequested; i++) {
			Input.MouseMove(Vector3.Lerp(from, to, (float)i / moves));
			Engine.Frame();
		}
		if (Engine.QuitRequested)
			return;
		Input.MouseUp(to);
		Engine.Frame();
	}

	/// <summary>Frames for that simulated time; while a Play Games room is open they keep to the wall clock.</summary>
	static void Wait(float seconds)
	{
		// Rounded to whole frames, so a wait much shorter than one frame step runs no frame at
		// all.
		int frames = (int)Math.Round(seconds / Time.deltaTime);
		Stopwatch clock = Stopwatch.StartNew();
		double simulated = 0;
		for (int i = 0; i < frames && !Engine.QuitRequested; i++) {
			Engine.Frame();
			// While no room is open the clock restarts and the sum of simulated time goes back to
			// zero, so offline frames never cause a sleep later.
			if (!RoomOpen()) {
				clock.Restart();
				simulated = 0;
				continue;
			}
			simulated += Time.deltaTime;
			// Sleeps by however much simulated time has run ahead of real time: 0.1 s simulated
			// after 0.04 s real sleeps 0.06 s.
			double ahead = simulated - clock.Elapsed.TotalSeconds;
			if (ahead > 0)
				Thread.Sleep(TimeSpan.FromSeconds(ahead));
		}
	}

	/// <summary>From CreateQuickGame until the room is left: waiting for the other player or playing.</summary>
	static bool RoomOpen()
	{
		// The cast throws if the Play Games real-time client is not a LoopbackRealTimeClient.
		return ((LoopbackRealTimeClient)PlayGamesPlatform.Instance.RealTime).IsInRoom;
	}

	/// <summary>The active object named by the words after the command: the longest run of words that names one (names may hold spaces).</summary>
	static GameObject Named(string[] words, out int used)
	{
		List<GameObject> objects = Engine.SceneObjects.ToList();
		// Tries the longest run first: for "click Play Button now" it tries "Play Button now",
		// then "Play Button", then "Play", and returns how many words matched.
		for (used = words.Length - 1; used > 0; used--) {
			string name = string.Join(" ", words, 1, used);
			GameObject found = objects.FirstOrDefault(o => o.name == name);
			if (found != null)
				return found;
		}
		// The message names only the first word after the command.
		throw new ArgumentException("no active object named " + words[1]);
	}

	static string Rest(string line, int words)
	{
		string rest = line.Trim();
		for (int i = 0; i < words; i++) {
			// Each pass drops one leading word and the whitespace after it; once no whitespace is
			// left the result is empty.
			int space = rest.IndexOfAny(new[] { ' ', '\t' });
			rest = space < 0 ? "" : rest.Substring(space).TrimStart();
		}
		return rest;
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static bool TryNumber(string s, out float f)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);
	}
}
