/*
 * Gives other code one place to drive the cross-menu UI. The briefing methods set the briefing
 * window's visibility, close callback and mission. The SetVisible methods toggle the map, settings
 * and bar objects. SetFBMan and SetImageFaceBook forward to the briefing window and the map.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using System;

public class VisibleCrossMenu : MonoBehaviour
{

    public Button AchieventButton;
    public Button LeaderBoardButton;

    public GameObject SettingPanel;
    public GameObject RealMap;
    public GameObject BarElement;
    public GameObject connectionFailed;
    public GameObject connectionSuccess;

    public GameObject TintSallon;

    public CanvasGroup TapToContinue;
    public GUIBriefingWindow briefWindow;
    public GUICloudSave cloudSave;
    public GUIRewardVideoWindow rewardVideo;
    public GUIWeekGameTasks weekMission;
    public MissionLoadMultiTasks Map;


    public GameObject AreYouSure;

    public Button OKExitButton;
    public Button CancelExitButton;

    // --------------------------------------------------

    [Obsolete("Use ID instead")]
    public void SetBriefing(bool show, int pack, int level, Action callback = null)
    {
        // Visibility and callback are set before the mission is loaded, in the same order as the
        // id overload.
        briefWindow.IsActive = show;
        briefWindow.onClose = callback;
        briefWindow.SetLevelMision(pack, level);
    }

    public void SetBriefing(bool show, int id, Action callback = null)
    {
        briefWindow.IsActive = show;
        briefWindow.onClose = callback;
        briefWindow.SetLevelMision(id);
    }

    public void SetFBMan(int index)
    {
        briefWindow.OnPlayFaceBook(index);
    }

    public void SetVisibleMap(bool value)
    {
        // Each SetVisible method ignores the call when its object is unassigned.
        if (RealMap != null)
        {
            RealMap.SetActive(value);
        }
    }

    public void SetVisibleSetting(bool value)
    {
        if (SettingPanel != null)
        {
            SettingPanel.SetActive(value);
        }
    }

    public void SetVisibleBar(bool value)
    {
        if (BarElement != null)
        {
            BarElement.SetActive(value);
        }
    }

    public void SetImageFaceBook(int id, Texture texture)
    {
        // Unlike the SetVisible methods, this has no null check, so Map must be assigned.
        Map.SetFaceBookElements(id, texture);
    }
}
