/*
 * Every two seconds, sets the particles' horizontal velocity over lifetime from GameController's
 * wind direction times wind speed times windMultiplier. Wind direction (1, 0) at speed 10 with
 * multiplier 0.5 gives x velocity 5.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleWindDirection : MonoBehaviour {

    private ParticleSystem.VelocityOverLifetimeModule velocityModule;
    private GameController gameController;
    public float windMultiplier = 1f;

    // Use this for initialization
    void Start () {
        gameController = GameController.Instance;
        velocityModule = GetComponent<ParticleSystem>().velocityOverLifetime;
        InvokeRepeating("UpdateWind", 0.0f, 2f);
    }

    private void UpdateWind()
    {
        velocityModule.x = gameController.windDirection.x * gameController.windSpeed * windMultiplier;
        // Reassigning y as its own constant keeps the vertical velocity while x and z change.
        velocityModule.y = velocityModule.y.constant;
        // The wind's 2D y component drives world z.
        velocityModule.z = gameController.windDirection.y * gameController.windSpeed * windMultiplier;
    }
}
