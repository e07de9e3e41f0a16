/*
 * Drives a results panel entry: a name, a number, a picture, an energy sprite and
 * correct/incorrect state, all set through its setters. The panel starts at scale zero. AnimIn
 * waits a delay on an added Timer, then restores the scale, pops the picture, background and 'new'
 * tag in one after another, and fades the panel in. When the 'new' tag is active, the same Timer
 * is rearmed to switch on particle emission half a second later.
 */
using UnityEngine;

public class ScrollPanelWidget : MonoBehaviour
{
  [SerializeField] 
  private UILabel _daldedorName;
  [SerializeField] 
  private UILabel _daldedorNumber;
  [SerializeField] 
  private UITexture _daldedorTexture;
  [SerializeField]
  private UISprite _energyType;
  [SerializeField] 
  private UIWidget _correctContainer;
  [SerializeField] 
  private UIWidget _incorrectContainer;
  [SerializeField] 
  private UISprite _backgroundSprite;
  [SerializeField] 
  private Transform _newTag;
  [SerializeField]
  private UITexture _newTagSprite;
  [SerializeField] 
  private ParticleSystem _particleSystem;
  [SerializeField]
  private ParticleSystem _sparkleParticleSystem;

  /// <summary>
  /// Shared by both animation phases. Its completion callback is swapped from OnAnimTimerComplete
  /// to StartParticles.
  /// </summary>
  private Timer _animTimer;

  private void Start()
  {
    // Kept invisible until OnAnimTimerComplete sets the scale back to 1.
    gameObject.transform.localScale = new Vector3(0,0,0);
  }

  public void setName(string nameStr)
  {
    _daldedorName.text = nameStr;
  }

  public void setNumber(string numberStr)
  {
    _daldedorNumber.text = numberStr;
  }

  public void setTexture(Texture pokeTexture)
  {
    _daldedorTexture.mainTexture = pokeTexture;
  }

  public void SetTextureStr(Texture pokeTexture)
  {
    _daldedorTexture.mainTexture = pokeTexture;
  }

  public void SetEnergyTypeTexture(string spriteName)
  {
    _energyType.color = new Color(255, 255, 255, 255);
    _energyType.spriteName = spriteName;
  }

  public void SetNewTagActive(bool active)
  {
    _newTag.gameObject.SetActive(active);
  }

  /// <summary>
  /// Exactly one of the two containers is shown, by alpha rather than by activating objects.
  /// </summary>
  public void setCorrect(bool answerBool)
  {
    if (answerBool)
    {
      _incorrectContainer.alpha = 0f;
      _correctContainer.alpha  = 1f;
    }
    else
    {
      _correctContainer.alpha = 0f;
      _incorrectContainer.alpha = 1f;
    }
  }

  /// <summary>
  /// Each call adds another Timer component to this object and points _animTimer at it. The
  /// zero-duration tween sets alpha to 0 at once.
  /// </summary>
  public void AnimIn(float delay)
  {
    // force alpha to 0
    TweenAlpha.Begin(gameObject, 0f, 0f);

    // Create delay timer
    _animTimer = gameObject.AddComponent<Timer>();
    // The callback is registered before the timer starts, so the completion tick cannot be missed.
    _animTimer.RegisterOnCompleteCallback(OnAnimTimerComplete);
    _animTimer.StartTimer(delay);
  }

  private void OnAnimTimerComplete()
  {
    // restore full scale
    gameObject.transform.localScale = new Vector3(1, 1, 1);

    // anim daldedor texture (from scale zero to full)
    if (_daldedorTexture != null)
    {
      _daldedorTexture.gameObject.transform.localScale = new Vector3(0, 0, 0);
      // Delays of 0.2, 0.4 and 0.6 seconds stagger the picture, background and tag so they pop in
      // one after another. easeOutBack overshoots slightly before settling at 1.
      iTween.ScaleTo(_daldedorTexture.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.3f, "delay", 0.2f, "easeType", "easeOutBack", "islocal", true));
    }

    // anim background sprite (from scale zero to full)
    if (_backgroundSprite != null)
    {
      _backgroundSprite.gameObject.transform.localScale = new Vector3(0, 0, 0);
      iTween.ScaleTo(_backgroundSprite.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.3f, "delay", 0.4f, "easeType", "easeOutBack", "islocal", true));
    }

    // anim 'new' tag (from scale zero to full)
    if ((_newTagSprite != null) && (_newTag.gameObject.activeSelf == true))
    {
      _newTagSprite.gameObject.transform.localScale = new Vector3(0, 0, 0);
      // The tag's image comes from localization under the key "new", so it follows the current
      // language.
      Texture tex = Singleton<LocalizationManager>.Instance.GetTextureForKey("new");
      _newTagSprite.mainTexture = tex;
      iTween.ScaleTo(_newTagSprite.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.3f, "delay", 0.6f, "easeType", "easeOutBack", "islocal", true));
    }

    // Create delay timer for particles only if 'new' tag is active
    _animTimer.UnregisterOnCompleteCallback(OnAnimTimerComplete);

    if ((_newTag != null) && (_newTag.gameObject.activeSelf == true))
    {
      _animTimer.RegisterOnCompleteCallback(StartParticles);
      // Particles start 0.5 seconds after this callback, counted in the Timer's fixed steps.
      _animTimer.StartTimer(0.5f);
    }

    // Fades the whole panel from the alpha 0 set in AnimIn to full over 0.15 seconds.
    TweenAlpha.Begin(gameObject, 0.15f, 1f);
  }

  void StartParticles()
  {
    if (_animTimer != null)
    {
      // Detached so a later completion of the shared timer does not call this again.
      _animTimer.UnregisterOnCompleteCallback(StartParticles);
    }

    if (_sparkleParticleSystem != null)
    {
      // EmissionModule is a handle onto the particle system, so setting enabled on this local
      // variable still switches emission on.
      ParticleSystem.EmissionModule sparkleEmission = _sparkleParticleSystem.emission;
      sparkleEmission.enabled = true;
    }

    if (_particleSystem != null)
    {
      ParticleSystem.EmissionModule emission = _particleSystem.emission;
      emission.enabled = true;
    }
  }
}
