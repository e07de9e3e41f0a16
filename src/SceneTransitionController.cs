/*
 * Covers and uncovers the screen with two GUITexture halves during scene changes. Awake
 * instantiates the root prefab, finds both halves, parks them off-screen above and below, and
 * derives the closing offset. LoadLevel runs a closing animation that slides the halves toward the
 * middle over _totalTime. For "Island" it chains straight into FinishLoadingLevel; otherwise it
 * loads CleanupScene and leaves the halves closed. FinishLoadingLevel loads SceneToLoad, waits,
 * slides the halves back out and clears _transitioning.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Class for managing scene transition 
/// </summary>
public class SceneTransitionController : Singleton<SceneTransitionController>
{
	#region Fields
	
	private GameObject _controllerClone;
	
	private Transform _pokeballTop;
	private Transform _pokeballBottom;
	
	/// <summary>
	/// Both halves share this one size, and each call to ResizeAndCenterTexture overwrites it.
	/// </summary>
	private float _scaledWidth;
	private float _scaledHeight;
	
	private GUITexture _pokeballTopTexture;
	private GUITexture _pokeballBottomTexture;
	
	/// <summary>
	/// Screen-space distance that the top half stops below the vertical centre.
	/// </summary>
	private float _pokeballOffset;

	/// <summary>
	/// Set when closing starts and cleared only when opening finishes, so a second LoadLevel call
	/// in between does nothing.
	/// </summary>
	private bool _transitioning;

	/// <summary>
	/// Read by DoEndTransition, so it must be set before FinishLoadingLevel runs.
	/// </summary>
	private string SceneToLoad;

	private float _pokeBallMysteryNumber = 190f;

	private float _totalTime = 0.4f; //This is the total amount of time it takes between starting the transition and finishing

	
	#endregion
	
	#region Constructor
	
	protected SceneTransitionController()
	{
		//Protected Constructor
	}
	
	#endregion
	
	#region MonoBehaviour Functions

	private void Awake()
	{

        //Load the prefab in the root of the scene
        _controllerClone = Instantiate(Resources.Load<GameObject>("Prefabs/SceneTransitionRoot"));

        //Set parent for Singleton
        _controllerClone.transform.parent = transform;

        //Get references
        _pokeballTop = _controllerClone.transform.Find("PokeballTop");
		_pokeballTopTexture = _pokeballTop.GetComponent<GUITexture>();

		_pokeballBottom = _controllerClone.transform.Find("PokeballBottom");
		_pokeballBottomTexture = _pokeballBottom.GetComponent<GUITexture>();
		
		//Scale and align
		ResizeAndCenterTexture(_pokeballTopTexture, false);
		// The bottom half is sized last, so its scaled size is the one both animations use. The
		// offset that follows scales the constant by scaled height over the top texture's pixel
		// height.
		ResizeAndCenterTexture(_pokeballBottomTexture, true);

		//Calculate the offest
		_pokeballOffset = (_scaledHeight * _pokeBallMysteryNumber) / _pokeballTopTexture.texture.height;
	}

	#endregion
	
	#region Controller Functions

	public void LoadLevel (string level)
	{
        // While a transition runs, the target scene is kept and the new coroutine exits at once.
        if (!_transitioning)
            SceneToLoad = level;
        StartCoroutine(DoStartTransition(level, _totalTime));
	}

	IEnumerator DoStartTransition(string Level, float totalTime)
	{
		//Make sure we don't start loading a new scene when a transition is already going on
		if (!_transitioning)
		{
            AudioManager.Instance.Stop();
			_transitioning = true;
			
			float time = 0;
			while (time < totalTime)
			{
				time += Time.deltaTime;
				
				// SmoothStep clamps t, so the final frame, where time passes totalTime, lands
				// exactly on the end value.
				float newTopValue = Mathf.SmoothStep(Screen.height, (Screen.height / 2) - _pokeballOffset, time / totalTime);

				_pokeballTopTexture.pixelInset = new Rect(_pokeballTopTexture.pixelInset.x, newTopValue, _scaledWidth, _scaledHeight);
				
				newTopValue = Mathf.SmoothStep((-Screen.height), (-Screen.height / 2) + (Screen.height - _scaledHeight), time / totalTime); //The two pokeballs are disconnected. No ui rendering if you dont include the gap

				_pokeballBottomTexture.pixelInset = new Rect (_pokeballBottomTexture.pixelInset.x, newTopValue, _scaledWidth, _scaledHeight);

				yield return true;
			}

			yield return true;
			// Only "Island" opens here, 0.1 s after loading.
			if(Level == "Island")
            {
				FinishLoadingLevel(.1f); 
			}
			else
            {
				SceneManager.LoadScene("CleanupScene");
            }

		}
	}

    public void FinishLoadingLevel(float openDelay)
    {
        StartCoroutine(DoEndTransition(_totalTime, openDelay));
    }

	IEnumerator DoEndTransition(float totalTime, float openDelay)
	{
		float time = 0;
		// LoadScene takes effect on the next frame, so the halves stay closed until the delay has
		// elapsed.
		SceneManager.LoadScene(SceneToLoad);
		yield return new WaitForSeconds(openDelay);
		time = 0;
		while (time < totalTime)
		{
			time += Time.deltaTime;
			
			// Same paths as closing, run in reverse.
			float newTopValue = Mathf.SmoothStep((Screen.height / 2) - _pokeballOffset, Screen.height, time / totalTime);
			
			_pokeballTopTexture.pixelInset = new Rect(_pokeballTopTexture.pixelInset.x, newTopValue, _scaledWidth, _scaledHeight);
			
			newTopValue = Mathf.SmoothStep((-Screen.height / 2) + (Screen.height - _scaledHeight), -Screen.height, time / totalTime);
			
			_pokeballBottomTexture.pixelInset = new Rect(_pokeballBottomTexture.pixelInset.x, newTopValue, _scaledWidth, _scaledHeight);
			
			yield return true;
		}
		_transitioning = false;
	}

	private void StartLoadingLevel(string Level)
	{
		SceneManager.LoadScene(Level);
	}
	
	#endregion
	
	#region Helpers

	/// <summary>
	/// Fits the texture inside the screen, keeping its aspect ratio. Example: screen 1920×1080
	/// (1.78) with texture 1024×512 (2.0) gives width 1920, height 960, x 0.
	/// </summary>
	private void ResizeAndCenterTexture(GUITexture guiTexture, bool alignBottom)
	{
		int textureHeight = guiTexture.texture.height;
		int textureWidth = guiTexture.texture.width;
		int screenHeight = Screen.height;
		int screenWidth = Screen.width;
		
		float screenAspectRatio = (float)screenWidth / (float)screenHeight;
		float textureAspectRatio = (float)textureWidth / (float)textureHeight;
		
		//Precalculate texture scaling numbers
		if(textureAspectRatio <= screenAspectRatio)
		{
			_scaledHeight = screenHeight;
			_scaledWidth = screenHeight * textureAspectRatio;
		}
		else
		{
			_scaledWidth = screenWidth;
			_scaledHeight = _scaledWidth / textureAspectRatio;
		}
		
		// screenWidth / 2 is integer division, so odd widths lose half a pixel.
		float centeredX = (screenWidth / 2) - (_scaledWidth / 2);
		
		//Move bottom pokeball
		if(alignBottom)
		{
			// Just below the screen's bottom edge, hidden.
			guiTexture.pixelInset = new Rect(centeredX, (-_scaledHeight), _scaledWidth, _scaledHeight);
		}
		else //Move top pokeball
		{
			// Just above the top edge, hidden.
			guiTexture.pixelInset = new Rect(centeredX, screenHeight, _scaledWidth, _scaledHeight);
		}
	}

	#endregion
}
