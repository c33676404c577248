using UnityEngine;

/// <summary>
/// Applies a random force every frame, up to Mag on each axis, so the body jitters.
/// </summary>
[RequireComponent (typeof(Rigidbody2D))]
public class Writher : MonoBehaviour {
    Rigidbody2D m_body;
	// Use this for initialization
	void Awake () {
        m_body = GetComponent<Rigidbody2D>();
	}
	
    float m_random;

	void Start ()
    {
        // This value in the range 0 to 1024 is set here but never read in this class.
        m_random =  Random.value * 1024.0f;	
	}

    public float Mag = 1.0f;

	// Update is called once per frame
	void Update () 
    {
        m_body.AddForce(new Vector2(Random.Range(-1.0f, 1.0f) * Mag, Random.Range(-1.0f, 1.0f) * Mag));

	}
}
