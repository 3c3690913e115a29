/*
 * Scales the exhaust particles by engine RPM relative to maxRpm, giving faster, darker, more
 * opaque and denser smoke as RPM rises. Without an exhaust system it does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class Smoke
{
    [Tooltip("Exhaust particle source. [optional]")] public ParticleSystem exhaust;

    public void Main(CarController controller)
    {
        if (exhaust != null)
        {
            // Start speed is 1 at 0 RPM and 5 at maxRpm.
            exhaust.startSpeed = controller.engine.currentRpm * 4f / controller.engine.maxRpm + 1f;
            // Shade drops from 0.6 at 0 RPM to about 0.27 at maxRpm, and alpha is 1 minus shade.
            float shade = 0.6f - controller.engine.currentRpm / (controller.engine.maxRpm * 3f);
            exhaust.startColor = new Color(shade, shade, shade, 1f - shade);
            ParticleSystem.EmissionModule emission = exhaust.emission;
            ParticleSystem.MinMaxCurve rateCurve = new ParticleSystem.MinMaxCurve();
            // The emission rate maximum goes from 0 to 25 across the RPM range.
            rateCurve.constantMax = (controller.engine.currentRpm / controller.engine.maxRpm * 25f);
            emission.rate = rateCurve;
        }
    }
}
