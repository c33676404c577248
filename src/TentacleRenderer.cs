/*
 * Draws the JamChain as a line. Every frame the LineRenderer gets one vertex per chain node at
 * that node's position, or none while the chain is not initialised.
 */
using UnityEngine;

[RequireComponent(typeof(JamChain))]
[RequireComponent(typeof(LineRenderer))]
public class TentacleRenderer : MonoBehaviour 
{    
    JamChain m_jamChain;
    LineRenderer m_lineRenderer;

	/// <summary>
	/// Awake caches both components before any Update.
	/// </summary>
	void Awake () 
    {
        m_jamChain = GetComponent<JamChain>();
        m_lineRenderer = GetComponent<LineRenderer>();
	}

	void Start()
	{
	}

	// Update is called once per frame
	void Update () 
    {
        if (m_jamChain.isInitialised())
        {
            m_lineRenderer.SetVertexCount(m_jamChain.NodeCount);
            for(int i = 0; i < m_jamChain.NodeCount; ++i)
            {
                m_lineRenderer.SetPosition(i, m_jamChain.Nodes[i].transform.position);
            }
        }
        else
        {
             m_lineRenderer.SetVertexCount(0);
        }
	}
}
