/*
 * Forwards trigger exits of objects on the LabyrinthPokeball layer to the parent warp block's
 * PokeballOut.
 */
using UnityEngine;

public class WarpBlockOnTriggerExit : MonoBehaviour {

    public WarpBlockController ParentWarpBlockController;

    private void OnTriggerExit(Collider other)
    {
        switch (LayerMask.LayerToName(other.gameObject.layer))
        {
            case "LabyrinthPokeball":
                ParentWarpBlockController.PokeballOut(other);
                break;
        }
    }
}
