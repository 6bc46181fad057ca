/*
 * Keeps one music AudioSource and its volume alive across scene loads. On start it loads the saved
 * volume from PlayerPrefs, or saves the inspector value if no key exists. GameplayManager reads
 * and sets this volume for the pause menu.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;
    private AudioSource thisSource;
    [SerializeField]
    private float musicVolume;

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
        // Marks the object to survive scene loads, so the music continues from title to level and
        // back.
        DontDestroyOnLoad(gameObject);
        thisSource = gameObject.GetComponent<AudioSource>();
    }

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.HasKey("musicVolume"))
        {
            musicVolume = PlayerPrefs.GetFloat("musicVolume");
        }
        else
        {
            PlayerPrefs.SetFloat("musicVolume", musicVolume);
        }
        // Applies the chosen volume to the AudioSource so it takes effect immediately.
        SetMusicVolume(musicVolume);
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public float GetMusicVolume()
    {
        return musicVolume;
    }
    public void SetMusicVolume(float vol)
    {
        musicVolume = vol;
        // The stored value and the live AudioSource volume are always set together.
        thisSource.volume = vol;
    }
}
