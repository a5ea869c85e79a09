/*
 * Holds plain data for clan features, filled from row n of a web result through each class's
 * SetData. ClanInfo stores a clan's profile and officer names, and its role checks compare those
 * names with a nickname or with the current user's nickname. ClanInfo.SetData passes the
 * "clan_mark" string to its ClanMarkInfo, which keeps four mark bytes and converts them to and
 * from an underscore-separated string. MyClanSubInfo keeps the local player's clan counters,
 * several of them in ObscuredTypes so their values stay masked in memory. Board notices, history
 * entries and shop items each parse their own fields in the same way.
 */
using UnityEngine;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using Assets.Scripts.Clan;

namespace Assets.Scripts.Clan
{
	/// <summary>
	/// SetData and SetDataEx read separate sets of fields, so a member needs both calls for every
	/// field to be filled; any field not read keeps its default.
	/// </summary>
	public class ClanMemberInfo
	{
		public long usn;
		public string nickname = string.Empty;
		public string charItemCode = string.Empty;
		public int level;
		public uint daily_AidPoint = 0;				// Credit
		public uint week_AidPoint = 0;				// Weekly Credit
		public uint season_AidPoint = 0;			// Season Credit
		public uint attackPower = 0;				// AttackPoint
		public uint defensePower = 0;				// DefencePoint
		public byte position = 0;					// Position MEMBER, MASTER, ADMIN1 ~ 3  @see  eClanPosition
		public DateTime joinDate;
		public DateTime visitDate;
		public byte vip_Level = 0;

		public ClanMemberInfo()
		{
		}

		/// <summary>
		/// Reads row n of the result. The level is not sent as is but is derived from "exp" through
		/// SFManager's user experience table.
		/// </summary>
		public void SetData(WebProcessor.JSResult result, int n)
		{
			usn = result.GetValue<long>("usn", n);
			nickname = result.GetValue("nick", n);
			position = result.GetValue<byte>("mgrade", n);
			daily_AidPoint = result.GetValue<uint>("aid_point_daily", n);
			week_AidPoint = result.GetValue<uint>("aid_point_weekly", n);
			season_AidPoint = result.GetValue<uint>("aid_point_season", n);

			int exp = result.GetValue<int>("exp", n);
			level = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, exp);

			string date = result.GetValue("join_date", n);
			joinDate = UIUtil.StringToDateTime(date);

			date = result.GetValue("last_login_date", n);
			visitDate = UIUtil.StringToDateTime(date);
		}

