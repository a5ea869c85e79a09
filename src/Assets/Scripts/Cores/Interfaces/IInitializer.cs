namespace Assets.Scripts.Cores.Interfaces
{
	// Initialize 함수를 통하여 초기화 해야 하는 목적의 instance 인 경우 사용
	internal interface IInitializer
	{
		/// <summary>
		/// Unlike ISession.Initialize, this returns nothing, so failure can't be reported to the
		/// caller.
		/// </summary>
		void Initialize();
	}
}
