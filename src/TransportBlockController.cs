/*
 * A moving platform block. Init stores the destination, speed and pause, and StartBlock ping-pongs
 * the block with iTween. The trigger sphere shrinks to zero while the block moves and is restored
 * when it stops, so balls are only picked up at rest. An entering ball pauses the tween, turns
 * kinematic and lerps onto the platform; 0.25 s later PokeballOn resumes motion and FixedUpdate
 * carries the ball. At a BarrierBlock, the carried ball lerps onto the barrier and PokeballOff
 * returns it to physics.
 */
using UnityEngine;

public class TransportBlockController : BlockController
{
    public ParticleSystem Splashes;

    public SphereCollider TransportSphereCollider;

    private Vector3 _destination;
    private float _speed;
    private float _pauseTime;
    private PokeballController _pokeball;
    private bool _pokeballOn;
    private Vector3 _platformPreviousPosition;
    private float _originalRadius;

    protected override void FixedUpdate()
    {
        if (_pokeballOn && _pokeball != null)
        {
            // The ball is moved by the platform's displacement since the last step; if the
            // platform moved 0.1 along z, the ball moves 0.1 along z too.
            var platformPosDiff = transform.position - _platformPreviousPosition;
            _pokeball.transform.Translate(platformPosDiff, Space.World);
            _platformPreviousPosition = transform.position;
        }
        base.FixedUpdate();
    }

    public void Init(Vector3 position, Vector3 scale, Vector3 destination, float speed, float pauseTime)
	{
	    // The radius is captured before PlatformMoving zeroes it, so PlatformStopped can restore
	    // it.
	    _originalRadius = TransportSphereCollider.radius;
        _destination = destination;
		_speed = speed;
		_pauseTime = pauseTime;

        Init(position, scale);

        StartBlock();
	}

    public void OnTriggerEnter(Collider other)
    {
        switch (LayerMask.LayerToName(other.gameObject.layer))
        {
            case "LabyrinthPokeball":

                // A radius above zero means the platform is at rest, so moving platforms pick
                // nothing up.
                if(!_pokeballOn && TransportSphereCollider.radius > 0)
                {
                    iTween.Pause(gameObject);
                    _pokeball = other.gameObject.GetComponent<PokeballController>();
                    _pokeball.BallRigidbody.isKinematic = true;
                    _pokeball.SetParticleRotation();
                    _pokeball.PlayJumpStarOut();
                    _pokeball.StartDoMoveLerp(transform.position, 0.25f);
                    Invoke("PokeballOn", 0.25f);
                }
                break;
            case "BarrierBlock":
                if (_pokeballOn && TransportSphereCollider.radius > 0 && _pokeball != null)
                {
                    iTween.Pause(gameObject);
                    _pokeball.SetParticleRotation();
                    _pokeball.PlayJumpStarOut();
                    _pokeball.StartDoMoveLerp(other.transform.position, 0.25f);
                    Invoke("PokeballOff", 0.25f);
                }
                else
                {
                    // With no ball aboard, or while moving, hitting a barrier only clears the
                    // carry flag.
                    _pokeballOn = false;
                }
                break;

        }
    }

    private void PokeballOn()
    {
        iTween.Resume(gameObject);
        // The start position is reset so the first carried step measures displacement from the
        // moment carrying begins.
        _platformPreviousPosition = transform.position;
        _pokeballOn = true;
    }

    private void PokeballOff()
    {
        iTween.Resume(gameObject);
        _pokeball.BallRigidbody.isKinematic = false;
        _pokeballOn = false;
    }

    private void StartBlock()
    {

        // PlatformMoving and PlatformStopped are called by name through iTween's onstart and
        // oncomplete hooks.
        iTween.MoveTo(gameObject, iTween.Hash(
            "position",
            _destination,
            "delay",
            _pauseTime,
            "speed",
            _speed,
            "easetype",
            "easeInOutSine",
            "looptype",
            "pingPong",
            "islocal",
            true,
            "onstart", 
            "PlatformMoving",
            "oncomplete",
            "PlatformStopped"));


    }

    private void PlatformMoving()
    {
        TransportSphereCollider.radius = 0;
        Splashes.Play();
    }

    private void PlatformStopped()
    {
        Splashes.Stop();
        TransportSphereCollider.radius = _originalRadius;
    }

    private void Stop()
    {
        iTween.MoveTo(gameObject, iTween.Hash(
            "position",
            BlockPosition,
            "speed",
            _speed,
            "easetype",
            "easeInOutSine",
            "looptype",
            "pingPong"));
    }

}
