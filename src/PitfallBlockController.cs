using UnityEngine;

/// <summary>
/// A hole: a ball rolling onto it drops down and is gone. Rock levels show the rock hole.
/// </summary>
public class PitfallBlockController : BlockController
{
    public GameObject GrassHole;
    public GameObject RockHole;
    public bool IsRock;

    public new void Init(Vector3 position, Vector3 scale)
    {
        base.Init(position, scale);
        GrassHole.SetActive(!IsRock);
        RockHole.SetActive(IsRock);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "LabyrinthPokeball")
        {
            var pokeball = other.GetComponent<PokeballController>();
            pokeball.BallRigidbody.isKinematic = true;
            pokeball.ColliderOff();
            pokeball.PokeballFall(transform.position - new Vector3(0, 0.5f, 0));
        }
    }
}
