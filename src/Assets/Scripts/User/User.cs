/*
 * Holds the signed-in player's client-side state: login identity, profile values read from _data,
 * the weapon, cartridge and item inventories, and the mail, friend, mission and troop lists.
 * Server results arrive as WebProcessor.JSResult. SetLoginData, SetUserData and the Set*InvenData
 * methods copy them in, and each inventory call appends one parsed entry. Coupon, free-give and
 * friend-hire timers compare stored dates with nowTime, which shifts the local clock by a
 * GameRegistry offset. Cartridge ability totals combine a weapon's six slot isns with the
 * cartridge list and the SFManager and GameFactory tables.
 */
namespace Assets.Scripts.User { 
    using CodeStage.AntiCheat.ObscuredTypes;
    using System.Collections.Generic;

    /// <summary>
    /// The list and dictionary getters hand out the stored collections themselves, so a caller that
    /// adds to or clears one through a getter changes this object's state directly.
    /// </summary>
    public class User
    {
        #region private values 
        /// <summary>
        /// Zero span used by IsFreeGoldGacha and IsFreeJewelGacha as the threshold for a coupon
        /// date that has been reached.
        /// </summary>
        private System.TimeSpan DateTimeZero = new System.TimeSpan(0, 0, 0, 0, 0);

        private UserData _data;
        protected List<WeaponInven> _weaponInven = new List<WeaponInven>();
        private List<CartridgeInven> _cartridgeInven = new List<CartridgeInven>();
        protected List<ItemInven> _itemInven = new List<ItemInven>();
        protected Dictionary<long, MailInfo> _mailStore = new Dictionary<long, MailInfo>();
        /// <summary>
        /// The 5 is only an initial capacity; the friendData getter adds eight tabs the first time
        /// it is read while the dictionary is empty.
        /// </summary>
        protected Dictionary<FriendTab, System.Collections.Generic.List<stFriendInfo>> _friendData = new Dictionary<FriendTab, List<stFriendInfo>>(5);
        protected System.Collections.Generic.List<st_MissionData> _missiondata = new List<st_MissionData>();
        private UserScore _score;
        protected System.Collections.Generic.List<stEventMissionInfo> _eventmission = new System.Collections.Generic.List<stEventMissionInfo>();
        protected System.Collections.Generic.List<EventMissionData> _eventmissiondata = new System.Collections.Generic.List<EventMissionData>();
        protected System.Collections.Generic.List<GunMissionData> _gunMissiondata = new System.Collections.Generic.List<GunMissionData>();
        protected System.Collections.Generic.List<GunRecordInfo> _gunRecordInfo = new System.Collections.Generic.List<GunRecordInfo>();
        protected System.Collections.Generic.List<stSendTroopInfo> _sendTroopData = new List<stSendTroopInfo>();
        public List<stFTT_PushRewardInfo> FTT_PushRewardInfo = new List<stFTT_PushRewardInfo>();
        /// <summary>
        /// Cached upper bound for VIP_Level; zero or less means it has not yet been read from the
        /// factory table (see vipMaxCount).
        /// </summary>
        ObscuredInt _vipMaxCount = 0;
        /// <summary>
        /// Last computed troop count, returned by troopsNum when no matching item is found; starts
        /// at 1.
        /// </summary>
        private int _troopNumber = 1;
        /// <summary>
        /// Backing value for USN, held as a plain long; the ObscuredLong property converts on every
        /// get and set.
        /// </summary>
        private long usn;
        #endregion

        public User()
        {
            // LogInInfo is created here so SetLoginData can call LogInInfo.SetData on it directly.
            this.LogInInfo = new LogInInfo();
        }

        #region public get
        /// <summary>
        /// Returns the stored list itself; troopsNum and the item lookup methods read this same
        /// list.
        /// </summary>
        public System.Collections.Generic.List<ItemInven> ItemInvenData
        {
            get { return _itemInven; }
        }
        public List<CartridgeInven> CartridgeInvenData
        {
            get { return _cartridgeInven; }
        }
        public System.Collections.Generic.List<WeaponInven> WeaponInvenData
        {
            get { return _weaponInven; }
        }
        #region mail
        public Dictionary<long, MailInfo> MailDatas
        {
            get { return _mailStore; }
        }
        #endregion
        #region mission
        public System.Collections.Generic.List<st_MissionData> missiondata
        {
            get { return _missiondata; }
        }
        #endregion
        #region friend
        public Dictionary<FriendTab, System.Collections.Generic.List<stFriendInfo>> friendData
        {
            get
            {
                // Runs only while the dictionary is empty: it adds tabs 0 to 7, each with an empty
                // list, so FindFriend, GetFriend and SelectHireFriendState can index tabs without
                // adding them. If the dictionary is ever emptied, the next read rebuilds it.
                if (_friendData.Count <= 0) {
                    for (int n = 0; n < 8; ++n) {
                        _friendData.Add((FriendTab)n, new List<stFriendInfo>());
                    }
                }
                return _friendData;
            }
        }

