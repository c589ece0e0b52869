// The Levels scene, as its scene file would hold it: the play field, the gun, the managers, the overlay UI and the prefabs they instantiate.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

namespace Example {
	public static partial class Scenes {
		/// <summary>The world units of the game camera: 1920 pixels of screen are 19.2 units high.</summary>
		const float CameraSize = 9.6f;

		/// <summary>
		/// Sets the tag and hands back the same object, so a Make call can be tagged inside one
		/// expression.
		/// </summary>
		static GameObject Tagged(GameObject go, string tag) { go.tag = tag; return go; }

		/// <summary>The bubble prefab (Resources "Prefabs/BubblePrefab"): script, collider, effects and the "BubbleGraphic" child.</summary>
		static GameObject BubblePrefab() {
			// The root carries the collider, base script and effects. The children are made in the
			// Engine.Build callback. The child's name "BubbleGraphic" is looked up again by name,
			// here and in SpecialBubble, so renaming it would make Find return null.
			GameObject bubble = Prefab("BubblePrefab", typeof(CircleCollider2D), typeof(BubbleBaseScript), typeof(BubbleFXs));
			Engine.Build(() => {
				Host.Make("BubbleGraphic", bubble.transform, typeof(SpriteRenderer), typeof(SphereCollider));
				var fx = bubble.GetComponent<BubbleFXs>();
				fx._bubble = bubble.transform.Find("BubbleGraphic").GetComponent<SpriteRenderer>();
				fx._score = Host.Make("Score", bubble.transform, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
				var script = bubble.GetComponent<BubbleBaseScript>();
				// scoreTxt and fx._score point at one TextMesh, so both scripts write to the same
				// score label.
				script.scoreTxt = fx._score;
				script.Special = GeneralScript.Specials.None;
				// The three named fields stay null, as the scene file leaves them; every other
				// unset engine-type reference on the prefab's scripts gets a blank.
				Host.FillPlaceholders(bubble, "_sparkle", "sprite", "dropBubble");
			});
			bubble.tag = "Bubble";
			return bubble;
		}

		static void LevelsPrefabs() {
			// This call builds the registered bubble. SpecialBubble calls BubblePrefab again for
			// each special, so each special prefab is its own copy, not the registered one.
			Resources.Register("Prefabs/BubblePrefab", BubblePrefab());
			GameObject dropping = Prefab("DroppingBubble", typeof(Rigidbody2D), typeof(DroppingBubble));
			Engine.Build(() => Host.Make("Graphic", dropping.transform, typeof(SpriteRenderer)));
			Resources.Register("Prefabs/DroppingBubble", dropping);
		}

		static void LevelsScene() {
			// The Managers object made below must exist before CommonUI runs, because CommonUI
			// finds the IAPManager with FindObjectOfType to wire the shop's pack buttons.
			LevelsPrefabs();
			EventSystem();

			// The game camera carries the thrower: "Characters"/"SelnorioHoldThrow".
			GameObject cam = MainCamera(true);
			// An orthographic size is half the view's height, so 9.6 gives the 19.2-unit view that
			// CameraSize describes.
			cam.GetComponent<Camera>().orthographicSize = CameraSize;
			Transform characters = Host.Make("Characters", cam.transform).transform;
			// Characters sits 10 units along the camera's forward axis, in the camera's local
			// space, so it moves with the camera.
			characters.localPosition = new Vector3(0, 0, 10);
			GameObject thrower = Host.Make("SelnorioHoldThrow", characters, typeof(SkeletonAnimation), typeof(BoxCollider2D), typeof(SelnorioMouseOver));
			thrower.GetComponent<BoxCollider2D>().size = new Vector2(1.6f, 2f);
			// At local y -7.6 the thrower stands 2 units above the view's bottom edge at -9.6.
			thrower.transform.localPosition = new Vector3(0, -7.6f, 0);

			GameObject managers = Host.Make("Managers", null, typeof(PlayerManager), typeof(LivesManager), typeof(Common), typeof(IAPManager), typeof(EffectsManager));
			managers.GetComponent<EffectsManager>()._camera = cam.GetComponent<Camera>();
			CommonAssets(managers.GetComponent<Common>());
			// With no names to leave null, every unset blankable reference on all five manager
			// components is filled.
			Host.FillPlaceholders(managers);

			// The backdrop is laid out in pixels, on a root scaled to world units.
			Transform backdrop = Host.Make("Backdrop", null).transform;
			// At 0.01 a pixel is a hundredth of a unit, so a 1920-pixel-high layout under this
			// root spans 19.2 units, the camera's full view height.
			backdrop.localScale = Vector3.one * 0.01f;
			GameObject background = Host.Make("Background", backdrop, typeof(EnvironmentManager));
			var environment = background.GetComponent<EnvironmentManager>();
			environment.backgroundCam = cam.GetComponent<Camera>();
			environment.background = Host.Add<Image>("BackgroundImage", background.transform);
			// One ChapterAssets entry for each chapter LevelManager.Instance holds, each with one
			// named background sprite and a white colour; three chapters give entries Background0
			// to Background2.
			for(int c = 0; c < LevelManager.Instance._chapters.Count; c++)
				environment._ChapterAssets.Add(new EnvironmentManager.ChapterAssets { backgrounds = { new Sprite { name = "Background" + c } }, backgroundColours = { Color.white } });
			Host.FillPlaceholders(background);

			// The overlay canvas: one full-screen rect in screen pixels, for GeneralScript.screenSpace.
			GameObject canvas = Host.Make("Canvas", null, typeof(Canvas));
			// Make gave the canvas a RectTransform because Canvas is in its UI list, so this cast
			// holds.
			var screen = (RectTransform)canvas.transform;
			screen.sizeDelta = new Vector2(Screen.width, Screen.height);
			// Centring a screen-sized rect at half the width and height makes it span from (0,0)
			// to (Screen.width, Screen.height); on a 1080 by 1920 screen its centre is (540, 960).
			screen.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

			GameObject grid = Tagged(Host.Make("GridSetup", null, typeof(InGameGrid)), "GridSetup");
			var inGameGrid = grid.GetComponent<InGameGrid>();
			// Needs the Common on Managers, because PositionalPrefabs sets its padlock and
			// chainLink.
			PositionalPrefabs(inGameGrid, managers.GetComponent<Common>());
			inGameGrid.cam = cam;
			inGameGrid.cam1 = cam.transform;
			inGameGrid.background = background.transform;

			// Only a prefab here; GeneralScript gets it as wallPrefab and creates no wall itself
			// in this scene setup.
			GameObject wall = Prefab("Wall", typeof(BoxCollider2D));
			wall.tag = "Wall";

			GameObject manager = Tagged(Host.Make("Manager", null, typeof(GeneralScript), typeof(GameplayManager), typeof(LevelUI), typeof(EndLevelMenuScript)), "Manager");
			var general = manager.GetComponent<GeneralScript>();
			general.cam = cam.GetComponent<Camera>();
			general.screenSpace = screen;
			general.wallPrefab = wall;
			general.foam = Host.Make("Foam", null, typeof(FoamScript));
			// The foam is made off, so it starts hidden.
			general.foam.SetActive(false);
			// Five gun sprites: the cannon, then four named guns.
			general.GunSprites = new List<Sprite> { new Sprite { name = "Cannon" }, new Sprite { name = "GunA" }, new Sprite { name = "GunB" }, new Sprite { name = "GunC" }, new Sprite { name = "GunD" } };
			// A special is added only while the list's count equals its enum value, so each prefab
			// lands at the index of its Specials value. A value out of step with the count is
			// skipped rather than stored at another index.
			foreach(GeneralScript.Specials s in Enum.GetValues(typeof(GeneralScript.Specials)))
				if(s != GeneralScript.Specials.None && s <= GeneralScript.Specials.Last && general.specialBubbles.Count == (int)s) general.specialBubbles.Add(SpecialBubble(s));
			var end = manager.GetComponent<EndLevelMenuScript>();
			end._gameCamera = cam;
			end._background = background;
			end._characters = characters.gameObject;
			// FillPlaceholders fills null elements of existing arrays but never creates an array,
			// so the slots are sized here; each Sprite slot becomes a blank named by field and
			// index, "_ballbags0" to "_ballbags3".
			manager.GetComponent<LevelUI>()._ballbags = new Sprite[4];
			Host.FillPlaceholders(manager);

			GameObject gun = Tagged(Host.Make("Gun", null, typeof(SpawnScript)), "Gun");
			var spawn = gun.GetComponent<SpawnScript>();
			spawn._gameCamera = cam.GetComponent<Camera>();
			spawn.SelnorioHoldThrow = thrower.GetComponent<SkeletonAnimation>();
			spawn.firedFromPoint = Host.Make("FiredFrom", cam.transform).transform;
			// Local (0, -7.2, 10) puts the fire point 0.4 units above the thrower, at the same
			// depth as Characters.
			spawn.firedFromPoint.localPosition = new Vector3(0, -7.2f, 10);
			spawn.ActiveLoc = Host.Make("ActiveLoc", gun.transform).transform;
			spawn.NextLoc = Host.Make("NextLoc", gun.transform).transform;
			// ActiveLoc stays at the gun's origin, while NextLoc sits half a unit left and
			// slightly lower.
			spawn.NextLoc.localPosition = new Vector3(-0.5f, -0.2f, 0);
			spawn.bubbleShadow = Host.Make("BubbleShadow", null, typeof(SpriteRenderer), typeof(ShadowScript)).transform;
			spawn.shadow = spawn.bubbleShadow.GetComponent<SpriteRenderer>();
			spawn.lines = Host.Add<LineRenderer>("AimLine");
			// A material with no shader, named so it can be told apart from other blanks.
			spawn.lines.sharedMaterial = new Material((Shader)null) { name = "AimLine" };
			spawn.gunSprite = Host.Add<SpriteRenderer>("GunSprite", gun.transform);
			// Four shadow objects, one for each power-up bubble added below.
			for(int i = 0; i < 4; i++) spawn.PowerupShadows.Add(Host.Make("PowerupShadow" + i, null, typeof(SpriteRenderer)));
			spawn.PowerupBubbles.Add(PowerupBubble("StrawberrySwirl", typeof(StrawberryblastEffect)));
			spawn.PowerupBubbles.Add(PowerupBubble("MegaStarBlast", typeof(StarblastEffect)));
			spawn.PowerupBubbles.Add(PowerupBubble("CupcakeBeam", typeof(CupcakeBlastEffect)));
			spawn.PowerupBubbles.Add(PowerupBubble("UnicornDash", typeof(UnicornEffect)));
			// The named fields are the gun's current and next bubbles and power-ups, which stay
			// null as in the scene file.
			Host.FillPlaceholders(gun, "activeBubble", "nextBubble", "currentPowerupBubble", "currentPowerupShadow");

			Boss(cam.transform);

			var tutorials = Host.Add<TutorialManager>("TutorialManager", canvas.transform);
			tutorials._button = Host.Add<Text>("Label", Host.Make("ButtonNext", tutorials.transform).transform);
			// Every public TutorialModule field gets a module built under its own name. That name
			// picks the demonstration from _demonstrations; a field not in that table gets pages
			// with no demonstration.
			foreach(var field in typeof(TutorialManager).GetFields()) {
				if(field.FieldType != typeof(TutorialModule)) continue;
				field.SetValue(tutorials, TutorialModule(field.Name, tutorials.transform));
			}
			// This must run before the panels are turned off below. FillPlaceholders is what sets
			// _modeBubbles, _modeFoxes and _modeBoss, and until then they are null.
			Host.FillPlaceholders(tutorials.gameObject);
			// The mode panels and the tutorial's button start off: ShowGameType and OpenTutorialWindow turn them on.
			foreach(GameObject off in new[] { tutorials._modeBubbles, tutorials._modeFoxes, tutorials._modeBoss, tutorials._button.transform.parent.gameObject }) off.SetActive(false);

			var common = CommonUI(canvas.transform);
			PurchaseEffects(canvas.transform);
			// The power-up tray: a button, background and count for each power-up, and the ball bag.
			var tray = Host.Add<PowerupUI>("PowerupUI", canvas.transform);
			// Each slot name makes three public field names; "PowerupA" gives _btnPowerupA,
			// _bgPowerupA and _txtPowerupA. If a name has no matching field, GetField returns null
			// and SetValue throws.
			foreach(string slot in new[] { "PowerupA", "PowerupB", "PowerupC", "PowerupD", "Ballbag" }) {
				typeof(PowerupUI).GetField("_btn" + slot).SetValue(tray, Host.Make(slot, tray.transform, typeof(Image)));
				typeof(PowerupUI).GetField("_bg" + slot).SetValue(tray, Host.Make(slot + "Background", tray.transform, typeof(Image)));
				typeof(PowerupUI).GetField("_txt" + slot).SetValue(tray, Host.Add<Text>(slot + "Count", tray.transform));
			}
			tray._vfxText = Host.Make("BallbagChange", tray.transform, typeof(Text), typeof(OnEnableFX_Move)).GetComponent<Text>();
			// The ball bag change text starts off.
			tray._vfxText.gameObject.SetActive(false);
			Host.FillPlaceholders(tray.gameObject);
			Host.FillPlaceholders(Host.Add<EffectsUI>("EffectsUI", canvas.transform).gameObject);

			// The in-level shop: the foam freeze and ten more shots.
			Host.Add<ShopHandler>("Shop", canvas.transform);

			// The score and progress bars hang below the top edge of the play field, in world units.
			var menu = Host.Add<GameMenuUI>("GameMenuUI");
			// CameraSize minus 1.2 is 8.4, which puts the menu 1.2 units below the top of the
			// 9.6-unit half-view when the camera is at the origin.
			menu.transform.position = new Vector3(0, CameraSize - 1.2f, 0);
			// Three empty slots, sized so FillPlaceholders can work on each element.
			menu._barScoreStars = new Image[3];
			menu.uiCam = cam.GetComponent<Camera>();
			Host.FillPlaceholders(menu.gameObject);

			Preloader(canvas.transform);
		}

		/// <summary>
		/// The boss: its graphic ("_graphic/Spine GameObject (skeleton)" with the clown's animation), the area it covers,
		/// its lightning (a particle system with a "target") and death burst, its sounds, and the older fly-in shooter.
		/// </summary>
		static void Boss(Transform cam) {
			var boss = Host.Add<BossController>("BossController");
			boss._graphicContainer = Host.Make("_graphic", boss.transform);
			boss._clown = Host.Add<SkeletonAnimation>("Spine GameObject (skeleton)", boss._graphicContainer.transform);
			boss.area = Host.Make("Area", boss.transform, typeof(SpriteRenderer)).transform;
			// The lightning prefab holds one particle system, made one-shot, and gets a "target"
			// child in the Build callback.
			boss.LightningPrefab = Prefab("Lightning", typeof(ParticleSystem));
			OneShot(boss.LightningPrefab.GetComponent<ParticleSystem>());
			Engine.Build(() => Host.Make("target", boss.LightningPrefab.transform));
			boss._prefabDeath = Burst("BossDeath");
			boss.painSounds.Add(Clip("Ouch", 0.5f));
			// Each field's clip is named without its leading underscore: "_laughA" gives "laughA",
			// and "lightning" stays as it is.
			foreach(string sound in new[] { "_laughA", "_laughB", "lightning", "_audioDeath", "_audioEnter" })
				typeof(BossController).GetField(sound).SetValue(boss, Clip(sound.TrimStart('_'), 1));

			// The older fly-in path: off screen, on stage, out; and the shooter's bone, target and fire point.
			foreach(string place in new[] { "_resetLoc", "_stageLoc", "_outLoc" })
				typeof(BossController).GetField(place).SetValue(boss, Host.Make(place.TrimStart('_'), cam).transform);
			boss._resetLoc.localPosition = new Vector3(8, 6, 10);
			boss._stageLoc.localPosition = new Vector3(3, 6, 10);
			boss._outLoc.localPosition = new Vector3(-8, 6, 10);
			boss._shooter = Host.Add<BossShooter>("Shooter", boss.transform);
			boss._shooter._bone = Host.Make("Bone", boss._shooter.transform).transform;
			// The target has no parent, so it sits at the scene root and does not follow the boss
			// or the camera.
			boss._shooter._target = Host.Make("Target", null).transform;
			boss._shooter._fireFrom = Host.Make("FireFrom", boss._shooter.transform).transform;
			// The named fields stay null, as the scene file leaves them.
			Host.FillPlaceholders(boss.gameObject, "_bubble", "_currentAttackType");
		}

		/// <summary>The demonstration a tutorial's first page plays, by the TutorialManager field that holds the tutorial.</summary>
		static readonly Dictionary<string, Type> _demonstrations = new Dictionary<string, Type> {
			{ "_aimShoot", typeof(TutorialA) }, { "_swapCancel", typeof(Tut_SwapBubbles) }, { "_arrowBubble", typeof(Tut_ArrowChange) },
			{ "_bonusShot", typeof(Tut_BonusShot) }, { "_colourChange", typeof(Tut_ColourChange) }, { "_plusMinus", typeof(Tut_PlusMinus) }
		};

		/// <summary>A tutorial: two pages, the first with its demonstration where it has one, and the objects that moves.</summary>
		static TutorialModule TutorialModule(string name, Transform parent) {
			// The module object is named without the underscore, "_aimShoot" becoming "aimShoot",
			// while the dictionary is looked up by the raw field name.
			var module = Host.Add<TutorialModule>(name.TrimStart('_'), parent);
			GameObject first = Host.Make("Page1", module.transform, typeof(Image));
			module._pages = new[] { first, Host.Make("Page2", module.transform, typeof(Image)) };
			if(_demonstrations.TryGetValue(name, out Type demo)) {
				// The demonstration script goes on the first page, so it is shown and hidden with
				// that page.
				Component shown = first.AddComponent(demo);
				if(shown is TutorialA aim) {
					aim._hand = Host.Add<HandFollowAimer>("Hand", first.transform);
					aim._hand.gameObject.AddComponent<Image>();
					// The hand's _aimer and the demonstration's _aimer are one transform, so the
					// hand follows what the demonstration moves.
					aim._hand._aimer = aim._aimer = Host.Make("Aimer", first.transform).transform;
				}
				if(shown is Tut_ArrowChange arrows)
					foreach(string step in new[] { "_one", "_two", "_three", "_four" })
						typeof(Tut_ArrowChange).GetField(step).SetValue(arrows, new[] { Host.Make("Arrow" + step, first.transform), Host.Make("Bubble" + step, first.transform) });
				if(shown is Tut_ColourChange colours)
					colours._objects = new[] { Host.Make("Red", first.transform), Host.Make("Blue", first.transform), Host.Make("Green", first.transform) };
				if(shown is Tut_PlusMinus plusMinus) {
					plusMinus.plus = Host.Make("Plus", first.transform, typeof(SpriteRenderer));
					plusMinus.minus = Host.Make("Minus", first.transform, typeof(SpriteRenderer));
				}
			}
			Host.FillPlaceholders(module.gameObject);
			// Each module starts off and is not shown until it is opened.
			module.gameObject.SetActive(false);
			return module;
		}

		/// <summary>A power-up bubble prefab: the thrown graphic and its effect, with the particle systems and objects the effect plays.</summary>
		static GameObject PowerupBubble(string name, Type effect) {
			GameObject prefab = Prefab(name, effect);
			Engine.Build(() => {
				Component fx = prefab.GetComponent(effect);
				if(fx is StarblastEffect star) {
					for(int i = 0; i < 4; i++) star.effects.Add(Host.Add<ParticleSystem>("Effect" + i, prefab.transform));
					star.blasts.Add(Host.Add<ParticleSystem>("Blast", prefab.transform));
					star._orb = Prefab("StarOrb", typeof(SpriteRenderer));
					star._afterDust = Burst("StarDust");
				}
				if(fx is StrawberryblastEffect berry) {
					berry.blasts.Add(Host.Add<ParticleSystem>("Blast", prefab.transform));
					berry.splats.Add(Host.Add<ParticleSystem>("Splat", prefab.transform));
				}
				if(fx is CupcakeBlastEffect cupcake) {
					cupcake.lasers.Add(Host.Add<ParticleSystem>("Laser", prefab.transform));
					cupcake._orb = Prefab("CupcakeOrb", typeof(SpriteRenderer));
					cupcake._afterDust = Burst("CupcakeDust");
				}
				if(fx is UnicornEffect unicorn) {
					unicorn._prefabBurst = Burst("UnicornBurst");
					unicorn._prefabSpark = Burst("UnicornSpark");
					unicorn._prefabRing = Burst("UnicornRing");
				}
				Host.FillPlaceholders(prefab);
				// Runs after FillPlaceholders, so particle systems it added are made one-shot too.
				foreach(ParticleSystem ps in prefab.GetComponentsInChildren<ParticleSystem>(true)) OneShot(ps);
			});
			return prefab;
		}

		/// <summary>A particle burst that plays once for half a second.</summary>
		static void OneShot(ParticleSystem ps) {
			// Looping is turned off and the duration is set to 0.5 seconds, so every burst plays
			// once for half a second.
			ps.loop = false;
			ParticleSystem.MainModule main = ps.main;
			main.duration = 0.5f;
		}
		/// <summary>
		/// A prefab whose root is a one-shot particle system; the boss, power-ups, water jet and
		/// fox pickup use it for their bursts.
		/// </summary>
		static GameObject Burst(string name) {
			GameObject burst = Prefab(name, typeof(ParticleSystem));
			OneShot(burst.GetComponent<ParticleSystem>());
			return burst;
		}

		/// <summary>The script each special bubble carries, in Specials order.</summary>
		static readonly Type[] _specialScripts = {
			typeof(BubbleLineExplode), typeof(BubbleSurroundExplode), typeof(BubbleChangeColour), typeof(BubbleCantPopOtherTurn), typeof(PopContained),
			typeof(PopAllOfSourceColour), typeof(PopAllOfStuckColour), typeof(AbsorbStuckColour), typeof(Blocker), typeof(BubbleWaterBomb),
			typeof(ClownBubble), typeof(BalloonBubble), typeof(BubbleIceBomb), typeof(BonusBubblesBubble), typeof(PlusMinusBubble),
			typeof(DeathBubble), typeof(ArrowBubble)
		};

		/// <summary>
		/// A special bubble prefab: the bubble's parts, its special's script with the children and sounds that script reads,
		/// and the events the prefab wires. The colour specials (SwitchColour, CloseEachOtherTurn, ReleaseTrapped) are matched
		/// like any bubble, and SwitchColour and ReleaseTrapped act when popped; the others are set off by a shot stuck beside
		/// them or a neighbour popped.
		/// </summary>
		static GameObject SpecialBubble(GeneralScript.Specials special) {
			// A fresh copy of the base bubble, renamed after its special; a Blocker special gives
			// "BlockerBubble".
			GameObject prefab = BubblePrefab();
			prefab.name = special + "Bubble";
			Engine.Build(() => {
				Transform graphic = prefab.transform.Find("BubbleGraphic");
				// The script is picked by indexing _specialScripts with the Specials value, so the
				// table's order must follow the enum.
				Component script = prefab.AddComponent(_specialScripts[(int)special]);
				var bubble = prefab.GetComponent<BubbleBaseScript>();
				// Specials with no case here get their script and no extra children or sounds.
				switch(script) {
					case BubbleLineExplode line: Host.Make("lineBlastEffect", prefab.transform); break;
					case BubbleChangeColour change: change.graphicHolder = Host.Make("Graphics", graphic).transform; break;
					case BubbleCantPopOtherTurn locked: locked.lockGraphic = Host.Make("Lock", prefab.transform, typeof(SpriteRenderer)).transform; break;
					case PopContained trapped:
						trapped.graphicHolder = Host.Make("Creature", graphic).transform;
						trapped._prefabPickup = FoxPickupPrefab();
						foreach(var f in typeof(PopContained.TrappedSpines).GetFields()) f.SetValue(trapped.spines, Prefab("Trapped" + f.Name, typeof(SkeletonAnimation)));
						break;
					case PopAllOfSourceColour all:
						all.graphicContainer = Host.Make("Graphics", graphic).transform;
						foreach(var f in typeof(PopAllOfSourceColour.PopAllColourLibrary).GetFields()) f.SetValue(all.colours, Prefab("PopAll" + f.Name, typeof(SpriteRenderer)));
						break;
					case Blocker blocker: blocker._sfx = new[] { Clip("Bricks", 0.5f) }; blocker.bricks = Host.Add<ParticleSystem>("Bricks", prefab.transform); break;
					case BubbleWaterBomb water: water._waterJet = WaterJetPrefab(); break;
					case ClownBubble clown: clown._sfx = new[] { Clip("Laugh", 0.5f) }; break;
					case BalloonBubble balloon: balloon._sfxDeflate = new[] { Clip("Deflate", 0.5f) }; balloon._sfxPops = new[] { Clip("BalloonPop", 0.3f) }; break;
					case BubbleIceBomb ice: ice._sfx = new[] { Clip("Crack", 0.5f) }; break;
					case PlusMinusBubble sign:
						sign.Plus = Host.Make("Plus", graphic, typeof(SpriteRenderer));
						sign.Minus = Host.Make("Minus", graphic, typeof(SpriteRenderer));
						break;
					case DeathBubble death: death.deathScreen = Prefab("DeathScreen", typeof(SpriteRenderer)); break;
				}
				// The colour library is filled only when the script is a BubbleChangeColour, with
				// one "Switch" prefab for each public field of the library.
				foreach(var f in typeof(BubbleChangeColour.ChangeColourLibrary).GetFields()) if(script is BubbleChangeColour c) f.SetValue(c.colours, Prefab("Switch" + f.Name, typeof(SpriteRenderer)));
				// These three specials are matched like ordinary bubbles and keep their colour.
				// The ice bomb keeps its colour too, but is not matched.
				bool matched = script is BubbleChangeColour || script is BubbleCantPopOtherTurn || script is PopContained;
				// The ice keeps its colour: cracked, it is a normal bubble of that colour.
				bubble.useColour = matched || script is BubbleIceBomb;
				bubble.CanBeMatched = matched;
				// A matched special is wired to Popped. An unmatched one is set off by StuckNextTo
				// and PoppedNextTo. BubbleCantPopOtherTurn is matched but has no listener here.
				if(script is BubbleChangeColour) bubble.Popped.AddPersistentListener(script, "OnPopped");
				else if(script is PopContained) bubble.Popped.AddPersistentListener(script, "Released");
				else if(!matched) {
					bubble.StuckNextTo.AddPersistentListener(script, "OnPopped");
					bubble.PoppedNextTo.AddPersistentListener(script, "OnPopped");
				}
				// "graphic" is kept null as well as the base bubble's three fields.
				Host.FillPlaceholders(prefab, "_sparkle", "sprite", "dropBubble", "graphic");
				foreach(ParticleSystem ps in prefab.GetComponentsInChildren<ParticleSystem>(true)) OneShot(ps);
			});
			return prefab;
		}

		/// <summary>The water jet a water bomb sends to each bubble it hits.</summary>
		static GameObject WaterJetPrefab() {
			GameObject jet = Prefab("WaterJet", typeof(WaterJetEffect));
			Engine.Build(() => {
				var effect = jet.GetComponent<WaterJetEffect>();
				effect._jet = Host.Add<SkeletonAnimation>("Jet", jet.transform);
				effect._waterBlast = Burst("WaterBlast");
				effect._thresh = 7;
				Host.FillPlaceholders(jet);
			});
			return jet;
		}

		/// <summary>The drone that carries a freed creature off, with its creature in each colour.</summary>
		static GameObject FoxPickupPrefab() {
			GameObject fox = Prefab("FoxPickup", typeof(FoxPickup));
			Engine.Build(() => {
				var pickup = fox.GetComponent<FoxPickup>();
				pickup._drone = Host.Add<SkeletonAnimation>("Drone", fox.transform);
				// The container carries a Rigidbody2D, so the creature it holds can move under
				// physics.
				pickup._container = Host.Make("Container", fox.transform, typeof(Rigidbody2D));
				pickup._pop = Burst("FoxPop");
				Host.FillPlaceholders(fox);
				foreach(ParticleSystem ps in fox.GetComponentsInChildren<ParticleSystem>(true)) OneShot(ps);
			});
			return fox;
		}

		/// <summary>The positionals' prefabs: the anchor, the relocating creature, the padlock and the chain link.</summary>
		static void PositionalPrefabs(InGameGrid grid, Common common) {
			GameObject anchor = Prefab("Anchor", typeof(AnchorGraphic));
			Engine.Build(() => {
				var graphic = anchor.GetComponent<AnchorGraphic>();
				graphic.mainBody = Host.Make("Body", anchor.transform).transform;
				// The six tendril ends sit on a unit circle at 60-degree steps. For i = 0 the end
				// is straight up at (0, 1); for i = 1 it is turned counter-clockwise to about
				// (-0.87, 0.5).
				for(int i = 0; i < 6; i++) {
					var tendril = new AnchorGraphic.Tendril { worldPos = Host.Make("TendrilEnd" + i, anchor.transform).transform, obj = Host.Make("Tendril" + i, anchor.transform, typeof(SpriteRenderer)) };
					tendril.worldPos.localPosition = Quaternion.Euler(0, 0, 60 * i) * Vector3.up;
					graphic.tendrils.Add(tendril);
				}
				Host.FillPlaceholders(anchor);
			});
			grid.anchorPrefab = anchor;

			GameObject creature = Prefab("RelocatePrefab", typeof(LineRenderer));
			Engine.Build(() => {
				Host.Make("lineFrom", creature.transform);
				Host.Make("lineTo", creature.transform);
				OneShot(Host.Add<ParticleSystem>("Splat", creature.transform));
				Host.Make("Graphic", creature.transform, typeof(SpriteRenderer));
			});
			// Registered under this Resources path rather than set on a field, so code that loads
			// that path gets this prefab.
			Resources.Register("Prefabs/SpecialBubbles/RelocatePrefab", creature);

			common.padlock = Prefab("Padlock", typeof(SpriteRenderer));
			Engine.Build(() => {
				Host.Make("PadlockGraphic", common.padlock.transform, typeof(SkeletonAnimation));
				Host.Make("Cover", common.padlock.transform, typeof(SpriteRenderer));
			});
			// The chain link has no children, so it needs no Build callback.
			common.chainLink = Prefab("ChainLink", typeof(SpriteRenderer), typeof(ChainLink));
		}

		/// <summary>The purchase effects: the flying gummy and life icons (a body, the module, a graphic two deep) and their targets on the consumer bar.</summary>
		static void PurchaseEffects(Transform canvas) {
			var fx = Host.Add<PurchaseFX>("PurchaseFX", canvas);
			fx._prefabGummy = FlyingIcon("FlyingGummy", false);
			fx._prefabLife = FlyingIcon("FlyingLife", true);
			Host.FillPlaceholders(fx.gameObject);
		}
		static GameObject FlyingIcon(string name, bool life) {
			// The same build serves gummies and lives; only _isLife tells them apart.
			GameObject icon = Prefab(name, typeof(Rigidbody2D), typeof(PurchaseFX_GummyModule));
			Engine.Build(() => {
				Transform graphic = Host.Make("Graphic", icon.transform).transform;
				Host.Make("Sprite", graphic, typeof(Image));
				var module = icon.GetComponent<PurchaseFX_GummyModule>();
				module._rigid = icon.GetComponent<Rigidbody2D>();
				module._isLife = life;
				// One named blank clip, enough for a pop sound list of one.
				module._sfxPop = new[] { new AudioClip { name = "Pop" } };
			});
			return icon;
		}

		/// <summary>The shared prompts, as the Bedroom and Levels scenes hold them.</summary>
		static CommonUI CommonUI(Transform canvas) {
			var common = Host.Add<CommonUI>("CommonUI", canvas);
			common._rewardPrompt = Host.Add<UIRewards>("RewardPrompt", common.transform);
			// Arrays are sized to their slot counts so FillPlaceholders can work on each element:
			// three stars, four power-up costs and quantities, and six shop quantities.
			common._resultStars = new Image[3];
			common._powerupCosts = new Text[4];
			common._powerupQuants = new Text[4];
			common._shopQuantities = new Text[6];
			// The prompts start closed.
			foreach(string prompt in new[] { "_respawnPrompt", "_retryPrompt", "_powerupContainer", "_powerupSingularContainer", "_shopContainer", "_livesContainer", "_chapterInfoPromp", "_levelInfoPromp" }) {
				// GetField sees only public fields, and a misspelt prompt name would make SetValue
				// throw.
				var field = typeof(CommonUI).GetField(prompt);
				GameObject panel = Host.Make(prompt.TrimStart('_'), common.transform);
				panel.SetActive(false);
				field.SetValue(common, panel);
			}
			// The shop's pack buttons ("ShopPack_10" ...): each shows the loader and asks the store for its pack.
			var store = UnityEngine.Object.FindObjectOfType<IAPManager>();
			// Needs _shopContainer, which the prompt loop above has just set. Each button first
			// calls the shop callback, then asks the store for its pack. Without an IAPManager in
			// the scene, only the callback is wired.
			foreach(int pack in new[] { 10, 50, 100, 500 }) {
				var button = Host.Add<Button>("ShopPack_" + pack, common._shopContainer.transform);
				button.onClick.AddPersistentListener(common, "OnCallback_Shop_OnPurchase");
				if(store != null) button.onClick.AddPersistentListener(store, "BuyGummy", pack);
			}
			// The skip offers slide in with their button, child 0.
			common._respawnSkipContainer = Host.Make("RespawnSkip", common.transform);
			// SkipButton is the container's first child, so it is child 0.
			Host.Make("SkipButton", common._respawnSkipContainer.transform);
			common._levelInfoSkipContainer = Host.Make("LevelInfoSkip", common.transform);
			Host.Make("SkipButton", common._levelInfoSkipContainer.transform);
			Host.FillPlaceholders(common.gameObject);
			return common;
		}
	}
}
