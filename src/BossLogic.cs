/*
 * Drives a boss through a timed cycle: it bobs up and down for 3 seconds, fires lasers for 5,
 * charges for 2 and launches a missile, then waits until that missile reports its destruction
 * before bobbing again. Every frame, whatever the state, the gun turns toward the player and the
 * head and gun tint toward red as Health drops. DifficultyT is derived from Health and scales bob
 * speed, fire rate and missile speed. Damage is called by BossMissile when it hits a boss, and the
 * fight ends when Health reaches zero.
 */
using UnityEngine;

public partial class BossLogic : MonoBehaviour 
{
	public SpriteRenderer HeadRenderer;
	public SpriteRenderer GunRenderer;

	public Transform Gun;
	public LaserShotComponent LaserShotPrefab;
	public GameObject LaserShotFlareFX;

	public GameObject MissileFireFX;
	public BossMissile MissilePrefab;
	public SpriteRenderer MissileChargeFX;

	public GameObject BossExplodeFX;

	/// <summary>
	/// The missile launched last; it is given this boss as Owner so it can call back through
	/// NotifyMissileDestroyed.
	/// </summary>
	private BossMissile m_currentMissile;
	private GameLogic m_gameLogic;

	public enum BossState
	{
		Wobble,
		ShootingLaser,
		FireMissile,
		WaitMissileResult,
		Destroyed
	}

	public BossState CurrentState;

	private float m_stateTimer = 0f;
	private float m_sineTimer = 0f;
	private float m_reloadTime;
	private PlayerMovement m_player;
	/// <summary>
	/// Starts at 3, so DifficultyT begins at 0.4 rather than 0.
	/// </summary>
	public int Health = 3;

	void Start () 
	{
		var chains= GetComponentsInChildren<JamChain>();
		foreach(var chain in chains)
		{
			chain.Initialise();
		}
		m_player = FindObjectOfType<PlayerMovement>();
		m_gameLogic = FindObjectOfType<GameLogic>();
	}

	void Update () 
	{
		Color damageColor = Color.Lerp(Color.white, Color.red, DifficultyT());
		HeadRenderer.color = damageColor;
		GunRenderer.color = damageColor;

		Vector2 toPlayer = m_player.transform.position - Gun.transform.position;
		// The barrel points along the gun's negative right axis, since shots and missiles fly
		// along -right, so 180 degrees is added to the angle toward the player.
		float targetAngleZ = 180 + Mathf.Rad2Deg * Mathf.Atan2(toPlayer.y, toPlayer.x);
		float gunCurrentAngleZ = Gun.transform.rotation.eulerAngles.z;
		// Turns at most 100 degrees per second and takes the shorter way round.
		float angleZ = Mathf.MoveTowardsAngle(gunCurrentAngleZ, targetAngleZ, 100f * Time.deltaTime);
		Gun.rotation =  Quaternion.Euler(0, 0, angleZ);

		MissileChargeFX.enabled = ( CurrentState == BossState.FireMissile);
		switch(CurrentState)
		{
		case BossState.Wobble:
			UpdateWobble();
			break;

		case BossState.ShootingLaser: 
			UpdateShootLaser();
			break;

		case BossState.FireMissile:
			UpdateFireMissile();
			break;

		case BossState.WaitMissileResult:
			UpdateWaitMissileResult();
			break;

		case BossState.Destroyed:
			UpdateDestroyed();
			break;
		}
	}

	private void UpdateWobble()
	{
		// At Health 3, DifficultyT is 0.4 and speed is 1 + 3 * 0.4 = 2.2, so one full bob takes
		// about 2.9 seconds.
		float speed = Mathf.Lerp(1f, 4f, DifficultyT());
		m_sineTimer += Time.deltaTime * speed;
		// Bobs between y = -11 and y = -4 around a centre of -7.5.
		float targetY = -7.5f + Mathf.Sin(m_sineTimer) * 3.5f;
		transform.position = new Vector3(transform.position.x, targetY, transform.position.z);

		m_stateTimer+= Time.deltaTime;
		if(m_stateTimer>=3f)
		{
			m_stateTimer = 0f;
			CurrentState = BossState.ShootingLaser;
		}
	}

