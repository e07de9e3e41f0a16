using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Target block whose health is shown as one square per point. A ball hit either costs health or,
/// when it would leave none, captures the target and ends with OnDaldedorDied.
/// </summary>
public class TargetDaldedorController : BlockController
{
    public GameObject Pivot;
    public GameObject DaldedorQuad;
    public int Health;
    public GameObject HealthHolder;
    public HealthSquare HealthSquarePrefab;
    public Daldedor DaldedorData;
    public Renderer DaldedorRenderQuad;
    public ParticleSystem DaldedorHitParticle;
    public ParticleSystem DaldedorKilledParticle;

    public delegate void OnDaldedorDiedEvent(Daldedor daldedorCaught);
    public event OnDaldedorDiedEvent OnDaldedorDied;

    public delegate void OnDaldedorHitEvent();
    public event OnDaldedorHitEvent OnDaldedorHit;

    private List<HealthSquare> _healthSquares;

    private Vector3 _originalScale;
    /// <summary>
    /// A null daldedor keeps the quad's current texture and any DaldedorData set in the Inspector.
    /// The current Pivot scale is saved and then grown back from zero.
    /// </summary>
    public void Init(Vector3 position, Vector3 scale, Daldedor daldedor)
    {
        Texture2D texture = daldedor != null ? Resources.Load<Texture2D>(daldedor.TexturePathForType(Daldedor.TextureType.Stroke)) : null;
        if (texture != null)
        {
            DaldedorRenderQuad.material.SetTexture("_MainTex", texture);
        }

        if (daldedor != null) {
            DaldedorData = daldedor;
        }

        // Initial position and scale
        base.Init(position, scale);

        // Save original scale
        _originalScale = Pivot.gameObject.transform.localScale;

        // Ready to spawn
        Pivot.gameObject.transform.localScale = Vector3.zero;

        // Spawn target to original scale
        iTween.ScaleTo(Pivot.gameObject, iTween.Hash("scale", _originalScale, "time", 0.75f, "easeType", "easeOutElastic"));
    }


