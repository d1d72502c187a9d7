/*
 * Steps through the task config one task at a time, showing the task name and its header, dialogue
 * and reward dialogue as translated by MANLocalizationManager. The prev and next buttons move the
 * index, and SetStep clamps it to the task range. When a key has no translation, the helpers
 * search LanguageManager's keys by substring, and the label shows ERROR. A match can then be
 * written back into the task config through the ref parameter.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System.Linq;

public class TestLocalizationDialogues : MonoBehaviour {

    public Text MissionName;
    public Text dialogueName;
    public Text rewardDialogueName;
    public Text dialogue;
    public Text rewardDialogues;
    public Button next;
    public Button prev;

    /// <summary>
    /// Can go below zero or past the end for a moment, for example 0 to -1 on prev, before SetStep
    /// clamps it back.
    /// </summary>
    public int step;

	// Use this for initialization
	public void Start () {

        SetStep();

        prev.onClick.AddListener(() => {
            SetStep(--step);
        });

        next.onClick.AddListener(() =>
        {
            SetStep(++step);
        });
    }

    private void SetStep(int i = 0)
    {
        // With 30 tasks the index is held in 0..29.
        step = Mathf.Clamp(i, 0, ConfigLoader.TaskRelations.tasks.Length - 1);
        MissionName.text = ConfigLoader.TaskRelations.tasks[step].name;
        // Both header labels get the same result, and SetHeaderName may rewrite realNameMission in
        // the config.
        dialogueName.text = rewardDialogueName.text = SetHeaderName(ref ConfigLoader.TaskRelations.tasks[step].realNameMission);
        // Passing true lets a substring match replace the dialogue key in the config, so the next
        // visit to this step looks up the new key.
        this.dialogue.text = SetText(ref ConfigLoader.TaskRelations.tasks[step].dialog, true);
        this.rewardDialogues.text = SetText(ref ConfigLoader.TaskRelations.tasks[step].rewardDialog, true);
    }

    private string SetText(ref string text, bool change)
    {
        // A key with no translation shows "ERROR". Partial matches then try the first half, a
        // slice of the second half shortened by 4 (for a key of ten chars or more), the first
        // quarter, then a quarter from the middle. For a 20-char key: 0..9, 10..15, 0..4, 10..14.
        string outText = MANLocalizationManager.Instance.GetWord(text);
        // A copy is needed because a ref parameter cannot be captured by the lambdas below.
        string needText = text;

        var a = LanguageManager.Instance.GetAllKeys();
        if (string.IsNullOrEmpty(outText))
        {
            string foundPhrase = null;
            // An exception in any search is logged, and foundPhrase keeps whatever was last
            // assigned.
            try
            {
                foundPhrase = LanguageManager.Instance.GetAllKeys().Find((w) =>
                {
                    return w.Contains(needText.Substring(0, needText.Length / 2));
                });
                if(string.IsNullOrEmpty(foundPhrase) && needText.Length / 2 - 4 > 0)
                {
                    foundPhrase = LanguageManager.Instance.GetAllKeys().Find((w) =>
                    {
                        return w.Contains(needText.Substring(needText.Length / 2, needText.Length / 2-4));
                    });
                }
                if (string.IsNullOrEmpty(foundPhrase))
                {
                    foundPhrase = LanguageManager.Instance.GetAllKeys().Find((w) =>
                    {
                        // For a key shorter than 4 characters the quarter is empty, and
                        // Contains("") is true for every key, so Find returns the first key.
                        return w.Contains(needText.Substring(0, needText.Length / 4));
                    });
                }
                if (string.IsNullOrEmpty(foundPhrase))
                {
                    foundPhrase = LanguageManager.Instance.GetAllKeys().Find((w) =>
                    {
                        return w.Contains(needText.Substring(needText.Length / 2, needText.Length / 4));
                    });
                }
            }
            catch(System.Exception)
            {
                Debug.Log("WTF");
            }
            Debug.Log(foundPhrase);
            // The label shows ERROR even when a match is found; the match only replaces the config
            // key, and only when change is true.
            outText = "ERROR";
            if (string.IsNullOrEmpty(foundPhrase) == false)
            {
                if (change)
                    text = foundPhrase;
            }
        }
        return outText;
    }

    private string SetHeaderName(ref string text)
    {
        // Same fallback as SetText but with one search: the key without its last two characters,
        // so a 12-character key is matched on its first 10. A key shorter than 2 makes Substring
        // throw, which is logged. Any match always replaces realNameMission.
        string outText = MANLocalizationManager.Instance.GetWord(text);
        string needText = text;

        var a = LanguageManager.Instance.GetAllKeys();
        if (string.IsNullOrEmpty(outText))
        {
            string foundPhrase = null;
            try
            {
                foundPhrase = LanguageManager.Instance.GetAllKeys().Find((w) =>
                {
                    return w.Contains(needText.Substring(0, needText.Length - 2));
                });
            }
            catch (System.Exception)
            {
                Debug.Log("WTF");
            }
            Debug.Log(needText);
            outText = "ERROR";
            if (string.IsNullOrEmpty(foundPhrase) == false)
            {     
                text = foundPhrase;
            }
        }
        return outText;
    }
}
