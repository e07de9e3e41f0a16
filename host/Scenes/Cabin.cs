// Stand-in for the "CounselorCabin" Unity scene: the home button, the cabin's buttons, and the prefabs of its
// pin book (pins tab, rewards tab, completion bar and the pin details modal) and photo book, with their inspector values.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilders
{
	/// <summary>
	/// Builds the cabin scene: a camera, a UI root with the home button and a CabinButtons group,
	/// and a CabinController on the UI root that is given that group and both book prefabs. The
	/// three buttons are made after the controller because each is paired with it.
	/// </summary>
	[Builds("CounselorCabin")]
	static void CounselorCabin(Transform root)
	{
		B.Camera(root);
		Transform ui = B.Go("UI Root", root).transform;
		B.HomeButton(ui);
		GameObject buttons = B.Go("CabinButtons", ui);
		// These Resources paths are the ones named by the Builds attributes on CabinPhotobook and
		// Pinbook below. Resources.Load returns null when no asset of the requested type is at a
		// path.
		CabinController cabin = ui.gameObject.Add<CabinController>(new
		{
			CabinButtons = buttons,
			PinbookPrefab = Resources.Load<Pinbook>("Prefabs/Cabin/Pinbook"),
			PhotobookPrefab = Resources.Load<Photobook>("Prefabs/Cabin/Photobook"),
		});
		// The three 160 by 120 buttons share y -250 and step 200 in x (-200, 0, 200), which
		// centres the middle one.
		B.Button(B.Sprite(buttons.transform, "PinbookButton", -200f, -250f, 160, 120).gameObject, cabin, "OpenPinbook");
		B.Button(B.Sprite(buttons.transform, "PhotobookButton", 0f, -250f, 160, 120).gameObject, cabin, "OpenPhotobook");
		B.Button(B.Sprite(buttons.transform, "CardScannerButton", 200f, -250f, 160, 120).gameObject, cabin, "OpenCardScanner");
	}
}

public static partial class PrefabBuilders
{
	/// <summary>
	/// Builds the photo book prefab with the shared Screen helper, hands it to Photobook with null
	/// as the second argument, and returns the screen as the prefab root.
	/// </summary>
	[Builds("Prefabs/Cabin/Photobook")]
	static GameObject CabinPhotobook()
	{
		GameObject book = Screen("PhotobookScene");
		Photobook(book, null);
		return book;
	}

