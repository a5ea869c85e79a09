using System;

/// <summary>
/// A friend (or recommended/kakao user) as the friend lists show them.
/// </summary>
public class stFriendInfo
{
	public long usn;
	public string nick = string.Empty;
	public int level;
	public int exp;
	public int vip_level;
	public int fire_point;
	public int defence_point;
	public DateTime last_login_date;
	public DateTime hire_datetime;
	public eFriendHireState hireState;
	public bool kakao_f;
	public bool isOnline;
	public bool inviteState;
	public string clan_name = string.Empty;
	public int clan_mark;

	/// <summary>
	/// friendList marks a row of the friend list, which says whether the friend is a kakao friend.
	/// </summary>
	public void SetData(WebProcessor.JSResult result, int index, bool friendList)
	{
		usn = result.GetValue<long>("usn", index);
		nick = result.GetValue("nick", index);
		level = result.GetValue<int>("level", index);
		exp = result.GetValue<int>("exp", index);
		vip_level = result.GetValue<int>("vip_level", index);
		fire_point = result.GetValue<int>("fire_point", index);
		defence_point = result.GetValue<int>("defence_point", index);
		last_login_date = result.GetDateTime("last_login_date", index);
		hire_datetime = result.GetDateTime("hire_datetime", index);
		kakao_f = friendList && result.GetValue("kakao_f", index) == "Y";
	}

	public void SetClanData(WebProcessor.JSResult result, int index)
	{
		clan_name = result.GetValue("clan_name", index);
		clan_mark = result.GetValue<int>("clan_mark", index);
	}

	public void SetOnline(bool online)
	{
		isOnline = online;
	}
}
