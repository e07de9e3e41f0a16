/*
 * Swaps the logo sprite for the localized tcgLogo entry on Awake.
 */
using UnityEngine;

public class MemoryMatchTCGLogoHelper : MonoBehaviour 
{

	public SpriteRenderer TCGLogo;

	void Awake()
	{
		TCGLogo.sprite = LocalizationManager.Instance.GetSpriteForKey("tcgLogo");
	}//eof function
}//eof class
