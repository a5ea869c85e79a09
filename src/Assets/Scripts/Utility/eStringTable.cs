namespace Assets.Scripts.Utility
{
	/// <summary>
	/// Language table indexes of the system popups.
	/// </summary>
	public static class eStringTable
	{
		public const int _동일계정으로_접속됨__종료버튼 = 20101;
	}
}
