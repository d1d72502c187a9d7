using UnityEngine;

/// <summary>
/// Brings one enemy car of the pool (typeCar) into the race, at offset from here, when the player's
/// car enters; isBoss makes it the mission's boss.
/// </summary>
public class TRGEnemyActivator : MonoBehaviour
{
    public int typeCar;
    public int difficulty;
    public Vector3 offset;
    public bool isBoss;

    private bool _activated;

    private void OnTriggerEnter(Collider other)
    {
        if (_activated || !CONPlayerControlls.IsRacePlayer(other))
        {
            return;
        }
        _activated = true;
        MANSpawnerManager.SpawnEnemyVehicle(typeCar, difficulty, transform.position + offset, 0f, isBoss);
    }
}
