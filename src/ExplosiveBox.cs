/*
 * An explosive box whose Kill blasts everything on Hitmask within Radius. Walls tagged
 * DestroyableWall are destroyed and leave debris, while boxes tagged Explosive are primed with
 * PrepareToKill instead of being destroyed at once. A primed box flashes red and swells for 0.2
 * seconds in Update, then calls Kill itself. A row of boxes therefore goes off as a chain, with a
 * short delay for each link.
 */
using UnityEngine;

public class ExplosiveBox : MonoBehaviour 
{
	public GameObject ExplodeFX;
	public GameObject BitsFX;
	public LayerMask Hitmask;
	public float Radius = 1.2f;
	private bool m_detonating = false;
	private float m_detonationTime = 0f;

	private SpriteRenderer m_spriteRenderer;
	void Start () 
	{
		m_spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void Kill()
	{
		Instantiate(ExplodeFX, transform.position, Quaternion.identity);
		KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.ExplodeSmall);
		Collider2D[] allHits = Physics2D.OverlapCircleAll(transform.position, Radius, Hitmask.value);
		foreach(Collider2D collider in allHits)
		{
			if(collider.gameObject.tag == "DestroyableWall")
			{
				Destroy(collider.gameObject);
				Instantiate(BitsFX, collider.transform.position + Vector3.back * 2f, Quaternion.identity);
			}
			else if(collider.gameObject.tag == "Explosive")
			{
				// Expects every object tagged Explosive to carry an ExplosiveBox.
				collider.gameObject.GetComponent<ExplosiveBox>().PrepareToKill();
			}
		}
		Destroy(gameObject);
	}

	public void PrepareToKill()
	{
		// Priming a box a second time does not restart its 0.2-second countdown.
		if(m_detonating) 
		{
			return;
		}
		m_detonating =true;
		m_detonationTime=0f;
	}

	void Update () 
	{
		if(m_detonating)
		{
			// Progress of the 0.2-second fuse. At 0.1 seconds t is 0.5, which gives a colour
			// halfway to red and a scale of 1.1.
			float t = (m_detonationTime / 0.2f);
			m_spriteRenderer.color = Color.Lerp(Color.white, Color.red, t);
			transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.2f, t);

			m_detonationTime+= Time.deltaTime;
			
			if(m_detonationTime>=0.2f)
			{
				Kill();
			}
		}
	}
}
