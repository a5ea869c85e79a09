using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

namespace Assets.Scripts.Cores.Apps
{
    /// <summary>
    /// Per promotion, the item last offered and the date before which it is not offered again;
    /// kept in PlayerPrefs.
    /// </summary>
    public class PromotionData
    {
        public class Record
        {
            public int itemid;
            public string date;
        }

        private const string _KEY = "PromotionData";

        public Dictionary<int, Record> PromotionLists { get; private set; }

        public PromotionData()
        {
            string saved = PlayerPrefs.GetString(_KEY, string.Empty);
            PromotionLists = string.IsNullOrEmpty(saved) ? null : JsonReader.Deserialize<Dictionary<int, Record>>(saved);
            if (PromotionLists == null)
                PromotionLists = new Dictionary<int, Record>();
        }

        public void InputData(int promotionID, int itemid, DateTime date)
        {
            PromotionLists[promotionID] = new Record { itemid = itemid, date = date.ToString("yyyy-MM-dd HH:mm:ss") };
            _Save();
        }

        /// <summary>
        /// After a purchase the promotion waits the given number of hours before it shows again.
        /// </summary>
        public void SetNextDate(int promotionID, int itemid, int intervalHours)
        {
            InputData(promotionID, itemid, DateTime.Now.AddHours(intervalHours));
        }

        private void _Save()
        {
            PlayerPrefs.SetString(_KEY, JsonWriter.Serialize(PromotionLists));
            PlayerPrefs.Save();
        }
    }
}
