namespace Assets.Scripts.Cores.Networks
{
	/// <summary>
	/// 전송계층을 위한 인터페이스
	/// </summary>
	public interface ISession
	{
		// Session을 초기화하기 위한 interface
		bool Initialize();

		// Session을 해제하기 위한 interface
		void Destroy();

		// IP와 포트를 이용하여 서버 접속
		bool Connect(string ip, ushort port);

		// 서버 접속 종료
		void Disconnect();

		// 서버 접속 확인
		bool IsConnected();

		// 서버로 메시지 전송
		int SendPacket(Packet packet);

		// 서버로 부터 메시지 수신
		bool RecvPacket(out Packet packet);
	}
}
