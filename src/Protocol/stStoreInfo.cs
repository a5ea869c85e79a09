/*
 * One store product, read from a server result row by SetStoreData. It holds ids, price and sell
 * type, the market code and product id, bonus gold and jewels, a discount rate, a sale window, a
 * daily buy limit, and a second limit with its own start and end dates. Every field is overwritten
 * from the row, so the empty-string defaults hold only until the first load.
 */
using System;

namespace Protocol
{
	/// <summary>
	/// One product of the server's store list: price, bonuses, discounts, sale window and buy
	/// limits. selltype "C" is a paid product of market market_code.
	/// </summary>
	public class stStoreInfo
	{
		public int itemid;
		public int effect;
		public int price;
		public string selltype = string.Empty;
		public int market_code;
		public string market_product_id = string.Empty;
		public int add_gold;
		public int add_jewel;
		public int discount_rate;
		public DateTime sell_start_date;
		public DateTime sell_end_date;
		public int day_buy_limit;
		public int between_buy_limit;
		public DateTime between_buy_start;
		public DateTime between_buy_end;

		public void SetStoreData(WebProcessor.JSResult result, int index)
		{
			itemid = result.GetValue<int>("itemid", index);
			effect = result.GetValue<int>("effect", index);
			price = result.GetValue<int>("price", index);
			selltype = result.GetValue("selltype", index);
			market_code = result.GetValue<int>("market_code", index);
			market_product_id = result.GetValue("market_product_id", index);
			add_gold = result.GetValue<int>("add_gold", index);
			add_jewel = result.GetValue<int>("add_jewel", index);
			discount_rate = result.GetValue<int>("discount_rate", index);
			// Dates are read through GetDateTime, while the other fields use GetValue.
			sell_start_date = result.GetDateTime("sell_start_date", index);
			sell_end_date = result.GetDateTime("sell_end_date", index);
			day_buy_limit = result.GetValue<int>("day_buy_limit", index);
			between_buy_limit = result.GetValue<int>("between_buy_limit", index);
			between_buy_start = result.GetDateTime("between_buy_start", index);
			between_buy_end = result.GetDateTime("between_buy_end", index);
		}
	}
}
