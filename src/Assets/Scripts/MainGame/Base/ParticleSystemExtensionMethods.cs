/*
 * Sets and reads a particle system's emission through its EmissionModule; the module is a struct
 * view on the system, so writing to the local copy still changes the system.
 */
using UnityEngine;

public static class ParticleSystemExtensionMethods
{
    public static void SetEmissionEnablement(this ParticleSystem particleSystem, bool isEnabled)
    {
        ParticleSystem.EmissionModule emission = particleSystem.emission;
        emission.enabled = isEnabled;
    }

    public static float GetEmissionRateOverTime(this ParticleSystem particleSystem)
    {
        return particleSystem.emission.rateOverTimeMultiplier;
    }

    public static void SetEmissionRateOverTime(this ParticleSystem particleSystem, float rate)
    {
        ParticleSystem.EmissionModule emission = particleSystem.emission;
        emission.rateOverTimeMultiplier = rate;
    }
}
