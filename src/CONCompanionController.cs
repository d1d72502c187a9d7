using UnityEngine;

/// <summary>
/// Drives the rescued friend's car beside the player: it keeps up with the player and waits when
/// more than leadDistance ahead.
/// </summary>
public class CONCompanionController : MonoBehaviour
{
    public CONPlayerControlls player;
    public float leadDistance = 5f;

    private CONPlayerControlls _car;

    private void Awake()
    {
        _car = GetComponent<CONPlayerControlls>();
    }

    private void Update()
    {
        if (player == null)
        {
            return;
        }
        _car.Acceleration = transform.position.x - player.transform.position.x > leadDistance ? 0 : 1;
    }
}
