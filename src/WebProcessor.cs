/*
 * Sends the game's HTTP requests to a lobby server and parses the JSON answers into a shared
 * status. The call order is fixed. ReadyRequest waits until no request is busy, clears _status and
 * builds _url from parameters u1, u2, and so on, encrypting them when a server-given key number is
 * set. Request or Request_IgnoreOverMax then runs _Request one or more times. Each attempt sends a
 * WWW request with the session headers, decrypts the reply and passes it to _RecvResult, which
 * fills _status.result. The caller reads RecvInfo and must call EndRequest; until then isProcWeb
 * stays true and the next ReadyRequest waits forever.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using System;
using System.Net;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;


/**
 * 스마트폰 버전의 웹 통신 담당 스크립트.
*/
public class WebProcessor : Presenter
{
    /// <summary>
    /// Seconds, counted with Time.unscaledDeltaTime so time scaling or pausing does not stretch it;
    /// static, so a change affects every instance.
    /// </summary>
    public static float _WEB_REQUEST_TIME_OUT = 20f;

    // Used as the number of tries for a request.
    public enum REQUEST_TYPE
    {
        REQUEST_TYPE_SIGN = 3,
    }

    /// <summary>
    /// Returned by value from RecvInfo, so a caller gets a snapshot of the codes; result is a
    /// class, though, so that copy still shares the live JSResult.
    /// </summary>
    public struct RecvStatus
    {
        public eProtocol protocol;
        /// <summary>
        /// 1-based attempt number set by the Request loops; _ClearStatus resets it to 0.
        /// </summary>
        public short requestCount;
        public eReturnCode code;
        /// <summary>
        /// Comes either from the server's result value via _CheckingError or from client-side
        /// failures such as timeouts or WWW errors.
        /// </summary>
        public eErrorCode logicErrorCode;
        public JSResult result;
    }

    /// <summary>
    /// Holds one string dictionary per row of the response's rows array; every value is kept as
    /// text and converted when read.
    /// </summary>
    public class JSResult
    {
        /** Index, (Key, Value) */
        private Dictionary<String, String>[] _result;

        /// <summary>
        /// Starts with one empty row, so GetValue(key) with index 0 returns empty instead of
        /// failing before any response.
        /// </summary>
        public JSResult(int indexCnt = 1)
        {
            Init(indexCnt);
        }

        /// <summary>
        /// 결과 데이터를 Json 데이터 포맷으로 리턴.
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            return JsonFx.Json.JsonWriter.Serialize(_result);
        }

        /// <summary>
        /// 값을 구함.
        /// </summary>
        /// <param name="key">키값</param>
        /// <param name="index">결과 무조건 0</param>
        /// <returns></returns>
        public string GetValue(string key, int index = 0)
        {
            try
            {
                // A missing key or an out-of-range index throws, the empty catch swallows it, and
                // String.Empty is returned.
                return _result[index][key];
            }
            catch { }

            return String.Empty;
        }

        /// <summary>
        /// 값을 지정한 타입으로 구함.
        /// </summary>
        /// <param name="key">키 값</param>
        /// <param name="index">결과 무조건 0</param>
        /// <returns>숫자값이 리턴된다.</returns>
        public T GetValue<T>(string key, int index = 0)
        {
 	        // Example: a stored "3" read as Int32 gives 3; a missing key gives "", TryParse fails
 	        // and the result is 0.
 	        return _GetValue<T>(GetValue(key, index));
        }

        /// <summary>
        /// 날짜 시간값을 구함.
        /// </summary>
        /// <param name="key">키 값</param>
        /// <param name="index">결과 무조건 0</param>
        /// <returns></returns>
        public DateTime GetDateTime(string key, int index = 0)
        {
            string dateTime = GetValue(key, index);

            // A missing key yields new DateTime(), which is DateTime.MinValue, instead of an
            // exception.
            if (String.IsNullOrEmpty(dateTime))
                return new DateTime();

            // The text must be exactly year, month, day, hour, minute and second digits with no
            // separators; any other shape makes ParseExact throw FormatException.
            return DateTime.ParseExact(dateTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
        }

        private T _GetValue<T>(string s)
        {
            // Looks up a static T.TryParse(string, out T) by reflection, so this works for int,
            // long, float and similar types; a type without that method, such as string, throws
            // below.
            System.Reflection.MethodInfo method = typeof(T).GetMethod(
                                                      "TryParse", new Type[] { typeof(string),
                                                                               typeof(T).MakeByRefType() });
            if (method == null)
            {
                // no tryparse
                throw new InvalidOperationException();
            }

            T value = default(T);
            // Invoke writes the out argument back into this array, which is why the parsed value
            // is read from args[1] afterwards.
            object[] args = new object[2] { s, value };
            bool success = (bool)method.Invoke(null, args);
            if (success)
            {
                // When parsing fails, value keeps default(T), for example 0 for numbers.
                value = ((T)args[1]);
            }

            // otherwise return default value
            return value;
        }

        /// <summary>
        /// 키 값이 있는지 체크.
        /// </summary>
        /// <param name="key">키값</param>
        /// <param name="index">결과 무조건 0</param>
        /// <returns></returns>
        public bool ContainsKey(string key, int index = 0)
        {
            try
            {
                // Same rule as GetValue: an out-of-range index gives false instead of an
                // exception.
                return _result[index].ContainsKey(key);
            }
            catch { }

            return false;
        }

        /// <summary>
        /// 원시 데이터를 구함.
        /// </summary>
        /// <param name="result"></param>
        public void GetRaw(out Dictionary<string, string>[] result)
        {
            // Hands out the internal array itself, so changes made by the caller change the stored
            // result.
            result = _result;
        }

        /// <summary>
        /// 결과 배열 사이즈를 구함.
        /// </summary>
        /// <returns>Index 길이.</returns>
        public int GetIndexLength()
        {
            return _result.Length;
        }

        /// <summary>
        /// 초기화.
        /// </summary>
        /// <param name="indexCnt">결과의 Index 갯수</param>
        public void Init(int indexCnt = 1)
        {
            // Index 갯수만큼 배열 생성.
            _result = new Dictionary<String, String>[indexCnt];

            // 딕셔너리 생성.
            for (int i = 0; i < indexCnt; ++i)
                _result[i] = new Dictionary<string, string>();
        }

        /// <summary>
        /// 리셋.
        /// </summary>
        public void Clear()
        {
            _result.Initialize();

            // 딕셔너리.
            for (int i = 0; i != _result.Length; ++i)
            {
                // Keeps the same dictionaries and row count; _SetResultData calls Init only when
                // the row count of a new response differs.
                _result[i].Clear();
            }
        }

        /// <summary>
        /// 결과 데이터 추가.
        /// </summary>
        /// <param name="key">키 값</param>
        /// <param name="value">값</param>
        /// <param name="index">결과 데이터의 Index</param>
        public void Add(string key, string value, int index = 0)
        {
            // Dictionary.Add throws on a key already in that row, so the result must be cleared
            // before it is refilled; _ClearStatus does this in ReadyRequest.
            _result[index].Add(key, value);
        }
    }


