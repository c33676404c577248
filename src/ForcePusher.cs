/*
 * While the player stays inside this object's trigger, pushes the player along the object's local
 * up direction with a strength of 4 on every trigger-stay callback.
 */
using UnityEngine;

public class ForcePusher : MonoBehaviour {

	private PlayerMovement m_player;
	private Collider2D m_collider;

	void Start () 
	{
		m_player = FindObjectOfType<PlayerMovement>();
		m_collider = GetComponent<Collider2D>();
	}

	void OnTriggerStay2D(Collider2D _collider2D)
	{
		if(_collider2D.gameObject.tag == "Player")
		{
			m_player.Push(transform.up * 4f);
		}
	}
}
