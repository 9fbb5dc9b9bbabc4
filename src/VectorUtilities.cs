/*
 * Extension methods that drop z from a Vector3 or add z to a Vector2.
 */
using UnityEngine;

public static class VectorUtilities 
{
	public static Vector2 XY(this Vector3 vec)
	{
		return new Vector2(vec.x, vec.y);
	}

	public static Vector3 XYSetZ(this Vector2 vec, float z)
	{
		return new Vector3(vec.x, vec.y, z);
	}
}
