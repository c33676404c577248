/*
 * A turret that cycles between Idle and Scanning on timers while the player is away, sweeping its
 * Turret transform in a random direction while scanning. After each mode update, a distance check
 * forces Tracking whenever the player is within ScanRadius and drops back to Idle once the player
 * leaves, so the new mode takes effect on the next frame. Tracking turns toward the player and
 * fires a LaserShotComponent whenever the reload timer has run out. Damage lowers Health, and Kill
 * destroys only the Turret child and sets m_destroyed, which stops Update for good.
 */
using UnityEngine;

public class LaserTurretComponent : MonoBehaviour 
{
	public Transform Base;
	public Transform Turret;
	public LaserShotComponent LaserShotPrefab;
	public GameObject LaserShotFlareFX;
	public GameObject HitFX;
	public GameObject KilledFX;

	public enum TurretMode
	{
		Idle,
		Scanning,
		Tracking
	}

	public TurretMode CurrentMode;

	private bool m_scanningClockwise; // Clockwise means positive angles
	private float m_timeInState;
	/// <summary>
	/// Seconds until the next shot. It counts down every frame in any mode, so a shot can be ready
	/// the moment tracking starts.
	/// </summary>
	private float m_reloadTimer;

	public int Health = 3;
	public float TimeIdle = 1f;
	public float TimeScanning = 3f;
	public float ScanningSpeed = 25f;
	public float TrackingSpeed = 50f;
	/// <summary>
	/// Seconds between shots; 0.33 gives about three shots per second.
	/// </summary>
	public float RateOfFire= 0.33f;
	public float ScanRadius = 15f;
	public float LaserSpeed = 5f;

	private PlayerMovement m_player;
	private bool m_destroyed;

	/// <summary>
	/// Draws ScanRadius in the Scene view.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, ScanRadius);
		Gizmos.color = Color.white;
	}

	void Start () 
	{
		CurrentMode = TurretMode.Idle;
		m_player = FindObjectOfType<PlayerMovement>();
	}

	void Update ()
	{
		if(m_destroyed)
		{
			return;
		}

		if(m_reloadTimer>0f)
		{
			m_reloadTimer-=Time.deltaTime;
		}

		switch(CurrentMode)
		{
		case TurretMode.Idle: 
			UpdateIdle();
			break;

		case TurretMode.Scanning:
			UpdateScanning();
			break;

		case TurretMode.Tracking:
			UpdateTracking();
			break;
		}

		Vector2 toPlayer = m_player.transform.position- transform.position;
		float distanceToPlayer = toPlayer.magnitude;
		if(distanceToPlayer < ScanRadius)
		{
			CurrentMode = TurretMode.Tracking;
		}
		else if(CurrentMode == TurretMode.Tracking)
		{
			CurrentMode = TurretMode.Idle;
			// Resets the timer so Idle waits its full TimeIdle. Entering Tracking does not reset
			// it.
			m_timeInState = 0f;
		}
	}

	private void UpdateIdle()
	{
		m_timeInState += Time.deltaTime;
		if(m_timeInState >= TimeIdle)
		{
			m_timeInState = 0f;
			// Picks a sweep direction at random, with equal odds either way.
			m_scanningClockwise = Random.value>0.5f;
			CurrentMode = TurretMode.Scanning;
		}
	}

	private void UpdateScanning()
	{
		m_timeInState += Time.deltaTime;
		if(m_timeInState >= TimeScanning)
		{
			m_timeInState = 0f;
			CurrentMode = TurretMode.Idle;
		}

		float scanDirection = m_scanningClockwise ? 1 : -1;
		// Sweeps at ScanningSpeed degrees per second, for example 25 * 3 = 75 degrees over one
		// default scan.
		Turret.Rotate(0f, 0f, ScanningSpeed  * Time.deltaTime * scanDirection);
	}

	private void UpdateTracking()
	{
		Vector2 toPlayer = m_player.transform.position- transform.position;
		// The barrel points along the turret's negative up axis, since shots fly along -up, so 90
		// degrees is added to the angle toward the player.
		float targetAngleZ = 90 + Mathf.Rad2Deg * Mathf.Atan2(toPlayer.y, toPlayer.x);
		float turretCurrentAngleZ = Turret.rotation.eulerAngles.z;
		float angleZ = Mathf.MoveTowardsAngle(turretCurrentAngleZ, targetAngleZ, TrackingSpeed * Time.deltaTime);
		Turret.rotation =  Quaternion.Euler(0, 0, angleZ);

		if(CanFire()) 
		{
			Fire();
		}
	}

	private void Fire()
	{
		m_reloadTimer = RateOfFire;
		// Spawns one unit out along the barrel.
		Vector3 pos = Turret.position - Turret.transform.up;
		var shot = Instantiate(LaserShotPrefab, pos, Turret.rotation);
		shot.Velocity = Turret.transform.up * -LaserSpeed;
		Instantiate(LaserShotFlareFX, pos, Quaternion.identity);
		KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.TurretFire);
	}

	private bool CanFire()
	{
		return m_reloadTimer <= 0f;
	}

	public void Damage()
	{
		if(m_destroyed) 
		{
			return;
		}
		Instantiate(HitFX,transform.position,Quaternion.identity);
		Health--;

		// With Health 3 the third hit kills, and the m_destroyed guard ignores any hits after
		// that.
		if(Health <= 0)
		{
			Kill();
		}
	}

	void Kill()
	{
		if(m_destroyed)
		{
			return;
		}

		Instantiate(KilledFX, transform.position, Quaternion.identity);
		// Only the rotating part is destroyed; the base and this component stay in the scene.
		Destroy(Turret.gameObject);
		m_destroyed = true;
		KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.ExplodeBig);
	}
}
