/*
 * Connects the transition animation to GameLogic. Start asks GameLogic to clean up and load the
 * next level, and TransitionIn and TransitionOut play the matching clips. The two completion
 * methods forward to BeginLevel and CleanupLevelAndLoadNext.
 */
using UnityEngine;

public class Transitionaliser : MonoBehaviour
{
    Animation m_animation;
    GameLogic m_gameLogic;

    /// <summary>
    /// Awake fills both references so that Start and the other methods can use them.
    /// </summary>
    void Awake()
    {
        m_animation = GetComponent<Animation>();
        m_gameLogic = FindObjectOfType<GameLogic>();
    }

    void Start()
    {
        m_gameLogic.CleanupLevelAndLoadNext();
    }

    void TransitionInComplete()
    {
        m_gameLogic.BeginLevel();
    }

    void TransitionOutComplete()
    {
        Debug.Log("Out complete");
        m_gameLogic.CleanupLevelAndLoadNext();
    }

    public void TransitionIn()
    {
        m_animation.Play("TransitionIn");
    }

    public void TransitionOut()
    {
        m_animation.Play("TransitionOut");
    }
}
