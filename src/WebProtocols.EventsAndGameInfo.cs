public partial class WebProtocols : Assets.Scripts.Cores.Presenter, Assets.Scripts.Cores.Interfaces.IInitializer
{
	private System.Collections.IEnumerator _GetBuyGachaMulti(long usn, int area_cd, int itemid, int select_area_cd, WebProtocols.OnProtocolComplete onComplete)
	{
		// isSuccess starts false, so if a callback never sets it, the step is treated as a
		// failure.
		bool isSuccess = false;
		// The error state is cleared before anything else, so a code left by an earlier call is
		// not mistaken for a failure of this one.
		ClearErrorCode();

		// The values are sent as strings with no names, only positions, so the order of these Add
		// calls decides which slot each value fills; the leading constant goes first, then the
		// user number.
		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		paramList.Add(System.Convert.ToString(90));
		paramList.Add(System.Convert.ToString(usn));
		paramList.Add(System.Convert.ToString(area_cd));
		paramList.Add(System.Convert.ToString(itemid));
		paramList.Add(System.Convert.ToString(select_area_cd));

		// This first phase is awaited with yield return StartCoroutine, so isSuccess already holds
		// the callback's result when the check below runs.
		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_PULLOUT_MULTI, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			// A network-unavailable code gets its own log line; any other failure logs the logic
			// error code from the processor's receive info instead.
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_GetBuyGachaMulti() - Can't use network");
			else
				UnityEngine.Debug.LogError("_GetBuyGachaMulti() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			// onComplete is called with false and the coroutine stops, so this path never reaches
			// Request or EndRequest below.
			onComplete(false);
			yield break;
		}

		// The second phase reuses the same flag, so from here on isSuccess reflects only the
		// outcome of Request.
		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (isSuccess)
		{
			SFManager sfManager = Assets.Scripts.Cores.Core.Presenter.Get<SFManager>();
			// The stored gacha items are cleared before any rows are read, so results from an
			// earlier pull never mix with this one; on failure the else branch leaves the stored
			// items untouched.
			sfManager.ClearGachaItemInfo();
			// count is only logged; the loop below reads the length again on every pass instead of
			// using it.
			int count = _processor.RecvInfo.result.GetIndexLength();
			UnityEngine.Debug.Log(count);
			for (int index = 0; index < _processor.RecvInfo.result.GetIndexLength(); index++)
			{
				NewItemInfo itemInfo = new NewItemInfo();
				// Each result row becomes one item, read by its row index, so a response with zero
				// rows leaves the cleared list empty.
				itemInfo.SetData(_processor.RecvInfo.result, index);
				sfManager.SetGachaItemInfo(itemInfo);
			}
		}
		else
		{
			// On failure the error code is recorded and logged, but the method still falls through
			// to EndRequest and the callback.
			SetErrorCode();
			UnityEngine.Debug.LogError("_GetBuyGachaMulti() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		// EndRequest runs whether Request succeeded or failed, but only after Request; the early
		// exit above skips it.
		_processor.EndRequest();
		// The callback receives the outcome of Request, and every path through this method calls
		// it once.
		onComplete(isSuccess);
	}

	/// <summary>
	/// The public wrapper runs the private coroutine to completion, copies its result into a local
	/// flag through the closure, and then passes that flag to the caller's callback; callers must
	/// start it as a coroutine.
	/// </summary>
	public System.Collections.IEnumerator GetWeaponUpgradeInfo(long usn, string weapon_itemcode, long weapon_isn, string material_itemcode, long material_isn, int material_count, int use_gold, int skill, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_GetWeaponUpgradeInfo(usn, weapon_itemcode, weapon_isn, material_itemcode, material_isn, material_count, use_gold, skill, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		onComplete(isSuccess);
	}

	/// <summary>
	/// Follows the same two-phase pattern as the gacha request, but reads no response data; the
	/// caller learns only success or failure.
	/// </summary>
	private System.Collections.IEnumerator _GetWeaponUpgradeInfo(long usn, string weapon_itemcode, long weapon_isn, string material_itemcode, long material_isn, int material_count, int use_gold, int skill, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		ClearErrorCode();

		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		paramList.Add(System.Convert.ToString(19));
		paramList.Add(System.Convert.ToString(usn));
		// The item code strings are added as they are, without conversion, so a null code goes
		// into the list as null.
		paramList.Add(weapon_itemcode);
		paramList.Add(System.Convert.ToString(weapon_isn));
		paramList.Add(material_itemcode);
		paramList.Add(System.Convert.ToString(material_isn));
		// Material count, gold and skill come after the weapon and material pairs; each pair lists
		// the item code before its number.
		paramList.Add(System.Convert.ToString(material_count));
		paramList.Add(System.Convert.ToString(use_gold));
		paramList.Add(System.Convert.ToString(skill));

		// Readiness is checked for the weapon reinforce protocol; a failure here ends the call
		// before any request is sent.
		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_REINFORCE_WEAPON, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_GetWeaponUpgradeInfo() - Can't use network");
			else
				UnityEngine.Debug.LogError("_GetWeaponUpgradeInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			onComplete(false);
			yield break;
		}

		// After a failed Request the error code is set and logged, but execution still continues
		// to EndRequest.
		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			UnityEngine.Debug.LogError("_GetWeaponUpgradeInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		_processor.EndRequest();
		// The caller is told the result of Request; no response fields are read or stored here.
		onComplete(isSuccess);
	}

	/// <summary>
	/// The wrapper waits for the private coroutine and forwards its result to onComplete once.
	/// </summary>
	public System.Collections.IEnumerator GetEventInfo(WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_GetEventInfo(delegate(bool bSuccess) { isSuccess = bSuccess; }));
		onComplete(isSuccess);
	}

	private System.Collections.IEnumerator _GetEventInfo(WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		ClearErrorCode();

		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		// Only the leading constant is sent; unlike the other requests in this file, no user
		// number is passed.
		paramList.Add(System.Convert.ToString(25));

		// ReadyRequest is awaited first; on failure the method reports false and stops before
		// Request.
		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_EVENTINFO, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_GetEventInfo() - Can't use network");
			else
				UnityEngine.Debug.LogError("_GetEventInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			onComplete(false);
			yield break;
		}

		// Request runs only after a successful ReadyRequest; its result alone decides what the
		// callback receives.
		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			UnityEngine.Debug.LogError("_GetEventInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		// EndRequest runs on both outcomes of Request, then the callback fires.
		_processor.EndRequest();
		onComplete(isSuccess);
	}

	/// <summary>
	/// Runs the private user-event request and forwards its flag to the caller once it finishes.
	/// </summary>
	public System.Collections.IEnumerator GetUserEventInfo(long usn, int event_no, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_GetUserEventInfo(usn, event_no, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		onComplete(isSuccess);
	}

	private System.Collections.IEnumerator _GetUserEventInfo(long usn, int event_no, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		ClearErrorCode();

		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		// The list holds the leading constant, then the user number, then the event number, in
		// that order.
		paramList.Add(System.Convert.ToString(26));
		paramList.Add(System.Convert.ToString(usn));
		paramList.Add(System.Convert.ToString(event_no));

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_USEREVENTINFO, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_GetUserEventInfo() - Can't use network");
			else
				UnityEngine.Debug.LogError("_GetUserEventInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			onComplete(false);
			yield break;
		}

		// No response data is read on success; the method only records an error code on failure.
		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			UnityEngine.Debug.LogError("_GetUserEventInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		_processor.EndRequest();
		onComplete(isSuccess);
	}

	/// <summary>
	/// The wrapper passes all three values through unchanged and reports only whether the save
	/// succeeded.
	/// </summary>
	public System.Collections.IEnumerator SaveUserEventInfo(long usn, int event_no, int val_01, int val_02, int val_03, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_SaveUserEventInfo(usn, event_no, val_01, val_02, val_03, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		onComplete(isSuccess);
	}

	private System.Collections.IEnumerator _SaveUserEventInfo(long usn, int event_no, int val_01, int val_02, int val_03, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		ClearErrorCode();

		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		// The three values follow the event number in the order val_01, val_02, val_03; swapping
		// arguments changes which slot each lands in.
		paramList.Add(System.Convert.ToString(27));
		paramList.Add(System.Convert.ToString(usn));
		paramList.Add(System.Convert.ToString(event_no));
		paramList.Add(System.Convert.ToString(val_01));
		paramList.Add(System.Convert.ToString(val_02));
		paramList.Add(System.Convert.ToString(val_03));

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SAVE_USEREVENT, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_SaveUserEventInfo() - Can't use network");
			else
				UnityEngine.Debug.LogError("_SaveUserEventInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			onComplete(false);
			yield break;
		}

		// After this Request the error code is set on failure, and EndRequest and the callback
		// follow on both outcomes.
		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			UnityEngine.Debug.LogError("_SaveUserEventInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		_processor.EndRequest();
		onComplete(isSuccess);
	}

	/// <summary>
	/// Runs the private notice request to completion and forwards its result.
	/// </summary>
	public System.Collections.IEnumerator GetNoticeInfo(long usn, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_GetNoticeInfo(usn, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		onComplete(isSuccess);
	}

	private System.Collections.IEnumerator _GetNoticeInfo(long usn, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		ClearErrorCode();

		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		// Only the leading constant and the user number are sent.
		paramList.Add(System.Convert.ToString(28));
		paramList.Add(System.Convert.ToString(usn));

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_NOTICEINFO, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_GetNoticeInfo() - Can't use network");
			else
				UnityEngine.Debug.LogError("_GetNoticeInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			onComplete(false);
			yield break;
		}

		// Success here is reported without reading any fields from the response.
		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			UnityEngine.Debug.LogError("_GetNoticeInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		_processor.EndRequest();
		onComplete(isSuccess);
	}

	/// <summary>
	/// The wrapper forwards the slot index and the three code and number pairs unchanged.
	/// </summary>
	public System.Collections.IEnumerator SaveSkillEquipInfo(long usn, int saveSkillIndex, string skill_01, long skill_isn_01, string skill_02, long skill_isn_02, string skill_03, long skill_isn_03, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_SaveSkillEquipInfo(usn, saveSkillIndex, skill_01, skill_isn_01, skill_02, skill_isn_02, skill_03, skill_isn_03, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		onComplete(isSuccess);
	}

	private System.Collections.IEnumerator _SaveSkillEquipInfo(long usn, int saveSkillIndex, string skill_01, long skill_isn_01, string skill_02, long skill_isn_02, string skill_03, long skill_isn_03, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		ClearErrorCode();

		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		// After the leading constant and user number comes the slot index, then three pairs, each
		// item code string followed by its number.
		paramList.Add(System.Convert.ToString(32));
		paramList.Add(System.Convert.ToString(usn));
		paramList.Add(System.Convert.ToString(saveSkillIndex));
		// Skill code strings are added directly, so a null code stays null in the list.
		paramList.Add(skill_01);
		paramList.Add(System.Convert.ToString(skill_isn_01));
		paramList.Add(skill_02);
		paramList.Add(System.Convert.ToString(skill_isn_02));
		paramList.Add(skill_03);
		paramList.Add(System.Convert.ToString(skill_isn_03));

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SAVE_SKILL_EQUIP, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_SaveSkillEquipInfo() - Can't use network");
			else
				UnityEngine.Debug.LogError("_SaveSkillEquipInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			onComplete(false);
			yield break;
		}

		// As with the other save requests, a failed Request is logged but still reaches EndRequest
		// and the callback.
		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			UnityEngine.Debug.LogError("_SaveSkillEquipInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		_processor.EndRequest();
		onComplete(isSuccess);
	}

	/// <summary>
	/// Starts the private user game info request and reports its flag to the caller when it
	/// finishes.
	/// </summary>
	public System.Collections.IEnumerator GetUserGameInfo(long usn, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_GetUserGameInfo(usn, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		onComplete(isSuccess);
	}

	private System.Collections.IEnumerator _GetUserGameInfo(long usn, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		ClearErrorCode();

		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		// The list holds the leading constant and the user number.
		paramList.Add(System.Convert.ToString(7));
		paramList.Add(System.Convert.ToString(usn));

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_USER_GAMEINFO, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_GetUserGameInfo() - Can't use network");
			else
				UnityEngine.Debug.LogError("_GetUserGameInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			onComplete(false);
			yield break;
		}

		// No response data is handled here; callers see only the success flag.
		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			UnityEngine.Debug.LogError("_GetUserGameInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		_processor.EndRequest();
		onComplete(isSuccess);
	}

	/// <summary>
	/// Wraps the private character game info request in the same way as the other wrappers.
	/// </summary>
	public System.Collections.IEnumerator GetCharacterGameInfo(long usn, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_GetCharacterGameInfo(usn, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		onComplete(isSuccess);
	}

	private System.Collections.IEnumerator _GetCharacterGameInfo(long usn, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		ClearErrorCode();

		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		// The request carries only the leading constant and the user number.
		paramList.Add(System.Convert.ToString(8));
		paramList.Add(System.Convert.ToString(usn));

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_CHARACTER_GAMEINFO, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_GetCharacterGameInfo() - Can't use network");
			else
				UnityEngine.Debug.LogError("_GetCharacterGameInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			onComplete(false);
			yield break;
		}

		// On failure the error code is set, and the method still ends the request before calling
		// back.
		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			UnityEngine.Debug.LogError("_GetCharacterGameInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		_processor.EndRequest();
		onComplete(isSuccess);
	}

	/// <summary>
	/// Runs the private weapon game info request and forwards its result.
	/// </summary>
	public System.Collections.IEnumerator GetWeaponGameInfo(long usn, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_GetWeaponGameInfo(usn, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		onComplete(isSuccess);
	}

	private System.Collections.IEnumerator _GetWeaponGameInfo(long usn, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		ClearErrorCode();

		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		// The list holds the leading constant followed by the user number.
		paramList.Add(System.Convert.ToString(9));
		paramList.Add(System.Convert.ToString(usn));

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_WEAPON_GAMEINFO, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_GetWeaponGameInfo() - Can't use network");
			else
				UnityEngine.Debug.LogError("_GetWeaponGameInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			onComplete(false);
			yield break;
		}

		// As in the other info requests, this result decides the callback value, and no response
		// data is stored.
		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			UnityEngine.Debug.LogError("_GetWeaponGameInfo() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		_processor.EndRequest();
		onComplete(isSuccess);
	}

	/// <summary>
	/// The wrapper waits for the game ID request and passes its result on.
	/// </summary>
	public System.Collections.IEnumerator GetGameID(long usn, int gametype_id, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_GetGameID(usn, gametype_id, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		onComplete(isSuccess);
	}

	private System.Collections.IEnumerator _GetGameID(long usn, int gametype_id, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		ClearErrorCode();

		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		paramList.Add(System.Convert.ToString(13));
		paramList.Add(System.Convert.ToString(usn));
		// The game type number follows the user number.
		paramList.Add(System.Convert.ToString(gametype_id));

		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_GAMEID_RESEARCH, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_GetGameID() - Can't use network");
			else
				UnityEngine.Debug.LogError("_GetGameID() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			onComplete(false);
			yield break;
		}

		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (isSuccess)
		{
			// On success the stored play ID is reset before it is filled, so nothing from an
			// earlier value carries over.
			SFManager sfManager = Assets.Scripts.Cores.Core.Presenter.Get<SFManager>();
			sfManager.InitializeGamePlayID();
			// Only row 0 of the result is read; any further rows are ignored.
			sfManager.GamePlayID.SetData(_processor.RecvInfo.result, 0);
		}
		else
		{
			// On failure the stored play ID is not reset, so any earlier value stays in place.
			SetErrorCode();
			UnityEngine.Debug.LogError("_GetGameID() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		_processor.EndRequest();
		onComplete(isSuccess);
	}

	/// <summary>
	/// The wrapper forwards all of the match values unchanged and reports only the save result.
	/// </summary>
	public System.Collections.IEnumerator SaveGamePlay(long usn, string char_itemcode, long char_isn, string arms_itemcode, long arms_isn, int playtime, int kills, int assist, int death, int headshot, int head_hit, int chest_hit, int hit_count, int game_type, int clear_rate, int season_no, int pvp_team, uint pvp_room_no, int pvp_logtype, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_SaveGamePlay(usn, char_itemcode, char_isn, arms_itemcode, arms_isn, playtime, kills, assist, death, headshot, head_hit, chest_hit, hit_count, game_type, clear_rate, season_no, pvp_team, pvp_room_no, pvp_logtype, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		onComplete(isSuccess);
	}

	private System.Collections.IEnumerator _SaveGamePlay(long usn, string char_itemcode, long char_isn, string arms_itemcode, long arms_isn, int playtime, int kills, int assist, int death, int headshot, int head_hit, int chest_hit, int hit_count, int game_type, int clear_rate, int season_no, int pvp_team, uint pvp_room_no, int pvp_logtype, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		ClearErrorCode();

		System.Collections.Generic.List<string> paramList = new System.Collections.Generic.List<string>();
		// The list fills twenty slots in a fixed order: the leading constant and user number, the
		// character and weapon code and number pairs, then the match stats and the PvP fields.
		paramList.Add(System.Convert.ToString(10));
		paramList.Add(System.Convert.ToString(usn));
		paramList.Add(char_itemcode);
		paramList.Add(System.Convert.ToString(char_isn));
		paramList.Add(arms_itemcode);
		paramList.Add(System.Convert.ToString(arms_isn));
		paramList.Add(System.Convert.ToString(playtime));
		paramList.Add(System.Convert.ToString(kills));
		paramList.Add(System.Convert.ToString(assist));
		paramList.Add(System.Convert.ToString(death));
		paramList.Add(System.Convert.ToString(headshot));
		paramList.Add(System.Convert.ToString(head_hit));
		paramList.Add(System.Convert.ToString(chest_hit));
		paramList.Add(System.Convert.ToString(hit_count));
		paramList.Add(System.Convert.ToString(game_type));
		paramList.Add(System.Convert.ToString(clear_rate));
		paramList.Add(System.Convert.ToString(season_no));
		paramList.Add(System.Convert.ToString(pvp_team));
		// pvp_room_no is unsigned, so it is converted through the uint overload of
		// Convert.ToString, unlike the signed fields around it.
		paramList.Add(System.Convert.ToString(pvp_room_no));
		paramList.Add(System.Convert.ToString(pvp_logtype));

		// A failure at this readiness step sends nothing and reports false right away.
		yield return StartCoroutine(_processor.ReadyRequest(eProtocol.PROTOCOL_SAVE_GAMERESULT, paramList, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			if (errorCode == eErrorCode.ERR_CANT_USE_NETWORK)
				UnityEngine.Debug.LogError("_SaveGamePlay() - Can't use network");
			else
				UnityEngine.Debug.LogError("_SaveGamePlay() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
			onComplete(false);
			yield break;
		}

		// Request runs only after a successful readiness step, and its outcome alone decides the
		// callback value.
		yield return StartCoroutine(_processor.Request(3, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		if (!isSuccess)
		{
			SetErrorCode();
			UnityEngine.Debug.LogError("_SaveGamePlay() - Error Code: " + _processor.RecvInfo.logicErrorCode.ToString());
		}

		// EndRequest follows Request on both outcomes, then the caller is told the result.
		_processor.EndRequest();
		onComplete(isSuccess);
	}

	/// <summary>
	/// Unlike the other wrappers, this one runs a second coroutine after the result request and
	/// only then calls back.
	/// </summary>
	public System.Collections.IEnumerator GetGameResult(long usn, int gameplay_id, int gametype_id, bool autoclear, string buffitem_01, string buffitem_02, string buffitem_03, string buffitem_04, long char_isn, long mercenaryA_isn, long mercenaryB_isn, int win_lose, int ranking, uint pvp_room_no, int add_gold, int aid_point, int kill_count, int assist_count, WebProtocols.OnProtocolComplete onComplete)
	{
		bool isSuccess = false;
		yield return StartCoroutine(_GetGameResult(usn, gameplay_id, gametype_id, autoclear, buffitem_01, buffitem_02, buffitem_03, buffitem_04, char_isn, mercenaryA_isn, mercenaryB_isn, win_lose, ranking, pvp_room_no, add_gold, aid_point, kill_count, assist_count, delegate(bool bSuccess) { isSuccess = bSuccess; }));
		// Check_WeaponCount runs with the GameResult type and a null callback whether or not the
		// result request succeeded, and this wrapper waits for it to finish.
		yield return StartCoroutine(Check_WeaponCount(WeaponCountType.GameResult, null));
		// The callback receives the result request's flag, not anything from the weapon count
		// check.
		onComplete(isSuccess);
	}
}
