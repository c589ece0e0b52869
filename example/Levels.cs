// The level files the game ships, handed to LevelManager as a scene file's TextAsset references would be.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example {
	static class Levels {
		/// <summary>The levels folder beside the game's scripts: one folder a chapter, one JSON file a level, in name order.</summary>
		public static string Folder {
			get {
				for(string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir)) {
					string candidate = Path.Combine(dir, "src", "Levels");
					if(Directory.Exists(candidate)) return candidate;
				}
				return null;
			}
		}

		public static void Load(LevelManager levels) {
			string folder = Folder;
			if(folder == null) return;
			foreach(string chapter in Directory.GetDirectories(folder).OrderBy(d => d, System.StringComparer.Ordinal)) {
				var c = new LevelManager.Levels();
				foreach(string file in Directory.GetFiles(chapter, "*.json").OrderBy(f => f, System.StringComparer.Ordinal))
					c._levels.Add(new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) });
				levels._chapters.Add(c);
				levels._chapterNames.Add("Chapter " + levels._chapters.Count);
			}
		}
	}
}