    /// <summary>
    /// Counts responses for the loading UI in _RecvResult; it is capped at 26.
    /// </summary>
    private int _RecvResultCount;

    /// <summary>
    /// When true, _Request ignores the response and waits the full timeout, so every attempt ends
    /// with ERR_CLIENT_TIME_OUT.
    /// </summary>
    public bool test = false;

    // 암호화 키 목록.
    private string[] Keys = new string[]
    {
          "ENCRYPTION_KEY_PLACEHOLDER_01"
        , "ENCRYPTION_KEY_PLACEHOLDER_02"
        , "ENCRYPTION_KEY_PLACEHOLDER_03"
        , "ENCRYPTION_KEY_PLACEHOLDER_04"
        , "ENCRYPTION_KEY_PLACEHOLDER_05"
        , "ENCRYPTION_KEY_PLACEHOLDER_06"
        , "ENCRYPTION_KEY_PLACEHOLDER_07"
        , "ENCRYPTION_KEY_PLACEHOLDER_08"
        , "ENCRYPTION_KEY_PLACEHOLDER_09"
        , "ENCRYPTION_KEY_PLACEHOLDER_10"
    };

    // 암호화키 번호.
    private int _keyNo = 99;

    // 로비 서버 주소 (콤마로 구분되어 있으며 랜덤하게 돌면서 가져온다.)
    public string LobbyServerURL
    { get { return _lobbyServerURL; } }
    /// <summary>
    /// Ends with "?" so _MakeURL can append the query straight after it; set by SetServerURL or
    /// Set_FTT_VersionServerURL.
    /// </summary>
    private string _lobbyServerURL;

    // 웹 통신
    public RecvStatus RecvInfo
    { get { return _status; } }
    /// <summary>
    /// Reused buffer with the full URL of the current request; _ClearStatus empties it and
    /// ReadyRequest rebuilds it.
    /// </summary>
    private System.Text.StringBuilder _url;
    /// <summary>
    /// ReadyRequest replaces this with the caller's own list, so the next _ClearStatus empties that
    /// caller's list.
    /// </summary>
    private List<string> _paramList;
    /// <summary>
    /// Indexed by eLoginType values in the order noted beside each entry; an index past the end
    /// throws.
    /// </summary>
    private string[] _loginTypes;
    private string[] _sellTypes;
    /// <summary>
    /// One status shared by all requests; isProcWeb keeps a second request from clearing it while
    /// another is running.
    /// </summary>
    private RecvStatus _status;

    // Session Cookie 값.
    public string SessionCookie
    { get { return _session_ident["Cookie"].ToString(); } }
    /// <summary>
    /// Check this before reading SessionCookie: that getter needs the entry to exist and be
    /// non-null.
    /// </summary>
    public bool IsSetSessionCookie
    { 
        get
        {
            if (!_session_ident.ContainsKey("Cookie") || null == _session_ident["Cookie"])
                return false;
            else
                return true; 
        } 
    }

    public void ClearSessionCookie()
    {
        // Leaves the key in place with a null value, which IsSetSessionCookie treats as unset.
        _session_ident["Cookie"] = null;
    }

    public void SetSessionCookie(string s)
    {
        // _session_ident is passed to every WWW request as its header dictionary, so this string
        // goes out as the Cookie header.
        _session_ident["Cookie"] = s;
    }
    // 서버에서 넘겨주는 세션 식별값.
    private Dictionary<String, String> _session_ident;

