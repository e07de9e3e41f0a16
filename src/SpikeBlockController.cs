using UnityEngine;

/// <summary>
/// Spikes rise and sink every Interval seconds after StartDelay; a ball on them while up is lost.
/// </summary>
public class SpikeBlockController : BlockController
{
    public GameObject Spikes;

    public void Init(Vector3 position, Vector3 scale, float interval, float startDelay)
    {
        Init(position, scale);
        Spikes.SetActive(false);
        InvokeRepeating("ToggleSpikes", startDelay, interval);
    }

    private void ToggleSpikes()
    {
        Spikes.SetActive(!Spikes.activeSelf);
    }

    private void OnTriggerStay(Collider other)
    {
        if (Spikes.activeSelf && LayerMask.LayerToName(other.gameObject.layer) == "LabyrinthPokeball")
        {
            PopBall(other);
        }
    }
}
