// Stand-in for the Memory Match prefabs of the Unity project: the card, the card table (a 6x3 Field before the
// deck, under the game camera), the intro with its stacked deck, the tutorial, the game, the completion screen
// with its card tiles, and the awards, with their inspector values.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Host stand-in for the names the dealt cards carry in the editor: Card0..Card17 in field order, so typed commands can tap them.</summary>
public class FieldItemNames : MonoBehaviour
{
	/// <summary>
	/// Builds the Memory Match prefabs in code: a card, a card table whose Field is given that card
	/// prefab, a HUD shared by the game and tutorial screens, and the intro, game, tutorial, card
	/// tile and completion screens. The table and HUD helpers return the objects they make. Each
	/// screen then passes those objects to its own controller through anonymous-object values. As a
	/// result, the game and the tutorial hold the same labels, marks and bar that the HUD's
	/// MemoryMatchGameplayAnim holds. FieldItemNames renames the dealt cards in list order when
	/// Start runs, and only the game table carries it.
	/// </summary>
	void Start()
	{
		List<GameObject> items = GetComponent<Field>().FieldItems;
		// Names follow FieldItems order from zero, so a 6x3 field yields Card0 to Card17. If the
		// list is empty when Start runs, nothing is renamed.
		for (int i = 0; i < items.Count; i++) items[i].name = "Card" + i;
	}
}

public static partial class PrefabBuilders
{
	/// <summary>
	/// One card: a 1 x 1.4 collider, a front and a back sprite on either side of z 0, four corner
	/// particle systems and a press particle, all handed to CardController.
	/// </summary>
	[Builds("Prefabs/MemoryMatch/Card")]
	static GameObject MatchCard()
	{
		GameObject card = new GameObject("Card");
		card.Add<BoxCollider>(new { size = new Vector3(1f, 1.4f, 0.05f) });
		B.Go("Front", card.transform, 0f, 0f, 0.01f).Add<SpriteRenderer>();
		GameObject back = B.Go("Back", card.transform, 0f, 0f, -0.01f);
		back.Add<SpriteRenderer>();
		// Only the front renderer is active when the card is built; the back starts hidden.
		back.SetActive(false);
		Transform corners = B.Go("CornerParticles", card.transform).transform;
		// The index picks the corner: i 0 gives (-0.5, -0.7), 1 gives (0.5, -0.7), 2 gives (-0.5,
		// 0.7) and 3 gives (0.5, 0.7), which are the corners of the collider's 1 x 1.4 face.
		for (int i = 0; i < 4; i++) B.Go("Corner" + i, corners, i % 2 == 0 ? -0.5f : 0.5f, i < 2 ? -0.7f : 0.7f).Add<ParticleSystem>();
		card.Add<CardController>(new { CardPressParticle = B.Go("PressParticle", card.transform).Add<ParticleSystem>(), CornerParticles = corners });
		return card;
	}

	/// <summary>The card table: the field of cards, the deck they are stacked on, the TCG logo and the camera that glides in.</summary>
	static (Field field, GameObject deck, SpriteRenderer logo, GameObject camera) CardTable(Transform parent, bool namedCards = false)
	{
		GameObject go = B.Go("CardField", parent);
		// The field item is the Card prefab, loaded by the path MatchCard is registered under; 6
		// by 3 makes 18 cards.
		Field field = go.Add<Field>(new { XSize = 6, YSize = 3, XItemOffset = 0.2f, YItemOffset = 0.2f, FieldItem = Resources.Load<GameObject>("Prefabs/MemoryMatch/Card") });
		// Only the game table passes true, so the intro and tutorial cards keep the prefab's name.
		if (namedCards) go.Add<FieldItemNames>();
		// The camera holder sits 14 units back on z, with the table at the origin in front of it.
		GameObject camera = B.Go("CameraHolder", parent, 0f, 0f, -14f);
		camera.Add<Camera>();
		// Returned in the tuple's order: field, the deck's position object, the logo renderer and
		// the camera holder.
		return (field, B.Go("DeckPosition", parent, 4.6f, -2.4f, 0f), B.Go("TCGLogo", parent, 0f, 2.6f, 0.5f).Add<SpriteRenderer>(), camera);
	}

	/// <summary>The match HUD (MemoryMatchGameplayAnim) and the labels the game and the tutorial share with it.</summary>
	class MatchHud
	{
		public MemoryMatchGameplayAnim Anim;
		/// <summary>
		/// Hud fills these fields. The game and the tutorial pass the same label objects to their
		/// own controllers, so the controller and Anim refer to one set.
		/// </summary>
		public UILabel Current, LiveCurrent, Best, LiveBest, Energy, EnergyNext, Name, NameNext;
		public UIProgressBar Bar;
		public UISprite Correct, Incorrect;
	}

