/*
 * Controls the title screen. Start initialises every JamChain in the scene, and Escape quits. The
 * first other key press plays StartSound and fires the animator's Started trigger exactly once.
 * Begin loads the scene named by Level.
 */
using UnityEngine;

public class StartGameFromMenui : MonoBehaviour
{
    Animator m_animator;
    public AudioClip StartSound;
    public AudioSource Source;

	// Use this for initialization
	void Start ()
    {
        m_animator = GetComponent<Animator>();
        var jamChains = FindObjectsOfType<JamChain>();
        foreach(var jamChain in jamChains)
        {
            jamChain.Initialise();
        }
	}

    bool m_starting = false;

    public string Level = "Level1";

	// Update is called once per frame
	void Update () 
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }else if(Input.anyKeyDown && !m_starting)
        {
            Source.PlayOneShot(StartSound);
            m_animator.SetTrigger("Started");
            m_starting = true;
        }
	}

    void Begin()
    {
        Application.LoadLevel(Level);
    }
}
