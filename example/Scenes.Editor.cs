// The level editor's scene, as the editor would open it: the Grid settings, a LevelManager holding one level, and a BubbleScript cell for each position of that level.
using System;
using UnityEngine;

namespace Example {
	public static partial class Scenes {
		static void Editor() {
			MainCamera(true);
			GameObject holder = Host.Make("LevelManager", null, typeof(LevelManager), typeof(Common));
			var levels = holder.GetComponent<LevelManager>();
			Levels.Load(levels);
			CommonAssets(holder.GetComponent<Common>());
			var chosen = new ChapterLevel(Math.Max(GlobalController.activeChapter, 0), Math.Max(GlobalController.activeLvl, 0));
			LevelManager.Level level = levels.LoadAndGetData(chosen);

			var grid = Host.Add<Grid>("Grid");
			grid.tag = "GridSetup";
			grid.ChapterNumber = chosen.chapter;
			grid.LevelNumber = chosen.level;
			grid.numberOfRows = level.numberOfRows;
			grid.numberOfBubblesAllowed = level.numberOfBubblesAllowed;
			grid.gameMode = level.gameMode;
			grid.groupColours = level.groupColours;
			grid.startingColours = level.startingColours;
			// The editor's grid shares the level's cells, so an edit shows in both.
			grid.gridList = levels.GetLevelClassAs2DList();

			var blank = new Sprite { name = "Empty" };
			for(int y = 0; y < level.bubbles.Count; y++) {
				for(int x = 0; x < level.bubbles[y].row.Count; x++) {
					var cell = Host.Add<BubbleScript>("Cell_" + y + "_" + x, grid.transform);
					Host.Make("Bubble", cell.transform, typeof(SpriteRenderer));
					Host.Make("Spec", cell.transform, typeof(TextMesh), typeof(MeshRenderer));
					cell.positionInGrid = new Vector2(x, y);
					cell.colour = (GeneralScript.Groups)level.bubbles[y].row[x].colour;
					cell.special = (GeneralScript.Specials)level.bubbles[y].row[x].special;
					cell.positional = (GeneralScript.Positional)level.bubbles[y].row[x].positional;
					cell._null = blank;
				}
			}
			Host.FillPlaceholders(grid.gameObject, "presetBubble", "level", "sprite", "txt");
		}
	}
}
