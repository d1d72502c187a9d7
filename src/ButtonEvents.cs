/*
 * Turns pointer presses on a turbo or brake button into one event, NewUp, which carries the action
 * name and whether the button is held. The button is chosen by its GameObject name, so renaming
 * the object stops the events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class ButtonEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public delegate void ButtonDownAndUpTwo(string message, bool value);
    public event ButtonDownAndUpTwo NewUp;

    private void Awake()
    {
        
    }

    /// <summary>
    /// Raises NewUp with true on press. A name other than "btn_turbo" or "btn_brake" raises
    /// nothing, and when there are no subscribers the null check skips the call.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        var name = gameObject.name;
        switch (name)
        {
            case "btn_turbo":
                if (NewUp != null)
                {
                    NewUp("Turbo", true);

                }
                break;
            case "btn_brake":
                if (NewUp != null)
                {
                    NewUp("Brake", true);
                }
                break;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        var name = gameObject.name;
        switch (name)
        {
            case "btn_turbo":
                if (NewUp != null)
                {
                    NewUp("Turbo", false);
                }
                break;
            case "btn_brake":
                if (NewUp != null)
                {
                    NewUp("Brake", false);
                }
                break;
        }
    }
}