        #endregion
        #region eventMission
        public System.Collections.Generic.List<stEventMissionInfo> EventMission
        {
            get { return _eventmission; }
        }
        public System.Collections.Generic.List<EventMissionData> eventMissiondata
        {
            get { return _eventmissiondata; }
        }
        #endregion
        #region eventMission
        public System.Collections.Generic.List<GunMissionData> gunMissionData
        {
            get { return _gunMissiondata; }
        }
        public System.Collections.Generic.List<GunRecordInfo> gunRecordInfo
        {
            get { return _gunRecordInfo; }
        }
        #endregion
        #region troop
        public System.Collections.Generic.List<stSendTroopInfo> sendTroopData
        {
            get { return _sendTroopData; }
        }
        #endregion
        #endregion
        #region main_user_data

        public LogInInfo LogInInfo { get; set; }
        #region user_info
        public ObscuredLong USN
        {
            get { return usn; }
            set { usn = (long)value; }
        }
        public string Account { get; set; }
        public string NickName { get; set; }
        public string AuthKey { get; set; }
        public string Tx_idx { get; set; }
        public eLoginType LoginType { get; set; }
        /// <summary>
        /// Level and the getters after it read fields of _data, so they hold whatever the last
        /// SetUserData or SetUserData_Simple call stored.
        /// </summary>
        public int Level
        {
            get { return _data.u_level; }
        }
        public int GachaLevel
        {
            get { return _data.gacha_level; }
        }
        public ObscuredInt UserEXP
        {
            get { return _data.exp_s; }
        }
        public long UserSkin
        {
            get
            {
                return _data.c_isn;
            }
        }
        public ObscuredLong GOLD
        {
            get { return _data.gold_s; }
        }
        /// <summary>
        /// JEWEL, TutorialScene, StarPointPVP, del_cnt and season_reset are the only profile values
        /// here with setters, and they write straight into _data.
        /// </summary>
        public ObscuredLong JEWEL
        {
            get { return _data.jewel; }
            set { _data.jewel = value; }
        }
        public ObscuredInt CurrentStageID
        {
            get { return _data.current_stage_id; }
        }
        public ObscuredInt TutorialScene
        {
            get { return _data.tutorial_idx; }
            set { _data.tutorial_idx = value; }
        }
        public ObscuredInt StarPointPVP
        {
            get { return _data.star_point_pvp; }
            set 
            {
                _data.star_point_pvp = value;
            }
        }
        
        public ObscuredInt Up_PVP_Level
        {
            get { return _data.up_pvp_level; }
        }
        public ObscuredInt EloPointPVP
        {
            get { return _data.elo_point; }
        }
        public ObscuredInt pve_count
        {
            get { return _data.pve_count; }
        }
        public ObscuredInt coop_count
        {
            get { return _data.coop_count; }
        }
        public ObscuredInt special_count
        {
            get { return _data.special_count; }
        }
        public ObscuredInt pvp_win
        {
            get { return _data.pvp_win; }
        }
        public ObscuredInt VIP_Level
        {
            get 
            {
                // Caps the server VIP level at vipMaxCount. For example, 11 dfVIPInfo rows give a
                // cap of 10, so a stored level of 12 reads as 10.
                return UnityEngine.Mathf.Min((int)_data.vip_level, (int)vipMaxCount);
            }
        }
        public ObscuredInt friend_point
        {
          get { return _data.friend_point; }
        }
        public ObscuredInt total_gold
        {
            get { return _data.total_gold; }
        }
        public System.DateTime last_buy_gold
        {
            get { return _data.last_buy_gold; }
        }
        public ObscuredInt total_jewel
        {
            get { return _data.total_jewel; }
        }
        public System.DateTime last_buy_jewel
        {
            get { return _data.last_buy_jewel; }
        }
        public ObscuredInt del_cnt
        {
            get { return _data.del_cnt; }
            set { _data.del_cnt = value; }
        }
        public System.DateTime dbTime
        {
            get { return _data.db_time; }
        }
        public ObscuredBool is_admin
        {
            get { return _data.admin_f; }
        }
        public ObscuredInt alarm
        {
            get { return _data.alarm_f; }
        }
        public ObscuredInt kakao_invite
        {
            get { return _data.kakao_invite; }
        }
        public ObscuredInt kakao_invite_reward
        {
            get { return _data.kakao_invite_reward; }
        }
        public bool season_reset
        {
            get { return _data.bSeason_reset; }
            set { _data.bSeason_reset = value; }
        }
        public ObscuredInt vipMaxCount
        {
            get
            {
                // The count is read again whenever the cache is zero or less, so with a single-row
                // table (cap 0) the factory is queried on every read.
                if ((int)_vipMaxCount <= 0)
                {
                    _vipMaxCount = Cores.Core.Presenter.Get<GameFactory>().GetFactoryItemCount<dfVIPInfo>() - 1;
                }
                return _vipMaxCount;
            }
        }
        public ObscuredInt popup_count
        {
            get { return _data.popup_count; }
        }
        public ObscuredInt normal_gacha_coupon
        {
            get { return _data.normal_gacha_coupon; }
        }
        public ObscuredInt jewel_gacha_coupon
        {
            get { return _data.jewel_gacha_coupon; }
        }
        public ObscuredInt attendance_event_no
        {
            get { return _data.attendance_event_no; }
        }
        public System.DateTime nowTime
        {
            get
            {
                // Local clock shifted by GameRegistry.errorTimetoDB; the coupon, free-give and
                // hire checks below compare stored dates against this value.
                return System.DateTime.Now + Cores.Core.Singleton.Get<GameRegistry>().errorTimetoDB;
            }
        }


