/*
 * Drives a modal popup that shows details for one pin, either a creature pin or an energy pin, and
 * switches its look between achieved and locked states. Awake checks the serialized references,
 * caches the window's resting position and the day icon's x, hides the popup and fills the static
 * localized headings. A caller then passes a pin to SetPinValues, which sets the shared name and
 * picture and hands off to a creature or energy branch, and calls AnimIn to slide and fade the
 * window into view. Closing plays a sound and calls Hide, which deactivates the popup and moves
 * the window back down so the next AnimIn slides it in again.
 */
using UnityEngine;

public class ModalWidget : MonoBehaviour 
{

    #region SerializedFields

    [SerializeField]
    private UILabel _daldedorLabel;

    [SerializeField]
    private UITexture _daldedorTexture;

    [SerializeField]
    private UITexture _energyCardTexture1;

    [SerializeField]
    private UITexture _energyCardTexture2;

    [SerializeField]
    private UILabel _typeLabel;

    [SerializeField]
    private UILabel _pinDescriptionLabel;

    [SerializeField]
    private UILabel _categoryLabel;

    [SerializeField]
    private UILabel _heightLabel;

    [SerializeField]
    private UILabel _weightLabel;

    [SerializeField]
    private UILabel _curCategoryLabel;

    [SerializeField]
    private UILabel _curHeightLabel;

    [SerializeField]
    private UILabel _curWeightLabel;

    [SerializeField]
    private UILabel _curHeight2Label;

    [SerializeField]
    private UILabel _curWeight2Label;

    [SerializeField]
    private UISprite _iconCaveSprite;

    [SerializeField]
    private UISprite _iconGrassSprite;

    [SerializeField]
    private UISprite _iconWaterSprite;

    [SerializeField]
    private UISprite _type1Sprite;

    [SerializeField]
    private UISprite _type2Sprite;

    [SerializeField]
    private UILabel _type1Label;

    [SerializeField]
    private UILabel _type2Label;

    [SerializeField]
    private UISprite _modalWindowSprite;

    [SerializeField]
    private UISprite _backgroundSprite;

    [SerializeField]
    private UISprite _closeBtnSprite;

    [SerializeField]
    private UISprite _blackRectangleSprite;

    [SerializeField]
    private UISprite _blueRectangleSprite;

    [SerializeField]
    private UISprite _backgroundSpriteCover;

    [SerializeField]
    private UILabel _captureToUnlockLabel;

    [SerializeField]
    private UILabel _findMeInLabel;

    [SerializeField] 
    private UISprite _iconDay;

    [SerializeField]
    private UISprite _iconNight;

    #endregion

    /// <summary>
    /// Resting local position of the window sprite, cached in Awake. Hide offsets from it and
    /// AnimIn tweens back to it.
    /// </summary>
    private Vector3 _modalWindowPosition;

    /// <summary>
    /// NGUI sprite names for the close button. The chosen one is written to both the sprite and its
    /// UIButton so the two stay in step.
    /// </summary>
    private string _closeBtnNormal = "cabin-modal-btn-close";
    private string _closeBtnDark = "cabin-modal-btn-close-black";
    private string _closeBtnGreen = "cabin-modal-btn-close-green";
    private string _closeBtnYellow = "cabin-modal-btn-close-yellow";

    /// <summary>
    /// Sprite names for the full-window cover. The cover is hidden for plain achieved pins and
    /// shown for special, legendary and locked creature pins.
    /// </summary>
    private string _cabinModalBlackBackground = "cabin-modal-blackbackground";
    private string _cabinModalYellowBackground = "cabin-modal-yellowbackground";
    private string _cabinModalGreenBackground = "cabin-modal-rainbowbackground";

    /// <summary>
    /// Sprite names for the inner rectangle behind creature details. Each one matches a close
    /// button color.
    /// </summary>
    private string _innerRectangleGreen = "cabin-modal-inner-rectangle-green";
    private string _innerRectangleYellow = "cabin-modal-inner-rectangle-yellow";
    private string _innerRectangleNormal = "cabin-modal-inner-rectangle";
    
    /// <summary>
    /// Day icon's x position from the scene layout. SetDayOrNight moves the day icon into the night
    /// slot, and this value lets it move back when both icons are shown.
    /// </summary>
    private float _dayStartX;

	#region MonoBehaviour

