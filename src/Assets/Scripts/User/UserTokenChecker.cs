using System.Collections;
using Assets.Scripts.Cores;
using UnityEngine;

namespace Assets.Scripts.User
{
	/// <summary>
	/// Asks the server every PluginManager.GetUserTokenCheckTerm_Sec seconds whether the login
	/// token is still the account's; WebProtocols ends the game when another device has taken it.
	/// </summary>
	public class UserTokenChecker : MonoBehaviour
	{
		public IEnumerator Start_UserTokenChecker()
		{
			PluginManager plugin = Core.Presenter.Get<PluginManager>();
			WebProtocols protocols = Core.Presenter.Get<WebProtocols>();
			if (plugin == null || protocols == null)
				yield break;

			while (true)
			{
				yield return new WaitForSeconds(plugin.GetUserTokenCheckTerm_Sec());
				yield return StartCoroutine(protocols.Check_User_Token(plugin.GetADID(), bSuccess => { }));
			}
		}
	}
}
