using System;

[Serializable]
public class dfWeaponExtractionData : dfFactoryItemBase
{
	/// <summary>
	/// Up to five reward item/count pairs for extraction.
	/// </summary>
	public int itemid;
    public int item_level;         //  장착 가능한 무기의 최고 레벨
    public int use_cost;            //	소모 비용

    public int give_itemid_01;        //	지급 아이템 아이디(01)
    public int give_cnt_01;          //	지급 아이템 갯수(01)

    public int give_itemid_02;        //	지급 아이템 아이디(02)
    public int give_cnt_02;          //	지급 아이템 갯수(02)

    public int give_itemid_03;        //	지급 아이템 아이디(03)
    public int give_cnt_03;          //	지급 아이템 갯수(03)

    public int give_itemid_04;        //	지급 아이템 아이디(04)
    public int give_cnt_04;          //	지급 아이템 갯수(04)

    public int give_itemid_05;        //	지급 아이템 아이디(05)
    public int give_cnt_05;          //	지급 아이템 갯수(05)
}
