/*
 * Entering the zone turns its tip on and leaving turns it off, only for colliders IsRacePlayer
 * accepts; Show passes that state to the base manager and, when a HUD exists, to the HUD as well.
 */
using UnityEngine;

/// <summary>
/// A tutorial zone: while the player's car is inside, the tip for one control is shown.
/// </summary>
public class TRGTutorial : MonoBehaviour
{
    public enum eTypeTutorialTip
    {
        Acceleration,
        BrakeSpeed,
        ChangeWeapon,
        Rocket
    }

    public eTypeTutorialTip type;

    private void OnTriggerEnter(Collider other)
    {
        Show(other, true);
    }

    private void OnTriggerExit(Collider other)
    {
        Show(other, false);
    }

    private void Show(Collider other, bool show)
    {
        if (!CONPlayerControlls.IsRacePlayer(other))
        {
            return;
        }
        MANBaseManager.Instance.SetTutorial(type, show);
        var race = MANBaseManager.Instance as MANRaceManager;
        // The tip is checked only on exit and only when the base manager is a race manager, since
        // the as cast gives null for any other manager.
        if (!show && race != null)
        {
            race.CheckTutorial(type);
        }
        if (LogicHUDController.Instance != null)
        {
            LogicHUDController.Instance.SetVisibleTuttorial(show, type);
        }
    }
}
