/*
 * Drives a three-page tutorial for the memory match game, built from NGUI labels, iTween motion
 * and EasyTouch swipes. On start the camera glides in, the cards are dealt from a deck, and after
 * five seconds the first page appears and swipes start turning pages. Every page change, whether
 * from a nav button, a background click or a swipe, goes through SetPage and ShowPage. ShowPage
 * then replays that page's card demo on the same two field cards, indices 5 and 12. Those two
 * cards are kept in _cardList, so every page's animation works on the same shared pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;


public class MemoryMatchTutorial : MonoBehaviour{

	public UILabel UICurrentTimeLabel;
	public UILabel UIBestTimeLabel;
	
	public UILabel UILiveCurrentTimeLabel;
	public UILabel UILiveBestTimeLabel;
	
	public UILabel EnergyTypeText;
	public UILabel EnergyTypeNextText;
	public UILabel NameText;
	public UILabel NameNextText;
	
	public GameObject CameraHolder;

	public Field CardField;
	public GameObject DeckPosition; 
	
	public MemoryMatchGameplayAnim UIMemoryGameplay;
	
	public UISprite _correctSprite;
	
	public UIProgressBar GameProgressBar;
	
	public SpriteRenderer TCGLogo;

	[ SerializeField ]
	private UIWidget _backgroundCoverContainer;
	
	[ SerializeField ] 
	private List<UIWidget> _pageWidgets;
	
	[ SerializeField ] 
	private List< UISprite > _navBtnSprites;

	[ SerializeField ]
	private UIWidget _navContainer;
	
	[ SerializeField ]
	private UILabel _page1Label;
	
	[ SerializeField ]
	private UILabel _page2Label;
	
	[ SerializeField ]
	private UILabel _page3Label;
	
	/// <summary>
	/// One-based page index, so it is used as _currentPageInt - 1 to index _pageWidgets and
	/// _navBtnSprites.
	/// </summary>
	private int _currentPageInt = 1;
	private int _totalPageInt = 3;
	
	private Vector3 _startingTimerPos;
	
	private Vector3 _leftCoverPos;
	private Vector3 _rightCoverPos;
	private Vector3 _bottomCoverPos;
	
	private Vector3 _daldedorEndPos;
	
	/// <summary>
	/// Y positions for the two-label slide used by AnimateNewTextIn: the incoming label starts at
	/// Start, rests at Middle, and the outgoing label leaves to End.
	/// </summary>
	private float energyTextStartYPos;
	private float energyTextMiddleYPos;
	private float energyTextEndYPos;
	
	private float nameTextStartYPos;
	private float nameTextMiddleYPos;
	private float nameTextEndYPos;
	
	/// <summary>
	/// The matching pair, filled once in InitContent and reordered by AnimateCardsForward.
	/// </summary>
	private List< CardController > _cardList = new List<CardController>();


	private void Awake(){
		Hide();
		
		HideChecks();
		
		// The gap between the "next" label and the shown label is reused past the shown label. For
		// example, a shown y of 0 and a next y of -30 give start -30, middle 0 and end 30, so both
		// labels move the same distance.
		float energyTextPosPageDifference = ( EnergyTypeNextText.transform.localPosition.y - EnergyTypeText.transform.localPosition.y );
		float nameTextPosPageDifference = ( NameNextText.transform.localPosition.y - NameText.transform.localPosition.y );
		
		energyTextStartYPos = EnergyTypeNextText.transform.localPosition.y;
		energyTextMiddleYPos = EnergyTypeText.transform.localPosition.y;
		energyTextEndYPos = energyTextMiddleYPos - energyTextPosPageDifference;

		nameTextStartYPos = NameNextText.transform.localPosition.y;
		nameTextMiddleYPos = NameText.transform.localPosition.y;
		nameTextEndYPos = nameTextMiddleYPos - nameTextPosPageDifference;

		TCGLogo.sprite = LocalizationManager.Instance.GetSpriteForKey("tcgLogo");
	}
	
	private void Start(){	
		// The camera move ends at 4.5s (0.5s delay plus 4s), before Show runs at 5s, while dealing
		// starts at 0.4s during the move.
		AnimCamera();
		InitContent();
		Invoke("Show", 5f);
		Invoke("DealCards", 0.4f);
	}
	
	void OnDisable(){
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
	}
	
	private void AnimCamera(){
		iTween.MoveTo( CameraHolder, iTween.Hash("position", new Vector3(0f, 0f, -9.2f), "time", 4f, "delay", 0.5f,"easetype", iTween.EaseType.easeInOutCubic) );
	}
	
	private void AnimBackgroundIn(){
		TweenAlpha.Begin( _backgroundCoverContainer.gameObject, 0.2f, 1f );
	}
	
	private void Hide(){
		_backgroundCoverContainer.alpha = 0f;
		
		HidePageContainers();
		
		_navContainer.alpha = 0f;
	}

	private void HidePageContainers(){
		UIWidget pageWidget;
		
		for( int i = 0; i < _pageWidgets.Count; i++ ){
			pageWidget = _pageWidgets[i];
			pageWidget.alpha = 0f;
		}
	}

	private void InitContent(){

		
		Texture pikachuCard = LocalizationManager.Instance.GetTextureForKey( "pikachuCard" );
		LocalizationManager localizationManager = LocalizationManager.Instance;
		
		GameProgressBar.value = 0.2f;
		
		// Zero-duration tweens hide all four labels at once, so nothing shows before
		// AnimateNewTextIn fades them in.
		TweenAlpha.Begin( EnergyTypeText.gameObject, 0f, 0f );
		TweenAlpha.Begin( EnergyTypeNextText.gameObject, 0f, 0f );
		TweenAlpha.Begin( NameText.gameObject, 0f, 0f );
		TweenAlpha.Begin( NameNextText.gameObject, 0f, 0f );

		for(int i = 0; i < CardField.FieldItems.Count; i++){
			// All cards are stacked on the deck, each a further 0.01 back along z, so later
			// indices sit at distinct depths instead of sharing one.
			CardField.FieldItems[i].transform.position = new Vector3(DeckPosition.transform.position.x, DeckPosition.transform.position.y, DeckPosition.transform.position.z + (i * -0.01f) );
			CardField.FieldItems[i].GetComponent<CardController>().ShowCard();
		}

		// Indices 5 and 12 get the same face and form the matching pair, so FieldItems needs at
		// least 13 entries.
		CardField.FieldItems[5].GetComponent<CardController>().SetCardFace( pikachuCard as Texture2D );
		CardField.FieldItems[12].GetComponent<CardController>().SetCardFace( pikachuCard as Texture2D );

		_cardList.Add (CardField.FieldItems[5].GetComponent<CardController>());
		_cardList.Add (CardField.FieldItems[12].GetComponent<CardController>());
		
		UICurrentTimeLabel.text = localizationManager.GetStringForKey("dictionaryCurrentTime");
		UIBestTimeLabel.text = localizationManager.GetStringForKey("dictionaryBestTime");
		UILiveCurrentTimeLabel.text = "0:57";
		UILiveBestTimeLabel.text = "0:38";
		
		_page1Label.text = localizationManager.GetStringForKey( "memoryMatchTutorial1" ).ToUpper();
		_page2Label.text = localizationManager.GetStringForKey( "memoryMatchTutorial2" ).ToUpper();
		_page3Label.text = localizationManager.GetStringForKey( "memoryMatchTutorial3" ).ToUpper();
	}
	
	private void Show(){
		AnimBackgroundIn();
		// Swipes only turn pages from here on; the handler is removed again in OnDisable and
		// OnDestroy.
		EasyTouch.On_SwipeEnd += On_SwipeEnd;
		
		_navContainer.alpha = 1f;
		
		CardField.FieldItems[5].GetComponent<CardController>().HandleCardSelect();

		ShowPage();
	}
	
	private void ShowPage(){
		LocalizationManager localizationManager = LocalizationManager.Instance;
		
		// Current page fades in and the rest fade out over the same 0.3s, giving a crossfade.
		UIWidget currentPage = _pageWidgets[_currentPageInt-1];
		
		foreach(UIWidget widget in _pageWidgets){
			if( widget == currentPage){
				TweenAlpha.Begin( widget.gameObject, 0.3f, 1f );
			}else{
				TweenAlpha.Begin( widget.gameObject, 0.3f, 0f );
			}
		}
		
		switch(_currentPageInt){
			// Page 1 resets the demo: card 5 returns face up, card 12 returns face down and the
			// check mark shrinks away.
			case 1:
				CardField.FieldItems[5].GetComponent<CardController>().ReturnToInitialPosition();
				if( !CardField.FieldItems[5].GetComponent<CardController>().CardFlipped ){
					// A local Y rotation of 180 shows the card's face when CardFlipped is still
					// false.
					iTween.RotateTo( CardField.FieldItems[5], iTween.Hash("rotation", new Vector3(0f, 180f, 0f), "time", 0.2f, "easeType", iTween.EaseType.easeInOutQuad, "isLocal", true));
				}

				CardField.FieldItems[12].GetComponent<CardController>().FlipBackOver(0);
				CardField.FieldItems[12].GetComponent<CardController>().ReturnToInitialPosition();
				AnimMarkOut(_correctSprite);
				
				UIMemoryGameplay.HidePokeball(0);
				StartCoroutine(AnimateNewTextIn(EnergyTypeText, EnergyTypeNextText, localizationManager.GetStringForKey("Electric"), 0.3f, "energy"));
				StartCoroutine(AnimateNewTextIn(NameText, NameNextText, localizationManager.GetStringForKey("Pikachu"), 0.3f, "name"));
				break;
			case 2:
				// Page 2 shows card 12 either by rotating it directly when its local x is below -4
				// or by selecting it, then brings the pair forward.
				if( !CardField.FieldItems[5].GetComponent<CardController>().CardFlipped ){
					iTween.RotateTo( CardField.FieldItems[5], iTween.Hash("rotation", new Vector3(0f, 180f, 0f), "time", 0.2f, "easeType", iTween.EaseType.easeInOutQuad, "isLocal", true));
				}
				if( CardField.FieldItems[12].transform.localPosition.x < -4 ){
					iTween.RotateTo( CardField.FieldItems[12], iTween.Hash("rotation", new Vector3(0f, 180f, 0f), "time", 0.2f, "easeType", iTween.EaseType.easeInOutQuad, "isLocal", true));
				
					StartCoroutine(AnimateCardsForward(0f));
				}else{
					CardField.FieldItems[12].GetComponent<CardController>().HandleCardSelect();
					StartCoroutine(AnimateCardsForward(0f));
				}
				
				UIMemoryGameplay.HidePokeball(0);
				StartCoroutine(AnimateNewTextIn(EnergyTypeText, EnergyTypeNextText, localizationManager.GetStringForKey("Electric"), 0.3f, "energy"));
				StartCoroutine(AnimateNewTextIn(NameText, NameNextText, localizationManager.GetStringForKey("Pikachu"), 0.3f, "name"));
				break;
			case 3:
				// Page 3 sends the pair back to the deck and hides the check mark.
				MatchMade();
				AnimMarkOut(_correctSprite);
				break;
		}
				
		SetNav();
	}
	
	/// <summary>
	/// Deals from the last card to the first, each starting 0.2s after the one before. Each card
	/// travels to its InitialPosition in 0.5s and pops to 1.8x scale over 0.3s. It then settles
	/// back over 0.2s and turns one degree about z. With N cards the last one starts at 0.2*(N-1)s.
	/// </summary>
	private void DealCards(){
		float delayValue = 0f;
		float popScale = 1.8f;
		
		Vector3 animScaleVector;
		// Card 0's scale is the settle target for every card, so all cards are expected to share
		// one scale.
		Vector3 finalScaleVector = CardField.FieldItems[0].transform.localScale;
		
		UIMemoryGameplay.ShowMatch2Game();
		
		for (int i = CardField.FieldItems.Count-1; i >=0 ; i--){
			animScaleVector = new Vector3(CardField.FieldItems[i].transform.localScale.x * popScale, 
					CardField.FieldItems[i].transform.localScale.y * popScale, 
					CardField.FieldItems[i].transform.localScale.z);
			
			// iTween sends the onstart and oncomplete callbacks to this object by method name,
			// passing the card, which runs TurnCardParticlesOn and TurnCardParticlesOff.
			iTween.MoveTo( CardField.FieldItems[i], iTween.Hash("position", CardField.FieldItems[i].GetComponent<CardController>().InitialPosition, "time", 0.5f, "delay", delayValue, "isLocal", true, "easetype", iTween.EaseType.linear, "onstart", "TurnCardParticlesOn", "onstarttarget", gameObject, "onstartparams", CardField.FieldItems[i].GetComponent<CardController>(), "oncomplete", "TurnCardParticlesOff", "oncompletetarget", gameObject, "oncompleteparams", CardField.FieldItems[i].GetComponent<CardController>()) );
			
			
			iTween.ScaleTo(CardField.FieldItems[i], iTween.Hash("scale", animScaleVector, "time", 0.3f, "delay", delayValue, "isLocal", true, "easetype", iTween.EaseType.easeOutQuad));
			
			iTween.ScaleTo(CardField.FieldItems[i], iTween.Hash("scale", finalScaleVector, "time", 0.2f, "delay", delayValue + 0.3f, "isLocal", true, "easetype", iTween.EaseType.easeInQuad));
			
			iTween.RotateBy(CardField.FieldItems[i], iTween.Hash("amount", new Vector3(0f,0f,1f), "time", .8f, "delay", delayValue, "isLocal", true, "easetype", iTween.EaseType.easeOutQuad));
			delayValue += 0.2f;
		}
	}
	
	IEnumerator AnimateCardsForward(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		float spacing = 1f;
	   	
		// Sorting by descending local x keeps left-right order: the card further right gets index
		// 0 and the +spacing slot, so the two cards don't cross.
		_cardList = _cardList.OrderByDescending (o => o.gameObject.transform.localPosition.x).ToList ();

		if(_cardList.Count > 0){
			for (int i = 0; i < _cardList.Count; i++){

				float newCenterPos = (i % 2 == 0) ? spacing : (-spacing);
				// Targets sit in front of the camera. With the camera at (0,0,-9.2) facing +z,
				// they land at (1,0,-7.5) and (-1,0,-7.5).
				Vector3 swappedCardPos = CameraHolder.transform.position + (CameraHolder.transform.forward + new Vector3(newCenterPos, 0f, 1.7f));
				
				// Only the non-last cards carry the CheckForMatches callback, so for a pair it is
				// sent once.
				if( i < _cardList.Count-1){
					iTween.MoveTo(_cardList[i].gameObject, iTween.Hash("position", swappedCardPos, "easeType", iTween.EaseType.easeInOutQuad, "time", 0.4f, "oncomplete", "CheckForMatches", "oncompletetarget", gameObject));
				}else{
					
					iTween.MoveTo(_cardList[i].gameObject, iTween.Hash("position", swappedCardPos, "easeType", iTween.EaseType.easeInOutQuad, "time", 0.4f));
				}
			}
		}
		
		// The check mark grows right away, in parallel with the 0.4s card moves rather than after
		// them.
		AnimMarkIn(_correctSprite);
	}
	
	
	void MatchMade(){
		UIMemoryGameplay.ShowPokeball(0);
		
		TweenAlpha.Begin( EnergyTypeText.gameObject, 0.1f, 0f );
		TweenAlpha.Begin( NameText.gameObject, 0.1f, 0f );
		
		for(int i = 0; i < _cardList.Count; i++){
			_cardList[i].FlipBackOver(0f);
			_cardList[i].CornerParticlesOn();

			// The pair is flipped face down with particles on as it heads to the deck.
			iTween.MoveTo( _cardList[i].gameObject, iTween.Hash( "position", DeckPosition.transform.localPosition, "easeType", iTween.EaseType.easeInOutQuad, "oncomplete", "CardToDeckComplete", "oncompletetarget", gameObject, "time", 0.3f) );
		}

	}
	
	/// <summary>
	/// Runs once per card that reaches the deck, and each run turns off particles on every card in
	/// the list.
	/// </summary>
	private void CardToDeckComplete(){
		for(int i = 0; i < _cardList.Count; i++){
			_cardList[i].CornerParticlesOff();

		}
	}
	
	private void TurnCardParticlesOn(CardController card){
		card.CornerParticlesOn();
	}
	
	private void TurnCardParticlesOff(CardController card){
		card.CornerParticlesOff();
	}
	
	void AnimMarkIn(UISprite checkMarkSprite){
		if( checkMarkSprite != null){
			checkMarkSprite.enabled = true;
			// Stopping running tweens first keeps a pending scale-out from fighting this scale-in.
			// The easeOutBack ease overshoots slightly before settling at 1.
			iTween.Stop(checkMarkSprite.gameObject);
			checkMarkSprite.transform.localScale = new Vector3(0f, 0f, 0f);
			iTween.ScaleTo(checkMarkSprite.gameObject, iTween.Hash("scale", new Vector3(1f,1f,1f),"time",0.4f, "delay", 0.1f, "easeType", iTween.EaseType.easeOutBack));
		}
	}
	
	void AnimMarkOut(UISprite checkMarkSprite){
		if( checkMarkSprite != null ){
			// The sprite stays enabled and only shrinks to zero, so a later AnimMarkIn can regrow
			// it.
			checkMarkSprite.enabled = true;
			iTween.Stop(checkMarkSprite.gameObject);
			iTween.ScaleTo(checkMarkSprite.gameObject, iTween.Hash("scale", new Vector3(0f,0f,0f),"time",0.1f, "easeType", iTween.EaseType.easeInOutQuad));
		}
	}
	
	void HideChecks(){
		if(_correctSprite != null){
			_correctSprite.enabled = false;
			// A zero-time scale hides the mark immediately at Awake; AnimMarkIn enables it again.
			iTween.ScaleTo(_correctSprite.gameObject, iTween.Hash("scale", new Vector3(0f,0f,0f),"time",0));
		}
	}
	
	/// <summary>
	/// Fades out and slides the old label toward End while the new label slides from its place to
	/// Middle. After 0.4s, longer than the slide, it swaps the two. The old label takes the new
	/// text at Middle and the new label goes back to Start, hidden, so the pair is ready for the
	/// next call. Any type other than "energy" uses the name positions.
	/// </summary>
	IEnumerator AnimateNewTextIn(UILabel oldText, UILabel newText, string newTextString, float time, string type){

		float startY;
		float middleY;
		float endY;
		
		if(type == "energy")
		{
			startY = energyTextStartYPos;
			middleY = energyTextMiddleYPos;
			endY = energyTextEndYPos;
		}
		else
		{
			startY = nameTextStartYPos;
			middleY = nameTextMiddleYPos;
			endY = nameTextEndYPos;
		}
		
		newText.text = newTextString.ToUpper();

		TweenAlpha.Begin( oldText.gameObject, time, 0f );
		TweenAlpha.Begin( newText.gameObject, time, 1f );
		
		iTween.MoveTo( oldText.gameObject, iTween.Hash("position", new Vector3(oldText.transform.localPosition.x, endY, oldText.transform.localPosition.z), "easeType", iTween.EaseType.easeInOutQuad, "islocal", true, "time", time) );
		iTween.MoveTo( newText.gameObject, iTween.Hash("position", new Vector3(newText.transform.localPosition.x, middleY, newText.transform.localPosition.z), "islocal", true, "easeType", iTween.EaseType.easeInOutQuad, "time", time) );
		
		yield return new WaitForSeconds( 0.4f );
		
		oldText.text = newTextString.ToUpper();
		TweenAlpha.Begin( oldText.gameObject, 0f, 1f );
		TweenAlpha.Begin( newText.gameObject, 0f, 0f );

		oldText.transform.localPosition = new Vector3(oldText.transform.localPosition.x, middleY, oldText.transform.localPosition.z);
		
		newText.transform.localPosition = new Vector3(newText.transform.localPosition.x, startY, newText.transform.localPosition.z);
	}
	
	private void SetNav(){
		foreach(UISprite _btnSprite in _navBtnSprites){
			// All buttons dim to 0.4 and then the current one is highlighted, so _navBtnSprites
			// needs at least _totalPageInt entries.
			_btnSprite.alpha = 0.4f;
		}
		
		_navBtnSprites[_currentPageInt -1].alpha = 1f;
	}
	
	private void SetPage( int pageNumInt ){
		// Asking for the page already shown does nothing, so repeated clicks don't restart its
		// animations.
		if(_currentPageInt != pageNumInt ){
			// Pages drop to alpha 0 at once, so ShowPage's fade starts from hidden.
			HidePageContainers();
			_currentPageInt = pageNumInt;
			ShowPage();
		}
	}
	
	public void OnPlayBtnClicked(){
		AudioManager.Instance.PlaySFX("activities_correct");
		SceneFade.FadeOut( new Color(0f, 0f, 0f), false, 0.5f );
		// The wait matches the 0.5s fade, so the scene continues only after the screen is black.
		StartCoroutine(DelaySceneFade());
	}

	IEnumerator DelaySceneFade(){
		yield return new WaitForSeconds( 0.5f );
		ActivityScene sceneController = transform.GetComponent< ActivityScene >();
		if( sceneController != null ){
			sceneController.OnContinueButtonClicked();
		}
	}
	
	public void OnPageBtnClick(){
		string btnNameString = UIButton.current.name.ToString();
		// The page number is the button name's last character. "Page2", for example, gives 2. A
		// name ending in a non-digit makes int.Parse throw.
		btnNameString = btnNameString.Substring(btnNameString.Length -1, 1);
		SetPage( int.Parse( btnNameString ) );
		AudioManager.Instance.PlaySFX("activities_genericBtnPress");
	}
	
	public void OnBackgroundClick(){
		int newPageNum = _currentPageInt;
		
		// Clicking only moves forward and doesn't wrap; on the last page it does nothing and plays
		// no sound.
		if( _currentPageInt < _totalPageInt ){
			newPageNum = _currentPageInt+1;
			SetPage( newPageNum );
			AudioManager.Instance.PlaySFX("activities_genericBtnPress");
		}
	}
	
	public void On_SwipeEnd( Gesture gesture ){
	    Vector2 directionVect = gesture.swipeVector.normalized;
		int newPageNum = _currentPageInt;

	    // Only mostly horizontal swipes count. A swipe toward negative x goes to the next page and
	    // one toward positive x goes back. For example, (-0.9, 0.2) turns to the next page, while
	    // vertical swipes and exact ties are ignored.
	    if( Math.Abs( directionVect.x ) > Math.Abs( directionVect.y ) )
	    {
			if( directionVect.x < 0f ){
				if( _currentPageInt < _totalPageInt ){
					newPageNum = _currentPageInt+1;
	   				SetPage( newPageNum );
				}
			}else if( directionVect.x > 0f ){
				if( _currentPageInt > 1 ){
					newPageNum = _currentPageInt-1;
					SetPage( newPageNum );
				}
			}
		}
	}

		void OnDestroy(){
		// The true argument also stops tweens on child objects before the swipe handler is removed
		// and unused assets are released.
		iTween.Stop(gameObject, true);
		
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;

		Resources.UnloadUnusedAssets();
		System.GC.Collect ();
	}
}
