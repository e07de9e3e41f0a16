using UnityEngine;

/// <summary>
/// A sliding hazard: a ball it touches is lost.
/// </summary>
public class MovingDeathBlockController : MovingBlockController
{
    private void OnTriggerEnter(Collider other)
    {
        if (LayerMask.LayerToName(other.gameObject.layer) == "LabyrinthPokeball")
        {
            PopBall(other);
        }
    }
}
