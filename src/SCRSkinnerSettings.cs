using UnityEngine;

/// <summary>
/// Looks and timings of the garage car skins: hologram, reveal animation and gloss pulse.
/// </summary>
public class SCRSkinnerSettings : ScriptableObject
{
    public Shader normalShader;
    public Shader golographicShader;
    public Shader gameShader;
    public Color hologramColor;
    public Color colorShadow;
    public float timeToNormal;
    public float settingDelay;
    public float startScale;
    public AnimationCurve animBehaviour = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public float minFernelAll;
    public float maxFernelAll;
    public float timeAll;
    public float minFernel;
    public float maxFernel;
    public float time;
}
