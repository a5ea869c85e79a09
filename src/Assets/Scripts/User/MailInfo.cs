using System;

namespace Assets.Scripts.User
{
	/// <summary>
	/// One mail in the user's mailbox and the item it gives.
	/// </summary>
	public class MailInfo
	{
		public long seq;
		public int give_itemid;
		public int give_count;
		public DateTime regdate;
		public bool view_f;

		public void SetData(WebProcessor.JSResult result, int index)
		{
			seq = result.GetValue<long>("seq", index);
			give_itemid = result.GetValue<int>("give_itemid", index);
			give_count = result.GetValue<int>("give_count", index);
			regdate = result.GetDateTime("regdate", index);
			view_f = result.GetValue("view_f", index) == "Y";
		}
	}
}
