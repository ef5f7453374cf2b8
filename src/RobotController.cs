using UnityEngine;

/// <summary>
/// A chat member's avatar in the chat room scene; ChatRoom holds one per user id. Nothing is
/// called on it yet.
/// </summary>
public class RobotController : MonoBehaviour
{
}
