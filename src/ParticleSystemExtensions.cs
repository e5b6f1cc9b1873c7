using UnityEngine;

/// <summary>
/// Reads and writes a particle system's emission rate, as Engine does for its smoke.
/// </summary>
public static class ParticleSystemExtensions
{
	public static void SetEmissionRate(this ParticleSystem particleSystem, float rate)
	{
		particleSystem.emissionRate = rate;
	}

	public static float GetEmissionRate(this ParticleSystem particleSystem)
	{
		return particleSystem.emissionRate;
	}
}
