/*
 * Plays one-shot sound effects through a single AudioSource at a shared volume, as a singleton
 * that other scripts call directly. The volume comes from PlayerPrefs when a value is saved.
 * Otherwise the inspector value is written there.
 */
using UnityEngine;

public class SFXManager : MonoBehaviour
{
    public static SFXManager instance;
    [SerializeField]
    private float sfxVolume;
    private AudioSource thisSource;
    [SerializeField]
    private AudioClip starWake;
    [SerializeField]
    private AudioClip starHit;
    [SerializeField]
    private AudioClip ballHit;
    [SerializeField]
    private AudioClip notif;
    [SerializeField]
    private AudioClip menuClick;


    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
        thisSource = gameObject.GetComponent<AudioSource>();
        // Awake reads the saved volume, defaulting to the inspector value, so sounds played before
        // Start already use it. Start repeats the lookup and writes the key if it is missing.
        sfxVolume = PlayerPrefs.GetFloat("sfxVolume", sfxVolume);
    }

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.HasKey("sfxVolume"))
        {
            sfxVolume = PlayerPrefs.GetFloat("sfxVolume");
        }
        else
        {
            PlayerPrefs.SetFloat("sfxVolume", sfxVolume);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetSFXVolume(float vol)
    {
        // Affects only clips played after this call, because each PlayOneShot passes sfxVolume as
        // its volume scale.
        sfxVolume = vol;
    }
    public float GetSFXVolume() { return sfxVolume; }

    public void PlayStarWake()
    {
        // PlayOneShot lets several clips overlap on the one source.
        thisSource.PlayOneShot(starWake, sfxVolume);
    }

    public void PlayStarHit()
    {
        thisSource.PlayOneShot(starHit, sfxVolume);
    }

    public void PlayBallHit()
    {
        thisSource.PlayOneShot(ballHit, sfxVolume);
    }

    public void PlayNotif()
    {
        thisSource.PlayOneShot(notif, sfxVolume);
    }

    public void PlayMenuClick()
    {
        thisSource.PlayOneShot(menuClick, sfxVolume);
    }

}
