using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Quest;

namespace Assets.Scripts.User
{
	/// <summary>
	/// Event missions of the dfQuestEvent table: collects progress for the missions in progress
	/// and saves it to the server.
	/// </summary>
	public class EventMissionMng
	{
		private List<stEventMissionInfo> _processing = new List<stEventMissionInfo>();
		private Dictionary<stEventMissionInfo, int> _nowParam = new Dictionary<stEventMissionInfo, int>();

		/// <summary>
		/// The mission in progress that last gained progress.
		/// </summary>
		public stEventMissionInfo eventInfo { get; private set; }

		public void Init()
		{
			_processing.Clear();
			_nowParam.Clear();
			eventInfo = null;
		}

		/// <summary>
		/// Takes the user's loaded event missions that are running today and not yet rewarded.
		/// </summary>
		public void SettingEventMission()
		{
			Init();

			DateTime now = DateTime.Now;
			foreach (stEventMissionInfo info in Core.Singleton.Get<GameRegistry>().User.EventMission)
			{
				dfQuestEvent row = FindRow(info.event_no, info.mission_no);
				if (row == null || info.give_item_f)
				{
					continue;
				}

				DateTime start, end;
				if (DateTime.TryParse(row.strStartDate, out start) && now < start)
				{
					continue;
				}

				if (DateTime.TryParse(row.strEndDate, out end) && now > end)
				{
					continue;
				}

				_processing.Add(info);
			}
		}

		/// <summary>
		/// Adds count to every mission in progress with this condition whose clear value, if any,
		/// names value.
		/// </summary>
		public void SaveNowParam(eEQParam param, ENewCondition condition, int value, int count)
		{
			foreach (stEventMissionInfo info in _processing)
			{
				dfQuestEvent row = FindRow(info.event_no, info.mission_no);
				if (row.ClearCondition != condition && row.eCondition != condition)
				{
					continue;
				}

				if (row.iClearValue.Count > 0 && !row.iClearValue.Contains(value))
				{
					continue;
				}

				int now;
				_nowParam.TryGetValue(info, out now);
				_nowParam[info] = now + count;
				eventInfo = info;
			}
		}

		/// <summary>
		/// Sends the collected progress (when save) and clears it; onComplete gets false if a save
		/// failed.
		/// </summary>
		public void UpdateProcessingMission(Action<bool> onComplete, bool save)
		{
			SFManager sfManager = Core.Presenter.Get<SFManager>();
			sfManager.StartCoroutine(_UpdateProcessingMission(sfManager, onComplete, save));
		}

		private IEnumerator _UpdateProcessingMission(SFManager sfManager, Action<bool> onComplete, bool save)
		{
			bool allSaved = true;
			List<KeyValuePair<stEventMissionInfo, int>> pending = new List<KeyValuePair<stEventMissionInfo, int>>(_nowParam);
			_nowParam.Clear();

			if (save)
			{
				foreach (KeyValuePair<stEventMissionInfo, int> item in pending)
				{
					bool saved = false;
					yield return sfManager.StartCoroutine(sfManager.Save_Event_Mission(item.Key.event_no, item.Key.mission_no, item.Value, (bSuccess) => { saved = bSuccess; }));
					if (saved)
					{
						item.Key.clear_value += CheckEventToProgress(item.Key.event_no, item.Key.mission_no, item.Value);
					}

					allSaved &= saved;
				}
			}

			if (onComplete != null)
			{
				onComplete(allSaved);
			}
		}

		/// <summary>
		/// The part of clear_value that the mission can still take, or -1 when it is not in
		/// progress or already full.
		/// </summary>
		public int CheckEventToProgress(int event_no, int mission_no, int clear_value)
		{
			stEventMissionInfo info = _processing.Find(x => x.event_no == event_no && x.mission_no == mission_no);
			if (info == null)
			{
				return -1;
			}

			int left = FindRow(event_no, mission_no).ClearCount - info.clear_value;
			if (left <= 0)
			{
				return -1;
			}

			return Math.Min(clear_value, left);
		}

		/// <summary>
		/// Opens the event mission popup when a mission in progress has reached its goal.
		/// </summary>
		public void CheckCompletePop()
		{
			if (_processing.Exists(x => x.clear_value >= FindRow(x.event_no, x.mission_no).ClearCount))
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_EventMission);
			}
		}

		private static dfQuestEvent FindRow(int event_no, int mission_no)
		{
			foreach (dfQuestEvent row in Core.Presenter.Get<GameFactory>().GetFactoryItems<dfQuestEvent>())
			{
				if (row.iEventNum == event_no && row.iMissionNum == mission_no)
				{
					return row;
				}
			}

			return null;
		}
	}
}
