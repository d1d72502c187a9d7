using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a dialogue pack one phrase at a time: the speaker, the words and the portrait. The next
/// button, or NextStep, moves on; after the last phrase the window hides and the pack's callbacks
/// run.
/// </summary>
public class GUIDialogueController : MonoBehaviour
{
    public Text speakerName;
    public Text phraseText;
    public RawImage avatar;
    public Button nextButton;
    public Animator animator;

    private SCRDialogueBase pack;
    private int step;
    private Action onClose;
    private Action<int> onNextStep;
    private Action onEnd;

    void Awake()
    {
        nextButton.onClick.AddListener(NextStep);
    }

    /// <summary>
    /// onNextStep gets the index of each phrase shown after the first; onClose and then onEnd run
    /// once the last phrase is passed. A missing pack closes at once. With animate the window
    /// plays its show animation.
    /// </summary>
    public void ShowDialogPack(SCRDialogueBase data, Action onClose, Action<int> onNextStep, Action onEnd, bool animate = true)
    {
        pack = data;
        step = 0;
        this.onClose = onClose;
        this.onNextStep = onNextStep;
        this.onEnd = onEnd;
        nextButton.interactable = true;
        if (pack == null || pack.phrases.Count == 0)
        {
            Close();
            return;
        }
        gameObject.SetActive(true);
        if (animate)
            animator.SetTrigger("Show");
        ShowPhrase();
    }

    public void NextStep()
    {
        if (pack == null)
            return;
        step++;
        if (step >= pack.phrases.Count)
        {
            Close();
            return;
        }
        ShowPhrase();
        if (onNextStep != null)
            onNextStep(step);
    }

    public void SetTriggerAnimation(string trigger)
    {
        animator.SetTrigger(trigger);
    }

    public bool InteractableNextButton
    {
        get { return nextButton.interactable; }
        set { nextButton.interactable = value; }
    }

    /// <summary>
    /// Hides the window without running the pack's callbacks.
    /// </summary>
    public void ForceClose()
    {
        pack = null;
        onClose = null;
        onNextStep = null;
        onEnd = null;
        gameObject.SetActive(false);
    }

    void ShowPhrase()
    {
        SCRDialogueBase.Phrase phrase = pack.phrases[step];
        speakerName.text = MANLocalizationManager.Instance.GetWord(phrase.speaker);
        phraseText.text = MANLocalizationManager.Instance.GetWord(phrase.text);
        avatar.texture = phrase.avatar;
    }

    /// <summary>
    /// The callbacks are taken first, so one of them may show the next pack in this window.
    /// </summary>
    void Close()
    {
        Action close = onClose;
        Action end = onEnd;
        pack = null;
        onClose = null;
        onNextStep = null;
        onEnd = null;
        gameObject.SetActive(false);
        if (close != null)
            close();
        if (end != null)
            end();
    }
}
