/*
 * A panel that shows the master slot character's stats and first skill. Open, Close and Toggle set
 * one open flag and call Setting, which shows or hides the object and, when opened, looks up the
 * character's factory data, derives its level from experience and fills eight stat labels plus the
 * skill name, icon and description.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using UnityEngine;

/// <summary>
/// 신규 캐릭터 상세정보 화면
/// </summary>
public class MainInven_CharacterDetailInfo : MonoBehaviour
{
    public UILabel[] uiOptionValue;

    public UILabel uiSkillName;
    public UISprite uiSkillImage;
    public UILabel uiSkillDesc;

    /// <summary>
    /// Setting rereads every value each time the panel opens, so the labels follow the player's
    /// current data.
    /// </summary>
    private	bool isOpen	= false;
	public	void	Open()
	{
		isOpen	= true;
		Setting();
	}
	public	void	Close()
	{
		isOpen	= false;
		Setting();
	}
	public	void	Toggle()
	{
		isOpen	= !isOpen;
		Setting();
	}

    private void Setting()
    {
        this.gameObject.SetActive(isOpen);
        if(false == isOpen)
            return;

        LobbyPlayer player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
        int factoryItemCode = SFManager.GetFactoryIndexFromItemCode(player.GetCharacterItemCode());

        dfCharacterInfo charInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryItemCode);
        // The level comes from the player's experience on the character's experience type, and it
        // selects the stat row used by every GetStatus call below.
        int charLevel = Core.Presenter.Get<SFManager>().GetLevelFromExp(charInfo.eExpType, player.PlayerEXP);

        float defPoint = 0f;
        defPoint = Core.Presenter.Get<SFManager>().GetCharacterDefPoint(player, factoryItemCode, UserSlotType.Master, 0);

        //옵션 값 보여 주기
        uiOptionValue[0].text = ((int)defPoint).ToString();//정의력
        uiOptionValue[1].text = charInfo.GetStatus(charLevel).MaxHealth.ToString();//체력
        uiOptionValue[2].text = charInfo.GetStatus(charLevel).Armor.ToString();//방어력
        uiOptionValue[3].text = charInfo.GetStatus(charLevel).CriResist.ToString();//치명타저항
        // Ratios are scaled to percent with one decimal, e.g. 0.25 becomes 25.0%.
        uiOptionValue[4].text = (charInfo.GetStatus(charLevel).DamageReduceRatio * 100f).ToString("N1") + "%";//피해흡수
        uiOptionValue[5].text = (charInfo.GetStatus(charLevel).ReloadSpeedReduce * 100f).ToString("N1") + "%";//재장전 속도 감소
        uiOptionValue[6].text = charInfo.GetStatus(charLevel).ItemDamagePower.ToString();//아이템 데미지
        uiOptionValue[7].text = (charInfo.GetStatus(charLevel).Speed * 100f * 0.01f).ToString("#.#");//이동속도

        // 상태이상 스킬 정보 보여주기
        int skillItemCode = charInfo.SkillIndices[0];
        // Uses only the first of the character's skill codes; the same code is the icon's sprite
        // name.
        dfSkillInfo skillInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(skillItemCode);

        uiSkillName.text = skillInfo.strRepresentName;
        uiSkillImage.spriteName = skillItemCode.ToString();
        uiSkillDesc.text = skillInfo.strDescription;
    }
}
