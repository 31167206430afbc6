using UnityEngine;
using System.Text;

/// <summary>
/// Different line, proximity and memory optimization <see cref="Mathf"/> functions.
/// </summary>
public class MathfUtils {
	public static StringBuilder stringBuilder = new StringBuilder();

	/// <summary>
	/// Determines whether a line is in front of another.
	/// </summary>
	/// <param name="lookDirection">Source of the line.</param>
	/// <param name="targetDirection">target of the line.</param>
	/// <param name="angle">cone view width.</param>
	/// <returns>If target line is in view cone</returns>
	public static bool IsInFront(Vector3 lookDirection, Vector3 targetDirection, float angle) {
		// A positive dot product means the target is in the half-space ahead; anything behind is
		// rejected before the cone test.
		float isInFront = Vector3.Dot (lookDirection, targetDirection);
		if(isInFront > 0)
		{
			Quaternion rot 					= Quaternion.AngleAxis ((angle / 2f),  Vector3.up);
			Quaternion rot2 				= Quaternion.Inverse(rot);
			// Rotating the look direction by plus and minus half the angle gives the two cone
			// edges; the cross product's y sign says which side of each edge the target lies on.
			float angleDivByTwoLookDir 		= Mathf.Sign(Vector3.Cross(targetDirection, rot * lookDirection).y);
			float angleDivByTwoLookDirInv   = Mathf.Sign(Vector3.Cross(targetDirection, rot2 * lookDirection).y);
			// Inside the cone the target is left of one edge and right of the other, so the two
			// signs differ. Example: angle 90, target 10 degrees off forward lies between the
			// edges at +45 and -45.
			return angleDivByTwoLookDir != angleDivByTwoLookDirInv;
		}
		return false;
	}

	/// <summary>
	/// A personalized function to see if a target <see cref="Transform"/> is inside the cone view from source.
	/// </summary>
	/// <param name="source">Source <see cref="Transform"/>.</param>
	/// <param name="target">Target <see cref="Transform"/>.</param>
	/// <param name="angle">Cone view width.</param>
	/// <returns>If target <see cref="Transform"/> is inside source view cone.</returns>
	public static bool IsInFront(Transform source, Transform target, float angle) {
		//Test if transform is directly inside view cone
		return IsInFront (source.forward, target.position - source.position, angle);
	}

	/// <summary>
	/// Returns the Manhattan distance between two vectors.
	/// It's a very efficient approximation of the distance on the horizontal plane.
	/// </summary>
	/// <returns>The manhattan approximated distance between a and b.</returns>
	/// <param name="a">The first vector.</param>
	/// <param name="b">The second vector.</param>
	public static float ManhattanDistance (Vector3 a, Vector3 b) {
		return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.z - b.z);
	}

	/// <summary>
	/// Returns the Chebyshev distance between two vectors.
	/// It's a very efficient approximation of the distance on the horizontal plane.
	/// </summary>
	/// <returns>The chebyshev approximated distance between a and b.</returns>
	/// <param name="a">The first vector.</param>
	/// <param name="b">The second vector.</param>
	public static float ChebyshevDistance (Vector3 a, Vector3 b) {
		return Mathf.Max (Mathf.Abs(a.x - b.x), Mathf.Abs(a.z - b.z));
	}

	/// <summary>
	/// Returns the approximated value of the real distance between two vectors.
	/// It uses the Manhattan and Chebyshev distances to infer a good approximation of the real distance.
	/// </summary>
	/// <returns>The approximated distance between a and b.</returns>
	/// <param name="a">The first vector.</param>
	/// <param name="b">The second vector.</param>
	public static float AproximateDistance (Vector3 a, Vector3 b) {
		float dx = Mathf.Abs(a.x - b.x);
		float dz = Mathf.Abs(a.z - b.z);
		// With dx 3 and dz 4 this gives (3 + 4 + 4) / 2 = 5.5 against a true 5; only x and z are
		// used, so height is ignored.
		return ((dx + dz + Mathf.Max(dx,dz))/2);
	}

	/// <summary>
	/// Formats time as mm:ss string
	/// </summary>
	public static string FormatTime(float seconds){
		// Example: 125.7 seconds gives 2 minutes and 5 seconds, so "02:05".
		int x = Mathf.FloorToInt(seconds / 60); //total minutes
		int y = Mathf.FloorToInt(seconds - (x * 60)); //total seconds - total min*60

		// The builder is static and shared, so it is cleared on every call and the result must be
		// copied out with ToString before the next call.
		stringBuilder.Clear ();

		if(x < 10)
			stringBuilder.Append("0");
		
		// Minutes are capped at 99 so the text never grows past two minute digits; seconds are not
		// capped, and negative input is not handled.
		if(x < 100)
			stringBuilder.Append(x);
		else
			stringBuilder.Append("99");

		stringBuilder.Append(":");

		if(y < 10)
			stringBuilder.Append("0");
		
		stringBuilder.Append(y);

		return stringBuilder.ToString();
	}


}
