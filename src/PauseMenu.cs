/*
 * Runs the in-race pause menu: Escape freezes time and shows the panel unless the race is
 * finished, and each button restores the saved time scale before resuming, reloading or loading
 * the garage. Steering sensitivity is shared between the slider, the player's RacerController and
 * PlayerPrefs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenu;
    public Text exitLoadingText;
    public Text steerText;
    public Slider steerSlider;

    [HideInInspector]
    public bool isFinished;

    public string garageName = "Garage";

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        // An unset key reads as 0, which the slider clamps to its minimum.
        steerSlider.value = PlayerPrefs.GetFloat("MaxSteer");
        GameObject.FindGameObjectWithTag("Player").GetComponent<RacerController>().maxSteer = steerSlider.value;
        steerText.text = Mathf.Floor(steerSlider.value).ToString();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause();
        }
    }

    public void Resume()
    {
        pauseMenu.SetActive(false);

        // A saved scale of 0 or none would leave the game frozen, so 2 is used instead.
        if (PlayerPrefs.GetFloat("TimeScale") != 0)
        {
            Time.timeScale = PlayerPrefs.GetFloat("TimeScale");
        }

        else
        {
            Time.timeScale = 2.0f;
        }
    }

    public void Retry()
    {
        if (PlayerPrefs.GetFloat("TimeScale") != 0)
        {
            Time.timeScale = PlayerPrefs.GetFloat("TimeScale");
        }

        else
        {
            Time.timeScale = 2.0f;
        }

        // Time.timeScale persists across scene loads, so restoring it first keeps the new scene
        // from starting frozen.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Exit()
    {
        if (PlayerPrefs.GetFloat("TimeScale") != 0)
        {
            Time.timeScale = PlayerPrefs.GetFloat("TimeScale");
        }

        else
        {
            Time.timeScale = 2.0f;
        }

        exitLoadingText.text = "Please Wait...";
        SceneManager.LoadSceneAsync(garageName);
    }

    public void Pause()
    {
        if (!isFinished)
        {
            Time.timeScale = 0.0f;
            pauseMenu.SetActive(true);
        }
    }

    public void SetSteerSens()
    {
        GameObject.FindGameObjectWithTag("Player").GetComponent<RacerController>().maxSteer = steerSlider.value;
        PlayerPrefs.SetFloat("MaxSteer", steerSlider.value);
        // The label shows the whole-number part, so 3.7 displays as 3.
        steerText.text = Mathf.Floor(steerSlider.value).ToString();
    }
}
