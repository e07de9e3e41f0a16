using UnityEngine;

/// <summary>
/// A wall that opens and closes every Interval seconds.
/// </summary>
public class IntervalBarrierBlockController : BlockController
{
    public GameObject Barrier;

    public void Init(Vector3 position, Vector3 scale, float interval)
    {
        Init(position, scale);
        InvokeRepeating("ToggleBarrier", interval, interval);
    }

    private void ToggleBarrier()
    {
        Barrier.SetActive(!Barrier.activeSelf);
    }
}
