/*
 * Lays out its active children in a centred horizontal row and brings one child into focus. Going
 * forward, the chosen child becomes the last sibling, slides along x to the parent's centre, grows
 * to 1.1 and the others fade out; reverse undoes this. While any task has a won but unclaimed
 * salon reward, a reward path runs instead of the normal one. That path raises onReward and hides
 * the child's second sub-object, where the normal path raises onChoosed and hides its first
 * sub-object, the marker. setting, lastIndex and needPosition are shared by the animated, instant
 * and reset methods, so the return restores the slot and position recorded by the forward move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GUITransformLayout : MonoBehaviour
{
    #region OnChoosed

    /// <summary>
    /// reverse is true when the focused item is being returned to its place in the row.
    /// </summary>
    public delegate void OnChoosed(int index, bool reverse);

    public event OnChoosed onChoosed;

    #endregion
    #region OnReward

    /// <summary>
    /// This is raised only on the forward move, so isScale always arrives false. index carries a
    /// task id, not a child index.
    /// </summary>
    public delegate void OnReward(bool isScale, int index);

    public event OnReward onReward;

    #endregion


    /// <summary>
    /// _offsetPosition shifts the whole row, and spacing is the distance between neighbouring
    /// centres.
    /// </summary>
    [SerializeField] private float _offsetPosition;
    public float spacing = 0;
    RectTransform rect;

    /// <summary>
    /// The child's sibling slot before its last forward move, so that the child can be put back
    /// there.
    /// </summary>
    int lastIndex = 0;
    /// <summary>
    /// The focused child's world position before the move. Both the tween and every return use it.
    /// </summary>
    Vector3 needPosition;
    /// <summary>
    /// True while an item is focused. Button clicks are ignored while it is set, so clicks only
    /// start forward moves and the return comes from the SetToAll methods.
    /// </summary>
    bool setting = false;

    /// <summary>
    /// True during the 0.2 second tween. Clicks are ignored while it is set.
    /// </summary>
    bool animating = false;
    /// <summary>
    /// Set when an unclaimed reward exists, which makes the normal path skip.
    /// </summary>
    bool blocking = false;

    [SerializeField] GameObject RewardObject;


    public int clickId;

    void Start()
    {
        //cause its all dynamic
        SetTransforms();

        for (int i = 0; i < transform.childCount; i++)
        {
            // The local copy gives each closure its own index. Capturing i directly would hand
            // every button the final loop value.
            int index = i;
            // Each child needs a Button, an Image and a CanvasGroup, plus at least two
            // sub-children that act as the marker and the reward indicator.
            transform.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
            {
                if (animating == true || setting == true)
                {
                    return;
                }

                StartCoroutine(ClickedElement(index, setting));
            });
        }
    }
    void SetStart()
    {
        //cause its all dynamic
        SetTransforms();

        for (int i = 0; i < transform.childCount; i++)
        {
            int index = i;
            transform.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
            {
                if (animating == true || setting == true)
                {
                    return;
                }

                StartCoroutine(ClickedElement(index, setting));
            });
        }
    }
    /// <summary>
    /// Reward-path focus flag. It is true once the reward item sits centred.
    /// </summary>
    bool isScale;
    IEnumerator ClickedElement(int index, bool reverse)
    {
        // Reset on every call. The normal path further down runs only if no task passes the reward
        // check.
        blocking = false;
        // Stays true through every yielded frame and is cleared only when the coroutine reaches
        // its end.
        BlockPublicTransform = true;
        for (int i = 0; i < ConfigLoader.TaskRelations.tasks.Length; i++)
        {
            // A task blocks the normal path when its level was won with a salon reward whose prize
            // has not been taken.
            if (ProgressCokies.levels.GetLevelByID(ConfigLoader.TaskRelations.tasks[i].id).winRewardSalon == true && ProgressCokies.levels.GetLevelByID(ConfigLoader.TaskRelations.tasks[i].id).tookThePrize == false)
            {
                blocking = true;
                // Only the first reward task that passes this check animates; the loop then ends.
                if (isScale == false || reverse == true)
                {
                setting = !setting;
                animating = true;
                // A reverse call forces isScale to true, so the tween runs backwards and the flip
                // after it leaves the flag false.
                if (reverse == true)
                {
                    Debug.Log("rev");
                    isScale = true;
                }
                lastIndex = index;

                if (onReward != null && !isScale)
                {
                    onReward(isScale, ConfigLoader.TaskRelations.tasks[i].id);
                }


                if (isScale == false)
                {
                    // Only the forward move records the start position; reverse reuses the stored
                    // value.
                    needPosition = transform.GetChild(index).position;


                    transform.GetChild(index).GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    transform.GetChild(transform.childCount - 1).GetChild(1).gameObject.SetActive(true);
                }


                // Forward, the child at index moves to the last slot: index 1 of 4 children goes
                // to 3, so it draws above its siblings. Reverse moves the last child back to
                // index.
                int needIndex = (isScale == true) ? index : transform.childCount - 1;
                int currentSibl = (isScale == true) ? transform.childCount - 1 : index;


                transform.GetChild(currentSibl).SetSiblingIndex(needIndex);

                float time_ = .2f;
                float current_ = 0;

                // Advances once per frame for 0.2 seconds. The last step can overshoot, but Lerp
                // clamps t to the range 0 to 1.
                while (current_ < time_)
                {
                    current_ = current_ + Time.deltaTime;

                    // Reverse plays the same curve backwards. At current 0.05, curTime is 0.15,
                    // which gives t = 0.75.
                    float curTime = (isScale == false) ? current_ : time_ - current_;
                        


                    for (int i_ = 0; i_ < transform.childCount; i_++)
                    {
                        Transform child = transform.GetChild(i_);


                        if (i_ == needIndex)
                        {
                            // Only x moves, toward the parent's centre; y and z stay at the
                            // recorded position while the scale heads for 1.1.
                            child.transform.position = Vector3.Lerp(needPosition, new Vector3(transform.position.x, needPosition.y, needPosition.z), curTime / time_);

                            child.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.1f, curTime / time_);

                        }
                        else
                        {
                            // The other children fade out on the forward move and back in on
                            // reverse.
                            child.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, curTime / time_);
                        }
                    }



                    yield return new WaitForEndOfFrame();
                }

                // Flips after the tween, so a finished forward move leaves the flag true and a
                // finished reverse leaves it false.
                isScale = !isScale;

                animating = false;
                // One reward task animates the item; the next would move another child.
                break;
                }
            }

        }


        // The normal path: it toggles focus, raises onChoosed before the move, and hides or
        // restores the marker instead of the reward sub-object.
        if (blocking == false)
        {
            setting = !setting;
            animating = true;
            lastIndex = index;
            if (onChoosed != null)
            {
                onChoosed(index, reverse);
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                // While an item is focused, only that child receives raycasts. On reverse every
                // child receives them again.
                transform.GetChild(i).GetComponent<Image>().raycastTarget = reverse == true || index == i;
            }


            if (reverse == false)
            {
                needPosition = transform.GetChild(index).position;

                // Saves the marker's visibility so the reverse move restores it as it was rather
                // than forcing it on.
                isMarkerActine = transform.GetChild(index).GetChild(0).gameObject.activeSelf;

                transform.GetChild(index).GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                // On reverse the focused item is still the last child, because the sibling move
                // has not happened yet.
                transform.GetChild(transform.childCount - 1).GetChild(0).gameObject.SetActive(isMarkerActine);
            }
            int needIndex = (reverse == true) ? index : transform.childCount - 1;
            int currentSibl = (reverse == true) ? transform.childCount - 1 : index;


            transform.GetChild(currentSibl).SetSiblingIndex(needIndex);

            float time = .2f;
            float current = 0;

            while (current < time)
            {
                current = current + Time.deltaTime;

                // Same timing as the reward tween: forward runs t from 0 to 1, reverse from 1 to
                // 0.
                float curTime = (reverse == false) ? current : time - current;

                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform child = transform.GetChild(i);


                    if (i == needIndex)
                    {
                        child.transform.position = Vector3.Lerp(needPosition, new Vector3(transform.position.x, needPosition.y, needPosition.z), curTime / time);

                        child.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.1f, curTime / time);

                    }
                    else
                    {
                        child.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, curTime / time);
                    }
                }



                yield return new WaitForEndOfFrame();
            }

            animating = false;
        }

        // A coroutine that is stopped before this line leaves the flag true.
        BlockPublicTransform = false;
    }
    private void Update()
    {
        // In the editor the row is laid out again every frame, so spacing and offset edits show at
        // once. In play mode layout runs only from Start.
        if (Application.isPlaying == false)
        {
            SetTransforms();
        }
    }


    /// <summary>
    /// Reaches the end state of ClickedElement at once. It follows the same reward check, event
    /// order and sibling moves, but never yields.
    /// </summary>
    public void ClickElementInstantaneous(int index, bool reverse)
    {
        blocking = false;

        Debug.Log(string.Format("click to element {0} reverse {1}", index, reverse));

        BlockPublicTransform = true;
        for (int i_ = 0; i_ < ConfigLoader.TaskRelations.tasks.Length; i_++)
        {
            if (ProgressCokies.levels.GetLevelByID(ConfigLoader.TaskRelations.tasks[i_].id).winRewardSalon == true)
            {
                if (ProgressCokies.levels.GetLevelByID(ConfigLoader.TaskRelations.tasks[i_].id).tookThePrize == false)
                {
                    // As in the coroutine, the first task that passes the check decides the path,
                    // and the break below stops the search.
                    blocking = true;
                    if (isScale == false || reverse == true)
                    {
                        setting = !setting;
                        if (reverse == true)
                        {
                            isScale = true;
                        }
                        lastIndex = index;

                        if (onReward != null && !isScale)
                        {
                            onReward(isScale, ConfigLoader.TaskRelations.tasks[i_].id);
                        }

                        if (isScale == false)
                        {
                            needPosition = transform.GetChild(index).position;
                            transform.GetChild(index).GetChild(1).gameObject.SetActive(false);
                        }
                        else
                        {
                            transform.GetChild(transform.childCount - 1).GetChild(1).gameObject.SetActive(true);
                        }

                        int needIndex = (isScale == true) ? index : transform.childCount - 1;
                        int currentSibl = (isScale == true) ? transform.childCount - 1 : index;

                        transform.GetChild(currentSibl).SetSiblingIndex(needIndex);
                        for (int i = 0; i < transform.childCount; i++)
                        {
                            Transform child = transform.GetChild(i);


                            // The final frame: forward centres and enlarges the item and hides
                            // the others; reverse returns the item and shows them again.
                            if (i == needIndex)
                            {
                                // isScale still holds its value before the flip here, so true
                                // means a return and the item goes back to needPosition.
                                child.transform.position = isScale ? needPosition : new Vector3(transform.position.x, needPosition.y, needPosition.z);
                                child.transform.localScale = isScale ? Vector3.one : Vector3.one * 1.1f;
                            }
                            else
                            {
                                child.GetComponent<CanvasGroup>().alpha = isScale ? 1 : 0;
                            }
                        }
                        // Flips exactly as at the end of the animated path, so animated and
                        // instant calls can be mixed.
                        isScale = !isScale;
                        animating = false;
                        break;
                    }
                }
            }
        }


        if (blocking == false)
        {
            setting = !setting;
            // animating is cleared again before this method returns, so clicks are never ignored
            // after an instant move.
            animating = true;
            lastIndex = index;
            if (onChoosed != null)
            {
                onChoosed(index, reverse);
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).GetComponent<Image>().raycastTarget = reverse == true || index == i;
            }


            if (reverse == false)
            {
                needPosition = transform.GetChild(index).position;

                isMarkerActine = transform.GetChild(index).GetChild(0).gameObject.activeSelf;


                transform.GetChild(index).GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                transform.GetChild(transform.childCount - 1).GetChild(0).gameObject.SetActive(isMarkerActine);
            }
            int needIndex = (reverse == true) ? index : transform.childCount - 1;
            int currentSibl = (reverse == true) ? transform.childCount - 1 : index;


            transform.GetChild(currentSibl).SetSiblingIndex(needIndex);

            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);


                if (i == needIndex)
                {
                    // Writes only the tween's final values: the centred x and a scale of 1.1 going
                    // forward, the recorded position and a scale of 1 on reverse.
                    child.transform.position = reverse ? needPosition : new Vector3(transform.position.x, needPosition.y, needPosition.z);

                    child.transform.localScale = reverse ? Vector3.one : Vector3.one * 1.1f;
                }
                else
                {
                    child.GetComponent<CanvasGroup>().alpha = reverse ? 1 : 0;
                }
            }

            animating = false;

        }


        BlockPublicTransform = false;
    }

    /// <summary>
    /// Returns the last focused item at once by replaying lastIndex in reverse.
    /// </summary>
    public void StartElementInstantaneous()
    {
        ClickElementInstantaneous(lastIndex, true);
    }

    /// <summary>
    /// Clears both focus flags and restores the row at once. Unlike SetToAllInstantly, it runs
    /// without checking setting and leaves the marker as it is.
    /// </summary>
    public void SetToAllFbInstantly()
    {
        setting = false;
        isScale = false;
        // Moves the last child back to lastIndex before the loop, so lastIndex names that child
        // again in the loop below.
        transform.GetChild(transform.childCount - 1).SetSiblingIndex(lastIndex);

        if (!setting)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                child.GetComponent<Image>().raycastTarget = true;

                if (i == lastIndex)
                {
                    child.transform.position = needPosition;
                    child.transform.localScale = Vector3.one;
                }
                else
                {
                    child.GetComponent<CanvasGroup>().alpha = 1;
                    // Every other child gets full alpha and a white tint, and every child receives
                    // raycasts again.
                    child.GetComponent<Image>().color = Color.white;
                }
            }
        }
    }
    /// <summary>
    /// Centres the active children around _offsetPosition. With 3 children and a spacing of 100,
    /// the x values are -100, 0 and 100 plus the offset; y stays unchanged.
    /// </summary>
    public void SetTransforms()
    {
        List<Transform> childes = Childs;
        float offset = -(childes.Count - 1) * spacing / 2 + _offsetPosition;
        for (int i = 0; i < childes.Count; i++)
        {
            Transform child = childes[i];
            child.GetComponent<RectTransform>().anchoredPosition = new Vector2(offset + spacing * i, child.GetComponent<RectTransform>().anchoredPosition.y);
        }
    }
    #region To first
    public void SetToAllInstantly()
    {
        // Returns at once when nothing is focused.
        if (setting == false)
        {
            return;
        }
        setting = false;
        // A normal choose hid the item's marker; the reward path hides its second child instead.
        if (!isScale)
        {
            transform.GetChild(transform.childCount - 1).GetChild(0).gameObject.SetActive(isMarkerActine);
        }
        isScale = false;
        // Puts the focused last child back in its old slot, so the loop below finds it at
        // lastIndex.
        transform.GetChild(transform.childCount - 1).SetSiblingIndex(lastIndex);
        if (!setting)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                child.GetComponent<Image>().raycastTarget = true;

                if (i == lastIndex)
                {
                    child.transform.position = needPosition;
                    child.transform.localScale = Vector3.one;
                }
                else
                {
                    child.GetComponent<CanvasGroup>().alpha = 1;
                    child.GetComponent<Image>().color = Color.white;
                }
            }
        }
    }

    public void SetToAll()
    {
        // The animated return of the focused item. It is ignored when nothing is focused.
        if (setting)
        {
            StartCoroutine(ClickedElement(lastIndex, true));
        }
    }
    #endregion
    /// <summary>
    /// Only active children take part, so a hidden child keeps its position and leaves no gap in
    /// the row.
    /// </summary>
    List<Transform> Childs
    {
        get
        {
            List<Transform> childes = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    childes.Add(transform.GetChild(i));
                }
            }

            return childes;
        }
    }

    /// <summary>
    /// The marker's visibility on the focused item before the normal path hid it.
    /// </summary>
    bool isMarkerActine;
    /// <summary>
    /// Set to true while a click is being handled and to false once handling finishes.
    /// </summary>
    public bool BlockPublicTransform;

}
