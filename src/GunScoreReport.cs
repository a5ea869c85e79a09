using System.Collections.Generic;
using Assets.Scripts.User;

/// <summary>
/// The local player's kills, assists, head shots and deaths in the current match, counted per
/// weapon (by the weapon's factory index), for the gun records saved after the match.
/// </summary>
public class GunScoreReport
{
	private readonly Dictionary<int, int[]> _values = new Dictionary<int, int[]>();

	/// <summary>
	/// Starts a match: every count goes back to 0, with a row ready for each weapon the player
	/// carries in.
	/// </summary>
	public void Init(Player player)
	{
		_values.Clear();
		if (player == null || player.EquippedWeapon == null)
			return;

		foreach (WeaponInven weapon in player.EquippedWeapon)
		{
			if (!string.IsNullOrEmpty(weapon.itemcode))
				_GetRow(SFManager.GetFactoryIndexFromItemCode(weapon.itemcode));
		}
	}

	public void SetValue(int weaponIndex, eData data, int value = 1)
	{
		_GetRow(weaponIndex)[(int)data] += value;
	}

	public void SetValue(int weaponIndex, eData data1, int value1, eData data2, int value2)
	{
		int[] row = _GetRow(weaponIndex);
		row[(int)data1] += value1;
		row[(int)data2] += value2;
	}

	public int GetValue(int weaponIndex, eData data)
	{
		int[] row;
		return _values.TryGetValue(weaponIndex, out row) ? row[(int)data] : 0;
	}

	private int[] _GetRow(int weaponIndex)
	{
		int[] row;
		if (!_values.TryGetValue(weaponIndex, out row))
		{
			row = new int[(int)eData.Count];
			_values[weaponIndex] = row;
		}
		return row;
	}
}
