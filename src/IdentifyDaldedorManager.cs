/*
 * Runs one timed round of a search-and-capture minigame. Creature objects and decoys are placed at
 * shuffled hiding spots. The player turns the 3D camera by holding near the screen edges and holds
 * a spyglass over an object to select it; a creature then dodges sideways until the spyglass stays
 * on it long enough. Control flows through the _gameState field. Start calls Initialize, a delayed
 * countdown unpauses the game timer, hover-timer callbacks pick capture or decoy display, and
 * iTween completion callbacks named by string finish each transition. The round ends in GameOver,
 * either when the game timer completes or after the last creature's info card closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IdentifyDaldedorManager : MonoBehaviour
{
    /// <summary>
    /// Transition values cover the time an iTween zoom or move is running; the matching plain state
    /// is set later by that tween's completion callback. UpdateCurrentGameState acts only on
    /// FindDaldedor, CaptureDaldedor, DisplayWrongObject and GameOver.
    /// </summary>
    private enum GameState
    {
        Intro,
        TransitionToFindDaldedor,
        FindDaldedor,
        TransitionToDisplayWrongObject,
        DisplayWrongObject,
        TransitionToCaptureDaldedor,
        CaptureDaldedor,
        TransitionToDaldedorCaptured,
        DaldedorCaptured,
        GameOver
    }

    /// <summary>
    /// What input last asked the spyglass to do. UpdateSpyglass acts on a request only when the
    /// spyglass is at rest in the opposite state, so a request made during an animation waits until
    /// the animation ends.
    /// </summary>
    private enum SpyGlassRequest
    {
        None,
        Show,
        Hide
    }

    /// <summary>
    /// Set only by the reticle tween's onstart and oncomplete callbacks. Animating blocks new show
    /// or hide tweens, and OnTouchDown ignores hover checks unless the state is FullyVisible.
    /// </summary>
    private enum SpyglassState
    {
        Hidden,
        Animating,
        FullyVisible
    }

    /// <summary>
    /// Set in Awake only when empty, so the first manager to wake keeps it; OnDestroy clears it.
    /// </summary>
    private static IdentifyDaldedorManager _instance;

    /// <summary>
    /// Number of creatures requested for the round; catching this many means success. Initialize
    /// logs an error when _UIPokeBalls has a different length, since each catch reveals the ball at
    /// the catch index.
    /// </summary>
    [SerializeField]
    private int _daldedorCount = 6;
    /// <summary>
    /// Decoys take hiding spots 0 to _wrongObjectCount - 1, and creatures take the spots after
    /// them.
    /// </summary>
    [SerializeField]
    private int _wrongObjectCount = 3;

    [SerializeField]
    private Camera _3dCamera;
    [SerializeField]
    private Camera _uiCamera;
    /// <summary>
    /// Degrees of yaw per second at full touch strength; UpdateCurrentGameState multiplies it by
    /// _cameraRotatationSpeedScale, which ranges from -1 to 1.
    /// </summary>
    [SerializeField]
    private float _cameraMaxRotationSpeed = 100f;
    /// <summary>
    /// Field of view used while a creature is captured or a decoy is shown; _zoomedOutFOV is
    /// restored afterwards.
    /// </summary>
    [SerializeField]
    private float _zoomedInFOV = 8f;
    /// <summary>
    /// Shared duration for the FOV zoom, the viewport letterbox zoom and the move of the selected
    /// object to the camera, so the three finish together.
    /// </summary>
    [SerializeField]
    private float _FOVZoomTime = 0.5f;
    /// <summary>
    /// World distance in front of the 3D camera that a selected creature or decoy flies to before
    /// capture or display.
    /// </summary>
    [SerializeField]
    private float _distanceFromCameraZoomedIn = 10f;
    [SerializeField]
    private GameObject _3dRoot;
    [SerializeField]
    private Material _hologramMaterial;
    [SerializeField]
    private Material _outlineMaterial;

    /// <summary>
    /// Target of the intro camera move, centre for HidingSpot.SetupHidingPositions and
    /// AlignmentPosition of every hidden object. Start creates it from the camera's pose when
    /// unset.
    /// </summary>
    [SerializeField]
    private GameObject _cameraViewFromPoint;
    /// <summary>
    /// Object under the spyglass during search, then the creature being captured or the decoy being
    /// shown. A touch release or leaving the object while searching sets it back to null.
    /// </summary>
    private HiddenObject _selectedHiddenObject;
    /// <summary>
    /// Creature data caught so far. Its Count before each Add indexes the next ball in
    /// _UIPokeBalls, and at GameOver it decides success and is merged into the scene state.
    /// </summary>
    private List<Daldedor> _daldedorCaughtThisSession;

    [SerializeField]
    private Texture2D _wrongObjectTexture;

    /// <summary>
    /// Decoy instances. Found is set once one has been shown, so OnTouchDown skips it afterwards.
    /// </summary>
    private List<HiddenObject> _allWrongObjects;
    /// <summary>
    /// Creature instances. OnFindObjectHoverTimerComplete treats membership in this list as a
    /// correct find.
    /// </summary>
    private List<HiddenObject> _daldedors;
    private const string _mainTextureProperty = "_MainTex";

    /// <summary>
    /// Passed to TexturePathForResolution to choose which creature texture Resources.Load reads.
    /// </summary>
    private const int daldedorResolution = 512;

    #region Daldedor Rotation Variables
    private const float _sensitivityX = 5f;

    /// <summary>
    /// Accumulated only in FindDaldedor; the camera's pitch and roll are forced to 0 whenever it is
    /// applied.
    /// </summary>
    private float _yaw;            //rotation around Y axis

    /// <summary>
    /// Set by OnTouchDown from the touch's horizontal position and zeroed by OnTouchUp, so the
    /// camera turns only while a finger is held near an edge.
    /// </summary>
    private float _cameraRotatationSpeedScale;
    #endregion

    /// <summary>
    /// Captured from the camera in Initialize before any zoom, so every zoom-out returns to the
    /// scene's starting field of view.
    /// </summary>
    private float _zoomedOutFOV;

    /// <summary>
    /// Round length in seconds. A failed round records this full value as its score.
    /// </summary>
    [SerializeField]
    private float _gameTime = 30f;
    /// <summary>
    /// Started and immediately paused in Initialize, unpaused at the end of the countdown, and
    /// paused again while an info card is shown and at GameOver.
    /// </summary>
    private TimerPrecise _gameTimer;
    /// <summary>
    /// Keeps AnimFlashingTimer rescheduling itself. Only EnterGameOverState clears it.
    /// </summary>
    private bool _quizActive = true;
    [SerializeField]
    private UISprite _progressBar;
    /// <summary>
    /// Restarted each time the spyglass moves onto a different object. Completing it selects that
    /// object.
    /// </summary>
    private TimerPrecise _findObjectHoverTimer;
    [SerializeField]
    private float _findObjectHoverTime = 0.5f;
    /// <summary>
    /// Paused rather than reset whenever the spyglass leaves the creature or the touch ends, so the
    /// _captureDaldedorTime seconds of hover add up across several attempts.
    /// </summary>
    private TimerPrecise _captureDaldedorHoverTimer;
    [SerializeField]
    private float _captureDaldedorTime = 3f;

    /// <summary>
    /// Escape speed range in world units per second; UpdateCaptureDaldedor picks a random value in
    /// it for each leg of the creature's dodge.
    /// </summary>
    [SerializeField]
    private float _minEscapeSpeed = 1f;
    [SerializeField]
    private float _maxEscapeSpeed = 3f;

    /// <summary>
    /// State of the creature's current escape leg. _currentMoveCompletetion is the fraction of the
    /// leg done; once it reaches 1, a new leg is chosen.
    /// </summary>
    private Vector3 _escapeToPosition;
    private Vector3 _startingPosition;
    private float _currentMoveCompletetion;
    private float _totalDistance;
    private float _currentEscapeSpeed;
    private float _currentEscapeTime;

    private GameState _gameState;

    [SerializeField]
    private UISprite _spyglassReticle;
    [SerializeField]
    private UISprite _spyglassGlass;

    SpyglassState _spyglassState;
    SpyGlassRequest _spyglassRequest;
    /// <summary>
    /// Added to the reticle's screen position when placing the stencil sphere. UpdateSpyglass
    /// zeroes x and y every frame, so only z is kept, which is the sphere's depth from the 3D
    /// camera measured in Initialize.
    /// </summary>
    Vector3 _screenSpaceOffset;

    /// <summary>
    /// Its screen position and width define the detection circle that IsSpyglassOverObject tests
    /// against.
    /// </summary>
    [SerializeField]
    private UISprite _dummyDetectionWidth;

    [SerializeField]
    private Material _stencilMaskMaterial;
    /// <summary>
    /// Sphere primitive with the stencil mask material, parented to the 3D camera. It follows the
    /// reticle each frame, scales with the spyglass, and is active only in FindDaldedor.
    /// </summary>
    private GameObject _spyGlassStencilMesh;
    /// <summary>
    /// Full-size scale for the stencil sphere, captured in Initialize before the sphere is scaled
    /// to zero.
    /// </summary>
    private Vector3 _stencilMeshCachedScale;

    [SerializeField]
    private UISprite _outerRing;
    /// <summary>
    /// Scale of the outer ring while searching; capture transitions grow it to 1, and the return to
    /// search shrinks it back.
    /// </summary>
    [SerializeField]
    private float _outerRingHiddenScale = 0.8f;
    /// <summary>
    /// Fills as the find hover timer runs; the outer bar below fills with the capture timer.
    /// </summary>
    [SerializeField]
    private UISprite _innerRadialProgressBar;
    [SerializeField]
    private UISprite _outerRadialProgressBar;

    [SerializeField]
    private UIWidget _captureModeFrame;
    [SerializeField]
    private UIWidget _captureModeInnerFrame;
    /// <summary>
    /// Viewport height fraction during capture and decoy display. With 0.7, OnViewPortUpdate gives
    /// a centred band from y 0.15 to 0.85.
    /// </summary>
    [SerializeField]
    private float _zoomedInViewportSize = 0.7f;
    /// <summary>
    /// Sprites that Initialize sends wandering left and right inside the capture frame, in an
    /// endless chain of tweens.
    /// </summary>
    [SerializeField]
    private List<UISprite> _captureModeAnimatedObjects;

    /// <summary>
    /// Turned every frame by UpdateRadar to mirror the camera's yaw.
    /// </summary>
    [SerializeField]
    private GameObject _radarSweepRotator;

    /// <summary>
    /// One sprite per creature, hidden at the start and revealed in catch order.
    /// </summary>
    [SerializeField]
    private UISprite[] _UIPokeBalls;
    [SerializeField]
    private UITexture _UIGameOverTexture;
    [SerializeField]
    private UITexture _UISuccessTexture;
    [SerializeField]
    private UILabel _UICurrentTimeLabel;
    [SerializeField]
    private UILabel _UILiveCurrentTimeLabel;
    [SerializeField]
    private UILabel _UIBestTimeLabel;
    [SerializeField]
    private UILabel _UILiveBestTimeLabel;

    /// <summary>
    /// Index 0 carries the UITexture used for the go image; indices 1 to 3 carry UISprite numbers.
    /// StartCountDown and OnCountDownTimerComplete need at least four items.
    /// </summary>
    [SerializeField]
    private List<GameObject> _CountdownItems;
    /// <summary>
    /// Counts 3, 2, 1, 0 as numbers and the go image appear; at -1 the round starts.
    /// </summary>
    private int _countDown;
    private TimerPrecise _countdownTimer;

    [SerializeField]
    private UIWidget _infoMasterWidget;
    [SerializeField]
    private UITexture _infoUITexture;
    [SerializeField]
    private UIWidget _infoDaldedorAndRingContainer;
    [SerializeField]
    private UISprite _infoInnerRing;
    [SerializeField]
    private UISprite _infoOuterRing;
    [SerializeField]
    private float _infoTextureZoomTime = 0.5f;
    [SerializeField]
    private float _infoTextureHoldTime = 0.5f;
    [SerializeField]
    private UISprite _infoNameSprite;
    [SerializeField]
    private float _infoSpriteAnimTime = 0.25f;
    /// <summary>
    /// Rest position captured in Initialize before the sprite is moved off; the info card's show
    /// animation slides the sprite back to it.
    /// </summary>
    private float _infoNameSpriteStartingPositionY;
    [SerializeField]
    private UILabel _infoNameLabel;
    [SerializeField]
    private UISprite _infoTypeSprite;
    /// <summary>
    /// Rest position of the type sprite, captured in Initialize before the sprite is lowered by its
    /// own height.
    /// </summary>
    private float _infoTypeSpriteStartingPositionY;
    [SerializeField]
    private UILabel _infoTypeLabel0;
    [SerializeField]
    private UILabel _infoTypeLabel1;
    [SerializeField]
    private UISprite _typeSpriteLeft;
    [SerializeField]
    private UISprite _typeSpriteRight;

    /// <summary>
    /// Set once when the game timer passes 90%, so only one flashing coroutine chain is started. It
    /// is never reset.
    /// </summary>
    private bool _isTimerFlashing;

    /// <summary>
    /// Stage objects found by name in Awake; exactly one is active for the round.
    /// </summary>
    private GameObject _stageHolder;
    private GameObject _grassStageIntroGameObject;
    private GameObject _grassStageGameObject;
    private GameObject _waterStageGameObject;
    private GameObject _rockStageGameObject;

    /// <summary>
    /// Resources path of the single prefab that is instantiated for both decoys and creatures.
    /// </summary>
    private const string _hiddenObjectResourcePath = "Prefabs/HiddenObject";

    public static IdentifyDaldedorManager Instance
	{
		get{
			return _instance;
		}
	}

    void Awake()
    {
        // Unloads unreferenced assets and forces a collection before this scene loads its own
        // textures in Initialize.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // Lookups by fixed name. A missing StageHolder or child makes the .gameObject access
        // throw, and Awake stops there.
        _stageHolder = GameObject.Find("StageHolder");
        _grassStageIntroGameObject = _stageHolder.transform.Find("stage.identify.GRASSINTRO").gameObject;
        _grassStageGameObject = _stageHolder.transform.Find("stage.identify.GRASS").gameObject;
        _waterStageGameObject = _stageHolder.transform.Find("stage.identify.WATER").gameObject;
        _rockStageGameObject = _stageHolder.transform.Find("stage.identify.ROCK").gameObject;

        _isTimerFlashing = false;

        // Only the first manager registers itself; later ones keep running but are not reachable
        // through Instance.
        if (_instance == null)
        {
            _instance = this;
        }

        if (_3dRoot == null)
        {
            Debug.LogError("[IdentifyDaldedorManager] - 3D Root is null!", this);
        }

        // Exactly one stage is shown. The intro grass stage is used for an unlisted environment
        // type and when there is no ActivityManager. In both of those cases Initialize still picks
        // Grass creatures.
        if (ActivityManager.Instance != null)
        {
            switch (ActivityManager.Instance.EnvironmentType)
            {
                case ActivityManager.GameEnvironmentType.Grass:
                    _grassStageIntroGameObject.SetActive(false);
                    _grassStageGameObject.SetActive(true);
                    _waterStageGameObject.SetActive(false);
                    _rockStageGameObject.SetActive(false);
                    break;
                case ActivityManager.GameEnvironmentType.Water:
                    _grassStageIntroGameObject.SetActive(false);
                    _grassStageGameObject.SetActive(false);
                    _waterStageGameObject.SetActive(true);
                    _rockStageGameObject.SetActive(false);
                    break;
                case ActivityManager.GameEnvironmentType.Rock:
                    _grassStageIntroGameObject.SetActive(false);
                    _grassStageGameObject.SetActive(false);
                    _waterStageGameObject.SetActive(false);
                    _rockStageGameObject.SetActive(true);
                    break;
                default:
                    _grassStageIntroGameObject.SetActive(true);
                    _grassStageGameObject.SetActive(false);
                    _waterStageGameObject.SetActive(false);
                    _rockStageGameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            _grassStageIntroGameObject.SetActive(true);
            _grassStageGameObject.SetActive(false);
            _waterStageGameObject.SetActive(false);
            _rockStageGameObject.SetActive(false);
        }
    }

    void Start()
    {
        // Clears the shared scene state and quiz data before this round writes its quiz name here
        // and its score and caught creatures in EnterGameOverState.
        SceneStateManager.Instance.ResetState();
        // The quiz name includes the environment, so best times are stored per stage. Without an
        // activity manager the stage is Grass, as in Initialize.
        SceneStateManager.Instance.QuizName = "IdentifyDaldedor" + (ActivityManager.Instance != null ? ActivityManager.Instance.EnvironmentType : ActivityManager.GameEnvironmentType.Grass).ToString();
        DaldedorQuizData.Instance.Reset();

        NavUIController.Instance.SetRequireModalBool(true);

        if (_UICurrentTimeLabel != null) {
            _UICurrentTimeLabel.text = LocalizationManager.Instance.GetStringForKey("dictionaryCurrentTime");
        } else {
            Debug.LogError("[IdentifyDaldedorManager] Current Time Label has not been set", this);
        }
        if (_UIBestTimeLabel != null) {
            _UIBestTimeLabel.text = LocalizationManager.Instance.GetStringForKey("dictionaryBestTime");
        } else {
            Debug.LogError("[IdentifyDaldedorManager] Best Time Label has not been set", this);
        }
        if (_UILiveBestTimeLabel != null)
        {
            // Reads the stored best time for the quiz name just set, so the name must be assigned
            // before this line.
            _UILiveBestTimeLabel.text = UnitConversion.SecondsToMinutes(QuizStateManager.Instance.GetHighestScoreTimed(SceneStateManager.Instance.QuizName));
        }
        else {
            Debug.LogError("[IdentifyDaldedorManager] Live Best Time Label has not been set", this);
        }

        if (_uiCamera == null)
        {
            Debug.LogError("[IdentifyDaldedorManager] No UI Camera has been set!", this);
        }

        // Without a view point, one is created at the camera's current pose. The intro move then
        // goes nowhere, and hiding spots centre on the camera.
        if (_3dCamera != null)
        {
            if (_cameraViewFromPoint == null)
            {
                Debug.LogWarning("[IdentifyDaldedorManager] No Camera View Point Set, using current position", this);
                _cameraViewFromPoint = new GameObject();
                _cameraViewFromPoint.transform.position = _3dCamera.transform.position;
                _cameraViewFromPoint.transform.forward = _3dCamera.transform.forward;
            }
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] No 3D Camera assigned", this);
        }

        // Initialize runs now, and the countdown starts 1.5 s later through Invoke by method name;
        // renaming StartCountDown would silently skip the countdown.
        Initialize();
        Invoke("StartCountDown", 1.5f);
    }

    /// <summary>
    /// Sets up spyglass visuals, spawns decoys and creatures at hiding spots, creates the three
    /// timers, hides result and info UI, then enters Intro. _3dCamera and _uiCamera are used
    /// without null checks, so both must be assigned.
    /// </summary>
    void Initialize() {

        // The baseline that every later FOVZoom back out returns to.
        _zoomedOutFOV = _3dCamera.fieldOfView;

        if (_spyglassReticle != null)
        {
            _spyglassState = SpyglassState.Hidden;
            _spyglassRequest = SpyGlassRequest.None;

            if (_innerRadialProgressBar != null)
            {
                _innerRadialProgressBar.fillAmount = 0;
            }
            else
            {
                Debug.LogError("[IdentifyDaldedorManager] Inner radial progress bar not set!", this);
            }

            // A tween with time 0 zeroes the reticle's scale at once, matching the Hidden state
            // set above.
            iTween.ScaleTo(_spyglassReticle.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Spyglass not set!", this);
        }

        if (_spyglassGlass != null)
        {
            // The primitive is created at the world origin and keeps that world position when
            // parented to the camera. The screen-space depth measured below comes from that spot.
            _spyGlassStencilMesh = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            _spyGlassStencilMesh.GetComponent<Renderer>().material = _stencilMaskMaterial;
            _spyGlassStencilMesh.transform.parent = _3dCamera.transform;

            // The difference between the sphere's screen position and the glass sprite's screen
            // position becomes _screenSpaceOffset. Its z equals the sphere's depth, because the
            // glass position's z is zeroed.
            Vector3 glassScreenSpace = _uiCamera.WorldToScreenPoint(_spyglassGlass.transform.position);
            glassScreenSpace.z = 0;

            Vector3 offsetScreenSpace = _3dCamera.WorldToScreenPoint(_spyGlassStencilMesh.transform.position);

            _screenSpaceOffset = offsetScreenSpace - glassScreenSpace;
            // The shown size is 2.6 times the primitive's scale. It is taken before the zero-scale
            // tween below, which would otherwise make it zero.
            _stencilMeshCachedScale = _spyGlassStencilMesh.transform.localScale * 2.6f;

            iTween.ScaleTo(_spyGlassStencilMesh.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
            // The sphere stays inactive until EnterFindDaldedorState turns it on.
            _spyGlassStencilMesh.SetActive(false);
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Spyglass glass UISprite not set.  It is needed to detect overlaps in the game", this);
        }

        if (_outerRing != null)
        {
            _outerRing.transform.localScale = new Vector3(_outerRingHiddenScale, _outerRingHiddenScale, 1f);
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Outer ring not set!", this);
        }

        if (_outerRadialProgressBar != null)
        {
            _outerRadialProgressBar.fillAmount = 0f;
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Outer radial progress bar not set!", this);
        }

        if (_innerRadialProgressBar != null)
        {
            _innerRadialProgressBar.fillAmount = 0f;
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Inner radial progress bar not set!", this);
        }

        if (_radarSweepRotator == null)
        {
            Debug.LogError("[IdentifyDaldedorManager] Radar Sweep Rotator is not set!", this);
        }

        _selectedHiddenObject = null;

        // Maps the activity's environment to a creature pool; an unknown value or a missing
        // ActivityManager falls back to Grass with a warning.
        DaldedorData.DaldedorEnvironment envType;
        ActivityManager activityManager = ActivityManager.Instance;

        if (activityManager != null)
        {
            switch (activityManager.EnvironmentType)
            {
                case ActivityManager.GameEnvironmentType.Grass:
                    envType = DaldedorData.DaldedorEnvironment.Grass;
                    break;
                case ActivityManager.GameEnvironmentType.Rock:
                    envType = DaldedorData.DaldedorEnvironment.Rock;
                    break;
                case ActivityManager.GameEnvironmentType.Water:
                    envType = DaldedorData.DaldedorEnvironment.Water;
                    break;
                default:
                    envType = DaldedorData.DaldedorEnvironment.Grass;

                    Debug.LogWarning("[IdentifyDaldedorManager] Unknown Environment type '" + activityManager.EnvironmentType + "'. Defaulting to Grass landscape", this);
                    break;
            }
        }
        else
        {
            envType = DaldedorData.DaldedorEnvironment.Grass;
            Debug.LogWarning("[IdentifyDaldedorManager] Activity Manager Is not initialized, can't query environment type. Defaulting to Grass landscape", this);

        }
       
        // The creature loop below reads daldedors[k] for every k below _daldedorCount, so this
        // list must hold at least that many entries.
        List<Daldedor> daldedors = DaldedorQuizData.Instance.GetRandomDaldedor(_daldedorCount, envType);

        if(daldedors != null)
        {
            string s = "Daldedors Returned: ";
            for (int i = 0; i < daldedors.Count; i++)
            {
                s = s + " " + daldedors[i].Name; 
            }

            // Spots are laid out around the view point and then shuffled, so decoys and creatures
            // land in different places each round.
            HidingSpot.SetupHidingPositions(_cameraViewFromPoint.transform.position);
            HidingSpot.ShuffleHidingSpots();
            // Loaded once and instantiated for every decoy and creature. The creature loop uses it
            // even when this load returned null.
            HiddenObject prefabHiddenObject = Resources.Load<HiddenObject>(_hiddenObjectResourcePath);

            if (prefabHiddenObject != null)
            {
                _allWrongObjects = new List<HiddenObject>();

                // Decoy i goes to hiding spot i. AllHidingSpots must therefore hold at least
                // _wrongObjectCount entries.
                for (int i = 0; i < _wrongObjectCount; i++)
                {
                    HiddenObject newObject = Instantiate(prefabHiddenObject);
                    if (newObject != null)
                    {
                        // The decoy is listed and selectable even when its texture is missing;
                        // only its parenting to a hiding spot depends on the texture.
                        _allWrongObjects.Add(newObject);
                        newObject.name = "HiddenObject_WrongObject_" + i;
                        newObject.Found = false;
                        newObject.AlignmentPosition = _cameraViewFromPoint;

                        newObject.GetComponent<Renderer>().material = _outlineMaterial;

                        if (_wrongObjectTexture != null)
                        {
                            // Reading Renderer.material gives this renderer its own copy of
                            // _outlineMaterial, so setting the texture here leaves the shared
                            // outline material unchanged.
                            newObject.GetComponent<Renderer>().material.mainTexture = _wrongObjectTexture;
                            newObject.transform.parent = HidingSpot.AllHidingSpots[i].transform;
                            newObject.transform.localPosition = Vector3.zero;
                            newObject.transform.localRotation = Quaternion.identity;

                        }
                        else
                        {
                            Debug.LogError("[IdentifyDaldedorManager] wrongObject Texture is not set", this);
                        }
                    }
                    else
                    {
                        Debug.LogError("[IdentifyDaldedorManager] Failed to load hidden object prefab", this);
                    }
                }
            }
            else
            {
                Debug.LogError("[IdentifyDaldedorManager] HiddenObject prefab is not set", this);
            }

            _daldedors = new List<HiddenObject>(_daldedorCount);

            if (_daldedors != null)
            {
                // The index i continues after the decoys' hiding spots, so creatures take spots
                // from _wrongObjectCount on. It only advances when a texture loads, so the spots
                // used stay contiguous. AllHidingSpots needs at least _wrongObjectCount +
                // _daldedorCount entries.
                for (int i = _wrongObjectCount, k = 0; k < _daldedorCount; k++)
                {
                    HiddenObject newObject = Instantiate(prefabHiddenObject);
                    if (newObject != null)
                    {
                        _daldedors.Add(newObject);

                        newObject.GetComponent<Renderer>().material = _outlineMaterial;

                        // The texture path comes from the creature data at the fixed resolution.
                        // Initialize logs an error and keeps the object untextured when the load
                        // fails.
                        Texture2D texture = Resources.Load<Texture2D>(daldedors[k].TexturePathForResolution(daldedorResolution));
                        if (texture != null)
                        {
                            // A creature gets its data, name and hiding spot only when its texture
                            // loaded.
                            newObject.Daldedor = daldedors[k];
                            newObject.GetComponent<Renderer>().material.mainTexture = texture;
                            newObject.name = "HiddenPoke_" + daldedors[k].Id;
                            newObject.transform.parent = HidingSpot.AllHidingSpots[i].transform;
                            newObject.transform.localPosition = Vector3.zero;
                            newObject.transform.localRotation = Quaternion.identity;
                            newObject.AlignmentPosition = _cameraViewFromPoint;
                            newObject.Found = false;
                            i++;
                        }
                        else
                        {
                            Debug.LogError("[IdentifyDaldedorManager] Failed to load " + daldedorResolution + " texture for daldedor " + daldedors[k].Id, this);
                        }
                    }
                    else
                    {
                        Debug.LogError("[IdentifyDaldedorManager] Failed to allocate an HiddenObject at index " + k, this);
                    }
                }
            }
            else
            {
                Debug.LogError("[IdentifyDaldedorManager] Failed to allocate list to hold Hidden Daldedor", this);
            }
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Failed to load daldedor resources", this);
        }

        // The game timer is started with the full round time and paused at once, so it holds until
        // OnCountDownTimerComplete unpauses it. Its update callback drives the progress bar, and
        // its completion ends the round.
        _gameTimer = gameObject.AddComponent<TimerPrecise>();
        if (_gameTimer != null)
        {
            _gameTimer.StartTimer(_gameTime);
            _gameTimer.PauseTimer();
            _gameTimer.RegisterOnCompleteCallback(OnGameTimerComplete);
            _gameTimer.RegisterOnUpdateCallback(OnGameTimerUpdate); 

            if (_progressBar != null)
            {
                _progressBar.fillAmount = 0f;
            } 
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Failed to add TimerPrecise component", this);
        }

        // The hover timers are created idle; OnTouchDown and EnterCaptureDaldedorState start them
        // with their durations.
        _findObjectHoverTimer = gameObject.AddComponent<TimerPrecise>();
        if (_findObjectHoverTimer != null)
        {
            _findObjectHoverTimer.RegisterOnCompleteCallback(OnFindObjectHoverTimerComplete);
            _findObjectHoverTimer.RegisterOnUpdateCallback(OnFindObjectHoverTimerUpdate);
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Failed to add TimerPrecise component", this);
        }

        _captureDaldedorHoverTimer = gameObject.AddComponent<TimerPrecise>();
        if (_captureDaldedorHoverTimer != null)
        {
            _captureDaldedorHoverTimer.RegisterOnCompleteCallback(OnCaptureDaldedorHoverTimerComplete);
            _captureDaldedorHoverTimer.RegisterOnUpdateCallback(OnCaptureDaldedorHoverTimerUpdate);
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Failed to add TimerPrecise component", this);
        }

        if (_UIPokeBalls != null)
        {
            // Each ball starts invisible and at zero scale; EnterTransitionToDaldedorCapturedState
            // restores alpha and scale one ball per catch.
            foreach (UISprite sprite in _UIPokeBalls)
            {
                sprite.alpha = 0f;
                sprite.transform.localScale = Vector3.zero;
            }

            if (_UIPokeBalls.Length != _daldedorCount)
            {
                Debug.LogError("[IdentifyDaldedorManager] The number of pokeball UI sprites (" + _UIPokeBalls.Length + ") does not equal the number of hidden Daldedor (" + _daldedorCount + ")", this);
            }
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Pokeball UI is not set!", this);
        }


        if (_captureModeFrame != null)
        {
            if (_captureModeInnerFrame != null)
            {
                if (_captureModeAnimatedObjects != null)
                {
                    foreach (UISprite item in _captureModeAnimatedObjects)
                    {
                        // Each call starts a tween whose completion calls the same method again,
                        // so every animated sprite keeps moving for the life of the scene.
                        CaptureFrameMoveAnimatedObjectToRandomPoint(item.gameObject);
                    }

                    // The capture frame stays invisible until a capture or decoy transition sets
                    // its alpha to 1.
                    _captureModeFrame.alpha = 0f;
                }
                else
                {
                    Debug.LogError("[IdentifyDaldedorManager] Capture Mode AnimatedObjects List is empty!", this);
                }
            }
            else
            {
                Debug.LogError("[IdentifyDaldedorManager] Capture Mode Inner Frame is not set!", this);
            }
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Capture Mode Frame is not set!", this);
        }

        if (_infoMasterWidget == null)
        {
            Debug.LogError("[IdentifyDaldedorManager] Daldedor info master Widget not set!", this);
        }
        if (_infoUITexture != null)
        {
            _infoUITexture.mainTexture = null;
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Daldedor info UItexture not set!", this);
        }
        if (_infoNameLabel != null)
        {
            _infoNameLabel.text = "Daldedor Name";
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Daldedor info name label not set!", this);
        }
        if (_infoTypeSprite != null)
        {
            _infoTypeSpriteStartingPositionY = _infoTypeSprite.transform.localPosition.y;
            // Lowers the type sprite by its own height, off its rest position. The name sprite is
            // then placed at that lowered spot, so both start hidden below.
            _infoTypeSprite.transform.localPosition += new Vector3(0f, -_infoTypeSprite.height, 0f);
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Info type sprite is not set!", this);
        }
        if (_infoNameSprite != null)
        {
            _infoNameSpriteStartingPositionY = _infoNameSprite.transform.localPosition.y;
            _infoNameSprite.transform.localPosition = _infoTypeSprite.transform.localPosition; //position to wherever the type label starts
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Info name sprite is not set!", this);
        }

        if (_infoDaldedorAndRingContainer != null)
        {
            // The card's creature picture and rings start at zero scale; ShowDaldedorInfo zooms
            // them to 1.
            _infoDaldedorAndRingContainer.transform.localScale = new Vector3(0f, 0f, 1f);
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Daldedor And Ring Contained widget not set!", this);
        }
        if (_infoInnerRing == null)
        {
            Debug.LogError("[IdentifyDaldedorManager] Inner Info Ring not set!", this);
        }
        if (_infoOuterRing == null)
        {
            Debug.LogError("[IdentifyDaldedorManager] Outer Info Ring not set!", this);
        }
        if (_infoTypeLabel0 != null)
        {
            _infoTypeLabel0.text = "Type";
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Daldedor info type label0 not set!", this);
        }
        if (_infoTypeLabel1 != null)
        {
            _infoTypeLabel1.text = "Type";
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Daldedor info type label1 not set!", this);
        }

        _daldedorCaughtThisSession = new List<Daldedor>();

        // Starts the intro camera move. The search itself begins only when the countdown
        // completes.
        EnterIntroState();
    }

    /// <summary>
    /// Signed angle between the camera's forward and world forward, applied as the radar's z
    /// rotation. For example, facing +x gives an angle of 90 and a cross product y of -1, so the
    /// radar turns to -90. The angle alone is 0 to 180, and the cross product supplies the side.
    /// </summary>
    void UpdateRadar() {
        float angle = Vector3.Angle(_3dCamera.transform.forward, Vector3.forward);

        int sign = Vector3.Cross(_3dCamera.transform.forward, Vector3.forward).y < 0 ? -1 : 1;

        _radarSweepRotator.transform.localEulerAngles = new Vector3(0, 0, sign * angle);
    }

    void UpdateFindDaldedor()
    {
    }

    void UpdateDisplayWrongObject() {
        
    }

    void UpdateDisplayInfo()
    {
        Debug.LogError("[IdentifyDaldedorManager] Nothing to do in DisplayInfo State yet!");
    }

    void UpdateGameOver()
    {
        
    }

    /// <summary>
    /// Only FindDaldedor turns the camera. In capture and decoy states the view stays fixed while
    /// the selected object moves.
    /// </summary>
    void UpdateCurrentGameState()
    {
        if(_gameState == GameState.FindDaldedor)
        {
            UpdateFindDaldedor();

            // For example, a scale of 0.5 with a speed of 100 turns the camera 50 degrees per
            // second, or about 0.83 degrees in a 60 fps frame.
            _yaw += _cameraRotatationSpeedScale * _cameraMaxRotationSpeed * Time.deltaTime;
            _3dCamera.transform.eulerAngles = new Vector3(0, _yaw, 0);
        }
        else if (_gameState == GameState.CaptureDaldedor)
        {
            UpdateCaptureDaldedor();
        }
        else if (_gameState == GameState.DisplayWrongObject)
        {
            UpdateDisplayWrongObject();
        }
        else if (_gameState == GameState.GameOver)
        {
            UpdateGameOver();
        }
    }

    /// <summary>
    /// Runs in every state, Intro and GameOver included. Per-state work happens first, then the
    /// spyglass, radar, info ring spin and time label.
    /// </summary>
    void Update()
    {
       UpdateCurrentGameState();

       UpdateSpyglass();
       UpdateRadar();
       UpdateInfoUI();
       UpdateTimerValue();
    }

    void UpdateTimerValue()
    {
        // Shows the game timer's CurrentTime formatted by SecondsToMinutes; the timer must already
        // exist, which Initialize ensures before the first Update.
        _UILiveCurrentTimeLabel.text = UnitConversion.SecondsToMinutes(_gameTimer.CurrentTime);
    }

    /// <summary>
    /// Starts a pending show or hide, then keeps the stencil sphere under the reticle and spins the
    /// outer ring.
    /// </summary>
    void UpdateSpyglass()
    {
        if (_spyglassRequest == SpyGlassRequest.Show && _spyglassState == SpyglassState.Hidden)
        {
            ShowSpyglass();
        }
        else if(_spyglassRequest == SpyGlassRequest.Hide && _spyglassState == SpyglassState.FullyVisible)
        {
            HideSpyGlass();
        }

        // The inner progress bar's screen position is turned back into a world point through the
        // 3D camera, at the depth stored in _screenSpaceOffset.z. The stencil sphere therefore
        // stays under the reticle as the camera turns.
        Vector3 viewSpace = _uiCamera.WorldToScreenPoint(_innerRadialProgressBar.transform.position);
        viewSpace.z = 0;

        _screenSpaceOffset.x = 0;
        _screenSpaceOffset.y = 0;

        Vector3 pos = viewSpace + _screenSpaceOffset;
        Vector3 worldPosition = _3dCamera.ScreenToWorldPoint(pos);
        _spyGlassStencilMesh.transform.position = worldPosition;

        // The ring turns 45 degrees per second clockwise regardless of state.
        _outerRing.transform.Rotate(0, 0, -45 * Time.deltaTime);
    }

    /// <summary>
    /// Clears a request only once it has been fulfilled. If the touch ended while the spyglass was
    /// still growing, the Hide request survives, and UpdateSpyglass starts hiding on the next
    /// frame.
    /// </summary>
    void OnSpyGlassTransitionComplete()
    {
        if (_spyglassState == SpyglassState.FullyVisible)
        {
            if (_spyglassRequest == SpyGlassRequest.Show)
            {
                _spyglassRequest = SpyGlassRequest.None;
            }
        }
        else if (_spyglassState == SpyglassState.Hidden)
        {
            if (_spyglassRequest == SpyGlassRequest.Hide)
            {
                _spyglassRequest = SpyGlassRequest.None;
            }
        }
    }

    /// <summary>
    /// Moves the caught creature along random horizontal legs across the view until the capture
    /// timer completes.
    /// </summary>
    private void UpdateCaptureDaldedor()
    {
        if (_gameState == GameState.CaptureDaldedor)
        {
            if (_currentMoveCompletetion >= 1f)
            {
                // A new target x is picked between 10% and 90% of the camera width, minus one
                // pixel. With a width of 1000 that is 100 to 899, keeping the creature's current
                // screen y and depth, so each leg runs sideways across the screen.
                float minTargetXPosition = _3dCamera.pixelWidth / 10f;
                float maxTargetXPosition = _3dCamera.pixelWidth - minTargetXPosition - 1f;

                float targetXPosition = Random.Range(minTargetXPosition, maxTargetXPosition);

                Vector3 daldedorScreenSpace = _3dCamera.WorldToScreenPoint(_selectedHiddenObject.transform.position);

                Vector3 startingAndTargetScreenPosition = new Vector3(targetXPosition, daldedorScreenSpace.y, daldedorScreenSpace.z);
                _startingPosition = _selectedHiddenObject.transform.position;
                _escapeToPosition = _3dCamera.ScreenToWorldPoint(startingAndTargetScreenPosition);

                // Adding float.Epsilon keeps the division below finite when a new target lands
                // exactly on the current position.
                _totalDistance = Vector3.Magnitude(_startingPosition - _escapeToPosition) + float.Epsilon;
                _currentEscapeSpeed = Random.Range(_minEscapeSpeed, _maxEscapeSpeed);
                _currentEscapeTime = 0f;
            }
            else
            {
                _currentEscapeTime += Time.deltaTime;
                // Slerp treats both points as vectors from the world origin, so the leg bends
                // around the origin rather than running straight.
                _selectedHiddenObject.transform.position = Vector3.Slerp(_startingPosition, _escapeToPosition, _currentMoveCompletetion);

                Debug.DrawLine(_escapeToPosition, _selectedHiddenObject.transform.position, Color.green);
            }

            // Completion equals elapsed time times speed over distance. For example, at speed 2
            // over 6 units a leg lasts 3 s, and after 1.5 s the completion is 0.5. It is computed
            // after the move, so each frame places the object using the previous frame's fraction.
            _currentMoveCompletetion = _currentEscapeTime * _currentEscapeSpeed / _totalDistance;
        }
    }

    /// <summary>
    /// EasyTouch events are static. Every Enable needs a Disable before the next Enable, otherwise
    /// each handler runs twice per touch.
    /// </summary>
    private void EnableCameraControl() {
        EasyTouch.On_TouchStart += OnTouchStart;
        EasyTouch.On_TouchDown += OnTouchDown;
        EasyTouch.On_TouchUp += OnTouchUp;
    }

    private void DisableCameraControl()
    {
        EasyTouch.On_TouchStart -= OnTouchStart;
        EasyTouch.On_TouchDown -= OnTouchDown;
        EasyTouch.On_TouchUp -= OnTouchUp;
    }

    private void RequestShowSpyglass()
    {
        _spyglassRequest = SpyGlassRequest.Show;
    }

    //Show SpyGlass
    //Scale SpyGlass Sphere and glass UI widget
    private void ShowSpyglass()
    {
        // Only the reticle tween reports onstart and oncomplete, so _spyglassState follows the
        // reticle. The stencil sphere grows alongside it to _stencilMeshCachedScale.
        iTween.ScaleTo(_spyglassReticle.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.3f, "easeType", "easeOutBack", "onstart", "OnStartShowingSpyGlass", "onstarttarget", gameObject, "oncomplete", "OnSpyGlassBecameFullyVisible", "oncompletetarget", gameObject));
        iTween.ScaleTo(_spyGlassStencilMesh.gameObject, iTween.Hash("scale", _stencilMeshCachedScale, "time", 0.3f, "easeType", "easeOutBack"));
    }

    private void RequestHideSpyglass()
    {
        _spyglassRequest = SpyGlassRequest.Hide;
    }

    //Hide SpyGlass
    //Scale SpyGlass Sphere widget and glass UI widget
    private void HideSpyGlass()
    {
        // The stencil sphere shrinks in 0.2 s while the reticle takes 0.3 s; the Hidden state is
        // set only when the reticle finishes.
        iTween.ScaleTo(_spyGlassStencilMesh.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.2f, "easeType", "easeInBack"));
        iTween.ScaleTo(_spyglassReticle.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.3f, "easeType", "easeInBack", "onstart", "OnStartHidingSpyGlass", "onstarttarget", gameObject, "oncomplete", "OnSpyGlassBecameFullyHidden", "oncompletetarget", gameObject));
    }

    private void OnTouchStart(Gesture gesture)
    {
        // Only a single-finger touch asks for the spyglass. OnTouchUp always asks to hide it.
        if (EasyTouch.GetTouchCount() == 1)
        {
            RequestShowSpyglass();
        }
    }

    /// <summary>
    /// Projects all eight corners of the box into screen space and takes the minimum and maximum x
    /// and y, giving the smallest screen rectangle that encloses the box from this camera.
    /// </summary>
    private Rect WorldBoundsToScreenRect(Bounds worldBounds, Camera cam)
    {
        var corners = new Vector3[8];
        corners[0] = cam.WorldToScreenPoint(new Vector3(worldBounds.center.x + worldBounds.extents.x, worldBounds.center.y + worldBounds.extents.y, worldBounds.center.z + worldBounds.extents.z));
        corners[1] = cam.WorldToScreenPoint(new Vector3(worldBounds.center.x + worldBounds.extents.x, worldBounds.center.y + worldBounds.extents.y, worldBounds.center.z - worldBounds.extents.z));
        corners[2] = cam.WorldToScreenPoint(new Vector3(worldBounds.center.x + worldBounds.extents.x, worldBounds.center.y - worldBounds.extents.y, worldBounds.center.z + worldBounds.extents.z));
        corners[3] = cam.WorldToScreenPoint(new Vector3(worldBounds.center.x + worldBounds.extents.x, worldBounds.center.y - worldBounds.extents.y, worldBounds.center.z - worldBounds.extents.z));
        corners[4] = cam.WorldToScreenPoint(new Vector3(worldBounds.center.x - worldBounds.extents.x, worldBounds.center.y + worldBounds.extents.y, worldBounds.center.z + worldBounds.extents.z));
        corners[5] = cam.WorldToScreenPoint(new Vector3(worldBounds.center.x - worldBounds.extents.x, worldBounds.center.y + worldBounds.extents.y, worldBounds.center.z - worldBounds.extents.z));
        corners[6] = cam.WorldToScreenPoint(new Vector3(worldBounds.center.x - worldBounds.extents.x, worldBounds.center.y - worldBounds.extents.y, worldBounds.center.z + worldBounds.extents.z));
        corners[7] = cam.WorldToScreenPoint(new Vector3(worldBounds.center.x - worldBounds.extents.x, worldBounds.center.y - worldBounds.extents.y, worldBounds.center.z - worldBounds.extents.z));

        Vector3 min = corners[0];
        Vector3 max = corners[0];
        for (int i = 1; i < corners.Length; i++)
        {
            min = Vector3.Min(min, corners[i]);
            max = Vector3.Max(max, corners[i]);
        }

        Rect result = Rect.MinMaxRect(min.x, min.y, max.x, max.y);

        return result;
    }

    /// <summary>
    /// Tests only the centre of the object's renderer bounds against a screen circle, not its full
    /// outline.
    /// </summary>
    bool IsSpyglassOverObject(GameObject GO){
        bool returnVal;

        Vector3 screenObjectCenter = _3dCamera.WorldToScreenPoint(GO.GetComponent<Renderer>().bounds.center);

        // A non-positive z means the centre is behind the 3D camera, where the projected x and y
        // are meaningless, so it counts as not over.
        if(screenObjectCenter.z > 0)
        {
            Vector3 uiDetectionScreenCenter = _uiCamera.WorldToScreenPoint(_dummyDetectionWidth.transform.position);
            // The detection widget's width in UI units is divided by the UI root's pixel-size
            // adjustment to get screen pixels, then halved for the radius. For example, a width of
            // 200 with an adjustment of 2 gives a radius of 50.
            float radius = (_dummyDetectionWidth.width / UIRoot.GetPixelSizeAdjustment(_dummyDetectionWidth.gameObject)) * 0.5f;

            // The Vector3 arguments convert to Vector2, so only screen x and y are compared and
            // depth is dropped.
            returnVal = CirclePointIntersect(uiDetectionScreenCenter, radius, screenObjectCenter);
        } else {
            returnVal = false;
        }

        return returnVal;
    }

    /// <summary>
    /// Handles a held touch in search, choosing the hover target and the turn direction, and in
    /// capture, running or pausing the capture timer.
    /// </summary>
    void OnTouchDown(Gesture gesture)
    {
		if (_gameState == GameState.FindDaldedor) {
			if (_spyglassState == SpyglassState.FullyVisible) {

				HiddenObject lookedAtObject = null;
				bool overObject = false;
				// Creatures are checked before decoys, so a creature wins when both lie under the
				// spyglass. Objects already marked Found are ignored.
				for (int i = 0; i < _daldedors.Count; i++) {
					if (_daldedors [i].Found == false && IsSpyglassOverObject (_daldedors [i].gameObject)) {
						lookedAtObject = _daldedors [i];
						overObject = true;
						break;
					}
				}
            
				if (!overObject) {
					for (int i = 0; i < _allWrongObjects.Count; i++) {
						if (_allWrongObjects [i].Found == false) {
							overObject = IsSpyglassOverObject (_allWrongObjects [i].gameObject);
							if (overObject) {
								lookedAtObject = _allWrongObjects [i];
								break;
							}
						}
					}
				}

				if (overObject) {
					Debug.DrawLine (_3dCamera.transform.position, lookedAtObject.transform.position, Color.green);

					// The hover timer restarts only when the target changes, so repeated calls on
					// the same object let it run to completion.
					if (_selectedHiddenObject == null || _selectedHiddenObject != lookedAtObject) {
						_selectedHiddenObject = lookedAtObject;
						_findObjectHoverTimer.StartTimer (_findObjectHoverTime);
						Debug.Log ("[IdentifyDaldedor] Currently hovering on  " + lookedAtObject.name);
					}
				} else {				
					// Leaving every object cancels the selection and clears both progress rings.
					_selectedHiddenObject = null;
					_innerRadialProgressBar.fillAmount = 0f;
					_outerRadialProgressBar.fillAmount = 0f;
					_findObjectHoverTimer.ResetTimer ();
				}
			}

			// Splits the screen into thirds, with R equal to a third of the width. In the left
			// third the scale goes from -1 at x = 0 to 0 at x = R; in the right third it goes from
			// 0 at x = 2R to 1 at the right edge. For example, a width of 900 gives -0.5 at x =
			// 150 and 0.5 at x = 750.
			float screenSpaceCenterRight = Screen.width / 3f;
			float screenSpaceCenterLeft = screenSpaceCenterRight * 2;
            
			float touchScreenPositionX = gesture.position.x;
			if (touchScreenPositionX <= screenSpaceCenterRight) {//look to left side of screen
				_cameraRotatationSpeedScale = -(screenSpaceCenterRight - touchScreenPositionX) / screenSpaceCenterRight;
			} else if (touchScreenPositionX >= Screen.width - screenSpaceCenterRight) {
			//look to right side of screen              
				_cameraRotatationSpeedScale = (touchScreenPositionX - screenSpaceCenterLeft) / screenSpaceCenterRight;
			} else { //touch in center
				_cameraRotatationSpeedScale = 0;
			}
		} else if (_gameState == GameState.CaptureDaldedor && _spyglassState == SpyglassState.FullyVisible) {

			// Pausing instead of resetting keeps the capture progress earned so far when the
			// spyglass slips off the dodging creature.
			bool overObject = IsSpyglassOverObject (_selectedHiddenObject.gameObject);
			if (overObject)
				_captureDaldedorHoverTimer.UnPauseTimer ();
			else {
				_captureDaldedorHoverTimer.PauseTimer ();
			}
		}
    }

    void OnTouchUp(Gesture gesture)
    {
        // The hide request is made in every state; UpdateSpyglass carries it out only once the
        // spyglass is fully visible.
        RequestHideSpyglass();

        if (_gameState == GameState.FindDaldedor)
        {
            _selectedHiddenObject = null;
            _findObjectHoverTimer.ResetTimer();
            _innerRadialProgressBar.fillAmount = 0;
            _outerRadialProgressBar.fillAmount = 0;
        }
        else if (_gameState == GameState.CaptureDaldedor)
        {
            // During capture a release keeps the progress; only search mode drops the selection.
            _captureDaldedorHoverTimer.PauseTimer();
        }

        _cameraRotatationSpeedScale = 0;
    }


    /// <summary>
    /// Fires after the spyglass stayed on one object for _findObjectHoverTime, and branches on
    /// whether that object is a creature or a decoy.
    /// </summary>
    private void OnFindObjectHoverTimerComplete()
    {
        Debug.Log("[IdentifyDaldedorManager]  Find Object timer has expired!", this);

        if (_daldedors.Contains(_selectedHiddenObject))
        { //selected correct Daldedor!
            ChangeGameState(GameState.CaptureDaldedor);
        }
        else
        {   //selected wrong object
            ChangeGameState(GameState.DisplayWrongObject);
        }
    }

    private void OnFindObjectHoverTimerUpdate(float percentComplete)
    {
        _innerRadialProgressBar.fillAmount = percentComplete;
    }

    private void OnCaptureDaldedorHoverTimerComplete()
    {
        ChangeGameState(GameState.DaldedorCaptured);
    }

    private void OnCaptureDaldedorHoverTimerUpdate(float percentComplete)
    {
        _outerRadialProgressBar.fillAmount = percentComplete;
    }

    /// <summary>
    /// Swapping the material would lose the texture, so the texture is read first and put onto the
    /// hologram material. That assignment again goes through Renderer.material, affecting only this
    /// object.
    /// </summary>
    private void RevealHiddenObject() {

        Texture texture = _selectedHiddenObject.GetComponent<Renderer>().material.mainTexture;
        _selectedHiddenObject.GetComponent<Renderer>().material = _hologramMaterial;
        _selectedHiddenObject.GetComponent<Renderer>().material.mainTexture = texture;

    }

    /// <summary>
    /// Tweens the FOV from its current value, so a zoom started mid-zoom continues smoothly. When
    /// given, the completion method name is called on this GameObject; null adds no callback.
    /// </summary>
    private void FOVZoom(float targetFOV, float delay, string OnCompleteFunction)
    {
        if (OnCompleteFunction != null)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", _3dCamera.fieldOfView, "to", targetFOV, "delay", delay, "time", _FOVZoomTime, "onupdate", "OnFOVZoomUpdate", "onupdatetarget", gameObject, "easetype", "easeOutQuint", "oncomplete", OnCompleteFunction, "oncompletetarget", gameObject));
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", _3dCamera.fieldOfView, "to", targetFOV, "delay", delay, "time", _FOVZoomTime, "onupdate", "OnFOVZoomUpdate", "onupdatetarget", gameObject, "easetype", "easeOutQuint"));

        }
    }

    private void OnFOVZoomUpdate(float current)
    {
        _3dCamera.fieldOfView = current;
    }

    private void OnSpyGlassBecameFullyVisible()
    {
        _spyglassState = SpyglassState.FullyVisible;
        OnSpyGlassTransitionComplete();
    }

    private void OnSpyGlassBecameFullyHidden()
    {
        _spyglassState = SpyglassState.Hidden;
        OnSpyGlassTransitionComplete();
    }

    private void OnStartShowingSpyGlass()
    {
        _spyglassState = SpyglassState.Animating;
    }

    private void OnStartHidingSpyGlass()
    {
        _spyglassState = SpyglassState.Animating;
    }

    /// <summary>
    /// Maps a requested end state to its entry routine. Most targets go through transition routines
    /// that set the final state in a later callback, and transition states themselves are rejected
    /// with an error.
    /// </summary>
    private void ChangeGameState(GameState targetState)
    {
        if (targetState == GameState.Intro)
        {
            EnterIntroState();
        }
        else if (targetState == GameState.FindDaldedor)
        {
            EnterTransitionToFindDaldedorState();
        }
        else if (targetState == GameState.DisplayWrongObject)
        {
            EnterTransitionToDisplayWrongObjectState();
        }
        else if (targetState == GameState.CaptureDaldedor)
        {
            EnterTransitionToCaptureDaldedorState();
        }
        else if (targetState == GameState.DaldedorCaptured)
        {
            EnterTransitionToDaldedorCapturedState();
        }
        else if (targetState == GameState.GameOver)
        {
            EnterGameOverState();
        }
        else {
            Debug.LogError("[IdentifyDaldedorManager] Request to change to unknown state: " + targetState, this);
        }
    }

    /// <summary>
    /// Disables input, asks to hide the spyglass and flies the camera to the view point over 2 s
    /// after a 0.5 s delay. The search state is reached from the countdown, not from this move.
    /// </summary>
    void EnterIntroState()
    {
        _gameState = GameState.Intro;

        DisableCameraControl();
        RequestHideSpyglass();

        iTween.MoveTo(_3dCamera.gameObject, iTween.Hash("position", _cameraViewFromPoint.transform.position, "time", 2f, "delay", 0.5f, "easetype", "easeInOutCubic", "oncomplete", "OnIntroAnimationComplete", "oncompletetarget", gameObject));

        _spyGlassStencilMesh.SetActive(false);
    }

    void EnterFindDaldedorState()
    {
        // If the game timer ran out during the zoom back out, the state stays GameOver.
        if (_gameState != GameState.GameOver)
        {
            _gameState = GameState.FindDaldedor;
            // The stencil sphere is active only while searching, and every other entry routine
            // turns it off.
            _spyGlassStencilMesh.SetActive(true);
        }
    }

    void EnterTransitionToFindDaldedorState()
    {
        // Coming from Intro there is no zoom to undo, so search begins at once. Input is enabled
        // here. Once the game is over (the timer ran out while a decoy shrank), search does not
        // resume.
        if (_gameState == GameState.Intro) {
            EnableCameraControl();
            EnterFindDaldedorState();
        }
        else if (_gameState != GameState.GameOver) {
            // Reached from DaldedorCaptured and DisplayWrongObject. The letterbox, outer ring and
            // FOV all return to search values, and input is re-enabled straight away, while the
            // state waits for the zoom.
            _gameState = GameState.TransitionToFindDaldedor;

            _innerRadialProgressBar.fillAmount = 0;
            _outerRadialProgressBar.fillAmount = 0;

            ZoomViewPortHorizontal(1f, gameObject, 0f, _FOVZoomTime);
            iTween.ScaleTo(_outerRing.gameObject, iTween.Hash("scale", new Vector3(_outerRingHiddenScale, _outerRingHiddenScale, 1f), "time", 1f, "delay", 0.5f, "easeType", "easeOutBack"));
            // The state becomes FindDaldedor only when the zoom-out completes, through an iTween
            // callback looked up by method name. Renaming EnterFindDaldedorState would leave the
            // game stuck in transition.
            FOVZoom(_zoomedOutFOV, 0f, "EnterFindDaldedorState");
			EnableCameraControl();
            _captureModeFrame.alpha = 0f;
            _spyGlassStencilMesh.SetActive(false);
        }
    }

    /// <summary>
    /// Tweens the viewport height from its current value to target; OnViewPortUpdate keeps the band
    /// centred.
    /// </summary>
    void ZoomViewPortHorizontal(float target, GameObject targetObject, float delay, float time)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", _3dCamera.rect.height, "to", target, "delay", delay, "time", time, "onupdate", "OnViewPortUpdate", "onupdatetarget", gameObject, "easetype", "easeOutQuint"));

    }

    /// <summary>
    /// Sets y to (1 - height) / 2 so the band stays vertically centred. For example, a height of
    /// 0.7 gives y = 0.15, and a height of 1 gives the full screen.
    /// </summary>
    void OnViewPortUpdate(float current)
    {
        Rect viewportRect = new Rect(_3dCamera.rect);
        viewportRect.y = (1f - current) / 2f;
        viewportRect.height = current;

        _3dCamera.rect = viewportRect;
    }

    /// <summary>
    /// Runs when the capture zoom ends. If the timer ended the round during the zoom, nothing
    /// changes.
    /// </summary>
    void EnterCaptureDaldedorState()
    {
        if (_gameState == GameState.GameOver)
        {

        }
        else
        {
            _gameState = GameState.CaptureDaldedor;
            // The capture timer is armed with its full duration and paused, so it counts only
            // while OnTouchDown finds the spyglass on the creature.
            _captureDaldedorHoverTimer.StartTimer(_captureDaldedorTime);
            _captureDaldedorHoverTimer.PauseTimer();
            _outerRadialProgressBar.fillAmount = 0;
            _innerRadialProgressBar.fillAmount = 0;

            // Starting at 1 makes the first CaptureDaldedor frame choose an escape target at once,
            // rather than slerping between stale positions.
            _currentMoveCompletetion = 1f;

            _spyGlassStencilMesh.SetActive(false);
        }
    }

    void EnterTransitionToCaptureDaldedorState()
    {
        // A capture can begin only from search. Input stays enabled, so the held touch keeps
        // feeding OnTouchDown during capture.
        if (_gameState == GameState.FindDaldedor)
        {
            Singleton<AudioManager>.Instance.PlaySFX("global_island_enterAreaPress");
            _gameState = GameState.TransitionToCaptureDaldedor;

            // Marked found at once so it cannot be selected again in a later search.
            _selectedHiddenObject.Found = true;

            _innerRadialProgressBar.fillAmount = 0;
            _outerRadialProgressBar.fillAmount = 0;

            _captureModeFrame.alpha = 1f;

            RevealHiddenObject();
            ZoomViewPortHorizontal(_zoomedInViewportSize, gameObject, 0f, _FOVZoomTime);
            // The creature flies to a point _distanceFromCameraZoomedIn units along the camera's
            // forward, in step with the FOV and letterbox zooms. UpdateCaptureDaldedor then dodges
            // it sideways from there.
            iTween.MoveTo(_selectedHiddenObject.gameObject, iTween.Hash("position", _3dCamera.transform.position + (_distanceFromCameraZoomedIn * (_3dCamera.transform.forward)), "time", _FOVZoomTime, "easetype", "easeOutQuint"));
            iTween.ScaleTo(_outerRing.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 1f, "delay", 0.5f, "easeType", "easeOutBack"));

            // The same name-based callback applies here: EnterCaptureDaldedorState runs once the
            // FOV zoom ends.
            FOVZoom(_zoomedInFOV, 0f, "EnterCaptureDaldedorState");

            _spyGlassStencilMesh.SetActive(false);
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Unexpected state change.  CaptureDaldedor state can only be entered FindDaldedor state.  Current state is " + _gameState);
        }
    }

    /// <summary>
    /// Runs when the decoy's zoom-in ends. After a short hold the decoy shrinks away, and
    /// OnWrongObjectHidden resumes the search.
    /// </summary>
    void EnterDisplayWrongObjectState()
    {
        if (_gameState != GameState.GameOver)
        {
            Singleton<AudioManager>.Instance.PlaySFX("activities_incorrect");
            _gameState = GameState.DisplayWrongObject;

            // A shown decoy never counts again, so each decoy costs the player time only once.
            _selectedHiddenObject.Found = true;
            // Shrinks over 0.5 s after a 0.5 s delay, then calls OnWrongObjectHidden by name.
            HideCurrentObject(0.5f, 0.5f, "OnWrongObjectHidden");

            _spyGlassStencilMesh.SetActive(false);
        }
        else
        {
            Debug.Log("[IdentifyDaldedorManager] GameOver occurred with transitioning to DisplayWrongObjectState.  Skipping state change");
        }
    }
	
    void EnterTransitionToDisplayWrongObjectState()
    {
        if (_gameState == GameState.FindDaldedor)
        {
            // Nothing happens when there is no selection, and the state stays FindDaldedor.
            if (_selectedHiddenObject != null)
            {
                _gameState = GameState.TransitionToDisplayWrongObject;

                RequestHideSpyglass();
                // Unlike capture, input is disabled, so the decoy sequence plays out without touch
                // handling.
                DisableCameraControl();

                // The inner ring is shown full to mark the completed hover.
                _innerRadialProgressBar.fillAmount = 1f;
                _outerRadialProgressBar.fillAmount = 0f;

                _captureModeFrame.alpha = 1f;

                RevealHiddenObject();
                iTween.MoveTo(_selectedHiddenObject.gameObject, iTween.Hash("position", _3dCamera.transform.position + (_distanceFromCameraZoomedIn * (_3dCamera.transform.forward)), "time", _FOVZoomTime, "easetype", "easeOutQuint"));

                ZoomViewPortHorizontal(_zoomedInViewportSize, gameObject, 0f, _FOVZoomTime);
                FOVZoom(_zoomedInFOV, 0f, "EnterDisplayWrongObjectState");

                _spyGlassStencilMesh.SetActive(false);
            }
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] Unexpected state change.  DisplayWrongObject state can only be entered FindDaldedor state.  Current state is " + _gameState);
        }
    }

    /// <summary>
    /// Creates the background audio object when none exists, so the volume call always has a
    /// target, then turns its volume to 0.
    /// </summary>
    void RemoveBackgroundAudio()
    {        
        var bga = BGAudio.Instance;

        if(bga == null) {
            bga = BGAudio.CreateBGAudio();
        }

        bga.SetVolume(0.0f, 0.2f);
    }

    /// <summary>
    /// Reached when the game timer completes or after the last creature's info card closes. All
    /// timers are paused and input is detached, so nothing can change the result after this point.
    /// </summary>
    void EnterGameOverState()
    {
        _quizActive = false;
        _gameState = GameState.GameOver;
        RemoveBackgroundAudio();
        _captureDaldedorHoverTimer.PauseTimer();
        _findObjectHoverTimer.PauseTimer();
        _gameTimer.PauseTimer();
        DisableCameraControl();
        HideSpyGlass();

        // Success only when every requested creature was caught.
        var success = _daldedorCaughtThisSession.Count == _daldedorCount;

        UITexture uiFinishedMessageTexture = success ? _UISuccessTexture : _UIGameOverTexture;
        uiFinishedMessageTexture.mainTexture = success ? LocalizationManager.Instance.GetTextureForKey("quiz_youdidit") : LocalizationManager.Instance.GetTextureForKey("quiz_gameover");
        uiFinishedMessageTexture.gameObject.SetActive(true);
        iTween.ScaleFrom(uiFinishedMessageTexture.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.4f, "easeType", "easeOutBack"));

        var ssm = SceneStateManager.Instance;
        // Caught creatures are added to the shared scene list, skipping any it already holds.
        foreach(Daldedor poke in _daldedorCaughtThisSession)
        {
            if(!SceneStateManager.Instance.Daldedor.Contains(poke))
            {
                SceneStateManager.Instance.Daldedor.Add(poke);
            }
        }

        // On success the stored score is the timer's CurrentTime; on failure the full round time
        // is recorded and the result is never a high score.
        ssm.Score = _gameTimer.CurrentTime;

        if (success)
        {
            Singleton<AudioManager>.Instance.PlaySFX("FinishGame_Win");
            ssm.IsHighScore = QuizStateManager.Instance.IsHighScoreTimed(ssm.Score, ssm.QuizName);
            QuizStateManager.Instance.AddQuizScore(ssm.QuizName, ssm.Score);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("FinishGame_TimesUp");
            ssm.IsHighScore = false;
            QuizStateManager.Instance.AddQuizScore(ssm.QuizName, _gameTime);
        }

        // Shrinks whatever object is still selected, such as a creature mid-capture when time ran
        // out.
        HideCurrentObject(0.5f, 0.5f);
        // After 3 s OnContinue, called by name, reports the scene as complete.
        Invoke("OnContinue", 3f);

        _spyGlassStencilMesh.SetActive(false);
    }

    void EnterTransitionToDaldedorCapturedState()
    {
        _gameState = GameState.TransitionToDaldedorCaptured;

        // Read before the Add below, so it indexes the next unrevealed ball. For example, with 2
        // caught, ball index 2 lights up. It must stay below _UIPokeBalls.Length.
        var numberCaughtSoFar = _daldedorCaughtThisSession.Count;

        Singleton<AudioManager>.Instance.PlaySFX("activities_correct");
        if (_UIPokeBalls[numberCaughtSoFar].alpha < 1f)
        {
            _UIPokeBalls[numberCaughtSoFar].alpha = 1f;
            iTween.ScaleTo(_UIPokeBalls[numberCaughtSoFar].gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.4f, "easeType", "easeOutBack"));
		}
		_daldedorCaughtThisSession.Add (_selectedHiddenObject.Daldedor);
        
        DisableCameraControl();
        RequestHideSpyglass();

        // The creature vanishes instantly (time 0) after 0.25 s while the view zooms back out.
        HideCurrentObject(0, 0.25f);
        ZoomViewPortHorizontal(1f, gameObject, 0, _FOVZoomTime);
        FOVZoom(_zoomedOutFOV, 0f, null);

        _captureModeFrame.alpha = 0f;

        // DaldedorCaptured has no per-frame handling and camera control is disabled. Input is
        // therefore ignored until ShowDaldedorInfo changes the state.
        _gameState = GameState.DaldedorCaptured;

        _spyGlassStencilMesh.SetActive(false);

        // Counted after the Add, so the sixth of six catches sends the info card on to GameOver
        // instead of back to search.
        bool gameFinished = (_daldedorCaughtThisSession.Count == _daldedorCount);
        // The texture comes from the creature's renderer, which now carries the hologram material
        // with the creature's texture.
        StartCoroutine(ShowDaldedorInfo(_selectedHiddenObject.Daldedor, _selectedHiddenObject.GetComponent<Renderer>().material.mainTexture, gameFinished));
    }

    /// <summary>
    /// Scales the selected object to zero; it does nothing when no object is selected. An optional
    /// method name is called on this GameObject when the shrink ends.
    /// </summary>
    void HideCurrentObject(float time, float delay, string OnCompleteFunction=null)
    {
        if (_selectedHiddenObject != null)
        {
            if (OnCompleteFunction != null)
            {
                iTween.ScaleTo(_selectedHiddenObject.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", time, "delay", delay, "easeType", "easeInBack", "oncomplete", OnCompleteFunction, "oncompletetarget", gameObject));
            }
            else
            {
                iTween.ScaleTo(_selectedHiddenObject.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", time, "delay", delay, "easeType", "easeInBack"));
            }
        }
    }

    void OnWrongObjectHidden()
    {
        // This zoom has no callback. In the DisplayWrongObject state, the ChangeGameState call
        // next takes the zoom-out branch of EnterTransitionToFindDaldedorState, which starts its
        // own zoom ending in EnterFindDaldedorState.
        FOVZoom(_zoomedOutFOV, 0f, null);
        ChangeGameState(GameState.FindDaldedor);
    }

    void OnContinue()
    {
        // The scene advances only through an ActivityScene on this same GameObject.
        ActivityScene scene = gameObject.GetComponent<ActivityScene>();
        if (scene != null)
        {
            ActivityManager.Instance.OnSceneComplete(scene);
        }
        else
        {
            Debug.LogError("[IdentifyDaldedorManager] No ActivityScene component exists on this object!  Can't transition to the next sxene!", this);
        }
    }

    /// <summary>
    /// Invoked by name from Start. Shows 3 at once, then 2, 1 and the go image at one-second steps,
    /// with the round starting on the fourth step.
    /// </summary>
    void StartCountDown()
    {
        // The loop stops before the last item, so item 3 keeps its scale and the 3 is visible
        // right away.
        for (int i = 0; i < _CountdownItems.Count - 1; ++i)
        {
            GameObject go = _CountdownItems[i].gameObject;
            iTween.ScaleTo(go, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0));
        }

        // Hidden by deactivating, not by scale: the end of the game scales it in from zero to its own size.
        _UIGameOverTexture.gameObject.SetActive(false);

        _CountdownItems[0].GetComponent<UITexture>().enabled = false;
        _CountdownItems[1].GetComponent<UISprite>().enabled = false;
        _CountdownItems[2].GetComponent<UISprite>().enabled = false;
        _CountdownItems[3].GetComponent<UISprite>().enabled = true;

        _countdownTimer = gameObject.AddComponent<TimerPrecise>();
        _countdownTimer.RegisterOnCompleteCallback(OnCountDownTimerComplete);
        _countDown = 3;
        _countdownTimer.StartTimer(1f);

        Singleton<AudioManager>.Instance.PlaySFX("activities_countdownAdvance");
    }

    
    /// <summary>
    /// Traces the countdown. From 3 the count goes to 2 and 1, hiding the previous number and
    /// popping in the next, then to 0, which shows the localized go image. At -1 the go image is
    /// hidden, the game timer is unpaused and search begins.
    /// </summary>
    private void OnCountDownTimerComplete()
    {
        _countDown -= 1;
        if (_countDown >= 0) //still have more numbers to show
        {
            _CountdownItems[_countDown + 1].GetComponent<UISprite>().enabled = false;

            if (_countDown != 0) //has countdown reached the end, if not show the next count down number
            {
                _CountdownItems[_countDown].GetComponent<UISprite>().enabled = true;
            }
            else //countdown has ended, let go!
            {
                UITexture uiTexture = _CountdownItems[_countDown].GetComponent<UITexture>();
                if (uiTexture != null)
                {
                    uiTexture.mainTexture = LocalizationManager.Instance.GetTextureForKey("quiz_go");
                    uiTexture.enabled = true;
                }
            }

            iTween.ScaleTo(_CountdownItems[_countDown].gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.3f, "easeType", "easeOutBack"));
            _countdownTimer.StartTimer(_countDown != 0 ? 1f : 1f);
        }
        else //countdown has ended (has printed out go), so remove go sprite too and start the game!
        {
            UITexture uiTexture = _CountdownItems[_countDown + 1].GetComponent<UITexture>();
            if (uiTexture != null)
            {
                uiTexture.enabled = false;
            }

            _gameTimer.UnPauseTimer();
            ChangeGameState(GameState.FindDaldedor);
        }

        // Plays the advance sound for 2 and 1 and the complete sound for go; the step at -1 plays
        // nothing.
        if (_countDown > 0)
        {
            Singleton<AudioManager>.Instance.PlaySFX("activities_countdownAdvance");
        }
        else if (_countDown == 0)
        {
            Singleton<AudioManager>.Instance.PlaySFX("activities_countdownComplete");
        }
    }

    /// <summary>
    /// Fills the progress bar with the fraction reported by the game timer. Past 90%, for example
    /// after 27 s of a 30 s round, it plays a warning sound and starts the flashing once.
    /// </summary>
    void OnGameTimerUpdate(float percentComplete)
    {
        _progressBar.fillAmount = percentComplete;

        if(percentComplete > 0.9f && !_isTimerFlashing)
        {
            Singleton<AudioManager>.Instance.PlaySFX("activities_redZone");
			_isTimerFlashing = true;
			StartCoroutine (AnimFlashingTimer ("light"));
        }
    }
	/// <summary>
	/// Every 0.75 s it alternates the bar between strong red and light red by starting a new
	/// coroutine with the other colour. Once the quiz is inactive the chain stops on strong red.
	/// </summary>
	IEnumerator AnimFlashingTimer(string colorType)
    {
		yield return new WaitForSeconds (.75f);

		string newColorType = "light";
		if (colorType == "light") {
			_progressBar.color = new Color (1f, 0f, 0f);
			newColorType = "dark";
		} else {
			_progressBar.color = new Color (1f, .4f, .4f);
		}

		if (_quizActive) {
			StartCoroutine (AnimFlashingTimer (newColorType));
		} else {
			_progressBar.color = new Color (1f, 0f, 0f);
		}
    }

    void OnGameTimerComplete()
    {
        ChangeGameState(GameState.GameOver);
    }

    /// <summary>
    /// Strictly inside only. With a radius of 50, a point offset by (30, 40) gives 2500, which is
    /// not less than 2500, so it counts as outside.
    /// </summary>
    private bool CirclePointIntersect(Vector2 circlePostion, float radius, Vector2 point){
        float distanceSquared = Vector2.SqrMagnitude(circlePostion - point);
        bool intersect = distanceSquared < radius * radius;
        return intersect;
    }

    /// <summary>
    /// Distances are measured from rectangle.x and rectangle.y and compared with half the width and
    /// height, so those coordinates act as the rectangle's centre. Beyond half size plus radius it
    /// is a miss; within half size on either axis it is a hit. Otherwise the corner distance
    /// decides. For example, a 10 by 10 rectangle, radius 2 and offset (6, 6) give a corner
    /// distance squared of 2, which is within 4, so it is a hit.
    /// </summary>
    private bool CircleRectangleIntersect(Vector2 circlePostion, float radius, Rect rectangle)
    {
        var distance = new Vector2(Mathf.Abs(circlePostion.x - rectangle.x), Mathf.Abs(circlePostion.y - rectangle.y));

        if (distance.x > (rectangle.width / 2f + radius)) { return false; }
        if (distance.y > (rectangle.height / 2f + radius)) { return false; }

        if (distance.x <= (rectangle.width / 2f)) { return true; }
        if (distance.y <= (rectangle.height / 2f)) { return true; }

        float cornerDistance_sq = Mathf.Pow(distance.x - rectangle.width / 2f, 2) + Mathf.Pow(distance.y - rectangle.height / 2f, 2);

        return (cornerDistance_sq <= Mathf.Pow(radius, 2));
    }
        
    void CaptureFrameMoveAnimatedObjectToRandomPoint(GameObject sprite)
    {
        // Targets lie within 80% of the inner frame's half width. For example, a width of 500
        // allows x from -200 to 200, with y and z kept. The move runs at 150 local units per
        // second and re-invokes this method for the same sprite when it arrives.
        float radius = _captureModeInnerFrame.width * 0.5f * 0.8f;
        float targetX = Random.Range(-radius, radius);
        Vector3 target = sprite.transform.localPosition;
        target.x = targetX;
        float speed = 150f;

        iTween.MoveTo(sprite.gameObject, iTween.Hash("position", target, "speed", speed, "easetype", "easeInOutQuad", "oncomplete", "CaptureFrameMoveAnimatedObjectToRandomPoint", "oncompletetarget", gameObject, "oncompleteparams", sprite, "islocal", true));
    }

    /// <summary>
    /// Shows the caught creature's card with the game timer paused. The type sprite slides up, then
    /// the name sprite, then the picture and rings zoom in, hold, and zoom out. The coroutine
    /// finally enters GameOver or returns to search.
    /// </summary>
    IEnumerator ShowDaldedorInfo(Daldedor daldedor, Texture daldedorTexture, bool gameOver)
    {
        LocalizationManager localizationManager = LocalizationManager.Instance;

        _gameTimer.PauseTimer();

        _infoNameLabel.text = LocalizationManager.Instance.GetStringForKey(daldedor.NameLocalizationKey);

        _infoTypeLabel0.text = string.Empty;
        _infoTypeLabel1.text = string.Empty;

        _typeSpriteLeft.alpha = 0f;
        _typeSpriteRight.alpha = 0f;

        // A type is shown only when it is not empty, null or a single space. Its icon sprite name
        // is the lowercased type after the typeicon- prefix.
        if (daldedor.Type1 != string.Empty && daldedor.Type1 != null && daldedor.Type1 != " ")
        {
            _typeSpriteLeft.alpha = 1f;
            _typeSpriteLeft.spriteName = "typeicon-" + daldedor.Type1.ToLower();

            _infoTypeLabel0.text = localizationManager.GetStringForKey(daldedor.Type1.ToString());
        }
        if (daldedor.Type2 != string.Empty && daldedor.Type2 != null && daldedor.Type2 != " ")
        {
            _typeSpriteRight.alpha = 1f;
            _typeSpriteRight.spriteName = "typeicon-" + daldedor.Type2.ToLower();

            _infoTypeLabel1.text = localizationManager.GetStringForKey(daldedor.Type2.ToString());
        }

        _infoUITexture.mainTexture = daldedorTexture;

        // The type sprite sits one height below rest, so startingY is two heights below rest. For
        // example, with a rest of 100 and a height of 40, both sprites slide up from 20, each to
        // its own rest Y.
        float startingY = _infoTypeSprite.transform.localPosition.y - _infoTypeSprite.height;
        float targetY = _infoTypeSpriteStartingPositionY;

        // One frame passes after the labels and texture are set before the sprites are positioned.
        yield return null; // Wait for UI to update
        _infoTypeSprite.transform.localPosition = new Vector3(_infoTypeSprite.transform.localPosition.x, startingY, _infoTypeSprite.transform.localPosition.z);
        _infoNameSprite.transform.localPosition = new Vector3(_infoNameSprite.transform.localPosition.x, startingY, _infoNameSprite.transform.localPosition.z);
        _infoDaldedorAndRingContainer.transform.localScale = new Vector3(0f, 0f, 1f);

        float currentTime = 0f;
        float percent;
        float currentY;
        // SmoothStep eases from startingY to the rest Y as percent runs from 0 towards 1. The line
        // after the loop snaps exactly to the target, because the last frame stops short of 1.
        while (currentTime < _infoSpriteAnimTime)
        {
            percent = currentTime / _infoSpriteAnimTime;
            currentY = Mathf.SmoothStep(startingY, targetY, percent);
			_infoTypeSprite.transform.localPosition = new Vector3(_infoTypeSprite.transform.localPosition.x, currentY, _infoTypeSprite.transform.localPosition.z);

            currentTime += Time.deltaTime;
            yield return null; // Wait for UI to update
        }
		_infoTypeSprite.transform.localPosition = new Vector3(_infoTypeSprite.transform.localPosition.x, targetY, _infoTypeSprite.transform.localPosition.z);

        currentTime = 0f;
        targetY = _infoNameSpriteStartingPositionY;
        while (currentTime < _infoSpriteAnimTime)
        {
            percent = currentTime / _infoSpriteAnimTime;
            currentY = Mathf.SmoothStep(startingY, targetY, percent);
            _infoNameSprite.transform.localPosition = new Vector3(_infoTypeSprite.transform.localPosition.x, currentY, _infoTypeSprite.transform.localPosition.z);

            currentTime += Time.deltaTime;
            yield return null; // Wait for UI to update
        }
        _infoNameSprite.transform.localPosition = new Vector3(_infoTypeSprite.transform.localPosition.x, targetY, _infoTypeSprite.transform.localPosition.z);

        currentTime = 0f;
        while (currentTime < _infoTextureZoomTime)
        {
            percent = currentTime / _infoTextureZoomTime;
            float currentZoom = Mathf.SmoothStep(0f, 1f, percent);
            _infoDaldedorAndRingContainer.transform.localScale = new Vector3(currentZoom, currentZoom, 1);

            currentTime += Time.deltaTime;
            yield return null; // Wait for UI to update
        }
        _infoDaldedorAndRingContainer.transform.localScale = Vector3.one;


        yield return new WaitForSeconds(_infoTextureHoldTime);

        // The card is fully hidden before the state changes, so the next search or the result
        // screen starts with the card cleared.
        yield return StartCoroutine(HideDaldedorInfo());

        if (gameOver)
        {
            ChangeGameState(GameState.GameOver);
        }
        else
        {
            _gameTimer.UnPauseTimer();
            ChangeGameState(GameState.FindDaldedor);
        }
    }

    /// <summary>
    /// Reverses the card. The picture and rings zoom to zero and the texture is cleared, then the
    /// name sprite and after it the type sprite slide down to one height below the type sprite's
    /// rest Y.
    /// </summary>
    IEnumerator HideDaldedorInfo()
    {
        float currentTime = 0f;
        float percent;
        while (currentTime < _infoTextureZoomTime)
        {
            percent = currentTime / _infoTextureZoomTime;
            float currentZoom = Mathf.SmoothStep(1f, 0f, percent);
            _infoDaldedorAndRingContainer.transform.localScale = new Vector3(currentZoom, currentZoom, 1);

            currentTime += Time.deltaTime;
            yield return null; // Wait for UI to update
        }
        _infoDaldedorAndRingContainer.transform.localScale = new Vector3(0f, 0f, 1f);
        _infoUITexture.mainTexture = null;

        float startingY = _infoNameSpriteStartingPositionY;
        // Computed while the type sprite is still at rest after ShowDaldedorInfo, so both sprites
        // end one height below rest. The next ShowDaldedorInfo relies on exactly that position.
        float targetY = _infoTypeSprite.transform.localPosition.y - _infoTypeSprite.height;
        _infoNameSprite.transform.localPosition = new Vector3(_infoNameSprite.transform.localPosition.x, startingY, _infoNameSprite.transform.localPosition.z);
        _infoTypeSprite.transform.localPosition = new Vector3(_infoTypeSprite.transform.localPosition.x, _infoTypeSpriteStartingPositionY, _infoTypeSprite.transform.localPosition.z);

        currentTime = 0f;
        float currentY;
        while (currentTime < _infoSpriteAnimTime)
        {
            percent = currentTime / _infoSpriteAnimTime;
            currentY = Mathf.SmoothStep(startingY, targetY, percent);
            _infoNameSprite.transform.localPosition = new Vector3(_infoTypeSprite.transform.localPosition.x, currentY, _infoTypeSprite.transform.localPosition.z);

            currentTime += Time.deltaTime;
            yield return null; // Wait for UI to update
        }
        _infoNameSprite.transform.localPosition = new Vector3(_infoTypeSprite.transform.localPosition.x, targetY, _infoTypeSprite.transform.localPosition.z);

        startingY = _infoTypeSpriteStartingPositionY;

        currentTime = 0f;
        while (currentTime < _infoSpriteAnimTime)
        {
            percent = currentTime / _infoSpriteAnimTime;
            currentY = Mathf.SmoothStep(startingY, targetY, percent);
            _infoTypeSprite.transform.localPosition = new Vector3(_infoTypeSprite.transform.localPosition.x, currentY, _infoTypeSprite.transform.localPosition.z);

            currentTime += Time.deltaTime;
            yield return null; // Wait for UI to update
        }
        _infoTypeSprite.transform.localPosition = new Vector3(_infoTypeSprite.transform.localPosition.x, targetY, _infoTypeSprite.transform.localPosition.z);
    }

    private void UpdateInfoUI()
    {
        // The info rings turn in opposite directions at 45 degrees per second every frame, visible
        // or not.
        _infoInnerRing.transform.Rotate(0, 0, -45 * Time.deltaTime);
        _infoOuterRing.transform.Rotate(0, 0, 45 * Time.deltaTime);
    }

    /// <summary>
    /// Walks the decoys backwards so RemoveAt never shifts an entry not yet visited. Each decoy
    /// loses its texture, material and data reference before Destroy.
    /// </summary>
    void CleanUpHiddenObjects()
    {
        if (_allWrongObjects != null)
        {
            for (int i = _allWrongObjects.Count - 1; i >= 0; i--)
            {
                if (_allWrongObjects[i] != null)
                {
                    if (_allWrongObjects[i].GetComponent<Renderer>() != null && _allWrongObjects[i].GetComponent<Renderer>().material != null && _allWrongObjects[i].GetComponent<Renderer>().material.mainTexture != null)
                    {
                        _allWrongObjects[i].GetComponent<Renderer>().material.mainTexture = null;
                        _allWrongObjects[i].GetComponent<Renderer>().material = null;
                    }

                    _allWrongObjects[i].Daldedor = null;

                    Destroy(_allWrongObjects[i]);
                    _allWrongObjects[i] = null;
                }

                _allWrongObjects.RemoveAt(i);
            }

            _allWrongObjects = null;
        }
    }


    /// <summary>
    /// Empties the caught list; the same creature data stays referenced by the scene state's list
    /// filled at GameOver.
    /// </summary>
    void CleanUpLoadedDaldedorData() {
        if (_daldedorCaughtThisSession != null) {
            for (int i = _daldedorCaughtThisSession.Count - 1; i >= 0; i--) {
                if (_daldedorCaughtThisSession[i] != null) {
                    _daldedorCaughtThisSession[i] = null;
                    _daldedorCaughtThisSession.RemoveAt(i);
                }
            }
            _daldedorCaughtThisSession = null;
        }

        if (_daldedors != null) {
            for (int j = _daldedors.Count - 1; j >= 0; j--) {
                if (_daldedors[j] != null) {

                    if (_daldedors[j].GetComponent<Renderer>() != null && _daldedors[j].GetComponent<Renderer>().material != null && _daldedors[j].GetComponent<Renderer>().material.mainTexture != null) {
                        // Creature textures came from Resources.Load, so they are unloaded here
                        // explicitly. Decoys share the serialized _wrongObjectTexture, which
                        // CleanUpHiddenObjects does not unload.
                        Resources.UnloadAsset(_daldedors[j].GetComponent<Renderer>().material.mainTexture);
                        _daldedors[j].GetComponent<Renderer>().material.mainTexture = null;
                        _daldedors[j].GetComponent<Renderer>().material = null;
                    }

                    _daldedors[j].Daldedor = null;
                    Destroy(_daldedors[j]);
                    _daldedors[j] = null;
                    _daldedors.RemoveAt(j);
                }
            }
            _daldedors = null;
        }
    }

    /// <summary>
    /// Order matters: hidden objects are released, then the static EasyTouch handlers are detached,
    /// so they stop calling this destroyed manager. Timer callbacks are unregistered before the
    /// timer components are destroyed, and then the instance is cleared and unused assets are
    /// unloaded.
    /// </summary>
    void OnDestroy()
    {
        _selectedHiddenObject = null;

        //hiddenObjects
        CleanUpHiddenObjects();
        CleanUpLoadedDaldedorData();

        // Calling this when handlers are already detached is harmless, since removing a delegate
        // that is not subscribed does nothing.
        DisableCameraControl();

        //timers
        _gameTimer.UnregisterOnCompleteCallback(OnGameTimerComplete);
        _gameTimer.UnregisterOnUpdateCallback(OnGameTimerUpdate);
        Destroy(_gameTimer);
        _gameTimer = null;

        _findObjectHoverTimer.UnregisterOnCompleteCallback(OnFindObjectHoverTimerComplete);
        _findObjectHoverTimer.UnregisterOnUpdateCallback(OnFindObjectHoverTimerUpdate );
        Destroy(_findObjectHoverTimer);
        _findObjectHoverTimer = null;

        _captureDaldedorHoverTimer.UnregisterOnCompleteCallback(OnCaptureDaldedorHoverTimerComplete);
        _captureDaldedorHoverTimer.UnregisterOnUpdateCallback(OnCaptureDaldedorHoverTimerUpdate);
        Destroy(_captureDaldedorHoverTimer);
        _captureDaldedorHoverTimer = null;

        // The countdown timer exists only once StartCountDown has run, 1.5 s after Start.
        if (_countdownTimer != null)
        {
            _countdownTimer.UnregisterOnCompleteCallback(OnCountDownTimerComplete);
            Destroy(_countdownTimer);
            _countdownTimer = null;
        }

        if(_infoUITexture != null)
        {
            _infoUITexture.mainTexture = null;
        }

        // Clears the static reference so a new scene's manager can register in its Awake.
        _instance = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
