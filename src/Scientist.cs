/*
 * Runs a per-frame state machine in which the scientist idles, wanders in random directions, flees
 * when the player is close, and hangs while grasped by the player's latch. Each frame applies
 * gravity first, then the current state's step method runs and may change CurrentState for the
 * next frame. Facing is stored as the sign of the Animator child's x scale: SetDirection writes
 * it, and CurrentDir reads it to choose the movement direction.
 */
using UnityEngine;

public class Scientist : MonoBehaviour
{
    /// <summary>
    /// Player distance below which Idle and Wandering switch to Fleeing.
    /// </summary>
    public float PlayerDetectionRadius = 4.0f;

    public enum ScientistState
    {
        Idle,
        Wandering,
        Fleeing,
        Grasped,
        Eaten
    }

    Animator m_animator;
    CharacterController2D m_controller;

    public SpriteRenderer AlarmSprite;

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, PlayerDetectionRadius);
    }

    void Start()
    {
        m_animator = transform.GetComponentInChildren<Animator>();
        m_controller = GetComponent<CharacterController2D>();
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        // The first PlayerMovement found is cached; the range check and fleeing read its position
        // every frame.
        m_player = FindObjectOfType<PlayerMovement>();
        CurrentState = ScientistState.Idle;
    }

    public ScientistState CurrentState;

    float m_stateTimer = 0.0f;
    float m_stateTime = 0.0f;
    SpriteRenderer m_spriteRenderer;
    float m_gravityVelocity = 0.0f;
    PlayerMovement m_player;

    void Update()
    {
        if(m_controller.isGrounded)
        {
            m_gravityVelocity = 0.0f;
        }
        else
        {
            // The accumulated value goes to move without deltaTime, so it acts as a per-frame drop
            // that grows by 0.25 per second of airtime.
            m_gravityVelocity += Time.deltaTime * 0.25f;
            m_controller.move(m_gravityVelocity * Vector3.down);
        }

        AlarmSprite.enabled = CurrentState == ScientistState.Fleeing;

        switch (CurrentState)
        {
            case ScientistState.Idle:
                UpdateIdle();
                break;
            case ScientistState.Wandering:
                UpdateWander();
                break;
            case ScientistState.Fleeing:
                UpdateFleeing();
                break;
            case ScientistState.Grasped:
                UpdateGrasped();
                break;
            case ScientistState.Eaten:
                UpdateEaten();
                break;
        }
    }

    Vector2 CurrentDir()
    {
        return m_animator.transform.localScale.x > 0.0f ? Vector2.right : Vector2.left;        
    }

    void SetDirection(bool _isRight)
    {
        m_animator.transform.localScale = new Vector3(_isRight ? 1 : -1, 1, 1);
    }

    void UpdateIdle()
    {
        m_animator.SetInteger("Animation", (int)ScientistState.Idle);

        m_stateTimer += Time.deltaTime;

        // m_stateTime starts at 0, so the first Idle frame already picks an action: a coin flip
        // between starting to wander and just turning, followed by a new wait of 0.5 to 3 seconds.
        if(m_stateTimer > m_stateTime)
        {
            if(Random.value > 0.5f)
            {
                bool isRight = Random.value > 0.5f;
                SetDirection(isRight);
                CurrentState = ScientistState.Wandering;
            }
            else
            {
                bool isRight = Random.value > 0.5f;
                SetDirection(isRight);
            }

            m_stateTime = UnityEngine.Random.Range(0.5f, 3.0f);
            m_stateTimer = 0.0f;
        }

        // Range is checked after the timer logic, so fleeing overrides a wander chosen on the same
        // frame.
        if(WithinPlayerRange())
        {
            CurrentState = ScientistState.Fleeing;
        }
    }

    void UpdateWander()
    {
        m_animator.SetInteger("Animation", (int)ScientistState.Wandering);

        m_stateTimer += Time.deltaTime;

        Vector3 currDir = CurrentDir();

        // move
        m_controller.move(currDir * Time.deltaTime * 2.0f);

        // end state
        if (m_stateTimer >= m_stateTime)
        {
            m_stateTimer = 0.0f;
            m_stateTime = UnityEngine.Random.Range(0.5f, 3.0f);
            CurrentState = ScientistState.Idle;
        }

        // Only the wander path plays this sound when fleeing begins.
        if(WithinPlayerRange())
        {
            KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.ScientistGrabbed);
            CurrentState = ScientistState.Fleeing;
        }
    }

    void UpdateFleeing()
    {
        // The tint pulses between white and red with |sin| of level time, repeating about every
        // 3.14 seconds.
        AlarmSprite.color = Color.Lerp(Color.white, Color.red, Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad)));
        float playerX = m_player.transform.position.x;
        float x = transform.position.x;

        // The timer is not reset when fleeing starts, so the first five-second check counts from
        // whatever value the previous state left.
        m_stateTimer += Time.deltaTime;

        // Faces away from the player: right when the player is to the left.
        bool directionIsRight = playerX < x;
        SetDirection(directionIsRight);

        m_animator.SetInteger("Animation", (int)ScientistState.Wandering);
        Vector3 currDir = CurrentDir();
        m_controller.move(currDir * Time.deltaTime * 4.0f);

        // Every five seconds, the scientist calms to Idle only if the player is out of range;
        // otherwise it runs for another five.
        if(m_stateTimer > 5.0f)
        {
            if(!WithinPlayerRange())
            {
                CurrentState = ScientistState.Idle;
                m_stateTimer = 0.0f;
                m_stateTime = UnityEngine.Random.Range(0.5f, 3.0f);
            }
            else
            {
                m_stateTimer = 0.0f;
            }            
        }
    }

    bool WithinPlayerRange()
    {
        return (transform.position - m_player.transform.position).magnitude < PlayerDetectionRadius;
    }

    void UpdateGrasped()
    {
        // Grasped plays the Fleeing animation, which fleeing itself does not use.
        m_animator.SetInteger("Animation", (int)ScientistState.Fleeing);
        // Update's gravity step runs before this, so the reset limits the next frame's fall to a
        // single small increment while the latch positions the body.
        m_gravityVelocity = 0.0f;
    }

    void UpdateEaten()
    {
        
    }

    /// <summary>
    /// PlayerMovement calls this when its latch hits this scientist.
    /// </summary>
    public void Grabbed()
    {
        CurrentState = ScientistState.Grasped;
    }
}
