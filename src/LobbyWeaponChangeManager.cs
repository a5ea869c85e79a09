/*
 * Holds the client-side records for a player's account, characters, weapons, armor, cartridges and
 * match scores, plus the display strings the lobby weapon screens read. The account, character,
 * weapon and cartridge records, and UserScore, each fill themselves from one server response in
 * their SetData methods. JSResult records read one row of a result set through an index, while
 * UserScore reads a string dictionary. UserData.SetData also stores the gap between server and
 * device clocks in GameRegistry and rebases its timer fields onto the server clock. Every Clone
 * returns a shallow MemberwiseClone copy, so array fields stay shared between original and copy.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System.Collections.Generic;

/// <summary>
/// Display-ready weapon stats, mostly preformatted strings, with the current values, the values
/// after the next upgrade, and the skill and cartridge slot data shown beside them.
/// </summary>
public struct WeaponSpec
{
	public string weaponType;
    public string weaponTypeImage;
    public string weaponName;
    public string weaponImage;
    public string weaponDamage;
    public string weaponSpeed;
    public string weaponPiercing;
    public string weaponCriticalDamageRatio;
    public string weaponFinalDamageRatio;
    public string weaponCriRegist;
    public string weaponCritical;
    public string weaponMagazine;
    public string weaponAccuracy;
    public string weaponRecoilForce;
    public string weaponFireRate;
    public string weaponReloadSpeed;
    public string weaponRate;
    public string weaponChapter;
    public string weaponExp;
    public string weaponLevel;
    public int weaponGunStar;
    public string weaponSellType;
    public string weaponMoney;
	public dfWeaponInfo weaponInfo;

	public long isn;
	public string itemcode;
	public bool maxLevel;
	public int weaponLevelGage;
    public int weaponLeftExp;
    public System.DateTime endUseTime;
    public bool isLimitedTime;
    /// <summary>
    /// Recomputed on every read from GameRegistry's current time and endUseTime, so the text
    /// changes as time passes without anything being stored.
    /// </summary>
    public string remainTime
    {
        get
        {
            GameRegistry _gameRegistry = Core.Singleton.Get<GameRegistry>();
            string strRemainTime;

            strRemainTime = Util.NowRemainDate(_gameRegistry.nowTime, this.endUseTime);

            return strRemainTime;
        }
    }

    // 업그레이드 될 때 표시 필요
    public string weaponNextDamage;
    public string weaponNextSpeed;
    public string weaponNextPiercing;
    public string weaponNextCriticalDamageRatio;
    public string weaponNextFinalDamageRatio;
    public string weaponNextCriRegist;
    public string weaponNextCritical;
    public string weaponNextMagazine;
    public string weaponNextAccuracy;
    public string weaponNextRecoilForce;
    public string weaponNextFireRate;
    public string weaponNextReloadSpeed;

    public string weaponNextExp;
	public string weaponNextLevel;
	public int weaponNextGunStar;

	public string weaponMaxLevel;
    public string weaponMaxDamage;
    public int weaponNextLevelGage;

    public int weaponNextLevelAllPercent;
    public int weaponNextLeftExp;

    public string skillIamge;
    public string skillName;
    public string skillLevel;
    public string skillDesc;

    public int weaponGrade;
    // 카트리지 관련
    public int weaponCartSlot;
    /// <summary>
    /// The array reference is copied along with the struct, so copies of a WeaponSpec share one isn
    /// array.
    /// </summary>
    public long[] weaponCartIsn;
}

public struct SkillForm
{
    public int index;
    public int exp;

	/// <summary>
	/// MemberwiseClone boxes the struct and copies every field, giving the same result as a plain
	/// struct assignment.
	/// </summary>
	public SkillForm Clone()
	{
		SkillForm form = (SkillForm)this.MemberwiseClone();

		return form;
	}
}

/// <summary>
/// A serializable class whose field initializers supply the default armor set. GetArmorForm turns
/// it into the runtime ArmorForm struct.
/// </summary>
[System.Serializable]
public class ArmorFormDev
{
    // 방어구 레벨
    public int helmet_level = 1;
    public int body_level = 1;
    public int glove_level = 1;
    public int pants_level = 1;
    public int boots_level = 1;

    public int helmet_isn = 2000000001;
    public int body_isn = 2000000002;
    public int glove_isn = 2000000003;
    public int pants_isn = 2000000004;
    public int boots_isn = 2000000005;

    public string helmet_itemcode = "DH00011";
    public string body_itemcode = "DB00012";
    public string glove_itemcode = "DG00013";
    public string pants_itemcode = "DP00014";
    public string boots_itemcode = "DT00015";

    public ArmorFormDev()
    {

    }

    /// <summary>
    /// Copies the fifteen fields one by one. The int isn values widen to long without loss, and the
    /// item code strings are shared, which is harmless because strings are immutable.
    /// </summary>
    public ArmorForm GetArmorForm()
    {
        ArmorForm form;

        // 방어구 레벨
        form.helmet_level = helmet_level;
        form.body_level = body_level;
        form.glove_level = glove_level;
        form.pants_level = pants_level;
        form.boots_level = boots_level;

        form.helmet_isn = helmet_isn;
        form.body_isn = body_isn;
        form.glove_isn = glove_isn;
        form.pants_isn = pants_isn;
        form.boots_isn = boots_isn;

        form.helmet_itemcode = helmet_itemcode;
        form.body_itemcode = body_itemcode;
        form.glove_itemcode = glove_itemcode;
        form.pants_itemcode = pants_itemcode;
        form.boots_itemcode = boots_itemcode;

        return form;
    }

}

/// <summary>
/// Level, instance number and item code for each of the five armor slots. CharacterInven.SetData
/// fills it from a server row, and ArmorFormDev.GetArmorForm builds one from defaults.
/// </summary>
public struct ArmorForm
{
    // 방어구 레벨
    public int helmet_level;
    public int body_level;
    public int glove_level;
    public int pants_level;
    public int boots_level;

    public long helmet_isn;
    public long body_isn;
    public long glove_isn;
    public long pants_isn;
    public long boots_isn;

    public string helmet_itemcode;
    public string body_itemcode;
    public string glove_itemcode;
    public string pants_itemcode;
    public string boots_itemcode;

    /// <summary>
    /// Every field is a value type or an immutable string, so the shallow copy is fully independent
    /// of the original.
    /// </summary>
    public ArmorForm Clone()
    {
        ArmorForm form = (ArmorForm)this.MemberwiseClone();

        return form;
    }

}


/// <summary>
/// Serializable so it can appear in serialized data. It holds only five ints, so Clone yields a
/// fully independent copy.
/// </summary>
[System.Serializable]
public struct PartForm
{
	public int a_level;		// 핸드가드
	public int b_level;		// 손잡이 개머리판
	public int c_level;		// 가로
	public int d_level;		// 총열
	public int e_level;		// 세로

	public PartForm Clone()
	{
		PartForm form = (PartForm)this.MemberwiseClone();

		return form;
	}
}

//-----------------------------------------------------------------------------/
public struct UserData
{
	public long usn;
	public string nick;

	/// <summary>
	/// Obscured types keep the value encoded in memory but convert implicitly to and from int or
	/// long, so the plain assignments in SetData work unchanged.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt exp_s;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong gold_s;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong jewel;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong cash;
	public int elo_point;
	public long c_isn;

    // 추가
    public int win_still;

    public string user_token;
	public int u_level;
    public int gacha_level;
    public int gacha_exp;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt current_stage_id;

    public int tutorial_idx;
    public int star_point_pvp;

    public int up_pvp_level;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt normal_gacha_coupon;
    public System.DateTime normal_gacha_coupon_date;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt jewel_gacha_coupon;
    public System.DateTime jewel_gacha_coupon_date;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt pvp_win;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt pvp_lose;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt friend_point;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt total_gold;
    public System.DateTime last_buy_gold;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt total_jewel;
    public System.DateTime last_buy_jewel;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt vip_level;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt special_count;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt coop_count;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt pve_count;

    public System.DateTime free_give_date;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt del_cnt;
    public System.DateTime db_time;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool admin_f;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt alarm_f;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt kakao_invite;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt kakao_invite_reward;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt popup_count;
    /// <summary>
    /// Private latch that lets season_reset be read only once per UserData value. Struct copies
    /// carry the latch with them.
    /// </summary>
    private bool bSeason_reset_Recv;
    public bool bSeason_reset;	// 시즌 시작 (명예의 전당 집계완료 알림 갱신)

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt attendance_event_no;

    public System.DateTime escape_datetime;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt TroopsNum;

    /// <summary>
    /// Call this with a full user-info response. It reads exp before computing u_level, and db_time
    /// before rebasing the timer fields, because each of those later steps uses the earlier value.
    /// </summary>
    public void SetData(WebProcessor.JSResult result)
	{
        usn = result.GetValue<long>("usn");
		nick = result.GetValue("nick");

		exp_s = result.GetValue<int>("exp");
        // Derives the level from the raw experience through SFManager's user curve, so u_level is
        // never read from the response.
        u_level = Core.Presenter.Get<SFManager>().GetLevelFromExp(EExpType.User, exp_s);

        gold_s = result.GetValue<long>("gold");
		jewel = result.GetValue<long>("jewel");
		cash = result.GetValue<long>("cash");
		c_isn = result.GetValue<long>("c_isn");

        normal_gacha_coupon = result.GetValue<int>("normal_gacha_coupon");
        jewel_gacha_coupon = result.GetValue<int>("jewel_gacha_coupon");

        db_time = UIUtil.StringToDateTime(result.GetValue("db_time"));
        elo_point = result.GetValue<int>("elo_point");
        // Stores the server-minus-device clock gap so other code can convert local time to server
        // time. For example, a server at 12:00:10 and a device at 12:00:00 give +10 seconds.
        Core.Singleton.Get<GameRegistry>().errorTimetoDB = db_time - System.DateTime.Now;

        System.DateTime org_db = db_time;
        // Adds that gap back to the device clock, which lands on db_time give or take the time
        // between the two Now reads. It gives all rebased dates one common reference.
        System.DateTime new_db = System.DateTime.Now + (db_time - System.DateTime.Now);

        // 갱신 변경
        normal_gacha_coupon_date = UIUtil.StringToDateTime(result.GetValue("normal_gacha_coupon_date"));
        // The coupon date is when the normal coupon was last granted. The result is that date plus
        // 15 minutes, placed on new_db's timeline. For example, db 12:00 and coupon 11:50 give 15
        // - 10 = 5 minutes, so the date becomes 12:05.
        System.TimeSpan orgdbtimeOffset = new System.TimeSpan(0, 15, 0) - (org_db - normal_gacha_coupon_date);
        normal_gacha_coupon_date = new_db + orgdbtimeOffset;

		jewel_gacha_coupon_date = UIUtil.StringToDateTime(result.GetValue("jewel_gacha_coupon_date"));
        // Same rebasing with a 24-hour period. A jewel coupon at 18:00 the previous day with db at
        // 12:00 has 18 hours elapsed, so it becomes new_db + 6 hours, which is 18:00 on the db's
        // day.
        orgdbtimeOffset = new System.TimeSpan(24, 0, 0) - (org_db - jewel_gacha_coupon_date);
        jewel_gacha_coupon_date = new_db + orgdbtimeOffset;

		free_give_date = UIUtil.StringToDateTime(result.GetValue("free_give_date"));
        // Truncates to midnight of the stored day, and the next line moves that to the following
        // midnight.
        System.DateTime tempDate = new System.DateTime(free_give_date.Year, free_give_date.Month, free_give_date.Day);
        tempDate += new System.TimeSpan(1, 0, 0, 0);
        orgdbtimeOffset = tempDate - free_give_date;
        // The two offsets add up to tempDate - new_db, so the assignment below sets free_give_date
        // to the midnight after the stored date. For example, a stored time of 15:30 becomes 00:00
        // the next day.
        orgdbtimeOffset += free_give_date - new_db;
        free_give_date = new_db + orgdbtimeOffset;

        win_still = result.GetValue<int>("win_still");
        gacha_level = result.GetValue<int>("gacha_level");
        gacha_exp = result.GetValue<int>("gacha_exp");

		current_stage_id = result.GetValue<int>("current_stage_id");
		tutorial_idx = result.GetValue<int>("tutorial_idx");
		star_point_pvp = result.GetValue<int>("star_point_pvp");

        up_pvp_level = result.GetValue<int>("up_pvp_level");

        pvp_win = result.GetValue<int>("pvp_win");
        pvp_lose = result.GetValue<int>("pvp_lose");
        friend_point = result.GetValue<int>("friend_point");

        total_gold = result.GetValue<int>("total_gold");
        last_buy_gold = UIUtil.StringToDateTime(result.GetValue("last_buy_gold"));
        total_jewel = result.GetValue<int>("total_jewel");
        last_buy_jewel = UIUtil.StringToDateTime(result.GetValue("last_buy_jewel"));

		vip_level = result.GetValue<int>("vip_level");

        special_count = result.GetValue<int>("special_count");
        coop_count = result.GetValue<int>("coop_count");
        pve_count = result.GetValue<int>("pve_count");

        del_cnt = result.GetValue<int>("del_cnt");

        string strAdminGrade = result.GetValue("admin_f");
        // Only an exact "Y" grants admin. Null, an empty string, lowercase or any other value
        // yields false.
        if (strAdminGrade == "Y")
        {
            admin_f = true;
        }
        else
        {
            admin_f = false;
        }

        alarm_f = result.GetValue<int>("alarm_f");
        kakao_invite = result.GetValue<int>("kakao_invite");
        kakao_invite_reward = result.GetValue<int>("kakao_invite_reward");
        // Only the first SetData call on this value reads season_reset. Later refreshes keep
        // whatever bSeason_reset holds, so other code can clear the flag without a refresh
        // restoring it.
        if (bSeason_reset_Recv == false)
        {
            bSeason_reset_Recv = true;
            string strTemp = result.GetValue("season_reset");
            if (string.IsNullOrEmpty(strTemp) == false)
            {
                // Any value containing an uppercase Y sets the flag. If the value is empty or
                // missing, the flag keeps its prior value.
                bSeason_reset = strTemp.Contains("Y");
            }
        }
        popup_count = result.GetValue<int>("popup_count");

        attendance_event_no = result.GetValue<int>("attendance_event_no");

        escape_datetime = UIUtil.StringToDateTime(result.GetValue("escape_date"));
    }

    /// <summary>
    /// A light refresh of currencies and experience only. Unlike SetData, it leaves u_level as it
    /// was even when exp changes.
    /// </summary>
    public void SetData_Simple(WebProcessor.JSResult result)
    {
        exp_s = result.GetValue<int>("exp");
        gold_s = result.GetValue<long>("gold");
        jewel = result.GetValue<long>("jewel");
        cash = result.GetValue<long>("cash");
    }


    /// <summary>
    /// UserData has no array fields, so this copy is independent apart from the shared immutable
    /// strings.
    /// </summary>
    public UserData Clone()
	{
		UserData data = (UserData)this.MemberwiseClone();

		return data;
	}
}

//-----------------------------------------------------------------------------/
public struct UserScore
{
	public long usn;

	public int playtime;
	public int kills;
	public int assist;
    public int heatshot;
    public int head_hit;
    public int chest_hit;
    public int hit_count;

    //-------------------------------------------------------------------------/
    public void SetData(System.Collections.Generic.Dictionary<string, string> result)
    {
        usn = System.Convert.ToInt64(result["usn"]);

        playtime = System.Convert.ToInt32(result["playtime"]);
        kills = System.Convert.ToInt32(result["kills"]);
        assist = System.Convert.ToInt32(result["assist"]);
        heatshot = System.Convert.ToInt32(result["heatshot"]);
        head_hit = System.Convert.ToInt32(result["head_hit"]);
        chest_hit = System.Convert.ToInt32(result["chest_hit"]);
        hit_count = System.Convert.ToInt32(result["hit_count"]);
    }

    public UserScore Clone()
	{
		UserScore data = (UserScore)this.MemberwiseClone();

        return data;
	}

}

//-----------------------------------------------------------------------------/
public class CharacterInven
{
	public long isn;		// 키값 ( 요청 isn )
	public long usn;
	public int exp;
	public uint hp;

	public int level;
	public string itemcode;
    public ArmorForm armor;
	public System.DateTime enddate;

	/// <summary>
	/// The index picks the row inside a multi-row result, so one response can fill a whole
	/// character list.
	/// </summary>
	public void SetData(WebProcessor.JSResult result, int index)
	{
		isn = result.GetValue<long>("isn", index);
		usn = result.GetValue<long>("usn", index);
		exp = result.GetValue<int>("exp", index);
		itemcode = result.GetValue("itemcode", index);

		// 방어구 레벨
		armor.helmet_level = result.GetValue<int>("helmet_level", index);
		armor.body_level = result.GetValue<int>("body_level", index);
		armor.glove_level = result.GetValue<int>("glove_level", index);
		armor.pants_level = result.GetValue<int>("pants_level", index);
		armor.boots_level = result.GetValue<int>("boots_level", index);

		armor.helmet_isn = result.GetValue<long>("helmet_isn", index);
		armor.body_isn = result.GetValue<long>("body_isn", index);
		armor.glove_isn = result.GetValue<long>("glove_isn", index);
		armor.pants_isn = result.GetValue<long>("pants_isn", index);
		armor.boots_isn = result.GetValue<long>("boots_isn", index);

		armor.helmet_itemcode = result.GetValue("helmet_itemcode", index);
		armor.body_itemcode = result.GetValue("body_itemcode", index);
		armor.glove_itemcode = result.GetValue("glove_itemcode", index);
		armor.pants_itemcode = result.GetValue("pants_itemcode", index);
		armor.boots_itemcode = result.GetValue("boots_itemcode", index);

		// The level comes from the c_level key, not a key named level.
		level = result.GetValue<int>("c_level", index);

		// UIUtil.StringToDateTime parses the end date. No clock rebasing happens here, unlike the
		// timer fields in UserData.SetData.
		enddate = UIUtil.StringToDateTime(result.GetValue("enddate", index));
	}

	/// <summary>
	/// MemberwiseClone already copies the armor struct by value. Reassigning armor.Clone() gives
	/// the copy its own ArmorForm too.
	/// </summary>
	public CharacterInven Clone()
	{
		CharacterInven form = (CharacterInven)MemberwiseClone();
		form.armor = armor.Clone();

		return form;
	}

}

//-----------------------------------------------------------------------------/
public class CharacterScore
{
	public long usn;		// 유저 ( 요청 usn )
	public string itemcode;
	public long isn;		// 키값 ( 요청 isn )

	public int playtime;
	public int kills;
	public int assist;
    public int heatshot;
    public int head_hit;
    public int chest_hit;
    public int hit_count;

    /// <summary>
    /// All fields are value types or strings, so the shallow copy shares nothing mutable.
    /// </summary>
    public CharacterScore Clone()
	{
		CharacterScore data = (CharacterScore)MemberwiseClone();

		return data;
	}

}

//-----------------------------------------------------------------------------/
public struct WeaponInven
{
	public long usn;
	public string itemcode;

	public int level;
	public int exp;
	/// <summary>
	/// The five part levels sit in a nested struct, so copying a WeaponInven copies them too.
	/// </summary>
	public PartForm part;

	// count by player
	public long isn;		// 키값 ( 요청 isn )

    // 총기 별
    public int gun_star;

    // 카트리지
    public long cartridge_isn_01;
    public long cartridge_isn_02;
    public long cartridge_isn_03;
    public long cartridge_isn_04;
    public long cartridge_isn_05;
    public long cartridge_isn_06;
    /// <summary>
    /// SetData allocates a new zeroed array of 17 entries, replacing any earlier one. Clone copies
    /// only the reference, so a clone shares this array with its original.
    /// </summary>
    public float[] CartridgeAbility;

    public System.DateTime enddate;

    /// <summary>
    /// Unlike the other keys, the six cartridge slots go through GetCartridge_isn. A missing or bad
    /// slot value becomes 0 there instead of failing the whole row.
    /// </summary>
    public void SetData(WebProcessor.JSResult result, int index)
	{
		usn = result.GetValue<long>("usn", index);
		itemcode = result.GetValue("itemcode", index);

		level = result.GetValue<int>("level", index);
		exp = result.GetValue<int>("exp", index);

        gun_star = result.GetValue<int>("gun_star", index);

        part.a_level = result.GetValue<int>("a_level", index);
		part.b_level = result.GetValue<int>("b_level", index);
		part.c_level = result.GetValue<int>("c_level", index);
		part.d_level = result.GetValue<int>("d_level", index);
		part.e_level = result.GetValue<int>("e_level", index);

		isn = result.GetValue<long>("isn", index);

        cartridge_isn_01 = GetCartridge_isn(result, "cartridge_isn_01", index);
        cartridge_isn_02 = GetCartridge_isn(result, "cartridge_isn_02", index);
        cartridge_isn_03 = GetCartridge_isn(result, "cartridge_isn_03", index);
        cartridge_isn_04 = GetCartridge_isn(result, "cartridge_isn_04", index);
        cartridge_isn_05 = GetCartridge_isn(result, "cartridge_isn_05", index);
        cartridge_isn_06 = GetCartridge_isn(result, "cartridge_isn_06", index);
        CartridgeAbility = new float[17];

        enddate = UIUtil.StringToDateTime(result.GetValue("enddate", index));
	}

    /// <summary>
    /// Returns 0 when the key is absent from the row, when its value is null or empty, or when
    /// conversion throws. For example, "abc" logs "Convert Fail [cartridge_isn_03]" and yields 0,
    /// while "1234" yields 1234.
    /// </summary>
    private long GetCartridge_isn(WebProcessor.JSResult result, string key, int index)
    {
        long cartridge_isn = 0;

        try
        {
            if (result.ContainsKey(key, index))
            {
                string value = result.GetValue(key, index);
                if (!string.IsNullOrEmpty(value))
                {
                    cartridge_isn = System.Convert.ToInt64(value);
                }
            }
        }
        catch
        {
            UnityEngine.Debug.Log("Convert Fail [" + key + "]");
            cartridge_isn = 0;
        }

        return cartridge_isn;
    }

    /// <summary>
    /// Shallow copy: the part struct is copied, but CartridgeAbility still points at the same array
    /// as the original.
    /// </summary>
    public WeaponInven Clone()
	{
		WeaponInven form = (WeaponInven)this.MemberwiseClone();

		return form;
	}

}

//-----------------------------------------------------------------------------/
public class WeaponScore
{
	public long usn;		// 유저 ( 요청 usn )
	public string itemcode;
	public long isn;		// 키값 ( 요청 isn )

	public int playtime;
	public int kills;
	public int assist;
    public int heatshot;
    public int head_hit;
    public int chest_hit;
    public int hit_count;

    /// <summary>
    /// Holds only value fields and strings, so the copy is independent of the source.
    /// </summary>
    public WeaponScore Clone()
	{
		WeaponScore data = (WeaponScore)MemberwiseClone();

		return data;
	}

}

//-----------------------------------------------------------------------------/
public struct CartridgeInven
{
	public long usn;
	public string itemcode;
	public int cgrade;					// 카트리지 등급
	public int clevel;					// 카트리지 레벨
	public string cattr;				// 카트리지 속성
	public string ctype;				// 카트리지 타입
	public int cvalue;					// 카트리지 값
	public int cexp;					// 경험치
	public int cset_no;					// 선장 카트리지 인덱스
	/// <summary>
	/// Per the field's comment, a struct serialized as a string. It comes from the coption key.
	/// </summary>
	public string option;				// 옵션, Struct String 형태
	public long isn;

	/// <summary>
	/// Reads one row by index. It fills the usn, itemcode, cgrade, clevel, cexp, cset_no, option
	/// and isn fields only, and does not touch the other fields.
	/// </summary>
	public void SetData(WebProcessor.JSResult result, int index)
	{
		usn = result.GetValue<long>("usn", index);
		itemcode = result.GetValue("itemcode", index);
		cgrade = result.GetValue<int>("cgrade", index);
		clevel = result.GetValue<int>("clevel", index);
		cexp = result.GetValue<int>("cexp", index);
		cset_no = result.GetValue<int>("cset_no", index);
		option = result.GetValue("coption", index);
		isn = result.GetValue<long>("isn", index);
	}

	/// <summary>
	/// Every field is a value type or a string, so the copy is independent.
	/// </summary>
	public CartridgeInven Clone()
	{
		CartridgeInven form = (CartridgeInven)this.MemberwiseClone();

		return form;
	}

}
