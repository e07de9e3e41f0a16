using UnityEngine;

/// <summary>
/// A wall that slides between its cell and a destination and back, at a speed in holder units.
/// </summary>
public class MovingBlockController : BlockController
{
    public void Init(Vector3 position, Vector3 scale, Vector3 destination, float speed)
    {
        Init(position, scale);
        iTween.MoveTo(gameObject, iTween.Hash("position", destination, "speed", speed, "easetype", "linear", "looptype", "pingPong", "islocal", true));
    }
}
