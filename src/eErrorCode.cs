using UnityEngine;

/// <summary>
/// 결과 코드
/// </summary>
public enum eErrorCode : short
{
    /// <summary>
    /// Only SUCCESS is 1. Errors are negative and 0 has no name, so default(eErrorCode) is not
    /// SUCCESS. The underlying type is short, so every value must fit in -32768 to 32767.
    /// </summary>
    SUCCESS     = 1,        // 성공
    
    // 클라이언트 고유 에러
    ERR_CLEAR_USER_TOKEN    = -2,   // 서버에 저장된 usertoken 삭제(정상과 비정상 모두 발생시킴)
    ERR_DATA                    = -3,
    ERR_UI_CONTROL              = -4,
    ErrMessageMsg               = -5,
    CommonUserNetLogic          = -6,
    ERR_1ST_USEITEM             = -31,  // 첫번째 아이템을 선택해 주세요.
    ERR_2nd_USEITEM             = -32,  // 두번째 아이템을 선택해 주세요.
    ERR_3rd_USEITEM             = -33,  // 세번째 아이템을 선택해 주세요.
    /// <summary>
    /// ERR_CLAN_BAN_CLANNAME below reuses -35. A switch over eErrorCode can list only one of the
    /// two, and which name ToString returns for -35 is not fixed.
    /// </summary>
    ERR_BAN_NICKNAME            = -35,  // 금지된 단어가 포함된 닉네임 입니다.
    /// <summary>
    /// All values are explicit, so listing order does not set them. -55, -54 and -53 appear out of
    /// numeric order.
    /// </summary>
    ERR_LACK_GOLD               = -55,  // 소지한 골드량이 부족 할 경우
    ERR_LACK_JEWELRY            = -54,  // 소지한 쥬얼리 부족 할 경우
    ERR_LACK_CASH               = -53,  // 소지한 캐쉬 부족 할 경우
    ERR_OVER_SAIL_COUNT         = -57,  // 주관 일일 판매 횟수 초과
    ERR_OVER_SAIL_DATE          = -59,  // 날짜가 틀림
    ERR_OVERLAP_AI_NICKNAME     = -60,  // AI의 기존 유니크 네임들에 존재하는지 확인후 중복
    ERR_OVERLAP_USER_NICKNAME   = -61,  // 플레이어의 메인 닉네임들에 닉네임에 있는지
    ERR_CLEARPOINT              = -65,  // 클리어 랭킹 포인트 관련 오류
    ERR_LACK_GOLD_USEBUFF       = -66,
    ERR_LACK_DAY_GAME_COUNT     = -67,  // 하루 게임 플레이 가능 합계가 없음
    ERR_LACK_STAMINA            = -77,  // 스태미너 부족.
    ERR_INVALID_PLAYID          = -88,  // 플레이 ID가 유효하지 않다.
    ERR_NO_DATA                 = -98,  // 데이터 없음.
    ERR_INTERNAL_MYSQL          = -99,  // MYSQL INTERNAL 에러
    ERR_UNKNOWN                 = -100, // 알수 없는.
    ERR_UNKNOWN_DATA            = -101, // 지정하지 않은 바이너리 데이터 이상.

    ERR_WEBSERVER       = -110, // 웹 서버 내부 에러

    ERR_CLIENT_TIME_OUT             = -200, // 클라이언트 타임 아웃
    ERR_JSON_READ_ERROR             = -201, // Json 파일을 읽는 도중 에러
    ERR_OVER_MAX_REQUEST_COUNT      = -202, // 요청 횟수 초과
    ERR_CANT_USE_NETWORK            = -203, // 네트워크를 사용할 수 없다
    ERR_WWW                         = -204, // WWW인터넷 에러.
    ERR_NULL_RESPONSE_DATA          = -205, // 응답에서 넘겨준 데이터가 없다.

    //이벤트 코드
    ERR_UNKNOWN_COUPON = -240,  // 알수 없는 쿠폰.
    ERR_USED_COUPON = -241,  // 이미 사용한 쿠폰.

