using UnityEngine;

/// <summary>
/// Puts enemy cars of the pool into the race.
/// </summary>
public static class MANSpawnerManager
{
    /// <summary>
    /// Takes a car of typeCar, places it at position moving at speed, registers it with the
    /// managers and the HUD, and returns it; null when the pool has none.
    /// </summary>
    public static CONEnemyControllerBase SpawnEnemyVehicle(int typeCar, int difficulty, Vector3 position, float speed, bool isBoss)
    {
        var go = CarPoolEnemy.Instance != null ? CarPoolEnemy.Instance.GetCar(typeCar) : null;
        if (go == null)
        {
            return null;
        }
        go.transform.position = position;
        go.transform.rotation = Quaternion.identity;
        var enemy = go.GetComponent<CONEnemyControllerBase>();
        enemy.Spawn(difficulty);
        var vehicle = go.GetComponent<CONVehicleController>();
        if (vehicle != null)
        {
            vehicle.Speed = speed;
        }
        go.SetActive(true);
        MANBaseManager.Instance.EnemyAdded(enemy, isBoss);
        MANBaseManager.Instance.RegisterEnemy(enemy, isBoss);
        return enemy;
    }
}
