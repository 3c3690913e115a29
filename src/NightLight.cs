/*
 * Every two seconds from start, enables the attached Light when GameController reports night time
 * and disables it otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class NightLight : MonoBehaviour {

    // Use this for initialization
    void Start () {
        InvokeRepeating("UpdateLight", 0.0f, 2f);
	}

    private void UpdateLight()
    {
        if (GameController.Instance.isNightTime())
        {
            GetComponent<Light>().enabled = true;
        }
        else
        {
            GetComponent<Light>().enabled = false;
        }
    }
}
