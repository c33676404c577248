/*
 * Holds the game's sound clips and one AudioSource. Other scripts play sounds by calling
 * KingAudio.Instance.Source.PlayOneShot with one of these clips.
 */
using UnityEngine;

public class KingAudio : MonoBehaviour
{
    public AudioClip LaunchTentacle;
	public AudioClip Scoff;
	public AudioClip Touch;
	public AudioClip Death;
	public AudioClip TurretFire;
	public AudioClip TurretHit;
	public AudioClip ExplodeSmall;
	public AudioClip ExplodeBig;
	public AudioClip Sizzle;
	public AudioClip BossMissile;
	public AudioClip BossDestroyed;
	public AudioClip Teleporter;
	public AudioClip TeleportActive;
	public AudioClip ScientistGrabbed;
	public AudioClip Charger;

    public static KingAudio Instance;

    public AudioSource Source;

    void Awake()
    {
		// Set in Awake so it is ready before other scripts run Start. If several instances exist,
		// the one that wakes last is kept.
		Instance = this;
		Source = GetComponent<AudioSource>();
    }

	void OnDestroy()
	{
		// Cleared on destruction, so Instance is null afterwards.
		Instance = null;
	}
}
