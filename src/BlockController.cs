using UnityEngine;

/// <summary>
/// Base of every maze block: placed in its holder's units, one cell scaled to BlockScale.
/// </summary>
public class BlockController : MonoBehaviour
{
    public Vector3 BlockPosition { get; private set; }

    protected virtual void Awake() { }

    protected virtual void Start() { }

    protected virtual void Update() { }

    protected virtual void FixedUpdate() { }

    public void Init(Vector3 position, Vector3 scale)
    {
        BlockPosition = position;
        transform.localPosition = position;
        transform.localScale = scale;
    }

    /// <summary>
    /// A hazard takes the ball: it bursts and is gone, which frees the player to place another.
    /// </summary>
    protected static void PopBall(Collider other)
    {
        var pokeball = other.GetComponent<PokeballController>();
        if (pokeball == null)
        {
            return;
        }
        pokeball.BallRigidbody.isKinematic = true;
        pokeball.ColliderOff();
        pokeball.BallModel.SetActive(false);
        pokeball.PlayStarOut();
        Singleton<AudioManager>.Instance.PlaySFX("activities_incorrect");
        Destroy(pokeball.gameObject, 0.5f);
    }
}