        #endregion
        #region escapeinfo

        public System.DateTime EscapeTime
        {
            get { return _data.escape_datetime; }
        }
        public System.TimeSpan GetEscapePenaltyTime()
        {
            // Measured against the plain DateTime.Now, not nowTime; a negative span means
            // escape_datetime has already passed.
            System.TimeSpan time = EscapeTime - System.DateTime.Now;
            return time;
        }
        #endregion
        #region Troops
        public ObscuredInt troopsNum
        {
            get
            {
                // When the cached index is out of range, including when the inventory is empty,
                // the last computed count is returned.
                if (ItemInvenData.Count <= troopnumIdx)
                {
                    return this._troopNumber;
                }

                // The list is searched only when the cached slot no longer holds an item whose
                // code contains the fixed code.
                if (!ItemInvenData[troopnumIdx].itemCode.Contains("FZ010001"))
                {
                    troopnumIdx = ItemInvenData.FindIndex(x => { return x.itemCode.Contains("FZ010001"); });
                }

                // No matching item: the index goes back to 0 and the previous count is kept.
                if (troopnumIdx < 0)
                {
                    troopnumIdx = 0;
                    return this._troopNumber;
                }
                // The troop count is the item's use_cnt plus one; for example, use_cnt 2 gives 3.
                this._troopNumber = ItemInvenData[troopnumIdx].use_cnt + 1;
                return this._troopNumber;
            }
        }
        /// <summary>
        /// Index into ItemInvenData that troopsNum keeps between reads, so a repeat read usually
        /// skips the search.
        /// </summary>
        int troopnumIdx = 0;
        #endregion

        #region ClanName
        public string clanName { get; set; }
        public string clanMark { get; set; }
        #endregion

