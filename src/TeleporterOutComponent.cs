/*
 * Acts as the exit pad. Once Activate has been called, each frame it checks whether the player's
 * x/y position lies within 0.5 of a point 0.75 above the pad. The first time it does, it tells
 * GameLogic the exit was reached.
 */
using UnityEngine;

public class TeleporterOutComponent : MonoBehaviour
{
    GameObject m_player;
    Vector3 m_origin;
    bool m_hit = false;
    float m_radius = 0.5f;
    GameLogic m_gameLogic;
    bool m_activated = false;
    Animator m_animator;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position + (Vector3.up * 0.75f), m_radius);
        Gizmos.color = Color.white;
    }

	void Start ()
    {
        m_player = GameObject.FindGameObjectWithTag("Player");
        // The detection point is fixed at Start, so moving the pad later does not move it.
        m_origin = transform.position + (Vector3.up * 0.75f);
        m_gameLogic = FindObjectOfType<GameLogic>();
        m_animator = GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The Activated flag is sent to the animator every frame, including after the exit has
        // fired.
        m_animator.SetBool("Activated", m_activated);

        if(m_hit || m_activated == false)
        {
            return;
        }

        Vector2 diff2D = (Vector2)(m_player.transform.position) - (Vector2)(m_origin);
        if(diff2D.magnitude <= m_radius)
        {
            m_hit = true;
            m_gameLogic.PlayerReachedExit();
        }
	}

    public void Activate()
    {
        m_activated = true;
    }
}
