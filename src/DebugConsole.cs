/*
 * Runs an on-screen developer console as a single Unity component. Awake publishes the instance
 * and builds the main menu, Start sets the display defaults, and OnGUI draws the active DebugMenu
 * plus FPS and revision labels on each GUI pass. An EasyTouch twist gesture toggles the console,
 * and Update samples frame timing before firing any callbacks registered through the static event.
 * Navigating replaces _currentMenu and resets the scroll offset, and closing or hiding returns to
 * the main menu.
 */
using System;
using Centrifuge.Distance.Data;
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
    private bool _showConsole;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only while it still points at this component, so
    /// Create can use it to avoid adding a second console.
    /// </summary>
    private static DebugConsole _instance;
    private Vector2 _scrollPosition = Vector2.zero;
    /// <summary>
    /// Holds the right and lower bounds of the drawn menu, and is zeroed whenever no menu is drawn.
    /// </summary>
    private Vector2 _bottomRightCorner;

    private DebugMenu _currentMenu;
    private DebugMenu _mainMenu;

    public static DebugConsole Instance { get { return _instance; } }

    public delegate void UpdateFunction();
    /// <summary>
    /// Static, so registrations outlive any one console instance; a subscriber stays referenced
    /// until it unregisters.
    /// </summary>
    static event UpdateFunction OnDeveloperDebugUpdate;
    public static void RegisterUpdateFunction(UpdateFunction functionToCall)
    {
        OnDeveloperDebugUpdate += functionToCall;
    }
    public static void UnregisterUpdateFunction(UpdateFunction functionToCall)
    {
        OnDeveloperDebugUpdate -= functionToCall;
    }

    private bool _showFPS;
    private bool _showMemory;
    public bool ShowFPS
    {
        get
        {
            return _showFPS;
        }
        set
        {
            _showFPS = value;
        }
    }

    void Awake()
    {
        // Assigned in Awake rather than Start so other components can already reach Instance from
        // their own Start.
        _instance = this;
        CreateMenus();
    }

    void CreateMenus()
    {
        _mainMenu = new MainDebugMenu();
        _currentMenu = _mainMenu;
    }

    void Start()
    {
        // The menu is built in Awake but initialised here, after every object's Awake has run.
        InitializeMenus();

        _bottomRightCorner = new Vector2(0f, 0f);

        _showConsole = false;
        _showFPS = true;
        _showMemory = true;

        _averageFPS = 0.0f;
        _frames = 0;
        _currentIntervalTime = 0.0f;
        _counterColor = Color.grey;

        // Requires LocalizationManager.Instance to exist by the time this Start runs, because the
        // property is dereferenced directly.
        _revNumber = LocalizationManager.Instance.GetStringForKey("SVNREVNUMBER");

    }

    void OnEnable()
    {
        // Subscribing in OnEnable and removing in OnDisable keeps a disabled console from reacting
        // to twists and leaves no handler on the static EasyTouch event.
        EasyTouch.On_Twist += HandleTwist;
    }

    void HandleTwist(Gesture gesture)
    {
        ToggleConsole();
    }

    void OnDisable()
    {
        EasyTouch.On_Twist -= HandleTwist;
    }
    public static void Create()
    {
        // Only the static instance is checked, so repeated calls add at most one console while one
        // is alive.
        if (_instance == null)
        {
            GameObject go = new GameObject();
            go.name = "_DebugConsole";
            go.AddComponent<DebugConsole>();
        }
    }

    void InitializeMenus()
    {
        _mainMenu.Init();
    }

    void Update()
    {
        UpdateFPSCounter();

        // The null check is needed because invoking an event with no subscribers would throw.
        if (OnDeveloperDebugUpdate != null)
        {
            OnDeveloperDebugUpdate();
        }
    }

    private float _averageFPS;
    private int _frames;
    private float _currentIntervalTime;
    private const float _frameCounterUpdateInterval = 0.3f;
    private Color _counterColor;
    String _revNumber;

    /// <summary>
    /// Averages frames over windows just longer than 0.3 seconds. For example, 18 frames in 0.31 s
    /// gives about 58.06, which rounds to 58 and is shown green. A result of 25 is yellow, and 19
    /// or below is red.
    /// </summary>
    void UpdateFPSCounter()
    {
        _frames++;
        _currentIntervalTime += Time.deltaTime;
        if (_currentIntervalTime > _frameCounterUpdateInterval)
        {
            // Dividing the int count by the float time gives float division.
            _averageFPS = Mathf.Round(_frames / _currentIntervalTime);
            if (_averageFPS > 29)
            {
                _counterColor = Color.green;
            }
            else if (_averageFPS > 19)
            {
                _counterColor = Color.yellow;
            }
            else
            {
                _counterColor = Color.red;
            }
            _frames = 0;
            _currentIntervalTime = 0.0f;
        }
    }

    void OnGUI()
    {
        if (_showConsole)
        {
            DrawMenu();
        }
        else
        {
            _bottomRightCorner.x = 0;
            _bottomRightCorner.y = 0;
        }

        if (_showFPS)
        {
            GUI.color = _counterColor;
            // The offsets are taken from the screen size, so the label stays near the lower right
            // at any resolution.
            GUI.Label(new Rect(Screen.width - 50, Screen.height - 60, Screen.width, Screen.height), _averageFPS.ToString() + " fps");
        }

        if (_showMemory)
        {
            // memory
            long gcUsed = 0;
            string suffix;
            long divisor = 0;

            suffix = "ERR";

            GUI.color = Color.magenta;
            GUI.Label(new Rect(Screen.width - 100, Screen.height - 80, Screen.width, Screen.height), "SVN #"+_revNumber);
            
            GUI.color = Color.magenta;
            GUI.Label(new Rect(Screen.width - 70, Screen.height - 40, Screen.width, Screen.height), gcUsed + " " + suffix);
            GUI.color = Color.red;
            GUI.Label(new Rect(Screen.width - 100, Screen.height - 20, Screen.width, Screen.height), divisor + " b");
        }
    }

    void DrawMenu()
    {
        if (_currentMenu != null)
        {
            // Counts the close and back buttons added here, which the scroll area adds on top of
            // the menu's ElementCount.
            int totalElementCount = 0;

            // Elements are rebuilt on every GUI pass, so the reset and the custom setup must come
            // before the buttons are added.
            _currentMenu.ResetElements();

            _currentMenu.ResetPositions();

            _currentMenu.SetupCustomUI();

            _currentMenu.AddCloseButton();
            totalElementCount++;

            // Closing hides the console and selects the main menu, so the rest of this pass acts
            // on the main menu.
            if (_currentMenu.ClosePressed)
            {
                HideConsole();
                ChangeMenu(_mainMenu);
            }

            bool back;
            if (_currentMenu.GetParent() != null)
            {
                _currentMenu.AddBackButton();
                totalElementCount++;
                back = _currentMenu.BackPressed;
            }
            else
            {
                back = false;
            }

            bool tooManyElements;
            if (_currentMenu.ElementCount > 0)
            {
                // For example, 600 pixels over 30 elements gives 20 each; if that is below
                // DebugMenu._minButtonHeight, the menu switches to a scroll view.
                float heightForEach = Screen.height / _currentMenu.ElementCount;
                tooManyElements = heightForEach < DebugMenu._minButtonHeight;
            }
            else
            {
                tooManyElements = false;
            }

            if (tooManyElements)
            {
                _currentMenu.UseMinButtonHeight();

                Rect outerScrollView = new Rect(_currentMenu.GetMenuPositionX(), _currentMenu.GetMenuPositionY(), _currentMenu.GetWidth(), Screen.height - 70);

                // The inner height covers the menu's elements plus the counted close and back
                // buttons, each at the minimum button height.
                Rect innerScrollView = new Rect(_currentMenu.GetMenuPositionX(), _currentMenu.GetMenuPositionY(), _currentMenu.GetWidth(), (_currentMenu.ElementCount + totalElementCount) * DebugMenu._minButtonHeight);

                _scrollPosition = GUI.BeginScrollView(outerScrollView, _scrollPosition, innerScrollView, true, true);

            }

            DebugMenu selectedMenu = _currentMenu.DrawChildButtons();

            // A child selection takes priority over the back button when both happen in one pass.
            if (selectedMenu == null)
            {
                if (back)
                {
                    selectedMenu = _currentMenu.GetParent();
                    if (selectedMenu == null)
                    {
                        HideConsole();
                        selectedMenu = _mainMenu;
                    }
                }
            }

            _currentMenu.DrawCustom();
            _currentMenu.DrawCustomLate();

            _bottomRightCorner.x = _currentMenu.GetXRightBound();
            _bottomRightCorner.y = _currentMenu.GetYLowerBound();

            // The switch is applied after custom drawing, so this pass finishes drawing the menu
            // that produced the controls.
            if (selectedMenu != null)
            {
                ChangeMenu(selectedMenu);
            }

            // Must pair with BeginScrollView above, since both depend on the same tooManyElements
            // value.
            if (tooManyElements)
            {
                GUI.EndScrollView();
            }
        }
        else
        {
            _bottomRightCorner.x = 0;
            _bottomRightCorner.y = 0;
        }
    }

    /// <summary>
    /// Resetting the scroll makes a newly entered menu open at its top.
    /// </summary>
    void ChangeMenu(DebugMenu nextMenu)
    {
        _currentMenu = nextMenu;
        _scrollPosition = Vector2.zero;
    }

    public void ToggleConsole()
    {
        // Hiding by toggle also returns to the main menu and resets the scroll, whereas
        // HideConsole leaves the scroll offset as it is.
        if (_showConsole)
        {
            _showConsole = false;
            _currentMenu = _mainMenu;
            _scrollPosition = Vector2.zero;
        }
        else
        {
            _showConsole = true;
        }
    }

    public void ShowConsole()
    {
        _showConsole = true;
        _currentMenu = _mainMenu;
    }

    public void HideConsole()
    {
        _showConsole = false;
        _currentMenu = _mainMenu;
    }

    void OnDestroy()
    {
        // The static reference is cleared only when it is this console; otherwise it belongs to
        // another console or is already null, and an error is logged.
        if(_instance == this)
        {
            _instance = null;
        }
        else
        {
            Debug.LogError("[DeubgConsole] - There may be more than one DebugConsole!", this);
        }
    }
}
