// Stand-in for the game's Unity scenes (Title, Main, Game), built in code: the objects carry the
// names the scripts find them by, each field gets an object that carries what the script does with
// it, and every handler that nothing in src calls has a button (UIButtonMessage). A public field left
// null is filled by one rule: a child named after the field, carrying the field's type. All art is
// blank and every built object has an Animation, which records the clips the scripts play.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Trigger = UIButtonMessage.Trigger;

public static class Scenes
{
	static List<GameObject> roots;
	static List<GameObject> prefabs;

	public static void Build(string scene)
	{
		roots = new List<GameObject>();
		prefabs = new List<GameObject>();
		if (scene == "Title") TitleScene();
		else if (scene == "Main") MainScene();
		else if (scene == "Game") GameScene();
		else throw new ArgumentException("no scene " + scene);
		foreach (GameObject go in prefabs) Engine.MarkPrefab(go);
	}

	// ---- Title ----

	static void TitleScene()
	{
		GameObject root = Root("TitleManager");
		TitleManager title = root.AddComponent<TitleManager>();
		title.loadingObj = Child(root, "loadingObj");
		LoadingTxtAnim loading = title.loadingObj.AddComponent<LoadingTxtAnim>();
		loading.txt = Add<UILabel>(title.loadingObj, "txt");
		loading.ts = loading.txt.gameObject.AddComponent<TweenScale>();
		loading.ts.to = new Vector3(1.1f, 1.1f, 1f);
		loading.ts.enabled = false;
		title.accountPanel = Child(root, "accountPanel");
		Button(Child(title.accountPanel, "accountBtn"), root, "reAccount");
		title.coll = Add<BoxCollider>(root, "coll");
		title.coll.enabled = false;
		Button(title.coll.gameObject, root, "checkId");
		Root("SoundSource").AddComponent<SoundSource>();
		FillAll();
	}

	// ---- Main ----

	static void MainScene()
	{
		GameObject root = Root("MenuManager");
		MenuManager menu = root.AddComponent<MenuManager>();
		menu.scroll = Child(root, "scroll");
		menu.spring = menu.scroll.AddComponent<SpringPanel>();
		menu.spring.enabled = false;
		// getBtn places a stage button at its y + scroll y - 640 from the screen centre.
		menu.mapBtns = Child(menu.scroll, "mapBtns");
		menu.mapBtns.transform.localPosition = new Vector3(0f, -640f, 0f);
		menu.currentPoint = Child(menu.scroll, "currentPoint");
		menu.currentPointEffect = Child(menu.scroll, "currentPointEffect");
		GameObject mapBg = Child(root, "mapBg");
		Button(mapBg, root, "startDrag", Trigger.OnPress);
		Button(mapBg, root, "stopDrag", Trigger.OnRelease);
		menu.btnPrefab = Prefab("btnPrefab", typeof(UISprite), typeof(BtnScript));
		menu.friendPrefab = Prefab("friendPrefab");
		Add<UISprite>(menu.friendPrefab, "img");
		Add<UILabel>(menu.friendPrefab, "nick");
		GameObject heart = Child(root, "heartBtn");
		Button(heart, root, "buyHeart");
		menu.heartTxt = Add<UILabel>(heart, "heartTxt");
		menu.heartTimeTxt = Add<UILabel>(heart, "heartTimeTxt");
		GameObject gold = Child(root, "goldBtn");
		Button(gold, root, "buyGold");
		menu.goldTxt = Add<UILabel>(gold, "goldTxt");

		menu.goldShopPanel = GoldShop(root);
		menu.notEnoughPanel = NotEnough(root);
		menu.exitPanel = Exit(root);
		menu.heartShopPanel = Panel<Panel_heartShop>(root).gameObject;
		menu.itemShopPanel = ItemShop(root);
		menu.stageSelectPanel = StageSelect(root);
		menu.timeRankPanel = TimeRank(root);
		Panel_roullet roullet = Panel<Panel_roullet>(root);
		menu.roullectPanel = roullet.gameObject;
		FillAll();

		Button(menu.shopBtn, root, "buyItem");
		Button(menu.timeBtn, root, "timeModeRank");
		Button(menu.dailyBtn, root, "roulletShow");
		Button(menu.soundBtn.gameObject, root, "setSound");
		Button(menu.bgmBtn.gameObject, root, "setBgm");
		Button(menu.reviewBtn.gameObject, root, "openReview");
		Button(menu.testBtn.gameObject, root, "test");
		Panel_heartShop heartShop = menu.heartShopPanel.GetComponent<Panel_heartShop>();
		Button(heartShop.fillObj, heartShop.gameObject, "fillHeart");
		Close(heartShop.gameObject, "heartClose");
		Button(roullet.startBtn, roullet.gameObject, "startSpin");
		Button(roullet.exitBtn, roullet.gameObject, "hideClick");
	}

