/*
 * Evaluates a Catmull-Rom spline segment between the second and third control values, for single
 * floats and, axis by axis, for vectors.
 */
using UnityEngine;

public static class CatmullRom
{
	public static float GetPoint(
		float value1,
		float value2,
		float value3,
		float value4,
		float amount)
	{       
		// At amount 0 the formula gives value2 and at 1 it gives value3; for example, values 0, 1,
		// 2, 3 at amount 0.5 give 0.5 * (2 + 1 + 0 + 0) = 1.5.
		float amountSquared = amount * amount;           
		float amountCubed = amount * amountSquared;          

		return 0.5f * (
			2.0f * value2 + 
			(value3 - value1) * amount +
			(2.0f * value1 - 5.0f * value2 + 4.0f * value3 - value4) * amountSquared +
			(3.0f * value2 - value1 - 3.0f * value3 + value4) * amountCubed);
	}

	public static Vector3 GetPoint(
		Vector3 value1,
		Vector3 value2,
		Vector3 value3,
		Vector3 value4,
		float amount)
	{      
		// Each axis is interpolated independently with the same amount.
		return new Vector3(

			GetPoint(value1.x, value2.x, value3.x, value4.x, amount),
			GetPoint(value1.y, value2.y, value3.y, value4.y, amount),
			GetPoint(value1.z, value2.z, value3.z, value4.z, amount)
			);
	}
}
