/*
 * Switches a settings panel between three groups of rows (walk, car and camera), each tied to the
 * category button at the same array position. Opening the panel always returns it to the first
 * group. selectCategory bolds the chosen button and shows only that button's rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsControls : MonoBehaviour
{

    public Button[] categoryButtons;
    public GameObject[] walkRows;
    public GameObject[] CarRows;
    public GameObject[] CameraRows;
    private void Start()
    {
        selectCategory(0);
    }
    /// <summary>
    /// Runs on every activation, so reopening the panel resets it to category 0. On the first
    /// activation Start repeats the same call.
    /// </summary>
    void OnEnable()
    {
        selectCategory(0);
    }

    public void selectCategory(int index)
    {
        categoryButtons[index].Select();
        foreach(Button category in categoryButtons)
        {
            category.GetComponentInChildren<Text>().fontStyle = FontStyle.Normal;
        }
        categoryButtons[index].GetComponentInChildren<Text>().fontStyle = FontStyle.Bold;
        foreach (GameObject row in walkRows)
        {
            row.SetActive(false);
        }
        foreach (GameObject row in CarRows)
        {
            row.SetActive(false);
        }
        foreach (GameObject row in CameraRows)
        {
            row.SetActive(false);
        }
        // Every row was just hidden, so only the chosen group ends up visible. An index above 2
        // that still has a button leaves all rows hidden.
        switch(index)
        {
            case 0:
                foreach (GameObject row in walkRows)
                {
                    row.SetActive(true);
                }
                break;
            case 1:
                foreach (GameObject row in CarRows)
                {
                    row.SetActive(true);
                }
                break;
            case 2:
                foreach (GameObject row in CameraRows)
                {
                    row.SetActive(true);
                }
                break;
        }
    }
}
