using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The garage tutorials: which dialogue pack each one plays, and the dialogue window they use.
/// </summary>
public class GUIDataTutorial : MonoBehaviour
{
    public enum eTypeTurorial
    {
        none,
        upgradeCar,
        collectCar
    }

    [Serializable]
    public class TutorialGarage
    {
        public eTypeTurorial type;
        public string NameDialog;
    }

    public GUIDialogueController dialog;

    public List<TutorialGarage> tutorialGarage = new List<TutorialGarage>
    {
        new TutorialGarage { type = eTypeTurorial.upgradeCar, NameDialog = "TutUpgradeCar" },
        new TutorialGarage { type = eTypeTurorial.collectCar, NameDialog = "TutCollectCar" }
    };
}
