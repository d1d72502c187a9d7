/*
 * Drives a level-complete panel that shows blueprint progress. Init decides from the level's task
 * type and saved progress whether the panel appears. InitBluePrints shows a given count and the
 * icon of one blueprint type. Visibility goes through Active, which toggles the parent object only
 * when its state changes.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class FBSaloonComplete : MonoBehaviour
{
    /// <summary>
    /// Родетельская сущность
    /// </summary>
    public GameObject parent;
    /// <summary>
    /// Кол-во нужных чертежей
    /// </summary>
    public Text need;
    public List<BluePrints> listBl = new List<BluePrints>();
    public Color defColor;
    public Color novalColor;

 [Serializable]
    public struct BluePrints
    {
        public string name;
        public GameObject go;
    }
    /// <summary>
    /// Состояние компонента
    /// </summary>
    public bool Active
    {
        set
        {
            if (parent.activeSelf != value)
                parent.SetActive(value);
        }
        get { return parent.activeSelf; }
    }

    /// <summary>
    /// Инитим при завершении уровня
    /// </summary>
    /// <param name="id"></param>
    public void Init(int id)
    {
        SCRTasksRelations.TaskItem varTask = ConfigLoader.TaskRelations.Task(id);
        // Only rescue and car-theft tasks can show the panel; any other task type hides it.
        if (varTask.task != MANTaskManager.eTypeTask.RescueFriend && varTask.task != MANTaskManager.eTypeTask.TheftAuto)
        {
            Active = false;
            return;
        }

        ProgressCokies.Levels.LevelsItem lvl = ProgressCokies.levels.GetLevelByID(id);
        // The panel is shown only for an open level whose salon reward is not yet won; the count
        // is blueprints earned out of the number of rewards the task lists.
        if (lvl.isOpen && !lvl.winRewardSalon)
        {
            // All icons are hidden on this path; only InitBluePrints turns one on.
            for (int i = 0; i < listBl.Count; i++)
            {
                listBl[i].go.SetActive(false);
            }
            Active = true;
            need.text = string.Format( " {0}/{1}", ProgressCokies.levels.GetLevelByID(id).rewardBluePrint, ConfigLoader.TaskRelations.Task(id).rewards.Length);
        }
        else
            Active = false;

    }

    public void InitBluePrints(int MyValue, int needBl, string typePrint)
    {

        Active = true;
        need.text = string.Format("{0}/{1}", MyValue, needBl);

        for (int i = 0; i < listBl.Count; i++)
        {
            BluePrints prints = listBl[i];
            // Only entries whose name equals typePrint stay visible; with no match every icon is
            // hidden.
            prints.go.SetActive(listBl[i].name == typePrint);
        }

    }
}
