/*
 * A laser shot that moves by Velocity each frame, removes itself after Lifetime seconds, and each
 * frame casts a 0.5-unit ray ahead along its direction of travel. Any collider on HitMask ends the
 * shot, and a collider tagged Player also kills the player.
 */
using UnityEngine;

public class LaserShotComponent : MonoBehaviour 
{
	public GameObject FXDestroy;
	public LayerMask HitMask;
	public Vector2 Velocity;
	/// <summary>
	/// Seconds left before the shot removes itself; Update counts this down.
	/// </summary>
	public float Lifetime = 5f;
	private GameLogic m_gameLogic;
	void Start () 
	{
		m_gameLogic = FindObjectOfType<GameLogic>();
	}

	void Update () 
	{
		Lifetime-= Time.deltaTime;
		transform.position += (Vector3)Velocity * Time.deltaTime;
		if(Lifetime <= 0f)
		{
			Kill();
		}

		RaycastHit2D hit = Physics2D.Raycast(transform.position, Velocity.normalized,0.5f,HitMask.value);
		if(hit.collider!=null)
		{
			if(hit.collider.gameObject.tag == "Player")
			{
				m_gameLogic.KillPlayer();
			}
			Kill();
		}  
	}

	private void Kill()
	{
		Instantiate(FXDestroy, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