        #region Logic~
        /// <summary>
        /// 인벤토리 정리
        /// </summary>
        public void Clear(InvenDataClearType type)
        {
            // Clear_WeaponInven and Clear_ItemInven leave the cartridge list alone. Only Clear_All
            // empties all three lists, and any other value does nothing.
            switch (type)
            {
                case InvenDataClearType.Clear_WeaponInven: { _weaponInven.Clear(); } break;
                case InvenDataClearType.Clear_ItemInven: { _itemInven.Clear(); } break;
                case InvenDataClearType.Clear_All:
                {
                    _weaponInven.Clear();
                    _cartridgeInven.Clear();
                    _itemInven.Clear();
                }
                break;
            }

        }
        public void ClearWeapon()
        {
            if (null == _weaponInven)
            {
                return;
            }
            _weaponInven.Clear();
        }
        public void SetLoginData(WebProcessor.JSResult result)
        {
            // USN and AuthKey are assigned before the guarded call, so they are kept even if
            // LogInInfo.SetData throws.
            USN = result.GetValue<long>("usn");
            this.AuthKey = result.GetValue("user_token");

            UnityEngine.Debug.Log("Real Usn " + USN);
            // An exception from LogInInfo.SetData is logged and swallowed, and SetLoginOption
            // still runs.
            try
            {
                LogInInfo.SetData(result);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("SetLoginData error: " + e.ToString());
            }
            SetLoginOption(result);
        }
        void SetLoginOption(WebProcessor.JSResult result)
        {
            // Defaults used when a key is absent: push_alarm 0 and both Kakao flags off.
            int push_alarm = 0;
            bool bKakaoProfile = false;
            bool bKakaoMessege = false;
            string tmp = null;

            if (result.ContainsKey("push_alarm"))
            {
                push_alarm = result.GetValue<int>("push_alarm");
            }
            if (result.ContainsKey("kakao_profile_f"))
            {
                tmp = result.GetValue("kakao_profile_f");
                if (!string.IsNullOrEmpty(tmp))
                {
                    // Any value that contains Y counts as on; every other non-empty value counts
                    // as off.
                    bKakaoProfile = tmp.Contains("Y") ? true : false;
                }
            }
            if (result.ContainsKey("kakao_messege_f"))
            {
                tmp = result.GetValue("kakao_messege_f");
                if (!string.IsNullOrEmpty(tmp))
                {
                    bKakaoMessege = tmp.Contains("Y") ? true : false;
                }
            }
            Cores.Apps.Option opt = Cores.Core.Singleton.Get<Cores.Apps.Option>();
            // Traced mapping: 0 turns both alarms on, 1 turns on PushAlarm only, 2 turns on
            // AtNightAlarm only, and 3 or more turns both off.
            opt.PushAlarm = push_alarm < 2;
            opt.AtNightAlarm = push_alarm == 2 || push_alarm == 0;

            opt.KakaoProfile = bKakaoProfile;
            opt.KakaoMessage = bKakaoMessege;

            // The options are applied only after all four values have been set.
            opt.ApplyOption();
        }
        public int GetGoldGachaFullTime()
        {
            // Returns 0 when no coupon is held. Otherwise it returns the whole seconds until
            // normal_gacha_coupon_date, clamped at 0; for example, 90.7 s left gives 90.
            if (this.normal_gacha_coupon > 0)
            {
                return UnityEngine.Mathf.Max(0, (int)(this._data.normal_gacha_coupon_date - this.nowTime).TotalSeconds);
            }
            return 0;
        }
        public string GetFreeGoldCountDown()
        {
            System.TimeSpan time = this._data.normal_gacha_coupon_date - this.nowTime;

            // Only a positive span is formatted. The span is turned into a DateTime from its ticks
            // so that HH:mm:ss prints it; for example, 1 h 5 min 3 s gives 01:05:03.
            if (time.Ticks > 0)
            {
                string s = new System.DateTime(time.Ticks).ToString("HH:mm:ss");
                return s;
            }
            return "00:00:00";
        }
        public int IsFreeGoldGacha()
        {
            // Three-way result: -1 when no coupon is held, 1 once the coupon date has been reached
            // on the adjusted clock, and 0 while it is still ahead.
            if (this.normal_gacha_coupon <= 0)
            {
                return -1;
            }
            System.TimeSpan time = this._data.normal_gacha_coupon_date - this.nowTime;
            return time <= DateTimeZero ? 1 : 0;
        }

        public int IsFreeJewelGacha()
        {
            // Same three-way result as IsFreeGoldGacha, using the jewel coupon count and date.
            if (this.jewel_gacha_coupon <= 0)
            {
                return -1;
            }
            System.TimeSpan time = this._data.jewel_gacha_coupon_date - this.nowTime;
            return time <= DateTimeZero ? 1 : 0;
        }

        public string GetFreeJewelCountDown()
        {
            System.TimeSpan time = this._data.jewel_gacha_coupon_date - this.nowTime;

            if (time.Ticks > 0)
            {
                // Built from total hours and unpadded minutes and seconds, so 1 h 5 min 3 s gives
                // 1:5:3, unlike the padded gold countdown.
                string s = (int)time.TotalHours + ":"
                            + time.Minutes.ToString() + ":"
                            + time.Seconds.ToString();
                return s;
            }

            return "00:00:00";
        }

        public bool IsFreeCartridgeGacha()
        {
            // Reads the same jewel_gacha_coupon count and date as IsFreeJewelGacha, but returns
            // true only when a coupon is held and the date has been reached.
            if (this.jewel_gacha_coupon <= 0)
            {
                return false;
            }
            float leftTime = (float)(this._data.jewel_gacha_coupon_date - this.nowTime).TotalSeconds;
            return leftTime <= 0;
        }

        public string GetFreeCartridgeCountDown()
        {

            // Same date and same string format as GetFreeJewelCountDown.
            System.TimeSpan time = this._data.jewel_gacha_coupon_date - this.nowTime;

            if (time.Ticks > 0)
            {
                string s = (int)time.TotalHours + ":"
                            + time.Minutes.ToString() + ":"
                            + time.Seconds.ToString();
                return s;
            }

            return "00:00:00";
        }

        public bool IsFreeGiveTime()
        {           
            // True once free_give_date is at or before the adjusted clock.
            return this._data.free_give_date <= this.nowTime;
        }