	private float DifficultyT()
	{
		// Maps Health 5 to 0 and Health 0 to 1. Health 3 gives 1 - 0.6 = 0.4, and Health 1 gives
		// 0.8.
		return (1f-Health*1f/5f);
	}

	private void Fire()
	{
		// Sets the delay before the next shot. At DifficultyT 0.4 it is 0.5 - 0.35 * 0.4 = 0.36
		// seconds.
		m_reloadTime = Mathf.Lerp(0.5f, 0.15f,DifficultyT());
		// Spawns two units out along the barrel.
		Vector3 pos = Gun.position + Gun.transform.right * -2f;
		var shot = Instantiate(LaserShotPrefab, pos, Gun.rotation * Quaternion.Euler(0, 0, 90));
		shot.Velocity = Gun.transform.right * -7f;
		Instantiate(LaserShotFlareFX, pos + Vector3.back * 5, Quaternion.identity);
		KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.TurretFire);
	}

	private bool CanFire()
	{
		return m_reloadTime <= 0f;
	}

	private void UpdateShootLaser()
	{
		// The reload timer starts at 0, so the first frame of the first volley fires at once.
		m_reloadTime -= Time.deltaTime;
		if(CanFire()) 
		{
			Fire();
		}

		m_stateTimer += Time.deltaTime;
		if(m_stateTimer>=5f)
		{
			CurrentState = BossState.FireMissile;
			m_stateTimer = 0f;
			KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.Charger);
		}
	}

	private void UpdateFireMissile()
	{
		m_stateTimer += Time.deltaTime;
		// Charge progress over 2 seconds, clamped to 1. It moves the sprite from small and black
		// to large and red.
		float tChargeUp = Mathf.Clamp01(m_stateTimer / 2f);
		MissileChargeFX.color = Color.Lerp(Color.black, Color.red, tChargeUp);
		MissileChargeFX.transform.localScale = Vector3.Lerp(Vector3.one * 0.1f, Vector3.one * 2f, tChargeUp);

		if(tChargeUp >= 1f)
		{
			KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.BossMissile);
			m_currentMissile = Instantiate(MissilePrefab, MissileChargeFX.transform.position, Gun.rotation);
			Instantiate(MissileFireFX, MissileChargeFX.transform.position, Quaternion.identity);
			m_currentMissile.Owner = this;
			// Launch speed along the barrel is 4 + 6 * 0.4 = 6.4 at Health 3.
			m_currentMissile.Velocity = Gun.transform.right * -Mathf.Lerp(4f, 10f, DifficultyT());
			CurrentState = BossState.WaitMissileResult;
			m_stateTimer = 0f;
		}
	}

	private void UpdateWaitMissileResult()
	{

	}

	/// <summary>
	/// Idle too: nothing sets Destroyed, since Damage destroys the boss when its Health reaches 0.
	/// </summary>
	private void UpdateDestroyed()
	{

	}

	/// <summary>
	/// Ignored unless the boss is waiting on a missile. It returns the boss to Wobble, and the
	/// state timer was already zeroed at launch.
	/// </summary>
	public void NotifyMissileDestroyed()
	{
		if(CurrentState == BossState.WaitMissileResult)
		{
			CurrentState = BossState.Wobble;
		}
	}

	public void Damage()
	{
		Health--;
		KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.ExplodeBig);
		// Tested for exactly 0, so from the starting Health of 3 the boss is removed on the third
		// hit, and GameLogic is told the player reached the exit.
		if(Health == 0)
		{
			Instantiate(BossExplodeFX, transform.position, Quaternion.identity);
			m_gameLogic.PlayerReachedExit();
			KingAudio.Instance.Source.PlayOneShot(KingAudio.Instance.BossDestroyed);
			Destroy(gameObject);
		}
	}
}
