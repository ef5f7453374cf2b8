/// <summary>
/// Error codes of the speech recogniser, sent by the app by name to OnVioceError.
/// </summary>
public enum VoiceErrorCode
{
	/// <summary>
	/// Talking ended without any speech.
	/// </summary>
	MSP_ERROR_NO_DATA,
}
