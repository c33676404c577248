using UnityEngine;

/// <summary>
/// Holds the levels as prefabs in play order and loads them behind the transitions. Deaths and
/// exits count only while a level is running, so a second one during a transition changes nothing.
/// </summary>
public class GameLogic : MonoBehaviour
{
    public GameObject[] Levels;
    public int CurrentLevel = 0;

    GameObject m_level;
    Transitionaliser m_transitionaliser;
    int m_scientistsLeft;
    bool m_levelRunning = false;

    void Awake()
    {
        // Found here because Transitionaliser.Start calls in before this Start may have run.
        m_transitionaliser = FindObjectOfType<Transitionaliser>();
    }

    public void CleanupLevelAndLoadNext()
    {
        if(m_level != null)
        {
            Destroy(m_level);
        }
        m_level = Instantiate(Levels[CurrentLevel]);
        foreach(var chain in m_level.GetComponentsInChildren<JamChain>())
        {
            chain.Initialise();
        }
        m_scientistsLeft = m_level.GetComponentsInChildren<Scientist>().Length;
        m_transitionaliser.TransitionIn();
    }

    public void BeginLevel()
    {
        m_levelRunning = true;
    }

    /// <summary>
    /// The same level is loaded afresh once the out transition ends.
    /// </summary>
    public void KillPlayer()
    {
        if(m_levelRunning)
        {
            m_levelRunning = false;
            KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.Death);
            m_transitionaliser.TransitionOut();
        }
    }

    public void PlayerReachedExit()
    {
        if(m_levelRunning)
        {
            m_levelRunning = false;
            KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.Teleporter);
            CurrentLevel++;
            m_transitionaliser.TransitionOut();
        }
    }

    /// <summary>
    /// Eating the level's last scientist activates its teleporters.
    /// </summary>
    public void NotifyScientistEaten()
    {
        m_scientistsLeft--;
        if(m_scientistsLeft == 0)
        {
            foreach(var teleporter in m_level.GetComponentsInChildren<TeleporterOutComponent>())
            {
                teleporter.Activate();
            }
            KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.TeleportActive);
        }
    }
}
