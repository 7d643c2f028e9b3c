// Stand-in for the vehicle-physics asset (VehicleControl, CarDamage, EVP.VehicleController).
// VehicleControl drives plainly: while enabled it pushes its Rigidbody along its forward by
// throttle and power, turns it by steer, and slows it by brake. No wheels are simulated.
using System;
using UnityEngine;

public class VehicleControl : MonoBehaviour
{
    [Serializable]
    public class CarSetting
    {
        public float carPower = 120f;
        public float brakePower = 8000f;
    }

    public CarSetting carSetting = new CarSetting();

    float throttle, steer, brake, handbrake;
    Rigidbody body;

    public void setInputs(float throttleInput, float steerInput, float brakeInput, float handbrakeInput)
    {
        throttle = throttleInput;
        steer = steerInput;
        brake = brakeInput;
        handbrake = handbrakeInput;
    }

    void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (body.isKinematic) return;
        float dt = Time.deltaTime;
        float speed = Vector3.Dot(body.velocity, transform.forward);
        speed += throttle * carSetting.carPower * 0.1f * dt;
        speed = Mathf.MoveTowards(speed, 0f, Mathf.Max(brake, handbrake) * carSetting.brakePower / Mathf.Max(body.mass, 1f) * dt);
        float turn = steer * 90f * dt * Mathf.Clamp(speed / 5f, -1f, 1f);
        transform.rotation = Quaternion.AngleAxis(turn, Vector3.up) * transform.rotation;
        body.velocity = transform.forward * speed;
    }
}

/// <summary>Mesh deformation on impact in the asset; nothing is deformed here, it is only switched on and off.</summary>
public class CarDamage : MonoBehaviour { }

namespace EVP
{
    public class VehicleController : MonoBehaviour { }
}
