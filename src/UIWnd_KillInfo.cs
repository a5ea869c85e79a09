/*
 * Keeps a newest-first list of kill lines, capped at the slot count, and shows line i in slot i.
 * Each frame it ages every line so that expired ones fall off. SetKillInfo adds lines, Update
 * expires them, and both redraw through Refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

/// <summary>
/// The kill feed: the newest kill on the top slot, older ones below, each shown for
/// SHOW_TIME seconds; with every slot taken the oldest line drops off.
/// </summary>
public class UIWnd_KillInfo : UIWndBase
{
	private const float SHOW_TIME = 5f;

	[System.Serializable]
	public class KillInfoSlot
	{
		public GameObject objSlot;
		public UILabel uiKiller;
		public UILabel uiVictim;
		public GameObject objHeadshot;
	}

	private class KillLine
	{
		public string killer;
		public string victim;
		public bool bHeadshot;
		public float remainTime;
	}

	public KillInfoSlot[] uiSlots;

	/// <summary>
	/// Index 0 is always the newest kill, and the list never holds more entries than uiSlots has.
	/// </summary>
	private List<KillLine> _lines = new List<KillLine>();

	public override void Initialize()
	{
		base.Initialize();
		_lines.Clear();
		Refresh();
	}

	public void SetKillInfo(uint killerNetID, uint victimNetID, bool bHeadshot)
	{
		KillLine line = new KillLine();
		// An unknown net ID gives an empty name instead of failing.
		line.killer = GetName(killerNetID);
		line.victim = GetName(victimNetID);
		line.bHeadshot = bHeadshot;
		line.remainTime = SHOW_TIME;

		_lines.Insert(0, line);
		// With 4 slots, a fifth kill makes the count 5, and the last line, which is the oldest, is
		// removed.
		if (_lines.Count > uiSlots.Length)
			_lines.RemoveAt(_lines.Count - 1);

		Refresh();
	}

	void Update()
	{
		if (_lines.Count == 0)
			return;

		for (int i = 0; i < _lines.Count; ++i)
			_lines[i].remainTime -= Time.deltaTime;

		// Redraws only when a line expired, because the remaining times are not shown.
		if (_lines.RemoveAll(line => line.remainTime <= 0f) > 0)
			Refresh();
	}

	string GetName(uint netID)
	{
		Player player = Util.GetPlayer(netID);
		return player != null ? player.NickName : string.Empty;
	}

	void Refresh()
	{
		for (int i = 0; i < uiSlots.Length; ++i)
		{
			bool bShow = i < _lines.Count;
			uiSlots[i].objSlot.SetActive(bShow);
			// Slots past the line count stay hidden.
			if (bShow == false)
				continue;

			uiSlots[i].uiKiller.text = _lines[i].killer;
			uiSlots[i].uiVictim.text = _lines[i].victim;
			uiSlots[i].objHeadshot.SetActive(_lines[i].bHeadshot);
		}
	}
}
