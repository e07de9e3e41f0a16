/*
 * Runs the stage selection screen. Start slides and spins the three stage objects into place and
 * reads the Grass and Rock awards to unlock Rock and Water. It also fills localized labels and
 * fades the scene in. Update turns a click or touch into a ray and tests it against each unlocked
 * stage's collider. ChangeScene records the choice on ActivityManager, plays feedback and, one
 * second later, DelayedChangeScene instantiates the stage's ActivityScene prefab and destroys this
 * screen. A per-award StateManager flag makes the unlock celebration play only on the first visit
 * after the unlock.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Stage picker for Grass, Rock and Water. Grass is always selectable. A Grass award above Level2 (silver)
/// unlocks Rock, and a Rock award above Level2 unlocks Water. The first tap on an unlocked stage
/// loads its scene.
/// </summary>
public class SelectionManager : MonoBehaviour
{
  [SerializeField]
  private GameObject GrassSelection;
  [SerializeField]
  private GameObject RockSelection;
  [SerializeField]
  private GameObject WaterSelection;
  [SerializeField]
  private Material RockUnlockedMaterial;
  [SerializeField]
  private Material WaterUnlockedMaterial;
  [SerializeField]
  private string _grassResourcePath;
  [SerializeField]
  private string _rockResourcePath;
  [SerializeField]
  private string _waterResourcePath;
  [SerializeField]
  private UILabel AchievedRockTitleLabel;
  [SerializeField]
  private UILabel AchievedRockContentLabel;
  [SerializeField]
  private UILabel AchievedWaterTitleLabel;
  [SerializeField]
  private UILabel AchievedWaterContentLabel;
  [SerializeField]
  private GameObject AchievedRockPanel;
  [SerializeField]
  private GameObject AchievedWaterPanel;
  [SerializeField]
  private UILabel TitleLabel;

  /// <summary>
  /// Set by ChangeScene and never cleared, so after one pick all further input is ignored until
  /// this object is destroyed.
  /// </summary>
  private bool _selected = false;
  /// <summary>
  /// Set only by UnlockLevel. These flags gate whether taps on Rock and Water are tested at all.
  /// </summary>
  private bool _rockUnlocked = false;
  private bool _waterUnlocked = false;
  /// <summary>
  /// Kept in fields because Invoke cannot pass arguments to DelayedChangeScene.
  /// </summary>
  private string _selectedSceneResourcePath;
  private ActivityManager.GameEnvironmentType _selectedType;

  [SerializeField]
  private string _activityBaseName;
  /// <summary>
  /// Chooses between the two sets of localization keys used for the labels in Start.
  /// </summary>
  public bool IsMemoryMatch = false;

  void Start()
  {
    NavUIController.Instance.SetRequireModalBool(false);
    // MoveFrom starts each stage 13 units to the right and tweens it back to its placed position.
    // Rock and Water start at Grass's y and z. The times and delays stagger the arrivals.
    iTween.MoveFrom(GrassSelection.gameObject, iTween.Hash("position", new Vector3(GrassSelection.transform.position.x + 13, GrassSelection.transform.position.y, GrassSelection.transform.position.z), "time", 1f, "delay", 0f, "easetype", "easeInOutSine"));
    iTween.MoveFrom(RockSelection.gameObject, iTween.Hash("position", new Vector3(RockSelection.transform.position.x + 13, GrassSelection.transform.position.y, GrassSelection.transform.position.z), "time", 1.1f, "delay", 0.1f, "easetype", "easeInOutSine"));
    iTween.MoveFrom(WaterSelection.gameObject, iTween.Hash("position", new Vector3(WaterSelection.transform.position.x + 13, GrassSelection.transform.position.y, GrassSelection.transform.position.z), "time", 1.2f, "delay", 0.3f, "easetype", "easeInOutSine"));

    // Each stage also turns from a local rotation of (-90,320,0) into its placed rotation over the
    // same staggered timing.
    iTween.RotateFrom(GrassSelection.gameObject, iTween.Hash("rotation", new Vector3(-90, 320, 0f), "islocal", true, "time", 1f, "delay", 0f, "easetype", "easeInOutSine"));
    iTween.RotateFrom(RockSelection.gameObject, iTween.Hash("rotation", new Vector3(-90, 320, 0f), "islocal", true, "time", 1.1f, "delay", 0.1f, "easetype", "easeInOutSine"));
    iTween.RotateFrom(WaterSelection.gameObject, iTween.Hash("rotation", new Vector3(-90, 320, 0f), "islocal", true, "time", 1.2f, "delay", 0.2f, "easetype", "easeInOutSine"));

    // toggle panels off by default
    AchievedRockPanel.SetActive(false);
    AchievedWaterPanel.SetActive(false);

    // Award references are the base name followed by the enum name. For example, a base of "quiz"
    // gives "quizGrass" and "quizRock".
    if (_activityBaseName != null)
    {
      string grassReference = _activityBaseName + ActivityManager.GameEnvironmentType.Grass.ToString();
      string rockReference = _activityBaseName + ActivityManager.GameEnvironmentType.Rock.ToString();

      Award grassAward = Singleton<PinAwardStateManager>.Instance.GetAwardByReference(grassReference);
      Award rockAward = Singleton<PinAwardStateManager>.Instance.GetAwardByReference(rockReference);

      // Rock unlocks only when the Grass award is at a level ordered after Level2.
      if (grassAward.AchievedLevel > Award.AchievementLevel.Level2)
      {
        // newUnlock is true while the stored flag is below 1, meaning the first time this unlock
        // is seen. The flag must be read before it is set to 1, so later visits unlock without the
        // celebration.
        UnlockLevel(ActivityManager.GameEnvironmentType.Rock, Singleton<StateManager>.Instance.GetInt(grassReference) < 1);
        Singleton<StateManager>.Instance.SetInt(grassReference, 1);
      }

      // This check is independent of the Grass one, so a Rock award alone unlocks Water.
      if (rockAward.AchievedLevel > Award.AchievementLevel.Level2)
      {
        UnlockLevel(ActivityManager.GameEnvironmentType.Water, Singleton<StateManager>.Instance.GetInt(rockReference) < 1);
        Singleton<StateManager>.Instance.SetInt(rockReference, 1);
      }
    }
    else
    {
      Debug.LogError("[SelectionManager] Activity Base Name not set, can't load Awards!", this);
    }

    // set text
    AchievedRockTitleLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryYouUnlocked");
    AchievedWaterTitleLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryYouUnlocked");

    if (IsMemoryMatch == true)
    {
      AchievedRockContentLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryEnergy");
      AchievedWaterContentLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryEvolution");
      TitleLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("memoryMatchSelection").ToUpper();
    }
    else
    {
      AchievedRockContentLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryRock");
      AchievedWaterContentLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryWater");
      TitleLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("captureDaldedorSelection").ToUpper();
    }

    SceneFade.FadeIn(0.5f);
  }

  void Update()
  {
    if (_selected) { return; }

    // A zero-direction ray means "no input this frame". When both happen in the same frame, a
    // touch overrides the mouse.
    var ray = new Ray(Vector3.zero, Vector3.zero);
    if (Input.GetMouseButtonDown(0))
    {
      ray = Camera.main.ScreenPointToRay(Input.mousePosition);
    }
    if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
    {
      var t = Input.touches[0];
      ray = Camera.main.ScreenPointToRay(t.position);
    }
    if (ray.direction != Vector3.zero)
    {
      RaycastHit hitInfo;
      // Collider.Raycast tests only this one collider, out to 1000 units, so other objects in the
      // scene cannot block it.
      if (GrassSelection.GetComponent<Collider>().Raycast(ray, out hitInfo, 1000f))
      {
        ChangeScene(GrassSelection, _grassResourcePath, ActivityManager.GameEnvironmentType.Grass);
      }

      if (_rockUnlocked)
      {
        if (RockSelection.GetComponent<Collider>().Raycast(ray, out hitInfo, 1000f))
        {
          ChangeScene(RockSelection, _rockResourcePath, ActivityManager.GameEnvironmentType.Rock);
        }
      }

      if (_waterUnlocked)
      {
        if (WaterSelection.GetComponent<Collider>().Raycast(ray, out hitInfo, 1000f))
        {
          ChangeScene(WaterSelection, _waterResourcePath, ActivityManager.GameEnvironmentType.Water);
        }
      }
    }
  }

  void ChangeScene(GameObject panel,string sceneResourcePath, ActivityManager.GameEnvironmentType type)
  {
    // Set first, so Update stops taking input from the next frame on.
    _selected = true;
    _selectedSceneResourcePath = sceneResourcePath;
    _selectedType = type;

    ActivityManager mgr = ActivityManager.Instance;
    // The chosen environment is written to the ActivityManager singleton before the new scene is
    // created.
    mgr.EnvironmentType = _selectedType;

    // The one-second wait gives the effect, punch and sound time to play before the screen is
    // replaced.
    Invoke("DelayedChangeScene", 1f);

    //create effects
    Vector3 adjust = (type == ActivityManager.GameEnvironmentType.Grass || type == ActivityManager.GameEnvironmentType.Water) ? new Vector3(0,0,-0.5f) : new Vector3(0,0,0);
    // The effect is parented to this object, so it is destroyed together with the screen.
    GameObject[] effects = EffectUtil.ApplyEffects(new string[] { "fx_STAGESELECT" }, panel, this.gameObject, 3, adjust);

    iTween.PunchPosition(panel, new Vector3(0, 0, 1f), 1.2f);

    //Play ButtonPress SFX
    Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
  }

  void DelayedChangeScene()
  {
    // On a missing prefab the error is logged and _selected stays true, so the screen stays up
    // with input blocked.
    Object scenePrefab = Resources.Load<ActivityScene>(_selectedSceneResourcePath);

    if (scenePrefab != null)
    {
      ActivityScene scene = (ActivityScene)Instantiate(scenePrefab);

      if (scene != null)
      {
        // stop itweens
        iTween.Stop(gameObject, true);
        // Tweens on this object and its children are stopped before it is destroyed.
        Destroy(this.gameObject);
      }
      else
      {
        Debug.LogError("[SelectionManager] Failed to Intantiate Scene: " + _selectedType, this);
      }
    }
    else
    {
      Debug.LogError("[SelectionManager] Failed to load resource: " + _selectedSceneResourcePath, this);
    }
  }

  IEnumerator DelayAudio(string audioStr)
  {
    // Waits half a second, then plays the voice-over clip found under the key. A key with no clip
    // plays nothing.
    yield return new WaitForSeconds(0.5f);

    AudioClip vo = Singleton<LocalizationManager>.Instance.GetAudioClipForKey(audioStr);
    if (vo != null)
    {
      Singleton<AudioManager>.Instance.PlayClip(vo);
    }
  }

  private void UnlockLevel(ActivityManager.GameEnvironmentType level, bool newUnlock)
  {
    // Any level other than Rock is treated as Water here.
    GameObject oLevel = (level == ActivityManager.GameEnvironmentType.Rock) ? RockSelection : WaterSelection;

    if (level == ActivityManager.GameEnvironmentType.Rock)
    {
      _rockUnlocked = true;
    }
    if (level == ActivityManager.GameEnvironmentType.Water)
    {
      // Unlocking Water also marks Rock unlocked, so both become tappable.
      _rockUnlocked = true;
      _waterUnlocked = true;
    }

    if (oLevel != null)
    {
      if (oLevel.GetComponent<Renderer>() != null)
      {
        // reset toggle off on panels first
        AchievedRockPanel.SetActive(false);
        AchievedWaterPanel.SetActive(false);

        // set _LOCKED float value
        if (level == ActivityManager.GameEnvironmentType.Water)
        {
          // A Water unlock also clears Rock's _LOCKED shader value, so both stages are drawn
          // unlocked.
          RockSelection.GetComponent<Renderer>().materials[0].SetFloat("_LOCKED", 0);
        }
        oLevel.GetComponent<Renderer>().materials[0].SetFloat("_LOCKED", 0); // set unlock to false

        if (newUnlock == true)
        {
          // A sparkle effect at scale 3 is parented to the stage object itself.
          EffectUtil.ApplyEffects(new string[] { "particle-sparkle-star" }, oLevel, oLevel, 3);

          // activate appropriate panel, deactivate others
          GameObject achievedPanel = null;
          if (level == ActivityManager.GameEnvironmentType.Rock)
          {
            achievedPanel = AchievedRockPanel;
            AchievedRockPanel.SetActive(true);
            AchievedWaterPanel.SetActive(false);
          }
          else
          {
            achievedPanel = AchievedWaterPanel;
            AchievedRockPanel.SetActive(false);
            AchievedWaterPanel.SetActive(true);
          }

          if (level == ActivityManager.GameEnvironmentType.Rock)
          {
            // The voice-over key is the base name plus "SelectionRock" or "SelectionWater".
            StartCoroutine(DelayAudio(_activityBaseName + "SelectionRock"));
          }
          else if (level == ActivityManager.GameEnvironmentType.Water)
          {
            StartCoroutine(DelayAudio(_activityBaseName + "SelectionWater"));
          }

          // tween pop-in achieved panel
          if (achievedPanel != null)
          {
            // The achieved panel pops in from scale zero after a 1.5 second delay.
            iTween.ScaleFrom(achievedPanel,
              iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.3f, "easeType", "easeInSine", "delay", 1.5f));
            iTween.ScaleFrom(achievedPanel,
              iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "easeType", "easeOutSine", "delay", 4.5f));
          }
        }
      }
      else
      {
        Debug.LogError("[SelectionManager] oLevel does not contain a renderer, cannot perform unlock", this);
      }
    }
    else
    {
      Debug.LogError("[SelectionManager] oLevel is null, cannot perform unlock", this);
    }
  }

  private void OnDestroy()
  {
    _selectedSceneResourcePath = null;

    // Runs when DelayedChangeScene destroys this screen, asking Unity to unload assets nothing
    // references any more and then forcing a garbage collection.
    Resources.UnloadUnusedAssets();
    System.GC.Collect();
  }
}
