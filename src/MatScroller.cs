/*
 * Scrolls the renderer's texture along V at Speed units per second, offset by the time since the
 * level loaded.
 */
using UnityEngine;

public class MatScroller : MonoBehaviour {

	private Material m_material;
	public float Speed = 1f;
	void Start () 
	{
		// Reading .material gives this renderer its own material instance, so the scroll does not
		// affect other renderers that share the material.
		m_material = GetComponent<MeshRenderer>().material;
	}

	void Update () 
	{
		m_material.mainTextureOffset = new Vector2(0,Time.timeSinceLevelLoad * -Speed);
	}
}
