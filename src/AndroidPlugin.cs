using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using UnityEngine;

/// <summary>
/// The game's Android bridge (billing, local push, meta data, log). This build runs where no Google
/// services are present: billing holds no purchases and cancels new ones, and no push token or
/// advertising id exists. Local pushes are kept in a list until they fall due or are cancelled.
/// </summary>
public class AndroidPlugin : Presenter
{
    public class IABResult
    {
        public bool bSuccess;
        public int nP2U_MsgNo;
        public int nGoogle_Code;
        public string strMsg = string.Empty;
    }

    public class IABInventoryResult : IABResult
    {
        public List<stPurchaseItemInfo> Data = new List<stPurchaseItemInfo>();
    }

    public class IABPurchaseResult : IABResult
    {
        public stPurchaseItemInfo Data = new stPurchaseItemInfo();
    }

    public class LocalPush
    {
        public eLocalPushIDs id;
        public string title;
        public string message;
        public DateTime dueTime;
    }

    /// <summary>
    /// Google Play billing's answer when the player cancels a purchase.
    /// </summary>
    private const int _BILLING_USER_CANCELED = 1;

    private readonly List<stPurchaseItemInfo> _inventory = new List<stPurchaseItemInfo>();

    public List<LocalPush> LocalPushes { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        LocalPushes = new List<LocalPush>();
    }

    public void IAB_Initialize(Delegate_IAB_Initialize callback)
    {
        callback(true, string.Empty);
    }

    /// <summary>
    /// Reports the purchases paid but not yet consumed.
    /// </summary>
    public void IAB_UpdateInventory(Action<IABInventoryResult> callback)
    {
        IABInventoryResult result = new IABInventoryResult();
        result.bSuccess = true;
        result.Data.AddRange(_inventory);
        callback(result);
    }

    public void IAB_Purchase(stPurchaseData purchase, Action<IABPurchaseResult> callback)
    {
        IABPurchaseResult result = new IABPurchaseResult();
        result.bSuccess = false;
        result.nGoogle_Code = _BILLING_USER_CANCELED;
        result.strMsg = "Purchase cancelled: " + purchase.pInfo.sku;
        callback(result);
    }

    /// <summary>
    /// Consumes the purchases that the last inventory update reported.
    /// </summary>
    public void IAB_Consume(Action<IABResult> callback)
    {
        _inventory.Clear();
        IABResult result = new IABResult();
        result.bSuccess = true;
        callback(result);
    }

    public void AddLocalPush(eLocalPushIDs id, string title, string message, int remainTimeSec)
    {
        CancelLocalPush(id);
        LocalPushes.Add(new LocalPush { id = id, title = title, message = message, dueTime = DateTime.Now.AddSeconds(remainTimeSec) });
    }

    public void CancelLocalPush(eLocalPushIDs id)
    {
        LocalPushes.RemoveAll(p => p.id == id);
    }

    /// <summary>
    /// Reads the meta data; a push token and an advertising id do not exist on this device.
    /// </summary>
    public void GetAndroidMetaData(Delegate_GetAndroidMetaData callback, Delegate_GetGCMToken gcmTokenCallback, Delegate_GetADID adidCallback)
    {
        callback(true);
        gcmTokenCallback(false, new stGetGCMToken());
        adidCallback(false, string.Empty);
    }

    public void AndroidLog(string log)
    {
        Debug.Log(log);
    }

    private void Update()
    {
        LocalPushes.RemoveAll(p => p.dueTime <= DateTime.Now);
    }
}
