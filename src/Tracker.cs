/*
 * Makes the object follow Target. Each frame it clamps the target's position to a box set by
 * CurrentScreenWidth and CurrentScreenHeight, keeps its own z, and snaps x and y to a 1/16 grid.
 */
using UnityEngine;

public class Tracker : MonoBehaviour
{
    public Transform Target;
    Vector3 m_actualPosition;
    public int CurrentScreenWidth = 1;
    public int CurrentScreenHeight = 1;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() 
    {
        if(Target == null)
        {
            return;
        }
        Vector3 desiredPosition = Target.transform.position;

        // With width 1 the upper bound is 0.5 * 20 = 10, so x is pinned at 10; with width 3, x
        // ranges from 10 to 50. Height works the same way, downward from -7.5.
        desiredPosition.x = Mathf.Clamp(desiredPosition.x, 10.0f, ((CurrentScreenWidth - 1) + 0.5f) * 20);
        desiredPosition.y = Mathf.Clamp(desiredPosition.y, ((CurrentScreenHeight -1) + 0.5f) * -15.0f, -15.0f / 2.0f);

        m_actualPosition = new Vector3(desiredPosition.x, desiredPosition.y, transform.position.z);

        // Snapping example: x = 12.03 gives round(192.48) = 192 sixteenths, which is 12.0.
        transform.position = new Vector3(
            Mathf.RoundToInt(m_actualPosition.x / (1 / 16.0f)) * (1 / 16.0f),
            Mathf.RoundToInt(m_actualPosition.y / (1 / 16.0f)) * (1 / 16.0f),
            m_actualPosition.z);
    }
}
