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
		/// <summary>
		/// The missions of each event, by event number, in mission order.
		/// </summary>
		public Dictionary<int, List<stEvtQuestSlot>> eventInfo = new Dictionary<int, List<stEvtQuestSlot>>();

		private List<stEvtQuestSlot> _processing = new List<stEvtQuestSlot>();
		private Dictionary<stEvtQuestSlot, int> _nowParam = new Dictionary<stEvtQuestSlot, int>();

		/// <summary>
		/// Groups the dfQuestEvent rows by event.
		/// </summary>
		public void Init()
		{
			eventInfo.Clear();
			_processing.Clear();
			_nowParam.Clear();

			foreach (dfQuestEvent row in Core.Presenter.Get<GameFactory>().GetFactoryItems<dfQuestEvent>())
			{
				if (!eventInfo.ContainsKey(row.iEventNum))
				{
					eventInfo.Add(row.iEventNum, new List<stEvtQuestSlot>());
				}

				eventInfo[row.iEventNum].Add(new stEvtQuestSlot(row));
			}

			foreach (List<stEvtQuestSlot> slots in eventInfo.Values)
			{
				slots.Sort((a, b) => a.factoryitem.iMissionNum.CompareTo(b.factoryitem.iMissionNum));
			}
		}

		/// <summary>
		/// Attaches the user's loaded event missions to their slots; those running today and not
		/// yet rewarded are in progress.
		/// </summary>
		public void SettingEventMission()
		{
			_processing.Clear();
			_nowParam.Clear();

			foreach (List<stEvtQuestSlot> slots in eventInfo.Values)
			{
				foreach (stEvtQuestSlot slot in slots)
				{
					slot.info = null;
				}
			}

			DateTime now = DateTime.Now;
			foreach (stEventMissionInfo info in Core.Singleton.Get<GameRegistry>().User.EventMission)
			{
				stEvtQuestSlot slot = FindSlot(info.event_no, info.mission_no);
				if (slot == null)
				{
					continue;
				}

				slot.info = info;

				DateTime start, end;
				if (info.give_item_f
					|| (DateTime.TryParse(slot.factoryitem.strStartDate, out start) && now < start)
					|| (DateTime.TryParse(slot.factoryitem.strEndDate, out end) && now > end))
				{
					continue;
				}

				_processing.Add(slot);
			}
		}

		/// <summary>
		/// Adds count to every mission in progress with this condition whose clear value, if any,
		/// names value.
		/// </summary>
		public void SaveNowParam(eEQParam param, ENewCondition condition, int value, int count)
		{
			foreach (stEvtQuestSlot slot in _processing)
			{
				dfQuestEvent row = slot.factoryitem;
				if (row.ClearCondition != condition && row.eCondition != condition)
				{
					continue;
				}

				if (row.iClearValue.Count > 0 && !row.iClearValue.Contains(value))
				{
					continue;
				}

				int now;
				_nowParam.TryGetValue(slot, out now);
				_nowParam[slot] = now + count;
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
			List<KeyValuePair<stEvtQuestSlot, int>> pending = new List<KeyValuePair<stEvtQuestSlot, int>>(_nowParam);
			_nowParam.Clear();

			if (save)
			{
				foreach (KeyValuePair<stEvtQuestSlot, int> item in pending)
				{
					stEventMissionInfo info = item.Key.info;
					int added = CheckEventToProgress(info.event_no, info.mission_no, item.Value);
					bool saved = false;
					yield return sfManager.StartCoroutine(sfManager.Save_Event_Mission(info.event_no, info.mission_no, item.Value, (bSuccess) => { saved = bSuccess; }));
					if (saved)
					{
						info.clear_value += added;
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
			stEvtQuestSlot slot = _processing.Find(x => x.info.event_no == event_no && x.info.mission_no == mission_no);
			if (slot == null)
			{
				return -1;
			}

			int left = slot.factoryitem.ClearCount - slot.info.clear_value;
			return left <= 0 ? -1 : Math.Min(clear_value, left);
		}

		/// <summary>
		/// Opens the event mission popup when a mission in progress has reached its goal.
		/// </summary>
		public void CheckCompletePop()
		{
			if (_processing.Exists(x => x.info.clear_value >= x.factoryitem.ClearCount))
			{
				GlobalUI.instance.PopUpClick(EPopUpMenu.POP_EventMission);
			}
		}

		private stEvtQuestSlot FindSlot(int event_no, int mission_no)
		{
			List<stEvtQuestSlot> slots;
			return eventInfo.TryGetValue(event_no, out slots) ? slots.Find(x => x.factoryitem.iMissionNum == mission_no) : null;
		}
	}
}