        public string GetFreeGiveTimeStr()
        {
            if (this._data.free_give_date <= this.nowTime)
            {
                return "00:00:00";
            }
            // The remaining span is formatted through a DateTime built from its ticks, giving
            // HH:mm:ss.
            return new System.DateTime((this._data.free_give_date - this.nowTime).Ticks).ToString("HH:mm:ss");
        }
        /// <summary>
        /// Find friend
        /// </summary>
        public stFriendInfo FindFriend(long usn)
        {
            stFriendInfo ret = null;
            // Searches every tab in dictionary order and returns the first friend with that usn,
            // or null when no tab has one.
            foreach (var item in friendData)
            {
                if (item.Value.Count <= 0)
                    continue;
                int idx = item.Value.FindIndex(x => { return x.usn == usn; });
                if (idx < 0)
                {
                    continue;
                }
                ret = item.Value[idx];
                break;
            }
            return ret;
        }
        public void SetUserData(WebProcessor.JSResult result)
        {
            // NickName is set before _data is parsed, so it is kept even if _data.SetData throws;
            // that exception is only logged.
            NickName = result.GetValue("nick");
            try
            {
                _data.SetData(result);
            }
            catch(System.Exception ex)
            {
                UnityEngine.Debug.Log("ex: "+ex.ToString());
            }

            // c_isn is taken only while no character is selected, so later profile loads do not
            // replace a selection already made.
            if (lSelectedCharacterISN == 0)
            {
                lSelectedCharacterISN = result.GetValue<long>("c_isn");
            }
        }
        public void SetUserData_Simple(WebProcessor.JSResult result)
        {
            _data.SetData_Simple(result);
        }
        public void SetScoreData(Dictionary<string, string> result)
        {
            this._score.SetData(result);
        }
        public void SetWeaponInvenData(WebProcessor.JSResult result, int index)
        {
            WeaponInven invenInfo;
            invenInfo = new WeaponInven();
            invenInfo.SetData(result, index);
            // Entries that parse to isn 0 are dropped. SetCartridgeInvenData does the same, but
            // SetItemInvenData adds every entry.
            if (invenInfo.isn == 0) { return; }
            _weaponInven.Add(invenInfo);
        }

        public void SetCartridgeInvenData(WebProcessor.JSResult result, int index)
        {
            CartridgeInven cart;
            cart = new CartridgeInven();
            cart.SetData(result, index);
            if (cart.isn == 0)
            {
                return;
            }
            _cartridgeInven.Add(cart);
        }
        public void SetItemInvenData(WebProcessor.JSResult result, int index)
        {

            // Each call parses the entry at index and appends it, so calling twice for the same
            // index adds it twice.
            ItemInven cart = new ItemInven();
            cart.SetData(result, index);
            _itemInven.Add(cart);

        }
        /// <summary>
        /// When no weapon matches, a new WeaponInven is returned rather than null; GetItemFromIsn
        /// returns null instead.
        /// </summary>
        public WeaponInven GetWeaponFromIsn(long isn)
        {
            for (int i = 0; i < _weaponInven.Count; ++i)
            {
                if (isn == _weaponInven[i].isn)
                {
                    return _weaponInven[i];
                }
            }
            return new WeaponInven();
        }
        public string GetWeaponItemCodeFromIsn(long isn)
        {
            for (int i = 0; i < _weaponInven.Count; ++i)
            {
                if (isn == _weaponInven[i].isn)
                {
                    return _weaponInven[i].itemcode;
                }
            }
            return string.Empty;
        }

        public int GetWeaponExpFromIsn(long isn)
        {
            for (int i = 0; i < _weaponInven.Count; ++i)
            {
                if (isn == _weaponInven[i].isn)
                {
                    return _weaponInven[i].exp;
                }
            }
            return 0;
        }

        public int GetWeaponGunStarFromIsn(long isn)
        {
            for (int i = 0; i < _weaponInven.Count; ++i)
            {
                if (isn == _weaponInven[i].isn)
                {
                    return _weaponInven[i].gun_star;
                }
            }
            return 0;
        }


        /// <summary>
        /// index 는 0~5
        /// </summary>
        public long GetWeaponCartridgeFromIsn(long isn, int index)
        {
            for (int i = 0; i < _weaponInven.Count; ++i)
            {
                if (isn == _weaponInven[i].isn)
                {
                    // Slot index 0 to 5 maps to cartridge_isn_01 to _06. Any other index falls
                    // through and the loop goes on, so the result is 0, as it is for an unknown
                    // weapon.
                    switch (index)
                    {
                        case 0: { return _weaponInven[i].cartridge_isn_01; }
                        case 1: { return _weaponInven[i].cartridge_isn_02; }
                        case 2: { return _weaponInven[i].cartridge_isn_03; }
                        case 3: { return _weaponInven[i].cartridge_isn_04; }
                        case 4: { return _weaponInven[i].cartridge_isn_05; }
                        case 5: { return _weaponInven[i].cartridge_isn_06; }
                    }
                }
            }
            return 0;
        }

