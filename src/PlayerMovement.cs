/*
 * Drives the player. Each frame it eases movement toward the input axes, then runs one step of a
 * three-state latch machine (Off, Firing, Grabbing). That machine shoots LatchAnchor toward the
 * mouse, reacts to whatever the ray hits, and reels grabbed scientists in to be eaten. The three
 * step methods hand state to each other through CurrentLatchMode, CurrentLatchDistance,
 * m_currentLatchDirection and m_currentGrabTarget. Deathwall contact reported by the
 * CharacterController2D events kills the player through GameLogic, and Push lets other components
 * shove the player once per frame.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public enum LatchMode
    {
        Off,
        Firing,
        Grabbing
    }
    const int InteractableLayer = 16;

    public GameObject LatchAnchor;
    public float LatchDistance = 5.0f;
    public JamChain LatchChain;
    public Transform Head;
    public SpriteRenderer HeadSprite;
    public Sprite NormalHeadSprite;
    public Sprite MouthOpenHeadSprite;

    private Vector2 m_velocity;

    public LayerMask SolidLayers;

    public bool ButtonDown;

    public Camera InputCamera;

    /// <summary>
    /// Current latch length along m_currentLatchDirection. It grows at 10 units per second while
    /// firing and shrinks at the same rate while reeling, and is clamped to at most LatchDistance.
    /// </summary>
    public float CurrentLatchDistance = 0.0f;
    /// <summary>
    /// Push sets this and Update clears it at its end, so at most one push is applied between two
    /// runs of this Update.
    /// </summary>
    bool m_hasBeenPushedThisFrame = false;

    public GameObject CrunchFX;

    public LatchMode CurrentLatchMode = LatchMode.Off;
    Vector2 m_currentLatchDirection;
    CharacterController2D m_characterController;

    /// <summary>
    /// Object pulled in while Grabbing; null means the latch is hooked onto plain solid geometry.
    /// </summary>
    GameObject m_currentGrabTarget;
    GameLogic m_gameLogic;

    /// <summary>
    /// Editor gizmo: marks the mouse in InputCamera world space and draws the latch's current
    /// direction and length.
    /// </summary>
    void OnDrawGizmos()
    {
        Vector3 mousePos = Input.mousePosition;
        Vector3 roomPos = InputCamera.ScreenToWorldPoint(mousePos);
        Gizmos.DrawWireSphere(roomPos, 0.5f);

        Gizmos.DrawLine(transform.position, (Vector2)transform.position + (m_currentLatchDirection * CurrentLatchDistance));
    }

    void Start()
    {
        m_characterController = GetComponent<CharacterController2D>();
        m_gameLogic = FindObjectOfType<GameLogic>();
        // The CharacterController2D must exist by Start; OnDestroy removes the same handlers so
        // the controller stops calling into a destroyed component.
        m_characterController.onControllerCollidedEvent += HandleCollision;
        m_characterController.onTriggerEnterEvent += HandleTriggerEnter;
    }

    void OnDestroy()
    {
        m_characterController.onControllerCollidedEvent -= HandleCollision;
        m_characterController.onTriggerEnterEvent -= HandleTriggerEnter;
    }

    void HandleTriggerEnter(Collider2D _collider)
    {
        // The trigger path needs both layer 16 and the tag, while the collision path below checks
        // only the tag.
        if(_collider.gameObject.layer == InteractableLayer && _collider.tag == "Deathwall")
        {
            m_gameLogic.KillPlayer();
        }
    }

    void HandleCollision(RaycastHit2D _hit)
    {
        if(_hit.collider.gameObject.tag == "Deathwall")
        {
            m_gameLogic.KillPlayer();
        }
    }

    void Update()
    {
        // The chain is moved to the player first, so UpdateGrabbing's anchor distance check
        // measures from the player's current position.
        LatchChain.transform.position = transform.position;
        UpdateControls();
        // The button is sampled before the latch step, and any mode change a step makes is acted
        // on by the next frame's switch.
        ButtonDown = Input.GetMouseButton(0);

        switch (CurrentLatchMode)
        {
            case LatchMode.Off:
                UpdateLatchModeOff();
                break;
            case LatchMode.Firing:
                UpdateLatching();
                break;
            case LatchMode.Grabbing:
                UpdateGrabbing();
                break;
        }

        m_hasBeenPushedThisFrame = false;
    }    

    void UpdateControls()
    {
        // movement
        float dx = Input.GetAxis("Horizontal");
        float dy = Input.GetAxis("Vertical");

        Vector2 wantedVelocity = new Vector2(dx, dy) * 3.5f;

        // Exponential easing: with deltaTime 0.02 the factor is 0.1, so from rest with dx = 1 the
        // x speed becomes 0.35 on the first frame and closes 10 percent of the remaining gap on
        // each such frame.
        m_velocity.x = Mathf.Lerp(m_velocity.x, wantedVelocity.x, Time.deltaTime * 5.0f);
        m_velocity.y = Mathf.Lerp(m_velocity.y, wantedVelocity.y, Time.deltaTime * 5.0f);

        m_characterController.move(m_velocity * Time.deltaTime);

        // Facing changes only on nonzero horizontal input, so the head keeps its last facing when
        // there is no input.
        if (dx > 0.0f)
        {
            Head.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else if (dx < 0.0f)
        {
            Head.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        }
    }

    void UpdateLatchModeOff()
    {
        LatchChain.Constriction = 0.1f;
        HeadSprite.sprite = NormalHeadSprite;

        LatchAnchor.transform.position = transform.position + Vector3.forward * 0.1f;

        if (ButtonDown)
        {
            Vector3 mousePos = Input.mousePosition;
            // The mouse is converted through InputCamera, then shifted by the offset from
            // InputCamera to Camera.main, so the aim point is relative to the main camera.
            Vector3 roomPos = InputCamera.ScreenToWorldPoint(mousePos) + (Camera.main.transform.position - InputCamera.transform.position);

            Vector3 rayDir = (roomPos - transform.position).normalized;

            FireLatchAtDirection(rayDir);
        }                            
    }

    /// <summary>
    /// Starts a shot: the length resets to zero and Constriction goes to 1, where it stays until a
    /// later step changes it.
    /// </summary>
    void FireLatchAtDirection(Vector3 _rayDir)
    {
        KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.LaunchTentacle);

        m_currentLatchDirection = new Vector2(_rayDir.x, _rayDir.y).normalized;
        CurrentLatchDistance = 0.0f;
        LatchChain.Constriction = 1.0f;

        CurrentLatchMode = LatchMode.Firing;
    }

    void UpdateLatching()
    {
        HeadSprite.sprite = NormalHeadSprite;
        Vector3 mousePos = Input.mousePosition;
        // While firing, the direction keeps following the mouse, so the extending latch can be
        // swept around.
        Vector3 roomPos = InputCamera.ScreenToWorldPoint(mousePos) + (Camera.main.transform.position - InputCamera.transform.position);

        Vector3 rayDir = (roomPos - transform.position).normalized;

        m_currentLatchDirection = new Vector2(rayDir.x, rayDir.y).normalized;

        // At 10 units per second, the default LatchDistance of 5 is reached after half a second
        // and the length then stays clamped.
        CurrentLatchDistance += 10.0f * Time.deltaTime;
        CurrentLatchDistance = Mathf.Clamp(CurrentLatchDistance, 0, LatchDistance);

        LatchAnchor.transform.position = (transform.position + (Vector3)m_currentLatchDirection * CurrentLatchDistance) + (Vector3.forward * 0.1f);

        // The ray covers only the current length, so a hit is found only once the latch has
        // extended that far.
        RaycastHit2D raycast = Physics2D.Raycast(transform.position, m_currentLatchDirection, CurrentLatchDistance, SolidLayers);

        if(raycast.collider != null)
        {
            LatchAnchor.transform.position = new Vector3(raycast.point.x, raycast.point.y, 0.1f);
            Scientist scientist = raycast.collider.gameObject.GetComponent<Scientist>();
            bool isDeathWall = raycast.collider.gameObject.tag == "Deathwall";
            // Turrets are looked up on the hit collider's parent, not on the collider itself.
            LaserTurretComponent turret = raycast.collider.gameObject.transform.parent != null ? raycast.collider.gameObject.transform.parent.GetComponent<LaserTurretComponent>() : null;
            ExplosiveBox explosiveBox = raycast.collider.gameObject.GetComponent<ExplosiveBox>();
            BossMissile missile = raycast.collider.gameObject.GetComponent<BossMissile>();
            // Reactions are chosen in priority order: scientist, turret, explosive box, missile,
            // deathwall, then any other solid.
            if(scientist != null)
            {
                CurrentLatchMode = LatchMode.Grabbing;
                m_currentGrabTarget = scientist.gameObject;
                scientist.Grabbed();
                KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.ScientistGrabbed);
            }
            else if (turret != null)
            {
                // Turret, box and missile hits each end the shot at once, resetting the length
                // after their effect is applied.
                CurrentLatchMode = LatchMode.Off;
                CurrentLatchDistance = 0;
                turret.Damage();
                KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.TurretHit);
            }
            else if( explosiveBox != null)
            {
                CurrentLatchMode = LatchMode.Off;
                CurrentLatchDistance = 0;
                explosiveBox.PrepareToKill();
                KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.TurretHit);
            }
            else if( missile != null)
            {
                CurrentLatchMode = LatchMode.Off;
                CurrentLatchDistance = 0;
                missile.FlipDirection();
                KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.TurretHit);
            }
            else if(isDeathWall)
            {
                CurrentLatchMode = LatchMode.Off;
                CurrentLatchDistance = 0;
            }
            else
            {
                // Any other solid: the anchor stays at the hit point, and Grabbing holds it there
                // with no target.
                m_currentGrabTarget = null;
                CurrentLatchMode = LatchMode.Grabbing;
                KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.TurretHit);
            }
        }

        // Releasing the button cancels the latch after hit handling, overriding a Grabbing set on
        // this same frame.
        if(ButtonDown == false)
        {
            CurrentLatchMode = LatchMode.Off;
        }
    }

    void UpdateGrabbing()
    {        
        if(m_currentGrabTarget == null)
        {
            // Hooked on geometry, the latch holds until the button is released or the player is
            // more than LatchDistance from the anchor. This path returns before Constriction is
            // set, so it keeps the 1.0 set when firing.
            if(ButtonDown == false || (LatchAnchor.transform.position - LatchChain.transform.position).magnitude > LatchDistance)
            {
                CurrentLatchDistance = 0;
                CurrentLatchMode = LatchMode.Off;
            } 
            return;
        }
        // Reeling uses the direction frozen on the last firing frame; the 0.1 floor keeps the
        // length above zero while a target is held.
        CurrentLatchDistance -= 10.0f * Time.deltaTime;
        CurrentLatchDistance = Mathf.Clamp(CurrentLatchDistance, 0.1f, LatchDistance);

        LatchAnchor.transform.position = (transform.position + (Vector3)m_currentLatchDirection * CurrentLatchDistance) + (Vector3.forward * 0.1f);
        m_currentGrabTarget.transform.position = LatchAnchor.transform.position;

        // The mouth opens below a length of 1.5, and the target is eaten at 0.5 or less.
        HeadSprite.sprite = CurrentLatchDistance < 1.5f ? MouthOpenHeadSprite : NormalHeadSprite;

        // munch!
        if(CurrentLatchDistance <= 0.5f)
        {
            // Only a target with a Scientist component is eaten; any other target stays held at
            // the 0.1 floor.
            Scientist scientist = m_currentGrabTarget.GetComponent<Scientist>();
            if(scientist != null)
            {
                // gulp!
                GameObject.Destroy(scientist.gameObject);

                m_currentGrabTarget = null;

                CurrentLatchMode = LatchMode.Off;

                Instantiate(CrunchFX, transform.position + Vector3.back, Quaternion.identity);
                m_gameLogic.NotifyScientistEaten();
            }
        }

        // Example: at length 2.5 of 5, Constriction is lerp(0.1, 1, 0.5) = 0.55, and it falls
        // toward 0.1 as the target nears.
        LatchChain.Constriction = Mathf.Lerp(0.1f, 1.0f, (CurrentLatchDistance) / LatchDistance);
    }

    /// <summary>
    /// Moves the player by _pushVector scaled by deltaTime. Later calls before the next end of
    /// Update are ignored, so overlapping pushers cannot stack.
    /// </summary>
    public void Push(Vector3 _pushVector)
    {
        if(m_hasBeenPushedThisFrame)
        {
            return;
        }
        m_characterController.move(_pushVector * Time.deltaTime);

        m_hasBeenPushedThisFrame = true;
    }
}
