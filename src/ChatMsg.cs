using UnityEngine;
using UnityEngine.UI;
using System;

// Simple data structure for chat messages
[Serializable]
public class ChatMsg {
    /// <summary>
    /// Fields stay public because Unity's serializer only picks up public fields here.
    /// </summary>
    public string senderId;
    public string message;
}
