// Stand-in for UFPS's vp_MathUtility: vector helpers that replace NaN parts with those of a fallback vector.
using UnityEngine;

public static class vp_MathUtility
{
	public static Vector2 NaNSafeVector2(Vector2 vector, Vector2 prevVector = default(Vector2))
	{
		vector.x = float.IsNaN(vector.x) ? prevVector.x : vector.x;
		vector.y = float.IsNaN(vector.y) ? prevVector.y : vector.y;
		return vector;
	}

	public static Vector3 NaNSafeVector3(Vector3 vector, Vector3 prevVector = default(Vector3))
	{
		vector.x = float.IsNaN(vector.x) ? prevVector.x : vector.x;
		vector.y = float.IsNaN(vector.y) ? prevVector.y : vector.y;
		vector.z = float.IsNaN(vector.z) ? prevVector.z : vector.z;
		return vector;
	}
}
