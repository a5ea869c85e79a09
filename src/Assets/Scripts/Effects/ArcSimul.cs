using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Effects
{
	/// <summary>
	/// Draws the path a projectile will fly as a line: a straight shot, a thrown arc under gravity,
	/// or a given path. As the projectile flies, the part behind it is dropped.
	/// </summary>
	public class ArcSimul : MonoBehaviour
	{
		public LineRenderer arcLine;
		public int arcVertexCount = 30;
		public List<Vector3> vertexList = new List<Vector3>();

		private void Awake()
		{
			if (arcLine == null)
				arcLine = GetComponent<LineRenderer>();
			if (arcLine == null)
				arcLine = gameObject.AddComponent<LineRenderer>();
		}

		public void SetVertexCount(int count)
		{
			arcVertexCount = Mathf.Max(2, count);
		}

		/// <summary>
		/// With a zero force the line runs straight from start to end; otherwise it follows the flight
		/// from start with that launch velocity under gravity for flyTime seconds.
		/// </summary>
		public void SetArcSimul(Vector3 start, Vector3 end, Vector3 force, float flyTime)
		{
			vertexList.Clear();
			if (force == Vector3.zero || flyTime <= 0.0f)
			{
				for (int i = 0; i < arcVertexCount; i++)
					vertexList.Add(Vector3.Lerp(start, end, i / (float)(arcVertexCount - 1)));
			}
			else
			{
				Vector3 gravity = Physics.gravity;
				for (int i = 0; i < arcVertexCount; i++)
				{
					float t = flyTime * i / (arcVertexCount - 1);
					vertexList.Add(start + force * t + gravity * (0.5f * t * t));
				}
			}
			Draw();
		}

		public void SetArcSimulByPath(Vector3[] path)
		{
			vertexList.Clear();
			vertexList.AddRange(path);
			Draw();
		}

		/// <summary>
		/// Drops the points the projectile has passed and starts the line at its position.
		/// </summary>
		public void CheckArcSimul(Vector3 position)
		{
			if (vertexList.Count < 2)
				return;

			int passed = 0;
			for (int i = 1; i < vertexList.Count; i++)
			{
				Vector3 segment = vertexList[i] - vertexList[i - 1];
				if (Vector3.Dot(position - vertexList[i - 1], segment) < segment.sqrMagnitude)
					break;
				passed = i;
			}
			if (passed > 0)
				vertexList.RemoveRange(0, Mathf.Min(passed, vertexList.Count - 1));
			vertexList[0] = position;
			Draw();
		}

		public void ClearArcSimul()
		{
			vertexList.Clear();
			if (arcLine != null)
			{
				arcLine.positionCount = 0;
				arcLine.enabled = false;
			}
		}

		private void Draw()
		{
			if (arcLine == null)
				return;
			arcLine.positionCount = vertexList.Count;
			for (int i = 0; i < vertexList.Count; i++)
				arcLine.SetPosition(i, vertexList[i]);
			arcLine.enabled = vertexList.Count > 1;
		}
	}
}
