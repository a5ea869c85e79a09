namespace Assets.Scripts.Cores.Interfaces
{
	//매 루프 마다 업데이트 하는 목적의 instance 인 경우 사용
	internal interface IUpdater
	{
		/// <summary>
		/// Implementations should scale per-call changes by deltaTime so behavior doesn't depend on
		/// frame rate.
		/// </summary>
		void Update(float deltaTime);
	}
}
