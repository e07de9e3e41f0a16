/*
 * Forwards trigger entries from objects on the LabyrinthPokeball layer to the parent warp block's
 * PokeballIn.
 */
using UnityEngine;

public class WarpBlockOnTriggerEnter : MonoBehaviour {

    public WarpBlockController ParentWarpBlockController;

    private void OnTriggerEnter(Collider other)
    {
        switch (LayerMask.LayerToName(other.gameObject.layer))
        {
            case "LabyrinthPokeball":
                ParentWarpBlockController.PokeballIn(other);
                break;
        }
    }
}
