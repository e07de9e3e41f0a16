/*
 * Runs a card-scanning screen: a back-facing camera feed is shown, and when the player takes a
 * picture a fixed region of the frame is compared with a reference card texture using ORB
 * features. A timed sequence of fades and iTween animations then reports the result and, on
 * success, awards two energy pins. UI buttons drive the flow through StartComparing, TakePicture
 * and RestartPictureTaking, and each stage hands on to the next through iTween callbacks named by
 * string. ProcessImage sets matchMade, and the later callbacks read it to choose between the
 * success path and the retry path.
 */
using OpenCVForUnity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CardScannerController : MonoBehaviour {

    public float BarGraphLowPercentage = 30;
    public float BarGraphMaxPercentage = 50;
    public float PercentageNeededForMatch = 100;
    public float BarGraphWidth = 695;

    private Color SourceImageColor;
    private Color Image1Color;
    private Color Image2Color;
    private Color Image3Color;

    public GameObject card1;
    public GameObject card2;

    public Texture2D textureToMatch;

    public GameObject readyButtonHolder;
    public GameObject takePictureHolder;
    public GameObject exitButtonHolder;
    public GameObject restartButtonHolder;

    public Image initialCardImage;
    public Image flashImage;

    public UILabel readyButtonLabel;
    public UILabel exitButtonLabel;
    public UILabel takePictureLabel;
    public UILabel restartButtonLabel;
    public UILabel header;

    public Text startText;
    public Text scanningText;
    public Text CongratulationsText;
    public Text FinishText;
    public Text RestartText;

    public GameObject pin1;
    public GameObject pin2;

    public RectTransform feedbackOverlay;

    public GameObject CardScannerBarGraph;
    public RectTransform InnerBar;

    /// <summary>
    /// Set only by ProcessImage when enough matches pass. OnInnerBarUpdateComplete and
    /// OnOverlayUpdateComplete read it to pick the success or retry path.
    /// </summary>
    public bool matchMade = false;

    public GameObject cameraImage;
    WebCamTexture cameraTexture;

    /// <summary>
    /// Resolution requested from the camera and the frame size the crop math is laid out for;
    /// ProcessImage scales from these to the size the device actually delivers.
    /// </summary>
    private int cameraWidth = 1280;
    private int cameraHeight = 720;

    /// <summary>
    /// Size in pixels of the card region cut from a 1280x720 frame, before scaling to the delivered
    /// frame.
    /// </summary>
    private int cardWidth = 463;
    private int cardHeight = 644;

    Texture2D tempCamTexture;
    Texture2D compareResultTexture;

    /// <summary>
    /// Reference card as an OpenCV Mat, built once in Start and reused by every ProcessImage call,
    /// so Start must run before any picture is processed.
    /// </summary>
    private Mat img1Mat;

    List<EnergyPin> EnergyPins = new List<EnergyPin>();

    public Quaternion baseRotation;

    public Text percentageMatchText;

    public Text MatchText;

    // Use this for initialization
    void Awake()
    {
      // Only EnergyPin entries are kept. Start and OnOverlayUpdateComplete look up the "fairy" and
      // "dragon" pins by Id in this list, and First throws if either is missing.
      EnergyPins = Singleton<PinAwardStateManager>.Instance.GetAllPins().OfType<EnergyPin>().ToList();
      baseRotation = transform.rotation;
      
      WebCamDevice[] devices = WebCamTexture.devices;
      // Each device that is not front-facing replaces cameraTexture, so with several back cameras
      // the last one listed is used.
      for (var i = 0; i < devices.Length; i++)
      {
          Debug.Log(devices[i].name + "is front facing is " + devices[i].isFrontFacing);
          if (!devices[i].isFrontFacing)
          {
              cameraTexture = new WebCamTexture(devices[i].name, cameraWidth, cameraHeight);
          }
      }

      // The RawImage shows the live feed, and ProcessImage reads its pixels from this same
      // texture.
      cameraImage.GetComponent<RawImage>().texture = cameraTexture;
      cameraTexture.Play();
    }

    void Start()
    {
      // A zero duration hides these at once, so the screen opens showing only the start prompt and
      // the ready button.
      CrossFadeAlpha(CardScannerBarGraph, 0, 0);
      flashImage.CrossFadeAlpha(0, 0, false);

      // Labels come from localization keys and are upper-cased; the take-picture and restart
      // buttons share one key.
      header.text = Singleton<LocalizationManager>.Instance.GetStringForKey("cardScannerTitle").ToUpper();
      startText.text = Singleton<LocalizationManager>.Instance.GetStringForKey("cardScannerStartText").ToUpper();
      scanningText.text = Singleton<LocalizationManager>.Instance.GetStringForKey("cardScannerScanningText").ToUpper();
      CongratulationsText.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryCongratulations").ToUpper();
      FinishText.text = Singleton<LocalizationManager>.Instance.GetStringForKey("cardScannerFinishText").ToUpper();
      readyButtonLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryReady").ToUpper();
      exitButtonLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryExit").ToUpper();
      takePictureLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryExitConfirm").ToUpper();
      restartButtonLabel.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryExitConfirm").ToUpper();
      RestartText.text = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryTryAgain").ToUpper();

      scanningText.CrossFadeAlpha(0, 0, false);
      CongratulationsText.CrossFadeAlpha(0, 0, false);
      FinishText.CrossFadeAlpha(0, 0, false);
      RestartText.CrossFadeAlpha(0, 0, false);

      TweenAlpha.Begin(pin1, 0, 0);
      TweenAlpha.Begin(pin2, 0, 0);
      TweenAlpha.Begin(exitButtonHolder, 0, 0);
      TweenAlpha.Begin(takePictureHolder, 0, 0);
      TweenAlpha.Begin(restartButtonHolder, 0, 0);

      // card1 gets its own copy of the reference texture, and ProcessImage takes that copy's width
      // and height as the size to compare at.
      card1.GetComponent<Renderer>().material.mainTexture = Instantiate(textureToMatch);

      Texture2D imgTexture1 = card1.GetComponent<Renderer>().material.mainTexture as Texture2D;
      
      // CV_8UC3 is three 8-bit channels; texture2DToMat fills the Mat from the card texture.
      img1Mat = new Mat(imgTexture1.height, imgTexture1.width, CvType.CV_8UC3);
      Utils.texture2DToMat(imgTexture1, img1Mat);

      // If both pins are already earned, the screen jumps straight to the finished state: the
      // ready button and prompt are hidden, the overlay is set to its full 900 height, and the
      // pins and exit button are shown.
      bool hasFairyBeenAchieved = EnergyPins.First(el => el.Id == "fairy").Achieved;
      bool hasDragonBeenAchieved = hasFairyBeenAchieved && EnergyPins.First(el => el.Id == "dragon").Achieved;
      if (hasFairyBeenAchieved && hasDragonBeenAchieved)
      {
        TweenAlpha.Begin(readyButtonHolder, 0, 0);
        startText.CrossFadeAlpha(0, 0, false);

        feedbackOverlay.sizeDelta = new Vector2(feedbackOverlay.sizeDelta.x, 900);

        pin1.gameObject.SetActive(true);
        pin2.gameObject.SetActive(true);

        TweenAlpha.Begin(pin1, 0, 1);
        TweenAlpha.Begin(pin2, 0, 1);
        TweenAlpha.Begin(exitButtonHolder, 0, 1);
        CongratulationsText.CrossFadeAlpha(1, 0, false);
        FinishText.CrossFadeAlpha(1, 0, false);
      }
    }

    // Update is called once per frame
    void Update () {
		
	}

    // Called from UI
    public void StartComparing()
    {
      TweenAlpha.Begin(readyButtonHolder, 0.3f, 0);
      initialCardImage.CrossFadeAlpha(0, 0.3f, false);
      startText.CrossFadeAlpha(0, 0.3f, false);
      RestartText.CrossFadeAlpha(0, 0.3f, false);

      // iTween calls OnOverlayUpdate with each eased value, shrinking the overlay to zero over
      // half a second, then calls OnOverlayUpdateCompleteStart to reveal the take-picture button.
      // These strings must match the method names.
      iTween.ValueTo(gameObject, iTween.Hash(
        "from", feedbackOverlay.sizeDelta.y,
        "to", 0f,
        "time", 0.5f,
        "easetype", "easeInOutSine",
        "onupdate", "OnOverlayUpdate",
        "onComplete", "OnOverlayUpdateCompleteStart",
        "onupdatetarget", gameObject
      ));
    }
    
    public void ProcessImage()
    {
      // The reference texture sets the size at which both images are compared.
      Texture2D imgTexture1 = card1.GetComponent<Renderer>().material.mainTexture as Texture2D;

      // The camera may deliver another size than the 1280x720 asked for, so the crop is scaled
      // to the frame it delivers.
      float scaleX = cameraTexture.width / (float)cameraWidth;
      float scaleY = cameraTexture.height / (float)cameraHeight;
      int cropWidth = (int)(cardWidth * scaleX);
      int cropHeight = (int)(cardHeight * scaleY);

      tempCamTexture = new Texture2D(cropWidth, cropHeight, TextureFormat.RGB24, false, false);

      float topLeftWidth = (cameraWidth - cardWidth) / 2f;
      float topLeftHeight = (cameraHeight - cardHeight) / 2f;

      // The crop is centred on a 1280x720 feed and nudged by (20, 15), then scaled to the frame,
      // so it takes the same part of any frame. Example: (1280-463)/2 = 408.5, truncated to 408,
      // plus 20 gives x 428; (720-644)/2 = 38, plus 15 gives y 53. That covers x 428..890 and
      // y 53..696 of a 1280x720 frame, and x 214..444 and y 35..463 of a 640x480 one.
      Color[] colors = cameraTexture.GetPixels((int)(((int)topLeftWidth + 20) * scaleX), (int)(((int)topLeftHeight + 15) * scaleY), cropWidth, cropHeight);

      tempCamTexture.SetPixels(colors);
      
      // The crop is brought to the reference's width and height, which is also the size img2Mat is
      // created at.
      TextureScale.Point(tempCamTexture, imgTexture1.width, imgTexture1.height);
      
      Mat img2Mat = new Mat(imgTexture1.height, imgTexture1.width, CvType.CV_8UC3);
      Utils.texture2DToMat(tempCamTexture, img2Mat);
      // Each attempt makes a new crop texture, so this one is released once it is copied.
      Destroy(tempCamTexture);

      // ORB finds keypoints and computes binary descriptors for each image, so the two sets can be
      // compared by Hamming distance.
      FeatureDetector detector = FeatureDetector.create(FeatureDetector.ORB);
      DescriptorExtractor extractor = DescriptorExtractor.create(DescriptorExtractor.ORB);

      MatOfKeyPoint keypoints1 = new MatOfKeyPoint();
      Mat descriptors1 = new Mat();
      detector.detect(img1Mat, keypoints1);
      extractor.compute(img1Mat, keypoints1, descriptors1);

      MatOfKeyPoint keypoints2 = new MatOfKeyPoint();
      Mat descriptors2 = new Mat();
      detector.detect(img2Mat, keypoints2);
      extractor.compute(img2Mat, keypoints2, descriptors2);

      DescriptorMatcher matcher = DescriptorMatcher.create(DescriptorMatcher.BRUTEFORCE_HAMMINGLUT);
      MatOfDMatch matches = new MatOfDMatch();
      // For each reference descriptor the matcher keeps the single closest camera descriptor, so
      // the match count is at most the number of reference keypoints.
      matcher.match(descriptors1, descriptors2, matches);

      // The matches are read into a managed list before the Mats below are disposed.
      List<DMatch> goodMatches = matches.toList();

      // The native Mats of this attempt are released, so retries do not pile them up.
      foreach (Mat mat in new Mat[] { img2Mat, keypoints1, descriptors1, keypoints2, descriptors2, matches })
        mat.Dispose();

      // Walking backward keeps the remaining indices valid while removing. Only matches with a
      // distance of 50 or less are kept as good.
      for (int i = goodMatches.Count - 1; i >= 0; --i)
      {
        if (goodMatches[i].distance > 50)
          goodMatches.RemoveAt(i);
      }

      string result;
      // A match needs more than 20 good matches: 21 succeeds and 20 fails. The outcome is logged
      // with the scene name either way.
      if (goodMatches.Count > 20)
      {
        matchMade = true;
        result = SceneManager.GetActiveScene().name + ":Successful Match";
      }
      else
      {
        result = SceneManager.GetActiveScene().name + ":Unsuccessful Match";
      }

      Singleton<AnalyticsHelper>.Instance.LogScreen(result);
    }

    //called from UI
    public void TakePicture()
    {
      // The match is decided here, before any animation. The feed is then paused so the frame
      // stays frozen while CheckMatch plays out the result.
      TweenAlpha.Begin(takePictureHolder, 0.3f, 0);
      ProcessImage();

      cameraTexture.Pause();

      // The coroutine is started by name, so the method must keep the name CheckMatch.
      StartCoroutine("CheckMatch");
    }

    private IEnumerator CheckMatch()
    {
      // The flash jumps to full at once and then fades over 1.5 s, the same length as the wait
      // below.
      flashImage.CrossFadeAlpha(1, 0, false);
      flashImage.CrossFadeAlpha(0, 1.5f, false);

      Singleton<AudioManager>.Instance.PlaySFX("camera_shutter");

      yield return new WaitForSeconds(1.5f);

      // The overlay moves to 280, the height used while the bar graph shows.
      iTween.ValueTo(gameObject, iTween.Hash(
        "from", feedbackOverlay.sizeDelta.y,
        "to", 280f,
        "time", 0.3f,
        "easetype", "easeInOutSine",
        "onupdate", "OnOverlayUpdate",
        "onupdatetarget", gameObject
      ));

      yield return new WaitForSeconds(0.3f);

      CrossFadeAlpha(CardScannerBarGraph, 1, 0.3f);
      scanningText.CrossFadeAlpha(1, 0.3f, false);

      yield return new WaitForSeconds(0.5f);

      // The inner bar slides from its current x to 0 over 1.5 s after a 0.3 s delay; starting from
      // -695, it travels 695 units. OnInnerBarUpdateComplete then branches on matchMade.
      iTween.ValueTo(gameObject, iTween.Hash(
        "from", InnerBar.anchoredPosition.x,
        "to", 0f,
        "delay", 0.3f,
        "time", 1.5f,
        "easetype", "easeOutCubic",
        "onupdate", "OnInnerBarUpdate",
        "onupdatetarget", gameObject,
        "oncomplete", "OnInnerBarUpdateComplete",
        "onCompleteTarget", gameObject
      ));
    }

    public void RestartPictureTaking()
    {
      TweenAlpha.Begin(restartButtonHolder, 0.3f, 0);
      StartCoroutine("Restart");
    }

    /// <summary>
    /// Resumes the live feed, waits half a second, then closes the overlay;
    /// OnOverlayUpdateCompleteRestart shows the take-picture button again for another try.
    /// </summary>
    private IEnumerator Restart()
    {
      cameraTexture.Play();

      yield return new WaitForSeconds(0.5f);

      RestartText.CrossFadeAlpha(0, 0.3f, false);

      iTween.ValueTo(gameObject, iTween.Hash(
        "from", feedbackOverlay.sizeDelta.y,
        "to", 0f,
        "time", 0.3f,
        "easetype", "easeInOutSine",
        "onupdate", "OnOverlayUpdate",
        "oncomplete", "OnOverlayUpdateCompleteRestart",
        "onupdatetarget", gameObject
      ));
    }

    private void OnOverlayUpdate(float current)
    {
      // Only the height changes; the width is kept.
      feedbackOverlay.sizeDelta = new Vector2(feedbackOverlay.sizeDelta.x, current);
    }

    private void OnOverlayUpdateCompleteStart()
    {
      TweenAlpha.Begin(takePictureHolder, 0.3f, 1);
    }

    private void OnOverlayUpdateCompleteRestart()
    {
      TweenAlpha.Begin(takePictureHolder, 0.3f, 1);
    }

    /// <summary>
    /// Last step of a scan, called when the overlay reaches 900 after a match or 280 otherwise.
    /// </summary>
    private void OnOverlayUpdateComplete()
    {
      // The inner bar goes back to -695, so the next scan slides it the same distance to 0 again.
      InnerBar.anchoredPosition = new Vector2(-695, InnerBar.anchoredPosition.y);

      if (matchMade)
      {
        // Success stores both pins as achieved, so on a later visit Start opens in the finished
        // state.
        Singleton<PinAwardStateManager>.Instance.SetAchieved(EnergyPins.First(el => el.Id == "fairy"));
        Singleton<PinAwardStateManager>.Instance.SetAchieved(EnergyPins.First(el => el.Id == "dragon"));

        pin1.gameObject.SetActive(true);
        pin2.gameObject.SetActive(true);

        TweenAlpha.Begin(pin1, 0.3f, 1);
        TweenAlpha.Begin(pin2, 0.3f, 1);
        TweenAlpha.Begin(exitButtonHolder, 0.3f, 1);
        CongratulationsText.CrossFadeAlpha(1, 0.3f, false);
        FinishText.CrossFadeAlpha(1, 0.3f, false);
      }
      else
      {
        // With no match, the try-again text and restart button appear, leading to
        // RestartPictureTaking.
        RestartText.CrossFadeAlpha(1, 0.3f, false);
        TweenAlpha.Begin(restartButtonHolder, 0.3f, 1);
      }
    }

    private void OnInnerBarUpdate(float current)
    {
      InnerBar.anchoredPosition = new Vector2(current, InnerBar.anchoredPosition.y);
    }

    private void OnInnerBarUpdateComplete()
    {
      CrossFadeAlpha(CardScannerBarGraph, 0, 0.3f);
      scanningText.CrossFadeAlpha(0, 0.3f, false);
      

      // The bar graph and scanning text fade out while the overlay grows to 900 over 1 s for a
      // match, or settles at 280 otherwise. Both paths end in OnOverlayUpdateComplete.
      if (matchMade)
      {
        iTween.ValueTo(gameObject, iTween.Hash(
        "from", feedbackOverlay.sizeDelta.y,
        "to", 900f,
        "time", 1f,
        "easetype", "easeInOutSine",
        "onupdate", "OnOverlayUpdate",
        "onupdatetarget", gameObject,
        "oncomplete", "OnOverlayUpdateComplete",
        "onCompleteTarget", gameObject
        ));
      }
      else
      {
        iTween.ValueTo(gameObject, iTween.Hash(
        "from", feedbackOverlay.sizeDelta.y,
        "to", 280f,
        "time", 0.3f,
        "onupdate", "OnOverlayUpdate",
        "oncomplete", "OnOverlayUpdateComplete",
        "easetype", "easeInOutSine",
        "onupdatetarget", gameObject
      ));
      }
    }
    
    public void GoToPinBook()
    {
      // Leaves for the CounselorCabin scene through the scene transition singleton.
      Singleton<SceneTransitionController>.Instance.LoadLevel("CounselorCabin");
    }

    /// <summary>
    /// Fades every Graphic on the object and its children, since GetComponentsInChildren includes
    /// the object itself. Inside this method the parameter hides the component's own gameObject.
    /// </summary>
    private void CrossFadeAlpha(GameObject gameObject, float target, float animationTime)
    {
      foreach(Graphic graphic in gameObject.GetComponentsInChildren<Graphic>())
      {
        graphic.CrossFadeAlpha(target, animationTime, false);
      }
    }

    // Destroy everything to reset the scene after leaving
    private void OnDestroy()
    {
      // Stops the camera feed when the scene is torn down, then unloads unused assets and forces a
      // garbage collection.
      cameraTexture.Stop();

      Resources.UnloadUnusedAssets();
      System.GC.Collect();
    }
  }
