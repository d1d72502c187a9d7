/*
 * Holds the references and data for one point on the mission map. OnEnable fills any missing
 * reference from its own GameObject or its children, and SetWon passes a count to the difficulty
 * indicator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[Serializable]
public class SpamPosition : MonoBehaviour
{
    public string NameScene;

    public int CountMission;

    public List<string> ListMission = new List<string>();

    public Text NamePoint;
  
    public bool isActive;

    public Button button;

    public RawImage imageGiver;

    public RawImage imageGiverOne;

    public int ActiveMordocka;

    public int LastIdMission;

    public RawImage missionPoint;

    public Animator AnimatorEffect;

    public int CountActiveMission;

    public GameObject ParentFb;

    public RawImage FBAvatarsImage;

    public RawImage FBAvatarsImage2;
    [HideInInspector]
    public List<Texture> listFaceBookAvatars = new List<Texture>();
    [HideInInspector]
    public bool blockShowMordochka;
    [HideInInspector]
    public int ShowFaceBookAvatars;
    public List<Texture2D> MorduChuvaki = new List<Texture2D>();
    
    public GameObject MaskFBImage;

    public GUIDifficultyIndicator diffItem;

    public int indexName = -1;

    void OnEnable()
    {
        if (NamePoint == null)
            NamePoint = GetComponentInChildren<Text>();
        // The mission image comes from the fourth child, so the hierarchy must keep it at child
        // position 3.
        if (missionPoint == null)
            missionPoint = transform.GetChild(3).GetComponent<RawImage>();
        if (button == null)
        {
            button = GetComponent<Button>();
            button.targetGraphic = missionPoint;
        }
        // An Animator already assigned is kept; otherwise the one on this GameObject is used.
        if (AnimatorEffect == null)
        {
            AnimatorEffect = GetComponent<Animator>();
        }
    }

    public void SetWon(int count)
    {
        // diffItem must be assigned, because no fallback lookup exists for it.
        diffItem.SetDifficulty(count);
    }
}
