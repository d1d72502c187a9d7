using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD bar of the friendly car's health (the convoy or the rescued friend).
/// </summary>
public class HUDFriendHpBar : MonoBehaviour
{
    public Image fill;
    public GameObject supportIcon;

    private CONDamageActor _actor;

    public bool Active
    {
        set { gameObject.SetActive(value); }
    }

    /// <summary>
    /// Shows the convoy's icon rather than the friend's.
    /// </summary>
    public bool IsSupport
    {
        set { supportIcon.SetActive(value); }
    }

    public void Init(CONDamageActor actor)
    {
        _actor = actor;
    }

    private void Update()
    {
        if (_actor != null && _actor.MaxHealth > 0f)
        {
            fill.fillAmount = _actor.Health / _actor.MaxHealth;
        }
    }
}
