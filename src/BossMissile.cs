/*
 * A boss missile that flies in a straight line and, each frame, casts a 1-unit ray along its nose,
 * which is its negative right axis. It uses HitMask until FlipDirection reverses it, and
 * HitMaskFlipped after that. Touching the player kills the player, touching a BossLogic object
 * damages the owning boss, and any other hit just destroys the missile. Every destruction goes
 * through Kill, which reports back to the owner so the boss can leave WaitMissileResult.
 */
using UnityEngine;

public class BossMissile : MonoBehaviour 
{
	public GameObject SparkFX;
	public GameObject DestroyFX;
	public Vector2 Velocity;
	private bool m_flipped = false;
	public LayerMask HitMask;
	public LayerMask HitMaskFlipped;
	public BossLogic Owner;
	private GameLogic m_gameLogic;
	void Start () 
	{
		m_gameLogic = FindObjectOfType<GameLogic>();
	}

	public void Kill()
	{
		Instantiate(DestroyFX, transform.position, Quaternion.identity);
		Destroy(gameObject);
		// Destroy takes effect only at the end of the frame, so the owner is still notified here.
		Owner.NotifyMissileDestroyed();
		KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.ExplodeSmall);
	}

	void Update () 
	{
		transform.position += (Vector3)Velocity * Time.deltaTime;
		var mask = m_flipped ? HitMaskFlipped : HitMask;
		RaycastHit2D hit = Physics2D.Raycast(transform.position, -transform.right,1f,mask);
		if(hit.collider!=null)
		{
			if(hit.collider.gameObject.tag == "Player")
			{
				Debug.Log("Missile hit player");
				m_gameLogic.KillPlayer();
				Kill();
			}
			else if(hit.collider.gameObject == gameObject)
			{
				// hitting myself, don't care.
			}
			else if (hit.collider.gameObject.GetComponent<BossLogic>() != null)
			{
				// The damage goes to Owner, the boss that fired this missile.
				Owner.Damage();
				Kill();
			}
			else
			{
				Debug.Log("Missile hit whatever "  + hit.collider.gameObject.name + " _ " + hit.collider.gameObject.layer);
				Kill();
			}
		}  
	}
	public void FlipDirection()
	{
		// A missile can be flipped only once; later calls do nothing.
		if(m_flipped)
		{
			return;
		}
		Instantiate(SparkFX, transform.position, Quaternion.identity);
		// Rotating by 180 degrees also reverses the ray, which follows -transform.right.
		transform.Rotate(0,0,180);
		Velocity *= -1f;
		m_flipped = true;
	}
}
