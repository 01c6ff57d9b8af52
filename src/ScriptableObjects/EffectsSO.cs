/*
 * Asset grouping the textures, materials and shaders for the freeze, water and vignette effects
 * under inspector headers; it holds references only and has no logic.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectsSO : ScriptableObject
{
    [Header("Freeze")]
    public Texture2D FrozenTexture;
    public Material FreezeMaterial;
    public Material FreezeDisabledMaterial;

    [Header("Water")]
    public Shader WaterShader;
    public Material UnderwaterMaterial;
    public Material ShadowOnWaterMaterial;

    [Header("Vignette")]
    public Shader VignetteShader;
}
