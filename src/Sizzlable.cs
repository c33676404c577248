/*
 * Reacts to deathwalls. A solid collision with a deathwall outside layer 16 spawns sizzle FX at
 * the first contact and pushes the body along the contact normal. Each physics step spent inside a
 * layer-16 deathwall trigger spawns FX at the object and shoves it in a random direction.
 */
using UnityEngine;

public class Sizzlable : MonoBehaviour
{
    const int InteractableLayer = 16;

    GameObject m_sizzleFXPrefab;
    Rigidbody2D m_rigidBody;

    void Start()
    {
        // The FX prefab is loaded from Resources once, at Start.
        m_sizzleFXPrefab = Resources.Load<GameObject>("Prefabs/FX/SizzleFX");
        m_rigidBody = GetComponent<Rigidbody2D>();
    }

    void OnCollisionEnter2D(Collision2D _collision)
    {
        if(_collision.collider.gameObject.layer != InteractableLayer && _collision.collider.tag == "Deathwall")
        {
            Instantiate(m_sizzleFXPrefab, _collision.contacts[0].point, Quaternion.identity);
            m_rigidBody.AddForce(_collision.contacts[0].normal * 10.0f); 
            KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.Sizzle, 0.25f);       
        }
    }

    void OnTriggerStay2D(Collider2D _collider2D)
    {
        if(_collider2D.gameObject.layer == InteractableLayer && _collider2D.tag == "Deathwall")
        {
            Instantiate(m_sizzleFXPrefab, transform.position, Quaternion.identity);
            // Each axis gets up to 30 units of random force, on every step the overlap lasts.
            m_rigidBody.AddForce(new Vector2(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f)) * 30.0f);
            KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.Sizzle, 0.20f);
        }
    }
}