	static MatchHud Hud(GameObject root)
	{
		Transform t = root.transform;
		var hud = new MatchHud();
		// The covers sit 420 to either side of centre and the timer 330 up. The token rows and the
		// countdown hang off the root, not off the covers.
		UIWidget left = Widget(t, "LeftCover", -420f, 0f), right = Widget(t, "RightCover", 420f, 0f), timer = Widget(t, "InnerTimer", 0f, 330f);
		hud.Energy = B.Label(left.transform, "EnergyTypeText", "", 0f, 0f);
		hud.EnergyNext = B.Label(left.transform, "EnergyTypeNextText", "", 0f, 40f);
		hud.Name = B.Label(left.transform, "NameText", "", 0f, -80f);
		hud.NameNext = B.Label(left.transform, "NameNextText", "", 0f, -40f);
		hud.Current = B.Label(right.transform, "CurrentTimeLabel", "", 0f, 100f);
		hud.LiveCurrent = B.Label(right.transform, "LiveCurrentTimeLabel", "", 0f, 60f);
		hud.Best = B.Label(right.transform, "BestTimeLabel", "", 0f, -20f);
		hud.LiveBest = B.Label(right.transform, "LiveBestTimeLabel", "", 0f, -60f);
		UISprite bar = B.Sprite(timer.transform, "TimerBar", 0f, 0f, 400, 30);
		// The bar sprite is Filled and is itself the progress bar's foreground.
		bar.type = UISprite.Type.Filled;
		hud.Bar = bar.gameObject.Add<UIProgressBar>(new { foregroundWidget = bar });
		hud.Correct = B.Sprite(t, "CorrectMark", 0f, 100f);
		hud.Incorrect = B.Sprite(t, "IncorrectMark", 0f, 100f);
		Transform Tokens(string name, int count)
		{
			Transform row = Widget(t, name, 0f, 280f).transform;
			// Each token sits at (i - count/2) * 50, so a row of 6 runs from -150 to 100 and a row
			// of 9 from -225 to 175, in steps of 50. Both rows share y 280.
			for (int i = 0; i < count; i++) B.Sprite(B.Go("Token" + i, row, (i - count / 2f) * 50f, 0f).transform, "TokenOn" + i, 0f, 0f, 40, 40);
			return row;
		}
		// Countdown items in order: the CountdownGo texture, then Countdown1 to Countdown3.
		var countdown = new List<GameObject> { B.Go("CountdownGo", t).Add<UITexture>().gameObject };
		for (int i = 1; i <= 3; i++) countdown.Add(B.Sprite(t, "Countdown" + i).gameObject);
		UITexture Ending(string name)
		{
			UITexture texture = B.Go(name, t).Add<UITexture>();
			// Both ending textures start inactive.
			texture.gameObject.SetActive(false);
			return texture;
		}
		// The UIRoot is added to the screen root here, inside the values, so every screen built
		// with Hud gets its UIRoot from this call.
		hud.Anim = B.Go("GameplayHud", root.transform).Add<MemoryMatchGameplayAnim>(new // a child, so the controller on the root wakes first
		{
			_leftCoverWidget = left, _rightCoverWidget = right, _bottomCoverSprite = B.Sprite(t, "BottomCover", 0f, -350f, 1024, 100),
			_innerTimerWidget = timer, _6PokeballWidget = Tokens("SixTokens", 6), _9PokeballWidget = Tokens("NineTokens", 9),
			_UIRoot = root.Add<UIRoot>(), CountdownItems = countdown,
			UIGameOverTexture = Ending("GameOverTexture"), UISuccessTexture = Ending("SuccessTexture"),
			UICurrentTimeLabel = hud.Current, UILiveCurrentTimeLabel = hud.LiveCurrent, UIBestTimeLabel = hud.Best, UILiveBestTimeLabel = hud.LiveBest,
			GameProgressBar = hud.Bar,
		});
		return hud;
	}

	[Builds("Prefabs/MemoryMatch/Intro")]
	static GameObject MemoryMatchIntro()
	{
		GameObject root = Intro("memoryMatch");
		var table = CardTable(root.transform);
		// The intro's table keeps unnamed cards. Its card helper gets the field and the deck
		// position, and the logo helper gets the logo.
		root.Add<MemoryMatchIntroCardHelper>(new { CardField = table.field, DeckPosition = table.deck });
		root.Add<MemoryMatchTCGLogoHelper>(new { TCGLogo = table.logo });
		return root;
	}

