/*
 * Builds the whole UI hierarchy in code. BuildUI creates the resolution and FPS helpers, a UI
 * root, the UIManager and six panels, storing each panel GameObject in the matching UIManager
 * field as it is made. BuildCarousel then adds a Unity UI promotions carousel and keeps its
 * controller in a static field. Small helpers wrap Go so each widget, button or bar is one call,
 * and Panel adds every panel to Panels and leaves it hidden. LookCarousel reads the stored
 * controller, so BuildUI must have run before it is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The NGUI panels of the scene: each UI* script on its object, named as the buttons the player clicks.
public static partial class Scene
{
	/// <summary>
	/// Adds widget type T to the object Go returns for this name and parent, and returns the widget
	/// so callers can set its text, anchors or fields.
	/// </summary>
	static T W<T>(string name, GameObject parent) where T : UIWidget
	{
		return Go(name, parent).Add<T>();
	}

	/// <summary>
	/// Text defaults to empty, as for the Coins, Best, Last and score labels, which are given no
	/// text here.
	/// </summary>
	static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel l = W<UILabel>(name, parent);
		l.text = text;
		return l;
	}

	/// <summary>
	/// A button is a sprite plus the 200 x 80 box passed to Box with a zero offset; callers add the
	/// script that reacts to it.
	/// </summary>
	static GameObject Button(string name, GameObject parent)
	{
		GameObject b = Go(name, parent);
		b.Add<UISprite>();
		Box(b, new Vector3(200f, 80f, 1f), Vector3.zero);
		return b;
	}

	static UIPanel Bar(string name, GameObject parent)
	{
		UIPanel p = Go(name, parent).Add<UIPanel>();
		// The bar spans 300 units, from an absolute left anchor of 0 to a right anchor of 300.
		p.leftAnchor.absolute = 0; p.rightAnchor.absolute = 300;
		return p;
	}

	/// <summary>
	/// Every panel gets a UIPanel and a GUIRefresh, starts inactive and joins Panels; BuildUI turns
	/// only the loading panel back on.
	/// </summary>
	static GameObject Panel(string name, GameObject root)
	{
		GameObject p = Go(name, root);
		p.Add<UIPanel>();
		p.Add<GUIRefresh>();
		p.SetActive(false);
		Panels.Add(p);
		return p;
	}

	/// <summary>
	/// Builds one upgrade row: a group of ten level sprites L0 to L9, an Upgrade button whose
	/// UIUpgrade carries the upgrade type, and a MAX label, all wired into a T script on the group.
	/// </summary>
	static void Progress<T>(GameObject parent, string kind, CoreConfig.UpgradeType type) where T : MonoBehaviour
	{
		GameObject g = Go(kind + "Levels", parent);
		UISprite[] bars = new UISprite[10];
		for (int i = 0; i < bars.Length; i++) bars[i] = W<UISprite>("L" + i, g);
		GameObject up = Button("Upgrade" + kind, parent);
		up.Add<UIUpgrade>().upgradeType = type;
		GameObject max = Label(kind + "Max", parent, "MAX").gameObject;
		T p = g.Add<T>();
		// Fields are found by public name through reflection, so every T passed here must declare
		// public fields bars, gotIt, canGetIt, dontEvenDreamAboutIt, upgradeBtt and maxLb with
		// matching types; with a missing name GetField returns null and SetValue throws.
		typeof(T).GetField("bars").SetValue(p, bars);
		typeof(T).GetField("gotIt").SetValue(p, Color.green);
		typeof(T).GetField("canGetIt").SetValue(p, Color.white);
		typeof(T).GetField("dontEvenDreamAboutIt").SetValue(p, Color.grey);
		typeof(T).GetField("upgradeBtt").SetValue(p, up);
		typeof(T).GetField("maxLb").SetValue(p, max);
	}

	static void BuildUI()
	{
		GUIResolution res = Go("GUIResolution").Add<GUIResolution>();
		res.useForBothLandscapePortrait = true;
		// Screen sizes the resolution helper chooses from; only the two largest set pixelSize, to
		// 0.5 and 0.75.
		res.deviceList = new[] {
			new GUIResolution.Device { name = "iPad", width = 1024, height = 768 },
			new GUIResolution.Device { name = "iPad2x", width = 2048, height = 1536, pixelSize = 0.5f },
			new GUIResolution.Device { name = "iPhone4", width = 960, height = 640 },
			new GUIResolution.Device { name = "iPhone5", width = 1136, height = 640 },
			new GUIResolution.Device { name = "Nexus7", width = 1280, height = 800 },
			new GUIResolution.Device { name = "HD", width = 1280, height = 720 },
			new GUIResolution.Device { name = "FullHD", width = 1920, height = 1080, pixelSize = 0.75f },
		};
		Go("FPSDisplay").Add<FPSDisplay>();
		GameObject root = Go("UI Root");
		root.Add<UIRoot>();

		// The manager is created before the panels because each panel is assigned to its field on
		// the same line that creates it.
		UIManager ui = Go("UIManager").Add<UIManager>();
		Go("SelectionManager").Add<SelectionManager>();

		GameObject loading = ui.panelLoading = Panel("Loading", root);
		// Panel leaves every panel inactive; loading is the one shown at start, until UIManager
		// hides it when loading ends.
		loading.SetActive(true);
		Label("Title", loading, "LOADING");
		W<UISprite>("LoadingBar", loading).gameObject.Add<UILoadingBar>();
		Bar("LoadingBarPanel", loading).gameObject.Add<UILoadingBarPanel>();

		GameObject sel = ui.panelSelect = Panel("Select", root);
		GameObject bg = W<UITexture>("Background", sel).gameObject;
		GUITextureResolution gtr = bg.Add<GUITextureResolution>();
		// Two empty textures, 2048x1536 and 1136x640, are the only backgrounds
		// GUITextureResolution is given.
		gtr.ipad = new Texture2D(2048, 1536) { name = "bg_ipad" }; gtr.iphone = new Texture2D(1136, 640) { name = "bg_iphone" };
		Label("Coins", sel).gameObject.Add<UISelectionCoins>();
		Label("Best", sel).gameObject.Add<UIHighscore>();
		Label("Last", sel).gameObject.Add<UILastScore>();
		Button("Left", sel).Add<UISelectLeft>();
		Button("Right", sel).Add<UISelectRight>();
		GameObject play = Button("Play", sel);
		play.Add<UIButton>();
		play.Add<UIAdjustCollider>();
		// UIPlay receives the three child objects made below: the PLAY label, the price label and
		// the coin icon.
		UIPlay uiPlay = play.Add<UIPlay>();
		(uiPlay.playLb = Label("PlayLabel", play, "PLAY").gameObject).Add<UILabelOnButton>();
		(uiPlay.buyLb = Label("Price", play).gameObject).Add<UILabelOnButton>();
		(uiPlay.buyIcon = W<UISprite>("CoinIcon", play).gameObject).Add<UISpriteOnButton>();
		GameObject buy = Button("Buy", sel);
		buy.Add<UIButton>();
		buy.Add<UIBuyLocked>();
		Button("Restore", sel).Add<UIRestore>();
		Button("Leaderboard", sel).Add<UILeaderboard>();
		Button("Gift", sel).Add<UIGift>();
		Button("TestAds", sel).Add<UITestAds>();
		W<UISprite>("SpeedBar", sel).gameObject.Add<UISpeedParameter>();
		Bar("SpeedBarPanel", sel).gameObject.Add<UISpeedParameterPanel>();
		W<UISprite>("RebufoBar", sel).gameObject.Add<UIRebufoParameter>();
		W<UISprite>("StrengthBar", sel).gameObject.Add<UIStrengthParameter>();
		// One upgrade row per upgrade type, each wired to its own progress script type.
		Progress<UIProgressSpeed>(sel, "Speed", CoreConfig.UpgradeType.Speed);
		Progress<UIProgressTurbo>(sel, "Turbo", CoreConfig.UpgradeType.Turbo);
		Progress<UIProgressCombo>(sel, "Combo", CoreConfig.UpgradeType.Combo);
		Progress<UIProgressHit>(sel, "Hit", CoreConfig.UpgradeType.Hit);
		// CrossPromotion sits on its own root object, but its frame and icon texture are children
		// of the selection panel, so they are shown and hidden with it.
		CrossPromotion cp = Go("CrossPromotion").Add<CrossPromotion>();
		cp.crossPromotion = W<UISprite>("PromoFrame", sel);
		GameObject icon = Go("PromoIcon", sel);
		cp.crossPromotionTexture = icon.Add<UITexture>();
		Box(icon, new Vector3(120f, 120f, 1f), Vector3.zero);
		icon.Add<UICrossPromotion>();

		GameObject opt = ui.panelOptions = Panel("Options", root);
		// The Options button belongs to the selection panel, and its UIButtonActivate target is
		// the options panel built just above.
		Button("Options", sel).Add<UIButtonActivate>().target = opt;
		GameObject sound = Button("Sound", opt);
		UISound us = sound.Add<UISound>();
		us.iconOn = W<UISprite>("SoundOn", sound); us.iconOff = W<UISprite>("SoundOff", sound);
		Button("Facebook", opt).Add<UIFacebook>();
		Button("Google", opt).Add<UIGoogle>();
		Button("RateUs", opt).Add<UIRateUs>();
		Button("CloseOptions", opt).Add<UICloseOptions>();

		GameObject gp = ui.panelGameplay = Panel("Gameplay", root);
		Label("Score", gp).gameObject.Add<UIGameplayScore>();
		Label("Time", gp).gameObject.Add<UIGameplayTime>();
		Label("Coins", gp).gameObject.Add<UIGameplayCoins>();
		GameObject combo = Label("Combo", gp).gameObject;
		// The combo label tweens up to 1.5 times its scale on X and Y.
		combo.Add<TweenScale>().to = new Vector3(1.5f, 1.5f, 1f);
		combo.Add<UIComboNumber>();
		W<UISprite>("ComboBar", gp).gameObject.Add<UIComboBar>();
		Bar("ComboBarPanel", gp).gameObject.Add<UIComboBarPanel>();
		W<UISprite>("DistanceBar", gp).gameObject.Add<UIDistanceBar>();
		Bar("DistanceBarPanel", gp).gameObject.Add<UIDistanceBarPanel>();
		UISprite pos = W<UISprite>("DistancePos", gp);
		// UIDistancePos is given a left-anchor range of 0 to 280 for a marker whose right anchor
		// is 20.
		pos.rightAnchor.absolute = 20;
		UIDistancePos dp = pos.gameObject.Add<UIDistancePos>();
		dp.iniLeftAnchor = 0; dp.endLeftAnchor = 280;

		GameObject save = ui.panelSaveMe = Panel("SaveMe", root);
		Label("Title", save, "SAVE ME?");
		Button("Continue", save).Add<UIContinueRace>();
		Button("GiveUp", save).Add<UILoser>();

		GameObject score = ui.panelScore = Panel("Score", root);
		Label("Total", score).gameObject.Add<UIScoreTotal>();
		Label("Distance", score).gameObject.Add<UIScoreDistance>();
		Label("Combo", score).gameObject.Add<UIScoreCombo>();
		Label("Turbo", score).gameObject.Add<UIScoreTurbo>();
		Label("Explosions", score).gameObject.Add<UIScoreExplosions>();
		Label("Coins", score).gameObject.Add<UIScoreCoins>();
		Button("Coinsx2", score).Add<UICoinsx2>();
		Button("EndRace", score).Add<UIEndRace>();

		// The carousel goes last, under the same UI root.
		BuildCarousel(root);
	}

	/// <summary>
	/// Builds the promotions carousel: a 1280x720 main rect holding one stretched promotion panel
	/// with an icon and an image, and a pager with one page mark. It then configures the controller
	/// on the canvas object and wires show and hide buttons to it by message name.
	/// </summary>
	static void BuildCarousel(GameObject root)
	{
		RectTransform Rect(string name, GameObject parent, Vector2 size)
		{
			// The cast relies on Go, when given typeof(RectTransform), yielding a RectTransform.
			RectTransform r = (RectTransform)Go(name, parent, typeof(RectTransform)).transform;
			r.sizeDelta = size;
			return r;
		}
		GameObject canvas = Go("Carousel", root, typeof(RectTransform));
		AnimationCurve linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		RectTransform main = Rect("CarouselMain", canvas, new Vector2(1280f, 720f));
		RectTransform panel = Rect("Panel", Rect("CarouselPromotionsPanels", main.gameObject, new Vector2(1280f, 720f)).gameObject, Vector2.zero);
		// Zero size with anchors from 0 to 1 makes the panel exactly fill its 1280x720 parent.
		panel.anchorMin = Vector2.zero; panel.anchorMax = new Vector2(1f, 1f);
		AlleTro.CarouselPanelViewUnityUI view = panel.gameObject.Add<AlleTro.CarouselPanelViewUnityUI>();
		view.icon = Go("Icon", panel.gameObject).Add<UnityEngine.UI.RawImage>();
		view.image = Go("Image", panel.gameObject).Add<UnityEngine.UI.RawImage>();
		GameObject pager = Go("Pager", main.gameObject, typeof(RectTransform));
		// The pager starts with a single page mark; its Initialize reuses that mark as page 0 and
		// clones it for each further page.
		pager.Add<AlleTro.CarouselPagerControllerUnityUI>().pageMark = Go("Page", pager, typeof(RectTransform)).Add<UnityEngine.UI.Image>();
		CarouselPromotionsViewControllerUnityUI c = canvas.Add<CarouselPromotionsViewControllerUnityUI>();
		c.promotionTag = "DodgePro";
		// One main rect serves landscape, portrait and small portrait.
		c.mainPanelLandscape = c.mainPanelPortrait = c.mainPanelPortraitSmall = main;
		c.mainPanelShowTime = c.mainPanelHideTime = 0.3f;
		c.mainPanelShowCurve = c.mainPanelHideCurve = c.animateCarouselCurve = linear;
		c.minDragableScreenHeight = 0f; c.minMoveToDrag = c.minMoveToDragFlag = 10f;
		c.maxTimeToSwipe = 0.5f; c.minSpeedToSwipe = 1000f; c.panningSpeedMultiplier = 10f;
		c.timeToAnimate = 5f; c.animationTimeStep = 0.5f; c.timeBetweenAnimations = 3f;
		// UIButtonMessage calls HideView and ShowView on the canvas by name; the show button is
		// also kept on the controller, and LookCarousel checks it.
		UIButtonMessage close = Go("CarouselClose", main.gameObject).Add<UIButtonMessage>();
		close.target = canvas; close.functionName = "HideView";
		UIButtonMessage show = Go("CarouselButton", canvas).Add<UIButtonMessage>();
		show.target = canvas; show.functionName = "ShowView";
		c.showButton = show.gameObject;
		carousel = c;
	}

	/// <summary>
	/// Set only by BuildCarousel and null before that, so LookCarousel needs BuildUI to have run.
	/// </summary>
	static CarouselPromotionsViewControllerUnityUI carousel;

	/// <summary>
	/// Prints the carousel's state for the console host: the show button while it is active and,
	/// while the carousel is active, the centred panel with its image name and the selected page.
	/// </summary>
	public static void LookCarousel()
	{
		if (carousel.showButton.activeInHierarchy) Console.WriteLine("  buttons: CarouselButton");
		if (!carousel.IsActive()) return;
		AlleTro.CarouselPanelViewUnityUI v = null;
		// The shown panel is the one whose anchoredPosition.x is closest to 0; for panels at
		// -1280, 0 and 1280 it picks the one at 0. Ties keep the earlier panel because the test is
		// strict.
		foreach (AlleTro.CarouselPanelViewUnityUI p in carousel.GetComponentsInChildren<AlleTro.CarouselPanelViewUnityUI>())
			if (v == null || Mathf.Abs(((RectTransform)p.transform).anchoredPosition.x) < Mathf.Abs(((RectTransform)v.transform).anchoredPosition.x)) v = p;
		UnityEngine.UI.Image[] pages = carousel.GetComponentsInChildren<UnityEngine.UI.Image>();
		// The selected page is the first Image coloured white, which is the pager's default
		// selectedColor; if none is white, FindIndex returns -1 and the page prints as 0. The
		// total counts every Image under the carousel.
		int page = System.Array.FindIndex(pages, i => i.color.Equals(Color.white));
		Console.WriteLine("carousel: " + v.title + " (" + v.image.texture.name + ") page " + (page + 1) + "/" + pages.Length + "; buttons: Panel CarouselClose");
	}
}
