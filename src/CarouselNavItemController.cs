/*
 * Switches a navigation indicator between two images by cross-fading their alpha in opposite
 * directions.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarouselNavItemController : MonoBehaviour {

	public Image navOn, navOff;

	public void ToggleOn () {
		// Both fades take 0.3 seconds and ignore Time.timeScale, so they still run while the game
		// is paused.
		navOn.CrossFadeAlpha (1f, 0.3f, true);
		navOff.CrossFadeAlpha (0f, 0.3f, true);
	}

	public void ToggleOff () {
		navOn.CrossFadeAlpha (0f, 0.3f, true);
		navOff.CrossFadeAlpha (1f, 0.3f, true);
    }
    
}
