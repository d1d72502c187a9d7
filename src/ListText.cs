using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result texts of the finish window.
/// </summary>
public class ListText : MonoBehaviour
{
    /// <summary>
    /// The badges shown for a new time, kills or combo record.
    /// </summary>
    [Serializable]
    public struct RecordStruct
    {
        public GameObject TimeRecord;
        public GameObject KillRecord;
        public GameObject ComboRecord;
    }

    public Text TextCountFuelRestart;
    [SerializeField]
    private Color DefautColorText = Color.white;
    [SerializeField]
    private Color ColorNotFuel = Color.red;

    /// <summary>
    /// Shows the fuel a restart costs, in ColorNotFuel when the stored fuel does not cover it.
    /// </summary>
    public void SetTextColorFuelRestart()
    {
        var needFuel = DPGameConfig.GetNeedFuel(ProgressCokies.progressGame.choosenCar);
        TextCountFuelRestart.text = string.Format("-{0}", needFuel);
        TextCountFuelRestart.color = ProgressCokies.progressGame.CountFuel >= needFuel ? DefautColorText : ColorNotFuel;
    }
}
