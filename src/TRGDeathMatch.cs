using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gate of a death zone: when the player's car enters it, the waves of carItems start, each car
/// at its onTime (seconds) and coords (world position), for needTime seconds.
/// </summary>
public class TRGDeathMatch : MonoBehaviour
{
    public List<DeathZoneCars> carItems = new List<DeathZoneCars>();
    public float needTime = 20f;
    public Animator animAfterPass;
    public string needKey = "";

    private bool _passed;

    private void OnTriggerEnter(Collider other)
    {
        if (_passed || !CONPlayerControlls.IsRacePlayer(other))
        {
            return;
        }
        _passed = true;
        MANBaseManager.Instance.OnDeathMatchBegin(carItems, needTime, animAfterPass, needKey);
    }
}
