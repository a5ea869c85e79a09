/*
 * Drives a compact chat box that shows the latest messages, a notice line and a scrolling item
 * broadcast banner. Init runs from Awake: it hides the notice and the banner, fills every row with
 * placeholder text and stores the banner pieces' starting positions. AddSimpleChatData keeps the
 * newest entries in _chatDataList and redraws the rows. OnItemBroadCast restarts the banner, and
 * Update slides it left until its thirty seconds run out.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Utility;
using UnityEngine;

public class MiniChatting : MonoBehaviour
{
    public void Awake()
    {
        this.Init();
    }

    public void Init()
    {
        if (this.objNotice != null)
        {
            this.objNotice.SetActive(false);
        }
        if (this.uiItemBroadCastLabel != null)
        {
            this.uiItemBroadCastLabel.gameObject.SetActive(false);
        }
        this.InitWindow();
        // The positions are captured once here so that each broadcast restarts from the same
        // place; Init must run before OnItemBroadCast.
        this.ItemBroadCastLabelPos = this.uiItemBroadCastLabel.transform.position;
        this.ItemBroadCastBgPos = this.uiItemBroadCastBg.transform.position;
        this.ItemBroadCastIconPos = this.uiItemBroadCastIcon.transform.position;
    }

    public void Update()
    {
        this.OnUpdateItemBroadCast();
    }

    public void InitWindow()
    {
        for (int i = 0; i < this.uiChat.Length; i++)
        {
            this.uiChat[i].uiType.text = Util.GetStringLanguageTable(8001);
            this.uiChat[i].uiId.text = Util.GetStringLanguageTable(8002);
            // The placeholder is clipped by ModifyMaxChatMsg with the same limit, 14, used for
            // real messages.
            string text = Util.ModifyMaxChatMsg(14, Util.GetStringLanguageTable(179));
            this.uiChat[i].uiText.text = text;
        }
    }

    public void AddNotice(string notice)
    {
        if (this.objNotice)
        {
            this.objNotice.SetActive(true);
            this.uiNoticeText.text = notice;
        }
    }

    public void AddSimpleChatData(EChatType type, string id, string text)
    {
        text = Util.ModifyMaxChatMsg(14, text);
        MiniChatting.SimpleChatData data = default(MiniChatting.SimpleChatData);
        data.id = id;
        data.text = text;
        // White stays for any chat type not listed in the switch, and for those types the type
        // field stays null.
        data.textColor = UnityEngine.Color.white;
        switch (type)
        {
            case EChatType.All:
                data.type = Util.GetStringLanguageTable(8001);
                data.textColor = new Color32(119, 90, 62, byte.MaxValue);
                break;
            case EChatType.Clan:
                data.type = Util.GetStringLanguageTable(8003);
                data.textColor = new Color32(33, 171, 153, byte.MaxValue);
                break;
            case EChatType.Whisper:
                data.type = Util.GetStringLanguageTable(8004);
                data.textColor = new Color32(174, 11, 192, byte.MaxValue);
                break;
        }
        this._chatDataList.Add(data);
        // At most two entries are kept: adding C to A, B leaves B, C, so uiChat needs at least two
        // rows.
        if (this._chatDataList.Count == 3)
        {
            this._chatDataList.RemoveAt(0);
        }
        this.RefreshDisplay();
    }

    private void RefreshDisplay()
    {
        for (int i = 0; i < this.uiChat.Length; i++)
        {
            // Id and text are cleared in every row before refilling; rows left empty keep their
            // last type label and color.
            this.uiChat[i].uiId.text = string.Empty;
            this.uiChat[i].uiText.text = string.Empty;
        }
        for (int i = 0; i < _chatDataList.Count; i++)
        {
            // Row i shows entry i, so the oldest message kept is in row 0.
            this.uiChat[i].uiType.text = this._chatDataList[i].type;
            this.uiChat[i].uiType.color = this._chatDataList[i].textColor;
            this.uiChat[i].uiId.text = this._chatDataList[i].id;
            this.uiChat[i].uiText.text = this._chatDataList[i].text;
            this.uiChat[i].uiText.color = this._chatDataList[i].textColor;
        }
    }

    public void OnPopUpChat()
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Chat);
        PopChat.instance.SetSelectTabChatType(EChatType.All);
    }

    public void OnItemBroadCast(string msg)
    {
        if (this.uiItemBroadCastLabel == null)
        {
            return;
        }
        this.uiItemBroadCastLabel.gameObject.SetActive(true);
        this.uiItemBroadCastLabel.text = msg;
        // A new broadcast resets the timer and positions, replacing any broadcast still moving.
        this.itemBroadCastLifeAccumTime = 0f;
        this.uiItemBroadCastBg.gameObject.SetActive(true);
        this.uiItemBroadCastIcon.gameObject.SetActive(true);
        this.uiItemBroadCastLabel.transform.position = this.ItemBroadCastLabelPos;
        this.uiItemBroadCastIcon.transform.position = this.ItemBroadCastIconPos;
        this.uiItemBroadCastBg.transform.position = this.ItemBroadCastBgPos;
        // Each piece starts 1.5 world units to the right of its stored position.
        float num = 1.5f;
        this.uiItemBroadCastBg.transform.position = new Vector3(this.uiItemBroadCastBg.transform.position.x + num, this.uiItemBroadCastBg.transform.position.y, this.uiItemBroadCastBg.transform.position.z);
        this.uiItemBroadCastIcon.transform.position = new Vector3(this.uiItemBroadCastIcon.transform.position.x + num, this.uiItemBroadCastIcon.transform.position.y, this.uiItemBroadCastIcon.transform.position.z);
        this.uiItemBroadCastLabel.transform.position = new Vector3(this.uiItemBroadCastLabel.transform.position.x + num, this.uiItemBroadCastLabel.transform.position.y, this.uiItemBroadCastLabel.transform.position.z);
    }

    private void OnUpdateItemBroadCast()
    {
        if (this.uiItemBroadCastLabel == null)
        {
            return;
        }
        // An inactive label means no broadcast is running, so nothing moves and the timer does not
        // advance.
        if (this.uiItemBroadCastLabel.gameObject.activeSelf == false)
        {
            return;
        }
        this.itemBroadCastLifeAccumTime += Time.deltaTime;
        // The banner moves 0.15 units per second; over its 30-second life that is 4.5 units, so it
        // hides 3 units left of its stored position.
        float num = 150f / 1000f;
        Vector3 position = this.uiItemBroadCastLabel.transform.position;
        position.x -= Time.deltaTime * num;
        this.uiItemBroadCastLabel.transform.position = position;
        position = this.uiItemBroadCastIcon.transform.position;
        position.x -= Time.deltaTime * num;
        this.uiItemBroadCastIcon.transform.position = position;
        position = this.uiItemBroadCastBg.transform.position;
        position.x -= Time.deltaTime * num;
        this.uiItemBroadCastBg.transform.position = position;
        if (30f <= this.itemBroadCastLifeAccumTime)
        {
            this.uiItemBroadCastLabel.gameObject.SetActive(false);
            this.itemBroadCastLifeAccumTime = 0f;
            this.uiItemBroadCastBg.gameObject.SetActive(false);
            this.uiItemBroadCastIcon.gameObject.SetActive(false);
        }
    }

    public GameObject PopUpChatDlg;//채팅 드롭다운 
    public GameObject objNotice; //공지
    public UILabel uiNoticeText; //공지내용
    public UISprite UISpeechIcon;//스피치 온오프 
    public UILabel uiItemBroadCastLabel;// 아이템 브로드캐스트 
    public UISprite uiItemBroadCastBg;//브로드캐스팅 배경 
    public UISprite uiItemBroadCastIcon;//브로드캐스팅 아이콘
    private Vector3 ItemBroadCastLabelPos; // 라벨 위치  초기값
    private Vector3 ItemBroadCastBgPos;  
    private Vector3 ItemBroadCastIconPos;

    public SimpleChatUI[] uiChat;
    /// <summary>
    /// Newest entry is last; AddSimpleChatData trims the oldest.
    /// </summary>
    private List<SimpleChatData> _chatDataList = new List<SimpleChatData>();

    /// <summary>
    /// Seconds since the current broadcast began; reset on each broadcast and when the banner
    /// hides.
    /// </summary>
    private float itemBroadCastLifeAccumTime = 0f;

    [Serializable]
    public struct SimpleChatData
    {
        public string type;
        public string id;
        public string text;
        public Color textColor;
    }

    [Serializable]
    public struct SimpleChatUI
    {
        public UILabel uiType;
        public UILabel uiId;
        public UILabel uiText;
    }

}
