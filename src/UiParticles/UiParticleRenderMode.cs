/*
 * Particle render modes. Billboard is the default zero value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiParticles
{
	public enum UiParticleRenderMode
	{
		Billboard,
		StreachedBillboard
	}
}
