using UnityEngine;

/// <summary>
/// Keeps the dialogue's "tap to continue" prompt hidden for a moment each time the dialogue
/// appears. Unscaled time keeps it working while the game is paused.
/// </summary>
public class GUIDialogDelayTapToContinue : MonoBehaviour
{
    public CanvasGroup tapToContinue;
    public float delay = 1.5f;

    private float time;

    void OnEnable()
    {
        time = 0f;
        tapToContinue.alpha = 0f;
    }

    void Update()
    {
        if (time >= delay)
            return;
        time += Time.unscaledDeltaTime;
        if (time >= delay)
            tapToContinue.alpha = 1f;
    }
}
