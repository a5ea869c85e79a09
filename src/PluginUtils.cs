using UnityEngine;

using JsonFx.Json;

using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;


public class PluginUtils
{
	// Relative
	public const string FTT_SSN_Code = "42";
	/// <summary>
	/// Fixed region and language codes sent with requests.
	/// </summary>
	public const int ZoneCode = 1;
	public const int LanguageCode = 1;
	public const string LanguageCode_NoticeBoard = "ko";
	public const string CountryCode = "kr";
	// World Code
	// 1 - REAL : 정식서버
	// 6 - LIVE_TEST : 라이브 테스트 서버
	// 8 - STAGE : 스테이징 서버
	// 9 - DEV : 개발서버
	// 10 - LIVE_TEST_DEV : 라이브 테스트서버 개발서버
	// 11 - LIVE_TEST_STAGE : 라이브 테스트서버 스테이징
	// 13 - AR_TEST : 아레나 아레나 테스트서버
	public const string WorldCode = "1";

	/// <summary>
	/// Numeric platform code used by the server. It is unrelated to the letter codes in
	/// PluginManager.GetPlatformCode. Guest and any unlisted login type return 99.
	/// </summary>
	public static int GetPlatformCode()
	{
		switch (Core.Singleton.Get<GameRegistry>().User.LoginType)
		{
			case eLoginType.TYPE_FACEBOOK:
				return 4;
			case eLoginType.TYPE_DEVICE:
				return 5;
			case eLoginType.TYPE_GOOGLE:
				return 7;
			case eLoginType.TYPE_KAKAO:
				return 1;
			case eLoginType.TYPE_NAVER:
				return 2;
			default:
				break;
		}
		return 99;
	}

	public static eOS_Code GetOS_Code()
	{
		return eOS_Code.Mobile;
	}

	public static eMarketCode GetMarketCode()
	{
		eMarketCode _marketCode = eMarketCode.GooglePlayStore;
		return _marketCode;
	}
}