    // 친구 요청쪽 에러 코드들
    ERR_NOT_RETAIN_FRIEND       = -311,    // 저장되지 않은 친구
    ERR_NOT_SEND_MEDAL          = -312,    // 훈장을 보내지 않았습니다.
    ERR_OVER_REQUEST_FRIEND     = -313,    // 친구 신청 초과
    ERR_EXIST_ACCEPT_FRIEND     = -314,    // 친구 신청 수락 리스트에 이미 존재함
    ERR_EXIST_FRIEND_LIST       = -315,    // 친구 리스트에 이미 존재함
    ERR_EXIST_REQUEST_FRIEND    = -316,    // 친구 신청 리스트에 이미 존재함
    ERR_OVER_MY_REQUEST_FRIEND  = -317,    // 내 친구 신청 리스트가 꽉차있음.
    ERR_OVER_USER_FRIEND_LIST   = -318,    // 유저의 친구 리스트가 꽉차있음
    ERR_OVER_MY_FRIEND_LIST     = -319,    // 내 친구 리스트가 꽉차있음
    ERR_EMPTY_MY_FRIEND_LIST    = -320,    // 친구 목록 없음
    ERR_NOT_RECIVE_FRIEND_REQUEST   = -321,    // 검색에 실패하면 일정 시간동안 친구신청이 없는 상태임
    ERR_NODATA_DISASSEMBLEINFO  = 322,
    ERR_NOTSEND_GIVE_FRIEND_HONER       = -323, // 명예 전달 과정에서 에러 발생
    ERR_OVER_DELETE_FRIEND      = -324, // 친구 지우기에서 한도가 지나갔을 때

    /// <summary>
    /// Lies in the -600 range although it is listed between the friend and IAB groups.
    /// </summary>
    ERR_INVALID_USER_TOKEN      = -602, // userToken 인증 실패(ueserToken 값이 없을 때).

    // IAB
    ERR_ALREADY_USN_CONNECT_SAME_PLATFORM   = -401,   // 이미 동일한 플랫폼에 계정이 존재

    ERR_VERIFY_FAILED_GOOGLE_RECIPT  = -501,  // 인앱 구매 실패
    ERR_DUPLICATE_GOOGLE_RECIPT = -502, // 인앱 구매 중복.
    ERR_433COUPON_ERR = -503, // 433프로모션 쿠폰 오류..

