using System;
using Assets.Scripts.Cores;

namespace Assets.Scripts.User
{
	/// <summary>
	/// One dispatch slot: the map a character (c_isn) with a weapon (g_isn) was sent to, and
	/// when the dispatch ends.
	/// </summary>
	public class stSendTroopInfo
	{
		public int slotNum;
		public int mapNum;
		public long c_isn;
		public long g_isn;
		public DateTime endTime;

		public bool isActiveTroop
		{
			get { return mapNum > 0; }
		}

		/// <summary>
		/// Whole seconds left on the server clock; zero or less once the dispatch is over.
		/// </summary>
		public int Remaining_time
		{
			get { return (int)(endTime - Core.Singleton.Get<GameRegistry>().nowTime).TotalSeconds; }
		}

		public double Remaining_time_Min
		{
			get { return (endTime - Core.Singleton.Get<GameRegistry>().nowTime).TotalMinutes; }
		}

		/// <summary>
		/// Empties the slot: no map, character or weapon.
		/// </summary>
		public void Init(int slot)
		{
			slotNum = slot;
			mapNum = 0;
			c_isn = 0;
			g_isn = 0;
			endTime = DateTime.MinValue;
		}

		public void SetItem(WebProcessor.JSResult result, int index)
		{
			slotNum = result.GetValue<int>("slot_no", index);
			mapNum = result.GetValue<int>("map_no", index);
			c_isn = result.GetValue<long>("c_isn", index);
			g_isn = result.GetValue<long>("g_isn", index);
			endTime = result.GetDateTime("end_date", index);
		}
	}
}