		/// <summary>
		/// Unlike ClanInfo.SetDataEx, this does not call SetData first, so it only adds the VIP
		/// level, character item code and the two power values.
		/// </summary>
		public void SetDataEx(WebProcessor.JSResult result, int n)
		{
			vip_Level = result.GetValue<byte>("vip_level", n);
			charItemCode = result.GetValue("itemcode", n);
			attackPower = result.GetValue<uint>("fire_point", n);
			defensePower = result.GetValue<uint>("defence_point", n);
		}
	}

	public class ClanInfo
	{
		public uint clid;
		public int ranking;
		public string clanName;

		public string masterName;
		public string admin1Name;
		public string admin2Name;
		public string admin3Name;

		public string introduction;
		public string notice;

		public int joinType;
		public int joinRank;
		public int memberCount;
		public uint week_AidPoint;
		public uint season_AidPoint;
		public uint ranking_AidPoint;
		public uint ranking_SeasonAidPoint;
		public DateTime creationDate ;

		public ClanMarkInfo clanMarkInfo;

		public ClanInfo()
		{
			Init();
		}

		/// <summary>
		/// Resets to one member and join type 1, and replaces clanMarkInfo with a new object, so
		/// anything still holding the old mark no longer follows this clan.
		/// </summary>
		public void Init()
		{
			clid = 0;
			ranking = 0;
			clanName = string.Empty;

			masterName = string.Empty;
			admin1Name = string.Empty;
			admin2Name = string.Empty;
			admin3Name = string.Empty;

			introduction = string.Empty;
			notice = string.Empty;

			joinType = 1;
			joinRank = 0;
			memberCount = 1;
			week_AidPoint = 0;
			season_AidPoint = 0;
			ranking_AidPoint = 0;

			clanMarkInfo = new ClanMarkInfo();
		}

		public bool IsValid()
		{
			return ClanUtil.IsValid(clid);
		}

		/// <summary>
		/// Roles are matched by exact, case-sensitive string equality of nicknames; vacant slots
		/// hold string.Empty, so an empty nickname matches any vacant slot.
		/// </summary>
		public bool IsClanMaster(string nickName)
		{
			return masterName == nickName;
		}

		/// <summary>
		/// Uses the nickname of the user held by the GameRegistry singleton.
		/// </summary>
		public bool IsClanMaster()
		{
			User.User p_user = Core.Singleton.Get<GameRegistry>().User;
			return IsClanMaster(p_user.NickName);
		}

		public bool IsClanAdmin(string nickName)
		{
			return IsClanAdmin(nickName, eClanPosition.Admin1) ||
					IsClanAdmin(nickName, eClanPosition.Admin2) ||
					IsClanAdmin(nickName, eClanPosition.Admin3);
		}

		/// <summary>
		/// Any position other than Admin1 to Admin3, including the master, returns false.
		/// </summary>
		public bool IsClanAdmin(string nickName, eClanPosition p)
		{
			switch ( p ) {
				case eClanPosition.Admin1: return admin1Name == nickName;
				case eClanPosition.Admin2: return admin2Name == nickName;
				case eClanPosition.Admin3: return admin3Name == nickName;
			}

			return false;
		}

		public bool IsClanAdmin()
		{
			User.User p_user = Core.Singleton.Get<GameRegistry>().User;
			return IsClanAdmin(p_user.NickName);
		}

		public bool IsMyClan()
		{
			return ClanUtil.IsMyClan(this.clid);
		}

		/// <summary>
		/// The new master is also removed from every admin slot it holds, so one nickname never
		/// ends up as both master and admin; the previous master's name is overwritten, not moved
		/// to an admin slot.
		/// </summary>
		public void SetMaster(string nickname)
		{
			masterName = nickname;
			ClearAdmin(nickname);
		}

		public void ClearMaster(string nickname)
		{
			// Clears the master only when the given nickname is the current master; otherwise
			// nothing changes.
			if ( nickname == masterName ) {
				masterName = string.Empty;
			}
		}

		/// <summary>
		/// Checks the three slots independently, so a nickname found in more than one slot is
		/// cleared from each of them.
		/// </summary>
		public void ClearAdmin(string nickname)
		{
			if ( nickname == admin1Name ) {
				admin1Name = string.Empty;
			}

			if ( nickname == admin2Name ) {
				admin2Name = string.Empty;
			}

			if ( nickname == admin3Name ) {
				admin3Name = string.Empty;
			}
		}

		public void IncreaseMemberCount()
		{
			memberCount++;
			// Caps the count at 50, so incrementing at 50 leaves 50; DecreaseMemberCount likewise
			// stops at 0.
			memberCount = Math.Min(memberCount, 50);
		}

		public void DecreaseMemberCount()
		{
			memberCount--;
			memberCount = Math.Max(memberCount, 0);
		}

		/// <summary>
		/// Leaves the admin names untouched; SetDataEx adds them. The mark string is parsed into
		/// the existing clanMarkInfo instead of a new object.
		/// </summary>
		public void SetData(WebProcessor.JSResult result, int n)
		{
			clid = result.GetValue<uint>("clanid", n);
			ranking = result.GetValue<int>("crank", n);
			clanName = result.GetValue("clan_name", n);

			masterName = result.GetValue("master_nick", n);

			joinType = result.GetValue<int>("join_type", n);
			joinRank = result.GetValue<int>("join_limit", n);
			memberCount = result.GetValue<int>("join_members", n);

			week_AidPoint = result.GetValue<uint>("aid_point_weekly", n);
			season_AidPoint = result.GetValue<uint>("aid_point_season", n);
			notice = result.GetValue("clan_notice", n);
			introduction = result.GetValue("clan_description", n);
			
			// The ranking points come from the "cexp" field and the season ranking points from
			// "tier_point".
			ranking_AidPoint = result.GetValue<uint>("cexp", n);
			ranking_SeasonAidPoint = result.GetValue<uint>("tier_point", n);

			string date = result.GetValue("reg_date", n);
			creationDate = UIUtil.StringToDateTime(date);

			string markValue = result.GetValue("clan_mark", n);
			clanMarkInfo.ConvertToValue(markValue);
		}

		public void SetDataEx(WebProcessor.JSResult result, int n)
		{
			SetData(result, n);

			admin1Name = result.GetValue("admin_nick_01", n);
			admin2Name = result.GetValue("admin_nick_02", n);
			admin3Name = result.GetValue("admin_nick_03", n);
		}

		/// <summary>
		/// A null source leaves this object unchanged.
		/// </summary>
		public void CopyFrom(ClanInfo src)
		{
			if ( src == null )  return;

			this.clid = src.clid;

			this.ranking = src.ranking;

			this.clanName = src.clanName;
			this.masterName = src.masterName;
			this.admin1Name = src.admin1Name;
			this.admin2Name = src.admin2Name;
			this.admin3Name = src.admin3Name;

			this.notice = src.notice;
			this.introduction = src.introduction;

			this.joinType = src.joinType;
			this.joinRank = src.joinRank;
			this.memberCount = src.memberCount;
			this.week_AidPoint = src.week_AidPoint;
			this.season_AidPoint = src.season_AidPoint;
			this.creationDate = src.creationDate;

			// The mark bytes are copied into this object's own ClanMarkInfo, so the two ClanInfo
			// objects never share one mark.
			this.clanMarkInfo.CopyFrom(src.clanMarkInfo);
		}
	}

	/// <summary>
	/// Holds the local player's own clan state: season number, attendance flag, aid points, clan
	/// coin, shop refresh state and reward count.
	/// </summary>
	public class MyClanSubInfo
	{
		public ObscuredInt clanSeasonNo;						// Increse when ClanSeason Updated		

		public ObscuredBool bAttendanceChecked;				// True if attendanced today
		public uint daily_AidPoint;							// Daily AidPoint
		public uint week_AidPoint;							// Weekly AidPoint
		public uint season_AidPoint;						// Season AidPoint
		public ObscuredLong clanCoin;						// Clan Coin
		public ObscuredInt shopRefreshCount;
		public ObscuredBool bNeedShopRefresh;
		public ObscuredInt clanRewardCount;					// Number of clan performance rewards
		public DateTime nextClanSeasonDate;					// Date for ClanSeason Updates

		public MyClanSubInfo()
		{
			Init();
		}

		public void Init()
		{
			clanSeasonNo = 0;

			bAttendanceChecked = false;
			daily_AidPoint = 0;
			week_AidPoint = 0;
			season_AidPoint = 0;
			clanCoin = 0;
			shopRefreshCount = 0;
			bNeedShopRefresh = false;
			clanRewardCount = 0;
		}
	}

	/// <summary>
	/// Pairs a mark part type with the index of a sample of that type.
	/// </summary>
	public class ClanMarkSampleInfo
	{
		public eClanMarkType type;	// Mark type
		public byte index;			// index within the array sample of a like mark.

		public ClanMarkSampleInfo() {}
	}

	/// <summary>
	/// Stores one byte per mark part, indexed by casting eClanMarkType to int, with four slots in
	/// all.
	/// </summary>
	public class ClanMarkInfo
	{
		private byte[] values = new byte[4];

		public byte this[eClanMarkType type]
		{
			get { return GetValue(type); }
			set { SetValue(type, value); }
		}

		public ClanMarkInfo()
		{
			Init();
		}

		public void Init()
		{
			for (int i = 0; i<values.Length; i++) {
				values[i] = 0;
			}
		}

		/// <summary>
		/// A type outside slots 0 to 3 makes the array access throw; the exception is caught and 0
		/// is returned.
		/// </summary>
		public byte GetValue(eClanMarkType type)
		{
			try {
				return values[(int)type];
			} catch {
				return 0;
			}
		}

		/// <summary>
		/// Private, and reached only through the indexer's setter; a write to a type outside the
		/// four slots is silently dropped.
		/// </summary>
		void SetValue(eClanMarkType type, byte value)
		{
			try {
				values[(int)type] = value;
			} catch {
			}
		}

		/// <summary>
		/// Treats each slot index as an eClanMarkType. Unity's integer Random.Range excludes its
		/// maximum, so each slot gets a value from 0 up to GetMaxSampleCount minus one.
		/// </summary>
		public void Random()
		{
			for (int i = 0; i<values.Length; i++) {
				values[i] = (byte)UnityEngine.Random.Range(0, ClanUtil.GetMaxSampleCount((eClanMarkType)i));
			}
		}

		public void CopyFrom(ClanMarkInfo src)
		{
			if ( src == null )  return;

			for (int i = 0; i<values.Length; i++) {
				values[i] = src.values[i];
			}
		}

		// Change from byte[] to string
		public string ConvertToString()
		{
			// Puts an underscore only between values, so slots {3,0,12,7} give "3_0_12_7" with no
			// trailing separator.
			string convertString = string.Empty;
			for (int i = 0; i<values.Length; i++) {
				convertString += values[i].ToString();
				if ( i < values.Length-1) {
					convertString += "_";
				}
			}
			return convertString;
		}

		// Change from string to byte[]
		public void ConvertToValue(string s)
		{
			// A segment that fails byte.TryParse (empty, non-numeric or above 255) keeps the
			// current byte. For example, "3__12_7" sets slots 0, 2 and 3 and keeps slot 1, and a
			// string with fewer than four segments leaves the remaining slots as they were.
			string[] ss = s.Split('_');
			for (int i = 0; i<ss.Length; i++) {
				byte value = 0;
				bool hasValue = byte.TryParse(ss[i], out value);
				if ( hasValue ) {
					values[i] = value;
				}
			}
		}
	}

	/// <summary>
	/// One notice board row; position is read from "mgrade", the same field that holds a member's
	/// position.
	/// </summary>
	public class ClanBoard_Notice
	{
		public DateTime reg_Date;
		public int position;
		public string nickname;
		public string message;

		public ClanBoard_Notice() {}

		public void SetData(WebProcessor.JSResult result, int n)
		{
			nickname = result.GetValue("nick", n);
			position = result.GetValue<int>("mgrade", n);
			message = result.GetValue("message", n);
			string date = result.GetValue("regdate", n);
			reg_Date = UIUtil.StringToDateTime(date);
		}
	}

	/// <summary>
	/// One clan history row; the event id is read from the "i_type" field.
	/// </summary>
	public class ClanBoard_History
	{
		public DateTime reg_Date;
		public string nickname;
		public int eventID;

		public ClanBoard_History() {}

		public void SetData(WebProcessor.JSResult result, int n)
		{
			nickname = result.GetValue("nick", n);
			eventID = result.GetValue<int>("i_type", n);
			string date = result.GetValue("regdate", n);
			reg_Date = UIUtil.StringToDateTime(date);
		}
	}

	/// <summary>
	/// One clan shop row; itemCount is read from the "effect" field, and the count and limit fields
	/// are read as bytes.
	/// </summary>
	public class ClanShopItemInfo
	{
		public int itemId;
		public byte itemCount;
		public byte buyCount;
		public int price;
		public byte maxBuyCount;

		public ClanShopItemInfo()
		{
		}

		public void SetData(WebProcessor.JSResult result, int n)
		{
			itemId = result.GetValue<int>("itemid", n);
			itemCount = result.GetValue<byte>("effect", n);
			buyCount = result.GetValue<byte>("buy_count", n);
			price = result.GetValue<int>("price", n);
			maxBuyCount = result.GetValue<byte>("buy_limit", n);
		}
	}
}
