// Stand-in for Photon (PUN 1.x and Photon Voice): no server, the room is local state; joining succeeds at once into a room of this player only, and the voice recorder only keeps its Transmit switch.
using UnityEngine;

/// <summary>
/// Options of a room created by JoinOrCreateRoom.
/// </summary>
public class RoomOptions
{
    public byte MaxPlayers;
}

/// <summary>
/// The lobby a room is listed in; null means the default lobby.
/// </summary>
public class TypedLobby
{
}

/// <summary>
/// The room this client is in.
/// </summary>
public class Room
{
    public string Name { get; private set; }

    internal Room(string name)
    {
        Name = name;
    }
}

/// <summary>
/// The client's connection: its player name and the room it is in.
/// </summary>
public static class PhotonNetwork
{
    private static string playerNameValue = string.Empty;

    public static string playerName
    {
        get { return playerNameValue; }
        set { playerNameValue = value ?? string.Empty; }
    }

    /// <summary>
    /// The room this client is in, null outside a room.
    /// </summary>
    public static Room room { get; private set; }

    public static bool inRoom
    {
        get { return room != null; }
    }

    /// <summary>
    /// Joins the room of that name, creating it when missing. Fails, as PUN does, without a name or
    /// when already in a room.
    /// </summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("Photon stand-in: no room joined, the room has no name");
            return false;
        }
        if (inRoom)
        {
            Debug.LogError("Photon stand-in: no room joined, this player is still in " + room.Name);
            return false;
        }
        room = new Room(roomName);
        return true;
    }

    /// <summary>
    /// Leaves the current room; false when not in one.
    /// </summary>
    public static bool LeaveRoom()
    {
        if (!inRoom)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() failed. Not in a room.");
            return false;
        }
        room = null;
        return true;
    }
}

/// <summary>
/// Photon Voice's microphone sender: while Transmit is on, the microphone is sent to the room.
/// Nothing is recorded here.
/// </summary>
public class PhotonVoiceRecorder : MonoBehaviour
{
    public bool Transmit { get; set; }
}
