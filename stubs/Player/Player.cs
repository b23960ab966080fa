// Stand-in for the Unity player: it loads the game's scenes (built in code by Scenes), runs the frame
// loop and feeds it input from typed commands. One Player is one run of the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Player
{
	const float ParkedDistance = 1500f;
	readonly int seed;

	public Player(TextWriter output, int seed)
	{
		Engine.Output = output;
		this.seed = seed;
	}

	public bool Quit { get { return Engine.quitRequested; } }

	/// <summary>Starts the game at Title, as a new process would: the statics and the objects of an earlier run are gone.</summary>
	public void Start()
	{
		ResetStatics();
		Engine.Reset(seed);
		Engine.SceneLoader = Scenes.Build;
		Engine.LoadScene("Title");
	}

	static Dictionary<FieldInfo, object> initialStatics;

	/// <summary>Puts every static of the game and the plug-ins back to the value it had when the process began.</summary>
	static void ResetStatics()
	{
		if (initialStatics == null)
		{
			initialStatics = new Dictionary<FieldInfo, object>();
			List<Type> types = new Assembly[] { typeof(Vars).Assembly, typeof(UIWidget).Assembly }
				.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters).ToList();
			types.AddRange(types.Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract)
				.Select(t => typeof(Singleton<>).MakeGenericType(t)).ToList());
			foreach (Type t in types)
			{
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = Copy(f.GetValue(null));
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> field in initialStatics) field.Key.SetValue(null, Copy(field.Value));
	}

	static object Copy(object value)
	{
		Array array = value as Array;
		return array != null ? array.Clone() : value;
	}

	static void Print(string line) { Engine.Output.WriteLine(line); }

	/// <summary>Runs one typed command; see the README for the list.</summary>
	public void Run(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		Action command;
		try
		{
			command = Parse(words);
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			command = null;
		}
		if (command == null) Print("bad command: " + line);
		else command();
	}

	Action Parse(string[] w)
	{
		switch (w[0])
		{
			case "wait": float seconds = Number(w[1]); return () => Wait(seconds);
			case "tap": Vector3 p = Point(w, 1); return () => Tap(p.x, p.y);
			case "click": Vector3? at = w.Length > 3 ? Point(w, 2) : (Vector3?)null; return () => Click(w[1], at);
			case "type": string text = string.Join(" ", w.Skip(2)); return () => Type(w[1], text);
			case "key": KeyCode code = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]); return () => Key(code);
			case "send": string arg = w.Length > 3 ? string.Join(" ", w.Skip(3)) : null; return () => Send(w[1], w[2], arg);
			case "show": return () => Show(w.Length > 1 ? w[1] : null);
			case "board": return Board;
			case "quit": return () => Engine.quitRequested = true;
			default: return null;
		}
	}

	static Vector3 Point(string[] w, int i) { return new Vector3(Number(w[i]), Number(w[i + 1]), 0f); }

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public void Frame()
	{
		if (!Quit) Engine.Frame();
	}

	public void Wait(float seconds)
	{
		int frames = (int)Math.Round(seconds / Engine.FrameTime);
		for (int i = 0; i < frames && !Quit; i++) Frame();
	}

	/// <summary>A touch at screen pixel x,y (origin bottom left) for one frame.</summary>
	public void Tap(float x, float y)
	{
		Input.Touch(x, y);
		Frame();
	}

	public void Key(KeyCode code)
	{
		Input.Press(code);
		Frame();
	}

	/// <summary>The messages that reach the scripts from outside them: the account from the Android side, and the time button that the menu hides.</summary>
	static readonly string[] Messages = { "androidMng ReceiveAccount", "MenuManager timeModeRank" };

	/// <summary>One of the Messages, such as the account handed to "androidMng".</summary>
	public void Send(string name, string method, string arg)
	{
		GameObject go = GameObject.Find(name);
		if (!Messages.Contains(name + " " + method)) Print("refused: " + name + " " + method + " is not a message from outside the scripts");
		else if (go == null) Print("refused: no active object " + name);
		else if (arg == null) go.SendMessage(method);
		else go.SendMessage(method, arg);
		Frame();
	}

	/// <summary>Screen pixel of a world position: the UI root maps one unit to one pixel around the centre.</summary>
	public static Vector3 ScreenPoint(GameObject go)
	{
		Vector3 p = go.transform.position;
		return new Vector3(p.x + Screen.width / 2, p.y + Screen.height / 2, 0f);
	}

	/// <summary>The first active object of that name that can be pressed, or null after saying why not.</summary>
	GameObject Pressable(string name)
	{
		string reason = "no active object " + name;
		foreach (GameObject go in Engine.SceneObjects().Where(g => g.name == name && g.activeInHierarchy))
		{
			BoxCollider box = go.GetComponent<BoxCollider>();
			Vector3 p = go.transform.position;
			if (box != null && !box.enabled) reason = name + "'s collider is disabled";
			else if (Math.Abs(p.x) >= ParkedDistance || Math.Abs(p.y) >= ParkedDistance) reason = name + " is off screen";
			else return go;
		}
		Print("refused: " + reason);
		return null;
	}

	/// <summary>Presses and releases a button, with the pointer at x,y or else on the button.</summary>
	public bool Click(string name, Vector3? at = null)
	{
		GameObject go = Pressable(name);
		if (go == null) return false;
		Input.mousePosition = at ?? ScreenPoint(go);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Frame();
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Frame();
		return true;
	}

	/// <summary>Selects the input, types the text into it and deselects it.</summary>
	public void Type(string name, string text)
	{
		GameObject go = Pressable(name);
		UIInput input = go == null ? null : go.GetComponent<UIInput>();
		if (go != null && input == null) Print("refused: " + name + " is not an input");
		if (input == null) return;
		go.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		Frame();
		input.text = text;
		Frame();
		go.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
		Frame();
	}

	/// <summary>The active hierarchy, or the subtree of NAME: names, local positions and enabled widgets.</summary>
	public void Show(string name)
	{
		IEnumerable<GameObject> tops = name == null ? Engine.Roots() : Engine.SceneObjects().Where(g => g.name == name && g.activeInHierarchy);
		foreach (GameObject go in tops.ToArray()) Show(go, "");
	}

	static void Show(GameObject go, string indent)
	{
		if (!go.activeSelf) return;
		string line = indent + go.name + " " + go.transform.localPosition;
		foreach (UIWidget w in go.GetComponents<UIWidget>().Where(w => w.enabled))
		{
			if (w is UILabel label) line += " \"" + label.text.Replace("\n", "\\n") + "\"";
			if (w is UISprite sprite) line += " [" + sprite.spriteName + "]";
			if (w.alpha != 1f) line += " alpha=" + w.alpha.ToString("0.##", CultureInfo.InvariantCulture);
		}
		Print(line);
		foreach (Transform child in go.transform) Show(child.gameObject, indent + "  ");
	}

	/// <summary>
	/// The board's colours, top row first. S is a skull, ? a random block, i marks ice and b a bomb's
	/// count, L a lock; x is a null cell and _ an empty one.
	/// </summary>
	public void Board()
	{
		GameObject manager = GameObject.Find("GameManager");
		Grid grid = manager == null ? null : manager.GetComponent<Grid>();
		if (grid == null || grid.grid == null)
		{
			Print("refused: no board");
			return;
		}
		Print("board: tap cell (x,y) at pixel (" + CellX(0) + "+" + (int)G.g + "x, " + CellY(0) + "+" + (int)G.g + "y)");
		for (int y = G.cols - 1; y >= 0; y--)
		{
			string row = y + ":";
			for (int x = 0; x < G.rows; x++) row += " " + Cell(grid, x, y).PadLeft(3);
			Print(row);
		}
	}

	/// <summary>The screen pixel of board column x, laid out as GameManager places the cubes.</summary>
	public static int CellX(int x)
	{
		return (int)Math.Ceiling(Screen.width / 2 - G.rows * G.g / 2 + G.g / 2 + x * G.g);
	}

	/// <summary>The screen pixel of board row y; the board sits 160 below the centre.</summary>
	public static int CellY(int y)
	{
		return (int)Math.Ceiling(Screen.height / 2 - 160 - G.cols * G.g / 2 + G.g / 2 + y * G.g);
	}

	static string Cell(Grid grid, int x, int y)
	{
		if (grid.locks[x, y] == 2) return "x";
		if (grid.locks[x, y] == 3) return "_";
		CubeScript cube = grid.grid[x, y];
		if (cube == null) return ".";
		string cell = cube.isSkull ? "S" : cube.isRandom ? "?" : cube.num.ToString();
		if (cube.isIce) cell += "i";
		if (cube.isBoom) cell += "b" + cube.bombCount.text;
		return (grid.locks[x, y] == 1 ? "L" : "") + cell;
	}
}