	/// <summary>
	/// The checks only log, so Awake keeps going after a missing reference. The cached position and
	/// day x must be read before Hide runs, because Hide moves the window. The day icon's x must
	/// also be read before any SetDayOrNight call moves it.
	/// </summary>
	private void Awake() 
    {
        if (this._daldedorLabel == null)
        {
            Debug.LogError("Daldedor label must be defined", this);
        }

        if (this._daldedorTexture == null)
        {
            Debug.LogError("Daldedor texture must be defined", this);
        }

        if (this._type1Sprite == null)
        {
            Debug.LogError("_type1Sprite must be defined", this);
        }

        if (this._type2Sprite == null)
        {
            Debug.LogError("_type2Sprite must be defined", this);
        }

        if (this._type1Label == null)
        {
            Debug.LogError("_type1Label must be defined", this);
        }

        if (this._type2Label == null)
        {
            Debug.LogError("_type2Label must be defined", this);
        }

        if (this._modalWindowSprite == null)
        {
            Debug.LogError("_modalWindowSprite must be defined", this);
        }

        if (this._backgroundSprite == null)
        {
            Debug.LogError("_backgroundSprite must be defined", this);
        }

        if (this._curHeight2Label == null)
        {
            Debug.LogError("_curHeight2Label must be defined", this);
        }

        if (this._curWeight2Label == null)
        {
            Debug.LogError("_curWeight2Label must be defined", this);
        }

        if (this._blackRectangleSprite == null)
        {
            Debug.LogError("_blackRectangleSprite must be defined", this);
        }

        if (this._captureToUnlockLabel == null)
        {
            Debug.LogError("_captureToUnlockLabel must be defined", this);
        }

        if (this._findMeInLabel == null)
        {
            Debug.LogError("_findMeInLabel must be defined", this);
        }

        if (this._closeBtnSprite == null)
        {
            Debug.LogError("_closeBtnSprite must be defined", this);
        }

        if (this._backgroundSpriteCover == null)
        {
            Debug.LogError("_backgroundSpriteCover must be defined", this);
        }

        this._modalWindowPosition = this._modalWindowSprite.transform.localPosition;
        this._dayStartX = _iconDay.gameObject.transform.localPosition.x;

        this.Hide();
        this.InitContent();
    }

    #endregion

    /// <summary>
    /// Deactivates the whole popup and resets the state shared by both pin kinds: the day and night
    /// icons, the cover and the locked overlay are all turned off. It then parks the window 300
    /// units below its resting y. For example, a resting y of 0 puts it at -300, and AnimIn tweens
    /// it back up from there.
    /// </summary>
    private void Hide()
    {
        this.gameObject.SetActive(false);

        _iconDay.gameObject.SetActive(false);
        _iconNight.gameObject.SetActive(false);
        
        _backgroundSpriteCover.gameObject.SetActive(false);

        _blackRectangleSprite.gameObject.SetActive(false);

        this._modalWindowSprite.transform.localPosition = new Vector3(this._modalWindowPosition.x,
                                                                      this._modalWindowPosition.y - 300f,
                                                                      this._modalWindowPosition.z);
    }