    // CLAN 쪽 에러코드들
    ERR_CLAN_BAN_CLANNAME               = -35,      // 금지된 단어가 포함된 클랜명
    ERR_CLAN_ALREADY_JOIN_REQ           = -701,     // 이미 가입을 신청하였음.
    ERR_CLAN_NO_JOIN_REQ                = -702,     // 가입을 신청하지 않았음.
    ERR_CLAN_DUPLICATE_CLANID           = -703,     // 클랜 ID 중복
    ERR_CLAN_DUPLICATE_CLANNAME         = -705,     // 클랜명 중복
    ERR_CLAN_NOT_FOUND                  = -706,     // 해당클랜이 없음
    ERR_CLAN_ARG_ERROR                  = -707,     // 인자에 오류
    ERR_CLAN_MASTER_USN_ERROR           = -708,     // 마스터가 존재하지 않음.
    ERR_CLAN_BREAKOUT_MEMBER_EXIST      = -709,     // 클랜원이 존재함
    ERR_CLAN_BREAKOUT_NOT_MASTER        = -710,     // 마스터가 아님
    ERR_CLAN_OVER_JOIN_COUNT            = -711,     // 최대 가입 클랜 초과
    ERR_CLAN_NOT_MASTER_OR_ADMIN        = -712,     // 마스터나 부마스터가 아님.
    ERR_CLAN_MASTER_LEAVE_ERROR         = -713,     // 마스터는 클랜을 탈퇴 할 수 없다.
    ERR_CLAN_NOT_MEMBER                 = -714,     // 클랜원이 아님
    ERR_CLAN_NOT_JOIN                   = -715,     // 클랜에 가입되어 있지 않음
    ERR_CLAN_MYCLAN_EXIST               = -716,     // 소속 클랜이 있음
    ERR_CLAN_NOT_CREATE_GOLD            = -717,     // 클랜 생성 골드 부족
    ERR_CLAN_NOT_CREATE_LEVEL           = -718,     // 생성 가능 레벨 아님
    ERR_CLAN_OVER_JOINREQ_USER          = -719,     // 가입 신청 받을 수 있는 유저 수 초과
    ERR_CLAN_NOT_FOUND_USER             = -720,     // 초대하고자 하는 유저가 없다.
    ERR_CLAN_OVER_MEMBER_NOT_JOIN       = -721,     // 플레이하지 않은 클랜원이 지정된 기간 이상
    ERR_CLAN_OVER_MEMBER_COUNT          = -722,     // 클랜원 정원 초과
    ERR_CLAN_NOT_JOIN_LEVEL             = -723,     // 클랜에 가입할 수 있는 레벨이 아님
    ERR_CLAN_OVER_DAILY_AID             = -724,     // 일일 지원 횟수를 초과했다.
    ERR_CLAN_OVER_AID_REWARD            = -725,     // 일일 지원 보상 횟수 초과
    ERR_CLAN_LACK_AIDPOINT              = -726,     // 포인트 부족함
    ERR_CLAN_OVER_SHOP_REFRESH_COUNT    = -727,     // 빅 상점 새로고침 일일 횟수 초과
    ERR_CLAN_LACK_CLANCOIN              = -728,     // 클랜코인 부족 함
    ERR_CLAN_OVER_SHOP_BUY_COUNT        = -729,     // 빅 상점구매 일일 횟수 초과
    ERR_CLAN_CANT_MISMATCH_AUTH         = -730,

    // Dispatch
    ERR_DISPATCH_USING_CHARACTER        = -802,     // 이미 출동하였습니다.(출진 중인 캐릭터)
    ERR_DISPATCH_USING_WEAPON           = -803,     // 이미 출동하였습니다.(출진 중인 메카)

    // EventMission
    ERR_EMPTY_EVENT_MISSION             = -901,     // 해당 이벤트에 미션이 없음 (dev_Mission3.json파일의 EVENT_MISSION 혹은 EVENT_MISSION_LIST에서 해당 이벤트가 없는경우)
};

/// <summary>
/// eErrorCode에서 웹에서 보내준 결과에 대한 Error Code
/// </summary>
public enum eErrorCode_WebProcessor
{
    /// <summary>
    /// Only Success shares its number with eErrorCode. 101 to 103 do not match ERR_CANT_USE_NETWORK
    /// (-203) or its neighbours, so map between the two by name, not by cast.
    /// </summary>
    UnknownError = 0,       //뭔가 정의되지 않은 에러

    Success = 1,         //성공적으로 받았음.

    //문제의 원인이  사용자 네트워크에서 발생하여,
    //웹으로 데이터를 주고받을 수 없음.
    CantUseNetwork = 101,

    //웹으로 요청을 일정횟수 이상 보낸 경우.
    OverMaxRequestCount = 102,

    //서버에 클라이언트가 요청했는데 증명 실패함.
    ClientTimeOut       = 103
}

public enum eLoginButtonType
{
    noButton,
    useKakao,
    usePlatform
};

/// <summary>
/// Count is an alias of ALL (4), so None is 5, not 4.
/// </summary>
public enum eMissionManager
{
    Mission,
    EventMission,
    GunMission,
    OldEventMission,
    ALL,

    Count = ALL,

    None,

}

public enum eMissionLayer
{
    /// <summary>
    /// Bits 0, 2, 3 and 4 give 1, 4, 8 and 16; bit 1 (value 2) is unused. ALL is int.MaxValue,
    /// which sets bits 0 to 30, so masking with it keeps every layer. IGNORE_LAYER reaches every
    /// manager but the gun missions', which count a match per weapon after it ends.
    /// </summary>
    NormalMission = (1 << 0),
    IGNORE_LAYER = ALL & ~GunMission,
    EventMission = (1 << 2),
    GunMission = (1 << 3),
    OldEventMission = (1 << 4),
    ALL = int.MaxValue,
}

