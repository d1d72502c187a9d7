/*
 * Turns a tap on an object into a clicked event for LogicCrossMenu, unless drag time gathered
 * since the pointer last exited is above TimeDeltaDrag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickObjectCrossmenu : MonoBehaviour {

    public GameObject _object;
    private float TimeLocalDrag;
    public float TimeDeltaDrag = 0.1f;

    private LogicCrossMenu.EventTouchAction typeClick = LogicCrossMenu.EventTouchAction.clicked;

	public void Awake()
    {
        if(_object==null)
        {
            // Falls back to this GameObject, so the event always has a target.
            _object = this.gameObject;
        }
    }

    public void ClickHandlerTouchObject()
    {
        if(TimeLocalDrag > TimeDeltaDrag)
        {
            return;
        }
        LogicCrossMenu.Instance.LogicCrossMenu_EventTouch(LogicCrossMenu.EventTouchAction.clicked, _object);
    }
	
    public void ClickHandlerDrag()
    {
        // Adds one frame's time for each drag call; ClickHandlerPointExit resets it, so one drag
        // keeps clicks blocked until the pointer leaves.
        TimeLocalDrag += Time.deltaTime;
    }

    public void ClickHandlerPointExit()
    {
        TimeLocalDrag = 0;
    }

}
