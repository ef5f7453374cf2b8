using UnityEngine;

/// <summary>
/// Voice room of the live cinema: joins the Photon room of the hall's current room id, leaves it,
/// and switches the microphone on and off.
/// </summary>
public class PhotonManager : Singleton<PhotonManager>
{
    /// <summary>
    /// Same room size as the chat room's.
    /// </summary>
    private const byte MaxPlayers = 5;

    private PhotonVoiceRecorder recorder;

    /// <summary>
    /// Joins the room; a client already in another room leaves it first, and a second call for the
    /// same room does nothing.
    /// </summary>
    public void JoinRoom(string roomId)
    {
        if (PhotonNetwork.inRoom)
        {
            if (PhotonNetwork.room.Name == roomId)
            {
                LogUtil.Log("已在房间:" + roomId);
                return;
            }
            ExitRoom();
        }

        if (PhotonNetwork.JoinOrCreateRoom(roomId, new RoomOptions() { MaxPlayers = MaxPlayers }, null))
        {
            LogUtil.Log("加入房间:" + roomId);
        }
        else
        {
            LogUtil.LogError("加入房间失败:" + roomId);
        }
    }

    /// <summary>
    /// Turns the microphone off and leaves the room; outside a room it does nothing.
    /// </summary>
    public void ExitRoom()
    {
        if (!PhotonNetwork.inRoom)
        {
            return;
        }
        string roomId = PhotonNetwork.room.Name;
        ToggleRecorder(false);
        PhotonNetwork.LeaveRoom();
        LogUtil.Log("退出房间:" + roomId);
    }

    /// <summary>
    /// Sends the microphone to the room while on.
    /// </summary>
    public void ToggleRecorder(bool isOn)
    {
        if (recorder == null)
        {
            recorder = gameObject.GetComponent<PhotonVoiceRecorder>();
            if (recorder == null)
            {
                recorder = gameObject.AddComponent<PhotonVoiceRecorder>();
            }
        }
        recorder.Transmit = isOn;
        LogUtil.Log("实时语音:" + (isOn ? "开" : "关") + (PhotonNetwork.inRoom ? string.Empty : " (不在房间)"));
    }
}
