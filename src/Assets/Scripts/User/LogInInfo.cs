using System;

namespace Assets.Scripts.User
{
	/// <summary>
	/// What the login answer says about the account beyond its USN and token.
	/// </summary>
	public class LogInInfo
	{
		public string ustatus = string.Empty;
		public string nick = string.Empty;
		public DateTime create_date;

		public void SetData(WebProcessor.JSResult result)
		{
			ustatus = result.GetValue("ustatus");
			nick = result.GetValue("nick");
			create_date = result.GetDateTime("create_date");
		}
	}
}
