/*
 * Runs the Android in-app billing flows through AndroidPlugin and reports each outcome through a
 * single Delegate_IAB_Flow callback. PurchaseFlow buys the item described in purchaseItemInfo and
 * checks that the returned SKU and payload match the request. It then hands off to
 * UpdateConsumeFlow. UpdateConsumeFlow reads the owned purchases and maps each SKU to a store
 * entry with GetShopInfoBySKU. It then verifies the purchases one by one through SFManager and
 * finally asks the plugin to consume them. ConsumeItemList is the state shared between the
 * inventory step, the verification coroutine and the consume step.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Protocol;

public class IABv3 : MonoBehaviour {
    /// <summary>
    /// This is resolved in Start, and again lazily in each public flow, so the flows still work if
    /// they are called before Start has run.
    /// </summary>
    private AndroidPlugin _androidPlugin;

    /// <summary>
    /// UpdateConsumeFlow fills this list and VerifyAndPaymentConsumeList reads it. It is cleared
    /// only after a successful consume; after a failure it keeps the last batch until the next
    /// UpdateConsumeFlow clears it.
    /// </summary>
    public List<stPurchaseData> ConsumeItemList = new List<stPurchaseData>();
    /// <summary>
    /// The caller fills pInfo.sku and pInfo.payload before calling PurchaseFlow. The purchase reply
    /// then writes the receipt fields into this same object.
    /// </summary>
    public stPurchaseData purchaseItemInfo = new stPurchaseData();


    private void Start()
    {
        _androidPlugin = Core.Presenter.Get<AndroidPlugin>();
    }


    #region MonoBehaviour Function...
    void Update()
    {
        
    }



    public void Destroy()
    {
        // This is the static Object.Destroy, so it removes the whole GameObject and not only this
        // component.
        Destroy(gameObject);
    }
    #endregion

    public void Initialize(Delegate_IAB_Initialize callback)
    {
        if (_androidPlugin == null)
        {
            _androidPlugin = Core.Presenter.Get<AndroidPlugin>();
        }
        _androidPlugin.IAB_Initialize(callback);
    }

    public void UpdateConsumeFlow(Delegate_IAB_Flow callback)
    {
        if (_androidPlugin == null)
        {
            _androidPlugin = Core.Presenter.Get<AndroidPlugin>();
        }
        // Each branch below ends by invoking callback exactly once and then returning.
        _androidPlugin.IAB_UpdateInventory((data) =>
        {
            // A null reply means the plugin's reply could not be turned into an object.
            if (data == null)
            {
                stResult_IAB_Flow a = new stResult_IAB_Flow(false, 0, 0, "Json 변환 실패");
                callback(a);
                return;
            }

            if (data.bSuccess == false)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("OnComplete_IAB_UpdateInventory\n");
                sb.Append("Plugin Code: " + data.nP2U_MsgNo + "\n");
                sb.Append("Google Code: " + data.nGoogle_Code + "\n");
                sb.Append("Message: " + data.strMsg);
                Debug.LogError(sb.ToString());

                stResult_IAB_Flow a = new stResult_IAB_Flow(false, data.nP2U_MsgNo, data.nGoogle_Code, data.strMsg);
                callback(a);
                return;
            }

            // No owned purchases means there is nothing to grant or consume, so this is reported
            // as success.
            if (data.Data.Count <= 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("OnComplete_IAB_UpdateInventory complete\n");
                Debug.Log(sb.ToString());

                stResult_IAB_Flow a = new stResult_IAB_Flow(true);
                callback(a);
                return;
            }

            // 컨슘 할 아이템 로드!
            ConsumeItemList.Clear();
            // A single SKU with no store entry aborts the whole batch before any verification.
            // Entries added before it stay in ConsumeItemList, but none of them is verified or
            // consumed.
            foreach (stPurchaseItemInfo e in data.Data)
            {
                stPurchaseData a = new stPurchaseData();
                a.pInfo = e;
                a.iInfo = GetShopInfoBySKU(a.pInfo.sku);
                if (a.iInfo == null)
                {
                    // 아이템 판매 리스트에 해당 SKU가 없는 경우
                    // 이 경우는 서버에서 처리해줘야 됨.. ㅠㅠ
                    string debugMsg = "OnComplete_IAB_UpdateInventory Error 해당 ProductID가 팩토리에 없음: " + a.pInfo.sku;
                    Debug.LogError(debugMsg);

                    stResult_IAB_Flow b = new stResult_IAB_Flow(false, data.nP2U_MsgNo, data.nGoogle_Code, debugMsg);
                    callback(b);
                    return;
                }

                Debug.Log("컨슘 리스트 추가: " + a.pInfo.sku);
                ConsumeItemList.Add(a);
            }

            // 기존 결제 완료 아이템 정리..
            StartCoroutine(VerifyAndPaymentConsumeList((bSuccess) =>
            {
                if (bSuccess == false)
                {
                    stResult_IAB_Flow a = new stResult_IAB_Flow(false, 0, 0, "아이템 지급 실패");
                    callback.Invoke(a);
                    return;
                }

                // 구매한 아이템 정리..
                _androidPlugin.IAB_Consume((dataConsume) =>
                {
                    if (dataConsume == null)
                    {
                        stResult_IAB_Flow a = new stResult_IAB_Flow(false, 0, 0, "Json 변환 실패");
                        callback(a);
                        return;
                    }

                    if (dataConsume.bSuccess == false)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("OnComplete_IAB_Consume\n");
                        sb.Append("Plugin Code: " + dataConsume.nP2U_MsgNo + "\n");
                        sb.Append("Message: " + dataConsume.strMsg);
                        Debug.LogError(sb.ToString());

                        stResult_IAB_Flow a = new stResult_IAB_Flow(false, dataConsume.nP2U_MsgNo, 0, dataConsume.strMsg);
                        callback.Invoke(a);
                        return;
                    }

                    StringBuilder sbConsume = new StringBuilder();
                    sbConsume.Append("OnComplete_IAB_Consume complete\n");
                    Debug.Log(sbConsume.ToString());

                    // The list is cleared only here, after the plugin confirms the consume.
                    ConsumeItemList.Clear();
                    stResult_IAB_Flow result = new stResult_IAB_Flow(true);
                    callback.Invoke(result);
                    return;
                });
            }));
        });
    }

    public void PurchaseFlow(Delegate_IAB_Flow callback)
    {
        if (_androidPlugin == null)
        {
            _androidPlugin = Core.Presenter.Get<AndroidPlugin>();
        }

        _androidPlugin.IAB_Purchase(purchaseItemInfo, (data) =>
        {
            if (data == null)
            {
                stResult_IAB_Flow a = new stResult_IAB_Flow(false, 0, 0, "Json 변환 실패");
                callback(a);
                return;
            }
            if (data.bSuccess == false)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("OnComplete_IAB_Purchase\n");
                sb.Append("Plugin Code: " + data.nP2U_MsgNo + "\n");
                sb.Append("Google Code: " + data.nGoogle_Code + "\n");
                sb.Append("Message: " + data.strMsg);
                Debug.LogError(sb.ToString());

                stResult_IAB_Flow a = new stResult_IAB_Flow(false, data.nP2U_MsgNo, data.nGoogle_Code, data.strMsg);
                callback(a);
                return;
            }

            // 구매 완료된 리시트 정보 업데이트
            purchaseItemInfo.pInfo.token = data.Data.token;
            purchaseItemInfo.pInfo.originalJson = data.Data.originalJson;
            purchaseItemInfo.pInfo.signature = data.Data.signature;
            purchaseItemInfo.pInfo.orderID = data.Data.orderID;

            // Both values must equal the request. For example, a request for sku "a" with payload
            // "p1" that returns sku "a" with payload "p2" fails here, even though the payment went
            // through.
            if (purchaseItemInfo.pInfo.sku != data.Data.sku ||
                purchaseItemInfo.pInfo.payload != data.Data.payload)
            {
                // 여기서 발생 하면, 에러..
                // 이 경우는 서버에서 처리해 줘야 됨..
                StringBuilder sb = new StringBuilder();
                sb.Append("OnComplete_IAB_Purchase\n");
                sb.Append("결제는 됐으나, 요청한 아이템이랑 결제 된 아이템 정보가 다름\n");
                sb.Append("SKU - purchaseItemInfo: " + purchaseItemInfo.pInfo.sku + "\n strData: " + data.Data.sku + "\n\n");
                sb.Append("Payload - purchaseItemInfo: " + purchaseItemInfo.pInfo.payload + "\n strData: " + data.Data.payload + "\n\n");
                sb.Append("Token - purchaseItemInfo: " + purchaseItemInfo.pInfo.token + " \n strData: " + data.Data.token + "\n\n");

                Debug.LogError(sb.ToString());
                stResult_IAB_Flow a = new stResult_IAB_Flow(false, 0, 0, "결제는 됐으나, 요청한 아이템이랑 결제 된 아이템 정보가 다름");
                callback.Invoke(a);
                return;
            }

            // 결제 완료된 아이템 처리...
            UpdateConsumeFlow(callback);

        });
    }


    // 결제할 아이템 정보 조회..
    public stBuyInfo GetShopInfoBySKU(string productID)
    {
        IEnumerator<dfFactoryItemBase> ienumFactory = Core.Presenter.Get<GameFactory>().GetEnumerator<dfShopInfo>();
        while (ienumFactory.MoveNext())
        {
            dfShopInfo eItem = ienumFactory.Current as dfShopInfo;
            stStoreInfo a = Core.Presenter.Get<SFManager>().GetStoreInfo(eItem.strItemCode, eItem.iItemCount);
            if (a == null)
            {
                continue;
            }
            if (a.market_product_id.Contains(productID))
            {
                stBuyInfo ret = new stBuyInfo(eItem.strRepresentName, a.itemid, a.effect, a.price, a.market_product_id, a.market_code);
                return ret;
            }
        }


        IEnumerator<stPromotionItem> ienumPromotion = Core.Presenter.Get<SFManager>().GetPromotionEnumerator();
        while (ienumPromotion.MoveNext())
        {
            if (ienumPromotion.Current.pid.Contains(productID))
            {
                stPromotionItem eItem = ienumPromotion.Current;
                stStoreInfo a = Core.Presenter.Get<SFManager>().GetStoreInfo(eItem.itemid, 1);
                dfItemInfo b = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(eItem.itemid);
                stBuyInfo ret = new stBuyInfo(b.strRepresentName, eItem.itemid, a.effect, a.price, a.market_product_id, a.market_code);
                return ret;
            }
        }

        return null;
    }

    // 결제한 아이템 검증 및 지급
    private IEnumerator VerifyAndPaymentPurchaseItem(Action<bool> onComplete)
    {
        Debug.Log("VerifyAndPaymentPurchaseItem");

        // 지급 됐는지 결과 확인 할 변수
        bool isSuccess = true;

        yield return StartCoroutine(Core.Presenter.Get<SFManager>().VerifyGoogleRecipt(purchaseItemInfo, (bSuccess) =>
        {
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            Debug.LogError("VerifyAndPaymentPurchaseItem:\n" + purchaseItemInfo.iInfo.iItemIndex + "\n" + purchaseItemInfo.pInfo.originalJson + "\n" + purchaseItemInfo.pInfo.signature);
        }
        else
        {
            Debug.Log("VerifyAndPaymentPurchaseItem 완료");
        }

        onComplete(isSuccess);
    }

    // 아이템 지급
    private IEnumerator VerifyAndPaymentConsumeList(Action<bool> onComplete)
    {
        Debug.Log("VerifyAndPaymentConsumeList: " + ConsumeItemList.Count);

        // 지급 됐는지 결과 확인 할 변수
        bool isSuccess = true;

        foreach (stPurchaseData data in ConsumeItemList)
        {
            // Each entry starts as failed, so a verification that never calls back counts as a
            // failure for that entry.
            bool suc = false;
            yield return StartCoroutine(Core.Presenter.Get<SFManager>().VerifyGoogleRecipt(data, (bSuccess) =>
            {
                suc = bSuccess;
                Debug.LogError("Verify Result: " + bSuccess);
            }));

            if (suc == false)
            {
                isSuccess = suc;
                Debug.LogError("VerifyAndPaymentConsumeList:\n" + data.iInfo.iItemIndex + "\n" + data.pInfo.originalJson + "\n" + data.pInfo.signature);
                onComplete(isSuccess);
                yield break;
            }
        }

        Debug.Log("VerifyAndPaymentConsumeList 완료");
        onComplete(isSuccess);
    }
}
