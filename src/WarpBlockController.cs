/*
 * A warp block that teleports a ball. Child trigger objects forward enter and exit events to
 * PokeballIn and PokeballOut, which raise the public events. On entry the ball is stopped, made
 * kinematic, hidden, stripped of its collider and moved to _destination. When its move completes,
 * it is restored to physics and shown again. EnableWarpBlock and DisableWarpBlock swap which
 * trigger child is active.
 */
using UnityEngine;

public class WarpBlockController : BlockController {

    public delegate void OnWarpBlockTriggeredEvent();
    public delegate void OnWarpBlockPokeballExitEvent();
    public event OnWarpBlockTriggeredEvent OnWarpBlockTriggered;
    public event OnWarpBlockPokeballExitEvent OnWarpBlockPokeballExit;

    public GameObject TriggerEnter;
    public GameObject TriggerExit;
    public GameObject WarpPortalInside;
    public GameObject WarpPortalOutside;

    [HideInInspector]
    public Vector3 Position;
    [HideInInspector]
    public Vector3 _destination;

    private PokeballController _ballIn;

    protected override void Update()
    {
        // The inner and outer portals spin in opposite directions at 30 degrees per second.
        WarpPortalInside.transform.Rotate(Vector3.up * Time.deltaTime * 30);
        WarpPortalOutside.transform.Rotate(-Vector3.up * Time.deltaTime * 30);
        base.Update();
    } 
    
    public void Init(Vector3 position, Vector3 scale, Vector3 destination)
	{

        _destination = destination;
        Init(position, scale);
	}

    public void PokeballIn(Collider other)
    {
        OnWarpBlockTriggered();
        TransportBall(other);
    }

    public void PokeballOut(Collider other)
    {
        OnWarpBlockPokeballExit();
    }

    public void DisableWarpBlock()
    {
        TriggerEnter.SetActive(false);
        TriggerExit.SetActive(true);
    }

    public void EnableWarpBlock()
    {
        TriggerEnter.SetActive(true);
        TriggerExit.SetActive(false);
    }

    private void TransportBall(Collider other)
    {
        other.attachedRigidbody.velocity = Vector3.zero;
        _ballIn = other.GetComponent<PokeballController>();
        _ballIn.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        // OnBallMoveComplete unsubscribes and clears _ballIn, so each warp handles one arrival.
        _ballIn.OnBallMoveComplete += OnBallMoveComplete;
        _ballIn.HideBall();
        _ballIn.StopPokeballDust();
        _ballIn.ColliderOff();
        _ballIn.MoveBall(_destination);
        Singleton<AudioManager>.Instance.PlaySFX("warp_in_01");

    }

    private void OnBallMoveComplete()
    {
        _ballIn.OnBallMoveComplete -= OnBallMoveComplete;
        // The collider comes back only after arrival, so the ball cannot retrigger the entry on
        // its way.
        _ballIn.ColliderOn();
        _ballIn.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        _ballIn.ShowBall();
        _ballIn.PlayPokeballDust();
        _ballIn = null;
        Singleton<AudioManager>.Instance.PlaySFX("warp_out_01");

    }
}