    /// <summary>
    /// Starts the fade and slide, then activates the popup. The window fades from 0 to full alpha
    /// over 0.25 s and the background over 0.1 s, while iTween moves the window to its cached local
    /// position over 0.3 s with easeOutQuint.
    /// </summary>
    public void AnimIn()
    {
        this._modalWindowSprite.alpha = 0f;            
        TweenAlpha.Begin(this._modalWindowSprite.gameObject, 0.25f, 1f);
        TweenAlpha.Begin(this._backgroundSprite.gameObject, 0.1f, 1f);
        // Stops any move still running on the window so a quick reopen does not leave two MoveTo
        // tweens competing for the same position.
        iTween.Stop(this._modalWindowSprite.gameObject);
        iTween.MoveTo(this._modalWindowSprite.gameObject, iTween.Hash("position", new Vector3(this._modalWindowPosition.x, this._modalWindowPosition.y, this._modalWindowPosition.z), "time",
                                                                     0.3f, "easetype", "easeOutQuint", "isLocal", true));
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Makes the "find me in" label and all three environment icons invisible through alpha. Their
    /// objects stay active.
    /// </summary>
    private void HideEnvironments()
    {
        this._findMeInLabel.alpha = 0f;
        this._iconCaveSprite.alpha = 0f;
        this._iconGrassSprite.alpha = 0f;
        this._iconWaterSprite.alpha = 0f;
    }

    /// <summary>
    /// Fills the heading labels once from LocalizationManager, in upper case. These texts do not
    /// depend on the pin.
    /// </summary>
    private void InitContent()
    {
        LocalizationManager localizationManager = LocalizationManager.Instance;

        this._typeLabel.text = localizationManager.GetStringForKey("dictionaryType").ToUpper();
        this._categoryLabel.text = localizationManager.GetStringForKey("dictionaryCategory").ToUpper();
        this._heightLabel.text = localizationManager.GetStringForKey("dictionaryHeight").ToUpper();
        this._weightLabel.text = localizationManager.GetStringForKey("dictionaryWeight").ToUpper();
        this._captureToUnlockLabel.text = localizationManager.GetStringForKey("cabinCaptureToUnlock").ToUpper();
    }

    /// <summary>
    /// A null pin leaves the popup unchanged. Otherwise the dark overlay shows only for pins that
    /// are not achieved. The name label shrinks to fit for creature pins but grows in height for
    /// other pins, which matters because SetEnergyPin places the description relative to this
    /// label. Pins that are neither creature nor energy pins get only the name and picture.
    /// </summary>
    public void SetPinValues(Pin pin)
    {
        if (pin != null)
        {
            _blackRectangleSprite.gameObject.SetActive(!pin.Achieved);

            if (pin is CreaturePin)
            {
                this._daldedorLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            }
            else
            {
                this._daldedorLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
            }

            SetLabel(pin.Name);
            SetTexture(pin.GetTexturePath(), pin.Achieved);

            if (pin is CreaturePin)
            {
                SetCreaturePin(pin as CreaturePin);
            }
            else if (pin is EnergyPin)
            {
                SetEnergyPin(pin as EnergyPin);
            }
        }
    }

    /// <summary>
    /// Shows the creature layout (inner rectangle, type row, environment label) and hides the
    /// energy layout (description and both energy cards) before it fills any values.
    /// </summary>
    private void SetCreaturePin(CreaturePin pin)
    {
        // The close button's UIButton normal sprite is set next to the sprite itself, so the
        // button does not go back to an older sprite when its hover or press state ends.
        var uiButton = _closeBtnSprite.GetComponent<UIButton>();
        
        this._pinDescriptionLabel.gameObject.SetActive(false);
        this._blueRectangleSprite.gameObject.SetActive(true);
        this._typeLabel.gameObject.SetActive(true);
        this._findMeInLabel.gameObject.SetActive(true);
        this._energyCardTexture1.gameObject.SetActive(false);
        this._energyCardTexture2.gameObject.SetActive(false);

        // The enum value is passed as its name string. SetDayOrNight matches only "Day" and
        // "Night" exactly, and any other name shows both icons.
        SetDayOrNight(pin.Daldedor.DayOrNight.ToString());

        if (pin.Achieved)
        {
            // Special is checked before legendary, so a creature that is both gets the green
            // theme.
            if (pin.Daldedor.IsSpecial)
            {
                _closeBtnSprite.spriteName = _closeBtnGreen;
                uiButton.normalSprite = _closeBtnGreen;
                _backgroundSpriteCover.spriteName = _cabinModalGreenBackground;
                _backgroundSpriteCover.gameObject.SetActive(true);
                _blueRectangleSprite.spriteName = _innerRectangleGreen;
            }
            else if (pin.Daldedor.IsLegendary)
            {
                _closeBtnSprite.spriteName = _closeBtnYellow;
                uiButton.normalSprite = _closeBtnYellow;
                _backgroundSpriteCover.spriteName = _cabinModalYellowBackground;
                _backgroundSpriteCover.gameObject.SetActive(true);
                _blueRectangleSprite.spriteName = _innerRectangleYellow;
            }
            else
            {
                _closeBtnSprite.spriteName = _closeBtnNormal;
                uiButton.normalSprite = _closeBtnNormal;
                _backgroundSpriteCover.gameObject.SetActive(false);
                _blueRectangleSprite.spriteName = _innerRectangleNormal;
            }

            // Achieved creatures show the real types and stats, and their environment hint stays
            // hidden.
            this.HideEnvironments();
            this.SetType(pin.Daldedor);
            this.SetStatLabels(pin.Daldedor.CategoryLocalized,
                               pin.Daldedor.Height1, pin.Daldedor.Weight1,
                               pin.Daldedor.Height2, pin.Daldedor.Weight2);
        }
        else
        {
            // Locked creatures get the dark theme, an environment hint, and type icons with "?"
            // labels. Their stats are cleared with empty strings instead of nulls, because
            // SetStatLabels skips null values.
            _closeBtnSprite.spriteName = _closeBtnDark;
            uiButton.normalSprite = _closeBtnDark;
            _backgroundSpriteCover.spriteName = _cabinModalBlackBackground;
            _backgroundSpriteCover.gameObject.SetActive(true);
            _blueRectangleSprite.spriteName = _innerRectangleNormal;
            this.SetEnvironment(pin.Daldedor.Environment);
            this.SetLockedType(pin.Daldedor);
            this.SetStatLabels(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// The day icon can sit in two places. "Day" moves it to the night icon's x so a single icon
    /// sits in the same slot. "Night" shows only the night icon. Any other value puts the day icon
    /// back at its cached x and shows both icons side by side. If the day icon starts at x=-20 and
    /// the night icon at x=20, a "Day" pin places it at 20 and a later other value returns it to
    /// -20.
    /// </summary>
    private void SetDayOrNight(string dayOrNight)
    {
        switch (dayOrNight)
        {
            case "Day":
                _iconDay.gameObject.transform.localPosition = new Vector3(_iconNight.gameObject.transform.localPosition.x,
                                                                          _iconDay.gameObject.transform.localPosition.y,
                                                                          _iconDay.gameObject.transform.localPosition.z);
                _iconDay.gameObject.SetActive(true);
                _iconNight.gameObject.SetActive(false);
                break;
            case "Night":
                _iconDay.gameObject.SetActive(false);
                _iconNight.gameObject.SetActive(true);
                break;
            default:
                _iconDay.gameObject.transform.localPosition = new Vector3(_dayStartX,
                                                                          _iconDay.gameObject.transform.localPosition.y,
                                                                          _iconDay.gameObject.transform.localPosition.z);
                _iconDay.gameObject.SetActive(true);
                _iconNight.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Shows the description and hides the creature-only parts. The type icons are hidden through
    /// alpha, while the type label, inner rectangle and environment label are deactivated.
    /// </summary>
    private void SetEnergyPin(EnergyPin pin)
    {
        var uiButton = _closeBtnSprite.GetComponent<UIButton>();

        this._type1Sprite.alpha = 0f;
        this._type2Sprite.alpha = 0f;
        this._typeLabel.gameObject.SetActive(false);
        this._blueRectangleSprite.gameObject.SetActive(false);
        this._findMeInLabel.gameObject.SetActive(false);
        this._pinDescriptionLabel.gameObject.SetActive(true);

        // Every check on the pin id lowercases it first, so "IntroPlayedPin" and "introplayedpin"
        // are treated the same. Only that id has no energy cards, and its description grows in
        // height instead of shrinking to fit.
        if (pin.Id.ToLower() != "introplayedpin")
        {
            this._energyCardTexture1.gameObject.SetActive(true);
            this._energyCardTexture2.gameObject.SetActive(true);
            this._pinDescriptionLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
        }
        else
        {
            this._energyCardTexture1.gameObject.SetActive(false);
            this._energyCardTexture2.gameObject.SetActive(false);
            this._pinDescriptionLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
        }

        // When achieved, the description comes from the key made of the pin id plus "Description".
        // For example, an id of "Dragon" reads "DragonDescription". The card textures come from
        // the keys "energyCard" + id + "1" and "2".
        if (pin.Achieved)
        {
            _closeBtnSprite.spriteName = _closeBtnNormal;
            uiButton.normalSprite = _closeBtnNormal;
            _backgroundSpriteCover.gameObject.SetActive(false);

            this._pinDescriptionLabel.text = LocalizationManager.Instance.GetStringForKey(pin.Id + "Description");

            if (pin.Id.ToLower() != "introplayedpin")
            {
                this._energyCardTexture1.mainTexture = LocalizationManager.Instance.GetTextureForKey("energyCard" + pin.Id + "1");
                this._energyCardTexture1.material.SetFloat("_ColorIntensity", 1f);
                this._energyCardTexture2.mainTexture = LocalizationManager.Instance.GetTextureForKey("energyCard" + pin.Id + "2");
                this._energyCardTexture2.material.SetFloat("_ColorIntensity", 1f);
                // Achieved pins put the second card at z 0, while locked pins set it to -0.2.
                this._energyCardTexture2.transform.localPosition = new Vector3(this._energyCardTexture2.transform.localPosition.x,
                                                                               this._energyCardTexture2.transform.localPosition.y,
                                                                               0f);
            }

            LocalizationManager.Instance.GetSpriteForKey("tcgLogo");

            this.HideEnvironments();
        }
        else
        {
            // When locked, both cards keep their textures but get a color intensity of 0, and the
            // description explains how to unlock the pin instead of describing it.
            this._iconCaveSprite.alpha = 0f;
            this._iconGrassSprite.alpha = 0f;
            this._iconWaterSprite.alpha = 0f;
            _closeBtnSprite.spriteName = _closeBtnDark;
            uiButton.normalSprite = _closeBtnDark;
            _backgroundSpriteCover.spriteName = _cabinModalBlackBackground;

            if (pin.Id.ToLower() != "introplayedpin")
            {
                this._energyCardTexture1.mainTexture = LocalizationManager.Instance.GetTextureForKey("energyCard" + pin.Id + "1");
                this._energyCardTexture1.material.SetFloat("_ColorIntensity", 0f);
                this._energyCardTexture2.mainTexture = LocalizationManager.Instance.GetTextureForKey("energyCard" + pin.Id + "2");
                this._energyCardTexture2.material.SetFloat("_ColorIntensity", 0f);
                this._energyCardTexture2.transform.localPosition = new Vector3(this._energyCardTexture2.transform.localPosition.x,
                                                                               this._energyCardTexture2.transform.localPosition.y,
                                                                               -0.2f);
            }

            // The locked hint depends on the id. "dragon" and "fairy" get the scan message, the
            // intro pin gets its own message, and every other id gets the environment message.
            if (pin.Id.ToLower() == "dragon" || pin.Id.ToLower() == "fairy")
            {
                this._pinDescriptionLabel.text = LocalizationManager.Instance.GetStringForKey("cabinMemoryMatchScan");
            }
            else if (pin.Id.ToLower() == "introplayedpin")
            {
                this._pinDescriptionLabel.text = LocalizationManager.Instance.GetStringForKey("cabinIntroplayedPin");
            }
            else
            {
                this._pinDescriptionLabel.text = LocalizationManager.Instance.GetStringForKey("cabinMemoryMatchEnvironment");
            }
        }
        // Puts the description one scaled line height below the name label. Heights of 40 or less
        // are scaled by 1.5 and larger ones by 1.2. For example, 30 gives an offset of 45 and 50
        // gives 60. Because the factor drops above 40, a height of 41 gives 49.2, which is less
        // than the 60 given by a height of 40.
        float lineHeight = this._daldedorLabel.lineHeight;
        if (lineHeight <= 40)
            lineHeight *= 1.5f;
        else
            lineHeight *= 1.2f;
        Vector3 newPosition = new Vector3(this._daldedorLabel.transform.localPosition.x,
            this._daldedorLabel.transform.localPosition.y - lineHeight,
            this._daldedorLabel.transform.localPosition.z);

        this._pinDescriptionLabel.transform.localPosition = newPosition;
    }

    /// <summary>
    /// Hides every hint first, so a null or empty environment leaves all of them hidden. Matching
    /// ignores case. The value "rock" selects the cave icon and its text, while "grass" and "water"
    /// select their own icons and text. Any other non-empty value keeps the label hidden.
    /// </summary>
    private void SetEnvironment(string environment)
    {
        this.HideEnvironments();

        var localizationManager = LocalizationManager.Instance;

        if (environment != null && environment != string.Empty)
        {
            if (environment.ToLower() == "rock")
            {
                this._iconCaveSprite.alpha = 1f;
                this._findMeInLabel.text = localizationManager.GetStringForKey("cabinCaveEnvironment");
                this._findMeInLabel.alpha = 1f;
            }
            else if (environment.ToLower() == "grass")
            {
                this._iconGrassSprite.alpha = 1f;
                this._findMeInLabel.text = localizationManager.GetStringForKey("cabinGrassEnvironment");
                this._findMeInLabel.alpha = 1f;
            }
            else if ("water" == environment.ToLower())
            {
                this._iconWaterSprite.alpha = 1f;
                this._findMeInLabel.text = localizationManager.GetStringForKey("cabinWaterEnvironment");
                this._findMeInLabel.alpha = 1f;
            }
            else
            {
                this._findMeInLabel.alpha = 0f;
            }
        }
    }

    /// <summary>
    /// Shows the pin name in upper case in the name label.
    /// </summary>
    private void SetLabel(string pokeString)
    {
        this._daldedorLabel.text = pokeString.ToUpper();
    }

    /// <summary>
    /// A null argument leaves that label's current text in place, and an empty string clears it.
    /// The checks on the label references mean the stat labels are optional in the scene.
    /// </summary>
    private void SetStatLabels(string category, string height, string weight, string height2, string weight2)
    {
        if (this._curCategoryLabel != null && category != null)
        {
            this._curCategoryLabel.text = category;
        }

        if (this._curHeightLabel != null && height != null)
        {
            this._curHeightLabel.text = height;
        }

        if (this._curWeightLabel != null && weight != null)
        {
            this._curWeightLabel.text = weight;
        }

        if (this._curHeight2Label != null && height2 != null)
        {
            this._curHeight2Label.text = height2;
        }

        if (this._curWeight2Label != null && weight2 != null)
        {
            this._curWeight2Label.text = weight2;
        }
    }

    /// <summary>
    /// Loads the picture from a Resources path, so the path has no file extension and is relative
    /// to a Resources folder. If nothing is found there, Resources.Load returns null and the
    /// texture is cleared. The shader's _ColorIntensity is set to 1 for achieved pins and 0 for
    /// locked ones.
    /// </summary>
    private void SetTexture(string texturePath, bool isAchieved)
    {
        this._daldedorTexture.mainTexture = Resources.Load(texturePath) as Texture2D;

        if (isAchieved)
        {
            this._daldedorTexture.material.SetFloat("_ColorIntensity", 1f);
        }
        else
        {
            this._daldedorTexture.material.SetFloat("_ColorIntensity", 0f);
        }
    }

    /// <summary>
    /// Both type icons are reset first, so a creature with one type never keeps a second icon from
    /// the previous pin. A type shows only if it is not null, empty or a single space. The
    /// lowercased type forms the sprite name, so a type "Fire" selects "cabin-modal-typeicon-fire".
    /// The type string as given is used as the localization key for the label.
    /// </summary>
    private void SetType(Daldedor daldedor)
    {
        var localizationManager = LocalizationManager.Instance;

        this._type1Sprite.alpha = 0f;
        this._type2Sprite.alpha = 0f;

        if (daldedor.Type1 != string.Empty && daldedor.Type1 != null && daldedor.Type1 != " ")
        {
            this._type1Sprite.alpha = 1f;
            this._type1Sprite.spriteName = "cabin-modal-typeicon-" + daldedor.Type1.ToLower();
            this._type1Label.text = localizationManager.GetStringForKey(daldedor.Type1);
        }

        if (daldedor.Type2 != string.Empty && daldedor.Type2 != null && daldedor.Type2 != " ")
        {
            this._type2Sprite.alpha = 1f;
            this._type2Sprite.spriteName = "cabin-modal-typeicon-" + daldedor.Type2.ToLower();
            this._type2Label.text = localizationManager.GetStringForKey(daldedor.Type2);
        }
    }

    private void HideType()
    {
    }

    /// <summary>
    /// Uses the same blank test as SetType, so a locked creature shows as many type slots as it
    /// really has. Each slot shows a black icon and "?" instead of revealing the type.
    /// </summary>
    private void SetLockedType(Daldedor daldedor)
    {
        this._type1Sprite.alpha = 0f;
        this._type2Sprite.alpha = 0f;

        if (daldedor.Type1 != string.Empty && daldedor.Type1 != null && daldedor.Type1 != " ")
        {
            this._type1Sprite.alpha = 1f;
            this._type1Sprite.spriteName = "cabin-modal-typeicon-black";
            this._type1Label.text = "?";
        }

        if (daldedor.Type2 != string.Empty && daldedor.Type2 != null && daldedor.Type2 != " ")
        {
            this._type2Sprite.alpha = 1f;
            this._type2Sprite.spriteName = "cabin-modal-typeicon-black";
            this._type2Label.text = "?";
        }
    }

    #region UIButton Callback

    /// <summary>
    /// Called by the close button. After the decline sound, Hide deactivates the popup and moves
    /// the window down again, ready for the next AnimIn.
    /// </summary>
    public void OnCloseClick()
    {
        AudioManager.Instance.PlaySFX("global_modal_decline");
        this.Hide();
    }

    #endregion
}
