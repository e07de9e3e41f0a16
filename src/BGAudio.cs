/*
 * Plays one looping background track per scene on a single object that survives scene loads,
 * cross-fading with iTween when the track changes. CreateBGAudio builds that object and Awake
 * records it as the instance. InitBackgroundAudio picks a clip and target volume by scene name,
 * InitAudio fades the current track out, and PlayAudio swaps the clip, fades it in and unloads the
 * old one. EnableAudio and SetVolume only retune the volume of what is already playing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BGAudio : MonoBehaviour
{
    AudioSource _backgroundSource;

    const string _audioLoop1Str = "Audio/theme01_V1";
    const string _audioLoop3Str = "Audio/theme03_V2";
    const string _caveLoopStr = "Audio/cave-background";
    const string _islandIntroStr = "Audio/Intro_Island"; //island intro scene
    const string _audioLoop5Str = "Audio/theme05_V1"; //default

    const string _campfireStr = "Audio/quiz_campfire_loop"; //guess daldedor
    const string _evolutionStr = "Audio/quiz_tree_loop"; //quiz evolution
    const string _energyStr = "Audio/quiz_river_loop"; //quiz energy labyrinth

    const string _islandStr = "Audio/daldedor_island_theme_loop";

    const float audioIslandLevel = 0.2f;
    const float guessDaldedorLevel = 0.7f;
    const float energyLevel = 0.5f;
    const float evolutionLevel = 0.5f;
    const float caveLevel = 0.7f;
    const float identifyCaptureLevel = 0.2f;
    const float cabinLevel = 0.2f;
    const float defaultLevel = 0.2f;


    /// <summary>
    /// Set in Awake and cleared in OnDestroy; Instance returns null until CreateBGAudio has run.
    /// </summary>
    static BGAudio _instance;

    public static BGAudio Instance
    {
        get
        {
            return _instance;
        }
    }

    public static BGAudio CreateBGAudio()
    {
        if (_instance == null)
        {

            //create a game object and name it _BGAudio
            GameObject go = new GameObject("_BGAudio");
            // AddComponent runs Awake right away, which sets _instance, so the null check below
            // tells whether that worked.
            go.AddComponent<BGAudio>();


            if (_instance != null)
            {
                DontDestroyOnLoad(_instance.gameObject);
            }
            else
            {
                Debug.LogError("[BGAudio] failed to instantiate new BGAudio component");
            }


        }
        else
        {

            Debug.LogWarning("[BGAudio] A BGAudio object already exists, not creating a second.  Please check if there is a valid instance before caling CreateBGAudio", _instance);
        }

        return _instance;

    }

    void Awake()
    {
        // Only the first component claims the instance; a later one logs an error and is not
        // registered.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError("[BGAudio] BGAudio instance is already set, BGAudio should only be created if none currently exist, and should not be added to scene files", this);
        }

    }

    /// <summary>
    /// Restores the active scene's target volume with a 0.5 second fade and leaves the clip as it
    /// is. Scenes without a case here, such as Island or CounselorCabin, fall to defaultLevel,
    /// whose 0.2 matches their levels in InitBackgroundAudio.
    /// </summary>
    public void EnableAudio()
    {
        string scene = SceneManager.GetActiveScene().name;

        switch (scene)
        {
            case "GuessDaldedor":
                //change audio
                SetVolume(guessDaldedorLevel, .5f);
                break;
            case "QuizEnergyType":
            case "Labyrinth":
                //change audio
                SetVolume(energyLevel, .5f);
                break;
            case "Cave":
                SetVolume(caveLevel, .5f);
                break;
            case "QuizEvolution":
                //change audio
                SetVolume(evolutionLevel, .5f);
                break;
            case "IdentifyDaldedor":
            case "PokeCapture":
            case "MemoryMatch":                
                SetVolume(identifyCaptureLevel, .5f);
                break;
            default:
                SetVolume(defaultLevel, .5f);
                break;
        }
    }

    /// <summary>
    /// Scenes that share a case share a track and level: QuizEnergyType and Labyrinth both play the
    /// river loop at 0.5, and any unlisted scene gets theme05 at 0.2.
    /// </summary>
    public void InitBackgroundAudio(string curScene)
    {
        switch (curScene)
        {
            case "IslandIntro":
                InitAudio(_islandIntroStr, audioIslandLevel);
                break;
            case "Island":
                InitAudio(_islandStr, audioIslandLevel);
                break;
            case "GuessDaldedor":
                InitAudio(_campfireStr, guessDaldedorLevel);
                break;
            case "QuizEnergyType":
            case "Labyrinth":
                InitAudio(_energyStr, energyLevel);
                break;
            case "QuizEvolution":
                //change audio
                InitAudio(_evolutionStr, evolutionLevel);
                break;
            case "Cave":
                InitAudio(_caveLoopStr, caveLevel);
                break;
            case "IdentifyDaldedor":
            case "PokeCapture":
            case "MemoryMatch":
                InitAudio(_audioLoop3Str, identifyCaptureLevel);
                break;
            case "CounselorCabin":
            case "PhotoBooth":
                InitAudio(_audioLoop1Str, cabinLevel);
                break;
            default:
                InitAudio(_audioLoop5Str, defaultLevel);
                break;
        }
    }

    void InitAudio(string audioStr, float volume)
    {
        // Stops any running fade first, so an earlier fade-out cannot finish and call PlayAudio
        // with an older clip after this one.
        iTween.Stop(gameObject, true);

        // Clip path and volume travel in one Hashtable because oncompleteparams passes a single
        // object to PlayAudio.
        Hashtable vals = new Hashtable();
        vals.Add("audioStr", audioStr);
        vals.Add("volume", volume);

        if (_backgroundSource == null)
        {
            // With no AudioSource yet there is nothing to fade out, so the clip starts at once.
            _backgroundSource = gameObject.AddComponent<AudioSource>();
            PlayAudio(vals);
        }
        else
        {
            // Fades the current track to 0 over 0.5 seconds, then iTween calls PlayAudio by name
            // on this object with vals.
            iTween.AudioTo(gameObject, iTween.Hash("volume", 0f, "time", .5f, "oncomplete", "PlayAudio", "oncompleteparams", vals, "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// Takes object rather than Hashtable so iTween's oncomplete can call it.
    /// </summary>
    void PlayAudio(object vals)
    {
        Hashtable valTable = (Hashtable)vals;
        string audioStr = (string)valTable["audioStr"];
        float volume = (float)valTable["volume"];
        _backgroundSource.Stop();
        if (audioStr != null && audioStr != string.Empty)
        {
            AudioClip prevAudio = _backgroundSource.clip;
            _backgroundSource.clip = Resources.Load(audioStr) as AudioClip;
            if (_backgroundSource.clip)
            {
                _backgroundSource.loop = true;
                // Starts silent and reaches the target through SetVolume's 0.5 second fade.
                _backgroundSource.volume = 0;
                _backgroundSource.Play();
                SetVolume(volume, .5f);
            }

            // Skips the unload when loading the same path returned the clip that is now playing.
            if (prevAudio != null && prevAudio != _backgroundSource.clip)
            {
                Resources.UnloadAsset(prevAudio);
            }
            prevAudio = null;

            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Does nothing until InitAudio has added the AudioSource. The 1.0 argument is the pitch iTween
    /// fades to, which holds pitch at normal.
    /// </summary>
    public void SetVolume(float volume, float tweenTime)
    {
        if (_backgroundSource != null)
        {
            iTween.Stop(gameObject, true);
            iTween.AudioTo(gameObject, volume, 1.0f, tweenTime);
        }
    }

    /// <summary>
    /// Unloads the clip, removes the AudioSource and clears _instance, so CreateBGAudio can build a
    /// new object later.
    /// </summary>
    void OnDestroy()
    {
        if (_backgroundSource != null)
        {
            if (_backgroundSource.clip != null)
            {
                _backgroundSource.Stop();
                Resources.UnloadAsset(_backgroundSource.clip);
                _backgroundSource.clip = null;
            }

            Destroy(_backgroundSource);

            _backgroundSource = null;
        }

        _instance = null;

        iTween.Stop(gameObject, true);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
