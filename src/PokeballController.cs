/*
 * Drives a single thrown ball: tilting the device pushes its Rigidbody, and entering a Water-layer
 * trigger sinks it, splashes and destroys it. Other controllers call its public methods to shrink
 * or grow the model with star bursts, move it by tween, drop it into a hole or glide it along an
 * arc, and MoveBall reports back through OnBallMoveComplete. Awake must run first, because it
 * captures the material instance, start position, model scale and particle rotations that later
 * calls restore. Burst rotations are reset before each play so they emit in the orientation
 * captured at start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PokeballController : MonoBehaviour
{

    public string BallName;
    /// <summary>
    /// Compared by TargetDaldedorController against its Health; each point removes one health
    /// square there.
    /// </summary>
    public int BallPower;
    public ParticleSystem StarOutCapture;
    public ParticleSystem StarOut;
    public ParticleSystem StarIn;
    public ParticleSystem StarTrail;
    public ParticleSystem JumpStarOut;
    public ParticleSystem Splash;
    public ParticleSystem SplashCircle;
    public ParticleSystem PokeballDust;
    public GameObject BallModel;
    /// <summary>
    /// Multiplied with the tilt vector and the timestep in FixedUpdate to give the pushing force.
    /// </summary>
    public float speed = 13000f;

    public delegate void MoveBallCompleteHandler();
    public event MoveBallCompleteHandler OnBallMoveComplete;
    /// <summary>
    /// Same component as _ballRigidbody; other controllers read it, for example a target makes it
    /// kinematic when hit.
    /// </summary>
    public Rigidbody BallRigidbody { get; private set; }

    private Vector3 _originalPosition;
    private Vector3 _originalScale;
    private Quaternion _originalStarInRotation;
    private Quaternion _originalStarOutRotation;
    private Quaternion _originalStarOutCaptureRotation;
    private Quaternion _originalJumpStarOutRotation;
    private Quaternion _originalSplashRotation;
    private Quaternion _originalSplashCircleRotation;
    private SphereCollider _sphereCollider;
    private Material _pokeballMaterial;
    private Rigidbody _ballRigidbody;




    private void Awake()
    {
        _ballRigidbody = gameObject.GetComponent<Rigidbody>();
        BallRigidbody = gameObject.GetComponent<Rigidbody>();
        // Reading .material gives this renderer its own material instance, so DoColorLerp darkens
        // only this ball.
        _pokeballMaterial = BallModel.GetComponent<Renderer>().material;
        // Local position restored by MoveBack.
        _originalPosition = transform.localPosition;
        // Target scale for ShowBall and ShowBallNoStars; SetScale can replace it.
        _originalScale = BallModel.transform.localScale;
        _sphereCollider = GetComponent<SphereCollider>();
        // World rotations of the burst systems, put back before each burst so a ball that has
        // rolled still emits the same way.
        _originalStarInRotation = StarIn.transform.rotation;
        _originalStarOutRotation = StarOut.transform.rotation;
        _originalStarOutCaptureRotation = StarOutCapture.transform.rotation;
        _originalJumpStarOutRotation = JumpStarOut.transform.rotation;
        _originalSplashRotation = Splash.transform.rotation;
        _originalSplashCircleRotation = SplashCircle.transform.rotation;

    }


    // The material copy made in Awake goes with the ball.
    private void OnDestroy()
    {
        Destroy(_pokeballMaterial);
    }


    private void FixedUpdate()
    {
        Vector3 dir = Vector3.zero;

        // Device tilt maps onto the ground plane: acceleration x drives world x and acceleration y
        // drives world z, with no vertical force.
        dir = new Vector3(Input.acceleration.x, 0, Input.acceleration.y);

        // Inside FixedUpdate Unity returns the fixed timestep from Time.deltaTime, so the push per
        // physics step depends only on tilt.
        _ballRigidbody.AddForce(dir * speed * Time.deltaTime);
        // Caps speed at 4 units per second however long the tilt lasts; a velocity of (6,0,8),
        // length 10, becomes (2.4,0,3.2).
        _ballRigidbody.velocity = Vector3.ClampMagnitude(_ballRigidbody.velocity, 4f);
    }


    // On trigger enter, get send the layer to the switch and perform course of actions
    private void OnTriggerEnter(Collider other)
    {
        // Only the Water layer is handled; triggers on other layers do nothing here.
        switch (LayerMask.LayerToName(other.gameObject.layer))
        {
            // On water trigger, sink the ball and play particles
            case "Water":
                // Sinks the ball to half a unit below the water object's y over 0.2 s, in world
                // space.
                iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(transform.position.x, other.transform.position.y - 0.5f, transform.position.z), "time", 0.2f, "easetype", "linear", "islocal", false));
                PlaySubmerged(other);
                // The 0.25 s delay lets the 0.2 s sink finish before the ball is removed.
                Destroy(gameObject, 0.25f);
                break;
        }
    }


    public void HideBall()
    {
        // Shrinks the model to zero in 0.3 s while the star-in burst plays and the trail starts;
        // ShowBall does the reverse.
        iTween.ScaleTo(BallModel.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "islocal", true));
        StarIn.transform.rotation = _originalStarInRotation;
        StarIn.Play();
        ParticlesOn();
    }


    public void ShowBall()
    {
        // easeOutElastic overshoots the saved scale before settling on it.
        iTween.ScaleTo(BallModel.gameObject, iTween.Hash("scale", _originalScale, "time", 0.5f, "islocal", true, "easetype", "easeOutElastic"));
        StarOut.transform.rotation = _originalStarOutRotation;
        StarOut.Play();
        ParticlesOff();
    }

    public void ShowBallNoStars()
    {
        iTween.ScaleTo(BallModel.gameObject, iTween.Hash("scale", _originalScale, "time", 0.5f, "islocal", true, "easetype", "easeOutElastic"));
        ParticlesOff();
    }


    public void PlayJumpStarOut()
    {
        // Each Play method skips its burst when no system is assigned.
        if (JumpStarOut != null)
        {
            JumpStarOut.transform.rotation = _originalJumpStarOutRotation;
            JumpStarOut.Play();
        }
    }

    public void PlayStarOutCapture()
    {
        if (StarOutCapture != null)
        {
            StarOutCapture.transform.rotation = _originalStarOutCaptureRotation;
            StarOutCapture.Play();
        }
    }


    public void PlayStarOut()
    {
        if (StarOut != null)
        {
            StarOut.transform.rotation = _originalStarOutRotation;
            StarOut.Play();
        }
    }


    public void PlayStarIn()
    {
        if (StarIn != null)
        {
            StarIn.transform.rotation = _originalStarInRotation;
            StarIn.Play();
        }
    }


    // Play splash particles when submerging into water
    public void PlaySubmerged(Collider other)
    {
        Splash.transform.rotation = _originalSplashRotation;
        Splash.transform.position = new Vector3(transform.position.x, other.transform.position.y, transform.position.z);
        // Unparenting keeps the splashes alive after the ball is destroyed 0.25 s later; they
        // remove themselves after 1 s.
        Splash.transform.parent = null;
        Splash.Play();
        SplashCircle.transform.rotation = _originalSplashCircleRotation;
        SplashCircle.transform.position = new Vector3(transform.position.x, other.transform.position.y, transform.position.z);
        SplashCircle.transform.parent = null;
        SplashCircle.Play();
        // Disabling the collider stops further triggers while the ball sinks.
        _sphereCollider.enabled = false;
        Destroy(Splash.gameObject, 1f);
        Destroy(SplashCircle.gameObject, 1f);
        Debug.LogWarning("TODO: AUDIO SFX");
        Singleton<AudioManager>.Instance.PlaySFX("water_splash_04");
    }


    // Start pokeball dust
    public void PlayPokeballDust()
    {
        PokeballDust.Play();
    }


    public void StopPokeballDust()
    {
        // Pause freezes particles already emitted instead of clearing them.
        PokeballDust.Pause();
    }


    // When thrown start particle systems
    public void ParticlesOn()
    {
        StarTrail.Play();
    }


    // When throw end stop particle systems
    public void ParticlesOff()
    {
        StarTrail.Stop();
    }


    // Move the ball to a new position
    public void MoveBall(Vector3 newPosition)
    {
        // iTween calls BallMoveComplete by name on this ball when the 1 s tween ends.
        iTween.MoveTo(gameObject, iTween.Hash("position", newPosition, "time", 1f, "islocal", false, "easetype", "easeInOutExpo", "oncomplete", "BallMoveComplete"));

    }


    public void PokeballFall(Vector3 position)
    {
        // Shrink and move both last 2 s; when the shrink ends, FallDone destroys the ball.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 2f, "oncompletetarget", gameObject, "oncomplete", "FallDone"));
        iTween.MoveTo(gameObject, iTween.Hash("position", position, "time", 2f, "islocal", false));

        Singleton<AudioManager>.Instance.PlaySFX("ball_hole_01");

        // The ball darkens from white to black within the first 0.3 s of the 2 s fall.
        StartCoroutine(DoColorLerp());
    }


    private void BallMoveComplete()
    {
        // Needs at least one subscriber by the time a MoveBall tween ends.
        OnBallMoveComplete();
    }


    public void MoveBack()
    {
        // Only the position is reset; Rigidbody velocity and scale are left as they are.
        transform.localPosition = _originalPosition;
    }


    public void SetScale(Vector3 originalScale)
    {
        _originalScale = originalScale;
    }


    public void SetStarInShape(float radius)
    {
        // ShapeModule is a struct handle that writes through to the particle system, so setting
        // the local copy's radius takes effect.
        var shp = StarIn.shape;
        shp.radius = radius;
    }


    public void SetStarTrailShape(float radius)
    {
        var shp = StarTrail.shape;
        shp.radius = radius;
    }


    public void SetParticleRotation()
    {
        // Only these three rotations are recaptured; StarOutCapture and the splash rotations keep
        // their Awake values.
        _originalStarInRotation = StarIn.transform.rotation;
        _originalStarOutRotation = StarOut.transform.rotation;
        _originalJumpStarOutRotation = JumpStarOut.transform.rotation;
    }


    public void ColliderOn()
    {
        _sphereCollider.enabled = true;
    }

    public void ColliderOff()
    {
        _sphereCollider.enabled = false;
    }


    public void FallDone()
    {
        Destroy(gameObject);
    }


    IEnumerator DoColorLerp()
    {

        float timeElapsed = 0;
        float totalTime = 0.3f;

        Color startColor = Color.white;
        Color endColor = Color.black;

        while (timeElapsed < totalTime)
        {
            timeElapsed += Time.deltaTime;
            // At 60 frames per second each step adds about 0.017 s, so black is reached after
            // about 18 frames; Color.Lerp clamps a fraction above 1.
            _pokeballMaterial.color = Color.Lerp(startColor, endColor, timeElapsed / totalTime);
            yield return null;
        }
    }


    public void StartDoMoveLerp(Vector3 destination, float transitionTime)
    {
        // Keeps the ball's current height, so start and destination share a y and the arc rises
        // straight above the line between them.
        Vector3 destinationAtBallHeight = new Vector3(destination.x, transform.position.y, destination.z);
        StartCoroutine(DoMoveLerp(destinationAtBallHeight, transitionTime));
    }


    // Coroutine for moving the pokeball along an arc
    IEnumerator DoMoveLerp(Vector3 destination, float transitionTime)
    {

        float timeElapsed = 0;
        float totalTime = transitionTime;

        float fractionComplete = 0;

        Vector3 startPosition = transform.position;

        while (timeElapsed < totalTime)
        {
            // Find a point in the center of original position and the new position
            // Subtract 0.1 from y to ensure the path is under the center of the map
            Vector3 center = (startPosition + destination) * 0.5F;
            center -= new Vector3(0, 0.1f, 0);

            // Rotate pokeball around center
            Vector3 pokeballRelCenter = startPosition - center;
            // Slerp turns one offset into the other while blending their lengths, tracing an arc
            // around center. From (0,0,0) to (2,0,0): center (1,-0.1,0), offsets (-1,0.1,0) and
            // (1,0.1,0), each about 1.005 long; halfway the offset is about (0,1.005,0), so the
            // ball passes near (1,0.905,0).
            Vector3 destinationRelCenter = destination - center;
            // Fraction is read after deltaTime is added, so the last frame reaches the destination
            // (Slerp clamps the fraction to 1).
            timeElapsed += Time.deltaTime;
            fractionComplete = timeElapsed / totalTime;
            transform.position = Vector3.Slerp(pokeballRelCenter, destinationRelCenter, fractionComplete);
            transform.position += center;

            yield return null;
        }

    }
}
