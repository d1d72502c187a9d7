using System;
using UnityEngine;

/// <summary>
/// Drives a car by its rigidbody's velocity: along the track by the engine, across it toward the
/// lane at targetZPosition.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class CONVehicleController : MonoBehaviour
{
    [Serializable]
    public class Engine
    {
        public float MaxSpeed = 20f;
        public float Acceleration = 12f;
        public float BrakePower = 30f;
        public float Friction = 4f;
    }

    public Engine EngineModule = new Engine();
    public GameObject[] graphWheels = new GameObject[0];
    public bool useStabiliing = true;
    public float targetZPosition;
    public float laneSpeed = 4f;
    /// <summary>
    /// Which way the engine pushes: forward is along the track (+x), back is against it (-x).
    /// </summary>
    public Vector3 DirVectored = Vector3.forward;

    private float _accelerate;
    private bool _break;
    private float _speed;

    public Rigidbody rigid { get; private set; }

    public float Speed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    private void Awake()
    {
        rigid = GetComponent<Rigidbody>();
        targetZPosition = transform.position.z;
    }

    /// <summary>
    /// 1 is full throttle, 0 lets the car roll to a stop.
    /// </summary>
    public void Accelerate(float value)
    {
        _accelerate = Mathf.Clamp01(value);
    }

    public void Break(bool value)
    {
        _break = value;
    }

    private void FixedUpdate()
    {
        float target = _break ? 0f : _accelerate * EngineModule.MaxSpeed;
        float rate = _break ? EngineModule.BrakePower : (_accelerate > 0f ? EngineModule.Acceleration : EngineModule.Friction);
        _speed = Mathf.MoveTowards(_speed, target, rate * Time.fixedDeltaTime);

        Vector3 velocity = Quaternion.Euler(0f, 90f, 0f) * DirVectored * _speed;
        velocity.y = 0f;
        velocity.z = Mathf.Clamp((targetZPosition - transform.position.z) * 2f, -laneSpeed, laneSpeed);
        rigid.velocity = velocity;
        if (useStabiliing)
        {
            rigid.angularVelocity = Vector3.zero;
        }
    }
}
