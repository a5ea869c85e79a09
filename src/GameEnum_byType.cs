using UnityEngine;

/// <summary>
/// Unity stores enum fields as their number, so changing a value alters saved data. Values 1 to 3
/// are explicit and Count is 4.
/// </summary>
[System.Serializable]
public enum eMatchType
{
    None = 0,
    NormalMatch = 1,        // Bot 없음(보통), 1vs1, 팀 총합 전투력 범위 0~15000
    RankMatch = 2,          // Bot 없음(클랜), 클랜 우열전, (나중에 모든 재화 오픈) 팀 총합 전투력 범위 0~15000
    AIMatch = 3,           // Bot 사용, 보통 vs 보통, 80% 확률로 유저의 전력의 30% 이하 AI출현.(또는 유저에게 똑같은 AI을 보여주지 않으려면 200번중 12번은 AI가 나옴)

    Count,
    Single,
}

[System.Serializable]
public enum ePlayType
{
    None = 0,
    Individual = 1,
    Team = 2,
    Count
}

[System.Serializable]
public enum eModeType
{
    None = 0,
    Training = 1,
    DeathMatch = 2,
    Demolition = 3,
    Sniper = 4,
    Count,
    Single,
    Result,
}

/// <summary>
/// 로그인 진행 상태.(이 상태를 추가할려면 꼭 ePlatformState를 참조)
/// </summary>
public enum eLoginState
{
    // 에러
    Error = -1,

    // 시작하는 상태
    Start   = 0,

    /// <summary>
    /// The steps are numbered 0 to 32 without gaps, with LoginComplete last, and Error (-1) below
    /// Start. A step inserted in between needs every later number moved up.
    /// </summary>
    LoginRequest = 1,               // 로그인 요청
    GetAndroidMetaData = 2,         // 안드로이드 메타데이타 얻기
    InitializeIAB = 3,              // IAB 초기화
    GetGameServerIPInfo = 4,        // 게임서버 IP정보를 얻는다.
    GetUserInfo = 5,                // 유저기본 정보 얻기
    GetCharacterInfo = 6,           // 캐릭터 정보 얻기
    GetWeaponInfo_newf = 7,         // new weaponinfo
    GetInvenInfo_newf = 8,          // new invetoryinfo
    MakeEquipInfo_newf = 9,         // new equipinfo make
    GetEquipInfo = 10,                // 장착 정보 얻기
    GetSkillEquipInfo = 11,            // 보유중인 스킬 정보 얻기
    GetWeaponInfo = 12,              // 보유중인 무기들 정보 얻기
    GetInvenInfo = 13,               // 보유중인 아이템들 인벤토리 정보 얻기
    GetPvPInfo = 14,                    // PvP 정보 얻기
    GetStarCountInfo = 15,              // 별 획득 갯수 정보 얻기
    GetMissionInfo = 16,             // 미션 정보 얻기
    GetEventMissionList = 17,        // 이벤트 리스트 정보 얻기
    GetEventMissionInfo = 18,        // 이벤트 미션 정보 얻기

    GetGunRecordList = 19,           // 건기록 리스트정보 얻기.
    GetGunRecordMissionList = 20,   // 건기록의 미션 리스트 얻기.
    GetFriendInfo = 21,              // 친구 목록(요청, Accpet, 검색) 정보 얻기
    GetMailInfo = 22,                // 우편 리스트 정보 얻기
    GetAttendanceInfo      = 23,           // 출석 리스트 정보 얻기
    GetAttendanceContinueInfo   = 24,     // 연속 출석 정보 얻기.

    GetShopInfo = 25,                // 상점 판매 품목 정보 얻기
    GetPopShopInfo = 26,           // 깜짝 판매 품목 정보 얻기.
    GetDailyBuyInfo = 27,            // 일일 구매 가능 아이템 정보 얻기.
    GetPlatformFriendInfo = 28,      // 플랫폼 연동 친구 정보 얻기.
    GetActPlayInfo = 29,             // 작전 정보 얻기
    GetClanInfo = 30,// 클랜 정보 얻기
    GetDispatchInfo = 31,    // 출동 정보 얻기
    // 로그인 최종 과정(로그인이 완전 최종적으로 끝났음!)
    LoginComplete = 32,
}

/// <summary>
/// 로그인 종류.
/// </summary>
public enum eLoginType
{
    // 로그인 안함. 기기 변경을 위해서 사용함.
    TYPE_LOGOUT     = -1,
    /// <summary>
    /// TYPE_COUNT is 8 and covers 0 to 7. TYPE_LOGOUT (-1) is not counted.
    /// </summary>
    TYPE_DEVICE     = 0,    // 기기 로그인.
    TYPE_FACEBOOK   = 1,    // 페이스북 로그인.
    TYPE_KAKAO      = 2,    // 카카오 로그인.
    TYPE_NAVER      = 3,    // 네이버 로그인.
    TYPE_GOOGLE     = 4,    // 구글 로그인.
    TYPE_LINE       = 5,    // 라인 로그인.
    TYPE_GUEST      = 6,    // 원어카운트 로그인.
    TYPE_GAMECENTER = 7,    // 게임센터 로그인. 
    TYPE_COUNT,             // 총 갯수.
    NONE,
}

public enum ePlatform
{
    /// <summary>
    /// The numbers differ from eLoginType (Facebook is 4 here and 1 there), so map between them by
    /// name only. 3 is unused and None is 99.
    /// </summary>
    forKakao = 1,
    withNaver = 2,
    Facebook = 4,
    OneAccount = 5,
    GameCenter = 6,
    GooglePlay = 7,
    None = 99,
}

public enum eOS_Code
{
    iOS     = 1,
    Android = 2,
    Tizen   = 3,
    Windows = 4,
    VR      = 5,    // VR
    Mobile  = 6,    // 모바일웹
    others  = 99,
}

public enum eFriendHireState
{
    Normal = 0,
    Hire = 1,
    Timer = 2,
    None = 3,
}

/// <summary>
/// 인앱 화폐 단위
/// </summary>
public enum eIAP_Currency
{
    /// <summary>
    /// Starts at 1, so the default value 0 has no name.
    /// </summary>
    USD = 1,
    KRW,
    JPY,
}

public enum eMarketEventStyle
{
    Limit,
    DisCount,
    Bonus,
    PctUp,

    /// <summary>
    /// Count is 4, so None (5) falls outside the counted styles.
    /// </summary>
    Count,

    None,
    Normal,
}

public enum 	eMarketCode
{
    None = 0,
    /// <summary>
    /// The values are explicit and not in listing order. Kakao_Store and kakaoStore both equal 24,
    /// so a switch can name only one of them, and ToString on 24 may return either.
    /// </summary>
    AppleAppStore   = 11,       // 애플 앱스토어
    GooglePlayStore = 12,       // 구글 플레이스토어
    T_Store         = 13,       // 티 스토어
    Kakao_Store     = 24,       // 카카오 스토어
    Olleh_Store     = 14,       // 올래
    OZ_Store        = 15,       // OZ스토어
    Samsung_Store   = 16,       // 삼성앱스토어
    appfree         = 17,       // 앱프리
    nStore         = 18,       // 엔스토어
    taobao          = 19,       // 타오바오
    cnAppStore      = 20,       // 중국 AppStore
    twAppStore      = 21,       // 대만 AppStore
    twAndroidMarket = 22,       // 대만 AndroidMarket
    twKaiNtech      = 23,       // 대만 가입텍
    kakaoStore      = 24,       // 카카오스토어
    others          = 99,       //변경예정(마켓코드)
}
