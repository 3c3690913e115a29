/*
 * Tints a particle system to match the scene fog, refreshed every 0.2 seconds. It reads the
 * weather system and night state from GameController, or from MainMenuController when no game is
 * running. While the weather system is enabled, the tint is a grey taken from the fog colour. At
 * night during lightning, it follows the lightning light instead.
 */
using UnityEngine;

public class ParticleFogColor : MonoBehaviour {

    private ParticleSystem.MainModule particleMainModule;
    private ParticleSystemRenderer particleRender;

    private GameController gameController;
    private MainMenuController mainMenuController;

    // Use this for initialization
    void Start () {
        gameController = GameController.Instance;
        mainMenuController = MainMenuController.Instance;
        particleRender = GetComponent<ParticleSystemRenderer>();
        particleMainModule = GetComponent<ParticleSystem>().main;
        InvokeRepeating("UpdateParticle", 0.0f, 0.2f);
    }

    private void UpdateParticle() {
        if(gameController != null) {
            updateFogColors(gameController.unistorm, gameController.isNightTime());
        }
        else if(mainMenuController != null) {
            updateFogColors(mainMenuController.unistorm, mainMenuController.isNightTime());
        }
    }

    private void updateFogColors(UniStormWeatherSystem_C unistorm, bool isNightTime) {
        // With the weather system disabled, the material keeps its last tint.
        if (unistorm.enabled) {
            Color fogColor = RenderSettings.fogColor;
            // The darkest channel becomes a neutral grey: fog (0.5, 0.6, 0.7) gives (0.5, 0.5,
            // 0.5).
            float minFogColorValue = Mathf.Min(fogColor.r, fogColor.g, fogColor.b);
            fogColor = new Color(minFogColorValue, minFogColorValue, minFogColorValue);
            if (!isNightTime) {
                particleRender.material.SetColor("_TintColor", fogColor);
            }
            else if (unistorm.lightningLight.enabled) {
                float previousValue = particleMainModule.startColor.color.r;
                // Scales the lightning colour by one minus the particles' start red: a start red
                // of 0.3 keeps 70% of the lightning colour.
                float afterValue = 1f - previousValue;
                particleRender.material.SetColor("_TintColor",
                    new Color(unistorm.lightningLight.color.r * afterValue, unistorm.lightningLight.color.g * afterValue, unistorm.lightningLight.color.b * afterValue));
            }
            else {
                particleRender.material.SetColor("_TintColor", fogColor);
            }
        }
    }
}
