/*
 * Holds game-wide constants grouped into nested static classes for markets, clans, matches, UI
 * colors and user tiers, plus one mutable field for network state. Sentinel vectors built from
 * UNLIMIT_VALUE mark positions or rotations that are not set. Two extension methods let a caller
 * choose ascending or descending LINQ ordering with a bool.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GLOBAL
{
  
    public const int MAX_USER_LEVEL = 96;

    
    public const int INVALID_VALUE = 0;
    /// <summary>
    /// This value is finite, so the sentinels below compare equal to themselves under Unity's ==,
    /// which tests the squared length of the difference; with infinity that difference would be
    /// NaN.
    /// </summary>
    public const float UNLIMIT_VALUE = 100000000.0f;
    /// <summary>
    /// Uses static readonly because struct values cannot be C# constants; a real point at 1e8 on
    /// every axis would be indistinguishable from this sentinel.
    /// </summary>
    public static readonly Vector2 INVALID_VECTOR2 = new Vector2(GLOBAL.UNLIMIT_VALUE, GLOBAL.UNLIMIT_VALUE);
    public static readonly Vector3 INVALID_VECTOR3 = new Vector3(GLOBAL.UNLIMIT_VALUE, GLOBAL.UNLIMIT_VALUE, GLOBAL.UNLIMIT_VALUE);
    /// <summary>
    /// The components are not normalized, so this quaternion has length 2e8 rather than 1.
    /// </summary>
    public static readonly Quaternion INVALID_QUATERNION = new Quaternion(GLOBAL.UNLIMIT_VALUE, GLOBAL.UNLIMIT_VALUE, GLOBAL.UNLIMIT_VALUE, GLOBAL.UNLIMIT_VALUE);
    
    public const float HEATBEAT_TIME = 30.0f;

    public const int MAX_SKILL_COUNT = 2;
    public const int GUNSKILL_INDEX = 999;
    /// <summary>
    /// Unlike the item codes below, this is a plain static field rather than const, so code can
    /// reassign it at runtime.
    /// </summary>
    public static string ITEMCODE_GOLD = "FG05701";
    public const string ITEMCODE_GRENADE = "KZ200001";
    public const string ITEMCODE_GRENADE_S = "KZ200002";

    // KDA가 표시되는 최대값
    public const int MAX_KDA = 999;
    // 게임 종료후 시즌 리셋이 진행되는 타이밍
    public const float SEASON_RESET_DELAY_TIME = 10.0f * 60.0f; // 10분
    /// <summary>
    /// Both values are in seconds: 10 * 60 = 600 and 60 * 60 = 3600.
    /// </summary>
    public const float SEASON_RESET_TIME = 60.0f * 60.0f; // 60분

    public static class MARKET
    {
        /// <summary>
        /// The getter always returns the Android code 12, whatever platform runs the code;
        /// MARKET_CODE_IOS is never returned here.
        /// </summary>
        public static int USING_MARKET_CODE
        {
            get
            {
                return GLOBAL.MARKET.MARKET_CODE_ANDROID;
            }
        }

        // 마켓 아이디
        public const int MARKET_CODE_IOS = 11;
        public const int MARKET_CODE_ANDROID = 12;        
        
    };

   
    public static class CLAN
    {
        // 클랜 ID = 0은 클랜 가입 안된걸 뜻함
        public const int INVALID_CLANID = 0;

        // 클랜 생성 조건
        public const int CREATE_CONDITION_RANK = 2; // 사령관 이상
        public const int CREATE_CONDITION_GOLD = 10000; // 10,000원

        // 추천 클랜수
        public const int MAX_RECOMMAND_CLAN_COUNT = 10;

        // 가입 신청 받은 클랜 수
        public const int MAX_JOINREQ_CLAN_COUNT = 10;

        // 찾기로 받은 클랜 수
        public const int MAX_SEARCH_CLAN_COUNT = 50;

        // 클랜 공지
        public const int MAX_NOTICE_COUNT = 20;

        // 클랜 활동 내역
        public const int MAX_HISTORY_COUNT = 100;
        public const int MAX_CLAN_RANKING = 50;

        // 클랜 정보에서 사용할 가입 신청한 사용자 리스트
        public const int MAX_JOIN_REQ_LIST_COUNT = 20;

        // 클랜 최대 인원
        public const int MAX_MEMBER_COUNT = 50;

        // 전투력 정책
        public const int TIER_SCORE_BRONZE = 0;
        /// <summary>
        /// Clan thresholds rise from 0 for bronze to 525000 for master, on a far larger scale than
        /// the per-user thresholds in USER.
        /// </summary>
        public const int TIER_SCORE_SILVER = 22500;
        public const int TIER_SCORE_GOLD = 87000;
        public const int TIER_SCORE_PLATINUM = 165000;
        public const int TIER_SCORE_DIAMOND = 315000;
        public const int TIER_SCORE_MASTER = 525000;

        // 하루 지원 포인트
        public const int MAX_DAILY_AIDPOINT = 800;

        // 일일 지원 보상
        public const int MAX_REWARD_AIDPOINT_1 = 100; // 60%
        public const int MAX_REWARD_AIDPOINT_2 = 250; // 90%
        public const int MAX_REWARD_AIDPOINT_3 = 400; // 100%

        public const int MAX_CLANSHOP_REFRESH_COUNT = 10;
        public const int MAX_CLANSHOP_REFRESH_FREE_COUNT = 3;

        /// <summary>
        /// A draw's 38 lies between 50 for a win and 25 for a loss; the 800 daily points equal 16
        /// team wins.
        /// </summary>
        public const int REWARD_AIDPOINT_PVP_TEAM_WIN = 50;
        public const int REWARD_AIDPOINT_PVP_TEAM_DRAW = 38;
        public const int REWARD_AIDPOINT_PVP_TEAM_LOSE = 25;

        /// <summary>
        /// Ten placements, falling by 5 from 60 for first to 15 for tenth, matching the ten players
        /// PVPMODE_FFA_MAX_USER allows.
        /// </summary>
        public const int REWARD_AIDPOINT_PVP_FFA_1 = 60;
        public const int REWARD_AIDPOINT_PVP_FFA_2 = 55;
        public const int REWARD_AIDPOINT_PVP_FFA_3 = 50;
        public const int REWARD_AIDPOINT_PVP_FFA_4 = 45;
        public const int REWARD_AIDPOINT_PVP_FFA_5 = 40;
        public const int REWARD_AIDPOINT_PVP_FFA_6 = 35;
        public const int REWARD_AIDPOINT_PVP_FFA_7 = 30;
        public const int REWARD_AIDPOINT_PVP_FFA_8 = 25;
        public const int REWARD_AIDPOINT_PVP_FFA_9 = 20;
        public const int REWARD_AIDPOINT_PVP_FFA_10 = 15;

    }


    public static class INGAME
    {
        public const int MAX_TEAM = 2;

        // 부활하기 비용(부활 첫 경험시 필요한 골드)
        public const int RESURRECT_PRICE = 100;
        public const int RESURRECT_ITEM_ID = 6121;
        public const int RESURRECT_ITEM_ID_VIP = 6122;

        // 튜토리얼 맵
        public const int TUTORIAL_FACTORYINDEX = 2;

        // 개발자 모드에서 쓰이는 수치들
        public const int DEVMODE_FACTORYINDEX_BEGIN = 101;

        // 맵타입(PvP)
        public const int PVPMODE_FFA_MAX_USER = 10;
        public const int PVPMODE_TEAM_MAX_USER = 10;
        public const int PVPMODE_FFA_GOAL_SCORE = 15;
        public const int PVPMODE_TEAM_GOAL_SCORE = 40;

        // PVP 재배치후 딜레이 
        public const float PVPMODE_RESURRECT_DEALYTIME = 5f;

        // PVP - 개인전 맵인덱스
        public const int PVP_FFA_MAPINDEX_BEGIN = 3002;

        // PVP - 개인전 맵인덱스(상해)
        public const int PVP_FFA_MAPINDEX_SHANGHAI = 3002;

        // PVP - 개인전 맵인덱스(사막)
        public const int PVP_FFA_MAPINDEX_DESERTCAMP = 3003;
        public const int PVP_FFA_MAPINDEX_RUSSIANFACTORY = 3003;

        // PVP - 개인전 맵인덱스 끝
        public const int PVP_FFA_MAPINDEX_END = 3010;

        // PVP - 팀전 맵인덱스
        public const int PVP_TEAM_MAPINDEX_BEGIN = 3011;

        // PVP - 팀전 맵인덱스(화물선)
        public const int PVP_TEAM_MAPINDEX_CARGOSHIP = 3011;

        // PVP - 팀전 맵인덱스(창고)
        public const int PVP_TEAM_MAPINDEX_WAREHOUSE = 3012;

        // PVP - 팀전 맵인덱스 끝
        public const int PVP_TEAM_MAPINDEX_END = 3020;

        // PVP 상위권자 100명
        public const int PVP_MAX_TOP100 = 100;

        public const int PVP_GAMETYPE = 6000;

        // 폭파모드(데모 모드)
        public const int DEMMODE_ROUND_MAX = 5;
        /// <summary>
        /// Three of five rounds is a majority: once a team reaches it, the other can win at most
        /// two.
        /// </summary>
        public const int DEMMODE_ROUND_WIN = 3;

        public const float DEMMODE_ROUND_TIME = 360.0f;
        public const float DEMMODE_ROUND_END_CUTSCENE_TIME = 4.0f;

        public const float DEMMODE_BOMB_DIST = 3.0f;
        public const float DEMMODE_BOMB_COUNTDOWN_TIME = 40.0f;
        public const float DEMMODE_BOMB_INTERACTION_TIME = 4.0f;

        public const float DEMMODE_GAMEEND_TIME = 5f;
    
    }

    public enum NetworkState
    {
        /// <summary>
        /// Values start at 1, so default(NetworkState), which is 0, matches no named member;
        /// networkState below is set to Not_Connected explicitly rather than left at that default.
        /// </summary>
        Not_Connected = 1,
        Wifi          = 2,
        Mobile        = 3,    
    }
    /// <summary>
    /// This is a mutable static shared by all code, so the last assignment decides the state every
    /// reader sees.
    /// </summary>
    public static NetworkState networkState = NetworkState.Not_Connected;

    public static class UI
    {
        /// <summary>
        /// Each color is six hex digits with no leading '#'.
        /// </summary>
        public const string BB_DEFAULT = "a4d2fc";
        public const string BB_WHITE = "ffffff";
        public const string BB_HIGHLIGHT = "e3a51a";
        public const string BB_NICKNAME = "e3a51a";
        public const string BB_CHAT_NAME = "19b0f5";
        public const string BB_CHAT_TEXT = "f0f0f0";
        public const string BB_CLAN_CHAT_MYNAME = "bed2da";
        public const string BB_CLAN_CHAT_NAME = "779fb2";
        public const string BB_CLAN_CHAT_TEXT = "a2d2fc";
        public const string BB_CLAN_SYSTEM_MESSAGE = "a2d2fc";

        /// <summary>
        /// 게임 종료 후, 페이드 아웃 시작으로부터 퇴장까지 걸리는 시간.
        /// </summary>
        public const float ENDGAME_FADEOUT_TIME = 4f;   
    }

    public static class USER
    {
        /// <summary>
        /// Each tier starts 500 points above the previous one, from silver at 1500, while bronze
        /// starts at 0.
        /// </summary>
        public const int TIER_SCORE_BRONZE = 0;
        public const int TIER_SCORE_SILVER = 1500;
        public const int TIER_SCORE_GOLD = 2000;
        public const int TIER_SCORE_PLATINUM = 2500;
        public const int TIER_SCORE_DIAMOND = 3000;
        public const int TIER_SCORE_MASTER = 3500;
        public const int TIER_SCORE_GRANDMASTER = 4000;
    }

    // 키값으로 키[] 정렬
    public static IOrderedEnumerable<TSource> Order<TSource, TKey>(
        this IEnumerable<TSource> source,
        System.Func<TSource, TKey> keySelector,
        bool ascending)
    {
        // Returns a deferred query, so sorting happens only on enumeration; scores.Order(s =>
        // s.Value, false).Then(s => s.Name, true) puts the highest value first and breaks ties by
        // name from A to Z.
        if (ascending)
            return source.OrderBy(keySelector);
        else
            return source.OrderByDescending(keySelector);
    }


    public static IOrderedEnumerable<TSource> Then<TSource, TKey> (
        this IOrderedEnumerable<TSource> source,
        System.Func<TSource, TKey> keySelector, 
        bool ascending)
    {
        // Accepts only an already ordered sequence, so it must follow Order, OrderBy or
        // OrderByDescending; it adds a secondary key and keeps the earlier ordering.
        if (ascending)
            return source.ThenBy(keySelector);
        else
            return source.ThenByDescending(keySelector);
    }
}
