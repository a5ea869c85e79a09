using Assets.Scripts.Clan;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using UnityEngine;

/// <summary>
/// The rest of LobbyGrid: the typed adders. Each adds a row and fills its row script; a row without
/// the script (a blank row) gets it, with its widgets.
/// </summary>
public partial class LobbyGrid
{
    public WeaponItem AddWeaponItem(long isn)
    {
        WeaponItem row = AddRow<WeaponItem>();
        row.SetItem(isn);
        return row;
    }

    public WeaponItem AddWeaponItem(dfItemInfo item, int gunstar)
    {
        WeaponItem row = AddRow<WeaponItem>();
        row.SetItem(item, gunstar);
        return row;
    }

    public ChatItem AddChatItem(EChatType type, string id, string data)
    {
        ChatItem row = AddRow<ChatItem>();
        row.SetItem(type, id, data);
        return row;
    }

    public MercenaryItem AddMercenaryItem(long isn)
    {
        MercenaryItem row = AddRow<MercenaryItem>();
        row.SetItem(isn);
        return row;
    }

    public SkinItem AddSkinItem(long isn)
    {
        SkinItem row = AddRow<SkinItem>();
        row.SetItem(isn);
        return row;
    }

    /// <summary>
    /// A skin of the warehouse: it shows as in the skin list, and a click picks the lobby character.
    /// </summary>
    public SkinItem AddWarehouseSkin(long isn)
    {
        SkinItem row = AddRow<SkinItem>();
        row.SetItem(isn, 0);
        return row;
    }

    public PartyItem AddPartyInfoItem(PartyMemberInfo info)
    {
        PartyItem row = AddRow<PartyItem>();
        row.SetItem(info);
        return row;
    }

    public ClanRankItem AddClanRankingItem(ClanInfo info, bool bShow)
    {
        ClanRankItem row = AddRow<ClanRankItem>();
        row.SetItem(info, bShow);
        return row;
    }

    public ClanBoard_NoticeItem AddBoardNoticeItem(ClanBoard_Notice info)
    {
        ClanBoard_NoticeItem row = AddRow<ClanBoard_NoticeItem>();
        row.SetItem(info);
        return row;
    }

    public ClanBoard_JoinReqItem AddBoardJoinReqItem(ClanMemberInfo info)
    {
        ClanBoard_JoinReqItem row = AddRow<ClanBoard_JoinReqItem>();
        row.Init();
        row.SetItem(info);
        return row;
    }

    public ClanBoard_HistoryItem AddBoardHistoryItem(ClanBoard_History info)
    {
        ClanBoard_HistoryItem row = AddRow<ClanBoard_HistoryItem>();
        row.SetItem(info);
        return row;
    }

    // The rows below have no script of their own: a label shows the entry.

    public GameObject AddMoneyShopItem(dfItemInfo item)
    {
        return AddLabelRow(item.strRepresentName + " " + (item.selltype == dfItemInfo.ESellType.J ? item.jewel_price_s : item.gold_price_s));
    }

    public GameObject AddClanShopItem(ClanShopItemInfo info)
    {
        dfItemInfo item = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(info.itemId);
        string name = item != null ? item.strRepresentName : info.itemId.ToString();
        return AddLabelRow(name + " x" + info.itemCount + " " + info.price + " (" + info.buyCount + "/" + info.maxBuyCount + ")");
    }

    /// <summary>
    /// A clan of the list: name and member count, and a click asks to join it (a clan the player may
    /// join, ClanUtil.CheckEnableJoin) or, on the join-request tab, takes the request back; the
    /// join-request tab then loads again.
    /// </summary>
    public GameObject AddClanInfoItem(ClanInfo info, bool isSendRequest)
    {
        GameObject row = AddLabelRow(info.clanName + " " + info.memberCount + (isSendRequest ? " (requested)" : string.Empty));
        UIButton button = row.GetComponentInChildren<UIButton>(true) ?? row.AddComponent<UIButton>();
        EventDelegate.Set(button.onClick, () =>
        {
            if (!isSendRequest && !ClanUtil.CheckEnableJoin(info.joinRank, info.joinType))
            {
                ClanUtil.ParseErrCode(eErrorCode.ERR_CLAN_NOT_JOIN_LEVEL);
                return;
            }
            WebProtocols web = Core.Presenter.Get<WebProtocols>();
            WebProtocols.OnProtocolComplete done = ok =>
            {
                if (!ok)
                    ClanUtil.ParseErrCode(string.Empty);
                else
                    MainClan_ListPage.instance.OnClick_Tab((int)MainClan_ListPage.eTabType.JoinReq);
            };
            web.StartCoroutine(isSendRequest ? web.ClanJoinCancel(info.clid, done) : web.ClanJoinReq(info.clid, done));
        });
        return row;
    }

    /// <summary>
    /// A member: name, level and the week's aid points, and a click opens the member's management.
    /// </summary>
    public GameObject AddClanMemberItem(ClanMemberInfo info)
    {
        GameObject row = AddLabelRow(info.nickname + " Lv." + info.level + " " + info.week_AidPoint);
        UIButton button = row.GetComponentInChildren<UIButton>(true) ?? row.AddComponent<UIButton>();
        EventDelegate.Set(button.onClick, () =>
        {
            PopClan_MemberManagement.InitData(info);
            GlobalUI.instance.PopUpClick(EPopUpMenu.PopClan_MemberManagement);
        });
        return row;
    }

    /// <summary>
    /// A mark sample: its sprite, and a click puts it into the mark being made.
    /// </summary>
    public GameObject AddClanMarkItem(ClanMarkSampleInfo info)
    {
        GameObject row = AddItem();
        UISprite sprite = row.GetComponentInChildren<UISprite>(true) ?? row.AddComponent<UISprite>();
        sprite.spriteName = ClanUtil.GetMarkSprite(info.type, info.index);
        UIButton button = row.GetComponentInChildren<UIButton>(true) ?? row.AddComponent<UIButton>();
        EventDelegate.Set(button.onClick, () => PopClan_ChangeMark.instance.SetMarkIndex(info.type, info.index));
        return row;
    }

    private T AddRow<T>() where T : MonoBehaviour
    {
        GameObject go = AddItem();
        T row = go.GetComponent<T>();
        if (row == null)
        {
            row = go.AddComponent<T>();
            GlobalUI.AddBlankWidgets(row);
        }
        return row;
    }

    private GameObject AddLabelRow(string text)
    {
        GameObject row = AddItem();
        UILabel label = row.GetComponentInChildren<UILabel>(true) ?? row.AddComponent<UILabel>();
        label.text = text;
        return row;
    }
}
