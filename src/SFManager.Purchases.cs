/*
 * Coroutines on SFManager for in-app payments, shop purchases, gacha buys, weapon upgrades and
 * game-result saves. Each one starts a server request through _protocol as a nested coroutine and
 * waits for it. The request's callback copies its success flag and any returned data into locals,
 * which are read only after the yield returns. After a purchase or upgrade, the coroutine clears
 * the user's cached inventories in GameRegistry and re-fetches weapons, characters, inventory and
 * user info in a fixed order. The first failed step ends it with a false result, and the caller
 * learns the outcome only through the callback or delegate it passed in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Apps;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Quest;
using Assets.Scripts.Utility;
using Protocol;
using User = Assets.Scripts.User;

public partial class SFManager : Presenter, IInitializer
{
    /// <summary>
    /// Verifies an App Store receipt on the server, then refreshes the purchased item and user
    /// data. Every outcome goes to _callback_iOS_Purchase, with itemIndex, TransactionIdentifier
    /// and ProductIdentifier passed back unchanged. The first argument is true both for a full
    /// success and for a duplicate receipt, so the caller cannot tell those two apart by that flag
    /// alone.
    /// </summary>
    public IEnumerator Verify_iOS_Purchase(string tID, int itemIndex, int itemCount, string TransactionIdentifier, string ProductIdentifier, string Receipt)
    {
        // A coroutine cannot return values, so the protocol callback writes into these locals;
        // they hold valid values only after the yield on the next statement completes.
        bool isSuccess = false;
        NewItemInfo data = null;
        bool isDuplicateRecipt = false;
        yield return StartCoroutine(_protocol.Verify_iOS_Recipt(itemIndex, itemCount, Receipt, tID, TransactionIdentifier
            , (bSuccess, itemInfo, duplicateRecipt) =>
            {
                isSuccess = bSuccess;
                data = itemInfo;
                isDuplicateRecipt = duplicateRecipt;
            }));

        // A null item is handled as a communication failure even when the server reported success,
        // so later steps can dereference data without further checks.
        if (isSuccess == false || data == null)
        {
            UnityEngine.Debug.LogError("Verify_iOS_Purchase 통신 오류");
            _callback_iOS_Purchase(false, 0, "영수증 검증 통신 실패", string.Empty, itemIndex, 0, TransactionIdentifier, ProductIdentifier, string.Empty);
            yield break;
        }

        // A duplicate receipt reports success but skips every refresh below, so client state is
        // left exactly as it was.
        if (isDuplicateRecipt == true)
        {
            _callback_iOS_Purchase(true, 0, "중복 영수증", string.Empty, itemIndex, 0, TransactionIdentifier, ProductIdentifier, string.Empty);
            yield break;
        }

        // Fills data from the result last received by WebProcessor, so this must run before any
        // other request in this coroutine is sent.
        data.SetData(Core.Presenter.Get<WebProcessor>().RecvInfo.result, 0);

        List<string> itemlist = new List<string>();
        itemlist.Add(data.itemCode);
        // The single purchased item code is turned into the update list that UpdateList then
        // refreshes, before the type-specific reload below.
        List<int> updatelist = CreateUpdateList(itemlist);
        yield return StartCoroutine(UpdateList(updatelist));

        // The item type is upper-cased, so "a" and "A" take the same branch; any type other than A
        // or C falls to the item-inventory reload.
        switch (data.itemType.ToUpper())
        {
            case "A":
                // The weapon cache is emptied before GetWeaponInfo refills it; the C branch
                // reloads characters without clearing any cache.
                Core.Singleton.Get<GameRegistry>().User.Clear(User.InvenDataClearType.Clear_WeaponInven);
                yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
                {
                    if (bSuccess == false)
                    {
                        UnityEngine.Debug.LogError("Verify_iOS_Purchase() - GetWeaponInfo() or GetInvenInfo() Error.");
                    }

                    isSuccess = bSuccess;
                }));

                break;
            case "C":
                yield return StartCoroutine(_protocol.GetCharacterInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
                {
                    if (bSuccess == false)
                    {
                        UnityEngine.Debug.LogError("Verify_iOS_Purchase() - GetWeaponInfo() or GetInvenInfo() Error.");
                    }

                    isSuccess = bSuccess;
                }));
                break;
            default:
                Core.Singleton.Get<GameRegistry>().User.Clear(User.InvenDataClearType.Clear_ItemInven);
                yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
                {
                    if (bSuccess == false)
                    {
                        UnityEngine.Debug.LogError("Verify_iOS_Purchase() - GetInvenInfo() or GetInvenInfo() Error.");
                    }

                    isSuccess = bSuccess;
                }));
                break;
        }

        // At this point isSuccess reflects only the reload call of the branch that ran, not the
        // earlier UpdateList.
        if (isSuccess == false)
        {
            UnityEngine.Debug.LogError("Verify_iOS_Purchase 아이템 갱신 실패\n ItemTYpe: " + data.itemType.ToUpper());
            _callback_iOS_Purchase(false, 0, "결제 후 아이템 갱신 실패", string.Empty, itemIndex, 0, TransactionIdentifier, ProductIdentifier, string.Empty);
            yield break;
        }

        yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("Verify_iOS_Purchase() - GetUserInfo() or GetInvenInfo() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            UnityEngine.Debug.LogError("Verify_iOS_Purchase - GetUserInfo 실패");
            _callback_iOS_Purchase(false, 0, "결제 후 유저 정보 갱신 실패", string.Empty, itemIndex, 0,
                    TransactionIdentifier, ProductIdentifier, string.Empty);

            yield break;
        }

        // The mail list, daily-buy info and VIP reward calls have empty callbacks, so their
        // failures never change the reported result.
        yield return StartCoroutine(_protocol.ReadMailList(Core.Singleton.Get<GameRegistry>().User.USN, false, (bSuccess) =>
        {

        }));

        yield return StartCoroutine(_protocol.GetDailyBuyInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSucceess) =>
        {
        }));

        // The daily VIP reward is fetched only for users whose VIP level is at least 1.
        if (Core.Singleton.Get<GameRegistry>().User.VIP_Level > 0)
        {
            yield return StartCoroutine(_protocol.GetDailyVIPReward(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
            {

            }));
        }

        _callback_iOS_Purchase(true, 0, "결제 성공", string.Empty, itemIndex, 0,
            TransactionIdentifier, ProductIdentifier, string.Empty);
    }


    // dfShopInfo 구조체에 단일 아이템의 구입 정보가 있으니, 그것을 통해 stBuyInfo를 만드는 록ㅊ를 해주는 부분

    public IEnumerator RequestPurchaseItem_Android(dfShopInfo reqData, Delegate_IAB_Flow onComplete)
    {
        // Resolves the store entry from the shop item's code and count; a null entry fails at
        // once, without touching the billing plugin.
        var sinfo = GetStoreInfo(reqData.strItemCode, reqData.iItemCount);
        if (sinfo == null)
        {
            var result = new stResult_IAB_Flow();
            result.bSuccess = false;
            result.strMsg = "Invalid stStoreInfo";
            UnityEngine.Debug.LogError(result.strMsg);
            onComplete(result);
            yield break;
        }

        // Copies the store entry's id, effect, price and market fields into an stBuyInfo. The
        // overload it calls returns as soon as the plugin purchase has started, so onComplete
        // usually runs after this coroutine has already ended.
        var binfo = new stBuyInfo(reqData.strDescription, sinfo.itemid, sinfo.effect, sinfo.price, sinfo.market_product_id, sinfo.market_code);
        yield return StartCoroutine(RequestPurchaseItem_Android(binfo, onComplete));
    }


    // 부르고 콜백으로 넘기기
    public IEnumerator RequestPurchaseItem_Android(stBuyInfo reqData, Delegate_IAB_Flow onComplete)
    {
        // The delegate is kept in a field because the plugin callback below reads the field when
        // it fires, not this parameter.
        onComplete_PurchaseItem = onComplete;
        PluginManager plugMgr = Core.Presenter.Get<PluginManager>();

        // 1. 리퀘스트 검사
        // 이전 리퀘스트 처리에 대한 Iab 응답을 아직 하지 못했을 경우 결제 불가
        if (plugMgr.DoPurchase() == true)
        {
            // No StartPurchase was called on this path, so EndPurchase is not needed before
            // returning.
            var myResult = new stResult_IAB_Flow();
            myResult.bSuccess = false;
            myResult.strMsg = "Don't complete last purchase";
            UnityEngine.Debug.LogError(myResult.strMsg);
            onComplete_PurchaseItem(myResult);
            yield break;
        }
        // From here on, every exit releases the in-progress mark with EndPurchase: the TID failure
        // path does so directly, and the success path does so inside the plugin callback.
        plugMgr.StartPurchase();
        // 2. 검증용 TID 발급
        bool isSuccess = false;
        string TID = string.Empty;
        // The item index is sent as a decimal string, and the sell price is sent twice, once as is
        // and once cast to int.
        yield return StartCoroutine(_protocol.CreateGoogleTID(reqData.strProductID, System.Convert.ToString(reqData.iItemIndex), reqData.iSellPrice, (int)reqData.iSellPrice,
            (bSuccess, tID) =>
            {
                isSuccess = bSuccess;
                TID = tID;
            }));

        // The TID request failed, so the purchase mark is released before reporting, and the
        // billing plugin is never invoked.
        if (isSuccess == false)
        {
            var myResult = new stResult_IAB_Flow();
            myResult.bSuccess = false;
            myResult.strMsg = "TID 요청 실패";
            UnityEngine.Debug.LogError(myResult.strMsg);
            plugMgr.EndPurchase();
            onComplete_PurchaseItem(myResult);
            yield break;
        }
        // 3. 구입정보 세팅
        // plugMgr 에서 서버 콜백받을 때 까지 구입정보 가지고 있기
        plugMgr.GetPurchaseData().iInfo = reqData;
        // The TID goes into the purchase payload, so the server can tie the store's purchase to
        // the TID it just issued.
        plugMgr.GetPurchaseData().pInfo.sku = reqData.strProductID;
        plugMgr.GetPurchaseData().pInfo.payload = TID;

        // Starts the store purchase and returns without waiting; the result reaches the caller
        // only through this delegate.
        plugMgr.IAB_PurchaseItem(delegate(stResult_IAB_Flow result)
        {
            plugMgr.EndPurchase();
            onComplete_PurchaseItem(result);
        });
    }

    //stStoreInfo 를 구매하기전 마켓코드가 옳은지 체크
    public int GetMarketCode(dfShopInfo sinfo)
    {
        int iMarketCode = 0;
        stStoreInfo outStoreInfo = GetStoreInfo(sinfo.strItemCode, sinfo.iItemCount);
        if (outStoreInfo == null)
        {
            return -1;
        }

        if (!string.IsNullOrEmpty(outStoreInfo.market_product_id))
        {
            iMarketCode = GLOBAL.MARKET.USING_MARKET_CODE;
        }
        return iMarketCode;
    }

    // 구글의 구매 영수증 검증
    public IEnumerator VerifyGoogleRecipt(stPurchaseData reqData, System.Action<bool> onComplete)
    {
        bool isSuccess = false;
        NewItemInfo data = null;
        bool isDuplicateRecipt = false;

        yield return StartCoroutine(_protocol.VerifyGoogleRecipt(reqData, (bSuccess, itemInfo, duplicateRecipt) =>
        {
            isSuccess = bSuccess;
            data = itemInfo;
            isDuplicateRecipt = duplicateRecipt;
        }));

        if (isSuccess == false || data == null)
        {
            UnityEngine.Debug.LogError("VerifyGoogleRecipt 통신 실패");
            onComplete(false);
            yield break;
        }

        if (isDuplicateRecipt == true)
        {
            onComplete(true);
            yield break;
        }
        //data에 구글 테이블의 결과를 채우고
        data.SetData(Core.Presenter.Get<WebProcessor>().RecvInfo.result, 0);
        //재화를 갱신하고
        List<string> itemlist = new List<string>();
        itemlist.Add(data.itemCode);
        List<int> updatelist = CreateUpdateList(itemlist);
        yield return StartCoroutine(UpdateList(updatelist));

        // The same three-way split as the iOS path: type A clears and reloads weapons, C reloads
        // characters, and anything else clears and reloads the item inventory.
        switch (data.itemType.ToUpper())
        {
            case "A":
                {
                    Core.Singleton.Get<GameRegistry>().User.Clear(User.InvenDataClearType.Clear_WeaponInven);
                    yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
                    {
                        if (bSuccess == false)
                        {
                            UnityEngine.Debug.LogError("VerifyGoogleRecipt() - GetWeaponInfo() or GetInvenInfo() Error.");
                        }
                        isSuccess = bSuccess;
                    }));
                }
                break;
            case "C":
                {
                    yield return StartCoroutine(_protocol.GetCharacterInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
                    {
                        if (bSuccess == false)
                        {
                            UnityEngine.Debug.LogError("VerifyGoogleRecipt() - GetWeaponInfo() or GetInvenInfo() Error.");
                        }
                        isSuccess = bSuccess;
                    }));
                }
                break;
            default:
                {
                    Core.Singleton.Get<GameRegistry>().User.Clear(User.InvenDataClearType.Clear_ItemInven);
                    yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
                    {
                        if (bSuccess == false)
                        {
                            UnityEngine.Debug.LogError("VerifyGoogleRecipt() - GetInvenInfo() or GetInvenInfo() Error.");
                        }
                        isSuccess = bSuccess;
                    }));
                }

                break;
        }


        // Only the reload call of the chosen branch decides this check.
        if (isSuccess == false)
        {
            UnityEngine.Debug.LogError("VerifyGoogleRecipt 아이템 갱신 실패\n ItemTYpe: " + data.itemType.ToUpper());
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("VerifyGoogleRecipt() - GetUserInfo() or GetInvenInfo() Error.");
            }
            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            UnityEngine.Debug.LogError("VerifyGoogleRecipt - GetUserInfo 실패");
            onComplete(false);
            yield break;
        }

        // These follow-up fetches ignore their own results; onComplete(true) below is reached
        // whether or not they succeed.
        yield return StartCoroutine(_protocol.ReadMailList(Core.Singleton.Get<GameRegistry>().User.USN, false, (bSuccess) =>
        {

        }));

        yield return StartCoroutine(_protocol.GetDailyBuyInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSucceess) =>
        {
        }));

        if (Core.Singleton.Get<GameRegistry>().User.VIP_Level > 0)
        {
            yield return StartCoroutine(_protocol.GetDailyVIPReward(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
            {

            }));
        }


        onComplete(true);
    }

    /// <summary>
    /// Buys the item named by the fields iBuyItemId and iBuyItemCnt, which must be set before this
    /// runs, and then reloads the affected caches. When isBuyPromotion is set, it also moves the
    /// promotion's next display date forward.
    /// </summary>
    public IEnumerator RequestBuyItem(OnWebNetworkComplete onComplete)
    {
        bool isSuccess = false;
        NewItemInfo data = null;

        yield return StartCoroutine(_protocol.GetBuyItemInfo(Core.Singleton.Get<GameRegistry>().User.USN, iBuyItemId, iBuyItemCnt, (bSuccess, itemInfo) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("RequestBuyItem() - GetBuyItemInfo() Error.");
            }

            isSuccess = bSuccess;
            data = itemInfo;
        }));

        if (isSuccess == false || data == null)
        {
            onComplete(false);
			yield break;
        }

        // Reads the latest server result into data before any other request is made.
        data.SetData(Core.Presenter.Get<WebProcessor>().RecvInfo.result, 0);

        // CompareTo returning 0 means the type equals "A"; the weapon-collect quest then advances
        // by 1, whatever the purchased count was.
        if (data.itemType.ToUpper().CompareTo("A") == 0 && MissionCore.instance != null)
        {
            MissionCore.instance.UpdateQuestInfo(
            new Quest_CountData(ENewCondition.WeaponCollect, 1, eMissionLayer.ALL));
        }

        if (isSuccess == true)
        {
            // The daily-buy result stored here is replaced by the reload call in the switch, so it
            // does not decide the final outcome.
            yield return StartCoroutine(_protocol.GetDailyBuyInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
            {
                isSuccess = bSuccess;
            }));
        }

        switch (data.itemType.ToUpper())
        {
            case "A":
                Core.Singleton.Get<GameRegistry>().User.Clear(User.InvenDataClearType.Clear_WeaponInven);

				yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
                {
                    if (bSuccess == false)
                    {
                        UnityEngine.Debug.LogError("RequestBuyItem() - GetWeaponInfo() or GetInvenInfo() Error.");
                    }

                    isSuccess = bSuccess;
                }));

                break;
            case "C":
				// For type C, characters are reloaded, then the item cache is cleared and
				// reloaded. isSuccess ends up holding only the GetInvenInfo result, so a failed
				// character reload is logged but not reported.
				yield return StartCoroutine(_protocol.GetCharacterInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
				{
				    if (bSuccess == false)
					{
					    UnityEngine.Debug.LogError("RequestBuyItem() - GetWeaponInfo() or GetInvenInfo() Error.");
					}

					isSuccess = bSuccess;
				}));

                 Core.Singleton.Get<GameRegistry>().User.Clear(User.InvenDataClearType.Clear_ItemInven);
				yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
				{
				    if (bSuccess == false)
					{
					    UnityEngine.Debug.LogError("RequestBuyItem() - GetInvenInfo() or GetInvenInfo() Error.");
					}

					isSuccess = bSuccess;
				}));
				break;
            default:
                Core.Singleton.Get<GameRegistry>().User.Clear(User.InvenDataClearType.Clear_ItemInven);
                yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
                {
                    if (bSuccess == false)
                    {
                        UnityEngine.Debug.LogError("RequestBuyItem() - GetInvenInfo() or GetInvenInfo() Error.");
                    }

                    isSuccess = bSuccess;
                }));
                break;
        }

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("RequestBuyItem() - GetUserInfo() or GetInvenInfo() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        // 아이템 구매 처리가 완료 된 후에 Promotion 정보 갱신
        // 프로모션 일 경우
        if (isBuyPromotion == true)
        {
            // The flag is cleared first. SetNextDate reads the item id and buy interval from
            // promotionlist at promotionIndex, so that index must point at the promotion that was
            // bought.
            isBuyPromotion = false;

            Core.Singleton.Get<PromotionData>().SetNextDate(promotionID, promotionlist[promotionIndex].itemid, promotionlist[promotionIndex].view_interval_time_buy);

            // Resets the promotion id to -1 once its next date has been recorded.
            promotionID = -1;
        }

        onComplete(true);
    }

    public IEnumerator RequestBuyMaterialItem(OnWebNetworkComplete onComplete)
    {
        // Starting by method name lets StopCoroutine("_RequestBuyMaterialItem") cancel the running
        // purchase; the argument is passed as the single object parameter.
        yield return StartCoroutine("_RequestBuyMaterialItem", onComplete);
    }

    public IEnumerator _RequestBuyMaterialItem(OnWebNetworkComplete onComplete)
    {
        bool isSuccess = false;

        // iBuyItemId is passed for both of the two id arguments of GetBuyMaterialItem.
        yield return StartCoroutine(_protocol.GetBuyMaterialItem(Core.Singleton.Get<GameRegistry>().User.USN, iBuyItemId, iBuyItemId,
            (bSuccess) =>
            {
                if (bSuccess == false)
                {
                    UnityEngine.Debug.LogError("RequestBuyMaterialItem() - RequestBuyMaterialItem() Error.");
                }

                isSuccess = bSuccess;
            }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        // Both caches are emptied before reloading because the purchase can add to either of them;
        // they are refilled in order, inventory then weapons, and the coroutine stops at the first
        // failure.
        Core.Singleton.Get<GameRegistry>().User.Clear(User.InvenDataClearType.Clear_ItemInven);
        Core.Singleton.Get<GameRegistry>().User.Clear(User.InvenDataClearType.Clear_WeaponInven);
        yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("RequestBuyMaterialItem() - RequestBuyMaterialItem() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("RequestBuyMaterialItem() - RequestBuyMaterialItem() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("RequestBuyMaterialItem() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        if (MissionCore.instance != null)
        {
            // A single random-box purchase advances the Buy_RandomBox quest by 1; the multi
            // version below advances it by 10.
            MissionCore.instance.UpdateQuestInfo(
    new Quest_CountData(ENewCondition.Buy_RandomBox, 1, eMissionLayer.ALL));
        }

        onComplete(isSuccess);
    }

    public IEnumerator RequestBuyMaterialItemMulti(OnWebNetworkComplete onComplete)
    {
        // Started by name for the same reason as RequestBuyMaterialItem, so it can be stopped with
        // StopCoroutine using this string.
        yield return StartCoroutine("_RequestBuyMaterialItemMulti", onComplete);
    }

    public IEnumerator _RequestBuyMaterialItemMulti(OnWebNetworkComplete onComplete)
    {
        bool isSuccess = false;

        // The third id argument is iBuyItemId plus 1000; for example, 5 becomes 1005, while the
        // first two ids stay equal to iBuyItemId.
        yield return StartCoroutine(_protocol.GetBuyGachaMulti(Core.Singleton.Get<GameRegistry>().User.USN, iBuyItemId, iBuyItemId, iBuyItemId + 1000,
            (bSuccess) =>
            {
                if (bSuccess == false)
                {
                    UnityEngine.Debug.LogError("RequestBuyMaterialItemMulti() - RequestBuyMaterialItemMulti() Error.");
                }

                isSuccess = bSuccess;
            }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        // The same clear-and-reload sequence as the single purchase, stopping at the first failed
        // fetch.
        Core.Singleton.Get<GameRegistry>().User.Clear(User.InvenDataClearType.Clear_ItemInven);
        Core.Singleton.Get<GameRegistry>().User.Clear(User.InvenDataClearType.Clear_WeaponInven);
        yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("RequestBuyMaterialItemMulti() - RequestBuyMaterialItemMulti() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("RequestBuyMaterialItem() - RequestBuyMaterialItem() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("RequestBuyMaterialItemMulti() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        if (MissionCore.instance != null)
        {
            MissionCore.instance.UpdateQuestInfo(
    new Quest_CountData(ENewCondition.Buy_RandomBox, 10, eMissionLayer.ALL));
        }

        onComplete(isSuccess);
    }

    /// <summary>
    /// Sends the master item, sub item, sub count and gold cost to the server, with a fixed last
    /// argument of 1. It then empties both caches and reloads user info, weapons, characters and
    /// inventory in that order. The first failed request reports false.
    /// </summary>
    public IEnumerator UpgradeWeapon(UpgradeInfoData data, OnWebNetworkComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_protocol.GetWeaponUpgradeInfo(Core.Singleton.Get<GameRegistry>().User.USN, data.strMasterItemCode, data.uMasterIsn, data.strSubItemCode, data.uSubIsn, data.iSubCount, data.iSpendGold, 1,
        (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("UpgradeWeapon() - GetWeaponUpgradeInfo() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        // Clearing happens only after the upgrade request succeeded, so a failed upgrade leaves
        // the cached inventories intact.
        var user = Core.Singleton.Get<GameRegistry>().User;
        user.Clear(User.InvenDataClearType.Clear_WeaponInven);
        user.Clear(User.InvenDataClearType.Clear_ItemInven);
        
        yield return StartCoroutine(_protocol.GetUserInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("UpgradeWeapon() - GetUserInfo() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_protocol.GetWeaponInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("UpgradeWeapon() - GetWeaponInfo() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_protocol.GetCharacterInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("UpgradeWeapon() - GetCharacterInfo() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        yield return StartCoroutine(_protocol.GetInvenInfo(Core.Singleton.Get<GameRegistry>().User.USN, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("UpgradeWeapon() - GetInvenInfo() Error.");
            }

            isSuccess = bSuccess;
        }));

        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        onComplete(isSuccess);
    }

    /// <summary>
    /// Saves a finished play session. The save's success flag is recorded but does not stop the
    /// coroutine: gun score, missions and the in-game-play quest update still run before
    /// onComplete.
    /// </summary>
    public IEnumerator SaveGamePlay(GameSaveData data, OnWebNetworkComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_protocol.SaveGamePlay(data.usn, data.char_itemcode, data.char_isn, data.arms_itemcode, data.arms_isn, data.playtime, data.kills, data.assist, data.death, data.headshot, data.head_hit, data.chest_hit, data.hit_count, data.game_type_index, data.clear_rate, data.season_no, data.pvp_team, data.pvp_room_no, data.pvp_logtype, (bSuccess) =>
        {
            if (bSuccess == false)
            {
                UnityEngine.Debug.LogError("SaveGamePlay() Error.");
            }

            isSuccess = bSuccess;
        }));

        yield return StartCoroutine(SaveGunScoreAndMission(data));

        // The quest update is given the game type index from Util, not data.game_type_index, and
        // it counts one play.
        yield return MissionCore.instance.UpdateQuestInfo_Coroutine(
            new Quest_CheckValueData(ENewCondition.IngamePlay, 1, Assets.Scripts.Utility.Util.GetGameTypeIndex(), eMissionLayer.ALL));

        onComplete(isSuccess);
    }

    /// <summary>
    /// Forwards the match result to GetGameResult. Note that the argument order differs from this
    /// method's parameters: the buff items come before the character and weapon serials. The
    /// outcome is reported as a single bool.
    /// </summary>
    public IEnumerator RequestGameResult(long usn, int gamePlayid, int gameTypeid, long char_isn, long m1_isn, long m2_isn, bool clearAuto, int win, int ranking, uint pvp_room_no, string buffitem_01, string buffitem_02, string buffitem_03, string buffitem_04, int add_gold, int aid_point, int kill_count, int assist_count, OnWebNetworkComplete onComplete)
    {
        bool isSuccess = false;

        yield return StartCoroutine(_protocol.GetGameResult(usn, gamePlayid, gameTypeid, clearAuto, buffitem_01, buffitem_02, buffitem_03, buffitem_04, char_isn, m1_isn, m2_isn, win, ranking, pvp_room_no, add_gold, aid_point, kill_count, assist_count, (bSuccess) =>
            {
                if (bSuccess == false)
                {
                    UnityEngine.Debug.LogError("RequestGameResult() Error - GamePlayID: " + gamePlayid + " GameTypeID: " + gameTypeid);
                }

                isSuccess = bSuccess;
            }));

        // Failure reports false and ends the coroutine; success falls through to report true.
        if (isSuccess == false)
        {
            onComplete(false);
            yield break;
        }

        onComplete(isSuccess);
    }
}
