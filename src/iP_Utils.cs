using UnityEngine;

public class iP_Utils
{
    /// <summary>
    /// Result codes from the Android plugin, carried in nP2U_MsgNo. The 100 range is purchase
    /// errors, 200 is device support, and MAX marks the upper bound.
    /// </summary>
    public enum eAP2U_Message
    {
        /// <summary>
        /// 성공
        /// </summary>
        SUCCESS = 0,

        /// <summary>
        /// 알수 없는 에러
        /// </summary>
        UNKNOWN_ERROR = 1,

        /// <summary>
        /// 플러그인 내부 에러
        /// </summary>
        INTERNAL_ERROR = 2,

        /// <summary>
        /// mHelper가 NULL인 상태
        /// </summary>
        NULL_IAB_HELPER = 3,

        /// <summary>
        /// Json 스트링을 객체로 변환할 때 실패
        /// </summary>
        JSON_DESERIALIZE_FAILED = 4,

        /// <summary>
        /// 인벤토리 정보 조회 실패
        /// </summary>
        UPDATE_INVENTORY = 100,

        /// <summary>
        /// 결제할 때 Payload가 요청때의 Payload와 다름
        /// </summary>
        INVALID_DEVELOPER_PAYLOAD = 101,

        /// <summary>
        /// 결제 정보가 인벤토리에 없다
        /// </summary>
        PURCHASE_INFO_NOT_IN_INVENTORY = 102,

        /// <summary>
        /// 반복 구매할 수 없는 아이템
        /// </summary>
        NONE_REPEAT_PURCHASE_ITEM = 103,

        /// <summary>
        /// 아이템 리스트가 NULL인 상태
        /// </summary>
        ITEM_LIST_IS_NULL = 104,

        /// <summary>
        /// 아이템 리스트에 해당 아이템 ID가 없다
        /// </summary>
        NOT_EXSIST_ITEM_ID_IN_ITEM_LIST = 105,

        /// <summary>
        /// 구글 결제를 사용하지 못하는 기기
        /// </summary>
        THIS_DEVICE_IS_NOT_SUPPORTED = 200,

        /// <summary>
        /// Max 값
        /// </summary>
        MAX = 201
    }
}
