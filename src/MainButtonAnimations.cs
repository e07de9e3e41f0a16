/*
 * Spins the background sprite in an endless linear loop, each start picking a random lap time so
 * that repeated starts differ. A similar routine exists for the foreground sprite, turning the
 * opposite way.
 */
using UnityEngine;

public class MainButtonAnimations : MonoBehaviour
{
    [SerializeField] private UISprite _backgroundSprite;
    [SerializeField] private UISprite _foregroundSprite;
    /// <summary>
    /// End angles about Z: background +720 and foreground -720, so the two sprites turn in opposite
    /// directions.
    /// </summary>
    private float _backgroundRotationEnd = 720;
    private float _foregroundRotationEnd = -720;
    private float _backgroundRotationSpeed = 8;
    private float _foregroundRotationSpeed = 8;
    private float _backgroundRandomSpeedInc = 12;
    private float _foregroundRandomSpeedInc = 12;


    public void StartRotation ()
    {
        RotateBackground();
    }

    private void RotateBackground ()
    {
        if (_backgroundSprite != null)
        {
            // Random.Range on floats includes both ends, so the loop time falls between 8 and 20
            // seconds.
            float timeToUse = Random.Range(0, _backgroundRandomSpeedInc) + _backgroundRotationSpeed;
            // Resetting to zero first makes every restart begin from the same angle.
            _backgroundSprite.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);

            // Stopping existing tweens keeps repeated StartRotation calls from stacking several
            // loops on one object.
            iTween.Stop(_backgroundSprite.gameObject);

            iTween.RotateTo(_backgroundSprite.gameObject, iTween.Hash(
                "rotation", new Vector3(0, 0, _backgroundRotationEnd), "easetype", "linear", "looptype", "loop", "time", timeToUse
            ));
        }
    }

    private void RotateForeground ()
    {
        if (_foregroundSprite != null)
        {
            float timeToUse = Random.Range(0, _foregroundRandomSpeedInc) + _foregroundRotationSpeed;

            iTween.Stop(_foregroundSprite.gameObject);

            iTween.RotateTo(_foregroundSprite.gameObject, iTween.Hash(
                "rotation", new Vector3(0, 0, _foregroundRotationEnd), "easetype", "linear", "looptype", "loop", "time", timeToUse
            ));
        }
    }
}
