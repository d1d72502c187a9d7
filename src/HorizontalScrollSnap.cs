using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The garage's car carousel: the cars stand in a row in ScreenContainer, a drag moves the row,
/// and on release it snaps to the nearest car. The next and previous buttons step one car.
/// </summary>
public class HorizontalScrollSnap : MonoBehaviour
{
    public GameObject ScreenContainer;
    public Button NextButton;
    public Button PrevButton;
    // Distance between two cars in the row.
    public float spacing = 10f;
    public float snapSpeed = 10f;
    public bool blockChange;

    /// <summary>
    /// Raised with the new car once the carousel turns to another car.
    /// </summary>
    public event Action<int> OnChange;
    /// <summary>
    /// Raised with the car the carousel is heading for, as soon as it is chosen.
    /// </summary>
    public event Action<int> OnChangeImmediate;

    private List<Transform> icos = new List<Transform>();
    private int current;
    private bool dragging;

    public List<Transform> Icos
    {
        get { return icos; }
    }

    void Awake()
    {
        NextButton.onClick.AddListener(() => GoTo(current + 1));
        PrevButton.onClick.AddListener(() => GoTo(current - 1));
    }

    /// <summary>
    /// Puts the car at the end of the row, scaled, and returns it.
    /// </summary>
    public GameObject AddIco(GameObject ico, float scale)
    {
        ico.transform.SetParent(ScreenContainer.transform, false);
        ico.transform.localPosition = Vector3.right * spacing * icos.Count;
        ico.transform.localScale = ico.transform.localScale * scale;
        icos.Add(ico.transform);
        return ico;
    }

    public void Init()
    {
        SetPositionImmediate(Mathf.Clamp(current, 0, Mathf.Max(icos.Count - 1, 0)));
    }

    /// <summary>
    /// The car nearest to the centre of the view.
    /// </summary>
    public int CurrentScreen()
    {
        int screen = Mathf.RoundToInt(-ScreenContainer.transform.localPosition.x / spacing);
        return Mathf.Clamp(screen, 0, Mathf.Max(icos.Count - 1, 0));
    }

    /// <summary>
    /// Shows the car at once; only OnChangeImmediate is raised.
    /// </summary>
    public void SetPositionImmediate(int screen)
    {
        current = screen;
        ScreenContainer.transform.localPosition = TargetPosition;
        if (OnChangeImmediate != null)
            OnChangeImmediate(current);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!blockChange)
            dragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!dragging)
            return;
        dragging = false;
        GoTo(CurrentScreen());
    }

    void GoTo(int screen)
    {
        if (blockChange || icos.Count == 0)
            return;
        screen = Mathf.Clamp(screen, 0, icos.Count - 1);
        bool changed = screen != current;
        current = screen;
        if (OnChangeImmediate != null)
            OnChangeImmediate(current);
        if (changed && OnChange != null)
            OnChange(current);
    }

    Vector3 TargetPosition
    {
        get
        {
            Vector3 position = ScreenContainer.transform.localPosition;
            return new Vector3(-spacing * current, position.y, position.z);
        }
    }

    void Update()
    {
        // While dragging the row follows the finger; otherwise it slides to the chosen car.
        if (dragging)
            return;
        Transform container = ScreenContainer.transform;
        container.localPosition = Vector3.Lerp(container.localPosition, TargetPosition, Mathf.Min(1f, Time.unscaledDeltaTime * snapSpeed));
    }
}