	static GameObject StageSelect(GameObject root)
	{
		Panel_stageSelect stage = Panel<Panel_stageSelect>(root);
		foreach (string target in new string[] { "target_1", "target_2", "target_3", "target_4" })
		{
			GameObject go = Child(stage.gameObject, target);
			Add<UISprite>(go, "targetImg");
			Add<UILabel>(go, "targetTxt");
			Set(stage, target, go);
		}
		foreach (string rank in new string[] { "rank_1", "rank_2", "rank_3" })
		{
			Set(stage, rank, RankRow(stage.gameObject, rank));
		}
		stage.startTxt = Add<UILabel>(Button(Child(stage.gameObject, "playBtn"), stage.gameObject, "startGame"), "startTxt");
		Close(stage.gameObject, "stageClose");
		return stage.gameObject;
	}

	static GameObject RankRow(GameObject parent, string name)
	{
		GameObject row = Child(parent, name, typeof(UISprite));
		Add<UILabel>(row, "nickTxt");
		Add<UILabel>(row, "scoreTxt");
		return row;
	}

	static GameObject TimeRank(GameObject root)
	{
		Panel_timeRank rank = Panel<Panel_timeRank>(root);
		GameObject panel = rank.gameObject;
		rank.nickPanel = Child(panel, "nickPanel");
		rank.newNick = Add<UILabel>(rank.nickPanel, "newNick");
		rank.inputTxt = Add<UIInput>(rank.nickPanel, "inputTxt");
		rank.inputTxt.label = rank.newNick;
		Button(rank.inputTxt.gameObject, panel, "selectEvent", Trigger.OnSelect);
		Button(rank.inputTxt.gameObject, panel, "deSelectEvent", Trigger.OnDeselect);
		rank.okBtn = Button(Child(rank.nickPanel, "okBtn"), panel, "changeOk");
		rank.listPrafab = Prefab("listPrafab", typeof(UISprite));
		rank.myRankObj = Child(panel, "myRankObj");
		foreach (GameObject row in new GameObject[] { rank.listPrafab, rank.myRankObj })
		{
			Add<UISprite>(row, "img");
			Add<UILabel>(row, "nickTxt");
			Add<UILabel>(row, "scoreTxt");
			Add<UILabel>(row, "rankTxt");
			Add<UISprite>(row, "rankTopImg");
		}
		Button(Child(panel, "changeBtn"), panel, "changeNickClick");
		Button(Child(panel, "rankStartBtn"), panel, "startGame");
		Close(panel, "rankClose");
		return panel;
	}

	static GameObject ItemShop(GameObject root)
	{
		Panel_itemShop shop = Panel<Panel_itemShop>(root);
		shop.tap1 = Add<UISprite>(shop.gameObject, "tap_1");
		shop.tap2 = Add<UISprite>(shop.gameObject, "tap_2");
		shop.tap3 = Add<UISprite>(shop.gameObject, "tap_3");
		foreach (UISprite tap in new UISprite[] { shop.tap1, shop.tap2, shop.tap3 }) Button(tap.gameObject, shop.gameObject, "changeTap");
		PackButtons(shop.gameObject);
		Close(shop.gameObject, "itemClose");
		return shop.gameObject;
	}

	static void PackButtons(GameObject shop)
	{
		for (int i = 1; i <= 4; i++) Button(Child(shop, "btn_" + i), shop, "buyBtnClick");
	}

	static GameObject GoldShop(GameObject root)
	{
		Panel_goldShop shop = Panel<Panel_goldShop>(root);
		for (int i = 1; i <= 5; i++) Button(Child(shop.gameObject, "goldBtn" + i), shop.gameObject, "buyGoldClick");
		Close(shop.gameObject, "goldClose");
		return shop.gameObject;
	}

	static GameObject NotEnough(GameObject root)
	{
		Panel_notEnough panel = Panel<Panel_notEnough>(root);
		Button(Child(panel.gameObject, "buyBtn"), panel.gameObject, "buyClick");
		Close(panel.gameObject, "notEnoughClose");
		return panel.gameObject;
	}

	static GameObject Exit(GameObject root)
	{
		Panel_exit exit = Panel<Panel_exit>(root);
		Button(Child(exit.gameObject, "yesBtn"), exit.gameObject, "yesClick");
		Close(exit.gameObject, "noBtn");
		return exit.gameObject;
	}

	// ---- Game ----

