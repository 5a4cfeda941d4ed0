using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: builds the scenes, runs a frame per input line and prints what the scripts did.
public static class Example
{
    /// <summary>
    /// Replaced on every Build; before the first frame it is null or still the car of the previous
    /// scene.
    /// </summary>
    public static RacerController racer;
    public static PauseMenu menu;

    public static void Main(string[] args)
    {
        Setup(args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Step(line));
        }
    }

    public static void Setup(string[] prefs)
    {
        foreach (var pref in prefs.Select(p => p.Split('=')))
        {
            // Every value is stored as a float, so "CarID=1" is kept as 1f and read back through
            // GetInt.
            PlayerPrefs.SetFloat(pref[0], float.Parse(pref[1]));
        }
        SceneManager.builder = Build;
        // Only queues the scene; Build runs inside the next RunFrame.
        SceneManager.LoadScene("Race");
    }

    public static void Build(string scene)
    {
        new GameObject { tag = "MainCamera" }.AddComponent<Camera>();
        var car = new GameObject { tag = "Player" };
        car.AddComponent<Rigidbody>();
        car.AddComponent<AudioSource>();
        racer = car.AddComponent<RacerController>();
        racer.maxPower = 100;
        racer.speedUpgrades = new float[] { 10, 15, 20 };
        racer.COM = new GameObject().transform;
        racer.carBody = new GameObject().transform;
        racer.boostParticle1 = Add<ParticleSystem>();
        racer.boostParticle2 = Add<ParticleSystem>();
        racer.wheel_Colliders = new WheelCollider[4];
        racer.wheel_Transforms = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            racer.wheel_Colliders[i] = Add<WheelCollider>();
            // Wheels 0 and 1 are front (z = 1), 2 and 3 rear (z = -1); even indexes sit at x = -1,
            // odd at x = 1, so i = 3 gives (1, 0, -1).
            racer.wheel_Colliders[i].transform.position = new Vector3(i % 2 * 2 - 1, 0, i < 2 ? 1 : -1);
            racer.wheel_Transforms[i] = new GameObject().transform;
        }
        // A scene whose name contains Garage gets no pause menu, which turns off every menu
        // command and the menu part of the report.
        menu = scene.Contains("Garage") ? null : Add<PauseMenu>();
        if (menu)
        {
            menu.pauseMenu = new GameObject();
            menu.pauseMenu.SetActive(false);
            menu.steerText = Add<Text>();
            menu.exitLoadingText = Add<Text>();
            menu.steerSlider = Add<Slider>();
            // A steering value written to the slider is clamped to 10..40.
            menu.steerSlider.minValue = 10;
            menu.steerSlider.maxValue = 40;
        }
    }

    static T Add<T>() where T : Component, new() => new GameObject().AddComponent<T>();

    public static string Step(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (racer)
        {
            // Left wins if both left and right appear.
            racer.steerInput = words.Contains("left") ? -1 : words.Contains("right") ? 1 : 0;
            racer.motorInput = words.Contains("gas") ? 1 : 0;
            racer.Boost = words.Contains("boost");
        }
        // Escape is held down for this one frame only.
        SceneManager.RunFrame(words.Contains("esc") ? KeyCode.Escape : KeyCode.None);
        // Menu commands run in word order; steer consumes the following word as its value.
        for (int i = 0; menu && i < words.Length; i++)
        {
            switch (words[i])
            {
                case "resume": menu.Resume(); break;
                case "retry": menu.Retry(); break;
                case "exit": menu.Exit(); break;
                case "finish": menu.isFinished = true; break;
                case "steer": menu.steerSlider.value = float.Parse(words[++i]); menu.SetSteerSens(); break;
            }
        }
        // Steer is read from front wheel 0 and torque from rear wheel 2.
        var report = $"{SceneManager.GetActiveScene().name} timeScale={Time.timeScale} {racer.racerMode} enabled={racer.enabled}"
            + $" sound={racer.GetComponent<AudioSource>().isPlaying} speed={racer.GetComponent<Rigidbody>().velocity.z:0.###}"
            + $" x={racer.transform.position.x:0.###} lean={racer.carBody.rotation.z:0.###} steer={racer.wheel_Colliders[0].steerAngle}"
            + $" torque={racer.wheel_Colliders[2].motorTorque} wheelX={racer.wheel_Transforms[0].position.x} boost={racer.boostParticle1.emission.enabled}"
            + $" fov={Camera.main.fieldOfView:0.###} maxSteer={racer.maxSteer}";
        return menu ? $"{report} paused={menu.pauseMenu.activeSelf} steerText={menu.steerText.text} exit={menu.exitLoadingText.text}" : report;
    }
}