	/// <summary>
	/// Builds the pin book prefab: tabs and containers, twelve pin slots, rewards pages holding
	/// fifteen award widgets, the completion bar and the modal. All of these exist before the
	/// single Set call that passes their references to the Pinbook.
	/// </summary>
	[Builds("Prefabs/Cabin/Pinbook")]
	static GameObject Pinbook()
	{
		GameObject go = B.Go("Pinbook", null);
		Pinbook book = go.Add<Pinbook>();
		UIWidget Widget(Transform p, string name, float y = 0f) => B.Go(name, p, 0f, y).Add<UIWidget>();
		// Tab, close and page-arrow buttons are 80 by 80 sprites paired with the Pinbook and a
		// handler name. The sprite is returned so that the page arrows can also be stored on the
		// Pinbook.
		UISprite Btn(Transform p, string name, string method, float x, float y)
		{
			UISprite s = B.Sprite(p, name, x, y, 80, 80);
			B.Button(s.gameObject, book, method);
			return s;
		}

		UIWidget bookWidget = Widget(go.transform, "Book");
		UIWidget pinsWidget = Widget(bookWidget.transform, "PinsTab"), rewardsWidget = Widget(bookWidget.transform, "RewardsTab");
		UISprite pinsTab = Btn(bookWidget.transform, "PinsTabButton", "OnDaldedorBtnClick", -300f, 300f);
		UISprite rewardsTab = Btn(bookWidget.transform, "RewardsTabButton", "OnRewardsBtnClick", -150f, 300f);
		Btn(bookWidget.transform, "PinbookCloseButton", "OnCloseBtnClick", 400f, 300f);

		var slots = new List<DaldedorPin>();
		for (int i = 0; i < 12; i++)
		{
			// Slot i goes to column i % 4 and row i / 4, giving x -300, -100, 100, 300 and y 150,
			// 0, -150. For example, Pin6 (i = 5) gets x -100 and y 0.
			GameObject slot = B.Go("Pin" + (i + 1), pinsWidget.transform, -300f + (i % 4) * 200f, 150f - (i / 4) * 150f);
			UITexture tex = slot.Add<UITexture>();
			tex.width = tex.height = 120;
			// Each slot gets its own Material instance, so a property set on one slot's material
			// leaves the other slots unchanged.
			tex.material = new Material(Shader.Find("Greyscale"));
			B.Button(slot, book, "OnDaldedorModalClick");
			slots.Add(slot.Add<DaldedorPin>());
		}

		// One rewards page per two awards, in the order of data/awards (ids 1..15).
		var pages = new List<RewardsPage>();
		// The array index is the award's position in that order, so widgets[k] belongs to award id
		// k + 1.
		var widgets = new AwardWidget[15];
		// Eight pages cover fifteen awards: pages 1 to 7 hold two awards each (14 in all), and
		// page 8 holds only the last one.
		for (int p = 0; p < 8; p++)
		{
			GameObject page = B.Go("RewardsPage" + (p + 1), rewardsWidget.transform);
			// Page p puts award 2p on the left at x -200 and award 2p + 1 on the right at x 200.
			// For p = 7 the right award would be index 15, past the end of the array, so it is
			// never created and the page gets null.
			AwardWidget w1 = AwardWidgetObject(page.transform, 2 * p, -200f), w2 = p < 7 ? AwardWidgetObject(page.transform, 2 * p + 1, 200f) : null;
			widgets[2 * p] = w1;
			if (w2 != null) widgets[2 * p + 1] = w2;
			pages.Add(page.Add<RewardsPage>(new { _awardWidget1 = w1, _awardWidget2 = w2 }));
		}

		UIWidget percentage = Widget(go.transform, "Percentage", -330f);
		UIProgressBar bar = B.Go("PercentageBar", percentage.transform).Add<UIProgressBar>();
		bar.foregroundWidget = B.Sprite(bar.transform, "PercentageFill", 0f, 0f, 400, 20);
		// Each award widget is paired with an id one above its array index, from widgets[0] with 1
		// up to widgets[14] with 15, so reordering either side breaks the pairing. The same
		// percentage widget is passed as both _percentageWidget and _percentageCompleteWidget.
		book.Set(new
		{
			_bookWidget = bookWidget, _percentageWidget = percentage, _rewardsWidget = rewardsWidget, _daldedorWidget = pinsWidget,
			_modalWidget = ModalObject(go.transform),
			_guessDaldedorAwardWidget = widgets[0], _guessDaldedorId = 1, _evolutionAwardWidget = widgets[1], _evolutionId = 2,
			_energyTypesAwardWidget = widgets[2], _energyTypesId = 3,
			_pokeballAwardWidgetGrass = widgets[3], _pokeballGrassId = 4, _pokeballAwardWidgetRock = widgets[4], _pokeballRockId = 5,
			_pokeballAwardWidgetWater = widgets[5], _pokeballWaterId = 6,
			_identifyAwardWidgetGrass = widgets[6], _identifyGrassId = 7, _identifyAwardWidgetRock = widgets[7], _identifyRockId = 8,
			_identifyAwardWidgetWater = widgets[8], _identifyWaterId = 9,
			_memoryAwardWidgetLevel1 = widgets[9], _memoryLevel1Id = 10, _memoryAwardWidgetLevel2 = widgets[10], _memoryLevel2Id = 11,
			_memoryAwardWidgetLevel3 = widgets[11], _memoryLevel3Id = 12,
			_labyrinthAwardWidgetLevel1 = widgets[12], _labyrinthLevel1Id = 13, _labyrinthAwardWidgetLevel2 = widgets[13], _labyrinthLevel2Id = 14,
			_labyrinthAwardWidgetLevel3 = widgets[14], _labyrinthLevel3Id = 15,
			_awardPageList = pages, _daldedorPinList = slots,
			_percentageCompleteWidget = percentage,
			_percentageCompleteLabel = B.Label(percentage.transform, "PercentageLabel", "", 0f, 30f),
			_percentageCompleteProgressBar = bar,
			_daldedorTabOnSprite = B.Sprite(pinsTab.transform, "PinsTabOn"), _daldedorTabLabel = B.Label(pinsTab.transform, "PinsTabLabel"),
			_rewardsTabOnSprite = B.Sprite(rewardsTab.transform, "RewardsTabOn"), _rewardsTabLabel = B.Label(rewardsTab.transform, "RewardsTabLabel"),
			_rewardsPageLabel = B.Label(rewardsWidget.transform, "RewardsPageLabel", "", 0f, -250f),
			_daldedorPageLabel = B.Label(pinsWidget.transform, "PinsPageLabel", "", 0f, -250f),
			_daldedorPrevPageSprite = Btn(pinsWidget.transform, "PinsPrevPage", "OnDaldedorPrevPageBtnClick", -450f, 0f),
			_daldedorNextPageSprite = Btn(pinsWidget.transform, "PinsNextPage", "OnDaldedorNextPageBtnClick", 450f, 0f),
			_rewardsPrevPageSprite = Btn(rewardsWidget.transform, "RewardsPrevPage", "OnRewardsPrevPageBtnClick", -450f, 0f),
			_rewardsNextPageSprite = Btn(rewardsWidget.transform, "RewardsNextPage", "OnRewardsNextPageBtnClick", 450f, 0f),
		});
		return go;
	}

