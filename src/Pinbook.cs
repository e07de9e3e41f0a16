/*
 * Runs a two-tab book screen. One tab pages through fixed RewardsPage objects, and the other pages
 * the sorted pin list through a fixed row of DaldedorPin slots. Awake hides the screen, sets the
 * starting tab state, logs unassigned references, fills the award widgets and the first page of
 * each tab, then shows the screen with an intro tween. Tabs are switched by alpha rather than by
 * activation, so the swipe handler reads alpha to decide which tab to page. A pin click opens the
 * modal, which blocks swipe paging while it is active, and closing raises OnPinbookClose and
 * destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Pinbook : MonoBehaviour
{
	[SerializeField] private UIWidget	_bookWidget = null;
	[SerializeField] private UIWidget	_percentageWidget = null;
	[SerializeField] private UIWidget	_rewardsWidget = null;
	[SerializeField] private UIWidget	_daldedorWidget = null;

	[SerializeField] private ModalWidget	_modalWidget = null;
	
	/// <summary>
	/// Each award widget is paired with the award id it displays; InitAwards compares ids parsed
	/// from the award list against these values.
	/// </summary>
	[SerializeField] private AwardWidget	_guessDaldedorAwardWidget = null;
	[SerializeField] private int			_guessDaldedorId = 0;

	[SerializeField] private AwardWidget	_evolutionAwardWidget = null;
	[SerializeField] private int			_evolutionId = 0;

	[SerializeField] private AwardWidget	_energyTypesAwardWidget = null;
	[SerializeField] private int			_energyTypesId = 0;

	[SerializeField] private AwardWidget	_pokeballAwardWidgetGrass = null;
	[SerializeField] private int			_pokeballGrassId = 0;
	[SerializeField] private AwardWidget	_pokeballAwardWidgetRock = null;
	[SerializeField] private int			_pokeballRockId = 0;
	[SerializeField] private AwardWidget	_pokeballAwardWidgetWater = null;
	[SerializeField] private int			_pokeballWaterId = 0;
	
	[SerializeField] private AwardWidget	_identifyAwardWidgetGrass = null;
	[SerializeField] private int			_identifyGrassId = 0;
	[SerializeField] private AwardWidget	_identifyAwardWidgetRock = null;
	[SerializeField] private int			_identifyRockId = 0;
	[SerializeField] private AwardWidget	_identifyAwardWidgetWater = null;
	[SerializeField] private int			_identifyWaterId = 0;

	[SerializeField] private AwardWidget	_memoryAwardWidgetLevel1 = null;
	[SerializeField] private int			_memoryLevel1Id = 0;
	[SerializeField] private AwardWidget	_memoryAwardWidgetLevel2 = null;
	[SerializeField] private int			_memoryLevel2Id = 0;
	[SerializeField] private AwardWidget	_memoryAwardWidgetLevel3 = null;
	[SerializeField] private int			_memoryLevel3Id = 0;
	[SerializeField] private AwardWidget	_labyrinthAwardWidgetLevel1 = null;
	[SerializeField] private int			_labyrinthLevel1Id = 0;
	[SerializeField] private AwardWidget	_labyrinthAwardWidgetLevel2 = null;
	[SerializeField] private int			_labyrinthLevel2Id = 0;
	[SerializeField] private AwardWidget	_labyrinthAwardWidgetLevel3 = null;
	[SerializeField] private int			_labyrinthLevel3Id = 0;

	/// <summary>
	/// Its count sets the number of rewards pages, and the list order is the page order.
	/// </summary>
	[SerializeField] private List<RewardsPage>	_awardPageList = null;
	/// <summary>
	/// The same slot row is reused on every pins page, and its count sets how many pins show per
	/// page.
	/// </summary>
	[SerializeField] private List<DaldedorPin>	_daldedorPinList = null;

	[SerializeField] private UIWidget			_percentageCompleteWidget = null;
	[SerializeField] private UILabel			_percentageCompleteLabel = null;
	[SerializeField] private UIProgressBar		_percentageCompleteProgressBar = null;

	[SerializeField] private UISprite			_daldedorTabOnSprite = null;
	[SerializeField] private UILabel			_daldedorTabLabel = null;

	[SerializeField] private UISprite			_rewardsTabOnSprite = null;
	[SerializeField] private UILabel			_rewardsTabLabel = null;

	[SerializeField] private UILabel			_rewardsPageLabel = null;
	[SerializeField] private UILabel			_daldedorPageLabel = null;

	[SerializeField] private UISprite			_daldedorPrevPageSprite = null;
	[SerializeField] private UISprite			_daldedorNextPageSprite = null;
	[SerializeField] private UISprite			_rewardsPrevPageSprite = null;
	[SerializeField] private UISprite			_rewardsNextPageSprite = null;

	private PinAwardStateManager _awardStateManager;
	
	/// <summary>
	/// Holds the sorted pins from the award state manager, possibly without the special intro pin;
	/// SetDaldedorPage slices this list into pages.
	/// </summary>
	private List<Pin> _daldedorAwardPinList;

	private int _daldedorPerPageInt;
	/// <summary>
	/// Both page indices are zero-based, and the page labels show them plus one.
	/// </summary>
	private int _curDaldedorPageInt;
	private int _curRewardsPageInt;

	private int _totalDaldedorPagesInt;
	private int _totalRewardsPagesInt;

	/// <summary>
	/// Captured in InitContent; AnimIn starts the book 700 units below this position and tweens it
	/// back.
	/// </summary>
	private Vector3 _bookStartPos;

	public delegate void OnCloseHandler();

	/// <summary>
	/// Raised by OnCloseBtnClick just before the object is destroyed.
	/// </summary>
	public event OnCloseHandler OnPinbookClose;

	void Awake()
	{
		// Hide deactivates the object and sets the starting state: pins tab visible, rewards tab
		// hidden, modal off.
		Hide();

		if(_bookWidget == null)
		{
			Debug.LogError("_bookWidget must be defined", this);
		}

		if(_percentageWidget == null)
		{
			Debug.LogError("_percentageWidget must be defined", this);
		}

		if(_rewardsWidget == null)
		{
			Debug.LogError("_rewardsWidget must be defined", this);
		}

		if(_daldedorWidget == null)
		{
			Debug.LogError("_daldedorWidget must be defined", this);
		}

		if(_modalWidget == null)
		{
			Debug.LogError("_modalWidget must be defined", this);
		}

		if(_percentageCompleteLabel == null)
		{
			Debug.LogError("_percentageCompleteLabel must be defined", this);
		}

		if(_percentageCompleteProgressBar == null)
		{
			Debug.LogError("_percentageCompleteProgressBar must be defined", this);
		}

		if(_daldedorTabOnSprite == null)
		{
			Debug.LogError("_daldedorTabOnSprite must be defined", this);
		}

		if(_rewardsTabOnSprite == null)
		{
			Debug.LogError("_rewardsTabOnSprite must be defined", this);
		}

		if(_daldedorTabLabel == null)
		{
			Debug.LogError("_daldedorTabLabel must be defined", this);
		}

		if(_rewardsTabLabel == null)
		{
			Debug.LogError("_rewardsTabLabel must be defined", this);
		}

		if(_rewardsPageLabel == null)
		{
			Debug.LogError("_rewardsPageLabel must be defined", this);
		}

		if(_daldedorPageLabel == null)
		{
			Debug.LogError("_daldedorPageLabel must be defined", this);
		}

		if(_awardPageList == null)
		{
			Debug.LogError("_awardPageList must be defined", this);
		}
		
		// The checks above only log, so InitContent still runs if a reference is missing.
		InitContent();
		// Show reactivates the object that Hide deactivated and starts the intro animation.
		Show();
	}
	
	void Start()
	{
        // Swipe paging is attached here and removed in OnDisable and OnDestroy; removing a handler
        // that is not attached has no effect.
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
	}

	void OnDisable()
	{
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
	}
	
	void OnDestroy()
	{
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;

		if(_daldedorAwardPinList != null)
		{
			_daldedorAwardPinList.Clear();
			_daldedorPinList = null;
		}
		
		iTween.Stop(gameObject, true);
		_awardStateManager = null;

		// Lets textures that the destroyed slots loaded through Resources be released once nothing
		// references them.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	private void AnimIn()
	{
		Singleton<AudioManager>.Instance.PlaySFX("cabin_pinbook_openPokedex");

		_percentageWidget.alpha = 0;
		// The book starts 700 units below its resting spot. While the percentage panel fades in
		// over 0.4 s, the book waits 0.4 s and then rises back in 0.5 s.
		_bookWidget.transform.localPosition = new Vector3(_bookStartPos.x, _bookStartPos.y-700, _bookStartPos.z);
		TweenAlpha.Begin(_percentageWidget.gameObject, 0.4f, 1f);

		iTween.Stop(_bookWidget.gameObject);
		iTween.MoveTo(_bookWidget.gameObject, 
			iTween.Hash("position", new Vector3(_bookStartPos.x, _bookStartPos.y, _bookStartPos.z),
				"time", 0.5f,
				"easetype", "easeOutQuint",
				"delay", 0.4f,
				"isLocal", true
				)
			);
	}

	private void InitContent()
	{
		LocalizationManager pLocalizationManager = Singleton<LocalizationManager>.Instance;

		_awardStateManager = Singleton<PinAwardStateManager>.Instance;

		// This is captured before any tween moves the book, so AnimIn gets the resting position.
		_bookStartPos = _bookWidget.transform.localPosition;

		_rewardsTabLabel.text = pLocalizationManager.GetStringForKey("dictionaryRewards").ToUpper();
		_daldedorTabLabel.text = pLocalizationManager.GetStringForKey("dictionaryPinsTab").ToUpper();
		
		_totalRewardsPagesInt = _awardPageList.Count;
		
		InitAwards();
		InitDaldedorPins();

		// The pages can be set only after InitDaldedorPins, because SetDaldedorPage reads the
		// list, page size and page count computed there.
		SetRewardsPage();
		SetDaldedorPage();
		SetPercentageComplete(_awardStateManager.PercentComplete);
	}

	private void InitAwards()
	{
		List<Award> awardList = _awardStateManager.GetAllAwards();
		
		int awardIdInt;
		
		foreach (Award curAward in awardList)
		{
			// Award ids are strings parsed to int; a non-numeric id makes int.Parse throw, and the
			// remaining awards are then not assigned.
			awardIdInt = int.Parse(curAward.Id);
			
			// The first match wins. If two id fields hold the same value, only the earlier widget
			// in this chain gets the award, and awards that match no field are ignored.
			if(awardIdInt == _guessDaldedorId)
			{
				_guessDaldedorAwardWidget.SetAward(curAward);
			}
			else if(awardIdInt == _evolutionId)
			{
				_evolutionAwardWidget.SetAward(curAward);
			}
			else if(awardIdInt == _energyTypesId)
			{
				_energyTypesAwardWidget.SetAward(curAward);
			}
			else if(awardIdInt == _pokeballGrassId)
			{
				_pokeballAwardWidgetGrass.SetAward(curAward);
			}
			else if(awardIdInt == _pokeballRockId)
			{
				_pokeballAwardWidgetRock.SetAward(curAward);
			}
			else if(awardIdInt == _pokeballWaterId)
			{
				_pokeballAwardWidgetWater.SetAward(curAward);
			}
			else if(awardIdInt == _identifyGrassId)
			{
				_identifyAwardWidgetGrass.SetAward(curAward);
			}
			else if(awardIdInt == _identifyRockId)
			{
				_identifyAwardWidgetRock.SetAward(curAward);
			}
			else if(awardIdInt == _identifyWaterId)
			{
				_identifyAwardWidgetWater.SetAward(curAward);
			}
			else if(awardIdInt == _memoryLevel1Id)
			{
				_memoryAwardWidgetLevel1.SetAward(curAward);
			}
			else if(awardIdInt == _memoryLevel2Id)
			{
				_memoryAwardWidgetLevel2.SetAward(curAward);
			}
			else if(awardIdInt == _memoryLevel3Id)
			{
				_memoryAwardWidgetLevel3.SetAward(curAward);
			}
			else if(awardIdInt == _labyrinthLevel1Id)
			{
				_labyrinthAwardWidgetLevel1.SetAward(curAward);
			}
			else if(awardIdInt == _labyrinthLevel2Id)
			{
				_labyrinthAwardWidgetLevel2.SetAward(curAward);
			}
			else if(awardIdInt == _labyrinthLevel3Id)
			{
				_labyrinthAwardWidgetLevel3.SetAward(curAward);
			}
		}
	}

	private void Hide()
	{
		// The object stays inactive while Awake checks and fills it, and Show turns it back on.
		gameObject.SetActive(false);

		ShowDaldedorWidget();
		HideRewardsWidget();
		
		HideModalWidget();
	}
	
	public void Show()
	{
		gameObject.SetActive(true);

		AnimIn();
		
		string screenName = SceneManager.GetActiveScene().name + ":Pinbook";
		Singleton<AnalyticsHelper>.Instance.LogScreen(screenName);
	}

	private void HideRewardsWidget()
	{
		_rewardsTabOnSprite.alpha = 0;
		_rewardsWidget.alpha = 0;
	}

	private void HideDaldedorWidget()
	{
		_daldedorTabOnSprite.alpha = 0;
		_daldedorWidget.alpha = 0;
	}

	private void HideModalWidget()
	{
		_modalWidget.gameObject.SetActive(false);
	}

	private void InitDaldedorPins()
	{
		// The special pin is dropped unless the saved SpecialPinAchieved flag is nonzero. The loop
		// stops after the first match, so it never keeps iterating a list it has just changed.
		_daldedorAwardPinList = _awardStateManager.GetAllPinsSorted();

		for(int i = 0; i < _daldedorAwardPinList.Count; i++)
		{
			Pin curPin = _daldedorAwardPinList[i];
			if(curPin.Id == "introplayedpin" && Singleton<StateManager>.Instance.GetInt("SpecialPinAchieved") == 0)
			{
				_daldedorAwardPinList.Remove(curPin);
				break;
			}
		}

		// The page size equals the slot count. For example, 25 pins and 12 slots give
		// Math.Ceiling(25 / 12.0) = 3 pages, and the last page holds one pin.
		_daldedorPerPageInt = _daldedorPinList.Count;
		
		double pageCountDouble = Math.Ceiling((_daldedorAwardPinList.Count)/(double)_daldedorPerPageInt);
		_totalDaldedorPagesInt = Convert.ToInt32(pageCountDouble);
	}

	private void SetPercentageComplete(float percentComplete)
	{
		// The fraction is scaled to a percent and rounded, so 0.456 gives 46 and shows as "46%"
		// plus the localized word when one exists. Math.Round rounds halves to even, so 12.5 shows
		// as 12.
		double roundedPercentDouble = Math.Round(percentComplete*100f);
		string completeString = roundedPercentDouble.ToString() + "%";

		if(Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryComplete") != null)
		{
			completeString = completeString + " " + Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryComplete");
		}

		// The bar takes the raw 0–1 fraction, not the rounded percent.
		_percentageCompleteProgressBar.value = percentComplete;
		_percentageCompleteLabel.text = completeString;
	}

	private void SetDaldedorPage()
	{
		// Takes one page from the pin list. For example, page index 2 with 12 slots gives indices
		// 24 to 36, and the end is cut to 25 when only 25 pins exist.
		int startIndex = _curDaldedorPageInt*_daldedorPerPageInt;
		int endIndex = startIndex+_daldedorPerPageInt;
		int numPins = _daldedorAwardPinList.Count;
		
		Pin curPin;
		DaldedorPin curDaldedorPin;
		
		int curDaldedorPinIndex = 0;
		
		if(endIndex > numPins)
		{
			endIndex = numPins;
		}
		
		// Every slot is reset and deactivated first, so the slots past the last pin on a short
		// page stay hidden.
		for(int i = 0; i < _daldedorPerPageInt; i++)
		{
			curDaldedorPin = _daldedorPinList[i];
			curDaldedorPin.ResetDaldedorValues();
		}
		
		for(int i = startIndex; i < endIndex; i++)
		{
			curPin = _daldedorAwardPinList[i];
			
			curDaldedorPin = _daldedorPinList[curDaldedorPinIndex];
			curDaldedorPin.SetDaldedorValues(curPin);

			// Energy pin textures are sized to 130 by 130 here; no other branch sets the slot
			// size.
			if(curPin is EnergyPin)
			{
				curDaldedorPin.gameObject.GetComponent<UITexture>().height = 130;
				curDaldedorPin.gameObject.GetComponent<UITexture>().width = 130;
			}

			// Each slot's pop-in is delayed 0.1 s more than the one before it, on top of the
			// slot's own 0.1 s delay, so the fourth slot (index 3) starts at 0.4 s.
			curDaldedorPin.AnimIn(curDaldedorPinIndex*0.1f);
			
			curDaldedorPinIndex++;
		}

		string pageString = string.Empty;
		// The localized prefix is optional; without it, page index 0 of 3 reads "1/3".
		if(Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryPage") != null)
		{
			pageString = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryPage") + " ";
		}

		_daldedorPageLabel.text = pageString + (_curDaldedorPageInt+1).ToString() + "/" + _totalDaldedorPagesInt.ToString();

		// The first-page case is checked first, so a book with one page shows only the next arrow,
		// and OnDaldedorNextPageBtnClick then does nothing.
		if(_curDaldedorPageInt == 0)
		{
			_daldedorPrevPageSprite.gameObject.SetActive(false);
			_daldedorNextPageSprite.gameObject.SetActive(true);
		}
		else if(_curDaldedorPageInt >= (_totalDaldedorPagesInt-1))
		{
			_daldedorPrevPageSprite.gameObject.SetActive(true);
			_daldedorNextPageSprite.gameObject.SetActive(false);
		}
		else
		{
			_daldedorPrevPageSprite.gameObject.SetActive(true);
			_daldedorNextPageSprite.gameObject.SetActive(true);
		}
	}

	private void SetRewardsPage()
	{
		RewardsPage curRewardsPage;
		
		// Every page is deactivated and told to animate out before the current one is activated
		// and shown.
		for(int i = 0; i < _totalRewardsPagesInt; i++)
		{
			curRewardsPage = _awardPageList[i];
			curRewardsPage.gameObject.SetActive(false);
			curRewardsPage.Hide();
		}

		// The index starts at zero and the next/prev handlers keep it in range, so it points at an
		// existing page whenever the list is not empty.
		curRewardsPage = _awardPageList[_curRewardsPageInt];
		curRewardsPage.gameObject.SetActive(true);
		curRewardsPage.Show();

		string pageString = string.Empty;
		if(Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryPage") != null)
		{
			pageString = Singleton<LocalizationManager>.Instance.GetStringForKey("dictionaryPage") + " ";
		}

		_rewardsPageLabel.text = pageString + (_curRewardsPageInt+1).ToString() + "/" + _totalRewardsPagesInt.ToString();

		// The arrows follow the same rules as on the pins tab.
		if(_curRewardsPageInt == 0)
		{
			_rewardsPrevPageSprite.gameObject.SetActive(false);
			_rewardsNextPageSprite.gameObject.SetActive(true);
		}
		else if(_curRewardsPageInt >= (_totalRewardsPagesInt-1))
		{
			_rewardsPrevPageSprite.gameObject.SetActive(true);
			_rewardsNextPageSprite.gameObject.SetActive(false);
		}
		else
		{
			_rewardsPrevPageSprite.gameObject.SetActive(true);
			_rewardsNextPageSprite.gameObject.SetActive(true);
		}
	}

	private void SetActivePassiveLabel(UILabel activeLabel, UILabel passiveLabel)
	{
		// The passive label turns 50% grey with no effect, and the active label turns white with
		// an outline; a null label is skipped.
		if(passiveLabel != null)
		{
			passiveLabel.color = new Vector4(0.5f, 0.5f, 0.5f, 1);
			passiveLabel.effectStyle = UILabel.Effect.None;
		}
		
		if(activeLabel != null)
		{
			activeLabel.color = new Vector4(1f, 1f, 1f, 1);
			activeLabel.effectStyle = UILabel.Effect.Outline;
		}
	}

	private void ShowRewardsWidget()
	{
		SetActivePassiveLabel(_rewardsTabLabel, _daldedorTabLabel);

		_rewardsTabOnSprite.alpha = 1;
		_rewardsWidget.alpha = 1;
	}

	private void ShowDaldedorWidget()
	{
		SetActivePassiveLabel(_daldedorTabLabel, _rewardsTabLabel);

		_daldedorTabOnSprite.alpha = 1;
		_daldedorWidget.alpha = 1;
	}

	private void ShowModalWidget(DaldedorPin curPin)
	{
		// An active modal also stops swipe paging, because On_SwipeEnd checks its activeSelf.
		_modalWidget.gameObject.SetActive(true);

		_modalWidget.SetPinValues(curPin.GetPin());
		_modalWidget.AnimIn();
	}
	
	public void SwipeTurnPage(string swipeDir)
	{
		// Only logs the direction; swipe page turning goes through On_SwipeEnd.
		if(swipeDir == "left")
		{
			Debug.Log("left");
		}
		else if(swipeDir == "right")
		{
			Debug.Log("right");
		}
	}

	public void OnRewardsBtnClick()
	{
		Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");

		HideDaldedorWidget();
		ShowRewardsWidget();

		// Setting up the page again on a tab switch makes its contents animate in again.
		SetRewardsPage();
	}

	public void OnDaldedorBtnClick()
	{
		Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
		
		HideRewardsWidget();
		ShowDaldedorWidget();

		SetDaldedorPage();
	}
	
	public void OnDaldedorNextPageBtnClick()
	{
		// The bounds check keeps the index between 0 and pages−1, and a click at the edge plays no
		// sound.
		if(_curDaldedorPageInt < _totalDaldedorPagesInt-1)
		{
			Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");

			_curDaldedorPageInt++;
			SetDaldedorPage();
		}
	}

	public void OnDaldedorPrevPageBtnClick()
	{
		if(_curDaldedorPageInt > 0)
		{
			Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");

			_curDaldedorPageInt--;
			SetDaldedorPage();
		}
	}

	public void OnRewardsNextPageBtnClick()
	{
		if(_curRewardsPageInt < _totalRewardsPagesInt-1)
		{
			Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");

			_curRewardsPageInt++;
			SetRewardsPage();
		}
	}

	public void OnRewardsPrevPageBtnClick()
	{
		if(_curRewardsPageInt > 0)
		{
			Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");

			_curRewardsPageInt--;
			SetRewardsPage();
		}
	}
	
	/// <summary>
	/// Resolves the pin from the button that fired the NGUI click, so this handler must be wired to
	/// DaldedorPin buttons.
	/// </summary>
	public void OnDaldedorModalClick()
	{
		Singleton<AudioManager>.Instance.PlaySFX("global_modal_confirm");

		DaldedorPin curDaldedorPin = UIButton.current.gameObject.GetComponent<DaldedorPin>();
		// If the button that fired has no DaldedorPin component, it is ignored and no modal opens.
		if(curDaldedorPin != null)
		{
			ShowModalWidget(curDaldedorPin);
		}
	}

	public void OnCloseBtnClick()
	{
		// Listeners run while the book still exists, before it is destroyed.
		if(OnPinbookClose != null)
		{
			OnPinbookClose();
		}

		iTween.Stop(gameObject, true);
		// Destroying the object triggers OnDestroy, which detaches the swipe handler and releases
		// assets.
		Destroy(gameObject);
	}

    public void On_SwipeEnd(Gesture gesture)
    {
		// Normalizing keeps only the direction. A swipe counts when the modal is closed and its
		// horizontal part outweighs the vertical one. A leftward swipe (negative x) goes to the
		// next page and a rightward one to the previous page, on whichever tab has alpha 1, with
		// rewards checked first.
		Vector2 normSwipeVector = gesture.swipeVector.normalized;

		if(!_modalWidget.gameObject.activeSelf && (Math.Abs(normSwipeVector.x) > Math.Abs(normSwipeVector.y)))
		{
			if(normSwipeVector.x < 0)
			{
				if(_rewardsWidget.alpha == 1)
				{
					OnRewardsNextPageBtnClick();
				}
				else if(_daldedorWidget.alpha == 1)
				{
					OnDaldedorNextPageBtnClick();
				}
			}
			else if(normSwipeVector.x > 0)
			{
				if(_rewardsWidget.alpha == 1)
				{
					OnRewardsPrevPageBtnClick();
				}
				else if(_daldedorWidget.alpha == 1)
				{
					OnDaldedorPrevPageBtnClick();
				}
			}
		}
    }
}
