// The start: plays the host's part for the game's scripts. It builds each scene from the game's classes,
// runs the player loop on the simulated clock, and takes typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example {
	static class Program {
		const string Usage = "commands: wait S | press X Y | move X Y | release [X Y] | tap X Y | click OBJECT METHOD [ARG] | scene | grid | scan TEXT | tilt X Y | quit";

		/// <summary>
		/// Flags take the next argument; --help prints and exits; any other argument names the
		/// command file, a later one replacing an earlier.
		/// </summary>
		static int Main(string[] args) {
			string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bubblegame");
			string script = null, first = "StartScreen";
			for(int i = 0; i < args.Length; i++) {
				if(args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else if(args[i] == "--scene" && i + 1 < args.Length) first = args[++i];
				else if(args[i] == "--help") { Console.WriteLine("dotnet run --project example [--data DIR] [--scene NAME] [COMMAND-FILE]\n" + Usage); return 0; }
				else script = args[i];
			}

			// Set before the first scene is built, since building the QRScan scene reads this path
			// for the rewards server's spent-codes file.
			Application.persistentDataPath = Path.GetFullPath(data);
			// Plain messages print as they are; other kinds carry their type first, e.g.
			// "[Warning] text".
			Debug.Output = (type, message) => Console.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + message);
			// Must be set before LoadSceneNow, as the engine asks Scenes.Build for every scene it
			// loads, the first one included.
			Engine.SceneBuilder = Scenes.Build;
			// The level editor's scene opens as the editor opens it, in edit mode.
			Engine.EditMode = first == "Editor";
			Engine.LoadSceneNow(first);

			TextReader input = script == null ? Console.In : new StreamReader(script);
			string line;
			// The quit flag is checked before each read, so once it is set no further line is
			// read.
			while(!Engine.QuitRequested && (line = input.ReadLine()) != null) {
				line = line.Trim();
				if(line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				// Empty entries are dropped so extra spaces make no empty words; a bad number or a
				// missing word throws inside Run, prints as "error:" and the loop goes on with the
				// next line.
				try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
				catch(Exception e) { Console.WriteLine("error: " + e.Message); }
			}
			return 0;
		}

		/// <summary>
		/// Invariant culture, so "0.5" parses the same under a locale that writes a decimal comma.
		/// </summary>
		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>
		/// Each input command changes Input and then runs one Engine.Step, so the scripts see the
		/// change on a new frame.
		/// </summary>
		static void Run(string[] w) {
			switch(w[0]) {
				case "wait": Engine.Run(F(w[1])); break;
				case "move": Input.mousePosition = new Vector3(F(w[1]), F(w[2])); Engine.Step(); break;
				case "press": Input.mousePosition = new Vector3(F(w[1]), F(w[2])); Input.SetButton(true); Engine.Step(); break;
				case "release":
					// Without coordinates the pointer is released where it last was.
					if(w.Length > 2) Input.mousePosition = new Vector3(F(w[1]), F(w[2]));
					Input.SetButton(false); Engine.Step(); break;
				// Two steps: the button is down on the first and up on the second.
				case "tap":
					Input.mousePosition = new Vector3(F(w[1]), F(w[2]));
					Input.SetButton(true); Engine.Step();
					Input.SetButton(false); Engine.Step(); break;
				// Words after the method name are rejoined into one argument: "click Panel Say two
				// words" passes "two words".
				case "click": Click(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
				case "scene": PrintScene(); break;
				case "grid": PrintGrid(); break;
				case "scan": Scan(string.Join(" ", w.Skip(1))); break;
				case "tilt": Input.acceleration = new Vector3(F(w[1]), F(w[2]), 0); Engine.Step(); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine(Usage); break;
			}
		}

		/// <summary>What a UI button does: calls the method on the components of the active object of that name.</summary>
		static void Click(string objectName, string method, string arg) {
			// The first active match in Engine.AllObjects order wins; inactive objects of that
			// name are passed over.
			GameObject go = Engine.AllObjects().FirstOrDefault(g => g.name == objectName && g.activeInHierarchy);
			if(go == null) { Console.WriteLine("no active object named " + objectName); return; }
			bool called = false;
			foreach(MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) {
				// A method taking no parameter, or one when an argument is given, is preferred;
				// failing that a one-parameter PointerEventData method is taken, so pointer
				// handlers can be clicked without an argument.
				MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1))
					?? mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(PointerEventData));
				if(m == null) continue;
				object[] args = m.GetParameters().Length == 0 ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
				// Exceptions from the method itself are logged, so the other components are still
				// called and the command loop prints no "error:".
				try { m.Invoke(mb, args); }
				catch(TargetInvocationException e) { Debug.LogException(e.InnerException); }
				called = true;
			}
			if(!called) Console.WriteLine("no method " + method + " on " + objectName);
			Engine.Step();
		}
		/// <summary>
		/// A pointer event ignores the argument and takes the current mouse position; a GameObject
		/// is found by name, active or not, or is null; enums ignore case; "3" for an int parameter
		/// gives 3.
		/// </summary>
		static object Convert(string arg, Type t) {
			if(t == typeof(PointerEventData)) return new PointerEventData { position = Input.mousePosition };
			if(t == typeof(string)) return arg;
			if(t == typeof(GameObject)) return Engine.AllObjects().FirstOrDefault(g => g.name == arg);
			if(t.IsEnum) return Enum.Parse(t, arg, true);
			if(t == typeof(bool)) return bool.Parse(arg);
			return System.Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
		}

		/// <summary>What the camera reads: the QR reader of the scene reports the text.</summary>
		static void Scan(string text) {
			var reader = UnityEngine.Object.FindObjectOfType<QRCodeDecodeController>();
			if(reader == null) { Console.WriteLine("no QR reader in this scene"); return; }
			reader.Scan(text);
			Engine.Step();
		}

		/// <summary>The board: a line a row, a letter a colour group, '.' an empty cell; then the score and the shots left.</summary>
		static void PrintGrid() {
			// Only the editor scene holds a Grid; there the level's data prints instead of a play
			// board.
			if(UnityEngine.Object.FindObjectOfType<Grid>() != null) { PrintLevelData(); return; }
			if(InGameGrid.Instance == null) { Console.WriteLine("no board in this scene"); return; }
			var rows = InGameGrid.Instance.gridList;
			// Rows after the last one holding a coloured cell are not printed; on an empty board
			// this is -1 and only the score line appears.
			int last = rows.FindLastIndex(r => r.Exists(c => c.colour != GeneralScript.Groups.None));
			for(int y = 0; y <= last; y++) {
				var cells = rows[y].ConvertAll(c => c.colour == GeneralScript.Groups.None ? "." : c.colour == GeneralScript.Groups.Random ? "?" : c.colour.ToString());
				Console.WriteLine((y % 2 == 0 ? "" : " ") + string.Join(" ", cells));
			}
			Console.WriteLine("score " + GeneralScript.Instance.GetScore() + ", shots " + GameplayManager.Instance.GetRemainingBubbles());
		}

		/// <summary>In the editor: the level's cells, a colour letter ('.' empty), then ":special" and "@positional" where set.</summary>
		static void PrintLevelData() {
			var rows = GameObject.Find("LevelManager").GetComponent<LevelManager>()._Level.bubbles;
			for(int y = 0; y < rows.Count; y++) {
				var cells = rows[y].row.ConvertAll(b => {
					GridItem g = b.gridItem;
					string c = g.colour == GeneralScript.Groups.None ? "." : g.colour == GeneralScript.Groups.Random ? "?" : g.colour.ToString();
					if(g.special != GeneralScript.Specials.None) c += ":" + g.special;
					if(g.positional != GeneralScript.Positional.None) c += "@" + g.positional;
					return c;
				});
				Console.WriteLine((y % 2 == 0 ? "" : " ") + string.Join(" ", cells));
			}
		}

		static void PrintScene() {
			Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
			AudioSource music = AudioManager.Instance != null ? AudioManager.Instance._source : null;
			Console.WriteLine("music " + (music != null && music.isPlaying ? music.clip.name + " at volume " + music.volume.ToString("0.00", CultureInfo.InvariantCulture) : "none") + ", listener volume " + AudioListener.volume.ToString("0.00", CultureInfo.InvariantCulture));
			foreach(GameObject root in Engine.AllObjects().Where(g => g.transform.parent == null)) Print(root, 1);
		}
		static void Print(GameObject go, int depth) {
			// An object switched off by itself is left out together with everything beneath it.
			if(!go.activeSelf) return;
			// Text, TextMesh and Image show their text or sprite name when non-empty; other
			// components show their type name, and transforms are left out.
			var comps = go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c =>
				c is UnityEngine.UI.Text t && t.text != "" ? "Text \"" + t.text + "\"" : c is TextMesh m && m.text != "" ? "TextMesh \"" + m.text + "\"" :
				c is UnityEngine.UI.Image i && i.sprite != null && i.sprite.name != "" ? "Image \"" + i.sprite.name + "\"" : c.GetType().Name);
			// Two spaces of indent a level, roots at two; the tag follows '#' unless it is
			// "Untagged".
			Console.WriteLine(new string(' ', depth * 2) + go.name + (go.tag != "Untagged" ? " #" + go.tag : "") + " [" + string.Join(", ", comps) + "]");
			foreach(Transform ch in go.transform) Print(ch.gameObject, depth + 1);
		}
	}
}
