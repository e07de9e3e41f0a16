/*
 * Gives an object a randomised looping drift. On Awake it picks, for each enabled axis, a random
 * distance or angle and a random duration, then starts an iTween ping-pong tween centred on the
 * current local pose. X position and rotation act on this object, Y on its first child, and Z on
 * that child's first child, falling back up the chain when a child is missing. Separately, Update
 * spins this object at a fixed rate about any axis whose continuous flag is set.
 */
using UnityEngine;

public class RandomMovement : MonoBehaviour
{
    private GameObject _parentGameObject;
    /// <summary>
    /// Resolved in Awake from child index 0 at each level. InitMovement replaces a missing one with
    /// the level above, so with no children all three axes drive this object itself.
    /// </summary>
    private GameObject _firstChild;
    private GameObject _secondChild;

    [Header("X Position")]
    public bool MoveX;
    /// <summary>
    /// Range for the total travel on this axis; the drawn value is split evenly either side of the
    /// starting local position.
    /// </summary>
    public float XMoveLowerBound;
    public float XMoveUpperBound;
    /// <summary>
    /// Range in seconds for each leg of the ping-pong tween, drawn once in InitMovement.
    /// </summary>
    public float XMoveTimeUpperBound;
    public float XMoveTimeLowerBound;

    [Header("Y Position")]
    public bool MoveY;
    public float YMoveLowerBound;
    public float YMoveUpperBound;
    public float YMoveTimeUpperBound;
    public float YMoveTimeLowerBound;

    [Header("Z Position")]
    public bool MoveZ;
    public float ZMoveLowerBound;
    public float ZMoveUpperBound;
    public float ZMoveTimeUpperBound;
    public float ZMoveTimeLowerBound;

    [Header("X Rotation")]
    public bool RotateX;
    /// <summary>
    /// Angle range in degrees, split evenly either side of the starting local Euler angle, like the
    /// position ranges.
    /// </summary>
    public float XRotateLowerBound;
    public float XRotateUpperBound;
    public float XRotateTimeUpperBound;
    public float XRotateTimeLowerBound;

    [Header("Y Rotation")]
    public bool RotateY;
    public float YRotateLowerBound;
    public float YRotateUpperBound;
    public float YRotateTimeUpperBound;
    public float YRotateTimeLowerBound;

    [Header("Z Rotation")]
    public bool RotateZ;
    public float ZRotateLowerBound;
    public float ZRotateUpperBound;
    public float ZRotateTimeUpperBound;
    public float ZRotateTimeLowerBound;

    [Header("X Continuous Rotation")]
    public bool continuousRotateX;
    public bool reverseRotationX;
    /// <summary>
    /// Degrees per second for the per-frame spin in Update; it is unrelated to the randomised
    /// tweens.
    /// </summary>
    public float continuousXRotationSpeed;

    [Header("Y Continuous Rotation")]
    public bool continuousRotateY;
    public bool reverseRotationY;
    public float continuousYRotationSpeed;

    [Header("Z Continuous Rotation")]
    public bool continuousRotateZ;
    public bool reverseRotationZ;
    public float continuousZRotationSpeed;

    /// <summary>
    /// The child lookup must finish before InitMovement, which reads _firstChild and _secondChild.
    /// Random values are drawn only in that one call, so they stay fixed afterwards.
    /// </summary>
    void Awake()
    {
        _parentGameObject = this.transform.gameObject;

        if(_parentGameObject.transform.childCount > 0)
        {
            _firstChild = _parentGameObject.transform.GetChild(0).gameObject;
        }

        // The childCount check on this object short-circuits before _firstChild is dereferenced,
        // because _firstChild stays null when there are no children.
        if(_parentGameObject.transform.childCount > 0 && _firstChild.transform.childCount > 0)
        {
            _secondChild = _firstChild.transform.GetChild(0).gameObject;
        }

        InitMovement();
    }

    // Update is called once per frame
    void Update()
    {
	    // Rotate works in local space and is scaled by deltaTime, so speed is in degrees per
	    // second. The unreversed case turns about the negative axis: speed 90 turns -90° per
	    // second about local X.
	    if(continuousRotateX)
        {
            if(reverseRotationX)
            {
                transform.Rotate(Vector3.right * Time.deltaTime * continuousXRotationSpeed);
            }
            else
            {
                transform.Rotate(Vector3.left * Time.deltaTime * continuousXRotationSpeed);
            }
        }

        if(continuousRotateY)
        {
            if(reverseRotationY)
            {
                transform.Rotate(Vector3.up * Time.deltaTime * continuousYRotationSpeed);
            }
            else
            {
                transform.Rotate(Vector3.down * Time.deltaTime * continuousYRotationSpeed);
            }
        }

        if(continuousRotateZ)
        {
            if(reverseRotationZ)
            {
                transform.Rotate(Vector3.forward * Time.deltaTime * continuousZRotationSpeed);
            }
            else
            {
                transform.Rotate(Vector3.back * Time.deltaTime * continuousZRotationSpeed);
            }
        }
    }

