/*
 * Moves a target along a list of points. MakePath or SetPathByVertexList fills itPath. StartMove
 * or MoveRotateByself then resets progress and places the target on the first node. Each frame,
 * Update advances by speed times the start curve and carries leftover distance across nodes,
 * keeping progress as a segment index plus the distance along that segment. In screw mode, Place
 * only updates screwTypeMovePosition and screwTypeMoveForward, and the target itself isn't moved.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Effects
{
	/// <summary>
	/// Flies an object along a path of points at a set speed, speeding up along moveStartCurve over
	/// the first second, and tells when it has arrived. A missile's path is made here: it leaves
	/// along its launch direction tilted up, climbs to a height within a band and falls on the
	/// target. In screw mode the mover only advances the path centre and heading, and the projectile
	/// spins itself around them.
	/// </summary>
	public class MoveByMakePath : MonoBehaviour
	{
		public class Path
		{
			public List<Vector3> nodes = new List<Vector3>();
		}

		public Path itPath = new Path();
		public AnimationCurve moveStartCurve;
		public bool bArrive;
		public bool bScrewType;
		public Vector3 screwTypeMovePosition;
		public Vector3 screwTypeMoveForward = Vector3.forward;

		private GameObject _target;
		private float _speed;
		private bool _moving;
		private bool _loop;
		private bool _reverse;
		private bool _keepRotation;
		private Vector3 _spinPerSecond;
		private int _segment;
		private float _segmentDistance;
		private float _elapsed;

		public void MakePath(Vector3 targetPos, Transform launcher, float freeFlyAngle, float targetDistance, float minHeight, float maxHeight)
		{
			MakePath(targetPos, launcher.position, launcher.forward, freeFlyAngle, targetDistance, minHeight, maxHeight);
		}

		public void MakePath(Vector3 targetPos, Vector3 startPos, Vector3 launchDir, float freeFlyAngle, float targetDistance, float minHeight, float maxHeight)
		{
			// The heading is flattened onto the ground plane, and a vertical launch falls back to
			// the horizontal direction towards the target.
			Vector3 flat = new Vector3(launchDir.x, 0.0f, launchDir.z);
			if (flat.sqrMagnitude < Vector3.kEpsilon)
				flat = new Vector3(targetPos.x - startPos.x, 0.0f, targetPos.z - startPos.z);
			flat.Normalize();
			// The axis is horizontal and points to the right of the heading, so rotating by
			// -freeFlyAngle tilts the heading upward; for example, an angle of 30 climbs at 30
			// degrees.
			Vector3 axis = Vector3.Cross(Vector3.up, flat);
			Vector3 climbDir = Quaternion.AngleAxis(-freeFlyAngle, axis) * flat;

			float height = Mathf.Lerp(minHeight, maxHeight, Random.value);
			// The climb leg is a fifth of targetDistance but at least 1: a distance of 30 gives 6,
			// and a distance of 3 gives 1.
			float climb = Mathf.Max(1.0f, targetDistance * 0.2f);
			Vector3 climbPoint = startPos + climbDir * climb;
			Vector3 top = Vector3.Lerp(startPos, targetPos, 0.5f);
			// The apex sits halfway across and height above the higher of the two ends, so a
			// raised target still gets a full arc.
			top.y = Mathf.Max(startPos.y, targetPos.y) + height;

			itPath.nodes.Clear();
			itPath.nodes.Add(startPos);
			itPath.nodes.Add(climbPoint);
			itPath.nodes.Add(top);
			itPath.nodes.Add(targetPos);
		}

		public void SetPathByVertexList(List<Vector3> vertices)
		{
			itPath.nodes.Clear();
			itPath.nodes.AddRange(vertices);
		}

		public void StartMove(GameObject target, float speed, bool bLoop, bool bReverse, bool bKeepRotation)
		{
			Begin(target, speed, bLoop, bReverse, bKeepRotation, Vector3.zero);
		}

		/// <summary>
		/// Moves like StartMove while the object spins by spinPerSecond degrees a second.
		/// </summary>
		public void MoveRotateByself(GameObject target, float speed, bool bLoop, Vector3 spinPerSecond, bool bReverse)
		{
			Begin(target, speed, bLoop, bReverse, true, spinPerSecond);
		}

		private void Begin(GameObject target, float speed, bool bLoop, bool bReverse, bool bKeepRotation, Vector3 spinPerSecond)
		{
			_target = target;
			_speed = speed;
			_loop = bLoop;
			_reverse = bReverse;
			_keepRotation = bKeepRotation;
			_spinPerSecond = spinPerSecond;
			// The path is reversed in place, so starting twice with bReverse flips it back to its
			// original order.
			if (_reverse)
				itPath.nodes.Reverse();
			_segment = 0;
			_segmentDistance = 0.0f;
			_elapsed = 0.0f;
			// A path with fewer than two nodes counts as arrived at once, and Update does nothing
			// with it.
			bArrive = itPath.nodes.Count < 2;
			_moving = !bArrive;
			if (itPath.nodes.Count > 0)
				Place(itPath.nodes[0], NodeDirection(0));
		}

		/// <summary>
		/// Gives the unit direction of a segment, with the index clamped into range. A zero-length
		/// segment or a short path falls back to the last screw forward.
		/// </summary>
		private Vector3 NodeDirection(int segment)
		{
			if (itPath.nodes.Count < 2)
				return screwTypeMoveForward;
			segment = Mathf.Clamp(segment, 0, itPath.nodes.Count - 2);
			Vector3 dir = itPath.nodes[segment + 1] - itPath.nodes[segment];
			return dir.sqrMagnitude > Vector3.kEpsilon ? dir.normalized : screwTypeMoveForward;
		}

		private void Place(Vector3 position, Vector3 forward)
		{
			if (bScrewType)
			{
				screwTypeMovePosition = position;
				screwTypeMoveForward = forward;
				return;
			}
			if (_target == null)
				return;
			_target.transform.position = position;
			if (!_keepRotation)
				_target.transform.rotation = Quaternion.LookRotation(forward);
		}

		private void Update()
		{
			if (!_moving)
				return;

			float dt = Time.deltaTime;
			_elapsed += dt;
			// The curve is sampled at the elapsed time capped at 1 second, so its end value holds
			// from then on. Without a curve, the speed is used unscaled.
			float accel = moveStartCurve != null && moveStartCurve.length > 0 ? moveStartCurve.Evaluate(Mathf.Min(_elapsed, 1.0f)) : 1.0f;
			float step = _speed * accel * dt;

			// This frame's distance is spent across segments. For example, with 3 left on the
			// current segment and a step of 5, the object moves onto the next segment with 2 still
			// to spend.
			while (step > 0.0f)
			{
				Vector3 from = itPath.nodes[_segment];
				Vector3 to = itPath.nodes[_segment + 1];
				float length = Vector3.Distance(from, to);
				float left = length - _segmentDistance;
				if (step < left)
				{
					_segmentDistance += step;
					step = 0.0f;
				}
				else
				{
					step -= left;
					_segment++;
					_segmentDistance = 0.0f;
					// Past the last segment, a non-looping move stops exactly on the final node
					// and sets bArrive. A looping move restarts at node 0 and spends the leftover
					// distance there.
					if (_segment >= itPath.nodes.Count - 1)
					{
						if (!_loop)
						{
							_segment = itPath.nodes.Count - 2;
							_segmentDistance = Vector3.Distance(itPath.nodes[_segment], itPath.nodes[_segment + 1]);
							_moving = false;
							bArrive = true;
							break;
						}
						_segment = 0;
					}
				}
			}

			Vector3 a = itPath.nodes[_segment];
			Vector3 b = itPath.nodes[_segment + 1];
			float segmentLength = Vector3.Distance(a, b);
			Vector3 position = segmentLength > 0.0f ? Vector3.Lerp(a, b, _segmentDistance / segmentLength) : b;
			Place(position, NodeDirection(_segment));

			// The spin is applied after Place. Because these moves keep their rotation, the spin
			// adds up frame by frame.
			if (_spinPerSecond != Vector3.zero && _target != null)
				_target.transform.Rotate(_spinPerSecond * dt);
		}
	}
}
