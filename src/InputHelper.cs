using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen gestures for the first control scheme. A finger moved up or down by SWIPEDISTANCE pixels
/// is one swipe (1 up, -1 down); a finger held without swiping is a touch every frame (1 on the
/// right half of the screen, -1 on the left).
/// </summary>
public class InputHelper : MonoBehaviour
{
    public const float SWIPEDISTANCE = 60f;

    public event Action<int> OnSwipe;
    public event Action<int> OnTouch;

    private Dictionary<int, Vector2> _starts = new Dictionary<int, Vector2>();
    private HashSet<int> _swiped = new HashSet<int>();

    private void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                _starts.Remove(touch.fingerId);
                _swiped.Remove(touch.fingerId);
                continue;
            }
            if (touch.phase == TouchPhase.Began || !_starts.ContainsKey(touch.fingerId))
            {
                _starts[touch.fingerId] = touch.position;
                _swiped.Remove(touch.fingerId);
            }
            if (_swiped.Contains(touch.fingerId))
            {
                continue;
            }
            float dy = touch.position.y - _starts[touch.fingerId].y;
            if (Mathf.Abs(dy) >= SWIPEDISTANCE)
            {
                _swiped.Add(touch.fingerId);
                if (OnSwipe != null)
                {
                    OnSwipe(dy > 0f ? 1 : -1);
                }
            }
            else if (OnTouch != null)
            {
                OnTouch(touch.position.x > Screen.width / 2f ? 1 : -1);
            }
        }
    }
}
