namespace Assets.Scripts.Cores.Interfaces
{
	// Destroy machine shutdown 하기 전에 처리 해야 할 목적의 instance인 경우 사용
	internal interface IDestroyer
	{
		/// <summary>
		/// Destroy returns nothing, so an implementation must handle its own failures.
		/// </summary>
		void Destroy();
	}
}