public enum eEventQuest
{
    /// <summary>
    /// 1 and 2 are separate bits and can be combined.
    /// </summary>
    name = 0x0001,  // 이 데이터를 사용한다.
    count = 0x0002,  // 숫자이기 때문에 양수만 체크한다.
}

public enum eEQParam
{
    None = 0,
    Play = 1,
    Clear = 2,

    Level = 3,
    LevelUp = 4,

    Upgrade = 5,

    Equip = 6,
    UseItem = 7,
    Victory = 8,

    /// <summary>
    /// Count is 9, one past Victory.
    /// </summary>
    Count = 9,
}


public enum eAccrueType
{
    AllAccrue,
    LevelAccrue,
    NoneAccrue,
}

public enum eEventMissionID
{
    None    = 0,
    Soldier = 1,
    F_LevelUp = 2,
    T_LevelUp = 3,
    F_Chapter = 4,
    T_Chapter = 5,
    
    Month = 6,
}

/// <summary>
/// 다운로드 상태
/// </summary>
public enum ePatchState
{
    /// <summary>
    /// Error is -1, so it lies outside the Start to PatchComplete range (0 to 3).
    /// </summary>
    Error = -1,
    Start = 0,
    CheckVersion,        // 버전 체크
    ResearchItem,        // 리스트 검색
    PatchComplete,       // 씬 진입
};

// 기기별 언어들
public enum eLanguage
{
    /// <summary>
    /// Starts at 1, so KO is 2 and TH is 15. Count is 16 even though only 15 languages are listed,
    /// so a loop over languages runs from COMMON up to, but not including, Count.
    /// </summary>
    COMMON = 1,
    KO,
    EN,
    VI,     // 베트남어
    ID,     // 영어(인도)
    ZH_CN,  // 중국어 간체 (중국)
    ZH_TW,  // 중국어 번체 (대만)
    JA,
    FR,     // 프랑스어
    DE,     // 독일어
    IT,     // 이탈리아어
    PT,     // 포르투갈어
    TR,     // 터키

    // 지원하지 않을 수도 있는 언어
    ES,     // 스페인어
    TH,

    Count,
}

// GraphicOption(텍스트 출력용)
public enum eGraphicQuality
{
    Low,
    NormalLow,
    Nomal,
    NormalHigh,
    High,
}

/// <summary>
/// Count is 10. None (0) is not a playable mode.
/// </summary>
public enum jalvoLiaMode
{
    None = 0,
    Training_Mode,                               //트레이닝 모드
    Rank_Team_DeathMatch_Mode,                  //랭크 팀
    Normal_Individual_DeathMatch_Mode,         // 일반 개인
    Normal_Team_DeathMatch_Mode,               // 일반 팀
    Normal_Team_Demolition_Mode,              // 일반 팀 폭파
    Normal_Team_Sniper_Mode,                 // 일반 팀 저격
    Normal_Individual_AI_Mode,              // 일반(AI) 개인
    AI_Individual_DeathMatch_Mode,         // AI 개인 데스매치
    AI_Team_DeathMatch_Mode,               // AI 팀 데스매치

    Count,

    // The AI modes under the names Util's offline and bot deathmatch checks use.
    LocalAgainstBot_Demolition = Normal_Individual_AI_Mode,
    LocalAgainstBot_DeathMatch = AI_Individual_DeathMatch_Mode,
    LocalAgainstBot_Sniper = AI_Team_DeathMatch_Mode,
}

// 로컬푸시의 ids
public enum eLocalPushIDs
{
    /// <summary>
    /// The dispatch ids are 10001 to 10003, and Max is 10004.
    /// </summary>
    Dispatch_1 = 10001,
    Dispatch_2,
    Dispatch_3,

    Max,

    SENDTROOP_FACTORY_1 = 20001,
}
