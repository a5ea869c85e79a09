namespace Assets.Scripts.Utility
{
    using UnityEngine;

    /// <summary>
    /// Draws with Debug.DrawLine, so the circle only shows in the Scene view or with gizmos on.
    /// </summary>
    internal class DebugGizmo
    {
		/// <summary>Draw debugGizmo</summary>
		/// <param name="position"> Center position  </param>
		/// <param name="quat"> Rotation </param>
		/// <param name="segment"> segment </param>
		/// <param name="radius"> Radius in the local xy plane</param>
        public static void DrawCircle(Vector3 position, Quaternion quat, int segment, float radius)
		{
			// Starts at angle 0 on +y and steps clockwise in the local xy plane. segment must be
			// positive; 0 makes the step infinite.
			float x = Mathf.Sin(0f) * radius;
			float y = Mathf.Cos(0f) * radius;

			Vector3 vPrev = new Vector3(x, y, 0f);
			Vector3 vCurr = Vector3.zero;

			float fRadDegree = 360f / segment;

			float fCalcDegree = fRadDegree;

			Matrix4x4 mat = Matrix4x4.TRS(position, quat, Vector3.one);

			// The loop runs segment times and ends on 360 degrees, closing the ring back onto the
			// starting point.
			for (int nCount = 1; nCount < segment + 1; nCount++)
			{
				vCurr.x = Mathf.Sin(Mathf.Deg2Rad * fCalcDegree) * radius;
				vCurr.y = Mathf.Cos(Mathf.Deg2Rad * fCalcDegree) * radius;
				vCurr.z = 0;

				Vector3 p = mat.MultiplyPoint(vPrev);
				Vector3 c = mat.MultiplyPoint(vCurr);

				Debug.DrawLine(p, c);
				vPrev = vCurr;

				fCalcDegree = fCalcDegree + fRadDegree;
			}
			return;
		}
    }
}
