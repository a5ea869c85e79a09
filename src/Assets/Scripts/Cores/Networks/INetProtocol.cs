namespace Assets.Scripts.Cores.Networks
{
	/// <summary>
	/// 전송계층 에게 메시지를 보내기 전에 가공하는 역할 (캡슐화, 페킷 조립)
	/// </summary>
	public interface INetProtocol
	{
		/// <summary>
		/// ref lets an implementation replace the caller's array. Re-read netbuffer after each
		/// call.
		/// </summary>
		int Decode(out Packet packet, ref byte[] netbuffer, int data_size); // 디코딩 함수
		int Encode(Packet packet, ref byte[] netbuffer, int data_size); // 인코딩 함수
	}
}
