/*
 * Runs one timed memory-match round. It waits for the card manager, fills the field with a card
 * set chosen by environment, deals the cards from a deck with tweens, and then starts a timer and
 * touch input. Taps add face-down cards to a selection list. When two are chosen they fly toward
 * the camera, and a tween callback runs CheckForMatches, which leads to MatchMade or NoMatch; both
 * finish in MatchResolved, which clears the list and turns input back on. EnableControl and
 * DisableControl share a flag so the tap handler is subscribed at most once. The round ends when
 * every pair is matched or the timer fires, and EndGame scores the remaining time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Cards are placed by index, so CardField.FieldItems must hold at least as many items as the card
/// set Init receives.
/// </summary>
public class MemoryMatchController : MonoBehaviour
{
    #region Members

    /// <summary>
    /// Seconds given to the timer. It also caps the score on a win and is the score recorded on a
    /// loss.
    /// </summary>
    public float GameTime = 60f;
    public MemoryMatchGameplayAnim UIMemoryGameplay;
    public Field CardField;
    public GameObject DeckPosition;
    public GameObject Camera;

    public UISprite _correctSprite;
    public UISprite _incorrectSprite;
    public UILabel EnergyTypeText;
    public UILabel EnergyTypeNextText;
    public UILabel NameText;
    public UILabel NameNextText;

    public SpriteRenderer TCGLogo;

    public RawImage EnergyImage1;
    public RawImage EnergyImage2;

    public SpriteRenderer backgroundSprite;
    public Sprite background2;
    public Sprite background3;

    private ActivityManager _activityManager;
    private Timer _gameTimer;
    /// <summary>
    /// Cards picked in the current turn, in tap order until AnimateCardsForward sorts them by x.
    /// MatchResolved empties it.
    /// </summary>
    private List<CardController> _cardList = new List<CardController>();
    /// <summary>
    /// True from StartGame until EndGame. It gates the timer display in Update, input re-enabling
    /// in MatchResolved and CardAnimationDone, and the all-matched end check.
    /// </summary>
    private bool _quizActive = false;
    private int _currentMatches = 0;
    private ActivityManager.GameEnvironmentType environment;

    private Gesture _currentGesture;

    /// <summary>
    /// Set to 9 in ShowUI and compared with _currentMatches to decide a win.
    /// </summary>
    private int _possibleMatches;

    /// <summary>
    /// A face-up card the player tapped to enlarge. The next tap anywhere is sent back to it.
    /// </summary>
    private CardController _cardZoomed;

    private List<EnergyPin> EnergyPins = new List<EnergyPin>();
    /// <summary>
    /// Records whether OnSimpleTap is subscribed to EasyTouch, so repeated Enable or Disable calls
    /// add or remove the handler only once.
    /// </summary>
    private bool amIEnabled = false;

    List<Card> cardSet = new List<Card>();
    /// <summary>
    /// Goes down by 0.01 for each cleared card, so cleared cards stack on the deck at different
    /// depths.
    /// </summary>
    private float deckZPositionOffset;
    /// <summary>
    /// Each label pair uses three heights: start is where the hidden "next" label waits, middle is
    /// the visible slot, and end is the same distance past the middle in the other direction.
    /// </summary>
    private float energyTextStartYPos;
    private float energyTextMiddleYPos;
    private float energyTextEndYPos;
    private float nameTextStartYPos;
    private float nameTextMiddleYPos;
    private float nameTextEndYPos;

    /// <summary>
    /// Handles to the running label-swap coroutines, kept so a new tap can stop a swap that is only
    /// half finished.
    /// </summary>
    IEnumerator energyTextEnumerator;
    IEnumerator nameTextEnumerator;

    #endregion

    #region Built-ins

    void Awake()
    {
        _activityManager = ActivityManager.Instance;
        // The environment is cached once here and picks the card set, the background and the
        // scoring key used later.
        environment = _activityManager.EnvironmentType;
        Singleton<SceneStateManager>.Instance.ResetState();
        // Scores are kept per environment because the quiz name includes the environment, for
        // example "MemoryMatch" followed by "Rock".
        Singleton<SceneStateManager>.Instance.QuizName = "MemoryMatch" + _activityManager.EnvironmentType.ToString();
        Resources.UnloadUnusedAssets();
        GC.Collect();

        HideChecks();
        // A duration of zero makes all four labels fully transparent at once, before any card is
        // chosen.
        TweenAlpha.Begin(EnergyTypeText.gameObject, 0f, 0f);
        TweenAlpha.Begin(EnergyTypeNextText.gameObject, 0f, 0f);
        TweenAlpha.Begin(NameText.gameObject, 0f, 0f);
        TweenAlpha.Begin(NameNextText.gameObject, 0f, 0f);
        Singleton<CardManager>.Instance.MarkSeen();
        // Example: if the next label sits at y 40 and the visible label at y 0, then diff is 40,
        // start is 40, middle is 0 and end is -40.
        var energyDiff = EnergyTypeNextText.transform.localPosition.y - EnergyTypeText.transform.localPosition.y;
        var nameDiff = NameNextText.transform.localPosition.y - NameText.transform.localPosition.y;
        energyTextStartYPos = EnergyTypeNextText.transform.localPosition.y;
        energyTextMiddleYPos = EnergyTypeText.transform.localPosition.y;
        energyTextEndYPos = energyTextMiddleYPos - energyDiff;
        nameTextStartYPos = NameNextText.transform.localPosition.y;
        nameTextMiddleYPos = NameText.transform.localPosition.y;
        nameTextEndYPos = nameTextMiddleYPos - nameDiff;

        TCGLogo.sprite = Singleton<LocalizationManager>.Instance.GetSpriteForKey("tcgLogo");

        // Only the EnergyPin entries are kept. Rock taps look up energy symbols in this list.
        EnergyPins = Singleton<PinAwardStateManager>.Instance.GetAllPins().OfType<EnergyPin>().ToList();
    }

    void Start()
    {
        // This subscribes to every field card before any card is dealt, so every
        // animation-complete event reaches CardAnimationDone.
        AttachCardAnimationFinishedEvents();

        StartCoroutine(WaitForCardManager());
    }

    #endregion //Built-ins

    #region Init

    /// <summary>
    /// Checks once per frame and calls Init only after the card manager reports it is no longer
    /// busy.
    /// </summary>
    IEnumerator WaitForCardManager()
    {
        while (Singleton<CardManager>.Instance.CardManagerBusy)
        {
            yield return null;
        }
        Init();
    }

    /// <summary>
    /// Grass draws random pairs, Rock draws energy pairs and Water draws evolution chains, each
    /// asked for 9. Rock and Water also swap the background.
    /// </summary>
    void Init()
    {
        cardSet = new List<Card>();

        if (environment == ActivityManager.GameEnvironmentType.Grass)
        {
            cardSet = Singleton<CardManager>.Instance.GetRandomPairs(9, CardLoadedCallback);
        }
        else if (environment == ActivityManager.GameEnvironmentType.Rock)
        {
            cardSet = Singleton<CardManager>.Instance.GetRandomEnergyPairs(9, CardLoadedCallback);
            backgroundSprite.sprite = background2;
        }
        else if (environment == ActivityManager.GameEnvironmentType.Water)
        {
            cardSet = Singleton<CardManager>.Instance.GetRandomEvolutionChains(9, 2, CardLoadedCallback);
            backgroundSprite.sprite = background3;
        }

        if (cardSet.Count > 0)
        {
            for (int i = 0; i < cardSet.Count; i++)
            {
                // Card i of the set goes to field item i. CardLoadedCallback later uses the same
                // index to set that card's face.
                CardField.FieldItems[i].GetComponent<CardController>().CardData = cardSet[i];
            }
        }

        for (int i = 0; i < cardSet.Count; i++)
        {
            // Stacks the cards on the deck, each 0.01 nearer in negative z. For example, the card
            // with i = 2 sits at deck z - 0.02.
            CardField.FieldItems[i].transform.position = new Vector3(DeckPosition.transform.position.x, DeckPosition.transform.position.y, DeckPosition.transform.position.z + i * -.01f);
            CardField.FieldItems[i].GetComponent<CardController>().ShowCard();
        }

        NavUIController.Instance.SetRequireModalBool(true);

        // The timings overlap. The camera starts moving at 0.5s for 4s, the UI and dealing start
        // at 0.4s, the countdown at 1.5s, and the timer and input only at 6s, so cards cannot be
        // tapped while they are dealt.
        iTween.MoveTo(Camera, iTween.Hash("position", new Vector3(0, 0, -9.2f), "time", 4f, "delay", 0.5f, "easetype", "easeInOutCubic"));
        Invoke("ShowUI", 0.4f);
        Invoke("DealCards", 0.4f);
        Invoke("StartCountDown", 1.5f);
        Invoke("StartGame", 6f);
    }

    /// <summary>
    /// May run after Init has returned, when a card's image is ready. index is the card's position
    /// in the set and in the field.
    /// </summary>
    void CardLoadedCallback(Card c, int index)
    {
        var t = c.CardImage as Texture2D;
        CardField.FieldItems[index].GetComponent<CardController>().SetCardFace(t);
    }

    void ShowUI()
    {
        _possibleMatches = 9;
        UIMemoryGameplay.ShowMatch2Game();
    }

    void StartCountDown()
    {
        UIMemoryGameplay.StartCountDown();
    }

    /// <summary>
    /// With the two selected cards this compares their MatchIds. A list with fewer than two cards
    /// never enters the loop and goes to NoMatch.
    /// </summary>
    void CheckForMatches()
    {
        bool matched = false;
        for (int i = 0; i < _cardList.Count - 1; i++)
        {
            if (_cardList[i].CardData.MatchId == _cardList[i + 1].CardData.MatchId)
            {
                matched = true;
            }
            else
            {
                break;
            }
        }

        if (matched == true)
        {
            // The count goes up before MatchMade runs, so ShowPokeball receives a zero-based slot.
            // The first match shows slot 0.
            _currentMatches++;
            StartCoroutine(MatchMade());
        }
        else
        {
            StartCoroutine(NoMatch());
        }
    }

    IEnumerator MatchMade()
    {
        UIMemoryGameplay.ShowPokeball(_currentMatches - 1);

        AnimMarkIn(_correctSprite);

        Singleton<AudioManager>.Instance.PlaySFX("activities_correct");

        // The mark shows for 0.6s and is hidden, then 0.3s more passes before the labels and the
        // second energy symbol fade out.
        yield return new WaitForSeconds(.6f);

        AnimMarkOut(_correctSprite);

        yield return new WaitForSeconds(.3f);

        TweenAlpha.Begin(EnergyTypeText.gameObject, .1f, 0);
        TweenAlpha.Begin(NameText.gameObject, .1f, 0);
        AnimateEnergySymbolOut(EnergyImage2);

        // Grass records one card per matched pair, and the other environments record every
        // selected card in the loop below.
        if (environment == ActivityManager.GameEnvironmentType.Grass)
        {
            Singleton<SceneStateManager>.Instance.Cards.Add(_cardList[0].CardData);
        }

        for (int i = 0; i < _cardList.Count; i++)
        {
            if (environment != ActivityManager.GameEnvironmentType.Grass)
            {
                Singleton<SceneStateManager>.Instance.Cards.Add(_cardList[i].CardData);
            }
            // Cleared cards are ignored by later taps in OnSimpleTap.
            _cardList[i].CardCleared = true;

            // The target is the deck's local position plus the running offset, so each cleared
            // card lands slightly apart from the ones before.
            Vector3 newPos = new Vector3(DeckPosition.transform.localPosition.x, DeckPosition.transform.localPosition.y, DeckPosition.transform.localPosition.z + deckZPositionOffset);
            deckZPositionOffset -= .01f;

            // Only the last card's tween calls MatchResolved, so the list is cleared once and only
            // after the loop has read every entry.
            if (i == _cardList.Count - 1)
            {
                _cardList[i].FlipBackOver(0);
                _cardList[i].CornerParticlesOn();
                iTween.MoveTo(_cardList[i].gameObject, iTween.Hash("position", newPos, "easeType", "easeInOutQuad", "time", .3f, "oncomplete", "MatchResolved", "oncompletetarget", this.gameObject));
            }
            else
            {
                _cardList[i].FlipBackOver(0);
                _cardList[i].CornerParticlesOn();
                iTween.MoveTo(_cardList[i].gameObject, iTween.Hash("position", newPos, "easeType", "easeInOutQuad", "time", .3f));
            }
        }

        // This can end the game while the MatchResolved tween is still pending. The timer's
        // callback can also call EndGame, and a game it already ended is not ended again.
        if (_quizActive && _currentMatches == _possibleMatches)
        {
            EndGame();
        }
    }

    /// <summary>
    /// Misses are shown like matches with the cross mark. Then the cards slide back and flip
    /// face-down after 0.2s.
    /// </summary>
    IEnumerator NoMatch()
    {
        AnimMarkIn(_incorrectSprite);

        Singleton<AudioManager>.Instance.PlaySFX("activities_incorrect");

        yield return new WaitForSeconds(.6f);

        AnimMarkOut(_incorrectSprite);

        yield return new WaitForSeconds(.3f);

        TweenAlpha.Begin(EnergyTypeText.gameObject, .1f, 0);
        TweenAlpha.Begin(NameText.gameObject, .1f, 0);
        AnimateEnergySymbolOut(EnergyImage2);

        for (int i = 0; i < _cardList.Count; i++)
        {
            _cardList[i].ReturnToInitialPosition();
            _cardList[i].FlipBackOver(0.2f);
        }

        // This is called directly and not from a tween callback, so the list is cleared while the
        // return tweens are still playing.
        MatchResolved();
    }

    void MatchResolved()
    {
        // Input stays off once the game has ended.
        if (_quizActive)
        {
            EnableControl();
        }

        // Clearing here lets the next turn start with an empty selection.
        for (int i = 0; i < _cardList.Count; i++)
        {
            _cardList[i].CornerParticlesOff();
        }
        _cardList.Clear();
    }

    #endregion

    #region Game Steps

    /// <summary>
    /// Runs 6 seconds after Init. The timer is a component added to this GameObject, and EndGame is
    /// its completion callback.
    /// </summary>
    void StartGame()
    {
        // Start Timer
        _gameTimer = gameObject.AddComponent<Timer>();
        _gameTimer.RegisterOnCompleteCallback(new Timer.TimerCompleteHandler(EndGame));
        _gameTimer.StartTimer(GameTime);

        // Set before EnableControl so that Update and MatchResolved see the round as active.
        _quizActive = true;
        EnableControl();
    }

    void EndGame()
    {
        // Input is turned off first so no tap can start a turn during the game-over sequence.
        DisableControl();
        HideChecks();
        AnimateEnergySymbolOut(EnergyImage1);
        AnimateEnergySymbolOut(EnergyImage2);

        _quizActive = false;

        SceneStateManager sceneManager = Singleton<SceneStateManager>.Instance;


        // Remove Background Audio

        RemoveBackgroundAudio();

        // Score is seconds left in game
        float time = _gameTimer.CurrentTime;
        // The score is the seconds left, capped at GameTime. For example, 42.5 seconds left scores
        // 42.5, and a reading of 70 with GameTime 60 scores 60.
        sceneManager.Score = time > GameTime ? GameTime : time;

        // The round is won only if every expected pair was matched before this call.
        if (_currentMatches == _possibleMatches)
        {
            Singleton<AudioManager>.Instance.PlaySFX("FinishGame_Win");
            sceneManager.IsHighScore = Singleton<QuizStateManager>.Instance.IsHighScoreTimed(sceneManager.Score, sceneManager.QuizName);
            Singleton<QuizStateManager>.Instance.AddQuizScore(sceneManager.QuizName, sceneManager.Score);

            // Show UI
            UIMemoryGameplay.ShowGameOver(true);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX("FinishGame_TimesUp");
            sceneManager.IsHighScore = false;
            // On a loss GameTime is saved as the score, and the result is never marked as a high
            // score.
            Singleton<QuizStateManager>.Instance.AddQuizScore(sceneManager.QuizName, GameTime);

            // Show UI
            UIMemoryGameplay.ShowGameOver(false);
        }

        // Flips back any cards that are still selected when the round ends.
        for (int i = 0; i < _cardList.Count; i++)
        {
            _cardList[i].FlipBackOver(0);
        }

        // Reset Timer
        _gameTimer.ResetTimer();

        // The result screen stays up for 3 seconds before the scene reports itself complete.
        Invoke("OnContinue", 3f);
    }

    public void OnContinue()
    {
        // Stop tweens on continue (for pauseMenu)
        iTween.Stop(this.gameObject, true);
        // Hands the ActivityScene on this same GameObject to the activity manager to finish the
        // scene.
        ActivityScene scene = gameObject.GetComponent<ActivityScene>();
        ActivityManager.Instance.OnSceneComplete(scene);
    }

    private void RemoveBackgroundAudio()
    {
        // Creates the background audio object if none exists, so the volume call below always has
        // a target.
        BGAudio bgAudio = BGAudio.Instance;
        if (bgAudio == null)
        {
            bgAudio = BGAudio.CreateBGAudio();
        }
        bgAudio.SetVolume(0, .2f);
    }

    #endregion

    #region Updates

    void Update()
    {
        if (_quizActive == false)
        {
            return;
        }

        // The timer does not exist before StartGame, and this line is only reached while the round
        // is active.
        UIMemoryGameplay.UpdateTimerValue(_gameTimer);
    }

    #endregion

    #region Input Methods

    /// <summary>
    /// Handles the touch-start event. A zoomed card takes the next tap. A face-up card that is not
    /// cleared is zoomed, and a face-down one is selected. Taps on nothing or on a non-card turn
    /// input back on.
    /// </summary>
    void OnSimpleTap(Gesture currentGesture)
    {
        _currentGesture = currentGesture;

        if (_cardZoomed)
        {
            DisableControl();
            _cardZoomed.HandleCardSelect();
            _cardZoomed = null;
        }
        else if (_currentGesture.pickObject)
        {
            if (_currentGesture.pickObject.GetComponent<CardController>())
            {
                CardController card = _currentGesture.pickObject.GetComponent<CardController>();
                // Cleared cards do nothing, so taps on them leave input in its current state.
                if (card.CardCleared == false)
                {
                    if (card.CardFlipped)
                    {
                        DisableControl();
                        card.HandleCardSelect();
                        _cardZoomed = card;
                    }
                    else
                    {
                        Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
                        _cardList.Add(card);

                        // The second pick blocks further taps. After 0.2s both cards are brought
                        // forward for comparison.
                        if (_cardList.Count >= 2)
                        {
                            DisableControl();
                            StartCoroutine(AnimateCardsForward(.2f));
                        }

                        // Finds the pin for the card's first energy type by its Name or
                        // EnglishName, ignoring case, and stops at the first hit.
                        if (environment == ActivityManager.GameEnvironmentType.Rock)
                        {
                            EnergyPin currentEnergyType = null;

                            for (int i = 0; i < EnergyPins.Count; i++)
                            {
                                if (EnergyPins[i].Name.ToLower() == card.CardData.EnergyTypes[0].ToLower())
                                {
                                    currentEnergyType = EnergyPins.First(el => el.Name.ToLower() == card.CardData.EnergyTypes[0].ToLower());
                                }
                                else if (EnergyPins[i].EnglishName.ToLower() == card.CardData.EnergyTypes[0].ToLower())
                                {
                                    currentEnergyType = EnergyPins.First(el => el.EnglishName.ToLower() == card.CardData.EnergyTypes[0].ToLower());
                                }

                                if (currentEnergyType != null)
                                {
                                    break;
                                }
                            }

                            if (currentEnergyType != null)
                            {
                                // The first pick shows its symbol in EnergyImage1. The second
                                // hides that one and shows its own in EnergyImage2.
                                if (_cardList.Count >= 2)
                                {
                                    AnimateEnergySymbolOut(EnergyImage1);
                                    AnimateEnergySymbolIn(currentEnergyType, EnergyImage2);
                                }
                                else
                                {
                                    AnimateEnergySymbolIn(currentEnergyType, EnergyImage1);
                                }
                            }
                        }


                        card.HandleCardSelect();
                        // Stopping the earlier coroutines keeps two swaps from moving the same
                        // labels at once.
                        if (energyTextEnumerator != null)
                        {
                            StopCoroutine(energyTextEnumerator);
                        }
                        if (nameTextEnumerator != null)
                        {
                            StopCoroutine(nameTextEnumerator);
                        }
                        energyTextEnumerator = AnimateNewTextIn(EnergyTypeText, EnergyTypeNextText, card.CardData.EnergyTypes[0], .3f, "energy");
                        nameTextEnumerator = AnimateNewTextIn(NameText, NameNextText, card.CardData.Name, .3f, "name");
                        StartCoroutine(energyTextEnumerator);
                        StartCoroutine(nameTextEnumerator);
                    }
                }
            }
            else
            {
                EnableControl();
            }
        }
        else
        {
            EnableControl();
        }
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Deals from the last field item to the first, each starting 0.2s after the one before. With
    /// 18 items, item 17 starts at 0s and item 0 at 3.4s.
    /// </summary>
    private void DealCards()
    {
        float delay = 0;
        float cardControllerScale = 1.8f;

        Vector3 newScale;
        // The scale to return to is read from item 0 only and applied to every card after the pop.
        Vector3 origScale = CardField.FieldItems[0].transform.localScale;

        for (int i = CardField.FieldItems.Count - 1; i >= 0; i--)
        {
            newScale = new Vector3(CardField.FieldItems[i].transform.localScale.x * cardControllerScale, CardField.FieldItems[i].transform.localScale.y * cardControllerScale, CardField.FieldItems[i].transform.localScale.z);

            // Each card moves to its InitialPosition. The onstart and oncomplete callbacks receive
            // that card's controller, so particles turn on and off for that card alone.
            iTween.MoveTo(CardField.FieldItems[i], iTween.Hash("position", CardField.FieldItems[i].GetComponent<CardController>().InitialPosition, "time", .5f, "delay", delay, "isLocal", true, "easetype", "linear",
                "onstart", "TurnCardParticlesOn", "onstarttarget", gameObject, "onstartparams", CardField.FieldItems[i].GetComponent<CardController>(),
                "oncomplete", "TurnCardParticlesOff", "oncompletetarget", gameObject,"oncompleteparams",CardField.FieldItems[i].GetComponent<CardController>()));
            // The card grows its x and y by 1.8 for 0.3s, then shrinks back to origScale over the
            // next 0.2s.
            iTween.ScaleTo(CardField.FieldItems[i], iTween.Hash("scale", newScale, "time", .3f, "delay", delay, "isLocal", true, "easetype", "easeOutQuad"));
            iTween.ScaleTo(CardField.FieldItems[i], iTween.Hash("scale", origScale, "time", .2f, "delay", delay + .3f, "isLocal", true, "easetype", "easeInQuad"));

            iTween.RotateBy(CardField.FieldItems[i], iTween.Hash("amount", new Vector3(0, 0, 1), "time", .8f, "delay", delay, "isLocal", true, "easetype", "easeOutQuad"));

            delay += .2f;
        }

    }

    /// <summary>
    /// Called by iTween when a dealing tween starts. It plays the flick sound and turns on the
    /// card's corner particles.
    /// </summary>
    void TurnCardParticlesOn(CardController card)
    {
        Singleton<AudioManager>.Instance.PlaySFX("balls_flick");
        card.CornerParticlesOn();
    }
    void TurnCardParticlesOff(CardController card)
    {
        card.CornerParticlesOff();
    }

    /// <summary>
    /// Called when any field card finishes its own animation. It hides both marks and turns input
    /// back on only while fewer than two cards are picked and the round is active.
    /// </summary>
    void CardAnimationDone(object sender, EventArgs e)
    {
        HideChecks();

        // Make sure we can't just click 9 cards
        if (_cardList.Count < 2 && _quizActive == true)
        {
            EnableControl();
        }
    }

    #endregion

    #region Visuals

    /// <summary>
    /// Sorts by descending local x so the right-hand card comes first. Index 0 goes 1 unit to one
    /// side and index 1 goes 1 unit to the other, both 1.7 in front of the camera.
    /// </summary>
    IEnumerator AnimateCardsForward(float delay)
    {
        yield return new WaitForSeconds(delay);

        float spacing = 1f;

        _cardList = _cardList.OrderByDescending(o => o.gameObject.transform.localPosition.x).ToList();

        if (_cardList.Count > 0)
        {
            float xSpacing;
            for (int i = 0; i < _cardList.Count; i++)
            {
                if (i % 2 == 0)
                {
                    xSpacing = spacing;
                }
                else
                {
                    xSpacing = -spacing;
                }

                Vector3 newPosition = Camera.transform.position + (Camera.transform.forward + new Vector3(xSpacing, 0f, 1.7f));

                if (i < _cardList.Count - 1)
                {
                    // Every card but the last calls CheckForMatches when it arrives, so with two
                    // cards the check runs exactly once.
                    iTween.MoveTo(_cardList[i].gameObject, iTween.Hash("position", newPosition, "easeType", "easeInOutQuad", "time", .3f, "oncomplete", "CheckForMatches", "oncompletetarget", this.gameObject));
                }
                else
                {
                    iTween.MoveTo(_cardList[i].gameObject, iTween.Hash("position", newPosition, "easeType", "easeInOutQuad", "time", .3f));
                }
            }
        }
    }

    void AnimateEnergySymbolIn(Pin energyPin, RawImage energySprite)
    {
        // Loads the symbol texture from the pin's path, then pops the image to full size after a
        // 0.3s delay.
        energySprite.texture = Resources.Load<Texture2D>(energyPin.GetTexturePath());

        iTween.ScaleTo(energySprite.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", .3f, "delay", .3f, "isLocal", true, "easetype", "easeOutBack"));
    }

    void AnimateEnergySymbolOut(RawImage energySprite)
    {
        iTween.ScaleTo(energySprite.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", .2f, "isLocal", true, "easetype", "easeOutQuad"));
    }

    /// <summary>
    /// Swaps one label for another. The old label slides to end and fades out while the new one
    /// slides from start to middle and fades in. After 0.4s the old label takes the new text at
    /// middle, fully visible, and the new label returns hidden to start, ready for the next swap.
    /// Any type other than "energy" uses the name positions.
    /// </summary>
    IEnumerator AnimateNewTextIn(UILabel oldText, UILabel newText, string newTextString, float time, string type)
    {
        float startY;
        float middleY;
        float endY;
        if (type == "energy")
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

        TweenAlpha.Begin(oldText.gameObject, time, 0f);
        TweenAlpha.Begin(newText.gameObject, time, 1f);

        iTween.MoveTo(oldText.gameObject, iTween.Hash("position", new Vector3(oldText.transform.localPosition.x, endY, oldText.transform.localPosition.z), "easeType", "easeInOutQuad", "islocal", true, "time", time));
        iTween.MoveTo(newText.gameObject, iTween.Hash("position", new Vector3(newText.transform.localPosition.x, middleY, newText.transform.localPosition.z), "islocal", true, "easeType", "easeInOutQuad", "time", time));
        yield return new WaitForSeconds(.4f);

        oldText.text = newTextString.ToUpper();

        TweenAlpha.Begin(oldText.gameObject, 0f, 1f);
        TweenAlpha.Begin(newText.gameObject, 0f, 0f);

        oldText.transform.localPosition = new Vector3(oldText.transform.localPosition.x, middleY, oldText.transform.localPosition.z);
        newText.transform.localPosition = new Vector3(newText.transform.localPosition.x, startY, newText.transform.localPosition.z);
    }

    /// <summary>
    /// Both marks are null-checked, disabled and shrunk to zero at once.
    /// </summary>
    private void HideChecks()
    {
        if (_correctSprite != null)
        {
            _correctSprite.enabled = false;
            iTween.ScaleTo(_correctSprite.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0));
        }

        if (_incorrectSprite != null)
        {
            _incorrectSprite.enabled = false;
            iTween.ScaleTo(_incorrectSprite.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0));
        }
    }

    private void AnimMarkIn(UISprite checkMarkSprite)
    {
        if (checkMarkSprite != null)
        {
            checkMarkSprite.enabled = true;
            // The shrink tween this starts is stopped by the next line, so the net effect is a
            // reset to scale 0 followed by the 0.4s grow.
            AnimMarkOut(checkMarkSprite);
            iTween.Stop(checkMarkSprite.gameObject);
            checkMarkSprite.transform.localScale = new Vector3(0, 0, 0);
            iTween.ScaleTo(checkMarkSprite.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", .4f, "delay", .1f, "easeType", "easeOutBack"));
        }
    }

    private void AnimMarkOut(UISprite checkMarkSprite)
    {
        if (checkMarkSprite != null)
        {
            checkMarkSprite.enabled = true;
            // Stopping first keeps a grow tween that is still running from working against the
            // shrink.
            iTween.Stop(checkMarkSprite.gameObject);
            iTween.ScaleTo(checkMarkSprite.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", .1f, "easeType", "easeInOutQuad"));
        }
    }
    #endregion

    private void AttachCardAnimationFinishedEvents()
    {
        foreach (var card in CardField.FieldItems)
        {
            // Each field card reports the end of its animations to CardAnimationDone.
            card.GetComponent<CardController>().CardAnimationComplete += CardAnimationDone;
        }
    }

    public void DisableControl()
    {
        if (amIEnabled == true)
        {
            amIEnabled = false;
            EasyTouch.On_TouchStart -= OnSimpleTap;
        }
    }

    public void EnableControl()
    {
        if (amIEnabled == false)
        {
            amIEnabled = true;
            EasyTouch.On_TouchStart += OnSimpleTap;
        }
    }

    void OnDestroy()
    {
        // This unsubscribes without checking amIEnabled. Removing a handler that is not there
        // leaves a C# event unchanged.
        EasyTouch.On_TouchStart -= OnSimpleTap;
        iTween.Stop(gameObject, true);
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }
}
