// The start: does the host's part (the scenes and prefabs in Scenes.cs), loads the init scene and
// then plays typed commands (one a line) on the running game: a player's taps, keys and presses.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const int FRAMES = 5;
	static bool joyHeld;

	public static void Main(string[] args)
	{
		Scenes.Register();
		EngineHost.LoadScene("init");
		EngineHost.Run(0.5f);
		string line;
		while (!EngineHost.HasQuit && (line = Console.ReadLine()) != null)
		{
			Execute(line);
			if (line.Trim() == "quit")
				break;
		}
		// the end of the run (end of input, quit or the game's Application.Quit) saves the prefs
		EngineHost.Quit();
	}

	// Runs one command line, then a few frames (wait runs its own time).
	public static void Execute(string line)
	{
		EngineHost.Log("> " + line);
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0] == "quit")
			return;
		try
		{
			switch (w[0])
			{
			case "show": Show(); return;
			case "wait": Wait(F(w[1])); return;
			case "press": Press(w); break;
			case "type": Find(w[1]).GetComponent<InputField>().text = string.Join(" ", w.Skip(2)); break;
			case "key": Input.HostKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
			case "axis": Input.HostAxis("Horizontal", F(w[1])); Input.HostAxis("Vertical", F(w[2])); break;
			case "joy":
				// finger 0 is held on the joystick until joy end
				Input.HostTouch(0, Vector2.zero, w[1] == "end" ? TouchPhase.Ended : joyHeld ? TouchPhase.Moved : TouchPhase.Began);
				joyHeld = w[1] != "end";
				if (w[1] == "end") EasyJoystick.RaiseMoveEnd();
				else EasyJoystick.RaiseMove(new Vector2(F(w[1]), F(w[2])));
				break;
			case "tap":
				// a second finger while the joystick is held
				int finger = joyHeld ? 1 : 0;
				Vector2 p = new Vector2(F(w[1]), F(w[2]));
				Input.HostTouch(finger, p, TouchPhase.Began);
				EngineHost.Step();
				Input.HostTouch(finger, p, TouchPhase.Ended);
				break;
			case "swipe": EasyTouch.RaiseSwipe(new Vector2(F(w[1]), 0), F(w[2])); break;
			default: EngineHost.Log("unknown command " + w[0]); return;
			}
		}
		catch (Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			EngineHost.Log("error: " + e.GetType().Name + ": " + e.Message);
		}
		for (int i = 0; i < FRAMES; i++)
			EngineHost.Step();
	}

	// Runs the game for seconds at its own pace (frames kept in step with the clock), so that
	// answers from the network come in as they would while a player waits.
	static void Wait(float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		int frames = (int)Math.Ceiling(seconds / EngineHost.FrameTime - 1e-4);
		for (int i = 1; i <= frames; i++)
		{
			EngineHost.Step();
			int ahead = (int)(i * EngineHost.FrameTime * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0)
				Thread.Sleep(ahead);
		}
	}

	static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static IEnumerable<GameObject> Active()
	{
		return EngineHost.SceneObjects.Where(g => g.activeInHierarchy);
	}

	// "name" is the first active object of that name, "name#n" the n-th.
	static GameObject Find(string name)
	{
		int n = 1, i = name.LastIndexOf('#');
		if (i > 0 && int.TryParse(name.Substring(i + 1), out n))
			name = name.Substring(0, i);
		GameObject go = Active().Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
		if (go == null)
			throw new ArgumentException("no active object " + name + (n > 1 ? "#" + n : ""));
		return go;
	}

	// What a button, toggle, slider or input field sends: a slider or toggle takes the first
	// argument as its new value, an input field gives its text; the method is looked for on the
	// object's components, then on its parents' (the handler the control is wired to).
	static void Press(string[] w)
	{
		GameObject go = Find(w[1]);
		Button button = go.GetComponent<Button>();
		if (button != null && (!button.enabled || !button.interactable))
			throw new ArgumentException(w[1] + " is off");
		string[] args = w.Skip(3).ToArray();
		Slider slider = go.GetComponent<Slider>();
		Toggle toggle = go.GetComponent<Toggle>();
		InputField input = go.GetComponent<InputField>();
		if (args.Length > 0 && slider != null) slider.value = F(args[0]);
		if (args.Length > 0 && toggle != null) toggle.isOn = bool.Parse(args[0]);
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			foreach (MonoBehaviour c in t.gameObject.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
					.Where(x => x.Name == w[2]).OrderBy(x => Math.Abs(x.GetParameters().Length - args.Length)).FirstOrDefault();
				if (m == null)
					continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] values = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
				{
					Type pt = ps[i].ParameterType;
					string a = i < args.Length ? (i == ps.Length - 1 ? string.Join(" ", args.Skip(i)) : args[i])
						: input != null ? input.text : slider != null ? slider.value.ToString(CultureInfo.InvariantCulture)
						: toggle != null ? toggle.isOn.ToString() : null;
					values[i] = a == null ? (ps[i].HasDefaultValue ? ps[i].DefaultValue : null)
						: pt == typeof(string) ? a : pt.IsEnum ? Enum.Parse(pt, a, true) : Convert.ChangeType(a, pt, CultureInfo.InvariantCulture);
				}
				m.Invoke(c, values);
				return;
			}
		}
		throw new ArgumentException("no method " + w[2] + " on " + w[1] + " or its parents");
	}

	// the game's own components, not its singletons (kept managers) or text translators
	static bool Pressable(Type t)
	{
		if (t.Assembly != typeof(GameIniter).Assembly || typeof(Localization).IsAssignableFrom(t))
			return false;
		for (; t != null; t = t.BaseType)
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(MonoSingleton<>))
				return false;
		return true;
	}

	static string XZ(Transform t)
	{
		return t.position.x.ToString("0.#", CultureInfo.InvariantCulture) + " " + t.position.z.ToString("0.#", CultureInfo.InvariantCulture);
	}

	static string Path(Component c)
	{
		string path = c.name;
		Transform p = c.transform.parent;
		for (int i = 0; i < 2 && p != null; i++, p = p.parent)
			path = p.name + "/" + path;
		return path;
	}

	// What the player sees: the scene, open dialogs, the objects to press, every shown text and
	// control, the tanks on the field, and the online state.
	public static void Show()
	{
		List<GameObject> all = Active().ToList();
		EngineHost.Log("scene: " + Application.loadedLevelName);
		EngineHost.Log("dialogs: " + string.Join(", ", all.Where(g => g.name.Contains("Dialog") || g.name.EndsWith("Screen")).Select(g => g.name)));
		var names = all.Where(g => g.GetComponentInParent<PathologicalGames.SpawnPool>() == null && g.GetComponents<MonoBehaviour>().Any(c => Pressable(c.GetType())))
			.GroupBy(g => g.name).Select(x => x.Count() > 1 ? x.Key + "#1.." + x.Count() : x.Key);
		EngineHost.Log("objects: " + string.Join(", ", names));
		List<string> lines = new List<string>();
		Action<string> Log = lines.Add;
		foreach (GameObject g in all)
		{
			Text text = g.GetComponent<Text>();
			if (text != null) Log("text " + Path(text) + ": " + text.text);
			Image image = g.GetComponent<Image>();
			if (image != null && image.sprite != null) Log("image " + Path(image) + ": " + image.sprite.name);
			Slider slider = g.GetComponent<Slider>();
			if (slider != null) Log("slider " + Path(slider) + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
			Toggle toggle = g.GetComponent<Toggle>();
			if (toggle != null) Log("toggle " + Path(toggle) + ": " + toggle.isOn);
			InputField input = g.GetComponent<InputField>();
			if (input != null) Log("input " + Path(input) + ": " + input.text);
			Button button = g.GetComponent<Button>();
			if (button != null && (!button.enabled || !button.interactable)) Log("button " + Path(button) + ": off");
			BattleList pager = g.GetComponent<BattleList>();
			if (pager != null) Log("pager " + Path(pager) + ": page " + pager.CurrentPage + " x " + pager.transform.localPosition.x.ToString("0", CultureInfo.InvariantCulture));
			BaseCannon shell = g.GetComponent<BaseCannon>();
			if (shell != null) Log("shell " + shell.cannonType + " at " + XZ(shell.transform));
			TerrainController terrain = g.GetComponent<TerrainController>();
			if (terrain != null) Log("terrain: " + string.Join(", ", all.Where(c => c.transform.parent == g.transform).Select(c => c.name)));
			BaseTank tank = g.GetComponent<BaseTank>();
			if (tank != null) Log("tank " + g.name + " (" + tank.GetType().Name + ") at " + XZ(tank.transform) + " heart " + tank.heart + " cannon " + tank.GetCannonType());
		}
		// repeated lines (a list of like items) are shown once with their count
		for (int i = 0; i < lines.Count; )
		{
			int n = 1;
			while (i + n < lines.Count && lines[i + n] == lines[i]) n++;
			EngineHost.Log(lines[i] + (n > 1 ? " (x" + n + ")" : ""));
			i += n;
		}
		TankOnline online = TankOnline.instance;
		if (online != null)
			EngineHost.Log("online: " + online.status + " id " + online.myId + " rooms " + string.Join(" ", online.roomLogic.GetRooms().Select(r => r.port))
				+ " tankers " + string.Join(", ", online.TankList.Select(t => t.id + ":" + t.playerName + " health " + t.health)));
	}
}
