/*
 * Tests put the camera into each view and compare its position or facing with offsets worked out
 * from the target's transform, once enough frames have run.
 */
using System.Linq;
using UnityEngine;
using CarDerby2017;
using Xunit;

public class CameraTests : GameTest
{
    static CameraController Camera(ManagerOperations arena) { return arena.personAccounts.cameraController; }

    [Fact]
    public void FollowingACarSitsBehindAndAboveItAndLiftsWhenItReverses()
    {
        ManagerOperations arena = Arena();
        CarController car = Car(0).carController;
        // A kinematic car holds still, so the camera is measured against a fixed point.
        car.objectRigidbody.isKinematic = true;
        Camera(arena).ChangeCameraType(CameraType.FollowCar, car.transform);
        Engine.Run(3f);
        Vector3 behind = car.transform.position - car.transform.forward * 8f + Vector3.up * 3f;
        Assert.True(Vector3.Distance(behind, Camera(arena).transform.position) < 0.01f);

        // Setting velocity on the kinematic body leaves the car in place but makes it read as
        // reversing. The camera then sits 14 behind and 5 above the car, which is 6 further back
        // and 2 higher than before.
        car.objectRigidbody.velocity = -15f * car.transform.forward;
        Engine.Run(3f);
        Vector3 lifted = behind + Vector3.up * 2f - car.transform.forward * 6f;
        Assert.True(Vector3.Distance(lifted, Camera(arena).transform.position) < 0.01f);
    }

    [Fact]
    public void FollowingAPersonUsesThePersonsDistance()
    {
        ManagerOperations arena = Arena(seconds: 3f);
        Transform player = Player.transform;
        Vector3 behind = player.position - player.forward * 4f + Vector3.up * 2f;
        Assert.True(Vector3.Distance(behind, Camera(arena).transform.position) < 0.01f);
    }

    [Fact]
    public void TheRoundViewOrbitsItsCentreAndIdleLooksAtTheArena()
    {
        ManagerOperations arena = Arena();
        CameraController camera = Camera(arena);
        camera.ChangeCameraType(CameraType.GivingRoundView, Car(2).carController.transform);
        Engine.Run(3f);
        Vector3 first = camera.transform.position - camera.centerPositionForRoundView;
        Engine.Run(4f);
        Vector3 second = camera.transform.position - camera.centerPositionForRoundView;
        // Over 4 seconds the horizontal offset from the centre turns by more than 20 degrees,
        // while the height stays at 8.
        Assert.True(Vector2.Angle(new Vector2(first.x, first.z), new Vector2(second.x, second.z)) > 20f);
        Assert.Equal(8f, second.y, 1);

        camera.ChangeCameraType(CameraType.Idle, Car(2).carController.transform);
        Engine.Step();
        // A dot product above 0.999 means the camera faces within about 2.6 degrees of (100, 5,
        // 100) after one frame.
        Vector3 toPoint = (new Vector3(100, 5, 100) - camera.transform.position).normalized;
        Assert.True(Vector3.Dot(camera.transform.forward, toPoint) > 0.999f);
    }

    [Fact]
    public void TheClashOfCarsViewHandsTheCarToTheSecondCameraAndBack()
    {
        ManagerOperations arena = Arena();
        CameraController camera = Camera(arena);
        CommonMethods.instance.isClashOfCarsView = true;
        Transform car = Car(0).carController.transform;

        camera.ChangeCameraType(CameraType.FollowCar, car);
        Engine.Step();
        Assert.True(camera.ClashOfCarsViewCamera.gameObject.activeSelf);
        Assert.False(camera.GetComponent<Camera>().enabled);
        // The second camera becomes Camera.main while the first is disabled, and after one frame
        // it sits 12 behind and 6 above the car.
        Assert.Same(camera.ClashOfCarsViewCamera.GetComponent<Camera>(), UnityEngine.Camera.main);
        Assert.Equal(car.position - car.forward * 12f + Vector3.up * 6f, camera.ClashOfCarsViewCamera.transform.position);

        // Switching to a person undoes the hand-over at once, with no frame run.
        camera.ChangeCameraType(CameraType.FollowPerson, Player.transform);
        Assert.False(camera.ClashOfCarsViewCamera.gameObject.activeSelf);
        Assert.True(camera.GetComponent<Camera>().enabled);
    }

    [Fact]
    public void EvenLevelsOpenWithFireworksThatAreGoneAfterFiveSeconds()
    {
        Arena(level: 1);
        Assert.Null(GameObject.FindGameObjectWithTag("Fireworks"));

        // A second Arena call in the same test rebuilds the round. Level 2 puts fireworks 3 ahead
        // of and 2 to the right of car 1, and 5.1 seconds is just past their five-second life.
        Arena(level: 2);
        Transform car = Car(1).carController.transform;
        Assert.Equal(car.position + car.forward * 3f + car.right * 2f, GameObject.FindGameObjectWithTag("Fireworks").transform.position);
        Engine.Run(5.1f);
        Assert.Null(GameObject.FindGameObjectWithTag("Fireworks"));
    }
}
