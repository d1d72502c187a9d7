using UnityEngine;
 
 
 
public class ParticleEmitt : MonoBehaviour {
    [SerializeField]
    private bool _emissionState;
 
    /*These particle systems' emission changes depending on the EmitParticles bool*/
    public ParticleSystem[] emitParticles;
 
    public ParticleSystem[] alwaysEmitt;
 
    /*if there is something in this list, then when EmitParticle is set to tru, reset animation*/
    public ParticleSystem[] playOnStart;
 
 
    public void Start()
    {
        foreach (var s in alwaysEmitt)
        {
            SetEmission(s, true);
        }
        // Going through the property applies the serialized state to every emitParticles system at
        // startup.
        EmitParticles = _emissionState;
    }
 
    /*Set to TRUE to emit particles*/
    public bool EmitParticles
    {
        get
        {
            return _emissionState;
        }
        set
        {
            if (value)
            {
 
                // The playOnStart systems restart only when emission turns from off to on; setting
                // true again while already on leaves them running.
                if (_emissionState != value)
                {
                    foreach (ParticleSystem ps in playOnStart)
                    {
                        PlayStartObjs(ps, value);
                    }
                }
 
            }
 
 
 
            foreach (ParticleSystem ps in emitParticles)
            {
                SetEmission(ps, value);
            }
            _emissionState = value;
        }
 
    }
 
 
    private void PlayStartObjs(ParticleSystem sys, bool play)
    {
        // Stop comes first so a system that is already playing starts its animation over.
        sys.Stop();
        if (play)
        {
            sys.Play();
        }
    }
 
 
    private void SetEmission(ParticleSystem sys, bool emit)
    {
        // EmissionModule is a struct handle, but setting enabled on the copy still changes the
        // particle system.
        ParticleSystem.EmissionModule em = sys.emission;
        em.enabled = emit;
    }
}
