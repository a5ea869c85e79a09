/*
 * Gathers match, lobby and list-row helpers. After a match, _SaveGunScoreAndMission looks up three
 * gun record rows: the equipped weapon's own record, its weapon type, and the catch-all row. For
 * each row found, one at a time, it sends the match stats to the server and then updates gun
 * missions. Small request holders load textures by URL into the registry's TextureStore and fire a
 * one-shot callback. AttendanceItem draws a calendar cell and requests today's reward,
 * CharacterItem shows an owned character and its in-use state, and ChatItem colors a chat line by
 * channel.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Sound;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Net;
using Assets.Scripts.Quest;
using Assets.Scripts.SF;
using Assets.Scripts.User;
using User = Assets.Scripts.User;
using Assets.Scripts.Utility;
using ExitGames.Client.Photon;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SFManager : Presenter, IInitializer
{
    /// <summary>
    /// Runs as a coroutine. Each yield waits for the previous request, so rows are saved and
    /// mission-checked strictly in sendIndexs order.
    /// </summary>
    IEnumerator _SaveGunScoreAndMission(string equipedItemCode, GameSaveData data)
    {
        List<int> sendIndexs = new List<int>();

        var itemcode = equipedItemCode;
        // The code splits into two leading characters for the weapon type and the rest as the
        // factory index: "XY123" gives type "XY" and index 123. int.Parse and Enum.Parse throw
        // when the parts do not fit.
        var weaponType = itemcode.Substring(0, 2);
        var factoryindex = int.Parse(itemcode.Substring(2));
        var wdata = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfWeaponInfo>(factoryindex);
        var items = new List<dfGunRecordInfo>();
        Core.Presenter.Get<GameFactory>().GetFactoryItems(ref items);

        WeaponEnumType gunRecordType = (WeaponEnumType)Enum.Parse(typeof(WeaponEnumType), weaponType);

        // FindIndex returns -1 when nothing matches, and such entries stay in the list to be
        // skipped below. The lookups match the weapon's gunRecordIndex, the weapon type, and a
        // title equal to ALL ignoring case.
        sendIndexs.Add(items.FindIndex(_item => _item.iFactoryIndex == wdata.gunRecordIndex));
        sendIndexs.Add(items.FindIndex(_item => _item.guntype == gunRecordType));
        sendIndexs.Add(items.FindIndex(_item => _item.title_info.ToUpper().CompareTo("ALL") == 0));

        Debug.Log("sendIndexs[i]");
        for (int a = 0; a < sendIndexs.Count; ++a)
        {
            Debug.Log(sendIndexs[a]);
        }

        // Prints "none" when the type lookup found nothing, so items is never indexed with -1
        // here.
        Debug.Log(string.Format("WeaponType: {0}\nitems[{1}].title_info = {2}", weaponType, sendIndexs[1], sendIndexs[1] >= 0 ? items[sendIndexs[1]].title_info : "none"));

        MissionProc_GunMission missionProc = (MissionProc_GunMission)MissionCore.instance.Get(eMissionManager.GunMission);
        // Kill, assist and headshot counts are read under the equipped weapon's factory index, so
        // every row receives the same numbers.
        var moreReport = Core.Singleton.Get<GameRegistry>().gunScoreReport;
        for (int i = 0; i < sendIndexs.Count; ++i)
        {
            // Duplicates are not removed, so a row matched by more than one lookup is processed
            // once per match.
            if (sendIndexs[i] < 0)
            {
                continue;
            }

            // A clear_rate of 1 sends 1 in the first flag and 2 sends 1 in the second; any other
            // value sends 0 for both. Deaths come from the save data, not the report.
            int index = sendIndexs[i];

            //아이 두번 패킷이 가기 때문에 서버에서 데이터 합산 이슈가 있어 페킷 한번으로 보음
            yield return StartCoroutine(_protocol.SaveGunRecord(Core.Singleton.Get<GameRegistry>().User.USN, items[index].title_info, data.clear_rate == 1 ? 1 : 0, data.clear_rate == 2 ? 1 : 0, moreReport.GetValue(factoryindex, User.eData.kill), data.death, moreReport.GetValue(factoryindex, User.eData.assist), moreReport.GetValue(factoryindex, User.eData.headShot), delegate (bool bSuccess)
             {
                 // The result is ignored, and the loop goes on whether or not the save succeeded.
                 return;
             }
            ));

            // Three quest checks use the row's own factory index: one play, plus the kill count
            // and the headshot count.
            yield return StartCoroutine(MissionCore.instance.UpdateQuestInfo_Coroutine(new Quest_Data[]
            {
                    new Quest_CheckValueData(ENewCondition.IngamePlay, 1, items[index].iFactoryIndex, eMissionLayer.GunMission),
                    new Quest_CheckValueData(ENewCondition.KillCount, moreReport.GetValue(factoryindex, User.eData.kill), items[index].iFactoryIndex, eMissionLayer.GunMission),
                    new Quest_CheckValueData(ENewCondition.HeadShotCount, moreReport.GetValue(factoryindex, User.eData.headShot), items[index].iFactoryIndex, eMissionLayer.GunMission)
            }
    ));
        }
    }

    /// <summary>
    /// Revives the local character, then sends the immediate-resurrect message; the cast expects
    /// MyCharacter to be a CharacterHuman.
    /// </summary>
    public void InstantlyResurrect()
    {
        var myCharacter = Core.Singleton.Get<GameRegistry>().MyCharacter as CharacterHuman;
        myCharacter.Resurrect(null);
        myCharacter.OnSend_ImmediateResurrect();
    }

    /// <summary>
    /// Static, so one list is shared by every SFManager instance; nothing here fills or clears it.
    /// </summary>
    public static List<RankingUserInfo> rankingTop100_List = new List<RankingUserInfo>();

    /// <summary>
    /// A pending texture download: LoadTexture starts the request, and EndLoad, called once www is
    /// done, stores the result and runs the callback.
    /// </summary>
    class stRQ_TextureInfo
    {
        string id;
        public string url;
        int width;
        int height;
        public Action<string, Texture2D> onComplete;

        public stRQ_TextureInfo(string _id, string _url, int _width, int _height, Action<string, Texture2D> _onComplete)
        {
            id = _id;
            url = _url;
            width = _width;
            height = _height;
            onComplete = _onComplete;
        }

        public WWW www { get; private set; }

        /// <summary>
        /// Disposes any earlier request first, so a repeat call restarts the download instead of
        /// leaving two open.
        /// </summary>
        public void LoadTexture()
        {
            if (www != null)
            {
                www.Dispose();
                www = null;
            }

            www = new WWW(url);
        }

        /// <summary>
        /// Needs the www from LoadTexture, which is disposed and cleared here, so a second EndLoad
        /// without a new LoadTexture has no request to read.
        /// </summary>
        public void EndLoad()
        {
            Texture2D texture = new Texture2D(width, height);
            texture = www.texture;
            www.Dispose();
            www = null;

            GameRegistry reg = Core.Singleton.Get<GameRegistry>();

            // An existing TextureStore entry is updated in place; otherwise a new entry is added
            // under the id.
            if (reg.TextureStore.ContainsKey(id))
            {
                reg.TextureStore[id].url = url;
                reg.TextureStore[id].texture = texture;
            }
            else
            {
                reg.TextureStore[id] = new stTextureInfo(id, url, texture);
            }

            // The callback runs at most once, because it is cleared after the call.
            if (onComplete != null)
            {
                onComplete(id, texture);
                onComplete = null;
            }
        }
    }

    /// <summary>
    /// Holds a texture id, a UITexture and a callback; the empty constructor leaves all three null.
    /// </summary>
    class stRQ_ApplyUITextureInfo
    {
        public string id;
        public UITexture ui;
        public Action<string, Texture2D> onComplete;

        public stRQ_ApplyUITextureInfo()
        {
        }

        public stRQ_ApplyUITextureInfo(string _id, UITexture _ui, Action<string, Texture2D> _onComplete)
        {
            id = _id;
            ui = _ui;
            onComplete = _onComplete;
        }
    }

    /// <summary>
    /// Error is -1 and Start is 0. Each later value is one higher, up to Complete_Refresh at 10.
    /// </summary>
    public enum eState_LobbyRefresh
    {
        Error = -1,
        Start,
        UpdateGoogleInventory,
        GetUserInfo,
        GetCharacterInfo,
        GetWeaponInfo,
        GetInvenInfo,
        GetStarPointInfo,
        GetActPlayInfo,
        GetMissionInfo,
        GetPvPInfo,
        Complete_Refresh
    }

    public delegate void OnComplete_iOS_purchase(bool bSuccess, int errorCode, string errorMessage, string tID, int itemIndex, int itemCount, string TransactionIdentifier, string ProductIdentifier, string Receipt);

    public delegate void OnWebNetworkComplete(bool bSuccess);
}

/// <summary>
/// One attendance calendar cell. SetInfo draws the reward, then decides for an attended cell
/// whether to mark it finished now or to play an effect, request the reward and finish two seconds
/// later.
/// </summary>
public class AttendanceItem : MonoBehaviour
{
    public UILabel uiDate;
    public UISprite uiImage;
    public GameObject objCount;
    public UILabel uiCount;
    public GameObject objEnd;

    public GameObject thisActive;

    /// <summary>
    /// Set by SetInfo; ActiveFx reads it to choose between the continuous and daily popup and
    /// sound.
    /// </summary>
    private bool bContinueAttendance = false;

    private dfItemInfo AttendanceItemInfo;
    public UITooltipEx ToolTip;
    /// <summary>
    /// True while this cell shows a tooltip, so Update can send one hide call after release.
    /// </summary>
    private bool bActive;

    // 출석부 달력
    public void SetInfo(AttendanceInfo info, bool sevendays = false)
    {
        // A true sevendays selects the continuous-attendance board; false means the daily board.
        bContinueAttendance = sevendays;
        if (thisActive != null) thisActive.SetActive(false);

        uiDate.text = info.attendance_count.ToString();

        dfItemInfo item = Core.Presenter.Get<GameFactory>().GetItemInfo(info.give_itemcode);
        // Without item data the method stops here, leaving the image, count and finished state as
        // they were.
        if (item == null) { return; }
        AttendanceItemInfo = item;

        uiImage.spriteName = item.itemimage;

        objCount.SetActive(false);
        // The continuous board always shows the item name, adding the amount when it is 1 or more:
        // give_count 3 gives the name plus " x3", while 0 gives the name alone.
        if (sevendays)
        {
            objCount.SetActive(true);
            string count = string.Empty;
            if (info.give_count >= 1)
            {
                count = item.strRepresentName + " x" + info.give_count.ToString();
            }
            else
            {
                count = item.strRepresentName;
            }
            uiCount.text = count;
        }
        else
        {
            // The daily board shows only the number, and only when it is one or more.
            if (info.give_count >= 1)
            {
                objCount.SetActive(true);
                uiCount.text = info.give_count.ToString();
            }
        }

        objEnd.SetActive(false);
        if (info.attended == 1)
        {
            if (sevendays) // 연속 출석부
            {
                objCount.SetActive(true);

                // Only the entry matching the last continuous-attendance day can grant a reward;
                // every other attended entry is finished at once.
                if (Core.Presenter.Get<SFManager>().iLastAttendanceContinueDate == info.attendance_count)
                {
                    if (info.end_f == 'N')
                    {
                        // Outside the period the method returns without marking the cell finished.
                        if (!PopAttendanceContinue.instance.bInsidePeriod) { return; }

                        // When the first-attendance flag is off, no reward is requested and the
                        // cell is just finished.
                        if (!Core.Presenter.Get<SFManager>().bAttendanceContinueFirst)
                            Finish();
                        else
                        {
                            if (PopAttendanceContinue.instance.objFx != null)
                                ActiveFx();
                            else
                                thisActive.SetActive(true);

                            // Invoke finds the method by name, so renaming Finish breaks this
                            // delayed call. The reward request is sent right away.
                            Invoke("Finish", 2f);
                            RequestContinueReward();
                        }
                    }
                    else
                        Finish();
                }
                else
                {
                    Finish();
                }
            }
            else // 일일출석
            {
                // The daily board also switches the popup's descriptions: rewardDesc when end_f is
                // 'N', rewardCompleteDesc otherwise.
                if (Core.Presenter.Get<SFManager>().iLastAttendanceDate == info.attendance_count)
                {
                    if (info.end_f == 'N')
                    {
                        if(PopAttendance.instance.rewardCompleteDesc != null)
                        {
                            PopAttendance.instance.rewardCompleteDesc.gameObject.SetActive(false);
                            PopAttendance.instance.rewardDesc.gameObject.SetActive(true);
                        }


                        if (!Core.Presenter.Get<SFManager>().bAttendanceFirst)
                            Finish();
                        else
                        {
                            if (PopAttendance.instance.objFx != null)
                                ActiveFx();
                            else
                                thisActive.SetActive(true);

                            Invoke("Finish", 2f);
                            RequestReward();
                        }
                    }
                    else
                    {
                        if (PopAttendance.instance.rewardCompleteDesc != null)
                        {
                            PopAttendance.instance.rewardCompleteDesc.gameObject.SetActive(true);
                            PopAttendance.instance.rewardDesc.gameObject.SetActive(false);
                        }

                        Finish();
                    }
                }
                else
                {
                    Finish();
                }
            }
        }
    }

    /// <summary>
    /// The cast assumes the current scene is a LobbyScene.
    /// </summary>
    void ActiveFx()
    {
        if (bContinueAttendance) {
            PopAttendanceContinue.instance.StartFx(transform);
            (Core.ScenePresenter as LobbyScene).UISound.Play("UI_Attendance_Continue", UISound.Trigger.Custom);
        }
        else
        {
            PopAttendance.instance.StartFx(transform);
            (Core.ScenePresenter as LobbyScene).UISound.Play("UI_Attendance", UISound.Trigger.Custom);
        }
    }

    void Finish()
    {
        objEnd.SetActive(true);
    }

    void RequestReward()
    {
        Core.Presenter.Get<SFManager>().GetAttendanceReward();
    }

    void RequestContinueReward()
    {
        Core.Presenter.Get<SFManager>().GetAttendanceContinueReward();
    }

    /// <summary>
    /// Sends the tooltip position every frame while pressed. The first frame after release sends
    /// one more call with bPressed false, then stops.
    /// </summary>
    void Update()
    {
        if (ToolTip == null) return;

        if (ToolTip.bPressed)
        {
            bActive = true;
            Vector2 vecPos = UIUtil.ConvertLocalPosToLocalPos(ToolTip.gameObject, LobbyUI.UiRoot);
            PopAttendance.instance.ToolTip(AttendanceItemInfo, vecPos + ToolTip.vLocalOffset, ToolTip.bPressed);
        }
        else
        {
            if (bActive)
            {
                bActive = false;
                Vector2 vecPos = UIUtil.ConvertLocalPosToLocalPos(ToolTip.gameObject, LobbyUI.UiRoot);
                PopAttendance.instance.ToolTip(AttendanceItemInfo, vecPos + ToolTip.vLocalOffset, ToolTip.bPressed);
            }
        }
    }
}

/// <summary>
/// Shows one owned character by isn: name, icon and a level derived from experience, plus a lock
/// when any lobby slot equips it.
/// </summary>
public class CharacterItem : MonoBehaviour
{
    public UILabel uiName;
    public UISprite uiImage;
    public UILabel uiLevel;
    public UILabel uiBP;
    public UIButton uiBtn;
    public GameObject objLock;
    public GameObject objInUse; // 사용중
    public UILabel uiOwner;

    private long itemIsn;

    UserSlotType GetWeaponSlotMaster()
    {
        return LobbyUI.instance.GetWeaponSlotMaster();
    }

    /// <summary>
    /// The in-use mark and lock are reset first so a reused row does not keep the previous
    /// character's state.
    /// </summary>
    public void SetItem(long isn)
    {
        itemIsn = isn;

        if (objInUse != null)
            objInUse.SetActive(false);

        if (uiBtn != null)
        {
            objLock.SetActive(false);
            uiBtn.enabled = true;
        }

        if (IsInUse())
        {
            if (objInUse != null)
                objInUse.SetActive(true);

            if (uiBtn != null)
            {
                objLock.SetActive(true);
                uiBtn.enabled = false;
            }
        }

        LobbyPlayer player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn);
        // The level comes from experience using the character data's exp type. The icon name is
        // C_Item_ plus the factory index, for example C_Item_12.
        var playerCode = SFManager.GetFactoryIndexFromItemCode(player.GetCharacterItemCode());

        var chaData = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(playerCode);

        var exp = player.PlayerEXP;
        EExpType expType = chaData.eExpType;

        var level = Core.Presenter.Get<SFManager>().GetLevelFromExp(expType, exp);

        if (uiName != null)
        {
            uiName.text = chaData.strCharacterName;
        }

        if (uiImage != null)
        {
            uiImage.spriteName = "C_Item_" + playerCode;
        }

        if (uiLevel != null)
        {
            uiLevel.text = level.ToString();
        }
    }

    /// <summary>
    /// Checks Master, Mercenary1 and Mercenary2 in turn and stops at the first that equips this
    /// isn, writing the owner label. Without uiOwner it returns false, so such rows never show the
    /// lock.
    /// </summary>
    bool IsInUse()
    {
        if (uiOwner == null) { return false; }

        LobbyPlayer lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
        if (lobbyPlayer != null && lobbyPlayer.IsEquip(itemIsn))
        {
            uiOwner.text = "사용중";
            return true;
        }

        lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Mercenary1);
        if (lobbyPlayer != null && lobbyPlayer.IsEquip(itemIsn))
        {
            uiOwner.text = "사용중";
            return true;
        }

        lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Mercenary2);
        if (lobbyPlayer != null && lobbyPlayer.IsEquip(itemIsn))
        {
            uiOwner.text = "사용중";
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shows the POP_Stop popup while the character change runs and closes it when the callback
    /// fires, whatever bSuccess is.
    /// </summary>
    public void CharacterBtnClick()
    {
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Stop);

        StartCoroutine(LobbyUI.instance.ChangeCharacter(itemIsn, delegate (bool bSuccess)
        {
            GlobalUI.instance.PopUpClose();
        }));
    }
}

/// <summary>
/// One chat line: a channel label from the language table, with text colored by channel.
/// </summary>
public class ChatItem : MonoBehaviour
{
    public UILabel uiType;
    public UILabel uiId;
    public UILabel uiText;

    EChatType eChatType;

    public void SetItem(EChatType type, string id, string data)
    {
        eChatType = type;

        string tempid = id;

        if (uiType != null)
        {
            // A type other than All, Clan or Whisper leaves the label's text unchanged while its
            // color becomes white.
            switch(eChatType)
            {
                case EChatType.All:
                    uiType.text = Util.GetStringLanguageTable(8001);
                    break;
                case EChatType.Clan:
                    uiType.text = Util.GetStringLanguageTable(8003);
                    break;
                case EChatType.Whisper:
                    uiType.text = Util.GetStringLanguageTable(8004);
                    break;
            }

            uiType.color = GetChatTypeColor();
            uiType.iLanguageTableIndex = 0;
        }

        uiId.text = tempid;
        uiId.iLanguageTableIndex = 0;
        uiText.text = data;
        uiText.iLanguageTableIndex = 0;
        uiText.color = GetChatTypeColor();
    }

    /// <summary>
    /// Unlisted types fall back to white, converted from Color to Color32.
    /// </summary>
    Color32 GetChatTypeColor()
    {
        switch (eChatType)
        {
            case EChatType.All:
                return new Color32(0x77, 0x5a, 0x3E, 255);
            case EChatType.Clan:
                return new Color32(0x21, 0xAB, 0x99, 255);
            case EChatType.Whisper:
                return new Color32(0xAE, 0x0B, 0xC0, 255);
        }

        return (Color)Color.white;
    }
}
