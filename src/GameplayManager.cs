/*
 * Runs one level as a scene singleton. It counts sleeping stars and live balls, allows the
 * launcher to fire only when no ball is alive, passes full-moon events on to the launcher and the
 * moon, and ends the game when the last sleeping star wakes. It also runs the Escape pause menu by
 * setting Time.timeScale. Both volume settings are written to PlayerPrefs whenever play resumes or
 * the scene is left.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameplayManager : MonoBehaviour
{
    public static GameplayManager instance;
    private int starTotalCount;
    private int starActiveCount;
    private int ballCount;

    [SerializeField]
    private LauncherControls launcher;
    [SerializeField]
    private MoonBehaviour moon;

    [SerializeField]
    private TextMeshProUGUI victoryText;

    [SerializeField]
    private GameObject pauseCanvas;
    [SerializeField]
    private Slider musicSlider;
    [SerializeField]
    private Slider sfxSlider;
    private bool isPaused;

    private void Awake()
    {
        // A duplicate manager destroys its own object, but the counters below are still reset on
        // that instance.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
        starTotalCount = 0;
        starActiveCount = 0;
        ballCount = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        victoryText.enabled = false;
        Unpause();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(isPaused)
            {
                Unpause();
            }
            else
            {
                Pause();
            }
        }
    }

    private void EndGame()
    {
        ScoreCounter.instance.SetScoreMutable(false);
        launcher.SetControllable(false);
        SFXManager.instance.PlayNotif();
        victoryText.enabled = true;
        Debug.Log("Game won!");
    }

    public void IncrementBalls()
    {
        ballCount++;
        // The count is always above zero after the increment, so each new ball makes the launcher
        // unavailable until DecrementBalls brings the count back to zero. With two balls alive,
        // the count goes 2, then 1 with the launcher still blocked, then 0 when it is freed.
        if(ballCount > 0)
        {
            launcher.SetAvailable(false);
        }
    }

    public void DecrementBalls()
    {
        ballCount--;
        // Clamping at zero stops extra decrements from driving the count negative, so the next
        // ball still blocks the launcher.
        if(ballCount <= 0)
        {
            ballCount = 0;
            launcher.SetAvailable(true);
        }
    }

    public void QueueMoonMagicBall()
    {
        launcher.QueueMagic();
    }

    public void ResetMoon()
    {
        moon.Reset();
    }

    public void IncrementStars()
    {
        starTotalCount++;
        starActiveCount++;
    }

    public void SubtractActiveStar()
    {
        starActiveCount--;
        // Stars that start awake never call IncrementStars, so only sleeping stars are counted.
        // With three sleeping stars, the third wake ends the game.
        if (starActiveCount == 0)
        {
            EndGame();
        }
    }

    public void Pause()
    {
        SFXManager.instance.PlayMenuClick();
        isPaused = true;
        // A time scale of zero halts physics and scaled-time movement. Update still reads input,
        // so the launcher is also made uncontrollable.
        Time.timeScale = 0;
        launcher.SetControllable(false);
        pauseCanvas.SetActive(true);
        // The sliders are refreshed from the managers' current volumes each time the menu opens.
        musicSlider.value = MusicManager.instance.GetMusicVolume();
        sfxSlider.value = SFXManager.instance.GetSFXVolume();
    }

    public void Unpause()
    {
        // Volumes are persisted first, so slider changes made in the menu are saved when play
        // resumes. Start also goes through this path.
        FlushSettings();
        isPaused = false;
        Time.timeScale = 1;
        launcher.SetControllable(true);
        pauseCanvas.SetActive(false);
    }

    public void ReturnToTitle()
    {
        SFXManager.instance.PlayMenuClick();
        // Time.timeScale is global, so it is reset to 1 before loading. Otherwise the next scene
        // would start frozen.
        isPaused = false;
        Time.timeScale = 1;
        FlushSettings();
        SceneManager.LoadScene(0);
    }

    public void QuitGame()
    {
        SFXManager.instance.PlayMenuClick();
        isPaused = false;
        Time.timeScale = 1;
        FlushSettings();
        Application.Quit(0);
    }

    private void FlushSettings()
    {
        float curMusicVol = MusicManager.instance.GetMusicVolume();
        float curSFXVol = SFXManager.instance.GetSFXVolume();
        // These keys match the ones MusicManager and SFXManager read when they start.
        PlayerPrefs.SetFloat("musicVolume", curMusicVol);
        PlayerPrefs.SetFloat("sfxVolume", curSFXVol);
    }

    public void RelaySetMusicVolume(float musicVol)
    {
        // Lets a slider in this scene reach the MusicManager singleton, which updates both the
        // stored value and the live AudioSource.
        MusicManager.instance.SetMusicVolume(musicVol);
    }

}
