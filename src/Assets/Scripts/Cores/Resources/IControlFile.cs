using System.Collections;

namespace Assets.Scripts.Cores.Resources
{
	/// <summary>
	/// ReadFile receives file text, not a path. GetEnumerator returns IEnumerable rather than
	/// IEnumerator, so callers use it directly in foreach.
	/// </summary>
	public interface IControlFile
	{
		/// <summary>
		/// 판독할 json, xml, yml 파일의 text를 파라미터로 영입
		/// </summary>
		/// <param name="text"> 판독할 파일의 text </param>
		void ReadFile(string text);

		/// <summary>
		/// 판독된 데이터 값을 얻어 옴
		/// </summary>
		/// <param name="key"> 찾을 값의 id 값 </param>
		/// <returns></returns>
		object GetFileData(string key);

		/// <summary>
		/// 컨트롤 파일 내 요소나 프로퍼티에 속한 enumerator 를 생성하여 반환
		/// </summary>
		/// <returns> enumerator </returns>
		IEnumerable GetEnumerator();

		/// <summary>
		/// 사용할 파일 이름을 얻어 옴
		/// </summary>
		/// <returns> 파일의 이름 </returns>
		string GetFileName();
	}
}
