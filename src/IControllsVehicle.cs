using System.Collections.Generic;

/// <summary>
/// A component that drives a CONVehicleController: the player, the support car and enemy cars.
/// </summary>
public interface IControllsVehicle
{
    CONVehicleController Vehicle { get; }

    /// <summary>
    /// Every vehicle of the race, shared by the enemy manager.
    /// </summary>
    List<IControllsVehicle> Vehicles { get; set; }

    /// <summary>
    /// While set, the car keeps to the player's lane, shifted by OffsetPlayerDirection.
    /// </summary>
    bool GoToPlayerDirection { get; set; }

    float OffsetPlayerDirection { get; set; }

    bool Enable { set; }
}