	static void GameScene()
	{
		GameObject root = Root("GameManager");
		root.AddComponent<Grid>();
		GameManager game = root.AddComponent<GameManager>();
		game.panel_UI = Root("Panel_UI").AddComponent<Panel_UI>();
		HiddenParents(game.panel_UI);
		game.parent = Child(root, "parent");
		game.effectPanel = Child(root, "effectPanel");
		game.cubePrefab = Prefab("cubePrefab", typeof(CubeScript));
		game.cubeLock = Prefab("cubeLock");
		game.cubeNull = Prefab("cubeNull");
		game.cubeEmpty = Prefab("cubeEmpty");
		game.comboEffectPrefab = Prefab("comboEffect", typeof(ComboEffect));
		game.winPopEffect = Prefab("winPopEffect", typeof(EffectPop));
		for (int i = 0; i <= 4; i++) Set(game, "popPrefab_" + i, Prefab("popEffect_" + i, typeof(PopParticle), typeof(ClearEffect)));
		game.addScorePrefab = Prefab("addScore", typeof(ScoreEffect));
		game.skullEffect = Prefab("skullEffect", typeof(ClearEffect));
		game.panel_UI.clearEffect = Prefab("clearEffect", typeof(ClearEffect));
		game.boomEffect = Prefab("boomEffect", typeof(BombScript));
		game.bombEffect = Prefab("bombEffect", typeof(bombEffect));
		game.hammerEffect = Prefab("hammerEffect", typeof(hammerEffect));
		game.magicSticEffect = Prefab("magicSticEffect", typeof(magicSticEffect));
		game.changeEffect = Prefab("changeEffect", typeof(ChangeEffect));
		game.meteoEffect = Prefab("meteoEffect", typeof(MeteoEffect));

		game.colorChangerPanel = Child(root, "colorChangerPanel");
		game.colorChangerPanel.transform.localPosition = new Vector3(2000f, 0f, 0f);
		game.colorChanger = Child(game.colorChangerPanel, "colorChanger");
		for (int i = 1; i <= 5; i++) Button(Child(game.colorChanger, "brick_" + i), root, "setChangeColor");
		game.brick4 = game.colorChanger.transform.FindChild("brick_4").gameObject;
		game.brick5 = game.colorChanger.transform.FindChild("brick_5").gameObject;
		Button(Child(game.colorChangerPanel, "colorClose"), root, "colorChangeCloseClick");

		game.gameOverPanel = GameEnd(root);
		Panel_boosterShop booster = Panel<Panel_boosterShop>(root);
		booster.manager = root;
		PackButtons(booster.gameObject);
		Close(booster.gameObject, "boosterClose");
		game.boosterShopPanel = booster.gameObject;
		game.notEnoughPanel = NotEnough(root);
		game.goldShopPanel = GoldShop(root);
		game.pausePanel = Exit(root);
		Panel_continue cont = Panel<Panel_continue>(root);
		Button(Child(cont.gameObject, "continueYes"), cont.gameObject, "yesClick");
		Close(cont.gameObject, "continueNo");
		game.continuePanel = cont.gameObject;

		Panel_tuto tuto = Root("Panel_tuto").AddComponent<Panel_tuto>();
		tuto.cubePrefab = game.cubePrefab;
		tuto.bgColl = Add<BoxCollider>(tuto.gameObject, "bgColl");
		Button(tuto.bgColl.gameObject, tuto.gameObject, "screenTouch");
		tuto.hand = Button(Child(tuto.gameObject, "hand"), tuto.gameObject, "handClick");
		tuto.touchToStartBtn = Child(tuto.gameObject, "touchToStartBtn", typeof(UILabel));
		tuto.tutoImg = Child(tuto.gameObject, "tutoImg", typeof(UISprite));
		FillAll();

		Panel_UI ui = game.panel_UI;
		foreach (UISprite item in new UISprite[] { ui.item_1, ui.item_2, ui.item_3 })
		{
			Add<UILabel>(item.gameObject, "countTxt");
			Add<UISprite>(item.gameObject, "Sprite");
			Button(item.gameObject, root, "useItem");
		}
		foreach (UISprite target in new UISprite[] { ui.adventureTarget_1, ui.adventureTarget_2, ui.adventureTarget_3, ui.adventureTarget_4 })
		{
			Add<UILabel>(target.gameObject, "tagetCount_1");
			Add<UISprite>(target.gameObject, "clear");
		}
		Button(ui.pauseBtn, root, "pauseGameClick");
		ui.goldObj.name = "goldBtn";
		Button(ui.goldObj, root, "buyGold");
		Button(Child(ui.itemScriptObj, "cancelBtn"), ui.gameObject, "itemUseCancelClick");
	}

