using System;

/// <summary>
/// 무기 분해기 데이터
/// </summary>
[Serializable]
public class dfWeaponDisassembleData : dfFactoryItemBase
{
	/// <summary>
	/// Rows are keyed by item and gun star; up to three reward item/count pairs are given.
	/// </summary>
	public int itemid;
    public int gun_star;            //  장착한 총기의 현재 개급
    public int use_cost;            //	소모 비용

    public int give_itemid_01;        //	지급 아이템 아이디(01)
    public int give_cnt_01;          //	지급 아이템 갯수(01)

    public int give_itemid_02;        //	지급 아이템 아이디(02)
    public int give_cnt_02;          //	지급 아이템 갯수(02)

    public int give_itemid_03;        //	지급 아이템 아이디(03)
    public int give_cnt_03;          //	지급 아이템 갯수(03)

}