	[Builds("Prefabs/MemoryMatch/Game")]
	static GameObject MemoryMatchGame()
	{
		GameObject root = Screen("MemoryMatchGame");
		Transform t = root.transform;
		// The cards are named here, so typed commands can address Card0 to Card17.
		var table = CardTable(t, true);
		MatchHud hud = Hud(root);
		// Each background is a blank 2x2 texture made into a sprite with a centred pivot and then
		// named.
		Sprite Background(string name) { Sprite s = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
		// SceneCardManager is added to the same root before the controller.
		root.Add<SceneCardManager>();
		// GameTime 60 is the match length in seconds, the same 60 s the awards screen records for
		// a lost game.
		root.Add<MemoryMatchController>(new
		{
			GameTime = 60f, UIMemoryGameplay = hud.Anim, CardField = table.field, DeckPosition = table.deck, Camera = table.camera,
			_correctSprite = hud.Correct, _incorrectSprite = hud.Incorrect,
			EnergyTypeText = hud.Energy, EnergyTypeNextText = hud.EnergyNext, NameText = hud.Name, NameNextText = hud.NameNext,
			TCGLogo = table.logo,
			EnergyImage1 = B.Go("EnergyImage1", t, -100f, 200f).Add<UnityEngine.UI.RawImage>(),
			EnergyImage2 = B.Go("EnergyImage2", t, 100f, 200f).Add<UnityEngine.UI.RawImage>(),
			backgroundSprite = B.Go("Background", t, 0f, 0f, 2f).Add<SpriteRenderer>(),
			background2 = Background("RockBackground"), background3 = Background("WaterBackground"),
		});
		return root;
	}

	[Builds("Prefabs/MemoryMatch/Tutorial")]
	static GameObject MemoryMatchTutorialScreen()
	{
		GameObject root = Screen("MemoryMatchTutorial");
		Transform t = root.transform;
		var table = CardTable(t);
		MatchHud hud = Hud(root);
		MemoryMatchTutorial tutorial = root.Add<MemoryMatchTutorial>();
		UIWidget background = Widget(t, "TutorialBackground");
		B.Button(background.gameObject, tutorial, "OnBackgroundClick");
		// pageY 200 raises the three pages 200 above the background's centre, while the nav row
		// stays at -250.
		var (pages, nav, navButtons) = TutorialPages(t, background, tutorial, 200f);
		// The play button sits on the nav, 350 right and 50 below it, which puts it 300 below
		// centre overall.
		B.Button(B.Sprite(nav.transform, "TutorialPlayButton", 350f, -50f).gameObject, tutorial, "OnPlayBtnClicked");
		// The tutorial shares the HUD's labels, correct mark and bar. The page labels index pages
		// 0 to 2, relying on the three pages TutorialPages makes.
		tutorial.Set(new
		{
			UICurrentTimeLabel = hud.Current, UIBestTimeLabel = hud.Best, UILiveCurrentTimeLabel = hud.LiveCurrent, UILiveBestTimeLabel = hud.LiveBest,
			EnergyTypeText = hud.Energy, EnergyTypeNextText = hud.EnergyNext, NameText = hud.Name, NameNextText = hud.NameNext,
			CameraHolder = table.camera, CardField = table.field, DeckPosition = table.deck, UIMemoryGameplay = hud.Anim,
			_correctSprite = hud.Correct, GameProgressBar = hud.Bar, TCGLogo = table.logo,
			_backgroundCoverContainer = background, _pageWidgets = pages, _navBtnSprites = navButtons, _navContainer = nav,
			_page1Label = B.Label(pages[0].transform, "Page1Label"), _page2Label = B.Label(pages[1].transform, "Page2Label"),
			_page3Label = B.Label(pages[2].transform, "Page3Label"),
		});
		return root;
	}

	/// <summary>One tile of the completion screen's card strip.</summary>
	[Builds("Prefabs/MemoryMatch/CardTile")]
	static GameObject MatchCardTile()
	{
		GameObject root = new GameObject("CardTile");
		root.Add<UIWidget>();
		// The tile's name label sits 120 below its card texture.
		root.Add<CardScrollPanelWidget>(new { _name = B.Label(root.transform, "CardName", "", 0f, -120f), _cardTexture = B.Go("CardTexture", root.transform).Add<UITexture>() });
		return root;
	}

	/// <summary>
	/// The completion screen uses the shared Completion layout with the CardTile prefab as its tile
	/// field, and "memoryMatch" is its localization prefix.
	/// </summary>
	[Builds("Prefabs/MemoryMatch/Completion")]
	static GameObject MemoryMatchCompletionScreen() =>
		Completion<MemoryMatchCompletion>("MemoryMatchCompletion", "memoryMatch", new { _cardNGUIPrefab = Resources.Load<GameObject>("Prefabs/MemoryMatch/CardTile") });

	/// <summary>The Poke Capture awards screen with the match times: a lost game records the whole 60 s and earns nothing.</summary>
	[Builds("Prefabs/MemoryMatch/Awards")]
	static GameObject MemoryMatchAwardsScreen() => CaptureAwards("memoryMatch", (55f, 45f, 35f));
}