	/// <summary>The contents of the parents that Panel_UI hides, built under them.</summary>
	static void HiddenParents(Panel_UI ui)
	{
		ui.starObj = Child(ui.gameObject, "starObj");
		foreach (string star in new string[] { "star1", "star2", "star3", "starGuage" }) Set(ui, star, Add<UISprite>(ui.starObj, star));
		ui.goldObj = Child(ui.gameObject, "goldObj");
		ui.goldCountTxt = Add<UILabel>(ui.goldObj, "goldCountTxt");
		ui.itemScriptObj = Child(ui.gameObject, "itemScriptObj");
		ui.itemScriptImg = Add<UISprite>(ui.itemScriptObj, "itemScriptImg");
		ui.itemScriptTxt = Add<UILabel>(ui.itemScriptObj, "itemScriptTxt");
	}

	static GameObject GameEnd(GameObject root)
	{
		Panel_gameEnd end = Panel<Panel_gameEnd>(root);
		end.frame = Child(end.gameObject, "frame");
		end.nextBtn = Button(Child(end.frame, "nextBtn"), end.gameObject, "nextClick");
		end.retryBtn = Button(Child(end.frame, "retryBtn", typeof(UISprite)), end.gameObject, "retryClick");
		Add<UISprite>(end.retryBtn, "img");
		end.menuBtn = Button(Child(end.frame, "menuBtn"), end.gameObject, "menuClick");
		end.winPopEffect = Prefab("starPopEffect", typeof(EffectPop));
		foreach (string rank in new string[] { "rank_1", "rank_2", "rank_3" })
		{
			Set(end, rank, RankRow(end.gameObject, rank));
		}
		return end.gameObject;
	}

	// ---- Building blocks ----

	static GameObject Root(string name)
	{
		GameObject go = Child(null, name);
		roots.Add(go);
		return go;
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.AddComponent<Animation>();
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name, typeof(T)).GetComponent<T>();
	}

	static T Panel<T>(GameObject parent) where T : MonoBehaviour
	{
		return Add<T>(parent, typeof(T).Name);
	}

	/// <summary>A template outside the scene: no life cycle, and Find does not see it.</summary>
	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject go = Child(null, name, components);
		prefabs.Add(go);
		return go;
	}

	static GameObject Button(GameObject go, GameObject target, string function, Trigger trigger = Trigger.OnClick)
	{
		if (go.GetComponent<BoxCollider>() == null) go.AddComponent<BoxCollider>();
		UIButtonMessage button = go.AddComponent<UIButtonMessage>();
		button.target = target;
		button.functionName = function;
		button.trigger = trigger;
		return go;
	}

	static void Close(GameObject panel, string name)
	{
		Button(Child(panel, name), panel, "hideClick");
	}

	static void Set(object owner, string field, object value)
	{
		owner.GetType().GetField(field).SetValue(owner, value);
	}

	/// <summary>Fills the null public fields of every script in the scene and its prefabs.</summary>
	static void FillAll()
	{
		Queue<MonoBehaviour> todo = new Queue<MonoBehaviour>(roots.Concat(prefabs).SelectMany(Scripts));
		while (todo.Count > 0)
		{
			MonoBehaviour mb = todo.Dequeue();
			foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (f.DeclaringType.Assembly != typeof(Vars).Assembly || f.GetValue(mb) != null) continue;
				object value = Make(mb.gameObject, f.Name, f.FieldType);
				if (value == null) continue;
				f.SetValue(mb, value);
				if (value is Component c) foreach (MonoBehaviour made in Scripts(c.gameObject)) todo.Enqueue(made);
			}
		}
	}

	static IEnumerable<MonoBehaviour> Scripts(GameObject go)
	{
		return go.GetComponents<MonoBehaviour>().Concat(go.transform.Cast<Transform>().SelectMany(t => Scripts(t.gameObject)));
	}

	/// <summary>
	/// A child named after the field that carries the field's type. A field of one of the game's
	/// scripts takes the scene's own instance where there is one, as the manager fields do. Arrays get
	/// four widgets or eight blank textures; sounds and textures are named placeholders.
	/// </summary>
	static object Make(GameObject owner, string name, Type type)
	{
		if (type == typeof(GameObject)) return Child(owner, name);
		if (type == typeof(AudioClip)) return new AudioClip { name = name };
		if (type == typeof(Texture)) return new Texture { name = name };
		if (type.IsSZArray && (type.GetElementType() == typeof(Texture) || typeof(Component).IsAssignableFrom(type.GetElementType())))
		{
			Array array = Array.CreateInstance(type.GetElementType(), type.GetElementType() == typeof(Texture) ? 8 : 4);
			for (int i = 0; i < array.Length; i++) array.SetValue(Make(owner, name + "_" + (i + 1), type.GetElementType()), i);
			return array;
		}
		if (!typeof(Component).IsAssignableFrom(type)) return null;
		if (type.Assembly == typeof(Vars).Assembly)
		{
			Object existing = Object.FindObjectOfType(type);
			if (existing != null) return existing;
		}
		return Child(owner, name, type).GetComponent(type);
	}
}