    protected override void Awake()
    {
        // Session Cookie 값을 읽어온다.
        _session_ident = new Dictionary<String, String>();
        
        // 웹 통신 상태 값.
        _status.requestCount = 0;
        // A fresh status counts as successful until a request says otherwise.
        _status.code = eReturnCode.NR_Success;
        // The result object is created once and reused; later requests only Clear or re-Init it.
        _status.result = new JSResult();

        // URL 주소.
        _url = new System.Text.StringBuilder(256);

        // URL에 더하기 위한 임시 value 값이 담길 리스트.
        _paramList = new List<string>(16);

        // 스마트폰 게임 전용
        _loginTypes = new string[]
        {
              "D"       //eLoginType.E_DEVICE_ID : 0
            , "F"       //eLoginType.FACEBOOK : 1
            , "K"       //eLoginType.KAKAO : 2
            , "N"       //eLoginType.NAVER : 3
            , "G"       //eLoginType.GOOGLE : 4
            , "L"       //eLoginType.LINE : 5
            , "D"       //eLoginType.DEVICEID : 6
            , "I"       //eLoginType.IOS : 7
        };

        // Read by GetSellType by position; an index outside 0 to 3 throws.
        _sellTypes = new string[]
        {
              "G"
            , "J"
            , "C"
            , "F"        
        };

        // 업데이트 지속적으로 돌면 상업 지연 및 버벅거림 발생.
        base.enabled = false;
    }

    /// <summary>
    /// Returns true for every protocol except the ten listed; for those ten, failures are not
    /// written with Debug.LogError.
    /// </summary>
    public static bool ErrorMessage(eProtocol protocol)
    {
        if( protocol != eProtocol.PROTOCOL_GET_PVP_INFO &&
          protocol != eProtocol.PROTOCOL_ATTENDANCE_CONTINUE_INFO &&
          protocol != eProtocol.PROTOCOL_GET_DAILY_BUY_INFO &&
          protocol != eProtocol.PROTOCOL_EVENT_MISSION_LIST &&
          protocol != eProtocol.PROTOCOL_EVENT_MISSION_INFO &&
          protocol != eProtocol.PROTOCOL_CLAN_SIMPLE_INFOS &&
          protocol != eProtocol.PROTOCOL_CLAN_MYCLAN_NAME &&
          protocol != eProtocol.PROTOCOL_READ_MAIL_LIST &&
          protocol != eProtocol.PROTOCOL_READ_HOT_TIME &&
          protocol != eProtocol.PROTOCOL_FRIENDLIST)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 현재 암호화 키를 체크한다.
    /// </summary>
    /// <returns></returns>
    public string GetEncryptKey()
    {
        // Encryption applies only after SetEncryptKey stored a key number other than 99; the
        // number is 1-based, so key_no 1 selects Keys[0].
        bool bIsEncryt = false;

        if (_keyNo != 99 && Keys[(Int32)(_keyNo - 1)] != null)
        {
            bIsEncryt = true;
        }
        else
        {
            bIsEncryt = false;
        }

        // Reads _status.protocol, so the protocol must be set before this is called. ReadyRequest
        // sets it before _MakeURL, and _Request uses the same protocol to decrypt, so request and
        // reply use the same key.
        switch (_status.protocol)
        {
            case eProtocol.PROTOCOL_CHECK_VERSION:
            case eProtocol.PROTOCOL_INFORMATION_GAMESERVER:
                {
                    // These two protocols always travel in plain text, whatever the key number.
                    bIsEncryt = false;
                }
                break;
        }

        if (!bIsEncryt)
        {
            // The empty string is the "no encryption" signal; _MakeURL and _Request both compare
            // against string.Empty.
            return System.String.Empty;
        }

        return Keys[(Int32)(_keyNo - 1)];
    }

    /// <summary>
    /// FTT 버전 서버 URL 가져오기.
    /// </summary>
    /// <returns></returns>
    public string MakeVersionServerURL(string _url)
    {
        var url = new StringBuilder("http://", 64);
        url.Append(_url);
        url.Append("/");

        return url.ToString();
    }

    /// <summary>
    /// FTT 버전 서버 URL 셋.
    /// </summary>
    public void Set_FTT_VersionServerURL()
    {
        // Uses the version server URL as given; ReadyRequest also appends "version.aspx?" directly
        // to it, so it is expected to end with a slash.
        var resourceManager = Core.Presenter.Get<Assets.Scripts.Cores.Resources.ResourceManager>();

        var url = new StringBuilder(64);

        url.Append(resourceManager.GetVersionServerURL());
        url.Append("USER/udata.aspx?");
        _lobbyServerURL = url.ToString();
    }

    /// <summary>
    /// 서버 URL 셋.
    /// </summary>
    public void SetServerURL()
    {
        var url = new StringBuilder("http://", 64);
        // Reads server_url from row 0 of the last result, so call this right after that response
        // and before the next ReadyRequest clears the result.
        url.Append(_status.result.GetValue("server_url", 0));
        url.Append("/USER/udata.aspx?");

        _lobbyServerURL = url.ToString();
    } 

    /// <summary>
    /// 암호화키 번호 셋.
    /// </summary>
    public void SetEncryptKey()
    {
        // A missing or non-numeric key_no parses to 0; 99 means no encryption, and 1 to 10 select
        // an entry of Keys.
        _keyNo = _status.result.GetValue<Int32>("key_no", 0);
    }

    /// <summary>
    /// 받은 결과값을 지운다.
    /// </summary>
    private void _ClearStatus()
    {
        // 프로토콜.
        _status.protocol = eProtocol.PROTOCOL_UNKNOWN;

        // 리퀘스트 횟수.
        _status.requestCount = 0;

        // 에러 코드.
        _status.code = eReturnCode.NR_Success;

        // 받은 결과값.
        _status.result.Clear();

        // 파라미터 리스트.
        _paramList.Clear();

        // URL 삭제.
        _url.Remove(0, _url.Length);
    }

    /// <summary>
    /// 주어진 리스트를 바탕으로 주소를 만든 후 결과 값을 넣어둔다.
    /// </summary>
    /// <param name="list">주소에 넣어줄 파라미터 값</param>
    private void _MakeURL(List<string> list)
    {
        // Example: a list of "a" and "b" gives "u1=a&u2=b" after the lobby URL. Values are
        // appended without URL escaping.
        _url.Remove(0, _url.Length);
        _url.Append(_lobbyServerURL);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i != list.Count; ++i)
        {
            sb.Append("u");
            sb.Append((i + 1));

            sb.Append("=");
            sb.Append(list[i]);

            if (i != list.Count - 1)
            {
                sb.Append("&");
            }
        }

        string encrypt_key = GetEncryptKey();
        string encrypt_params = string.Empty;

        // 암호화키 번호.
        if (string.Empty == encrypt_key)
        {
            // Without a key, the plain query follows the "?" of the lobby URL directly.
            _url.Append(sb.ToString());
        }
        else
        {
            // 파라미터 암호화.
            try
            {
                // The whole query string, including the u-numbers, is replaced by the cipher text.
                encrypt_params = CryptoAES256.AES_encrypt(sb.ToString(), encrypt_key);
            }
            catch (Exception ex)
            {
                Debug.LogError("Encrypt Error\nProtocol: " +
                               _status.protocol.ToString() + 
                               "\n" + ex.ToString());
            }

            // If encryption threw, encrypt_params is still empty, so the request goes out with the
            // base URL and no parameters.
            _url.Append(encrypt_params);  
        }

        // Log
        StringBuilder logMsg = new StringBuilder();
        logMsg.Append("Start WebProtocol\n");
        logMsg.Append("Protocol: " + _status.protocol.ToString() + "\n");
        logMsg.Append("Server URL: " + _lobbyServerURL + "\n");
        logMsg.Append("Params: " + sb.ToString() + "\n");
        logMsg.Append("Encrypt Params: " + encrypt_params);

        Debug.Log(logMsg.ToString());
    }

