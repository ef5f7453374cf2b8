using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Receives the phone app's chat and voice events, sent to the object named "MsgRecevier" with
/// UnitySendMessage, and hands each text to the handler registered under the method's name.
/// </summary>
public class MsgRecevier : Singleton<MsgRecevier>
{
	private Dictionary<string, System.Action<string>> handlers = new Dictionary<string, System.Action<string>>();

	/// <summary>
	/// The handler's own method name is the event it takes, e.g. OnJoinRoom; registering the same
	/// name again replaces the earlier handler.
	/// </summary>
	public void Register(System.Action<string> handler)
	{
		if (handler == null)
		{
			return;
		}
		handlers[handler.Method.Name] = handler;
	}

	public void OnJoinRoom(string msg)
	{
		Dispatch("OnJoinRoom", msg);
	}

	public void OnExitRoom(string msg)
	{
		Dispatch("OnExitRoom", msg);
	}

	/// <summary>
	/// msg is a ChatMsg in JSON.
	/// </summary>
	public void OnMsgRecevied(string msg)
	{
		Dispatch("OnMsgRecevied", msg);
	}

	public void OnStartTalking(string msg)
	{
		Dispatch("OnStartTalking", msg);
	}

	public void OnVoiceResult(string msg)
	{
		Dispatch("OnVoiceResult", msg);
	}

	/// <summary>
	/// msg is a VoiceErrorCode name.
	/// </summary>
	public void OnVioceError(string msg)
	{
		Dispatch("OnVioceError", msg);
	}

	private void Dispatch(string eventName, string msg)
	{
		LogUtil.Log("MsgRecevier " + eventName + ":" + msg);
		System.Action<string> handler;
		if (!handlers.TryGetValue(eventName, out handler))
		{
			LogUtil.LogWarning("MsgRecevier: no handler for " + eventName);
			return;
		}
		// A handler whose object has been destroyed (its scene closed) is dropped.
		Object target = handler.Target as Object;
		if (handler.Target is Object && target == null)
		{
			handlers.Remove(eventName);
			return;
		}
		handler(msg);
	}
}
