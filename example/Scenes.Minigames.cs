// The hook-a-duck scene and the Bedroom's prize spinner, as their scene files would hold them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example {
	public static partial class Scenes {
		/// <summary>One prize of each kind the minigames give.</summary>
		static void Prizes(MinigamePrizes prizes) {
			// One entry for each of the seven kinds: Lives is worded "Life Refill", Gummy's plural
			// is "Gummies" and every other plural adds "s", so Token gives "Tokens"; each icon is
			// a blank sprite such as "TokenIcon".
			foreach(MinigamePrizes.PrizeType type in new[] { MinigamePrizes.PrizeType.Gummy, MinigamePrizes.PrizeType.Token, MinigamePrizes.PrizeType.Lives, MinigamePrizes.PrizeType.LineBlast, MinigamePrizes.PrizeType.StarBlast, MinigamePrizes.PrizeType.StrawberryBlast, MinigamePrizes.PrizeType.UnicornBlast }) {
				string word = type == MinigamePrizes.PrizeType.Lives ? "Life Refill" : type.ToString();
				prizes.prizeList.Add(new MinigamePrizes.Prizes { name = word, type = type, icon = new Sprite { name = type + "Icon" }, singular = word, plural = type == MinigamePrizes.PrizeType.Gummy ? "Gummies" : word + "s" });
			}
		}

		/// <summary>The hook-a-duck stall: a rod with a five-segment rope, the hook, passing ducks and obstacles, and the prize panel.</summary>
		static void HookADuck() {
			MainCamera(true).GetComponent<Camera>().orthographicSize = CameraSize;
			// Prizes runs before FillPlaceholders, so the icons set there are kept and only
			// references still empty get blanks.
			GameObject managers = Host.Make("Managers", null, typeof(PlayerManager), typeof(LivesManager), typeof(MinigamePrizes));
			Prizes(managers.GetComponent<MinigamePrizes>());
			Host.FillPlaceholders(managers);

			var game = Host.Add<HookADuckGameManager>("HookADuckGameManager");
			// The rod's fixed top: a kinematic body at (0, 8, 0) that the chain hangs from.
			game.rodEnd = Host.Make("RodEnd", null, typeof(Rigidbody2D)).transform;
			game.rodEnd.position = new Vector3(0, 8, 0);
			game.rodEnd.GetComponent<Rigidbody2D>().isKinematic = true;
			Rigidbody2D previous = game.rodEnd.GetComponent<Rigidbody2D>();
			var segments = new List<Transform>();
			// Each segment's hinge joins the body made before it, the first joining the rod end,
			// giving the chain Rod1 to Rod4 and then RodHook.
			for(int i = 1; i <= 5; i++) {
				GameObject segment = Host.Make(i < 5 ? "Rod" + i : "RodHook", null, typeof(Rigidbody2D), typeof(HingeJoint2D));
				segment.GetComponent<HingeJoint2D>().connectedBody = previous;
				// The hinges go into the manager's fields j1 to j5 by name; GetField with no flags
				// finds only public fields, so each of those must be public or SetValue throws on
				// the null it returns.
				typeof(HookADuckGameManager).GetField("j" + i).SetValue(game, segment.GetComponent<HingeJoint2D>());
				previous = segment.GetComponent<Rigidbody2D>();
				segments.Add(segment.transform);
			}
			game.rod1 = segments[0]; game.rod2 = segments[1]; game.rod3 = segments[2]; game.rod4 = segments[3]; game.rodHook = segments[4];
			GameObject hook = game.rodHook.gameObject;
			// Besides the hinges, the hook holds a distance joint straight back to the rod end.
			game.rope = hook.AddComponent<DistanceJoint2D>();
			game.rope.connectedBody = game.rodEnd.GetComponent<Rigidbody2D>();
			hook.AddComponent<Hook>();
			// The hook's trigger circle, radius 0.4, on the same object as its Hook component.
			var trigger = hook.AddComponent<CircleCollider2D>();
			trigger.isTrigger = true;
			trigger.radius = 0.4f;
			game.line = Host.Add<LineRenderer>("Line");
			// Six points, as many as the rod end and the five segments together.
			game.line.positionCount = 6;

			game.duckPrefab = DuckPrefab();
			game.duckSpawnPoint = Host.Make("DuckSpawn", null).transform;
			game.duckSpawnPoint.position = new Vector3(6, 2, 0);
			game.timeBetweenDucks = 3;
			// One obstacle prefab and two spawn points, on the left at (-4.5, 5) and on the right
			// at (4.5, 3.5).
			game.obstacles.Add(ObstaclePrefab());
			foreach(Vector3 at in new[] { new Vector3(-4.5f, 5, 0), new Vector3(4.5f, 3.5f, 0) }) {
				Transform point = Host.Make("ObstacleSpawn", null).transform;
				point.position = at;
				game.obstacleSpawnPoints.Add(point);
			}

			// Host.Make gives the canvas, and every object made under it, a RectTransform.
			Transform canvas = Host.Make("Canvas", null, typeof(Canvas)).transform;
			game.startMenu = Host.Make("StartMenu", canvas);
			game.tokenAmount = Host.Add<Text>("Tokens", game.startMenu.transform);
			game.prizeUI = Host.Make("PrizePanel", canvas);
			game.prizeSprite = Host.Add<Image>("PrizeIcon", game.prizeUI.transform);
			game.prizeName = Host.Add<Text>("PrizeName", game.prizeUI.transform);
			// duckHooked stays null; every other empty engine reference on the manager gets a
			// blank.
			Host.FillPlaceholders(game.gameObject, "duckHooked");
		}

		/// <summary>A duck: the point the hook takes it by, its collider tagged Duck, its sprite and its pop.</summary>
		static GameObject DuckPrefab() {
			GameObject duck = Prefab("Duck", typeof(Duck));
			// The children are made inside Engine.Build, as the root was in Prefab.
			Engine.Build(() => {
				var script = duck.GetComponent<Duck>();
				script.hookPoint = Host.Make("HookPoint", duck.transform).transform;
				script.hookPoint.localPosition = new Vector3(0, 0.5f, 0);
				GameObject body = Host.Make("Body", duck.transform, typeof(CircleCollider2D));
				// The Duck tag goes on the Body child, not the root, together with its 0.5
				// collider.
				body.tag = "Duck";
				body.GetComponent<CircleCollider2D>().radius = 0.5f;
				script.colliders.Add(body.GetComponent<CircleCollider2D>());
				script.DuckSprite = Host.Make("DuckSprite", duck.transform, typeof(SpriteRenderer));
				var pop = Host.Add<ParticleSystem>("Pop", duck.transform);
				OneShot(pop);
				// Cleared after OneShot, so the pop does not play on awake.
				pop.playOnAwake = false;
				script.popParticles.Add(pop);
			});
			return duck;
		}

		/// <summary>An obstacle: its burst on the root, and as child 0 its graphic with its collider tagged Obstacle, hidden when it pops.</summary>
		static GameObject ObstaclePrefab() {
			GameObject obstacle = Prefab("Obstacle", typeof(HookObstacle), typeof(ParticleSystem));
			OneShot(obstacle.GetComponent<ParticleSystem>());
			obstacle.GetComponent<ParticleSystem>().playOnAwake = false;
			// Made first under the root, so Graphic is child 0; the Obstacle tag is on it, not on
			// the root.
			Engine.Build(() => Host.Make("Graphic", obstacle.transform, typeof(SpriteRenderer), typeof(CircleCollider2D)).tag = "Obstacle");
			return obstacle;
		}

		/// <summary>The prize spinner: a six-slot wheel, its three tiers of prizes and the MinigamePrizes they name.</summary>
		static void Spinner(Transform canvas) {
			var spinner = Host.Add<SpinnerManager>("Spinner", canvas);
			// The spinner carries its own MinigamePrizes; no prizes are added to it here.
			spinner.gameObject.AddComponent<MinigamePrizes>();
			spinner.Spinner = Host.Make("Wheel", spinner.transform, typeof(Image)).transform;
			for(int i = 0; i < 6; i++) {
				var slot = Host.Add<Image>("Slot" + i, spinner.Spinner);
				// Slots turn by -60 degrees each, from 0 to -300, so the six fill the circle.
				slot.transform.localEulerAngles = new Vector3(0, 0, -60 * i);
				spinner.points.Add(slot);
			}
			// Icons are blank sprites named as the prize; the amount is 0 for the life refill.
			SpinnerPrizes Prize(string name, string method, int amount) { return new SpinnerPrizes { name = name, awardMethod = method, amount = amount, icon = new Sprite { name = name } }; }
			// Two prizes a tier, each naming its award method and amount.
			spinner.tierOnePrizes.AddRange(new[] { Prize("5 Gummies", "AwardGummies", 5), Prize("1 Token", "AwardTokens", 1) });
			spinner.tierTwoPrizes.AddRange(new[] { Prize("20 Gummies", "AwardGummies", 20), Prize("Life Refill", "AwardLifeRefill", 0) });
			spinner.tierThreePrizes.AddRange(new[] { Prize("50 Gummies", "AwardGummies", 50), Prize("3 Tokens", "AwardTokens", 3) });
			spinner.nudgeGummyPrice = 10;
			// Runs last so references set above are kept; the MinigamePrizes on the same object is
			// filled too.
			Host.FillPlaceholders(spinner.gameObject);
		}
	}
}
