using System;
using UnityEngine;

/// <summary>
/// The race camera: it follows Target from the side, OffsetX ahead of it, shifted along the track
/// by the direction the manager sets and pulled back by the distance; it shakes on hits and
/// explosions.
/// </summary>
public class CONCameraController : MonoBehaviour
{
    public float OffsetX = 4f;
    public float height = 6f;
    public float depth = -25f;
    /// <summary>
    /// How far one unit of distance pulls the camera back.
    /// </summary>
    public float distanceScale = 10f;
    /// <summary>
    /// Seconds to catch up with the target; 0 follows at once.
    /// </summary>
    public float timeSmooth = 0.2f;
    public float addDirection;

    public Action SuperLateUpdate;

    public Transform Target { get; set; }

    private float _direction;
    private float _distance;
    private Vector3 _shakeDist;
    private float _shakeTime;
    private float _shakeLeft;
    private float _shakeAmount;
    private Vector3 _shakeOffset;

    public void SetNewDirection(float direction)
    {
        _direction = direction;
    }

    /// <summary>
    /// 0 is the nearest; negative values pull the camera back.
    /// </summary>
    public void SetNewDistance(float distance)
    {
        _distance = distance;
    }

    public void SetShakeDist(Vector3 dist)
    {
        _shakeDist = dist;
    }

    public void SetCameraShake(float time, float amount)
    {
        _shakeTime = _shakeLeft = time;
        _shakeAmount = amount;
    }

    /// <summary>
    /// Jumps to the place it would follow the given transform (Target if none) from.
    /// </summary>
    public void SnapToPosition(Transform target = null)
    {
        if (target == null)
        {
            target = Target;
        }
        if (target != null)
        {
            transform.position = Place(target);
        }
    }

    private Vector3 Place(Transform target)
    {
        return target.position + new Vector3(OffsetX + _direction + addDirection, height, depth + _distance * distanceScale);
    }

    private void LateUpdate()
    {
        // The shake offset of the last frame is taken off before moving, so it never adds up.
        transform.position -= _shakeOffset;
        _shakeOffset = Vector3.zero;
        if (Target != null)
        {
            float t = timeSmooth > 0f ? Time.deltaTime / timeSmooth : 1f;
            transform.position = Vector3.Lerp(transform.position, Place(Target), t);
        }
        if (_shakeLeft > 0f)
        {
            _shakeLeft -= Time.deltaTime;
            float power = _shakeAmount * Mathf.Clamp01(_shakeLeft / _shakeTime);
            _shakeOffset = (_shakeDist + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f)) * power * 0.2f;
            transform.position += _shakeOffset;
        }
        if (SuperLateUpdate != null)
        {
            SuperLateUpdate();
        }
    }
}
