/// <summary>
/// The lobby pages LobbyUI moves between; PageEnum names one on a button.
/// </summary>
public enum ELobbyPage
{
    None,
    MainLobby,
    Market,
    Warehouse,
    Inventory,
    MainWeaponInven,
    MainWeaponDisassemble,
    MainCharacterInven,
    MainClan,
    MainFriend,
    MainFriendInfo,
    Mission,
    MultiMode,
    MultiPVP,
    MultiPVP_Party,
}