    /// <summary>
    /// Row i of the response becomes index i of the result; reuse relies on the earlier Clear,
    /// otherwise Add would hit duplicate keys.
    /// </summary>
    private void _SetResultData(Dictionary<String, object>[] data)
    {
        // 데이터의 갯수가 달라졌을 경우 초기화.
        if (_status.result.GetIndexLength() != data.Length)
        {
            // Example: a previous response had one row and this one has three; Init builds three
            // new empty dictionaries.
            _status.result.Init(data.Length);
        }

        // 데이터가 더 많으면 데이터가 잘릴 수 있으니 주의.
        for (int i = 0; i != data.Length; ++i)
        {
            Dictionary<String, object> index = data[i];
            foreach (var pair in index)
            {
                // To String.
                _status.result.Add(pair.Key, pair.Value.ToString(), i);
            }
        }
    }

    /// <summary>
    /// Example: "5" gives SUCCESS, and "-99" is cast through short to eErrorCode -99. Text that is
    /// not a number parses to 0, which is also cast. An empty value leaves logicErrorCode as it
    /// was.
    /// </summary>
    private void _CheckingError(string data)
    {
        if (string.IsNullOrEmpty(data))
            return;        

        int value = 0;
        int.TryParse(data, out value);

        if (value > 0)
            _status.logicErrorCode = eErrorCode.SUCCESS;
        else // Error code Parse in Server.
            _status.logicErrorCode = (eErrorCode)((short)value);
    }

    public void SetErrorCode(eErrorCode errorCode)
    {
        _status.logicErrorCode = errorCode;
    }

    public bool CanUseNetwork()
    {
        // Only reports whether a network route exists, not whether the server answers; the timeout
        // and retries handle the rest.
        return NetworkReachability.NotReachable != Application.internetReachability;
    }

    public string GetSellType(int type)
    {
        return _sellTypes[type];
    }

    public string GetLoginType(int type)
    {
        return _loginTypes[type];
    }

    public string GetLoginType(eLoginType lType)
    {
        return _loginTypes[(int)lType];
    }

    /// <summary>
    /// The only place besides the no-network branch of ReadyRequest that clears isProcWeb.
    /// </summary>
    public void EndRequest()
    {
        isProcWeb = false;
    }

    /// <summary>
    /// Busy flag shared by the coroutines; they all run on Unity's main thread, so a plain bool is
    /// enough.
    /// </summary>
    bool isProcWeb = false;
    int nReqCount = 0;

    Dictionary<string, string> _postData;
    /// <summary>
    /// When true, _Request sends _postData as form fields instead of the one-byte body; the Request
    /// loops reset it afterwards.
    /// </summary>
    public bool usePost;

    void AddReqCount()
    {
        ++nReqCount;
    }
    void ResetReqCount()
    {
        nReqCount = 0;
    }

