/*
 * Grows a particle system's start size from a quarter of its authored size to full over
 * maxSizeTime seconds. Start alpha is set by tornado category, scaled by the same growth factor.
 * Start records the authored sizes and color. Update writes size and color every frame while
 * started is true, and on finishing applies the final values and stops.
 */
using UnityEngine;

public class TornadoRotatingCloudParticles : MonoBehaviour
{
    public ParticleSystem particle;
    public Tornado tornado;

    /// <summary>
    /// Seconds of growth; with 0 the first frame finishes the ramp at once.
    /// </summary>
    public int maxSizeTime;
    private float maxSizeX;
    private float maxSizeY;

    private ParticleSystem.MainModule mainModule;

    private float timer;

    /// <summary>
    /// The timer is not reset, so setting this true again after the ramp applies the final values
    /// on the next frame.
    /// </summary>
    public bool started = true;

    private Color tornadoColor;

    // Use this for initialization
    void Start ()
    {
        // The main module is a struct whose setters write through to the particle system, so
        // assigning its properties later takes effect.
        mainModule = particle.main;
        maxSizeX = mainModule.startSizeXMultiplier;
        maxSizeY = mainModule.startSizeYMultiplier;
        tornadoColor = mainModule.startColor.color;
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if(started == true)
        {
            timer += Time.deltaTime;
            if (timer > maxSizeTime)
            {
                started = false;
                mainModule.startSizeXMultiplier = maxSizeX;
                mainModule.startSizeYMultiplier = maxSizeY;
                // Final alpha is 0.5 at EF0, rising 0.1 per category to 1 at EF5. The category is
                // read every frame, so a change during the ramp shows immediately.
                switch (tornado.category)
                {
                    case Tornado.TornadoCategory.EF0:
                        tornadoColor.a = 0.5f;
                        break;
                    case Tornado.TornadoCategory.EF1:
                        tornadoColor.a = 0.6f;
                        break;
                    case Tornado.TornadoCategory.EF2:
                        tornadoColor.a = 0.7f;
                        break;
                    case Tornado.TornadoCategory.EF3:
                        tornadoColor.a = 0.8f;
                        break;
                    case Tornado.TornadoCategory.EF4:
                        tornadoColor.a = 0.9f;
                        break;
                    case Tornado.TornadoCategory.EF5:
                        tornadoColor.a = 1f;
                        break;
                }
            }
            else
            {
                // Floored at 0.25 so early particles are not tiny. Example: maxSizeTime 4 at 2 s
                // gives 0.5, half size and EF2 alpha 0.35.
                float multiplier = Mathf.Max(0.25f, timer / maxSizeTime);
                mainModule.startSizeXMultiplier = multiplier * maxSizeX;
                mainModule.startSizeYMultiplier = multiplier * maxSizeY;
                switch (tornado.category)
                {
                    case Tornado.TornadoCategory.EF0:
                        tornadoColor.a = multiplier * 0.5f;
                        break;
                    case Tornado.TornadoCategory.EF1:
                        tornadoColor.a = multiplier * 0.6f;
                        break;
                    case Tornado.TornadoCategory.EF2:
                        tornadoColor.a = multiplier * 0.7f;
                        break;
                    case Tornado.TornadoCategory.EF3:
                        tornadoColor.a = multiplier * 0.8f;
                        break;
                    case Tornado.TornadoCategory.EF4:
                        tornadoColor.a = multiplier * 0.9f;
                        break;
                    case Tornado.TornadoCategory.EF5:
                        tornadoColor.a = multiplier;
                        break;
                }
            }

            // MinMaxGradient is a struct, so it is copied, changed and assigned back.
            ParticleSystem.MinMaxGradient startColor = mainModule.startColor;
            startColor.color = tornadoColor;
            mainModule.startColor = startColor;
        }

	}
}
