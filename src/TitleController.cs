/*
 * Title-screen input. E quits and the keys 1 to 4 load the scene at that build index, each after a
 * sound and a real-time delay. C toggles the credits panel with a click. The else-if chain handles
 * at most one key per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleController : MonoBehaviour
{

    [SerializeField]
    private GameObject creditsPanel;
    [SerializeField]
    private float sceneChangeDelay;
    bool creditsUp;

    // Start is called before the first frame update
    void Start()
    {
        // Hides the panel at start so the credits always begin closed, whatever state the scene
        // was saved in.
        HideCredits();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            StartCoroutine(ExitGameRoutine());
        }
        else if (Input.GetKeyDown(KeyCode.C))
        {
            if (creditsUp)
            {
                HideCredits();
            }
            else
            {
                ShowCredits();
            }
            // The click plays for both opening and closing the credits.
            SFXManager.instance.PlayMenuClick();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            StartCoroutine(NextSceneRoutine(1));
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            StartCoroutine(NextSceneRoutine(2));
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            StartCoroutine(NextSceneRoutine(3));
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            StartCoroutine(NextSceneRoutine(4));
        }
    }

    private void ShowCredits()
    {
        creditsUp = true;
        creditsPanel.SetActive(true);
    }

    private void HideCredits()
    {
        creditsUp = false;
        creditsPanel.SetActive(false);
    }

    private IEnumerator ExitGameRoutine()
    {
        SFXManager.instance.PlayStarHit();
        // A real-time wait counts down regardless of Time.timeScale.
        yield return new WaitForSecondsRealtime(sceneChangeDelay);
        Application.Quit();
        yield return null;
    }

    private IEnumerator NextSceneRoutine(int i)
    {
        SFXManager.instance.PlayStarWake();
        yield return new WaitForSecondsRealtime(sceneChangeDelay);
        // The pressed number is used directly as the build index of the scene to load.
        SceneManager.LoadScene(i);
        yield return null;
    }

}
