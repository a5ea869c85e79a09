/*
 * Shows the chat popup, sends typed messages as all, clan or whisper chat through the lobby scene,
 * and lists incoming messages. The send type is kept as a display string in uiChatTypeList;
 * OnCheckSelectedChatType maps it to eSendChatType, which chooses the send path and the grid to
 * refresh. Sending is throttled: SendBtnClick sets bFreeze, and Update clears it once fFreezeTime
 * has passed. Update also polls SFManager for a whisper nickname and uses it once. The speaker
 * item count comes from the user's inventory.
 */
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Clan;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class PopChat : PopUpPage
{
    /// <summary>
    /// Set by the first instance that runs Awake.
    /// </summary>
    public static PopChat instance = null;

    public UILabel		    uiInputField;
    public UIInput          uiInput;
    public UIToggle[]       objTypeToggle;
    public GameObject[]     objGrid;
    public UILabel          uiNotice;

    public UILabel          uiTypeText;

    public UILabel          uiSpeakerCount;
    
    public UILabel          uiWhisperUserName;
    public UISprite         uiDisableWhisperUserName;

    public UIPopupList      uiChatTypeList;
    /// <summary>
    /// Derived from uiChatTypeList's value in OnCheckSelectedChatType; it also picks the grid that
    /// RefreshWindow lays out.
    /// </summary>
    EChatType               eSendChatType;
    /// <summary>
    /// Tracks whether objChatTypeBox is shown; ChangeChatType flips it.
    /// </summary>
    bool                    bOpenChatType = false;
    public GameObject       objChatTypeBox;

    /// <summary>
    /// After a send, SendBtnClick ignores clicks until Update has added up more than this many
    /// seconds in fFreezeAddTime.
    /// </summary>
    public float            fFreezeTime = 1f;
    float                   fFreezeAddTime;
    bool                    bFreeze = false;

    /// <summary>
    /// Speaker count shown in uiSpeakerCount, read from the inventory on open and whenever the
    /// popup becomes visible.
    /// </summary>
    int                     iSpeakerCountSave;

    /// <summary>
    /// Once a grid holds more than this many items, each new item scrolls the view to its end.
    /// </summary>
    const int               fix_scrollCount = 20;
    const int               max_scrollCount = 5;

    #region Event Methods.
    /// <summary>
    /// Marks the popup open and runs EnterPopUp straight away, so lists and labels are set up when
    /// the object is created.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
            instance = this;

        bPopUpOpen = true;
        EnterPopUp();
    }

    public void SetChannelIndex(int index)
	{
    }
	
    /// <summary>
    /// Reads the speaker count again each time the popup is shown.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (this.gameObject == null) return;
        
        this.gameObject.SetActive(visible);

        if (visible)
        {
            iSpeakerCountSave = GetSpeakerItemCount();
            UpdateSpeakerCount();
        }
    }		
	#endregion	
	
    /// <summary>
    /// The clan tab (toggle index 1) and the third list entry appear only when the user has a clan.
    /// The list is set back to the all-chat string, and the whisper name label gets placeholder
    /// 8008, which SendBtnClick treats as having no whisper target.
    /// </summary>
    public override void EnterPopUp()
    {
        iSpeakerCountSave = GetSpeakerItemCount();
        UpdateSpeakerCount();

        bOpenChatType = false;
        if (ClanUtil.HasClan())
        {
            objTypeToggle[1].gameObject.SetActive(true);

            uiChatTypeList.Clear();
            uiChatTypeList.AddItem(Util.GetStringLanguageTable(8005));
            uiChatTypeList.AddItem(Util.GetStringLanguageTable(8006));
            uiChatTypeList.AddItem(Util.GetStringLanguageTable(8007));
        }
        else
        {
            objTypeToggle[1].gameObject.SetActive(false);

            uiChatTypeList.Clear();
            uiChatTypeList.AddItem(Util.GetStringLanguageTable(8005));
            uiChatTypeList.AddItem(Util.GetStringLanguageTable(8006));
        }

        uiChatTypeList.value = Util.GetStringLanguageTable(8005);

        uiWhisperUserName.text = Util.GetStringLanguageTable(8008);
        OnCheckSelectedChatType();
    }

    public override void ClosePopUp()
	{
        if (GetComponent<TweenHelper>() != null)
			GetComponent<TweenHelper>().Reset();
        
        if (GlobalUI.instance != null)
        	GlobalUI.instance.PopUpClose(EPopUpMenu.POP_Chat);
        
        this.gameObject.SetActive(false);
    }

    #region Proc Functions
    /// <summary>
    /// The freeze is set before anything else, so even an empty or blocked send starts the
    /// cooldown. Whisper sends go to the named user, clan sends go straight out, and all other
    /// types are subject to the chatting option.
    /// </summary>
    public void SendBtnClick()
    {
        if (bFreeze) return;

        if (!bFreeze)
            bFreeze = true;

        OnCheckSelectedChatType();

        LobbyScene scene = Core.ScenePresenter as LobbyScene;

        string str = uiInput.value;

        // Text is cut to 30 characters; a 45-character entry sends only its first 30.
        if (str.Length > 30)
            str = str.Remove(30);

        if (str.Length > 0)
        {
            if (eSendChatType == EChatType.Whisper)
            {
                if (uiWhisperUserName.text == Util.GetStringLanguageTable(8008)) return;
                scene.RequestChatWhisper(uiWhisperUserName.text, str);
            }
            else if (eSendChatType == EChatType.Clan)
            {
                scene.RequestChatMessage((byte)eSendChatType, str);
            }

            else
			{
                // With the chatting option off, all-chat text is not sent; instead, a local line
                // built from the 8009 and 8010 strings is added.
                if (Core.Singleton.Get<Option>() != null && !Core.Singleton.Get<Option>().Chatting)
                {
                    if (eSendChatType == EChatType.All)
                    {
                        AddChatting(EChatType.All, Util.GetStringLanguageTable(8009), Util.GetStringLanguageTable(8010));
                        return;
                    }
                }

                scene.RequestChatMessage((byte)eSendChatType, str);

                UpdateSpeakerCount();
			}
        }

        uiInput.Submit();
        SubmitText();
    }

    public void SubmitText()
    {
        uiInput.value = string.Empty;
    }

    /// <summary>
    /// 채팅메시지 처리하는 메소드.
    /// </summary>
    /// <param name="type">0 : 전체 </param>
    /// <param name="id"> 보낸사람 ID</param>
    public void SetChattingMsg(int type, string id, string text, int level, long profileid)
    {
        // The type number is cast straight to EChatType; level and profileid are not used.
        AddChatting((EChatType)type, id, text);
    }

    /// <summary>
    /// Every message goes into grid 0, and any type other than All also goes into the grid at index
    /// (int)type, so the objGrid order must match the EChatType values.
    /// </summary>
    public void AddChatting(EChatType type, string id, string data)
    {
        objGrid[0].GetComponent<LobbyGrid>().AddChatItem(type, id, data);
        objGrid[0].GetComponent<UIGrid>().Reposition();

        if (objGrid[0].GetComponent<UIGrid>().GetChildList().Count > fix_scrollCount)
        {
            objGrid[0].GetComponent<UIGrid>().transform.parent.gameObject.GetComponent<UIScrollView>().SetDragAmount(1f, 1f, false);
        }

        if ( type != EChatType.All)
        {
            objGrid[(int)type].GetComponent<LobbyGrid>().AddChatItem(type, id, data);
            objGrid[(int)type].GetComponent<UIGrid>().Reposition();

            if (objGrid[(int)type].GetComponent<UIGrid>().GetChildList().Count > fix_scrollCount)
            {
                objGrid[(int)type].GetComponent<UIGrid>().transform.parent.gameObject.GetComponent<UIScrollView>().SetDragAmount(1f, 1f, false);
            }
        }

        LobbyUI.instance.ResetChatHeartbeat();
    }

    /// <summary>
    /// Lays out the grid for the current send type, scrolls it back to the start, and jumps to the
    /// end once it holds more than fix_scrollCount items.
    /// </summary>
    public void RefreshWindow()
    {
        objGrid[(int)eSendChatType].GetComponent<UIGrid>().Reposition();
        objGrid[(int)eSendChatType].GetComponent<UIGrid>().transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();

        if (objGrid[(int)eSendChatType].GetComponent<UIGrid>().GetChildList().Count > fix_scrollCount)
        {
            objGrid[(int)eSendChatType].GetComponent<UIGrid>().transform.parent.gameObject.GetComponent<UIScrollView>().SetDragAmount(1f, 1f, false);
        }
    }

    public void ChangeChatType()
    {
        bOpenChatType = !bOpenChatType;
        objChatTypeBox.SetActive(bOpenChatType);
    }

    public void AllChatBtnClick()
    {
        SetChatTypeField();

        bOpenChatType = false;
        objChatTypeBox.SetActive(bOpenChatType);
    }

    public void ClanChatBtnClick()
    {
    }

    public void WhisperBtnClick()
    {
    }

    /// <summary>
    /// Color for the type label; any type not listed gets white.
    /// </summary>
    private Color32 GetChatTypeColor()
    {
        switch (eSendChatType)
        {
            case EChatType.All:
                return new Color32(119, 90, 62, 255);
            case EChatType.Clan:
                return new Color32(33, 171, 153, 255);
            case EChatType.Whisper:
                return new Color32(174, 11, 192, 255);

            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Clan uses string 8007 and Whisper uses 8006, the same pairing that OnCheckSelectedChatType
    /// reads from the list.
    /// </summary>
    private void SetChatTypeField()
    {
        switch (eSendChatType)
        {
            case EChatType.All:
                uiTypeText.text = Util.GetStringLanguageTable(8005);
                break;
            case EChatType.Clan:
                uiTypeText.text = Util.GetStringLanguageTable(8007);
                break;
            case EChatType.Whisper:
                uiTypeText.text = Util.GetStringLanguageTable(8006);
                break;
        }
        uiTypeText.color = GetChatTypeColor();
    }

    public void ChangeText()
    {
        uiInput.label.MakePixelPerfect();
    }

    void UpdateSpeakerCount()
    {
        uiSpeakerCount.text = iSpeakerCountSave.ToString();
    }
    #endregion       

    /// <summary>
    /// The whisper nickname is cleared right after it is applied, so each value set in SFManager is
    /// used once.
    /// </summary>
    public void Update()
    {
        if (bFreeze)
        {
            fFreezeAddTime += Time.deltaTime;

            if (fFreezeAddTime > fFreezeTime)
            {
                bFreeze = false;
                fFreezeAddTime = 0f;
            }
        }

        // 변경 사항이 있다면...
        if (!string.IsNullOrEmpty(Core.Presenter.Get<SFManager>().Chat_WhisperUserNick))
        {
            SetWhisperUser(Core.Presenter.Get<SFManager>().Chat_WhisperUserNick);            
            Core.Presenter.Get<SFManager>().Chat_WhisperUserNick = string.Empty;
        }
    }

    /// <summary>
    /// Adds up use_cnt over every inventory entry with this item code, so several matching entries
    /// are summed.
    /// </summary>
    int GetSpeakerItemCount()
    {
        Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User as Assets.Scripts.User.User;
        int count = 0;

        for (int i = 0; i < user.ItemInvenData.Count; i++)
        {
            if (user.ItemInvenData[i].itemCode.Equals("FV06101"))
            {
                count += user.ItemInvenData[i].use_cnt;
            }
        }

        return count;
    }

    /// <summary>
    /// Lowers the saved count by one and lowers use_cnt by one on every matching inventory entry.
    /// </summary>
    void DecreaseSpeakerItemCount()
    {
        iSpeakerCountSave--;

        Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User as Assets.Scripts.User.User;

        for (int i = 0; i < user.ItemInvenData.Count; i++)
        {
            if (user.ItemInvenData[i].itemCode.Equals("FV06101"))
            {
                user.ItemInvenData[i].use_cnt--;                
            }
        }
    }
    
    void UseSpeakerItem()
    {
    }

    #region 대화자명 기능 관련 메서드.
    public void OnClickUserName(UILabel obj)
    {
        if (obj == null) return;
        if (uiWhisperUserName == null) return;

        SetWhisperUser(obj.text);
    }

    /// <summary>
    /// Ignores the user's own nickname and the two system name strings. Otherwise it switches the
    /// list to whisper and sets the target name.
    /// </summary>
    public void SetWhisperUser(string userName)
    {
        if (Core.Singleton.Get<GameRegistry>().User.NickName == userName) return;
		
        if (Util.GetStringLanguageTable(8002) == userName || Util.GetStringLanguageTable(8009) == userName) return;

        uiChatTypeList.value = Util.GetStringLanguageTable(8006);
        uiWhisperUserName.text = userName;
        
		OnCheckSelectedChatType();
    }
    
    public void SetSelectClanChatType()
    {
        uiChatTypeList.value = Util.GetStringLanguageTable(8007);		
		OnCheckSelectedChatType();
    }

    /// <summary>
    /// Selects the tab toggle whose index equals the type's value.
    /// </summary>
    public void SetSelectTabChatType(EChatType type)
    {
        Util.InitRadioBtnControl(objTypeToggle, (int)type);
    }

    /// <summary>
    /// Whisper hides the disable sprite over the name; clan and every other list value show it, and
    /// anything unrecognised falls back to All.
    /// </summary>
    public void OnCheckSelectedChatType()
    {
        if (uiDisableWhisperUserName == null) return;

        if (uiChatTypeList.value == Util.GetStringLanguageTable(8006))
        {
            uiDisableWhisperUserName.gameObject.SetActive(false);
            eSendChatType = EChatType.Whisper;
        }

        else if (uiChatTypeList.value == Util.GetStringLanguageTable(8007))
        {
            uiDisableWhisperUserName.gameObject.SetActive(true);
            eSendChatType = EChatType.Clan;
        }
        else
        {
            uiDisableWhisperUserName.gameObject.SetActive(true);
            eSendChatType = EChatType.All;
        }
    }
    #endregion
}
