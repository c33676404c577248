// Stand-in for the outside 2D character controller that PlayerMovement and Scientist call: a small
// working replacement with just the members they use, written on the engine stand-in.
using UnityEngine;

/// <summary>
/// Moves its object by a delta but stops against the solid colliders of platformMask, casting from
/// the edges of the object's BoxCollider2D along x and then along y.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class CharacterController2D : MonoBehaviour
{
    const float SkinWidth = 0.02f;

    public LayerMask platformMask;
    public bool isGrounded;
    public event System.Action<RaycastHit2D> onControllerCollidedEvent;
    public event System.Action<Collider2D> onTriggerEnterEvent;

    BoxCollider2D m_box;

    void Awake()
    {
        m_box = GetComponent<BoxCollider2D>();
    }

    void OnTriggerEnter2D(Collider2D _collider)
    {
        onTriggerEnterEvent?.Invoke(_collider);
    }

    /// <summary>
    /// isGrounded is set when a move down was stopped.
    /// </summary>
    public void move(Vector3 _delta)
    {
        isGrounded = false;
        transform.position += new Vector3(Sweep(Vector2.right, _delta.x, m_box.size.x / 2, m_box.size.y / 2), 0, _delta.z);
        transform.position += new Vector3(0, Sweep(new Vector2(0, 1), _delta.y, m_box.size.y / 2, m_box.size.x / 2));
    }

    /// <summary>
    /// How far the box may go along the axis: three rays from its leading edge, the nearest solid
    /// hit less the skin. The hit that stops it is raised.
    /// </summary>
    float Sweep(Vector2 _axis, float _distance, float _reach, float _spread)
    {
        if (_distance == 0)
        {
            return 0;
        }
        Vector2 direction = _axis * System.MathF.Sign(_distance);
        Vector2 side = new Vector2(_axis.y, _axis.x) * (_spread - SkinWidth);
        Vector2 edge = (Vector2)transform.position + m_box.offset + direction * (_reach - SkinWidth);
        float allowed = System.MathF.Abs(_distance);
        var stop = new RaycastHit2D();
        for (int i = -1; i <= 1; ++i)
        {
            RaycastHit2D hit = Physics2D.Raycast(edge + side * i, direction, allowed + SkinWidth, platformMask);
            if (hit.collider != null && hit.collider.gameObject != gameObject && !hit.collider.isTrigger && hit.distance - SkinWidth < allowed)
            {
                allowed = System.MathF.Max(0, hit.distance - SkinWidth);
                stop = hit;
            }
        }
        if (stop.collider != null)
        {
            isGrounded |= direction.y < 0;
            onControllerCollidedEvent?.Invoke(stop);
        }
        return allowed * System.MathF.Sign(_distance);
    }
}