    void InitMovement()
    {
        // Unity's implicit bool test treats a null or destroyed object as false.
        if(!_firstChild)
        {
            _firstChild = _parentGameObject;
        }
        if(!_secondChild)
        {
            _secondChild = _firstChild;
        }

        float randomMovement;
        float randomTime;

        // Worked example: with localPosition.x at 5 and a drawn distance of 2, the object first
        // moves to x 4, then tweens to 6 with ping-pong looping, so it swings between 4 and 6
        // around the original 5.
        if(MoveX && _parentGameObject)
        {
			randomMovement = UnityEngine.Random.Range(XMoveLowerBound, XMoveUpperBound);
			randomTime = UnityEngine.Random.Range(XMoveTimeLowerBound, XMoveTimeUpperBound);
            // The shifted position is assigned before the target is computed, so the target reads
            // the shifted value and lands half the distance past the start.
            _parentGameObject.transform.localPosition = new Vector3(_parentGameObject.transform.localPosition.x - (randomMovement/2), _parentGameObject.transform.localPosition.y, _parentGameObject.transform.localPosition.z);
            iTween.MoveTo(_parentGameObject, iTween.Hash("position", new Vector3(_parentGameObject.transform.localPosition.x + randomMovement, _parentGameObject.transform.localPosition.y, _parentGameObject.transform.localPosition.z), "time", randomTime, "easeType", "easeInOutQuad", "looptype", iTween.LoopType.pingPong, "islocal", true));
        }

        // When the child exists, its Y tween runs on its own transform and combines with any X
        // tween on the parent through the hierarchy.
        if(MoveY && _firstChild)
        {
			randomMovement = UnityEngine.Random.Range(YMoveLowerBound, YMoveUpperBound);
			randomTime = UnityEngine.Random.Range(YMoveTimeLowerBound, YMoveTimeUpperBound);
            _firstChild.transform.localPosition = new Vector3(_firstChild.transform.localPosition.x, _firstChild.transform.localPosition.y - (randomMovement/2), _firstChild.transform.localPosition.z);
            iTween.MoveTo(_firstChild, iTween.Hash("position", new Vector3(_firstChild.transform.localPosition.x, _firstChild.transform.localPosition.y + randomMovement, _firstChild.transform.localPosition.z), "time", randomTime, "easeType", "easeInOutQuad", "looptype", iTween.LoopType.pingPong, "islocal", true));
        }

        if(MoveZ && _secondChild)
        {
			randomMovement = UnityEngine.Random.Range(ZMoveLowerBound, ZMoveUpperBound);
			randomTime = UnityEngine.Random.Range(ZMoveTimeLowerBound, ZMoveTimeUpperBound);
            _secondChild.transform.localPosition = new Vector3(_secondChild.transform.localPosition.x, _secondChild.transform.localPosition.y, _secondChild.transform.localPosition.z - (randomMovement/2));
            iTween.MoveTo(_secondChild, iTween.Hash("position", new Vector3(_secondChild.transform.localPosition.x, _secondChild.transform.localPosition.y, _secondChild.transform.localPosition.z + randomMovement), "time", randomTime, "easeType", "easeInOutQuad", "looptype", iTween.LoopType.pingPong, "islocal", true));
        }

        if(RotateX && _parentGameObject)
        {
			randomMovement = UnityEngine.Random.Range(XRotateLowerBound, XRotateUpperBound);
			randomTime = UnityEngine.Random.Range(XRotateTimeLowerBound, XRotateTimeUpperBound);
            // Reading localEulerAngles after setting the rotation returns angles normalised to
            // 0–360. With a drawn angle of 30, a start of 0 is set to -15 and reads back as 345,
            // so the target is 375.
            _parentGameObject.transform.localRotation = Quaternion.Euler(_parentGameObject.transform.localEulerAngles.x - (randomMovement/2), _parentGameObject.transform.localEulerAngles.y, _parentGameObject.transform.localEulerAngles.z);
            iTween.RotateTo(_parentGameObject, iTween.Hash("rotation", new Vector3(_parentGameObject.transform.localEulerAngles.x + randomMovement, _parentGameObject.transform.localEulerAngles.y, _parentGameObject.transform.localEulerAngles.z), "time", randomTime, "easeType", "easeInOutQuad", "looptype", iTween.LoopType.pingPong, "isLocal", true));
        }

        if(RotateY && _firstChild)
        {
			randomMovement = UnityEngine.Random.Range(YRotateLowerBound, YRotateUpperBound);
			randomTime = UnityEngine.Random.Range(YRotateTimeLowerBound, YRotateTimeUpperBound);
            _firstChild.transform.localRotation = Quaternion.Euler(_firstChild.transform.localEulerAngles.x, _firstChild.transform.localEulerAngles.y - (randomMovement/2), _firstChild.transform.localEulerAngles.z);
            iTween.RotateTo(_firstChild, iTween.Hash("rotation", new Vector3(_firstChild.transform.localEulerAngles.x, _firstChild.transform.localEulerAngles.y + randomMovement, _firstChild.transform.localEulerAngles.z), "time", randomTime, "easeType", "easeInOutQuad", "looptype", iTween.LoopType.pingPong, "isLocal", true));
        }

        if(RotateZ & _secondChild)
        {
			randomMovement = UnityEngine.Random.Range(ZRotateLowerBound, ZRotateUpperBound);
			randomTime = UnityEngine.Random.Range(ZRotateTimeLowerBound, ZRotateTimeUpperBound);
            _secondChild.transform.localRotation = Quaternion.Euler(_secondChild.transform.localEulerAngles.x, _secondChild.transform.localEulerAngles.y, _secondChild.transform.localEulerAngles.z - (randomMovement/2));
            iTween.RotateTo(_secondChild, iTween.Hash("rotation", new Vector3(_secondChild.transform.localEulerAngles.x, _secondChild.transform.localEulerAngles.y, _secondChild.transform.localEulerAngles.z + randomMovement), "time", randomTime, "easeType", "easeInOutQuad", "looptype", iTween.LoopType.pingPong, "isLocal", true));
        }
    }
}
