using UnityEngine;

/// <summary>
/// A pick-up dropped by enemies: the player's car that touches it gets value health, fuel or
/// rockets, and the pick-up effect plays where it was.
/// </summary>
public class ACTBooster : MonoBehaviour
{
    public enum eTypeBooster
    {
        Health,
        Benzine,
        Rocket
    }

    public eTypeBooster type;
    public float value = 30f;
    public Pool.eTypePool pickEffect = Pool.eTypePool.None;

    private void OnTriggerEnter(Collider other)
    {
        if (!CONPlayerControlls.IsRacePlayer(other) || MANBaseManager.Instance.playerControlls.IsDead)
        {
            return;
        }
        MANBaseManager.Instance.Booster(type, value, MANBaseManager.Instance.playerControlls);
        if (pickEffect != Pool.eTypePool.None)
        {
            Pool.Element(transform.position, pickEffect);
        }
        gameObject.SetActive(false);
    }
}