	/// <summary>An award's panel: title, best score or time (timed for the activities after the three quizzes), three medals.</summary>
	static AwardWidget AwardWidgetObject(Transform page, int index, float x)
	{
		GameObject go = B.Go("Award" + (index + 1), page, x, 0f);
		UISprite titleSprite = B.Sprite(go.transform, "AwardTitleBar", 0f, 100f, 300, 60);
		UISprite Medal(string name, float mx)
		{
			UISprite medal = B.Sprite(go.transform, name, mx, -60f, 80, 80);
			// Each medal gets a child named after it plus On, created at zero scale, so it draws
			// nothing until its scale is changed.
			B.Sprite(medal.transform, name + "On", 0f, 0f, 80, 80).transform.localScale = Vector3.zero;
			return medal;
		}
		UISprite bronze = Medal("Bronze", -100f), silver = Medal("Silver", 0f), gold = Medal("Gold", 100f);
		// The On sprites are read back with GetChild(0), which relies on the On sprite being each
		// medal's first child. Indices 0 to 2 are not timed, so Award4 (index 3) is the first
		// timed award.
		return go.Add<AwardWidget>(new
		{
			_titleLabel = B.Label(titleSprite.transform, "AwardTitle"), _highScoreLabel = B.Label(go.transform, "AwardBest", "", 0f, 30f),
			_titleSprite = titleSprite,
			_bronzeSprite = bronze, _silverSprite = silver, _goldSprite = gold,
			_bronzeOnSprite = bronze.transform.GetChild(0).GetComponent<UISprite>(),
			_silverOnSprite = silver.transform.GetChild(0).GetComponent<UISprite>(),
			_goldOnSprite = gold.transform.GetChild(0).GetComponent<UISprite>(),
			_isTimed = index >= 3,
		});
	}

