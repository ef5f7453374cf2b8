/// <summary>
/// Error codes of the speech recogniser, sent by the app by name to OnVioceError. The value is the
/// recogniser's own code number.
/// </summary>
public enum VoiceErrorCode
{
	/// <summary>
	/// Talking ended without any speech.
	/// </summary>
	MSP_ERROR_NO_DATA = 10118,
}
