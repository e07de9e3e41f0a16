/*
 * Drives one memory-match card through face-down, face-up and zoomed states, animating each change
 * with iTween scale, rotate and move tweens. HandleCardSelect picks the next state from three
 * flags, sets them at once and starts the matching animation, so the flags run ahead of the
 * motion. Zoom tweens call back OnCardAnimationCompleted, which raises CardAnimationComplete.
 * InitialPosition, captured in Awake as a local position, is where every return tween ends.
 */
using UnityEngine;
using System.Collections;

public class CardController : MonoBehaviour
{
    private bool _cardFlipped = false;
    private bool _cardCleared = false;
    private bool _cardZoomed = false;
    private bool _needsZoomOnFlip = false;

    /// <summary>
    /// Recorded in Awake; ZoomCardOut, the zoom-on-flip return and ReturnToInitialPosition all
    /// tween back to this local position.
    /// </summary>
    public Vector3 InitialPosition;

    private Card _cardData = new Card();
    public ParticleSystem CardPressParticle;
    public Transform CornerParticles;

    public delegate void CardAnimationHandler (object sender, System.EventArgs e);
    public event CardAnimationHandler CardAnimationComplete;

    #region Accessors

    public Card CardData
    {
        get { return _cardData; }
        set { _cardData = value; }
    }

    public bool CardFlipped
    {
        get { return _cardFlipped; }
    }

    public bool CardCleared
    {
        get { return _cardCleared; }
        set { _cardCleared = value; }
    }

    public bool CardZoomed
    {
        get { return _cardZoomed; }
    }

    public bool NeedsZoomOnFlip
    {
        // Write-only; FlipCard reads it and clears it, so only the next flip after setting it
        // includes the camera zoom.
        set {_needsZoomOnFlip = value; }
    }

    #endregion

    #region Monobehaviour Methods

    private void Awake()
    {
        InitialPosition = transform.localPosition;
    }

    private void Update()
    {
    }

    #endregion

    #region Public Methods

    public void CornerParticlesOn()
    {
        // Walks the direct children of CornerParticles, each of which needs a ParticleSystem
        // component.
        foreach (Transform particlesT in CornerParticles)
        {
            particlesT.GetComponent<ParticleSystem>().Play();
        }
    }

    public void CornerParticlesOff()
    {
        foreach (Transform particlesT in CornerParticles)
        {
            particlesT.GetComponent<ParticleSystem>().Stop();
        }
    }

    public void SetCardFace(Texture2D cardFace)
    {
        Sprite spriteForTexture = Sprite.Create(cardFace, new Rect(0.0f, 0.0f, cardFace.width, cardFace.height), new Vector2(0.5f, 0.5f));

        transform.Find("Front").GetComponent<SpriteRenderer>().sprite = spriteForTexture;
    }

    public void SetCardFace(Sprite cardFace)
    {
        transform.Find("Front").GetComponent<SpriteRenderer>().sprite = cardFace;
    }

    public void ShowCard()
    {
        transform.Find("Back").gameObject.SetActive(true);
    }

    /// <summary>
    /// Each call advances one step: face-down flips, face-up zooms in, zoomed zooms out, and a
    /// cleared card matches no branch. Flags change before the tweens finish, so a quick second
    /// press during the flip already zooms in.
    /// </summary>
    public bool HandleCardSelect()
    {
        if (!_cardFlipped && !_cardZoomed && !_cardCleared)
        {
            StartCoroutine(FlipCard());
            _cardFlipped = true;
        }
        else if (_cardFlipped && !_cardZoomed && !_cardCleared)
        {
            ZoomCardIn();
            _cardZoomed = true;
        }
        else if (_cardFlipped && _cardZoomed && !_cardCleared)
        {
            ZoomCardOut();
            _cardZoomed = false;
        }

        return _cardFlipped;
    }

    public void FlipBackOver(float delay)
    {

        // The rotation waits for the delay, but the flag clears immediately; _cardZoomed is left
        // as it was.
        iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0.0f, 0.0f, 0.0f), "time", 0.2f, "delay", delay, "easeType", "easeInOutQuad", "isLocal", true));

        _cardFlipped = false;
    }

    public void ReturnToInitialPosition()
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", InitialPosition, "easeType", "easeInOutQuad", "islocal", true, "time", 0.2f));
    }

    #endregion

    #region Private Methods

    IEnumerator FlipCard()
    {
        CardPressParticle.Play();

        // The card squashes to 0.5 over 0.13 s, then settles at 0.57 over 0.08 s from 0.13 s. Both
        // tweens end at 0.21 s, which is why the coroutine waits that long before turning the
        // card.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.13f, "easeType", "easeOutExpo", "islocal", true));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.57f, 0.57f, 0.57f), "time", 0.08f, "delay", 0.13f, "easeType", "easeInQuad", "islocal", true));

        yield return new WaitForSeconds(0.21f);

        if (_needsZoomOnFlip)
        {
            iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0.0f, 180.0f, 0.0f), "time", 0.2f, "easeType", "easeInOutQuad", "isLocal", true));

            // Camera position plus its forward vector plus a fixed world offset of 1.7 on z; a
            // camera at the origin looking down +z gives (0, 0, 2.7).
            Vector3 spawnLocation = Camera.main.transform.position + (Camera.main.transform.forward + new Vector3(0.0f, 0.0f, 1.7f));
            iTween.MoveTo(gameObject, iTween.Hash("position", spawnLocation, "easeType", "easeInOutQuad", "time", 0.3f));
            // Holds near the camera until 0.8 s, then returns home in local space and fires the
            // completion callback; this path never sets _cardZoomed.
            iTween.MoveTo(gameObject, iTween.Hash("position", InitialPosition, "easeType", "easeInOutQuad", "time", 0.3f, "delay", 0.8f, "islocal", true, "oncomplete", "OnCardAnimationCompleted", "oncompletetarget", gameObject));
            _needsZoomOnFlip = false;
        }
        else
        {
            iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0.0f, 180.0f, 0.0f), "time", 0.2f, "easeType", "easeInOutQuad", "isLocal", true));
        }
    }

    void ZoomCardIn()
    {
        Vector3 spawnLocation = Camera.main.transform.position + (Camera.main.transform.forward + new Vector3(0.0f, 0.0f, 1.7f));
        iTween.MoveTo(gameObject, iTween.Hash("position", spawnLocation, "easeType", "easeInOutQuad", "time", 0.5f, "oncomplete", "OnCardAnimationCompleted", "oncompletetarget", gameObject));
    }

    void ZoomCardOut()
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", InitialPosition, "easeType", "easeInOutQuad", "time", 0.5f, "islocal", true, "oncomplete", "OnCardAnimationCompleted", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// iTween calls this by name on this GameObject, so renaming it stops the event.
    /// </summary>
    void OnCardAnimationCompleted()
    {
        CardAnimationComplete(this, System.EventArgs.Empty);
    }

    #endregion
}
