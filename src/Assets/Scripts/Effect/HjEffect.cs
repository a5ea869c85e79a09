using UnityEngine;

namespace Assets.Scripts.Effect
{
	/// <summary>
	/// A skill effect that follows its character: eUpdateType No leaves the position or rotation
	/// where it spawned, Init sets it once from the character and Yes keeps it matched every frame.
	/// With bGroundPos the effect stands on the ground under the character.
	/// </summary>
	public class HjEffect : MonoBehaviour
	{
		private GameActor _owner;
		private dfSkillInfo.SkillEffect _info;

		public void Init(GameActor owner, dfSkillInfo.SkillEffect info)
		{
			_owner = owner;
			_info = info;
			transform.parent = null;
			if (info.HjEffectUpdatePos != eUpdateType.No)
				transform.position = TargetPosition();
			if (info.HjEffectUpdateRot != eUpdateType.No)
				transform.rotation = _owner.rotation * info.OffsetRotation;
		}

		private Vector3 TargetPosition()
		{
			Vector3 position = _owner.position + _owner.rotation * _info.OffsetPosition;
			return _info.HjEffectGroundPos ? _owner.GroundLocation(position, 0.0f) : position;
		}

		private void LateUpdate()
		{
			if (_owner == null || _info == null)
				return;
			if (_info.HjEffectUpdatePos == eUpdateType.Yes)
				transform.position = TargetPosition();
			if (_info.HjEffectUpdateRot == eUpdateType.Yes)
				transform.rotation = _owner.rotation * _info.OffsetRotation;
		}
	}
}
