/*
 * Fills one reward slot with an item's image, count and name, or with a cartridge's name, image,
 * grade and level, switching layouts through objCountType. A slot can also be drawn from a pooled
 * scroll list of stRewardItemInfo entries. ShowUI and CloseUI toggle the highlight objects and
 * restart or stop every child particle system, and the line effect can be hidden or shown on its
 * own.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

public class PopMailRewardItem : HM_ScrollObject
{

    public UISprite uiItemImg;
    public UILabel uiItemCnt;
    public UISprite uiGrade;
    public UILabel uiItemName;
    public GameObject objActive;

    public GameObject objEffect;
    public GameObject[] objCountType;

    public UILabel uiCtrgGrade;
    public UILabel uiCtrgUpgrade;

    public ParticleSystem effectLine;

    public static string ITEMGRADE = "C_f_AuniversalC04";

    protected override void Awake()
    {
        // On creation, the render queue of each child particle material is raised by 3000, so
        // these effects draw later than the queue they start in. Particles without a renderer or
        // material are skipped.
        ParticleSystem[] particleArray = this.transform.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particleArray.Length; i++)
        {
            if (particleArray[i].GetComponent<Renderer>() == null)
                continue;
            if (particleArray[i].GetComponent<Renderer>().material == null)
                continue;
                    
            particleArray[i].GetComponent<Renderer>().material.renderQueue += 3000;
        }
    }

    public override void Draw(object data, poolingInfo drawData)
    {
        // data is expected to hold the reward list, and drawData.dataIndex is the position in that
        // list. A null list draws nothing.
        List<stRewardItemInfo> info = GetReference<List<stRewardItemInfo>>(data);
        if (info == null)
            return;

        stRewardItemInfo item = info[drawData.dataIndex];
        SetItem(item.itemCode, item.itemCnt);
    }

    public void SetItem(int itemindex, int cnt)
    {
        // Looks up the factory item by index and passes its itemcode to the string overload. Any
        // exception from the lookup or the drawing is swallowed.
        try
        {
            var item = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemindex);
            SetItem(item.itemcode, cnt);
        }
        catch
        {
        }
    }

    public void SetItem(string itemcode, int cnt)
    {
        dfItemInfo item = Core.Presenter.Get<GameFactory>().GetItemInfo(itemcode);

        // Layout 0 is the plain item layout with a count; SetCartridge uses layout 1.
        ChangeObject(objCountType, 0);
        uiItemImg.spriteName = item.itemimage;
        // A count of 5 shows as "x 5".
        uiItemCnt.text = "x " + cnt.ToString();
        uiItemName.text = item.strRepresentName;
    }

    #region 카트리지 Code

    public void SetCartridge(long isn)
    {
        ChangeObject(objCountType, 1);
        User user = Core.Singleton.Get<GameRegistry>().User;
        // The cartridge is found in the user's inventory by its isn. Its name and image come from
        // its set, grade and level.
        CartridgeInven cartridgeData = user.GetCartridgeFromIsn(isn);

        uiItemName.text = Core.Presenter.Get<SFManager>().GetCartridgeName(cartridgeData.cset_no, cartridgeData.cgrade, cartridgeData.clevel);
        uiItemImg.spriteName = Core.Presenter.Get<SFManager>().GetCartridgeImage(cartridgeData.cset_no, cartridgeData.cgrade, cartridgeData.clevel);
        uiCtrgGrade.text = cartridgeData.cgrade.ToString();
        uiCtrgUpgrade.text = cartridgeData.clevel.ToString();
    }

    #endregion


    private void ChangeObject(GameObject[] objs, int index)
    {
        int arraysize = objs.Length;
        for (int i = 0; i < arraysize; i++)
        {
            objs[i].SetActive(false);
        }
        // Every layout is hidden first. An index outside the array leaves all of them hidden, for
        // example index 2 in a two-entry array.
        if (index >= arraysize || index < 0) { return; }
        objs[index].SetActive(true);
    }

    public void ShowUI()
    {
        if (objActive != null) objActive.SetActive(true);
        if (objEffect != null) objEffect.SetActive(true);
        if (effectLine.gameObject != null) effectLine.gameObject.SetActive(true);

        // Particles are stopped before they are played, so each call restarts them.
        ResetEffect();
        PlayEffect();
    }
    public void CloseUI()
    {
        ResetEffect();

        if (objActive != null) objActive.SetActive(false);
        if (objEffect != null) objEffect.SetActive(false);
    }

    public void ResetEffect()
    {
        ParticleSystem[] particleArray = this.transform.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particleArray.Length; i++)
        {
            particleArray[i].Stop();
        }
    }
    public void PlayEffect()
    {
        ParticleSystem[] particleArray = this.transform.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particleArray.Length; i++)
        {
            particleArray[i].Play();
        }
    }

    public void PauseLineEffect()
    {
        // Hides only the line effect's object; other particles keep running.
        effectLine.gameObject.SetActive(false);
    }

    public void ResumeLineEffect()
    {
        effectLine.gameObject.SetActive(true);
    }

}
