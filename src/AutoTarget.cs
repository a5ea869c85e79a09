using UnityEngine;

/// <summary>
/// Sits on the game camera. While auto-targeting is on it bends the view toward the nearest living
/// enemy inside the aim cone and range, turning by at most turnSpeed degrees a second.
/// </summary>
public class AutoTarget : MonoBehaviour
{
	public float autoAngle = 15.0f;
	public float autoRange = 60.0f;
	public float turnSpeed = 90.0f;

	public Vector3 CheckAutoRange(CharacterHuman character, Transform viewTr, Vector3 viewDir)
	{
		if (character == null || character.teamInfo == null)
			return viewDir;

		GameActor best = null;
		float bestAngle = autoAngle;
		foreach (GameActor enemy in character.teamInfo.enemies)
		{
			if (enemy == null || enemy.IsDead() || enemy.IsCloacking() || !enemy.gameObject.activeInHierarchy)
				continue;

			Vector3 toEnemy = enemy.GetAimTarget(0) - viewTr.position;
			if (toEnemy.magnitude > autoRange)
				continue;

			float angle = Vector3.Angle(viewDir, toEnemy);
			if (angle <= bestAngle)
			{
				bestAngle = angle;
				best = enemy;
			}
		}

		if (best == null)
			return viewDir;

		Vector3 wanted = (best.GetAimTarget(0) - viewTr.position).normalized;
		return Vector3.RotateTowards(viewDir, wanted, turnSpeed * Mathf.Deg2Rad * Time.deltaTime, 0.0f);
	}
}