    /// <summary>
    /// Spawns with a fixed scale of 1 instead of the scale set in the Inspector.
    /// </summary>
    public void Init(Vector3 position, Vector3 scale)
    {
        // Initial position and scale
        base.Init(position, scale);

        // Ready to spawn
        Pivot.gameObject.transform.localScale = Vector3.zero;

        // Spawn target to original scale
        iTween.ScaleTo(Pivot.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.75f, "easeType", "easeOutElastic"));
    }

    /// <summary>
    /// Overrides the base Awake without calling it.
    /// </summary>
    protected override void Awake()
    {
        _healthSquares = new List<HealthSquare>();
    }

    protected override void Start()
    {
        // Create individual health squares based on health
        for (var i = 0; i < Health; i++)
        {
            HealthSquare newHealthSquare = Instantiate(HealthSquarePrefab);
            _healthSquares.Add(newHealthSquare);
            newHealthSquare.transform.SetParent(HealthHolder.transform, false);
        }

        base.Start();
    }

    // On trigger enter, get send the layer to the switch and perform course of actions
    private void OnTriggerEnter(Collider other)
    {
        switch (LayerMask.LayerToName(other.gameObject.layer))
        {
            case "LabyrinthPokeball":
                PokeballController pokeball = other.gameObject.GetComponent<PokeballController>();
                DaldedorHit(pokeball);
                break;
        }
    }


    public void DaldedorHit(PokeballController pokeball)
    {
        int pokeballPower = pokeball.BallPower;

        // A hit that would bring health to zero or below goes straight to capture, so the last
        // squares are not switched off.
        if (Health - pokeball.BallPower <= 0)
        {
            // target dead
            DaldedorKilledParticle.Play();
            pokeball.BallRigidbody.isKinematic = true;
            pokeball.ColliderOff();

            StartDaldedorKilled(pokeball);
            Singleton<AudioManager>.Instance.PlaySFX("balls_ultra_hit");
            // daldedor was caught
        } else {
            DaldedorHitParticle.Play();
            pokeball.BallRigidbody.isKinematic = true;
            pokeball.BallModel.SetActive(false);
            pokeball.PlayStarOut();
            // The ball is destroyed after the StarOut lifetime, which only works with a constant
            // start lifetime.
            Destroy(pokeball.gameObject, pokeball.StarOut.main.startLifetime.constant);

            for (var i = 0; i < pokeballPower; i++)
            {
                // Health is decremented first, so square index Health is the top remaining square;
                // the capture branch keeps this index from reaching below zero.
                Health--;
                _healthSquares[Health].HealthOff();
                // Scale Target to current scale * 0.7
                // Controls the ping pong
                iTween.ScaleTo(Pivot.gameObject, iTween.Hash("scale", Pivot.transform.localScale * 0.7f, "time", 0.05f, "easeType", "easeInOutSine", "looptype", "pingpong"));
            }

            // Chain: 0.4 s wait, shrink for 0.2 s, then another 0.4 s before OnDaldedorHit fires.
            // At that point the Pivot is at scale zero.
            StartCoroutine("StartDaldedorHit");
            Singleton<AudioManager>.Instance.PlaySFX("balls_ultra_select");
        }
    }


    public void StartDaldedorHit()
    {
        StartCoroutine("DaldedorDamaged");
    }



    // Coroutine for daldedor coming back after hit
    IEnumerator DaldedorDamaged()
    {
        // Wait 0.4 seconds
        yield return new WaitForSeconds(0.4f);

        // Scale Target to 0
        iTween.ScaleTo(Pivot.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easeType", "easeOutSine"));

        StartCoroutine("DaldedorReposition");
    }


    IEnumerator DaldedorReposition()
    {
        // Wait 0.4 seconds
        yield return new WaitForSeconds(0.4f);

        OnDaldedorHit();
    }


    /// <summary>
    /// The ball is passed as UnityEngine.Object because StartCoroutine by name takes one object
    /// argument; DaldedorKilled casts it back.
    /// </summary>
    public void StartDaldedorKilled(UnityEngine.Object pokeball)
    {
        StartCoroutine("DaldedorKilled", pokeball);
    }


    IEnumerator DaldedorKilled(UnityEngine.Object pokeball)
    {
        PokeballController myPokeballController = (PokeballController)pokeball;

        // Controls the ping pong
        iTween.ScaleTo(Pivot.gameObject, iTween.Hash("scale", Pivot.transform.localScale * 0.7f, "time", 0.05f, "easeType", "easeInOutSine", "looptype", "pingpong"));

        // Wait for 0.4 seconds
        yield return new WaitForSeconds(0.4f);

        // The target flies into the ball's position while shrinking; at the end,
        // DaldedorDeadComplete shrinks the ball.
        iTween.MoveTo(gameObject, iTween.Hash("position", myPokeballController.transform.position, 
            "time", 0.4f, "easetype", "easeInSine", "islocal", false));

        iTween.ScaleTo(Pivot.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.4f, 
            "easetype", "easeInSine", "oncomplete", "DaldedorDeadComplete", 
            "oncompletetarget", gameObject, "oncompleteparams", myPokeballController, "islocal", true));
    }


    void DaldedorDeadComplete(PokeballController pokeball)
    {
        iTween.ScaleTo(pokeball.BallModel, iTween.Hash("scale", Vector3.zero, "time", 0.2f, 
            "easetype", "easeInSine", "oncomplete", "BallHidden", 
            "oncompletetarget", gameObject, "oncompleteparams", pokeball));
    }


    void BallHidden(PokeballController pokeball)
    {
        // Play the fading starOutCapture particle effect/animation before destroying
        Singleton<AudioManager>.Instance.PlaySFX("activities_dialogAdvancePress", 5f);
        pokeball.PlayStarOutCapture();
        // OnDaldedorDied needs a subscriber. The event fires before this object is destroyed, so
        // handlers still see a valid target.
        OnDaldedorDied(this.DaldedorData);
        Destroy(gameObject);
        Destroy(pokeball.gameObject, pokeball.StarOut.main.startLifetime.constant);
    }
}
