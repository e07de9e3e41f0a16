/*
 * Shows a card panel with a name and texture, kept at zero scale until AnimIn runs. AnimIn hides
 * it by alpha and starts a delay timer; on completion the panel returns to full scale, the card
 * pops in and the alpha fades back.
 */
using UnityEngine;

public class CardScrollPanelWidget : MonoBehaviour
{
	[SerializeField]
	private UILabel _name;

	[SerializeField]
	private UITexture _cardTexture;

	private Timer _animTimer;

	private void Start()
	{
		// Zero scale keeps the panel hidden until OnAnimTimerComplete restores it.
		this.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
	}

	public void setName(string nameStr)
	{
		this._name.text = nameStr;
	}

	public void SetCardTexture(Texture cardTexture)
	{
		this._cardTexture.mainTexture = cardTexture;
	}

	public void AnimIn(float delay)
	{
		TweenAlpha.Begin(this.gameObject, 0f, 0f);
		// Each call adds another Timer component; the field keeps only the latest.
		this._animTimer = this.gameObject.AddComponent<Timer>();
		this._animTimer.RegisterOnCompleteCallback(new Timer.TimerCompleteHandler(this.OnAnimTimerComplete));
		this._animTimer.StartTimer(delay);
	}

	private void OnAnimTimerComplete()
	{
		this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		if (this._cardTexture != null)
		{
			this._cardTexture.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
			iTween.ScaleTo(this._cardTexture.gameObject, iTween.Hash(new object[]
			{
				"scale",
				new Vector3(1f, 1f, 1f),
				"time",
				0.3f,
				"delay",
				0.2f,
				"easeType",
				"easeOutBack",
				"islocal",
				true
			}));
		}
		// This 0.15 s fade finishes before the card's scale tween, which waits 0.2 s and runs 0.3
		// s.
		TweenAlpha.Begin(this.gameObject, 0.15f, 1f);
	}
}
