using UnityEngine;

/// <summary>
/// A creature or a decoy put in a HidingSpot by IdentifyDaldedorManager. It keeps facing its
/// alignment point (the camera's view point), so its picture always looks at the player.
/// </summary>
public class HiddenObject : MonoBehaviour
{
    public bool Found { get; set; }

    /// <summary>Null for a decoy.</summary>
    public Daldedor Daldedor { get; set; }

    public GameObject AlignmentPosition { get; set; }

    void LateUpdate()
    {
        if (AlignmentPosition != null)
        {
            Vector3 away = transform.position - AlignmentPosition.transform.position;
            if (away != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(away);
            }
        }
    }
}