    public void setPostData(Dictionary<string, string> data)
    {
        usePost = true;
        // Stores the caller's dictionary, not a copy; clearPostData later empties that same
        // dictionary.
        _postData = data;
    }

    public void clearPostData()
    {
        // Also avoids calling Clear on a null _postData when no POST data was set.
        if (!usePost)
            return;

        usePost = false;
        _postData.Clear();
        _postData = null;
    }

    /// <summary>
    /// Calls onComplete before finishing on every path; it gets false only when there is no
    /// network, and in that case isProcWeb is released too.
    /// </summary>
    public IEnumerator ReadyRequest(eProtocol protocol, List<string> paramList, Action<bool> onComplete)
    {
        if (!CanUseNetwork())
        {
            Debug.LogError("Request() Can't use network");

            _status.logicErrorCode = eErrorCode.ERR_CANT_USE_NETWORK;
            _status.code = eReturnCode.NR_Error;

            EndRequest();

            onComplete(false);
            yield break;
        }

        // Waits frame by frame until the running request is released through EndRequest.
        if (isProcWeb)
        {
            StringBuilder eMsg = new StringBuilder();
            eMsg.Append("ReadyRequest() 이미 웹 통신이 실행 중. 완료까지 대기. \n");
            eMsg.Append("현재 진행 중인 Protocol: " + _url.ToString() + "\n");

            Debug.Log(eMsg.ToString());

            while (isProcWeb)
            {
                yield return null;
            }
        }

        // Claimed before the status is cleared, so no other waiting coroutine can start between
        // these steps.
        isProcWeb = true;
        // Status.
        _ClearStatus();

        // 0. 받은 프로토콜을 보관하고
        _status.protocol = protocol;

        // 1. 파라미터 리스트가 Null 이면, url만을 만든다.
        if (null == paramList)
        {
            // With a null list only fixed URLs are built. Any protocol not listed leaves _url
            // empty and is still reported as ready.
            var resourceManager = Core.Presenter.Get<Assets.Scripts.Cores.Resources.ResourceManager>();

            switch (protocol)
            {
                // 약간 정석적이진 않지만, 다시 다운받아야 하는 파일명이 필요하므로 Url만 생성.
                case eProtocol.PROTOCOL_CHECK_VERSION:
                    {
                        _url.Remove(0, _url.Length);
                        // Asks the version server with u1=0 and the client's server version as u2.
                        _url.Append(resourceManager.GetVersionServerURL() + "version.aspx?u1=0&u2=");
                        _url.Append(Core.Presenter.Get<Versions>().ServerVersion);
                    }
                    break;

                case eProtocol.PROTOCOL_INFORMATION_GAMESERVER:
                    {
                        _url.Remove(0, _url.Length);

                        _url.Append(resourceManager.GetVersionServerURL() + "version.aspx?u1=99&u2=");
                        _url.Append("1");
                    }
                    break;

                case eProtocol.PROTOCOL_CREATE_GOOGLE_TID:
                    {
                        _url.Remove(0, _url.Length);
                        // Sends only the protocol number as u1, in plain text even when an
                        // encryption key is set.
                        _url.Append(_lobbyServerURL
                            + "u1=" + (Int32)protocol);
                    }
                    break;

                default:
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("ReadyRequest() 해당 프로토콜에 파라미터 리스트가 null이 맞는지 체크할 것. \n");
                        sb.Append("Protocol: " + protocol.ToString() + "\n");

                        Debug.Log(sb.ToString());
                    }
                    break;
            }

            // Callback
            onComplete(true);
            // Skips the parameter steps below; _url already holds the whole address.
            yield break;
        }

        // 2. 파라미터 리스트가 Null이 아니면, 값을 채워넣어 파라미터 리스트를 채운다.
        _paramList = paramList;

        // 3. 리스트를 토대로 주소를 만든다.
        _MakeURL(_paramList);