	/// <summary>The pin details pop-up: creature stats sit on the blue panel, the locked notice on the black one.</summary>
	static ModalWidget ModalObject(Transform parent)
	{
		GameObject go = B.Go("PinModal", parent, 0f, 0f, -1f);
		ModalWidget modal = go.Add<ModalWidget>();
		// The background is 1024 by 768 and the window 800 by 600. Almost every other part is
		// parented to the window or to the stats panel.
		UISprite background = B.Sprite(go.transform, "ModalBackground", 0f, 0f, 1024, 768);
		UISprite window = B.Sprite(go.transform, "ModalWindow", 0f, 0f, 800, 600);
		Transform w = window.transform;
		UITexture Tex(string name, float x, float y)
		{
			UITexture t = B.Go(name, w, x, y).Add<UITexture>();
			t.material = new Material(Shader.Find("Greyscale"));
			return t;
		}
		UISprite closeBtn = B.Sprite(w, "ModalCloseButton", 360f, 260f, 80, 80);
		B.Button(closeBtn.gameObject, modal, "OnCloseClick");
		// The stats and locked panels have the same position and size, so they overlap exactly.
		UISprite blue = B.Sprite(w, "StatsPanel", 150f, -50f, 350, 300), black = B.Sprite(w, "LockedPanel", 150f, -50f, 350, 300);
		Transform s = blue.transform;
		UISprite type1 = B.Sprite(w, "Type1Icon", 50f, 150f, 40, 40), type2 = B.Sprite(w, "Type2Icon", 150f, 150f, 40, 40);
		UISprite day = B.Sprite(w, "DayIcon", 250f, 200f, 40, 40), night = B.Sprite(w, "NightIcon", 300f, 200f, 40, 40);
		B.Label(day.transform, "DayIconLabel", "Day");
		B.Label(night.transform, "NightIconLabel", "Night");
		// The cave, grass and water icons share one spot at (-50, -200). On the stats panel,
		// headings sit at x -100, their values at 30 or 80, and the second height and weight
		// values at 130.
		modal.Set(new
		{
			_daldedorLabel = B.Label(w, "PinName", "", 0f, 230f), _daldedorTexture = Tex("PinPicture", -200f, 0f),
			_energyCardTexture1 = Tex("EnergyCard1", 50f, -100f), _energyCardTexture2 = Tex("EnergyCard2", 250f, -100f),
			_typeLabel = B.Label(w, "TypeHeading", "", -50f, 150f), _pinDescriptionLabel = B.Label(w, "PinDescription", "", 150f, 100f),
			_categoryLabel = B.Label(s, "CategoryHeading", "", -100f, 100f), _curCategoryLabel = B.Label(s, "Category", "", 80f, 100f),
			_heightLabel = B.Label(s, "HeightHeading", "", -100f, 30f), _curHeightLabel = B.Label(s, "Height", "", 30f, 30f),
			_curHeight2Label = B.Label(s, "Height2", "", 130f, 30f),
			_weightLabel = B.Label(s, "WeightHeading", "", -100f, -40f), _curWeightLabel = B.Label(s, "Weight", "", 30f, -40f),
			_curWeight2Label = B.Label(s, "Weight2", "", 130f, -40f),
			_iconCaveSprite = B.Sprite(w, "CaveIcon", -50f, -200f, 60, 60), _iconGrassSprite = B.Sprite(w, "GrassIcon", -50f, -200f, 60, 60),
			_iconWaterSprite = B.Sprite(w, "WaterIcon", -50f, -200f, 60, 60),
			_type1Sprite = type1, _type2Sprite = type2,
			_type1Label = B.Label(type1.transform, "Type1", "", 0f, -30f), _type2Label = B.Label(type2.transform, "Type2", "", 0f, -30f),
			_modalWindowSprite = window, _backgroundSprite = background, _closeBtnSprite = closeBtn,
			_blackRectangleSprite = black, _blueRectangleSprite = blue,
			_backgroundSpriteCover = B.Sprite(w, "ModalCover", 0f, 0f, 800, 600),
			_captureToUnlockLabel = B.Label(black.transform, "CaptureToUnlock"),
			_findMeInLabel = B.Label(w, "FindMeIn", "", 100f, -200f),
			_iconDay = day, _iconNight = night,
		});
		return modal;
	}
}
