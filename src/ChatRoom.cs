/*
 * Drives a chat-room UI. Picking a user toggle reads that user's id and token and initialises
 * chat, and CreateRoom joins both the device room and a Photon room named from the input field.
 * Callbacks registered with MsgRecevier in Start then swap the panels, append messages and track
 * voice recognition. Voice input fills txtResult, which SendMsg posts.
 */
using UnityEngine;
using System.Collections.Generic;
using Galrinex.VrPlayer.Device;
using UnityEngine.UI;

public class ChatRoom : Singleton<ChatRoom>
{
	public InputField input;
	public GameObject createRoom;
	public GameObject talking;
	public ToggleGroup tg;
	public Toggle toggle;
	public Toggle toggle1;
	public Toggle toggle2;
	public Text txtRoomState;
	public ScrollRect sr;
	public Text txtResult;
	public Button btnTalk;
	public Button btnSend;
	public RobotController robot;
	private int index;
	private string userId;
	private string token;
	public string roomId;

	private Dictionary<string, RobotController> robotDic = new Dictionary<string, RobotController>();

	private void Start()
	{
		createRoom.SetActive(true);
		talking.SetActive(false);
		toggle.onValueChanged.AddListener(OnToggleChanged);
		toggle1.onValueChanged.AddListener(OnToggle1Changed);
		toggle2.onValueChanged.AddListener(OnToggle2Changed);


		//初始化聊天需要的一些事件
		MsgRecevier.Instance.Register(OnJoinRoom);
		MsgRecevier.Instance.Register(OnExitRoom);
		MsgRecevier.Instance.Register(OnMsgRecevied);

		//初始化语音
		BaseDevice.GetDevice().InitVoice();
		MsgRecevier.Instance.Register(OnStartTalking);
		MsgRecevier.Instance.Register(OnVoiceResult);
		MsgRecevier.Instance.Register(OnVioceError);
	}



	public void CreateRoom()
	{
		roomId = input.text;
		BaseDevice.GetDevice().JoinRoom(roomId);

		LogUtil.Log("roomId------------" + roomId);
		// userId is set only by SetSelectedToggle, so it is null here if no toggle has been
		// switched on yet.
		PhotonNetwork.playerName = userId;
		// JoinOrCreateRoom joins the room if it already exists and otherwise creates it, capped at
		// five players.
		PhotonNetwork.JoinOrCreateRoom(roomId, new RoomOptions() { MaxPlayers = 5 }, null);
	}

	private void OnJoinRoom(string msg)
	{
		createRoom.SetActive(false);
		talking.SetActive(true);
		ReceiveMsg(userId, msg + "加入房间");
		txtRoomState.text = msg + "加入房间";
	}

	private void OnExitRoom(string msg)
	{
		msg += "退出房间";
		createRoom.SetActive(true);
		talking.SetActive(false);
		ReceiveMsg(userId, msg);
		txtRoomState.text = msg;
		ShowMsg.Instance.ClearItems();
	}

	public void OnMsgRecevied(string msg)
	{
		// The raw text is shown in the state label before being parsed, so msg is expected to be
		// ChatMsg JSON.
		txtRoomState.text = msg;
		ChatMsg chatMsg = JsonUtility.FromJson<ChatMsg>(msg);
		ReceiveMsg(chatMsg.senderId, chatMsg.message);
	}

	private void OnStartTalking(string msg)
	{
		SetTalkResult(msg);
		// Both buttons stay disabled until OnVoiceResult or OnVioceError enables them again.
		btnTalk.interactable = false;
		btnSend.interactable = false;
	}

	private void OnVoiceResult(string msg)
	{
		SetTalkResult(msg);
		// Send is enabled only when recognition returned some text.
		btnSend.interactable = !string.IsNullOrEmpty(msg);
		btnTalk.interactable = true;

	}

	private void OnVioceError(string msg)
	{
		btnTalk.interactable = true;
		btnSend.interactable = true;
		OnError(msg);
	}

	private void ReceiveMsg(string sender, string msg)
	{
		Debug.Log("ReceiveMsg------------------------" + msg);
		ShowMsg.Instance.CreateItem(sender, msg);
		// Setting it to zero scrolls to the bottom, so the newest item stays visible.
		sr.verticalNormalizedPosition = 0;
	}

	private Color GetColor(string name)
	{
		Color color = Color.white;
		if (name.Equals("1111"))
		{
			color = Color.red;
		}
		else if (name.Equals("2222"))
		{
			color = Color.green;
		}
		else
		{
			color = Color.blue;
		}

		return color;
	}

	public void JoinRoom()
	{
		CreateRoom();

	}

	public void StartTalk()
	{
		BaseDevice.GetDevice().StartTalk();
	}

	public void SendMsg()
	{
		string msg = txtResult.text;
		if (!string.IsNullOrEmpty(msg))
		{
			// The message is shown locally under userId, then sent to the device room, and
			// txtResult is cleared afterwards.
			ReceiveMsg(userId, msg);
			BaseDevice.GetDevice().SendChatMsg(roomId, msg);
			txtResult.text = string.Empty;
		}
	}

	public void ClickBack()
	{
		BaseDevice.GetDevice().ExitRoom(roomId);
	}

	private void SetTalkResult(string msg)
	{
		txtResult.text = msg;
	}

	private void OnError(string msg)
	{
		// Enum.Parse throws if msg is neither a VoiceErrorCode name nor a numeric value. Only the
		// no-data code sets a message.
		VoiceErrorCode errorCode = (VoiceErrorCode)System.Enum.Parse(typeof(VoiceErrorCode), msg);
		if (errorCode == VoiceErrorCode.MSP_ERROR_NO_DATA)
		{
			SetTalkResult("你还没有说话！");
		}
	}

	private void OnToggleChanged(bool value)
	{
		// Only a toggle being switched on acts, so the switch-off callback from the group is
		// ignored.
		if (value)
		{
			SetSelectedToggle(toggle);
		}
	}

	private void OnToggle1Changed(bool value)
	{
		if (value)
		{
			SetSelectedToggle(toggle1);
		}
	}

	private void OnToggle2Changed(bool value)
	{
		if (value)
		{
			SetSelectedToggle(toggle2);
		}
	}

	private void SetSelectedToggle(Toggle toggle)
	{
		// Each toggle needs children named TxtUserId and TxtToken that carry Text components, and
		// their text becomes the current user and chat token.
		userId = toggle.transform.FindChild("TxtUserId").GetComponent<Text>().text;
		token = toggle.transform.FindChild("TxtToken").GetComponent<Text>().text;
		BaseDevice.GetDevice().InitChat(token);
	}

	public void OnLeftDown()
	{
	}

	public void OnLeftUp()
	{
	}

	public void OnRightDown()
	{
	}

	public void OnRightUp()
	{
	}
}
