using UnityEngine;

/// <summary>
/// A chain of NodeCount nodes from this transform to End. Each frame every node closes Constriction
/// of the gap to its even place on that line, so a slack chain trails and a tight one is straight.
/// </summary>
public class JamChain : MonoBehaviour
{
    public int NodeCount = 10;
    public Transform End;
    public float Constriction = 0.1f;
    public Transform[] Nodes;

    bool m_initialised = false;

    /// <summary>
    /// Makes the nodes, once. They sit beside the chain, under its parent, so that they trail
    /// behind it instead of moving with it.
    /// </summary>
    public void Initialise()
    {
        if(m_initialised)
        {
            return;
        }
        Nodes = new Transform[NodeCount];
        for(int i = 0; i < NodeCount; ++i)
        {
            Nodes[i] = new GameObject(name + " Node " + i).transform;
            Nodes[i].parent = transform.parent;
            Nodes[i].position = PlaceOf(i);
        }
        m_initialised = true;
    }

    public bool isInitialised()
    {
        return m_initialised;
    }

    Vector3 PlaceOf(int _node)
    {
        return Vector3.Lerp(transform.position, End.position, _node / (NodeCount - 1.0f));
    }

    void Update()
    {
        if(m_initialised)
        {
            for(int i = 0; i < NodeCount; ++i)
            {
                Nodes[i].position = Vector3.Lerp(Nodes[i].position, PlaceOf(i), Constriction);
            }
        }
    }
}
