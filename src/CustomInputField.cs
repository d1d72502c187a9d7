/*
 * Input field that, on selection, hides the text highlight for one frame, then puts the caret at
 * the start of the text; callers can queue activation for the next Update and request that one
 * activation hide the mobile input.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CustomInputField : InputField
{
    int _needPosition;
    bool _needToActive;
    bool _hideMobileToThisSelect;

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        StartCoroutine(Selection());
    }

    public void SelectAndMoveCaret(int position)
    {
        _needToActive = true;
        _needPosition = position;
    }

    public void SetThisSelectMobileHide()
    {
        _hideMobileToThisSelect = true;
    }

    /// <summary>
    /// Activation runs here, a frame after SelectAndMoveCaret, and the mobile-hide request is
    /// applied before ActivateInputField so that call sees it.
    /// </summary>
    private void Update()
    {
        if (_needToActive)
        {
            if (_hideMobileToThisSelect && !shouldHideMobileInput)
            {
                shouldHideMobileInput = _hideMobileToThisSelect;
            }

            ActivateInputField();
            _needToActive = false;
        }
    }

    IEnumerator Selection()
    {
        Color color = selectionColor;
        selectionColor = new Color(selectionColor.r, selectionColor.g, selectionColor.b, 0);
        yield return new WaitForEndOfFrame();
        selectionColor = color;
        MoveTextStart(false);
        // Clears both the setting and the request, so SetThisSelectMobileHide covers only one
        // selection.
        shouldHideMobileInput = _hideMobileToThisSelect = false;
    }
}
