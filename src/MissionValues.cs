/*
 * Holds one mission's inspector settings and builds its localised objective texts. Both text
 * methods fetch a template from SmartLocalization's LanguageManager and fill its placeholder with
 * a value. The secondary text depends on secondaryObjective and uses the absolute
 * secondaryObjectiveValue. Distance goals switch between metres and feet by the global unit
 * setting.
 */
using SmartLocalization;
using UnityEngine;

public class MissionValues : MonoBehaviour {

    /// <summary>
    /// Secondary goals a mission can set; NONE yields an empty objective text.
    /// </summary>
    public enum MissionObjective
    {
        NONE, POD_INSIDE_TORNADO, CAR_INSIDE_TORNADO, SINGLE_PHOTO_SCORE, MULTIPLE_TORNADOS_PHOTO, REFUEL, FLYING_COW_PHOTO, TORNADO_DISTANCE, EXPLODE_GAS_STATION
    }

    [Tooltip("CLOUDY = 11, FOGGY = 1, LIGHT_RAIN = 2, HEAVY_RAIN = 12, THUNDERSTORM = 3")]
    public GlobalValues.Weather weather;
    public GlobalValues.TimeOfDay timeOfDay;
    public int mapSquareSize = 2048;
    public Vector2 mapCenter = new Vector2(0, 0);
    public int podsCount;
    public bool hasCar;
    public string tutorialName;
    public GlobalValues.GameMode gameMode;
    public bool useMoney = true;
    public float moneyAtStart = 1000f;
    public bool carDamages = true;
    public bool carFuel = true;
    public bool carFMRadio = true;
    public int gameDuration = -1;
    public int objectiveScore = -1;
    public int exposureCount = 20;
    public Sprite backgroundSprite;

    public MissionObjective secondaryObjective = MissionObjective.NONE;
    [HideInInspector]
    public bool secondaryObjectiveSuccess = false;
    public int secondaryObjectiveValue = -1;

    /// <summary>
    /// Fills the score template's placeholder with objectiveScore.
    /// </summary>
    public string getPrimaryObjectiveText() {
        return string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Objective.Score"), objectiveScore);
    }

	public string getSecondaryObjectiveText() {
        // Stays empty for NONE, so callers get an empty string rather than null.
        string text = string.Empty;
        switch (secondaryObjective)
        {
            case MissionObjective.SINGLE_PHOTO_SCORE:
                // The absolute value prints a negative setting as positive, so -3 shows as 3.
                text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Objective.SinglePhotoScore"), Mathf.Abs(secondaryObjectiveValue));
                break;
            case MissionObjective.CAR_INSIDE_TORNADO:
                // Objectives without a count use their template as is, with no formatting.
                text = LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Objective.CarInsideTornado");
                break;
            case MissionObjective.POD_INSIDE_TORNADO:
                text = LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Objective.PodInsideTornado");
                break;
            case MissionObjective.MULTIPLE_TORNADOS_PHOTO:
                text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Objective.MultipleTornadosPhoto"), Mathf.Abs(secondaryObjectiveValue));
                break;
            case MissionObjective.REFUEL:
                text = LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Objective.Refuel");
                break;
            case MissionObjective.TORNADO_DISTANCE:
                // In metric mode the value prints with "m"; otherwise getDistanceInFeets converts
                // it and "ft" is appended, so 100 becomes 328ft.
                text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Objective.TornadoDistance"), GlobalValues.Instance.isUsingMetricSystem ? Mathf.Abs(secondaryObjectiveValue) + "m" : getDistanceInFeets(Mathf.Abs(secondaryObjectiveValue)) +"ft");
                break;
            case MissionObjective.FLYING_COW_PHOTO:
                text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Objective.FlyingCow"), Mathf.Abs(secondaryObjectiveValue));
                break;
            case MissionObjective.EXPLODE_GAS_STATION:
                text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.Mission.Objective.ExplodeGasStation"), Mathf.Abs(secondaryObjectiveValue));
                break;
        }
        return text;
    }

    /// <summary>
    /// Converts metres to whole feet at 3.281 per metre, rounding to nearest: 100 m gives 328.1,
    /// rounded to 328.
    /// </summary>
    public int getDistanceInFeets(int distanceInMeters) {
        return Mathf.RoundToInt(distanceInMeters * 3.281f);
    }
}
