/*
 * Builds the game's scenes and prefabs in code. Setup registers a builder lambda for each scene
 * name and resource path. Each builder creates objects, adds the game's script components, and
 * passes them to Fill. Fill uses reflection to give every unset public field a child object, a
 * sprite, a text or a button. Part decides what to add for each field type and places buttons on a
 * grid, using the shared buttonSlot counter that Fill resets for each script. Child reuses an
 * existing direct child of the same name, so grouped and paired fields meet on one object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does Unity's part for the game: builds each scene and prefab in code from the scripts' own
/// classes, with blank placeholder art, and turns typed commands into frames and input.
/// </summary>
public static class Host
{
	/// <summary>
	/// Program loads this scene when no scene name is given on the command line.
	/// </summary>
	public const string firstScene = "InitScene";

	/// <summary>
	/// Grid index of the next button within the script being filled; Fill sets it to 0 and Part
	/// increments it.
	/// </summary>
	static int buttonSlot;

	/// <summary>
	/// Keyed by field name; a field missing here gets an empty TextMesh, or its own name as its
	/// English localization.
	/// </summary>
	static readonly Dictionary<string, string> texts = new Dictionary<string, string>
	{
		{ "closeLocalization", "Close" },
		{ "failedToRestoreLocalization", "Failed to restore purchases" },
		{ "successRestoreLocalization", "Purchases restored" },
		{ "restorePurchasesLocalization", "Restore purchases" },
		{ "shareLocalization", "I scored XXX points!" },
		{ "gameCenterTitleLocalization", "Leaderboard" },
		{ "gameCenterMessageLocalization", "Please sign in" },
		{ "handText", "Tap to swim" },
		{ "tutorialTextUp", "Tap to jump out" },
		{ "tutorialTextDown", "Tap to dive" },
		{ "scoreTextLabel", "SCORE" },
		{ "topTextLabel", "BEST" },
		{ "optionsLabel", "OPTIONS" },
		{ "muteLabel", "Sound" },
		{ "recordLabel", "Record" },
		{ "shareLabel", "Share video" },
		{ "videosLabel", "Videos" },
		{ "restorePurchasesLabel", "Restore purchases" },
		{ "AchievementsLabel", "Achievements" },
	};

	/// <summary>Registers every scene and prefab with the engine stand-in.</summary>
	public static void Setup()
	{
		Screen.width = 540;
		Screen.height = 960;

		Engine.RegisterScene(firstScene, () => {
			Camera();
			new GameObject("InitHandler").AddComponent<InitHandler>();
			// InitHandler is added without Fill, so its public fields keep their defaults.
			Fill(new GameObject("IAPHandler").AddComponent<IAPHandler>());
		});
		Engine.RegisterScene("GameScene", BuildGameScene);
		Engine.RegisterScene("FishSelectionScene", () => {
			Camera();
			Fill(new GameObject("FishSelectionHandler").AddComponent<FishSelectionHandler>());
		});
		Engine.RegisterScene("TutorialScene", () => {
			Camera();
			Fill(new GameObject("TutorialHandler").AddComponent<TutorialHandler>());
		});
		Engine.RegisterScene("TestScene", () => {
			Camera();
			new GameObject("Test").AddComponent<Test>();
		});

		// These are the prefabs that Globals.GetLockedFishes loads. The default fish always counts
		// as unlocked and Gold Fish is not unlockable with stars, so Red Fish is the only fish the
		// gift can buy.
		Resources.Register("Prefabs/Fishies/" + Globals.defaultFishName, () => FishPrefab(Globals.defaultFishName, 0, true, "The first fish"));
		Resources.Register("Prefabs/Fishies/Red Fish", () => FishPrefab("Red Fish", 1, true, "Unlocked_with stars"));
		Resources.Register("Prefabs/Fishies/Gold Fish", () => FishPrefab("Gold Fish", 2, false, "More stars"));
		Resources.Register("Prefabs/Mine", () => {
			GameObject go = Sprite(new GameObject("Mine"), 100, 100).gameObject;
			go.tag = "Obstacle";
			go.AddComponent<CircleCollider2D>().radius = 0.5f;
			Fill(go.AddComponent<Mine>());
			return go;
		});
		Resources.Register("Prefabs/Star", () => {
			GameObject go = new GameObject("Star");
			go.tag = "Star";
			go.AddComponent<CircleCollider2D>().radius = 0.3f;
			// Star is not filled; its sprite sits on the star object itself, not on a child.
			go.AddComponent<Star>().spriteRenderer = Sprite(go, 60, 60);
			return go;
		});
		Resources.Register("Prefabs/WaterDot", () => {
			GameObject go = new GameObject("WaterDot");
			Fill(go.AddComponent<WaterDotPrefab>());
			return go;
		});
		Resources.Register("Prefabs/GameOver", () => {
			GameObject go = new GameObject("GameOver");
			Fill(go.AddComponent<GameOver>());
			// If GameOver has a field named starsToNextFish, Fill has already made that child and
			// Child returns the same object here.
			Fill(Child(go, "starsToNextFish").AddComponent<StarsToNextFishDisplay>());
			return go;
		});
		Resources.Register("Prefabs/Options", () => {
			GameObject go = new GameObject("Options");
			Fill(go.AddComponent<OptionsMenu>());
			return go;
		});
		Resources.Register("Prefabs/Gift", () => {
			GameObject go = new GameObject("Gift");
			// Fill places btnGift at grid slot 0, which is (-1.8, -1.5); zeroing its position puts
			// the button on the Gift object, which TryCreate positions.
			Fill(go.AddComponent<GiftHolder>()).btnGift.transform.localPosition = Vector3.zero;
			return go;
		});
	}

	static void BuildGameScene()
	{
		GameObject camera = Camera();
		GameHandler handler = Fill(new GameObject("GameHandler").AddComponent<GameHandler>());
		// highscoreLine is the object Fill has just made for that field. At 100 pixels per unit
		// its line is 0.08 by 20 units and its label 1 by 0.4.
		Sprite(Child(handler.highscoreLine, "line"), 8, 2000);
		Sprite(Child(handler.highscoreLine, "label"), 100, 40);
		new GameObject("WaterLine").AddComponent<WaterLine>();
		new GameObject("WaterMesh").AddComponent<WaterMesh>();

		// As a child of the camera the HUD moves with it, 10 units in front, which is world z 0
		// while the camera stays at z -10.
		GameObject hud = Child(camera, "HUD");
		hud.transform.localPosition = new Vector3(0, 0, 10);
		Dictionary<string, string> groups = new Dictionary<string, string>
		{
			{ "scoreNumLabel", "scoreGroup" }, { "scoreTextLabel", "scoreGroup" },
			{ "topNumLabel", "topGroup" }, { "topTextLabel", "topGroup" },
			{ "handShadow", "handObject" },
		};
		// Groups nest through objectFor's recursion: handShadow goes under handObject, and
		// handObject under menuButtonsObject, so it ends at
		// HUD/menuButtonsObject/handObject/handShadow.
		foreach (string part in new[] { "btnOptions", "btnFishes", "btnRemoveAds", "btnHowTo", "btnRate", "handObject", "handTap", "handText" })
			groups[part] = "menuButtonsObject";
		// The hand is the sprite of the hand object itself, which leaves the menu buttons with its tap mark.
		HUD script = hud.AddComponent<HUD>();
		// Fill skips fields that are already set, so these two keep this object and its 64x64
		// sprite. Grouped fields such as handShadow still resolve to the same handObject through
		// Child.
		script.handObject = Child(Child(hud, "menuButtonsObject"), "handObject");
		script.hand = Sprite(script.handObject, 64, 64);
		Fill(script, groups);
		// Shown by HUD.Update only while the fish asks for them.
		script.tutorialTextUp.gameObject.SetActive(false);
		script.tutorialTextDown.gameObject.SetActive(false);
	}

	static GameObject Camera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.AddComponent<Camera>();
		go.transform.position = new Vector3(0, 0, -10);
		return go;
	}

	static GameObject FishPrefab(string name, int menuOrder, bool unlockableWithStars, string specialText)
	{
		GameObject go = new GameObject(name);
		// 200 pixels per unit makes the 400x200 sprite 2 by 1 units, instead of the 4 by 2 it
		// would be at BlankSprite's 100.
		Sprite(go, 400, 200).sprite.pixelsPerUnit = 200;
		FishSelectionPortrait portrait = go.AddComponent<FishSelectionPortrait>();
		portrait.menuOrder = menuOrder;
		portrait.unlockableWithStars = unlockableWithStars;
		portrait.specialText = specialText;
		Fish fish = go.AddComponent<Fish>();
		foreach (int index in new[] { 2, 6, 11 })
		{
			Fish.BodyPartCollider part = new Fish.BodyPartCollider(index, 0.3f);
			part.particleColors.Add(Color.white);
			fish.bodyPartColliders.Add(part);
		}
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		// GetComponentsInChildren also returns deeper descendants and the parent itself, so the
		// parent check limits reuse to a direct child.
		foreach (Transform t in parent.GetComponentsInChildren<Transform>())
			if (t.gameObject.name == name && t.parent == parent.transform)
				return t.gameObject;
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static SpriteRenderer Sprite(GameObject go, int width, int height)
	{
		SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
		sr.sprite = BlankSprite(width, height);
		return sr;
	}

	static Sprite BlankSprite(int width, int height)
	{
		// The pivot is at the centre and the scale is 100 pixels per unit, so a 64x64 blank sprite
		// is 0.64 units square.
		return UnityEngine.Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100);
	}

	/// <summary>
	/// Fills a script's unset public fields: each component or object gets a child named after the
	/// field (an sr&lt;X&gt; sprite goes under its btn&lt;X&gt; button, a field in groups under that
	/// group), each sprite a blank sprite. Buttons get a collider and a place of their own.
	/// </summary>
	static T Fill<T>(T script, Dictionary<string, string> groups = null) where T : Component
	{
		// Only public instance fields are filled; private and static ones are left to the script.
		FieldInfo[] fields = script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		// Resetting per call starts each script's buttons at the first grid slot.
		buttonSlot = 0;
		// Declared before it is assigned so the lambda can call itself for nested groups.
		Func<string, GameObject> objectFor = null;
		objectFor = field => {
			string group = null;
			if (groups != null)
				groups.TryGetValue(field, out group);
			// The sr field goes under the longest btn field that its suffix starts with, so
			// srRemoveAdsIcon picks btnRemoveAds over btnRemove. A btn name replaces a groups
			// entry only if it is longer than that group's name.
			if (field.StartsWith("sr"))
				foreach (FieldInfo f in fields)
					if (f.Name.StartsWith("btn") && field.Substring(2).StartsWith(f.Name.Substring(3)) && (group == null || f.Name.Length > group.Length))
						group = f.Name;
			// The group name is resolved as a field name too, so a group that is itself grouped,
			// or is a btn, nests another level.
			return Child(group == null ? script.gameObject : objectFor(group), field);
		};
		foreach (FieldInfo f in fields)
		{
			// Skipping fields that are already set lets a builder preset a field before calling
			// Fill, as BuildGameScene does for the hand.
			if (f.IsDefined(typeof(HideInInspector)) || f.GetValue(script) != null)
				continue;
			if (f.FieldType == typeof(Sprite))
				f.SetValue(script, BlankSprite(64, 64));
			else if (f.FieldType == typeof(GameObject))
				f.SetValue(script, objectFor(f.Name));
			else if (typeof(Component).IsAssignableFrom(f.FieldType))
				f.SetValue(script, Part(objectFor(f.Name), f.FieldType, f.Name));
		}
		return script;
	}

	static Component Part(GameObject go, Type type, string field)
	{
		string text;
		texts.TryGetValue(field, out text);
		// A LocalizationText field also gets a MeshRenderer and a TextMesh, then falls through so
		// the script itself is added below; only a plain TextMesh returns here.
		if (type == typeof(TextMesh) || type == typeof(LocalizationText))
		{
			go.AddComponent<MeshRenderer>();
			TextMesh mesh = go.AddComponent<TextMesh>();
			mesh.text = text ?? string.Empty;
			if (type == typeof(TextMesh))
				return mesh;
		}
		// Returning here keeps the generic AddComponent below from adding a second SpriteRenderer.
		if (type == typeof(SpriteRenderer))
			return Sprite(go, 64, 64);
		if (type == typeof(SimpleButton))
		{
			go.AddComponent<CircleCollider2D>().radius = 0.45f;
			// Three columns 1.8 units apart start at x -1.8, and rows 1.1 units apart run down
			// from y -1.5, wrapping after four rows. Slot 4 lands at (0, -2.6), and slot 12 lands
			// back on slot 0's place.
			go.transform.localPosition = new Vector3(-1.8f + buttonSlot % 3 * 1.8f, -1.5f - buttonSlot / 3 % 4 * 1.1f, 0);
			buttonSlot++;
		}
		// The component type is known only at run time, so the generic AddComponent is called
		// through reflection.
		Component part = (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
		if (part is LocalizationText localization)
		{
			// The scripts read these texts through GetLocalizedText; nothing shows them.
			go.GetComponent<MeshRenderer>().enabled = false;
			List<LocalizationText.Lang> languages = new List<LocalizationText.Lang>();
			// English falls back to the field name when texts has no entry; shareLocalization also
			// gets a French text with the same XXX marker.
			languages.Add(new LocalizationText.Lang { lang = "english", text = text ?? field });
			if (field == "shareLocalization")
				languages.Add(new LocalizationText.Lang { lang = "french", text = "J'ai fait XXX points !" });
			localization.languages = languages.ToArray();
		}
		return part;
	}
}