        public CartridgeInven GetCartridgeFromIsn(long isn)
        {

            for (int i = 0; i < _cartridgeInven.Count; i++)
            {
                if (isn == _cartridgeInven[i].isn)
                {
                    return _cartridgeInven[i];

                }
            }
            // No match returns a new CartridgeInven; the set-list methods below count only
            // cartridges with a positive isn.
            return new CartridgeInven();
        }
        public ItemInven GetItemFromIsn(long isn)
        {
            for (int i = 0; i < _itemInven.Count; ++i)
            {
                if (isn == _itemInven[i].isn)
                {
                    return _itemInven[i];
                }
            }
            return null;
        }

        public ItemInven GetItemFromItemcode(string itemcode)
        {
            for (int i = 0; i < _itemInven.Count; ++i)
            {
                if (itemcode == _itemInven[i].itemCode)
                {
                    return _itemInven[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Type의 종류는 기존 팩토리 과 유사 [M : 임무서, F: 유지비 등등]
        /// </summary>
        public ItemInven GetItemFromTypeAndFactoryIndex(char type, int factoryIndex)
        {
            for (int i = 0; i < _itemInven.Count; ++i)
            {
                // Matches on factoryIndex and the first character of itemCode. For example, type
                // 'M' with factoryIndex 3 returns the first item whose code starts with M and
                // whose factoryIndex is 3.
                if ((factoryIndex == _itemInven[i].factoryIndex)
                    && (_itemInven[i].itemCode[0] == type))
                {
                    return _itemInven[i];
                }
            }
            return null;
        }


        public int GetItemCount(string itemcode)
        {
            int ret = 0;
            for (int i = 0; i < _itemInven.Count; ++i)
            {
                if (itemcode == _itemInven[i].itemCode)
                {

                    // Returns the use_cnt of the first item with that exact code, or 0 when none
                    // has it.
                    return _itemInven[i].use_cnt;
                }
            }
            return ret;
        }

        public float GetEquipCartridgeAbility(long Weapon_isn, EAbilityType Type)
        {
            // idx stays -1 when no weapon has Weapon_isn, and the result is then 0.
            int idx = -1;
            for (int i = 0; i < _weaponInven.Count; i++)
            {
                if (_weaponInven[i].isn == Weapon_isn) { idx = i; }
            }
            if (0 > idx) { return 0.0f; }

            float ret = 0.0f;
            // Indexed by cset_no; entries 1 to 6 are used and entry 0 stays unused.
            int[] arr_setCount = new int[7];
            for (int i = 0; i < _cartridgeInven.Count; i++)
            {
                CartridgeInven cInven = _cartridgeInven[i];
                // Only cartridges sitting in one of this weapon's six slots contribute.
                if ((_weaponInven[idx].cartridge_isn_01 != cInven.isn) &&
                    (_weaponInven[idx].cartridge_isn_02 != cInven.isn) &&
                    (_weaponInven[idx].cartridge_isn_03 != cInven.isn) &&
                    (_weaponInven[idx].cartridge_isn_04 != cInven.isn) &&
                    (_weaponInven[idx].cartridge_isn_05 != cInven.isn) &&
                    (_weaponInven[idx].cartridge_isn_06 != cInven.isn))
                {
                    continue;
                }
                // A set number outside 1 to 6 skips the cartridge entirely, so it adds neither to
                // the set count nor through its options.
                if ((1 > cInven.cset_no) || (7 <= cInven.cset_no)) { continue; }
                arr_setCount[cInven.cset_no]++;
                // option is a comma-separated list of option ids; empty pieces such as a trailing
                // comma are ignored.
                System.String[] option_arr = cInven.option.Split(',');

                foreach (System.String item in option_arr)
                {
                    if (string.IsNullOrEmpty(item)) continue;

                    // Convert.ToInt32 throws on a piece that is not an integer. Each id is mapped
                    // to an ability type, and its grade- and level-based value is added only when
                    // that type equals Type.
                    int opType = System.Convert.ToInt32(item);
                    opType = (int)Cores.Core.Presenter.Get<SFManager>().Convert_CartridgeOptionToAbilityType(opType);
                    if ((int)Type != opType) { continue; }

                    float val = Cores.Core.Presenter.Get<SFManager>().GetCartridgeAbilityValue(cInven.cgrade, cInven.clevel, (EAbilityType)opType);
                    ret += val;
                }
            }

            // A set bonus needs two or more pieces. The table row is the set number times ten plus
            // the count, so set 3 with 4 pieces reads row 34, and its value is added only when
            // that row's AbilityType equals Type.
            for (int i = 1; i < 7; i++)
            {
                if (2 > arr_setCount[i]) { continue; }
                int SetFactoryIndex = i * 10;
                SetFactoryIndex += arr_setCount[i];
                if (Cores.Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCartridgeSetData>(SetFactoryIndex).AbilityType != Type) { continue; }
                float setval = Cores.Core.Presenter.Get<SFManager>().GetCartridgeSetAbilityValue(i, arr_setCount[i]);
                ret += setval;
            }

            return ret;
        }
        public bool IsEquipCartridgeMyWeapons(long Cartridge_isn)
        {
            // Returns true as soon as any weapon holds the cartridge in one of its six slots.
            bool bEquip = false;

            for (int i = 0; i < _weaponInven.Count; i++)
            {
                if ((_weaponInven[i].cartridge_isn_01 != Cartridge_isn) &&
                    (_weaponInven[i].cartridge_isn_02 != Cartridge_isn) &&
                    (_weaponInven[i].cartridge_isn_03 != Cartridge_isn) &&
                    (_weaponInven[i].cartridge_isn_04 != Cartridge_isn) &&
                    (_weaponInven[i].cartridge_isn_05 != Cartridge_isn) &&
                    (_weaponInven[i].cartridge_isn_06 != Cartridge_isn))
                {
                    continue;
                }

                bEquip = true;
                return bEquip;
            }
            return bEquip;
        }
        public long GetEquipCartridgeMyWeapons(long Cartridge_isn)
        {
            for (int i = 0; i < _weaponInven.Count; i++)
            {
                if ((_weaponInven[i].cartridge_isn_01 != Cartridge_isn) &&
                    (_weaponInven[i].cartridge_isn_02 != Cartridge_isn) &&
                    (_weaponInven[i].cartridge_isn_03 != Cartridge_isn) &&
                    (_weaponInven[i].cartridge_isn_04 != Cartridge_isn) &&
                    (_weaponInven[i].cartridge_isn_05 != Cartridge_isn) &&
                    (_weaponInven[i].cartridge_isn_06 != Cartridge_isn))
                {
                    continue;
                }

                return _weaponInven[i].isn;
            }
            // Returns the isn of the first weapon holding the cartridge, or -1 when none does.
            return -1;
        }
        public System.Collections.Generic.List<sCARTRIDGE_SET_ABILITYDATA> GetEquipCartridgeSetAbilityDataList(long Weapon_isn)
        {
            // Counts pieces per set across the weapon's six slots through
            // GetWeaponCartridgeFromIsn and GetCartridgeFromIsn, counting only cartridges with a
            // positive isn.
            int[] arr_setCount = new int[7];
            for (int i = 0; i < 6; i++)
            {
                long card_isn = GetWeaponCartridgeFromIsn(Weapon_isn, i);
                CartridgeInven cInven = GetCartridgeFromIsn(card_isn);
                if (0L < cInven.isn)
                {
                    arr_setCount[cInven.cset_no]++;
                }
            }

            List<sCARTRIDGE_SET_ABILITYDATA> list = new List<sCARTRIDGE_SET_ABILITYDATA>();
            // Adds one entry per set with at least two pieces, with name, ability type, ability
            // name and value taken from SFManager. For example, three set-2 cartridges give one
            // entry with SetNo 2 and Count 3.
            for (int i = 1; i < 7; i++)
            {
                if (2 > arr_setCount[i]) { continue; }
                sCARTRIDGE_SET_ABILITYDATA sca = new sCARTRIDGE_SET_ABILITYDATA();
                sca.SetNo = i;
                sca.Count = arr_setCount[i];
                sca.Set_Name = Cores.Core.Presenter.Get<SFManager>().GetCartridgeSetName(sca.SetNo);
                sca.SetAbilityType = (EAbilityType)Cores.Core.Presenter.Get<SFManager>().GetCartridgeSetAbilityType(sca.SetNo);
                sca.SetAbililtyType_Name = Cores.Core.Presenter.Get<SFManager>().GetAbilityName(sca.SetAbilityType);
                sca.SetValue = Cores.Core.Presenter.Get<SFManager>().GetCartridgeSetAbilityValue(sca.SetNo, sca.Count);
                list.Add(sca);
            }
            return list;
        }

        /// <summary>
        /// Preview version: Cart_Isn is counted in place of whatever the weapon holds at slot, so
        /// slot 2 swaps out the weapon's third cartridge, and the other slots are read as stored.
        /// </summary>
        public System.Collections.Generic.List<sCARTRIDGE_SET_ABILITYDATA> GetEquipCartridgeSetAbilityDataList(long Weapon_isn, long Cart_Isn, int slot)
        {
            int[] arr_setCount = new int[7];
            for (int i = 0; i < 6; i++)
            {
                long card_isn;
                if (i == slot)
                {
                    card_isn = Cart_Isn;
                }
                else
                {
                    card_isn = GetWeaponCartridgeFromIsn(Weapon_isn, i);
                }
                CartridgeInven cInven = GetCartridgeFromIsn(card_isn);
                if (0L < cInven.isn)
                {
                    arr_setCount[cInven.cset_no]++;
                }
            }

            List<sCARTRIDGE_SET_ABILITYDATA> list = new List<sCARTRIDGE_SET_ABILITYDATA>();
            for (int i = 1; i < 7; i++)
            {
                if (2 > arr_setCount[i]) { continue; }
                sCARTRIDGE_SET_ABILITYDATA sca = new sCARTRIDGE_SET_ABILITYDATA();
                sca.SetNo = i;
                sca.Count = arr_setCount[i];
                sca.Set_Name = Cores.Core.Presenter.Get<SFManager>().GetCartridgeSetName(sca.SetNo);
                sca.SetAbilityType = (EAbilityType)Cores.Core.Presenter.Get<SFManager>().GetCartridgeSetAbilityType(sca.SetNo);
                sca.SetAbililtyType_Name = Cores.Core.Presenter.Get<SFManager>().GetAbilityName(sca.SetAbilityType);
                sca.SetValue = Cores.Core.Presenter.Get<SFManager>().GetCartridgeSetAbilityValue(sca.SetNo, sca.Count);
                list.Add(sca);
            }
            return list;
        }
        public void SelectHireFriendState(eFriendHireState state, int index = -1)
        {
            if (!this.friendData.ContainsKey(FriendTab.Normal))
            {
                return;
            }

            int cnt = this.friendData[FriendTab.Normal].Count;
            for (int i = 0; i < cnt; ++i)
            {
                stFriendInfo info = this.friendData[FriendTab.Normal][i];
                // Every Normal-tab friend is reset from its hire_datetime: Normal once that time
                // has passed on the adjusted clock, Timer while it is still ahead. Because
                // stFriendInfo is a reference type, assigning through info updates the stored
                // entry.
                if ((info.hire_datetime - this.nowTime).TotalHours <= 0) {
                    info.hireState = eFriendHireState.Normal;
                }
                else {
                    info.hireState = eFriendHireState.Timer;
                }
            }

            // The optional index then overrides one friend's state; the default -1 leaves the
            // recomputed states as they are.
            if (index >= 0) {
                this.friendData[FriendTab.Normal][index].hireState = state;
            }
        }
        public System.DateTime GetHireFriendTimer(int Index)
        {


            System.DateTime hireDateTime = this.friendData[FriendTab.Normal][Index].hire_datetime;

            // Moves the hire time from the db_time clock onto the adjusted local clock as nowTime
            // plus (hire_datetime minus db_time). For example, db_time 12:00, hire 12:30 and
            // nowTime 09:00 give 09:30.
            System.TimeSpan DB_sp = (hireDateTime) - _data.db_time + new System.TimeSpan(this.nowTime.Ticks);

            hireDateTime = new System.DateTime(DB_sp.Ticks);

            return hireDateTime;
        }

        public stFriendInfo GetFriend(long usn)
        {
            // Searches only the AllFriendList tab, unlike FindFriend, which searches every tab;
            // returns null when no friend matches.
            var en = friendData[FriendTab.AllFriendList].GetEnumerator();
            while (en.MoveNext())
            {
                if (en.Current.usn == usn)
                {
                    return en.Current;
                }
            }
            return null;
        }
        public stFriendInfo GetFriend(string nickname)
        {
            var en = friendData[FriendTab.AllFriendList].GetEnumerator();
            while (en.MoveNext())
            {
                if (en.Current.nick == nickname)
                {
                    return en.Current;
                }
            }
            return null;
        }

        public void TestKakaoInviteInfo()
        {

        }
        #endregion

        #region MissionLogic~
        #endregion
        #endregion

        #region TestCode
        /// <summary>
        /// Selected character isn; SetUserData fills it from c_isn only while it is still 0.
        /// </summary>
        public long lSelectedCharacterISN = 0;
        public int mailcount;
        # region Mission
        public int missioncount;
        public int evtMissionCnt;
        public int gunMissionCnt;
        # endregion

        #endregion
    }
}
