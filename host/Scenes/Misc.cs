// Stand-in for the Unity scenes and prefabs of the parental gate, the debug console with the cave unlocks, the web content
// page and the test scenes (TestAnimReward, TestAnimScript, TestScrollPanel), with their inspector values. Where nothing in
// the scripts opens a part, the scene plays its caller: it opens the gate and listens for its event, creates the console,
// asks WebContentDownload for a document from the game server (GAME_SERVER_URL) and shows the saved text.
using System.Reflection;
using UnityEngine;

public static partial class SceneBuilders
{
	[Builds("ParentalGate")]
	static void ParentalGate(Transform root)
	{
		B.Camera(root);
		UILabel status = B.Label(root, "GateStatus", "LOCKED", 0f, 300f);
		ParentalModal modal = Object.Instantiate(Resources.Load<ParentalModal>("Prefabs/ParentalModal"), root);
		modal.OnParentalModalAcceptClose += () => status.text = "UNLOCKED";
	}

	[Builds("DebugConsole")]
	static void DebugConsoleScene(Transform root)
	{
		B.Camera(root);
		DebugConsole.Create();
		var main = (DebugMenu)typeof(DebugConsole).GetField("_mainMenu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(DebugConsole.Instance);
		new CaveTestsMenu(main);
	}

	[Builds("WebContent")]
	static void WebContent(Transform root)
	{
		B.Camera(root);
		root.gameObject.Add<WebContentPage>(new { label = B.Label(root, "WebContentText") });
	}

	[Builds("TestAnimReward")]
	static void TestAnimRewardScene(Transform root)
	{
		B.Camera(root);
		GameObject Pane(string name, float x) => B.Go(name, root, x, 0f, 0f);
		UITexture Medal(GameObject pane) => B.Go(pane.name + "Texture", pane.transform).Add<UITexture>();
		GameObject bronze = Pane("BronzePane", -3f), silver = Pane("SilverPane", 0f), gold = Pane("GoldPane", 3f);
		root.gameObject.Add<TestAnimReward>(new
		{
			_bronzePane = bronze, _silverPane = silver, _goldPane = gold,
			_bronzeTexture = Medal(bronze), _silverTexture = Medal(silver), _goldTexture = Medal(gold),
			_bronzeTextureOn = new Texture2D(8, 8) { name = "BronzeOn" }, // blank placeholder art
		});
	}

	[Builds("TestAnimScript")]
	static void TestAnimScriptScene(Transform root)
	{
		B.Camera(root);
		Transform ui = B.Go("UI Root", root).transform;
		TestAnimScript anim = ui.gameObject.Add<TestAnimScript>();
		GameObject Button(string name, string method, float x, float y)
		{
			UISprite sprite = B.Sprite(ui, name, x, y, 132, 60);
			B.Button(sprite.gameObject, anim, method);
			return sprite.gameObject;
		}
		anim.Set(new
		{
			cabinBtn = Button("CabinButton", "OnCabinClick", 446f, 350f), islandBtn = Button("IslandButton", "OnIslandClick", -446f, 350f),
			UIRoot = ui.gameObject,
			buttons = new System.Collections.Generic.List<GameObject> { B.Sprite(ui, "Answer1", 0f, 100f).gameObject, B.Sprite(ui, "Answer2", 0f, 0f).gameObject, B.Sprite(ui, "Answer3", 0f, -100f).gameObject },
		});
		Button("ShowTopNavButton", "OnShowTopNav", -200f, -300f);
		Button("AnimAnswersButton", "OnAnimAnswersClick", 200f, -300f);
	}

	[Builds("TestScrollPanel")]
	static void TestScrollPanelScene(Transform root)
	{
		B.Camera(root);
		GameObject panel = B.Go("ScrollPanel", root);
		panel.Add<UIPanel>();
		panel.Add<UIScrollView>();
		root.gameObject.Add<TestScrollPanel>(new { DaldedorNGUIPrefab = Resources.Load<GameObject>("Prefabs/DaldedorNGUI"), scrollPanel = panel });
	}
}

public static partial class PrefabBuilders
{
	/// <summary>The gate: labels in a modal window, a keypad of buttons named Key0..Key9 (digit label as child 0) and Close.</summary>
	[Builds("Prefabs/ParentalModal")]
	static GameObject ParentalModalPrefab()
	{
		GameObject root = new GameObject("ParentalModal");
		ParentalModal modal = root.Add<ParentalModal>();
		GameObject window = B.Go("ModalWindow", root.transform).Add<UIWidget>().gameObject;
		var keys = new UIButton[10];
		for (int i = 0; i < 10; i++)
		{
			UISprite key = B.Sprite(window.transform, "Key" + i, (i % 5) * 110f - 220f, i < 5 ? -100f : -210f, 100, 100);
			B.Label(key.transform, "Key" + i + "Label", i.ToString());
			keys[i] = B.Button(key.gameObject, modal, "OnCalculatorButtonPress");
		}
		B.Button(B.Sprite(window.transform, "CloseButton", 300f, 250f, 80, 80).gameObject, modal, "OnClose");
		modal.Set(new
		{
			_headLabel = B.Label(window.transform, "HeadLabel", "", 0f, 250f), _titleLabel = B.Label(window.transform, "TitleLabel", "", 0f, 180f),
			_problemLabel = B.Label(window.transform, "ProblemLabel", "", -80f, 80f), _answerInputLabel = B.Label(window.transform, "AnswerInputLabel", "", 80f, 80f),
			_modalWindow = window, _numButtons = keys,
		});
		return root;
	}

	/// <summary>A creature item of an NGUI scroll panel.</summary>
	[Builds("Prefabs/DaldedorNGUI")]
	static GameObject DaldedorNGUI()
	{
		return B.Sprite(null, "DaldedorNGUI", 0f, 0f, 140, 140).gameObject;
	}
}

/// <summary>The developer's cave unlock menu (BZ 4629) under the debug console's main menu: each button calls CaveTests.</summary>
class CaveTestsMenu : DebugMenu
{
	CaveTests _cave;
	CaveTests Cave => _cave ??= (CaveTests)ScriptableObject.CreateInstance(typeof(CaveTests));

	public CaveTestsMenu(DebugMenu parent) : base("Cave Tests", parent) { }

	public override void SetupCustomUI()
	{
		AddButton("Unlock All Megas", () => Cave.UnlockAllMegas());
		AddButton("Unlock Legendaries", () => Cave.UnlockLegendaries());
		AddButton("Unlock Ending", () => Cave.UnlockEnding());
	}
}

/// <summary>The page that shows a document from the game server: it asks for the download when it opens and shows the saved copy.</summary>
public class WebContentPage : MonoBehaviour
{
	public const string Document = "policy.txt";
	public UILabel label;

	void Start()
	{
		Singleton<WebContentDownload>.Instance.DownloadContent("http://gameserver/" + Document, "/" + Document, "LAST-MODIFIED", "Last-Modified", "WebContentLastModified");
	}

	void Update()
	{
		label.text = Singleton<WebContentDownload>.Instance.GetContent("/" + Document);
	}
}
