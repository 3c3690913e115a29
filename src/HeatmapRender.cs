using UnityEngine;

/// <summary>
/// Renders one kind of GPS radar image. GameController starts every heatmap when the match begins;
/// the laptop map shows its loading state for the radar type in use.
/// </summary>
public class HeatmapRender : MonoBehaviour {

	public enum RadarType {
		REFLECTIVITY,
		VELOCITY
	}

	public RadarType radarType;

	[HideInInspector]
	public bool isLoading = false;

	public void startHeatmap () {
		enabled = true;
	}
}
