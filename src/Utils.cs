using UnityEngine;
using System;
using UnityEngine.UI;
using System.Reflection;
using UnityEngine.EventSystems;
using TeamUtility.IO;

/// <summary>
/// Utils class that contains utility functions and methods
/// </summary>
public class Utils
{

	/// <summary>
	/// Looks the public static method up by name through reflection. If GetMethod finds nothing it
	/// returns null and the Invoke call throws.
	/// </summary>
	public static UnityEngine.Object FindObjectFromInstanceID(int iid)
	{
		return (UnityEngine.Object)typeof(UnityEngine.Object).GetMethod("FindObjectFromInstanceID", BindingFlags.Static | BindingFlags.Public).Invoke(null, new object[] {iid});
	}

	/// <summary>
	/// Finds and selects first button from given gameobject root.
	/// </summary>
	/// <param name="root">gameObject root.</param>
	/// <param name="isInitialSelection">If set to <c>true</c> then this is the initial selection.</param>
	public static void selectFirstButton(GameObject root, bool isInitialSelection = true)
	{
		// Acts only in controller mode. Other input modes leave the selection untouched.
		if( GlobalValues.Instance.inputMode == InputControl.eInputState.Controller) {
			// Clearing first means an initial selection always moves to the first matching button.
			if(isInitialSelection)
				EventSystem.current.SetSelectedGameObject(null);

			// Keeps a current selection that is still active and interactable. The selected object
			// is expected to carry a Selectable.
			if(EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject.activeInHierarchy && EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().interactable)
				return;

			Button[] buttons = root.GetComponentsInChildren<Button>();
			// Only buttons whose name contains "Button" count, taken in hierarchy order.
			foreach(Button buttonGM in buttons)
				if(buttonGM.name.Contains("Button") && buttonGM.interactable)
				{
					EventSystem.current.SetSelectedGameObject(buttonGM.gameObject);
					break;
				}
		}
	}

	/// <summary>
	/// Rotates the vector2 by a float "a" and return a new vector2.
	/// </summary>
	/// <returns>The vector2.</returns>
	/// <param name="v">vecor2 given</param>
	/// <param name="a">rotation amount in degrees</param>
	/// <param name="bUseRadians">if set to <c>true</c> b use radians.</param>
	public static Vector2 RotateVector2( Vector2 v, float a, bool bUseRadians = false )
	{
		// Degrees by default. For example, (1,0) rotated by 90 gives about (0,1).
		if (!bUseRadians)
			a *= Mathf.Deg2Rad;

		// From Vector3 RotateAroundPivot
		double cos = System.Math.Cos( a );
		double sin = System.Math.Sin( a );

		double x = v.x * cos - v.y * sin;
		double y = v.x * sin + v.y * cos;

		return new Vector2( (float)x, (float)y );
	}
}
