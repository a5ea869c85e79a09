using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Quest;
using UnityEngine;

namespace Assets.Scripts.Cores
{
	/// <summary>
	/// Holds one manager per mission kind and hands every counted action to all of them; each
	/// manager keeps only the reports of its own layer. Reports made during a match are kept by
	/// InputData and go out with the next UpdateQuestInfo.
	/// </summary>
	public class MissionCore : MonoBehaviour
	{
		public static MissionCore instance { get; private set; }

		private Dictionary<eMissionManager, Mission_BaseManager> _managers = new Dictionary<eMissionManager, Mission_BaseManager>();
		private List<Quest_Data> _inputData = new List<Quest_Data>();
		private bool _initialized;

		void Awake()
		{
			instance = this;
			DontDestroyOnLoad(gameObject);

			_managers[eMissionManager.Mission] = gameObject.AddComponent<MissionProc_Normal>();
			_managers[eMissionManager.EventMission] = gameObject.AddComponent<MissionProc_Event>();
			_managers[eMissionManager.GunMission] = gameObject.AddComponent<MissionProc_GunMission>();
		}

		void Start()
		{
			Initialize();
		}

		void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		/// <summary>
		/// Builds the managers' mission tables; runs once, on the first Start or Get.
		/// </summary>
		private void Initialize()
		{
			if (_initialized)
			{
				return;
			}

			_initialized = true;
			foreach (Mission_BaseManager manager in _managers.Values)
			{
				manager.Init();
			}
		}

		public Mission_BaseManager Get(eMissionManager type)
		{
			Initialize();

			Mission_BaseManager manager;
			return _managers.TryGetValue(type, out manager) ? manager : null;
		}

		public void InputData(params Quest_Data[] data)
		{
			_inputData.AddRange(data);
		}

		public void UpdateQuestInfo(params Quest_Data[] data)
		{
			Quest_Data[] reports = TakeReports(data);
			if (reports.Length == 0)
			{
				return;
			}

			Initialize();
			foreach (Mission_BaseManager manager in _managers.Values)
			{
				manager.UpdateQuestInfo(reports);
			}
		}

		public IEnumerator UpdateQuestInfo_Coroutine(params Quest_Data[] data)
		{
			Quest_Data[] reports = TakeReports(data);
			if (reports.Length == 0)
			{
				yield break;
			}

			Initialize();
			foreach (Mission_BaseManager manager in new List<Mission_BaseManager>(_managers.Values))
			{
				yield return manager.StartCoroutine(manager.UpdateQuestInfo_Coroutine(reports));
			}
		}

		private Quest_Data[] TakeReports(Quest_Data[] data)
		{
			if (data != null)
			{
				_inputData.AddRange(data);
			}

			Quest_Data[] reports = _inputData.ToArray();
			_inputData.Clear();
			return reports;
		}
	}
}
