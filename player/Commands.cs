using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GamePlayer
{
	/// <summary>
	/// Reads one command a line and feeds it to the engine as input for the frames it runs:
	/// frames N, key K, hold K N, click/rclick/dclick NAME, hover NAME, type NAME TEXT, scroll D, until TEXT N, show.
	/// </summary>
	public class Commands
	{
		// Where the mouse rests while the pointer is on the UI: no world object lies under it.
		static readonly Vector3 OffBoard = new Vector3(-100000f, -100000f, 0f);
		readonly List<string> log = new List<string>();
		static Commands current;
		// UI events for the next frame: they run after its Start calls and before Update, as Unity's event system does.
		static Action pending;
		GameObject hovered;
		int errors, previousStart, commandStart;

		public bool Failed { get { return errors > 0 || Engine.ExceptionCount > 0; } }
		public bool Quit { get { return Engine.QuitRequested; } }
		public IReadOnlyList<string> Log { get { return log; } }

		/// <summary>Registers the scenes and prefabs, then loads the first scene ("Intro", the scene that holds the Intro script).</summary>
		public static Commands Start(string scene = "Intro")
		{
			Engine.Reset();
			if (current == null)
			{
				Engine.Logged += line => current.log.Add(line);
				Engine.StartsDone += () => { Action ui = pending; pending = null; ui?.Invoke(); };
			}
			Commands commands = current = new Commands();
			pending = null;
			Scenes.RegisterAll();
			Engine.LoadScene(scene);
			return commands;
		}

		public void Execute(string line)
		{
			int hash = line.IndexOf('#');
			if (hash >= 0) line = line.Substring(0, hash);
			line = line.Trim();
			if (line.Length == 0) return;
			Console.WriteLine("> " + line);
			previousStart = commandStart;
			commandStart = log.Count;
			string[] parts = line.Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				switch (parts[0])
				{
					case "frames": Frames(Number(arg)); break;
					case "key": Hold(arg, 1); break;
					case "hold": { string[] a = arg.Split(' '); Hold(a[0], Number(a.Length > 1 ? a[1] : "")); break; }
					case "click": Click(arg, 0, Rest); break;
					case "rclick": Click(arg, 1, Rest); break;
					case "dclick": Click(arg, 0, Rest); Click(arg, 0, 1); break;
					case "hover": Hover(Target(arg)); Frames(1); break;
					case "type": Type(arg); break;
					case "scroll": Engine.Scroll = float.Parse(arg, CultureInfo.InvariantCulture); Frames(1); break;
					case "until": Until(arg); break;
					case "show": Show(); break;
					default: throw new CommandException("unknown command '" + parts[0] + "'");
				}
			}
			catch (CommandException e) { Error(e.Message); }
			catch (FormatException) { Error("bad argument in '" + line + "'"); }
		}

		void Error(string message) { errors++; Console.WriteLine("error: " + message); }

		static int Number(string s)
		{
			if (!int.TryParse(s, out int n) || n < 0) throw new CommandException("expected a number, got '" + s + "'");
			return n;
		}

		public void Frames(int n)
		{
			for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
		}

		void Hold(string keyName, int frames)
		{
			if (!Enum.TryParse(keyName, true, out KeyCode key) || int.TryParse(keyName, out _))
				throw new CommandException("unknown key '" + keyName + "'");
			Engine.SetKey(key, true);
			Frames(Math.Max(frames, 1));
			Engine.SetKey(key, false);
		}

		/// <summary>The active object named NAME, else the one whose name ends with NAME.</summary>
		public static GameObject Find(string name)
		{
			List<GameObject> active = Engine.SceneObjects.Where(g => g.activeInHierarchy).ToList();
			return active.FirstOrDefault(g => g.name == name) ?? active.FirstOrDefault(g => g.name.EndsWith(name, StringComparison.Ordinal));
		}

		static GameObject Target(string name)
		{
			GameObject g = Find(name);
			if (g == null) throw new CommandException("no active object named '" + name + "'");
			return g;
		}

		static bool IsUI(GameObject g) { return g.transform is RectTransform; }

		void Hover(GameObject target)
		{
			GameObject previous = hovered;
			hovered = IsUI(target) ? target : null;
			Engine.PointerOverUI = hovered != null;
			Engine.MousePosition = hovered != null ? OffBoard : new Vector3(target.transform.position.x, target.transform.position.z, 0);
			if (previous != null && previous != target) pending += () => Pointer<IPointerExitHandler>(previous, h => h.OnPointerExit(new PointerEventData()));
			if (previous != target && hovered != null) pending += () => Pointer<IPointerEnterHandler>(target, h => h.OnPointerEnter(new PointerEventData()));
		}

		static void Pointer<T>(GameObject g, Action<T> call)
		{
			foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>())
				if (mb is T handler && mb.enabled) Engine.Run(() => call(handler));
		}

		// Frames the mouse rests over a world object before a press, as a hand takes it there first; presses of
		// separate clicks are then far enough apart (0.2 s) not to make a double click. On the UI it rests one frame.
		const int Rest = 3;

		void Click(string name, int button, int rest)
		{
			GameObject target = Target(name);
			Hover(target);
			Frames(IsUI(target) ? 1 : rest);
			if (IsUI(target)) pending += () =>
			{
				PointerEventData data = new PointerEventData { button = button == 0 ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right };
				Pointer<IPointerClickHandler>(target, h => h.OnPointerClick(data));
				Button b = target.GetComponent<Button>();
				if (b != null && button == 0)
				{
					if (b.interactable && b.enabled) Engine.Run(b.onClick.Invoke);
					else Console.WriteLine("(" + target.name + " is not interactable)");
				}
			};
			KeyCode mouse = KeyCode.Mouse0 + button;
			Engine.SetKey(mouse, true);
			Frames(1);
			Engine.SetKey(mouse, false);
		}

		void Type(string arg)
		{
			string[] a = arg.Split(new[] { ' ' }, 2);
			InputField field = Target(a[0]).GetComponent<InputField>();
			if (field == null) throw new CommandException("'" + a[0] + "' has no InputField");
			pending += () => Engine.Run(() => { field.text = a.Length > 1 ? a[1] : ""; field.onValueChanged.Invoke(field.text); });
			Frames(1);
		}

		void Until(string arg)
		{
			int space = arg.LastIndexOf(' ');
			if (space < 0) throw new CommandException("until needs a text and a number of frames");
			string text = arg.Substring(0, space).Trim();
			// What the command before this one logged counts too: it may have shown the text already.
			int max = Number(arg.Substring(space + 1)), start = previousStart;
			for (int i = 0; i <= max; i++)
			{
				if (log.Skip(start).Any(l => l.Contains(text)) || Texts().Any(t => t.text.Contains(text))) return;
				if (i < max) { Frames(1); System.Threading.Thread.Sleep(5); } // the other player's messages come in real time
				if (Engine.QuitRequested) return;
			}
			throw new CommandException("'" + text + "' did not show within " + max + " frames");
		}

		static IEnumerable<Text> Texts()
		{
			return Engine.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Text>()).Where(t => t != null && t.enabled);
		}

		void Show()
		{
			Console.WriteLine("scene: " + Engine.CurrentScene);
			foreach (Text t in Texts())
				if (t.text.Length > 0) Console.WriteLine("  text " + t.name + ": " + t.text.Replace("\n", " / "));
			IEnumerable<string> buttons = Engine.SceneObjects.Where(g => g.activeInHierarchy && g.GetComponent<Button>() != null)
				.Select(g => g.name + (g.GetComponent<Button>().interactable ? "" : " (not interactable)"));
			Console.WriteLine("  buttons: " + string.Join(", ", buttons));
		}
	}

	class CommandException : Exception
	{
		public CommandException(string message) : base(message) { }
	}
}
