/*
 * Toggles the player into and out of a Photon room named after RoomMaster, swapping the On and Off
 * objects to show the state. Click joins while On is shown and leaves otherwise, unless the static
 * Delay flag is set. Joining mutes the lobby music and leaving replays it, and both paths send the
 * party voice request. Disabling the object leaves the room unless GameStart was set.
 */
using Assets.Scripts.GameNetwork;
using UnityEngine;

public class UILobbyVoiceEnterButton : MonoBehaviour
{
	public static bool Delay;

	public static bool GameStart;

	public static long RoomMaster;

	public static UILobbyVoiceEnterButton Instance;

	private AudioSource m_audio;

	public GameObject On;

	public GameObject Off;

	private void OnEnable()
	{
		GameStart = false;
		On.SetActive(value: true);
		Off.SetActive(value: false);
	}

	private void OnDisable()
	{
		if (!GameStart)
		{
			LeaveRoom();
		}
	}

	public void Click()
	{
		if (!Delay)
		{
			if (On.activeSelf)
			{
				Debug.Log("enter room: " + RoomMaster);
				EnterRoom(RoomMaster.ToString());
			}
			else
			{
				LeaveRoom();
			}
		}
	}

	private void Start()
	{
		Delay = false;
		// Reuses OnEnable to clear GameStart and show the On state before the music source is
		// looked up.
		OnEnable();
		m_audio = GameEngine.instance.transform.Find("SoundManager").transform.Find("SND_BGM").GetChild(0).GetComponent<AudioSource>();
		Instance = this;
	}

	private void EnterRoom(string value)
	{
		On.SetActive(value: false);
		Off.SetActive(value: true);
		PhotonNetwork.JoinOrCreateRoom(value, new RoomOptions(), TypedLobby.Default);
		Delay = true;
		m_audio.enabled = false;
		NetUtil.OnSend_NG_PARTY_VOICE_ON_OFF_REQ(true);
	}

	public void LeaveRoom()
	{
		On.SetActive(value: true);
		Off.SetActive(value: false);
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom(true);
			Delay = true;
			if (m_audio != null)
			{
				m_audio.enabled = true;
				m_audio.Play();
			}
		}
		NetUtil.OnSend_NG_PARTY_VOICE_ON_OFF_REQ(false);
	}
}
