using UnityEngine;

/// <summary>
/// The driver's input on the player car. touchValue (1 gas, -1 brake) holds for the frame it is
/// set in; swipeValue (1 rocket, -1 turret) is one press.
/// </summary>
public class CONPlayableVehicleController : MonoBehaviour
{
    public int touchValue;
    public int swipeValue;

    private CONPlayerControlls _player;

    private void Awake()
    {
        _player = GetComponent<CONPlayerControlls>();
    }

    private void Update()
    {
        if (swipeValue > 0)
        {
            _player.LaunchRocket();
        }
        else if (swipeValue < 0)
        {
            _player.FireTurret();
        }
        swipeValue = 0;
        _player.Acceleration = touchValue;
        touchValue = 0;
    }

    private void OnDisable()
    {
        _player.Acceleration = 0;
    }
}