        // Callback
        onComplete(true);
    }

    /// <summary>
    /// Example with maxRequestCnt 3: attempts 1, 2 and 3 run while they fail with a timeout, WWW
    /// error or empty reply. The third such failure sets an error and shows the restart popup. Any
    /// other outcome ends the loop at once. onComplete gets the result of the last attempt, or
    /// false if maxRequestCnt is below 1.
    /// </summary>
    public IEnumerator Request(int maxRequestCnt, System.Action<bool> onComplete)
    {
        bool bSuc = false;
        // Starts at 1, so _Request logs "Complete Request" only when a retry succeeds.
        _status.requestCount = 1;

        while (maxRequestCnt >= _status.requestCount)
        {
            // Request.
            yield return StartCoroutine(_Request((bool bSuccess) =>
            {
                bSuc = bSuccess;
            }));

            // 요청이 최대 횟수만큼 실패할 경우 메세지 출력후 게임 초기화.
            if (_status.logicErrorCode == eErrorCode.ERR_CLIENT_TIME_OUT
             || _status.logicErrorCode == eErrorCode.ERR_WWW
             || _status.logicErrorCode == eErrorCode.ERR_NULL_RESPONSE_DATA)
            {
                // The attempt limit is reached, so there are no retries left.
                if (maxRequestCnt <= _status.requestCount)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Request() 최대 리퀘스트 횟수 초과. 통신상태를 체크해야 한다. \n");
                    sb.Append("protocol: " + _url.ToString() + "\n");

                    Debug.LogError(sb.ToString());

                    // 인터넷 사용이 가능한지 체크.
                    if (!CanUseNetwork())
                    {
                        Debug.LogError("Request() Can't use network");

                        _status.logicErrorCode = eErrorCode.ERR_CANT_USE_NETWORK;
                        _status.code = eReturnCode.NR_Error;

                        string msg = Assets.Scripts.Utility.Util.GetStringLanguageTable(10000);

                        // 팝업 띄우고
                        Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Restart(msg + " (E3)");
                    }
                    else
                    {
                        _status.logicErrorCode = eErrorCode.ERR_OVER_MAX_REQUEST_COUNT;
                        _status.code = eReturnCode.NR_Error;

                        string msg = Assets.Scripts.Utility.Util.GetStringLanguageTable(10000);

                        // 팝업 띄우고
                        Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Restart(msg + " (E4)");
                    }

                    break;
                }
                else
                {
                    // _CheckingError leaves logicErrorCode alone when result is empty, so this
                    // reset keeps the next attempt from inheriting this failure code.
                    _status.logicErrorCode = eErrorCode.SUCCESS;
                    _status.code = eReturnCode.NR_Success;
                }
            }
            else
                break;

            // Moves to the next attempt only after a retriable failure.
            ++_status.requestCount;
        }

        // clear post data.
        if (usePost)
            clearPostData();

        // Callback
        onComplete(bSuc);
    }

    /// <summary>
    /// 최대 Request 횟수를 지키지 않아도 되는 것들을 위해서 만들어 놓음
    /// </summary>
    /// <param name="maxRequestCnt"></param>
    /// <param name="onComplete"></param>
    /// <returns></returns>
    public IEnumerator Request_IgnoreOverMax(int maxRequestCnt, System.Action<bool> onComplete)
    {
        // Same loop as Request. When attempts run out while the network is available, it only sets
        // ERR_OVER_MAX_REQUEST_COUNT and shows no popup; the popup appears only when the network
        // is unreachable.
        bool bSuc = false;
        _status.requestCount = 1;

        while (maxRequestCnt >= _status.requestCount)
        {
            // Request.
            yield return StartCoroutine(_Request((bool bSuccess) =>
            {
                bSuc = bSuccess;
            }));

            // 요청이 최대 횟수만큼 실패할 경우 메세지 출력.
            if (_status.logicErrorCode == eErrorCode.ERR_CLIENT_TIME_OUT
             || _status.logicErrorCode == eErrorCode.ERR_WWW
             || _status.logicErrorCode == eErrorCode.ERR_NULL_RESPONSE_DATA)
            {
                if (maxRequestCnt <= _status.requestCount)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Request() 최대 리퀘스트 횟수 초과. 통신상태를 체크해야 한다. \n");
                    sb.Append("protocol: " + _url.ToString() + "\n");

                    Debug.LogError(sb.ToString());

                    // 인터넷 사용이 가능한지 체크.
                    if (!CanUseNetwork())
                    {
                        Debug.LogError("Request() Can't use network");

                        _status.logicErrorCode = eErrorCode.ERR_CANT_USE_NETWORK;
                        _status.code = eReturnCode.NR_Error;

                        string msg = Assets.Scripts.Utility.Util.GetStringLanguageTable(10000);

                        // 팝업 띄우고
                        Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Restart(msg + " (E6)");
                    }
                    else
                    {
                        _status.logicErrorCode = eErrorCode.ERR_OVER_MAX_REQUEST_COUNT;
                        _status.code = eReturnCode.NR_Error;
                    }              

                    break;
                }
                else
                {
                    // Cleared before the next attempt, as in Request.
                    _status.logicErrorCode = eErrorCode.SUCCESS;
                    _status.code = eReturnCode.NR_Success;
                }
            }
            else
                break;

            ++_status.requestCount;
        }

        // clear post data.
        if (usePost)
            clearPostData();
 
        // Callback
        onComplete(bSuc);
    }

    /// <summary>
    /// Runs one attempt. It sets _status and calls onComplete exactly once: true for success or an
    /// accepted duplicate receipt, false otherwise.
    /// </summary>
    private IEnumerator _Request(Action<bool> onComplete)
    {
        // These two protocols never reach the network and report success with whatever result
        // _ClearStatus left.
        if (_status.protocol == eProtocol.PROTOCOL_GUNRECORD_INFO ||
            _status.protocol == eProtocol.PROTOCOL_GUNMISSION_INFO)
        {
            onComplete(true);
            yield break;
        }

        Debug.Log("Start Request: " + _url);

        float requestTime = 0;

        // Web 통신 시작.
        WWWForm form = new WWWForm();
        // The WWW overload that takes headers also needs a body, so a one-byte buffer stands in
        // when there is no form; WWW sends a POST whenever a body is given.
        Byte[] buf = new Byte[1];

        if (usePost)
        {
            foreach (var pair in _postData)
            {
                form.AddField(pair.Key, pair.Value);
            }
        }

        // The using block disposes the WWW on every exit, including the yield break paths.
        using(WWW www = 
            new WWW(_url.ToString(), usePost ? form.data : buf, _session_ident))
        {
            if (test)
            {
                while (requestTime < _WEB_REQUEST_TIME_OUT)
                {
                    requestTime += Time.unscaledDeltaTime;
                    yield return null;
                }
            }
            else
            {
                // Polls once per frame until the request finishes, reports an error or reaches the
                // timeout.
                while (!www.isDone && String.IsNullOrEmpty(www.error) && requestTime < _WEB_REQUEST_TIME_OUT)
                {

                    requestTime += Time.unscaledDeltaTime;
                    yield return null;
                }
            }

            // Time out.
            if (_WEB_REQUEST_TIME_OUT <= requestTime)
            {
                Debug.LogError("WWW Time out" +
                               "\nProtocol: " + _status.protocol.ToString() +
                               "\nURL: " + _url);
                
                // Timeouts count as retriable in both Request loops.
                _status.logicErrorCode = eErrorCode.ERR_CLIENT_TIME_OUT;
                _status.code = eReturnCode.NR_Error;

                onComplete(false);
                yield break;
            }


            // WWW 에러.
            if (!String.IsNullOrEmpty(www.error))
            {
                _status.code = eReturnCode.NR_Error;
                // WWW errors are retriable as well.
                _status.logicErrorCode = eErrorCode.ERR_WWW;

                StringBuilder sb = new StringBuilder();
                sb.Append("Request Failed: WWW 에러.에러 메시지를 체크할 것. Request 재요청.\n");
                sb.Append("PROTOCOL: " + _status.protocol + "\n");
                sb.Append("URL: " + _url.ToString() + "\n");
                sb.Append("Response: " + www.error + "\n");

                Debug.LogError(sb.ToString());

                onComplete(false);
            }
            // 응답 데이터가 Null.
            else if (String.IsNullOrEmpty(www.text))
            {
                // An empty reply is the third retriable case.
                _status.logicErrorCode = eErrorCode.ERR_NULL_RESPONSE_DATA;
                _status.code = eReturnCode.NR_Error;

                StringBuilder sb = new StringBuilder();
                sb.Append("Request Failed: 응답 데이터가 Null 임. 프로토콜을 체크할 것. \n");
                sb.Append("PROTOCOL: " + _status.protocol + "\n");
                sb.Append("URL: " + _url.ToString() + "\n");

                Debug.LogError(sb.ToString());

                onComplete(false);
            }
            // 응답 성공.
            else
            {
                // 응답 데이터 디코드.
                string encrypt_key = GetEncryptKey();
                // If decryption throws, this stays empty, and that empty text is what _RecvResult
                // receives.
                string json_data = string.Empty;

                if (string.Empty == encrypt_key)
                {
                    json_data = www.text;
                }
                else
                {
                    try
                    {
                        json_data = CryptoAES256.AES_decrypt(www.text, encrypt_key);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("Decrypt Error\nProtocol: " +
                                       _status.protocol.ToString() +
                                       "\n\n" + json_data +
                                       "\n\n" + ex.ToString());
                    }
                }

                // Log
                StringBuilder logMsg = new StringBuilder();
                logMsg.Append("WebProtocol Result\n");
                logMsg.Append("Protocol: " + _status.protocol + "\n");
                logMsg.Append("URL: " + www.url + "\n");
                logMsg.Append("Encrypt: " + www.text + "\n");
                logMsg.Append("Decrypt: " + json_data);

                Debug.Log(logMsg.ToString());

                // Sets _status.code and logicErrorCode from the decrypted JSON.
                _RecvResult(json_data, www.url);

                if (_status.code == eReturnCode.NR_Success)
                {
                    if (_status.requestCount > 1)
                    {
                        Debug.Log("Complete Request" +
                                  "\nProtocol: " + _status.protocol.ToString() +
                                  "\nURL: " + _url.ToString() +
                                  "\nRequestCount: " + _status.requestCount);
                    }

                    onComplete(true);
                }
                else
                {
                    bool bErr = false;

                    // DUPLICATE_GOOGLE_RECIPT 코드가 오면, 에러가 아니니까 그냥 True 콜백만 보낸다.
                    if (_status.logicErrorCode == eErrorCode.ERR_DUPLICATE_GOOGLE_RECIPT)
                    {
                        // Reports success even though _status.code stays NR_Error, so callers that
                        // check RecvInfo.code will still see an error.
                        onComplete(true);
                        yield break;
                    }


                    // For these protocols, ERR_NO_DATA is treated as a temporary failure and
                    // retried.
                    if (_status.logicErrorCode == eErrorCode.ERR_NO_DATA)
                    {
                        switch (_status.protocol)
                        {
                            case eProtocol.PROTOCOL_LOAD_MISSION_INFO:
                            case eProtocol.PROTOCOL_SAVE_MISSION_RESULT:
                            case eProtocol.PROTOCOL_REWARD_MISSION:
                            case eProtocol.PROTOCOL_USERINFO:
                            case eProtocol.PROTOCOL_CHARACTERINFO:
                            case eProtocol.PROTOCOL_GET_MAIL_RESULT:
                                bErr = true;
                                break;
                        }
                    }

                    // ERR_INTERNAL_MYSQL is retried for every protocol.
                    if (_status.logicErrorCode == eErrorCode.ERR_INTERNAL_MYSQL)
                    {
                        Debug.LogError("Error Code가 -99가 왔다. 게임 종료시 이런 경우가 있기 때문에 재전송 한다.: " + _url);
                        bErr = true;
                    }



                    if (bErr)
                    {
                        // Relabelling the error as a client timeout is what makes the Request
                        // loops count this attempt as retriable.
                        _status.logicErrorCode = eErrorCode.ERR_CLIENT_TIME_OUT;
                        _status.code = eReturnCode.NR_Error;
                        onComplete(false);
                        yield break;
                    }

                    if (ErrorMessage(_status.protocol))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("Request Failed: 이 시점의 에러는 www.text에 에러 메시지가 오거나, Json 포맷 에러인 경우이다. \n");
                        sb.Append("Protocol: " + _status.protocol + "\n");
                        sb.Append("URL: " + _url.ToString() + "\n");
                        sb.Append("Response: " + json_data + "\n");
                        sb.Append("Error code: " + _status.logicErrorCode.ToString());

                        Debug.LogError(sb.ToString());
                    }

                    // Other server logic errors are not retried; the Request loop stops after this
                    // attempt.
                    onComplete(false);
                }
            }
        }
    }

    /// <summary>
    /// Web 통신 결과 값을 정리하여 저장.
    /// </summary>
    /// <param name="recv_data">웹 통신 결과</param>
    private void _RecvResult(string recv_data, string url)
    {
        // Example: the third response shows message 188 with "(3/25)"; from the 26th response on,
        // the count stays at 26 and message 189 is shown.
        _RecvResultCount++;
        _RecvResultCount = Math.Min(_RecvResultCount, 26);

        if (_RecvResultCount != 26)
        {
            Core.Presenter.Get<UI_BeforeLoadBundle>().SetMsg_LoadWaitUI(
                188
                , "(" +  _RecvResultCount.ToString() + "/" + 25.ToString() + ")"
                , false);
        }
        else
        {
            Core.Presenter.Get<UI_BeforeLoadBundle>().SetMsg_LoadWaitUI(
                189,
                string.Empty,
                false);
        }

        // A null result from the read is handled as a JSON format error just below.
        Dictionary<string, object> jsonResult = Json.Read<object>(recv_data);

        // 데이터를 읽는데 실패한 경우, 에러.
        if (null == jsonResult)
        {
            _status.logicErrorCode = eErrorCode.ERR_JSON_READ_ERROR;
            _status.code = eReturnCode.NR_Error;

            var sb = new StringBuilder();
            sb.Append("_RecvResult(): "
                    + "Json to Data 포맷 변환 에러. 서버에서 넘어오는 응답 데이터와 클라이언트에서 받는 응답 데이터를 체크할 것. \n");
            sb.Append("Protocol: "+ _status.protocol.ToString() + "\n");
            sb.Append("URL: " + url + "\n");
            sb.Append("Receive Data: " + recv_data);

            Debug.LogError(sb.ToString());
        }
        // 응답 데이터에 result 키가 없을 경우. 
        else
        {
            object resultValue;
            // Read before the ContainsKey check so the value can be logged in both branches.
            jsonResult.TryGetValue("result", out resultValue);

            Debug.Log("url: " + url + " \nresult: " + resultValue + " \nrows: " + recv_data);
            if (!jsonResult.ContainsKey("result"))
            {
                _status.logicErrorCode = eErrorCode.ERR_UNKNOWN_DATA;
                _status.code = eReturnCode.NR_Error;

                var sb = new StringBuilder();
                sb.Append("_RecvResult(): "
                        + "응답 데이터에 result와 row가 없다. 에러 코드가 왔을 확률이 높다. 데이터를 체크할 것. \n");
                sb.Append("Protocol: " + _status.protocol.ToString() + "\n");
                sb.Append("result: " + resultValue + " \n");
                sb.Append("Receive Data: " + recv_data + " \n");
                sb.Append("rows: " + recv_data);

                Debug.LogError(sb.ToString());
            }
            else
            {
                // 로직에 대한  에러코드인지 체크
                _CheckingError(jsonResult["result"].ToString());

                object rowsValue;
                // rows is optional; if it is missing or not an array of dictionaries, an empty
                // array is used, which re-Inits the result to zero rows so every GetValue then
                // returns empty.
                jsonResult.TryGetValue("rows", out rowsValue);

                // 로직이 성공이면,         
                if (_status.logicErrorCode == eErrorCode.SUCCESS)
                {
                    // 웹 통신 결과는 리턴코드에 따른다. 
                    _status.code = eReturnCode.NR_Success;

                    // 데이터 파싱.
                    _SetResultData(rowsValue as Dictionary<string, object>[] ?? new Dictionary<string, object>[0]);
                }
                else if (_status.logicErrorCode == eErrorCode.ERR_BAN_NICKNAME)
                {
                    // A banned nickname counts as an error, but its rows are still stored so the
                    // caller can read them.
                    _status.code = eReturnCode.NR_Error;
                    _SetResultData(rowsValue as Dictionary<string, object>[] ?? new Dictionary<string, object>[0]);
                }
                // 로직에서 실패.
                else
                {
                    // Other logic errors store no rows; the result stays as _ClearStatus left it.
                    _status.code = eReturnCode.NR_Error;

                    if (ErrorMessage(_status.protocol))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("_RecvResult(): 응답 데이터 result가 에러 메시지 \n");
                        sb.Append("Protocol: " + _status.protocol.ToString() + "\n");
                        sb.Append("url: " + url + " \n");
                        sb.Append("Error code: " + _status.logicErrorCode.ToString());

                        Debug.LogError(sb.ToString());
                    }
                }
            }
        }

    }
}
