// The start's scene builders: what the engine's scene and prefab files would hold. Each builder
// makes a scene's controllers and the links between them, the names, tags and colliders the
// scripts look up, the prefab fields and the pool "Pool" with its prefabs by name. References the
// builders leave open are filled by the engine stand-in (Engine.Fill); runtime-only references are
// set back to null. No art: sprites and texts are blank.
using System;
using System.Collections.Generic;
using System.Linq;
using GAF.Core;
using PathologicalGames;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Each type here gets four pool prefabs: idle, walk, potion done and potion fail. The idle
	/// builder reads idleClips[type] directly, so every type here needs an entry there.
	/// </summary>
	public static readonly string[] CustomerTypes = { "KOBESCH", "PIMO", "VAMPIRE", "REPTILE", "SNORC", "KNIGHT", "DWARF", "REDELF", "OWLLADY", "GOBLIN", "ORC", "GIRL", "DEATHKNIGHT", "PRINCE" };

	// Child clips whose frames the idle sound scripts listen to.
	static readonly Dictionary<string, string[]> idleClips = new Dictionary<string, string[]> {
		{ "KOBESCH", new[] { "100_clip" } }, { "PIMO", new[] { "52_clip" } }, { "VAMPIRE", new[] { "57_clip" } },
		{ "REPTILE", new[] { "59_clip" } }, { "SNORC", new[] { "44_clip" } }, { "KNIGHT", new[] { "40_clip", "77_clip" } },
		{ "DWARF", new[] { "93_clip", "66_clip" } }, { "REDELF", new[] { "62_clip" } }, { "OWLLADY", new[] { "93_clip", "138_clip", "13_clip" } },
		{ "GOBLIN", new[] { "34_clip" } }, { "ORC", new[] { "23_clip" } }, { "GIRL", new[] { "10_clip", "27_clip" } },
		{ "DEATHKNIGHT", new[] { "41_clip" } }, { "PRINCE", new[] { "63_clip", "46_clip", "65_clip", "66_clip" } },
	};

	/// <summary>
	/// Set before Register; IntroScene copies it into the LanguageController it makes on every load
	/// of the intro.
	/// </summary>
	public static Language language = Language.English;

	/// <summary>
	/// Built on the first Prefab call and kept afterwards, so later scenes reuse the same prefab
	/// objects instead of building them again.
	/// </summary>
	static Dictionary<string, GameObject> prefabs;

	public static void Register()
	{
		// Each scene name is paired with a builder for Engine to run when that scene loads;
		// PotionBookScene gets an empty builder.
		Engine.RegisterScene("IntroScene", IntroScene);
		Engine.RegisterScene("LoadScene", () => Make("LoadController", null, typeof(LoadController)));
		Engine.RegisterScene("MainScene", MainScene);
		Engine.RegisterScene("GameScene", GameScene);
		Engine.RegisterScene("TrophyScene", TrophyScene);
		Engine.RegisterScene("PotionBookScene", () => { });
	}

	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name);
		// The object is attached with worldPositionStays false, so it keeps its default local
		// transform under the parent.
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static T Filled<T>(GameObject go) where T : Component
	{
		// Fill first fills the object's open references, then the component T is returned so the
		// caller can wire the rest.
		Engine.Fill(go);
		return go.GetComponent<T>();
	}

	static void Tag(string tag, params Component[] items)
	{
		foreach (Component item in items) item.gameObject.tag = tag;
	}

	/// <summary>Removes what Engine.Fill put into a field that only the scripts set.</summary>
	static T Unset<T>(T filled) where T : Component
	{
		// Unset destroys the object that Fill made for the field and returns null, so the caller
		// clears the field in the same assignment.
		if (filled != null) UnityEngine.Object.Destroy(filled.gameObject);
		return null;
	}

	static void AddClips(GameObject clip, IEnumerable<string> names)
	{
		// Each name becomes an empty child movie clip under the given clip.
		foreach (string name in names) Make(name, clip.transform, typeof(GAFMovieClip));
	}

	// ---- Scenes ----

	static void IntroScene()
	{
		// The load manager, its overlay and the managers below are made only while
		// LoadManager.Instance is null, so a later load of the intro keeps the existing ones.
		if (LoadManager.Instance == null)
		{
			var loadManager = Make("LoadManager", null, typeof(LoadManager));
			var overlay = Make("LoadOverlay", loadManager.transform, typeof(LoadOverlayController));
			Make("part", overlay.transform, typeof(ParticleSystem), typeof(SortingLayerExposed));
			var o = Filled<LoadManager>(loadManager).loadOverlay;
			// The overlay sprites are gathered from the references that Fill created, so the loop
			// below can clear them all.
			o.sprites = new[] { o.tinder, o.cauldron, o.cauldronBack, o.flame };
			// Clear, as the first fade in expects
			o.overlay.color = new Color(0f, 0f, 0f, 0f);
			// Every overlay sprite also starts fully transparent.
			foreach (tk2dSprite sprite in o.sprites) sprite.color = new Color(1f, 1f, 1f, 0f);
			o.flicker.flame = o.flame;
			// Each manager gets its own root object, named after its type.
			foreach (Type manager in new[] { typeof(TextureManager), typeof(DailyTasksManager), typeof(AchievementManager), typeof(AdMediationManager),
				typeof(SaveStateManager), typeof(PotionManager), typeof(PurchaseManager), typeof(HighscoreAchievementManager), typeof(AndroidBackButtonController) })
				Make(manager.Name, null, manager);
		}
		// Unlike the managers, the language controller is made on every intro load and given the
		// chosen language.
		Make("LanguageController", null, typeof(LanguageController)).GetComponent<LanguageController>().currentLanguage = language;

		var intro = Filled<IntroController>(Make("IntroController", null, typeof(IntroController)));
		intro.person1Walk.person = 1;
		// The start text begins fully transparent.
		intro.startText.color = new Color(1f, 1f, 1f, 0f);
	}

	static void MainScene()
	{
		// One object carries the main controller and its daily, achievement and
		// achievement-creator controllers side by side.
		var main = Make("MainController", null, typeof(MainController), typeof(DailyController), typeof(AchievementController), typeof(AchievementCreator));
		var alchi = Make("alchi", main.transform, typeof(GAFMovieClip), typeof(AlchiSoundController));
		// The alchi sound script listens to the movie clip on its own object.
		alchi.GetComponent<AlchiSoundController>().clip = alchi.GetComponent<GAFMovieClip>();
		AddClips(alchi, new[] { "74_clip", "65_clip", "63_clip", "66_clip" });
		var mc = Filled<MainController>(main);
		mc.settingsMenuPrefab = Prefab("SettingsMenu");
		mc.unlockMenuPrefab = Prefab("UnlockMenu");
		mc.videoAdErrorMenuPrefab = Prefab("VideoAdErrorMenu");
		mc.fadePrefab = Prefab("Fade");
		// Reparenting with worldPositionStays false puts the restore text and the ad counter under
		// their buttons.
		mc.btnRestoreText.transform.SetParent(mc.btnRestore.transform, false);
		mc.adCounter.transform.SetParent(mc.adCounterUI.transform, false);
		mc.dailyController.UsernameMenuPrefab = Prefab("UsernameMenu");
		mc.dailyController.dailyResultMenuPrefab = Prefab("DailyResultMenu");
		mc.dailyController.ErrorMenuPrefab = Prefab("DailyErrorMenu");
		// These buttons get the "button" tag that the scripts look for.
		Tag("button", mc.btnPlay, mc.btnDaily, mc.btnSettings, mc.btnTrophy, mc.btnUnlock, mc.btnRestore, mc.btnPotionBook);
	}

	static void GameScene()
	{
		var gcObject = Make("GameController", null, typeof(GameController), typeof(PotionNameGenerator), typeof(GameStateCreator));
		// These roots are filled after the game controller. The cauldron light is added last
		// because it is moved under the cauldron anchor further down.
		var roots = new List<GameObject> {
			gcObject,
			Make("UI", null, typeof(UIController)),
			Make("CustomerController", null, typeof(CustomerController)),
			Make("DeckCreator", null, typeof(DeckCreator)),
			Make("InteractionController", null, typeof(InteractionController)),
			Make("TutorialController", null, typeof(TutorialController)),
		};
		roots.Add(Make("cauldronLight", null, typeof(LightFlicker)));
		var camera = Make("Camera", null, typeof(Camera));
		// The pool named "Pool" gets its whole prefab list before any script runs, so spawning by
		// name finds each of the 69 prefabs.
		var pool = Make("Pool", null, typeof(SpawnPool)).GetComponent<SpawnPool>();
		pool.poolName = "Pool";
		pool.prefabs = PoolPrefabs().Select(p => p.transform).ToList();
		var gc = Filled<GameController>(gcObject);
		// Fill on every root closes the references that were left open in the other controllers.
		foreach (GameObject root in roots) Engine.Fill(root);

		// Set at run time only
		gc.currentCustomer = Unset(gc.currentCustomer);
		gc.nextCustomer = Unset(gc.nextCustomer);
		// Unset always returns null, so the ?. keeps these GameObject fields null as well.
		gc.customer = Unset(gc.customer.transform)?.gameObject;
		gc.customerPreview = Unset(gc.customerPreview.transform)?.gameObject;
		gc.potion = Unset(gc.potion);
		gc.tutorialController.alchiTutorialController = Unset(gc.tutorialController.alchiTutorialController);

		// Layout in local units: the playfield sits 200 below its parent, the cauldron anchor 450
		// above the playfield, and the customer anchor at local y 600.
		gc.playfieldAnchor.localPosition = new Vector3(0f, -200f, 0f);
		gc.cardsAnchor.SetParent(gc.playfieldAnchor, false);
		gc.playCardsAnchor.SetParent(gc.playfieldAnchor, false);
		gc.playCardsAnchor.localPosition = new Vector3(0f, 450f, 0f);
		gc.customerAnchor.localPosition = new Vector3(0f, 600f, 0f);
		// There are four card slots, one per stack, 180 apart: x = -270, -90, 90 and 270, the same
		// as the four-card cauldron row.
		for (int i = 0; i < 4; i++)
		{
			gc.playerCardsSlots.Add(Make("slot" + i, gc.cardsAnchor).transform);
			gc.playerCardsSlots[i].localPosition = new Vector3(-270f + 180f * i, 0f, 0f);
		}

		var interaction = gc.interactionController;
		interaction.gameCamera = camera;
		// The drop area is a collider under the cauldron anchor; Commands.Drag aims its finger at
		// this object's position.
		interaction.dropArea = Make("dropArea", gc.playCardsAnchor, typeof(BoxCollider));
		// The cauldron light is the last root and is placed under the cauldron anchor.
		roots.Last().transform.SetParent(gc.playCardsAnchor, false);

		var ui = gc.uiController;
		// Each deck gets three skull sprites under the UI, named after the deck, for example
		// circleSkull0.
		Func<string, List<tk2dSprite>> skulls = deck => Enumerable.Range(0, 3).Select(i => Make(deck + "Skull" + i, ui.transform, typeof(tk2dSprite)).GetComponent<tk2dSprite>()).ToList();
		ui.deckCircleSkulls = skulls("circle");
		ui.deckSquareSkulls = skulls("square");
		ui.deckTriangleSkulls = skulls("triangle");
		ui.deckXSkulls = skulls("x");
		Tag("button", ui.pauseButton, ui.btnSkipQuest);
		ui.btnSkipQuest.transform.SetParent(ui.btnSkipQuestSprite.transform, false);
	}

	static void TrophyScene()
	{
		// The trophy UI object holds both the trophy controller and the highscore manager.
		var trophy = Filled<TrophyController>(Make("UI", null, typeof(TrophyController), typeof(AndroidHighscoreManager)));
		trophy.trophyHeaderItem = Prefab("TrophyHeader");
		trophy.trophyScoreItem = Prefab("TrophyScoreItem");
	}

	// ---- Prefabs ----

	static GameObject Prefab(string name)
	{
		if (prefabs == null)
		{
			prefabs = new Dictionary<string, GameObject>();
			// The first use builds every prefab at once.
			BuildPrefabs();
		}
		// An unknown name throws from the dictionary.
		return prefabs[name];
	}

	static void Add(string name, Action<GameObject> build, params Type[] components)
	{
		// The root callback runs when Engine builds the prefab. Fill and the build step run only
		// when a build action is given, so prefabs added with null get their components but no
		// filled references.
		prefabs[name] = Engine.Prefab(name, root =>
		{
			foreach (Type t in components) root.AddComponent(t);
			if (build != null)
			{
				Engine.Fill(root);
				// build runs after Fill so that it can rewire or unset what Fill made.
				build(root);
			}
		});
	}

	static IEnumerable<GameObject> PoolPrefabs()
	{
		// These are the 13 shared prefabs; with four per customer type the pool holds 69 in all.
		// Each name must exist in BuildPrefabs.
		var names = new List<string> { "card", "cardBack", "CustomerUI", "PauseMenu", "ResultMenu", "ResultItem", "TextBubble", "TutorialArrow", "AlchiTutorial", "MixParticle", "Potion", "Floater", "Debris" };
		foreach (string type in CustomerTypes)
			names.AddRange(new[] { "_CUSTOMER_IDLE", "_CUSTOMER_WALK", "_CUSTOMER_POTION_DONE", "_CUSTOMER_POTION_FAIL" }.Select(state => type + state));
		// The Select is lazy, so the prefabs are built when the caller enumerates them; GameScene
		// does this at once with ToList.
		return names.Select(Prefab);
	}

	static void BuildPrefabs()
	{
		Add("SettingsMenu", null, typeof(SettingsMenuController));
		Add("UnlockMenu", null, typeof(UnlockMenuController));
		Add("VideoAdErrorMenu", null, typeof(VideoAdErrorMenuController));
		Add("Fade", null, typeof(tk2dSlicedSprite));
		Add("UsernameMenu", null, typeof(UsernameMenuController));
		Add("DailyErrorMenu", null, typeof(DailyErrorController));
		Add("ResultItem", null, typeof(ResultItemController));
		// The build step reads prefabs["ResultItem"], which is why ResultItem is added on the line
		// above.
		Add("DailyResultMenu", root => root.GetComponent<DailyResultMenuController>().resultItemPrefab = prefabs["ResultItem"], typeof(DailyResultMenuController));
		Add("TrophyHeader", null, typeof(TrophyHeaderController));
		Add("TrophyScoreItem", null, typeof(TrophyScoreItemController));
		Add("PauseMenu", null, typeof(PauseMenuController));
		// The menu's rMC field is only set by the scripts, so whatever Fill put there is
		// destroyed.
		Add("ConnectionMenu", root => root.GetComponent<ConnectionMenuController>().rMC = Unset(root.GetComponent<ConnectionMenuController>().rMC), typeof(ConnectionMenuController));
		Add("CompleteParticle", null, typeof(ParticleSystem), typeof(SortingLayerExposed));
		Add("PotionBookFloater", root => root.GetComponent<DestroyAfterTime>().time = 2f, typeof(DestroyAfterTime));
		// ConnectionMenu, CompleteParticle and PotionBookFloater are added above so that this step
		// can link them.
		Add("ResultMenu", root =>
		{
			var menu = root.GetComponent<ResultMenuController>();
			menu.connectionMenuPrefab = prefabs["ConnectionMenu"];
			menu.completeParticlePrefab = prefabs["CompleteParticle"];
			menu.potionBookFloaterPrefab = prefabs["PotionBookFloater"];
			// The three achievement boxes are listed in order 0 to 2.
			menu.achievementItems = new[] { menu.achievement0Box.transform, menu.achievement1Box.transform, menu.achievement2Box.transform };
			Tag("resultButton", menu.quitButton, menu.shareButton, menu.restartButton);
		}, typeof(ResultMenuController));

		// Only the face card gets the "card" tag and a collider; the card back is a plain Card
		// marked as a back.
		Add("card", root => root.tag = "card", typeof(Card), typeof(BoxCollider));
		Add("cardBack", root => root.GetComponent<Card>().isCardBack = true, typeof(Card));
		Add("CustomerUI", root =>
		{
			// The customer's clip, potion and four animation clips are left null, like the game
			// scene's run-time fields.
			var customer = root.GetComponent<Customer>();
			customer.swf = Unset(customer.swf);
			customer.currentPotion = Unset(customer.currentPotion);
			var animation = root.GetComponent<CustomerAnimationController>();
			animation.idleClip = Unset(animation.idleClip);
			animation.walkClip = Unset(animation.walkClip);
			animation.potionDoneClip = Unset(animation.potionDoneClip);
			animation.potionFailClip = Unset(animation.potionFailClip);
		}, typeof(Customer), typeof(CustomerAnimationController));
		Add("TextBubble", null, typeof(TextBubble));
		Add("TutorialArrow", null, typeof(TutorialArrow));
		Add("AlchiTutorial", root =>
		{
			var swf = root.GetComponent<AlchiTutorialController>().swf.gameObject;
			swf.AddComponent<FlashEventReciever>().clip = swf.GetComponent<GAFMovieClip>();
			AddClips(swf, new[] { "74_clip" });
		}, typeof(AlchiTutorialController));
		Add("MixParticle", root => root.GetComponent<MixParticleController>().materials =
			Enum.GetNames(typeof(MixParticleController.ParticleType)).Select(n => new Material { name = n }).ToArray(), typeof(MixParticleController));
		Add("Potion", null, typeof(potionController));
		Add("Floater", null, typeof(Floater));
		Add("Debris", null, typeof(Rigidbody2D), typeof(Debris));

		foreach (string type in CustomerTypes)
		{
			// This copy of the loop variable gives each lambda below its own type.
			string customerType = type;
			Add(type + "_CUSTOMER_IDLE", root =>
			{
				root.AddComponent<IdleSoundController>().clip = root.GetComponent<GAFMovieClip>();
				// Only the DWARF idle clip gets the extra sound controller.
				if (customerType == "DWARF") root.AddComponent<DRAWFSoundController>().clip = root.GetComponent<GAFMovieClip>();
				AddClips(root, idleClips[customerType]);
			}, typeof(GAFMovieClip), typeof(AddToTextureManager));
			Add(type + "_CUSTOMER_WALK", null, typeof(GAFMovieClip), typeof(AddToTextureManager));
			Add(type + "_CUSTOMER_POTION_DONE", root => root.AddComponent<DoneSoundController>().clip = root.GetComponent<GAFMovieClip>(), typeof(GAFMovieClip), typeof(AddToTextureManager));
			Add(type + "_CUSTOMER_POTION_FAIL", root => root.AddComponent<FailSoundController>().clip = root.GetComponent<GAFMovieClip>(), typeof(GAFMovieClip), typeof(AddToTextureManager));
		}
	}
}
