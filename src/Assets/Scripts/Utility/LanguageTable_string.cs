/*
 * Named integer indexes into the language table, running consecutively from 20001 to 20018. Code
 * refers to these names instead of bare numbers.
 */
namespace Assets.Scripts.Utility
{
	/// <summary>
	/// Language table indexes of the clan and party notices; "_n" texts take the nickname.
	/// </summary>
	public static class LanguageTable_string
	{
		/// <summary>
		/// Each following name takes the next integer after CLANNAME, with no gaps.
		/// </summary>
		public const int CLANNAME = 20001;
		public const int 사용자_클랜이_생성되었습니다 = 20002;
		public const int 사용자_클랜에_가입되었습니다 = 20003;
		public const int 사용자_클랜에서_추방되었습니다 = 20004;
		public const int 사용자_클랜_마크가_변경_되었습니다 = 20005;
		public const int 클랜_멤버_상태_온라인알림 = 20006;
		public const int 클랜_멤버_상태_오프라인알림 = 20007;
		public const int 파티_초대_수락 = 20008;
		public const int 파티_초대_거부 = 20009;
		public const int 파티_초대_실패_n = 20010;
		public const int 파티_초대_실패_존재하지않는사용자 = 20011;
		public const int 파티_초대_실패_접속중인사용자아님 = 20012;
		public const int 파티_초대_실패_바쁜상태 = 20013;
		public const int 파티_초대_실패_파티인원수3인이상 = 20014;
		public const int 파티_초대_실패_존재하지않는파티 = 20015;
		public const int 파티_초대_비밀번호입력_n = 20016;
		public const int 파티원_닉네임_미준비 = 20017;
		public const int 파티원_둘중_하나가_진행_불가능 = 20018;
	}
}
