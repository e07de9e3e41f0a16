using UnityEngine;

/// <summary>
/// A wall; Size stretches it over that many cells.
/// </summary>
public class BarrierBlockController : BlockController
{
    public void Init(Vector3 position, Vector3 scale, Vector3 size)
    {
        Init(position, Vector3.Scale(scale, size));
    }
}
