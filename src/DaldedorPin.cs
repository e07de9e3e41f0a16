/*
 * Drives one pin slot in a paged grid. SetDaldedorValues stores a Pin and loads its texture from
 * Resources, and AnimIn then pops the slot in with a scale tween. The shader's _ColorIntensity is
 * set to 0 and raised to 1 only for achieved pins. ResetDaldedorValues deactivates the slot and
 * clears its texture between pages.
 */
using UnityEngine;

public class DaldedorPin : MonoBehaviour 
{
	private UITexture _myTexture;
	private Pin _myPin;
	
	void Start()
	{
		if(_myTexture == null)
		{
			_myTexture = GetComponent<UITexture>();
		}
	}
	
	public void AnimIn(float delay)
	{
		if(gameObject != null)
		{
			gameObject.SetActive(true);
			// Starting from zero scale makes the tween grow the slot from nothing, and stopping
			// first cancels any earlier tween still running on it.
			gameObject.transform.localScale = new Vector3(0,0,0);
			
			iTween.Stop(gameObject);
			iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1,1,1),
			                                         "time", 0.4f,
			                                         "delay", delay+0.1f,
			                                         "easeType", "easeOutBack"
			                                         )
			               );
		}
	}

	public Pin GetPin()
	{
		return _myPin;
	}

	public void SetDaldedorValues(Pin curPin)
	{
		// A null pin leaves the slot's previous pin and texture as they were.
		if(curPin != null)
		{
			_myPin = curPin;
			SetTexture(_myPin.GetTexturePath());
		}
	}

	public void ResetDaldedorValues()
	{
		gameObject.SetActive(false);

		ClearTexture(null);
	}

	private void ClearTexture(string texturePath)
	{
		if(_myTexture == null)
		{
			// The component is looked up again here because a reset can run before Start has
			// cached it.
			_myTexture = GetComponent<UITexture>();
		}

		_myTexture.mainTexture = Resources.Load(texturePath) as Texture2D;
	}
	
	private void SetTexture(string texturePath)
	{
		UIButton button = GetComponent<UIButton>();
		button.isEnabled = true;

		if(_myTexture == null)
		{
			_myTexture = GetComponent<UITexture>();
		}
		
		_myTexture.mainTexture = Resources.Load(texturePath) as Texture2D;
		
		_myTexture.material.SetFloat("_ColorIntensity", 0);

		if(_myPin != null && _myPin.Achieved)
		{
			button.isEnabled = true;
			_myTexture.material.SetFloat("_ColorIntensity", 1);
		}
	}
}
