/*
 * Initializes a chosen set of login SDKs and reports to one callback when they are ready. The
 * coroutine marks each requested login type as pending in SDKs. It then asks the matching plugin
 * to initialize, with OnCompleteInitialize as the reply. After that it polls every half second
 * until no entry is pending. OnCompleteInitialize sets an entry to true on success, or sends a
 * failure message straight to the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Assets.Scripts.Cores;


public class SDK_Initializer : MonoBehaviour {

	public Dictionary<eLoginType, bool> SDKs;
	bool isInitializeAll = false;

	Delegate_SDK_Initializer onComplete;
	public IEnumerator Start_SDK_Initializer(List<eLoginType> SDK_List, Delegate_SDK_Initializer callback)
	{
		if (SDKs == null)
		{
			SDKs = new Dictionary<eLoginType, bool>();
		}
		else { SDKs.Clear(); }

		isInitializeAll = false;

		onComplete = callback;

		// SDK가 없으면 초기화할 필요없음. return
		if ( 1 > SDK_List.Count)
		{
			Debug.Log("no sdk");
			callback(true, string.Empty);
			yield break;
		}

		foreach(eLoginType t in SDK_List)
		{
			Debug.Log("sdk: " + t);
			// A login type repeated in SDK_List makes Add throw, because each key may be added
			// only once.
			SDKs.Add(t, false);
		}

		foreach(eLoginType t in SDK_List)
		{
			SDK_Initialize(t);
		}

		while(!isInitializeAll)
		{
			// The success callback fires only once every entry has turned true.
			if ( true == SDKs.ContainsValue(false))
			{
				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				isInitializeAll = true;
				onComplete(true, string.Empty);
			}
		}
	}

	public void SDK_Initialize(eLoginType e)
	{
		switch(e)
		{
			case eLoginType.TYPE_FACEBOOK:
				Core.Presenter.Get<FacebookPlugin>().Initialize(OnCompleteInitialize);
				break;

			case eLoginType.TYPE_GOOGLE:
				Core.Presenter.Get<GooglePlayPlugin>().Initialize(OnCompleteInitialize);
				break;

			default:
				Debug.LogError("SDK type error: " + e);
				break;
		}
	}

	void OnCompleteInitialize(eLoginType platformType, bool isSuccess, string message)
	{
		if (false == isSuccess)
		{
			string log = platformType.ToString() + "initialize failed.\n" + message;
			onComplete(isSuccess, log);
			return;
		}

		if (SDKs != null)
		{
			if (true == SDKs.ContainsKey(platformType))
			{
				Debug.LogError("SDK Initialize complete: " + platformType);
				SDKs[platformType] = true;
			}
			else
			{
				Debug.LogError("Invalid SDK initialize: " + platformType);
			}
		}
		else
		{
			Debug.Log("SDKs is null");
		}
	}
}
