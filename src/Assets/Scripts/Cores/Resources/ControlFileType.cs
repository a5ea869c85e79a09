namespace Assets.Scripts.Cores.Resources
{
	/// <summary>
	/// The values are used as indexes from 0 to Count - 1.
	/// </summary>
	public enum ControlFileType
	{
		// - 버전과 버전에 사용된 파일 리스트
		Version = 0,
		// - 버전별 구성
		Content,
		// - 모든 set에서 사용되는 파일
		Scriptable,
		// - 주로 FX에서 사용되는 파일
		Shader,
		// - 버전별 의존성 및 다운로드 일시 기록
		Dependencies,
		// - 에셋트의 interface 역할
		Link,
		// - 인게임 씬 로드용
		Scene,
		// - 머테리얼, 모델, 이펙트 의존성 파일
		ModelDependencies,
		/// <summary>
		/// Count is 8, one past ModelDependencies. Keep it last.
		/// </summary>
		Count
	}
}
