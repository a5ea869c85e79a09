using System.Collections.Generic;

namespace Assets.Scripts.Cores.Apps
{
    /// <summary>
    /// The catalogue of items on sale received from the item research protocol, one row per item,
    /// with the catalogue version it was received under.
    /// </summary>
    public class SellItemList
    {
        public string Version { get; private set; }

        public List<Dictionary<string, string>> Items { get; private set; }

        public SellItemList()
        {
            Version = string.Empty;
            Items = new List<Dictionary<string, string>>();
        }

        public void Save(string itemVersion, WebProcessor.JSResult result)
        {
            Dictionary<string, string>[] rows;
            result.GetRaw(out rows);

            Version = itemVersion;
            Items.Clear();
            if (rows == null)
                return;
            foreach (Dictionary<string, string> row in rows)
            {
                if (row != null)
                    Items.Add(new Dictionary<string, string>(row));
            }
        }
    }
}
