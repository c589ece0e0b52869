// The scenes, as Unity's scene files would hold them: the game's objects, their components, tags and the references the code reads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example {
	public static partial class Scenes {
		/// <summary>Builds the named scene; false for a scene the example does not hold.</summary>
		public static bool Build(string name) {
			// Engine.SceneBuilder calls this for every scene load; an unknown name returns false
			// and builds nothing.
			switch(name) {
				case "StartScreen": StartScreen(); return true;
				case "Bedroom": Bedroom(); return true;
				case "Levels": LevelsScene(); return true;
				case "QRScan": QRScan(); return true;
				case "HookADuck": HookADuck(); return true;
				case "Editor": Editor(); return true;
				default: return false;
			}
		}

		/// <summary>A blank sound of the given name and length.</summary>
		static AudioClip Clip(string name, float seconds) { return new AudioClip { name = name, length = seconds }; }

		/// <summary>A prefab: an asset object outside the scene, which Instantiate copies.</summary>
		static GameObject Prefab(string name, params Type[] components) {
			GameObject go = null;
			// Made inside Engine.Build, then handed to Engine.MarkAsset, whose result is the
			// prefab returned.
			Engine.Build(() => go = Host.Make(name, null, components));
			return Engine.MarkAsset(go);
		}

		/// <summary>Common's art library: a sprite, colour and one-shot explosion for each bubble colour.</summary>
		static void CommonAssets(Common common) {
			// Each key is a field of Common.SpriteLibrary and loses its leading underscore for the
			// asset names, so "_blue" gives "blueBubble", "blueRelocate", "blueExplosion" and
			// "blueNova".
			var colours = new Dictionary<string, Color> { { "_blue", Color.blue }, { "_green", Color.green }, { "_orange", new Color(1, 0.5f, 0) }, { "_pink", new Color(1, 0.5f, 0.7f) }, { "_purple", new Color(0.5f, 0, 0.5f) }, { "_red", Color.red }, { "_yellow", Color.yellow } };
			foreach(var pair in colours) {
				// GetField with no flags finds public fields only, so each key must name a public
				// field of that type.
				var assets = (Common.SpriteLibrary.Assets)typeof(Common.SpriteLibrary).GetField(pair.Key).GetValue(common.spriteLibrary);
				string name = pair.Key.TrimStart('_');
				assets._bubble = new Sprite { name = name + "Bubble" };
				assets._relocate = new Sprite { name = name + "Relocate" };
				assets._colour = pair.Value;
				// The small explosion keeps only the burst's ParticleSystem, while the nova keeps
				// the whole object.
				assets._smallExplosion = Burst(name + "Explosion").GetComponent<ParticleSystem>();
				assets._novaExplosion = Burst(name + "Nova");
			}
		}

		static GameObject MainCamera(bool orthographic) {
			// The MainCamera tag is what Camera.main looks for; the camera sits at z = -10 with
			// its AudioListener.
			GameObject cam = Host.Make("Main Camera", null, typeof(Camera), typeof(AudioListener));
			cam.tag = "MainCamera";
			cam.GetComponent<Camera>().orthographic = orthographic;
			cam.transform.position = new Vector3(0, 0, -10);
			return cam;
		}

		static void EventSystem() {
			Host.Make("EventSystem", null, typeof(UnityEngine.EventSystems.EventSystem), typeof(StandaloneInputModule));
		}

		/// <summary>The loading overlay every scene has: splash, balloons and the preloader panel.</summary>
		static void Preloader(Transform canvas) {
			var pre = Host.Add<ScenePreloader>("ScenePreloader", canvas);
			pre._texts = new[] { "Loading..." };
			pre._splashscreen = Host.Make("Splash", pre.transform, typeof(UnityEngine.UI.Image), typeof(OnEnableFX));
			pre._preloader = Host.Make("Preloader", pre.transform, typeof(UnityEngine.UI.Image), typeof(OnEnableFX), typeof(PulsateFX));
			// The preloader panel starts hidden while the splash stays active.
			pre._preloader.SetActive(false);
			pre._balloons = Host.Make("Balloons", pre.transform);
			// Each balloon is its own _vertical; _horizontal is a Sway child and _rotate a Tilt
			// grandchild holding the Image and TwinkleFX.
			for(int i = 0; i < 3; i++) {
				var balloon = Host.Add<BalloonModule>("Balloon" + i, pre._balloons.transform);
				balloon._vertical = balloon.transform;
				balloon._horizontal = Host.Make("Sway", balloon.transform).transform;
				balloon._rotate = Host.Make("Tilt", balloon._horizontal, typeof(UnityEngine.UI.Image), typeof(TwinkleFX)).transform;
			}
			// Placeholders come last, so nothing set above is replaced.
			Host.FillPlaceholders(pre.gameObject);
		}

		/// <summary>The chapter carousel: a button a chapter ("Chapter_C") on a scrolling panel; the one nearest the centre is in the spotlight.</summary>
		static void ChapterCarousel(Transform window) {
			// Chapter pages are 400 wide: with three chapters the panel is 1200 wide and the
			// buttons sit at x 0, 400 and 800.
			var snap = Host.Add<ScrollSnap>("ScrollSnap", window);
			snap._RectPanel = Host.Add<UnityEngine.UI.ScrollRect>("ChapterScroll", snap.transform);
			((RectTransform)snap._RectPanel.transform).sizeDelta = new Vector2(400, 400);
			snap.ScrollPanel = (RectTransform)Host.Make("ChapterPanel", snap._RectPanel.transform, typeof(RectTransform)).transform;
			snap._RectPanel.content = snap.ScrollPanel;
			snap._center = (RectTransform)Host.Make("Centre", snap.transform, typeof(RectTransform)).transform;
			// LevelManager.Instance must already be set here; Bedroom, which calls this, makes no
			// LevelManager of its own.
			int chapters = LevelManager.Instance._chapters.Count;
			snap.ScrollPanel.sizeDelta = new Vector2(400 * chapters, 400);
			// One button a chapter, indexed by chapter number, the same number each button keeps
			// in _chapter.
			snap._Bttn = new UnityEngine.UI.Button[chapters];
			for(int c = 0; c < chapters; c++) {
				GameObject button = Host.Make("Chapter_" + c, snap.ScrollPanel, typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button), typeof(ChapterSelectionButton));
				((RectTransform)button.transform).anchoredPosition = new Vector2(400 * c, 0);
				button.GetComponent<UnityEngine.UI.Image>().sprite = new Sprite { name = "Chapter" + c };
				var chapter = button.GetComponent<ChapterSelectionButton>();
				chapter._chapter = c;
				chapter._scroll = snap._RectPanel;
				// Each button gets its own blank sprite named "ChapterLocked".
				chapter._spriteLoock = new Sprite { name = "ChapterLocked" };
				snap._Bttn[c] = button.GetComponent<UnityEngine.UI.Button>();
			}
		}

		/// <summary>One chapter's level map: a pedestal a level ("Level_C_L", its button OnClick) and the avatar.</summary>
		static RectTransform LevelMap(int chapter, UnityEngine.UI.ScrollRect scroll, UnityEngine.UI.Image background) {
			// The map hangs under the level ScrollRect's object and shares one background image
			// with the other chapters' maps.
			var map = Host.Add<LevelMap>("Chapter" + chapter + "Map", scroll.transform);
			map._chapter = chapter;
			map._scroll = scroll;
			map._backgroundShared = background;
			int levels = LevelManager.Instance._chapters[chapter]._levels.Count;
			for(int l = 0; l < levels; l++) {
				var pedestal = Host.Add<LevelSelectionButton>("Level_" + chapter + "_" + l, map.transform);
				pedestal._chapterLevel = new ChapterLevel(chapter, l);
				// Scroll positions spread evenly from 0 to 1: five levels give 0, 0.25, 0.5, 0.75
				// and 1; a single level takes 0, which keeps the division off zero.
				pedestal._scrollLocation = levels > 1 ? (float)l / (levels - 1) : 0;
				// Pedestals zigzag upward: x alternates between -100 and 100 and y climbs 250 a
				// level, so level 3 sits at (100, 750).
				pedestal.transform.localPosition = new Vector3((l % 2) * 200 - 100, l * 250, 0);
				map._pedestals.Add(pedestal);
				// Each pedestal is filled as it is made, before the map's own fill below.
				Host.FillPlaceholders(pedestal.gameObject);
			}
			var avatar = Host.Add<AvatarBox>("Avatar", map.transform);
			map._mapConversation.Interactions.Add(new DialogueManager.DialogueInteraction { Character = DialogueManager.Character.Selnorio, text = "A new chapter to explore!" });
			Host.FillPlaceholders(map.gameObject);
			// Filled while still active, then hidden; Bedroom adds the returned transform to
			// ui.chapters.
			map.gameObject.SetActive(false);
			return (RectTransform)map.transform;
		}

		/// <summary>The small effect components the hub's art carries.</summary>
		static void Decorations(Transform canvas) {
			Transform art = Host.Make("Decorations", canvas).transform;
			Host.Make("Title", art, typeof(UnityEngine.UI.Image), typeof(OnEnableFX_Wiggle), typeof(PulsateFX));
			Host.Make("Sparkle", art, typeof(UnityEngine.UI.Image), typeof(Glitter), typeof(OnEnableFX_Rotate)).GetComponent<Glitter>()._colours = new[] { Color.white, Color.yellow, Color.cyan };
			Host.Make("Banner", art, typeof(UnityEngine.UI.Image), typeof(OnEnableFX_Move));
			Host.Make("Border", art, typeof(UnityEngine.UI.Image), typeof(ParallaxBorder));
			Host.Make("Video", art, typeof(UnityEngine.UI.RawImage), typeof(UnityEngine.Video.VideoPlayer), typeof(StreamVideo));
			Host.FillPlaceholders(art.gameObject);
		}

		/// <summary>The boot scene: what is kept across scenes, and the start screen that moves on to the Bedroom.</summary>
		static void StartScreen() {
			MainCamera(true);

			GameObject audioPrefab = Prefab("AudioPrefab", typeof(AudioSource), typeof(AudioPrefab));
			// The audio prefab's _soruce points at the AudioSource on the same prefab.
			audioPrefab.GetComponent<AudioPrefab>()._soruce = audioPrefab.GetComponent<AudioSource>();
			var audio = Host.Add<AudioManager>("AudioManager");
			audio._source = audio.gameObject.AddComponent<AudioSource>();
			// The music source loops; the tracks are blank clips whose lengths are in seconds,
			// e.g. 30 for the victory track.
			audio._source.loop = true;
			audio._prefab = audioPrefab;
			audio._backgroundMenu = Clip("MenuTrack", 120);
			audio._backgroundGame = Clip("GameTrack", 120);
			audio._backgroundVictory = Clip("VictoryTrack", 30);
			audio._backgroundBoss = Clip("BossTrack", 120);
			audio._pops = new[] { Clip("Pop1", 0.3f), Clip("Pop2", 0.3f), Clip("Pop3", 0.3f) };
			audio._swoosh = new[] { Clip("Swoosh1", 0.4f), Clip("Swoosh2", 0.4f) };
			// The five sound fields are set through public field lookup by name, each a 0.5-second
			// clip named without its underscore, so "_aim" gives "aim".
			foreach(string sfx in new[] { "_switch", "_stuck", "_fall", "_aim", "_unlock" }) typeof(AudioManager).GetField(sfx).SetValue(audio, Clip(sfx.TrimStart('_'), 0.5f));

			var levels = Host.Add<LevelManager>("LevelManager");
			// The levels are loaded in this boot scene; Bedroom and its carousel read the chapters
			// through LevelManager.Instance.
			Levels.Load(levels);

			Transform canvas = Host.Make("Canvas", null, typeof(Canvas)).transform;
			Host.Add<StartScreen>("StartScreen", canvas);
			Preloader(canvas);
			// Besides the preloader, only the SceneLoadManager is filled; AudioManager and
			// LevelManager keep just what is set above.
			Host.FillPlaceholders(Host.Add<SceneLoadManager>("SceneLoadManager", canvas).gameObject);
		}

		static RewardsServer _rewardsServer;
		/// <summary>The rewards server stand-in, started with the first QRScan scene, on this machine; the codes it has given are kept in the data folder.</summary>
		public static string RewardsServerUrl {
			get {
				// Made on first use only, so later QRScan loads reuse one server; the spent-codes
				// path takes persistentDataPath at that moment, while codes.json is read from
				// beside the program.
				if(_rewardsServer == null) _rewardsServer = new RewardsServer(System.IO.Path.Combine(AppContext.BaseDirectory, "RewardsServer", "codes.json"), System.IO.Path.Combine(Application.persistentDataPath, "RewardsServer-spent.txt"));
				return _rewardsServer.Url;
			}
		}

		/// <summary>The QR reward scanner: the camera's reader, and the prompts that show each reward.</summary>
		static void QRScan() {
			MainCamera(true);
			EventSystem();
			// The same managers as Bedroom's, without the gummy packs.
			GameObject managers = Host.Make("Managers", null, typeof(PlayerManager), typeof(LivesManager), typeof(GlobalController), typeof(IAPManager), typeof(Common));
			CommonAssets(managers.GetComponent<Common>());
			Host.FillPlaceholders(managers);

			var qr = Host.Add<QRManager>("QRManager");
			// The reader is a child of QRManager; the scan command finds it as the scene's
			// QRCodeDecodeController.
			qr.e_qrController = Host.Add<QRCodeDecodeController>("QRCodeDecodeController", qr.transform);
			// Reading this property starts the rewards server if none runs yet.
			qr._serverUrl = RewardsServerUrl;

			Transform canvas = Host.Make("Canvas", null, typeof(Canvas)).transform;
			CommonUI(canvas);
			PurchaseEffects(canvas);
			Preloader(canvas);
		}

		/// <summary>The hub.</summary>
		static void Bedroom() {
			// Unlike the other scenes built here, the hub's camera is perspective.
			GameObject cam = MainCamera(false);
			EventSystem();

			GameObject managers = Host.Make("Managers", null, typeof(PlayerManager), typeof(LivesManager), typeof(GlobalController), typeof(IAPManager), typeof(Common));
			CommonAssets(managers.GetComponent<Common>());
			// Each pack is (amount, price, store ID), and the name is built from the amount, e.g.
			// "50 Gummies" at 3.99.
			var packs = new[] { (10, 0.99f, "gummies_a"), (50, 3.99f, "gummies_b"), (100, 6.99f, "gummies_c"), (500, 24.99f, "gummies_d") };
			foreach(var pack in packs)
				managers.GetComponent<Common>().gummyItemList.Add(new Common.GummyItem { name = pack.Item1 + " Gummies", amount = pack.Item1, price = pack.Item2, storeID = pack.Item3 });
			Host.FillPlaceholders(managers);

			Transform canvas = Host.Make("Canvas", null, typeof(Canvas)).transform;
			CommonUI(canvas);

			PurchaseEffects(canvas);

			var dialogue = Host.Add<DialogueManager>("DialogueManager", canvas);
			// One CharacterDialogue for each Character value, named by its enum name.
			foreach(DialogueManager.Character c in Enum.GetValues(typeof(DialogueManager.Character)))
				dialogue.Characters.Add(new DialogueManager.CharacterDialogue { Name = c.ToString() });
			Host.FillPlaceholders(dialogue.gameObject);

			var ui = Host.Add<BedroomUI>("BedroomUI", canvas);
			ui._mainWindow = Host.Make("MainWindow", ui.transform);
			var play = Host.Add<ButtonSFX>("PlayButton", ui._mainWindow.transform);
			// The play button calls ButtonPlayGame on BedroomUI through a persistent listener.
			play._OnClick.AddPersistentListener(ui, "ButtonPlayGame");
			ui._chapterSelectWindow = Host.Make("ChapterWindow", ui.transform);
			// The chapter and level windows are built in full and then hidden, leaving the main
			// window showing.
			ChapterCarousel(ui._chapterSelectWindow.transform);
			ui._chapterSelectWindow.SetActive(false);
			ui._levelSelectWindow = Host.Make("LevelWindow", ui.transform);
			ui._levelRect = Host.Add<UnityEngine.UI.ScrollRect>("LevelScroll", ui._levelSelectWindow.transform);
			var mapBackground = Host.Add<UnityEngine.UI.Image>("MapBackground", ui._levelSelectWindow.transform);
			// One map per loaded chapter, all sharing the level ScrollRect and the background
			// image.
			for(int c = 0; c < LevelManager.Instance._chapters.Count; c++) ui.chapters.Add(LevelMap(c, ui._levelRect, mapBackground));
			ui._levelSelectWindow.SetActive(false);
			// One fill covers BedroomUI and everything under it, the hidden windows included,
			// since the search takes inactive objects too.
			Host.FillPlaceholders(ui.gameObject);
			Host.Add<UIProgression>("UIProgression", canvas);

			var input = Host.Add<BedroomInput>("BedroomInput");
			input.cam = cam.transform;
			input.mainTransform = Host.Make("MainView", null).transform;
			// The main view starts where the camera is, at (0, 0, -10); the shelf and shop views
			// stay at the origin.
			input.mainTransform.position = cam.transform.position;
			input.shelfTransform = Host.Make("ShelfView", null).transform;
			input.shopTransform = Host.Make("ShopView", null).transform;
			// currentCamPos stays null; other empty references get blanks.
			Host.FillPlaceholders(input.gameObject, "currentCamPos");

			var customise = Host.Add<CustomiseManager>("CustomiseManager");
			// Glasses and hats are three blank sprites each, the first named "NoGlasses" and
			// "NoHat".
			customise._glasses = new[] { new Sprite { name = "NoGlasses" }, new Sprite { name = "RoundGlasses" }, new Sprite { name = "StarGlasses" } };
			customise._hats = new[] { new Sprite { name = "NoHat" }, new Sprite { name = "Crown" }, new Sprite { name = "Bow" } };
			Host.FillPlaceholders(customise.gameObject);
			var picker = Host.Add<CharacterMenuScript>("CharacterPicker", canvas);
			for(int i = 0; i < 3; i++) {
				// Three waypoints at x -300, 0 and 300, in that order.
				var waypoint = (RectTransform)Host.Make("Character" + i, picker.transform, typeof(RectTransform)).transform;
				waypoint.localPosition = new Vector3(300 * i - 300, 0, 0);
				picker.waypoints.Add(waypoint);
			}
			Host.FillPlaceholders(picker.gameObject);
			Host.Add<QRSequence>("QRSequence", canvas);
			Spinner(canvas);

			Decorations(canvas);
			Preloader(canvas);
		}
	}
}
