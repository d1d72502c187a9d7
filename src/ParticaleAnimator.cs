/*
 * Advances this particle system by real, unscaled frame time, so it keeps animating while
 * Time.timeScale is slowed or zero.
 */
using UnityEngine;

public class ParticaleAnimator : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particle;

    private void Awake()
    {
        if (particle == null)
        {
            particle = GetComponent<ParticleSystem>();
        }
    }

    void Update()
    {
        float time = Time.unscaledDeltaTime;

        particle.Simulate(time, true, false);
    }
}
