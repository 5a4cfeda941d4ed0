/*
 * Drives whole frames through Example and checks the car and pause-menu outcomes. All tests share
 * the static state of Example, SceneManager, Time and PlayerPrefs, and Setup overwrites only the
 * prefs it is given, so earlier tests' prefs remain.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RaceTests
{
    static RacerController Race(params string[] prefs)
    {
        Example.Setup(prefs);
        // This first step builds the queued Race scene, so the car returned belongs to it.
        Example.Step("");
        return Example.racer;
    }

    [Fact]
    public void ArcadeCarTakesItsUpgradeBoostsAndSlides()
    {
        var car = Race("RealisticControl=0", "CarID=1", "SpeedUpgrade1=2");
        var body = car.GetComponent<Rigidbody>();
        Assert.Equal(2, Time.timeScale);
        // With timeScale 2, deltaTime is 0.02 × 2 = 0.04, so one frame of the upgrade value 20
        // gives 0.8.
        Assert.Equal(20 * 0.04f, body.velocity.z, 4);
        Example.Step("right boost");
        // The boosted frame must add 1.6, twice the first frame's 0.8.
        Assert.Equal(3 * 20 * 0.04f, body.velocity.z, 4);
        Assert.True(car.boostParticle2.emission.enabled);
        Assert.True(car.transform.position.x > 0 && car.carBody.rotation.z < 0);
        var widened = Camera.main.fieldOfView;
        Example.Step("");
        Assert.InRange(Camera.main.fieldOfView, 60.0001f, widened - 0.0001f);
        // A half turn about y maps local right to world -x, so the same steer step should undo the
        // earlier sideways move.
        car.transform.rotation = new Quaternion(0, 1, 0, 0);
        Example.Step("right");
        Assert.Equal(0, car.transform.position.x, 4);
    }

    [Fact]
    public void RealisticCarClampsInputAndBoostsTorque()
    {
        var car = Race("RealisticControl=3");
        var wheels = car.wheel_Colliders;
        car.steerInput = -3;
        car.motorInput = 2;
        SceneManager.RunFrame();
        // Inputs of -3 and 2 are expected to be clamped to -1 and 1.
        Assert.Equal(-car.maxSteer, wheels[1].steerAngle);
        Assert.Equal(100, wheels[3].motorTorque);
        Assert.Equal(wheels[2].transform.position, car.wheel_Transforms[2].position);
        car.Boost = true;
        SceneManager.RunFrame();
        Assert.Equal(1000, wheels[2].motorTorque);
        car.Boost = false;
        SceneManager.RunFrame();
        Assert.Equal(100, wheels[2].motorTorque);
        Assert.False(car.boostParticle1.emission.enabled);
    }

    [Fact]
    public void GarageCarIsSilentAndStill()
    {
        Example.Setup(new string[0]);
        // Replaces the queued Race scene before any frame, so Garage is built first and has no
        // menu.
        SceneManager.LoadScene("Garage");
        Example.Step("");
        var car = Example.racer;
        Assert.False(car.enabled || car.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void PauseMenuStartsFromSavedSteering()
    {
        Assert.Equal(25.7f, Race("MaxSteer=25.7").maxSteer);
        Assert.Equal("25", Example.menu.steerText.text);
        Assert.Equal(10, Race("MaxSteer=0").maxSteer);
    }

    [Fact]
    public void EscapePausesUntilResumedButNotOnceFinished()
    {
        Race("TimeScale=0");
        var panel = Example.menu.pauseMenu;
        Example.Step("esc");
        Assert.True(Time.timeScale == 0 && panel.activeSelf);
        Example.Step("resume");
        // A saved TimeScale of 0 is expected to resume as 2.
        Assert.True(Time.timeScale == 2 && !panel.activeSelf);
        PlayerPrefs.SetFloat("TimeScale", 1.5f);
        // Escape pauses inside the frame, and resume and finish apply after it, so the next Escape
        // must be ignored.
        Example.Step("esc resume finish");
        Example.Step("esc");
        Assert.True(Time.timeScale == 1.5f && !panel.activeSelf);
    }

    [Fact]
    public void RetryReloadsTheRaceAndExitLoadsTheGarage()
    {
        var car = Race("TimeScale=1.5");
        Example.Step("esc retry");
        Assert.Equal(1.5f, Time.timeScale);
        // Retry only queues the scene; the new car appears after this frame.
        Example.Step("");
        Assert.NotSame(car, Example.racer);
        Example.Step("esc exit");
        Assert.Equal("Please Wait...", Example.menu.exitLoadingText.text);
        Example.Step("");
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SteeringSliderSetsAndSavesMaxSteer()
    {
        var car = Race();
        Example.Step("steer 33.5");
        Assert.Equal(33.5f, car.maxSteer);
        Assert.Equal(33.5f, PlayerPrefs.GetFloat("MaxSteer"));
        Assert.Equal("33", Example.menu.steerText.text);
    }
}
