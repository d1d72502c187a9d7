using UnityEngine;

/// <summary>
/// An enemy with a gun: its targets and the other hostile cars become the weapon's targets.
/// </summary>
public class CONEnemyShootable : CONEnemyControllerBase
{
    public ACTWeapon weapon;

    /// <summary>
    /// The gun is the one on this car.
    /// </summary>
    protected virtual void Awake()
    {
        weapon = GetComponentInChildren<ACTWeapon>(true);
    }

    public override void SetTarget(IControllsVehicle target)
    {
        base.SetTarget(target);
        if (target.Vehicle != null)
        {
            AddEnemy(target.Vehicle.transform);
        }
    }

    public override void AddEnemy(Transform enemy)
    {
        if (weapon != null && !weapon.targets.Contains(enemy))
        {
            weapon.targets.Add(enemy);
        }
    }

    public override void Start()
    {
        base.Start();
        foreach (var enemy in otherEnemies)
        {
            AddEnemy(enemy);
        }
    }
}
