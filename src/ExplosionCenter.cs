/*
 * Applies a one-shot blast a frame after the object is enabled, then fades out its children and
 * switches itself off when its lifetime ends. OnEnable fixes the blast centre and starts a
 * coroutine that calls MakeExplosion at the end of the frame. MakeExplosion damages and pushes
 * bodies inside the sphere, each scaled by a distance falloff. Update counts time, starts
 * FadeInOrder at half the lifetime and deactivates the object at full lifetime. OnDisable then
 * restores the child poses captured in Awake, so the same object can be enabled again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Взрыв
/// </summary>
public class ExplosionCenter : MonoBehaviour , IInit
{
    /// <summary>
    /// Радиус взрыва
    /// </summary>
    public float radius;
    /// <summary>
    /// Сила отталкивания
    /// </summary>
    public float power;
    /// <summary>
    /// Урон
    /// </summary>
    public float damage;
    /// <summary>
    /// Время жизни
    /// </summary>
    public float lifeTime;
    /// <summary>
    /// Переинит при включении
    /// </summary>
    public bool expReinited;
    /// <summary>
    /// Генерировать тряску камеры
    /// </summary>
    public bool generShake;
    /// <summary>
    /// Использовать кастомный кординаты поля 
    /// </summary>
    public bool useCustomTransform;
    /// <summary>
    /// Кастомный кординаты поля 
    /// </summary>
    public Vector3 transformation;
    /// <summary>
    /// Seconds since the last enable; StartExplosion resets it, and Update and FadeInOrder compare
    /// it with lifeTime.
    /// </summary>
    private float currentTime;
    [SerializeField]
    private float RangeExp = 1.0f;
    /// <summary>
    /// Child local poses are captured once in Awake and written back in OnDisable; the arrays are
    /// sized by the child count at Awake.
    /// </summary>
    private Vector3[] positions;
    private Quaternion[] rotations;

    private void Awake()
    {
        positions = new Vector3[transform.childCount];
        rotations = new Quaternion[transform.childCount];

        for (int i = 0; i < positions.Length; i++)
        {
            positions[i] = transform.GetChild(i).localPosition;
            rotations[i] = transform.GetChild(i).localRotation;
        }
    }

    public void Initialize()
    {
    }

    /* Взрыв с его силами*/
    void MakeExplosion()
    {
        // Clears the fade flag so Update can start FadeInOrder again once this enable passes half
        // its lifetime.
        began = false;
        if (power == 0 && damage == 0)
            return;


        Vector3 ver = transform.position;
        // The query is centred on transformation, which may be a custom point, while the camera
        // shake below is reported at the object's own position.
        Collider[] selectedByBounds = UnityEngine.Physics.OverlapSphere(transformation, radius ,LayerMask.GetMask("Obs","Player","Enemy","Support"));
        List<IDamageItem> usedUIDmgItem = new List<IDamageItem>();

        if (generShake && MANBaseManager.Instance != null)
        {
            MANBaseManager.Instance.ExplosionPerfomed(ver, power, radius, damage);
        }

        if (selectedByBounds == null)
            return;

        List<Rigidbody> inpectedSource = new List<Rigidbody>();
        for (int i = 0; i < selectedByBounds.Length; i++)
        {
            

            Rigidbody currentTarget = selectedByBounds[i].attachedRigidbody;
            // A body reached through several colliders is processed once; colliders without a
            // rigidbody are each processed.
            if (currentTarget != null && inpectedSource.IndexOf(currentTarget) != -1)
                continue;

            inpectedSource.Add(currentTarget);
            // Falloff example: with radius 10, a collider 5 away and RangeExp 1, the falloff is 1
            // - 0.5 = 0.5; with RangeExp 2 it is 0.75. Anything at or beyond the radius gets 0.
            float mag = (transformation - selectedByBounds[i].transform.position).magnitude;
            float falloff = 1 - Mathf.Pow(Mathf.Clamp01(mag / radius), RangeExp);

            if (damage > 0)
            {
                IDamageItem IDmgItem;
                if(currentTarget == null)
                {
                    IDmgItem = selectedByBounds[i].GetComponentInParent<IDamageItem>();
                }
                else
                {
                    IDmgItem = currentTarget.GetComponent<IDamageItem>();
                }
                // The list keeps a damage target from being hit twice when it is reached through
                // several colliders or bodies.
                if (IDmgItem != null && usedUIDmgItem.IndexOf(IDmgItem) == -1)
                {
                    usedUIDmgItem.Add(IDmgItem);
                    IDmgItem.SetDamage(falloff * damage, ACTDamageObject.eTypeDamage.Explosion);
                }
            }

            if (currentTarget != null)
            {
                Vector3 dir = (currentTarget.transform.position - transformation).normalized;

                Debug.DrawLine(transformation, currentTarget.transform.position, Color.white, 5);
                // A body exactly at the centre normalizes to a zero vector, so it is pushed along
                // world right instead.
                if (dir.magnitude < 0.1f)
                    dir = Vector3.right;

                // VelocityChange ignores mass, so bodies at the same falloff get the same change
                // in speed.
                currentTarget.AddForce(dir * power * falloff, ForceMode.VelocityChange);
                if (useCustomTransform)
                {
                    // Random spin is added only when a custom centre is used.
                    currentTarget.AddTorque( UnityEngine.Random.rotation * Vector3.forward  * 100.0f , ForceMode.VelocityChange);
                }

            }
        }

    }
    private void OnEnable()
    {
        // Without a custom centre the blast follows the object's position; otherwise the point set
        // from outside is kept.
        if (!useCustomTransform)
            transformation = transform.position;
        expReinited = true;
        StartCoroutine(StartExplosion());
    }

    IEnumerator StartExplosion()
    {
        currentTime = 0;
        // Waiting until the end of the frame lets other components, such as one that sets a custom
        // centre in Start, run before the blast is resolved.
        yield return new WaitForEndOfFrame();
        MakeExplosion();
    }
    // Update is called once per frame
    void Update()
    {

        if (!useCustomTransform)
            transformation = transform.position;
        currentTime += Time.deltaTime;
        // began makes this fire once per enable; MakeExplosion resets it.
        if(currentTime > lifeTime/2.0f && !began)
        {
            began = true;
            StartCoroutine(FadeInOrder());
        }
        if (currentTime > lifeTime)
        {
            // Deactivation triggers OnDisable, which stops the fade and restores the children.
            gameObject.SetActive(false);
        }
    }
    
    private bool began = false;

    IEnumerator FadeInOrder()
    {
        
        // The second half of the lifetime is split into one interval per child. Example: lifeTime
        // 4 with 4 children hides one child every 0.5 s, in the order 0, 3, 1, 2, alternating from
        // the two ends toward the middle.
        float hideOne = (lifeTime/2.0f) / transform.childCount;
                        float timer = 0;
                        int chargeTime = 0;
                        while (currentTime < lifeTime)
        {
            timer += Time.deltaTime;
                            if (hideOne < timer)
                            {
                                // If a frame spans several intervals, several children are hidden
                                // at once; the reset below drops the leftover part of the timer.
                                int i = (int)(timer / hideOne);

                                for (int j = 0; j < i; j++)
                                {
                                    if (chargeTime % 2 == 0)
                                        transform.GetChild(j + chargeTime / 2).gameObject.SetActive(false);
                                    else
                                        transform.GetChild(Mathf.Clamp(transform.childCount - j - chargeTime / 2 - 1, 0, transform.childCount - 1)).gameObject.SetActive(false);
                                    chargeTime++;
                                }
                                timer = 0;
                            }
                            yield return new WaitForEndOfFrame();
        }
    }

    private void OnDisable()
    {
        // Stopping the coroutines keeps a pending blast or fade from running while the object is
        // off.
        StopAllCoroutines();
        for (int i = 0; i < positions.Length; i++)
        {
            transform.GetChild(i).localPosition =positions[i];
            transform.GetChild(i).localRotation = rotations[i];
            // Children hidden by the fade are re-enabled, so the next enable starts with all of
            // them visible.
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    void OnDrawGizmosSelected()
    {
        {
            Gizmos.color = Color.yellow;
            // The gizmo is drawn at the object's position, not at a custom centre.
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }
}
