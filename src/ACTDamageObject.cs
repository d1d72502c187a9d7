using UnityEngine;

/// <summary>
/// Hurts what it touches (a mine, spikes, a falling load) once, then switches itself off.
/// </summary>
public class ACTDamageObject : MonoBehaviour
{
    public enum eTypeDamage
    {
        None,
        Bullet,
        Rocket,
        Explosion,
        Ram
    }

    public eTypeDamage type = eTypeDamage.None;
    public float damage = 10f;

    private void OnTriggerEnter(Collider other)
    {
        Hit(other);
    }

    private void OnCollisionEnter(Collision col)
    {
        Hit(col.collider);
    }

    private void Hit(Collider other)
    {
        var item = other.GetComponentInParent<IDamageItem>();
        if (item == null || !gameObject.activeSelf)
        {
            return;
        }
        item.SetDamage(damage, type);
        gameObject.SetActive(false);
    }
}
