/*
 * Supplies one shared device object that the player queries for downloads, favourites, watch
 * history, glass settings, volume, voice and chat, and platform facts. GetDevice builds an
 * AndroidDevice on its first call and returns that same instance on every later call, so all
 * callers share it. The base class gives each operation an empty body or a fixed default, and
 * subclasses override what they support. Construction always runs Init, the hook subclasses use
 * for their own setup.
 */
using Galrinex.Record.Vr;

namespace Galrinex.VrPlayer.Device {
    public abstract class BaseDevice {
        public abstract string GetAppVersion();

        /// <summary>
        /// Init is virtual and runs from this constructor, so a subclass override runs before that
        /// subclass's constructor body. It must not rely on state that body sets.
        /// </summary>
        protected BaseDevice() {
            Init();
        }

        /// <summary>
        /// Cached shared instance; it stays null until the first GetDevice call.
        /// </summary>
        private static BaseDevice device = null;
        public static BaseDevice GetDevice() {
            if (device == null) {
                // The Android implementation is chosen whatever platform is running, which matches
                // GetPlatform's default of "android".
                device = new AndroidDevice();
            }

            return device;
        }

        protected virtual void Init() { }

        /// <summary>
        /// The default reports nothing downloaded by returning an empty string, not null.
        /// </summary>
        public virtual string IsDownload(string url) {
            return string.Empty;
        }

        public virtual void StartDownload(string url, string title, string imgUrl, string vid, int definition, string type, string is_interaction) {

        }

        public virtual void ContinueDownload(string url) {
        }

        public virtual void PauseDownload(string url) {
        }

        public virtual string GetMyCollect() {
            return string.Empty;
        }

        public virtual void AddCollect(string vid, string name, string url, string desc, string videoId) { }

        public virtual void DeleteCollect(string vid) { }

        public virtual bool IsCollected(string vid) {
            return false;
        }

        public virtual void AddWatchHistory(string vid, string name, string url, string desc, string videoId) { }

        public virtual string GetWatchHistory() {
            return string.Empty;
        }

        /// <summary>
        /// Unlike the empty-string defaults elsewhere, the local lists default to "{}", an empty
        /// object, so callers can parse the result without a special case.
        /// </summary>
        public virtual string GetLocal() {
            return "{}";
        }

        public virtual string GetLocalCache() {
            return "{}";
        }

        public virtual string GetGlassType() {
            return "cardboard";
        }

        public virtual int GetDeltaFov() {
            return 0;
        }

        public virtual int GetDistortionType() {
            return 2;
        }

        /// <summary>
        /// Builds a new GlassInfo on every call, so a caller can change the returned fov or
        /// distortion array without affecting later calls.
        /// </summary>
        public virtual GlassInfo GetGlassInfo() {
            return new GlassInfo { fov = 87, distortion = new float[] { 0.34f, 0.154f } };
        }

        public virtual float GetVolumeNow() {
            return 0;
        }

        public virtual void SetVolume(float volume) { }

        public virtual string GetSystemSession() {
            return string.Empty;
        }

        public virtual string GetSystemVersion() {
            return string.Empty;
        }

        public virtual string GetUserData() {
            return string.Empty;
        }

        public virtual string GetPlatform() {
            return "android";
        }

        /// <summary>
        /// Returns null rather than an empty string, so callers must check for null before using
        /// the URL.
        /// </summary>
        public virtual string GetPlayUrl() {
            return null;
        }

        public virtual void SwitchPortrait() { }

        public virtual string GetDeviceId() {
            return string.Empty;
        }

        public virtual void InitVoice() { }

        public virtual void StartTalk() { }

        public virtual void InitChat(string token) { }

        public virtual void JoinRoom(string roomId) { }

        public virtual void ExitRoom(string roomId) { }

        public virtual void SendChatMsg(string roomId, string msg) { }

        public virtual void StartVoice(string roomId) { }

        public virtual void StopVoice(string userId) { }

        public virtual bool GetJump() {
            return false;
        }

        /// <summary>
        /// Both audit and 3D default to true; a subclass must override these to report otherwise.
        /// </summary>
        public virtual bool IsPassAudit() {
            return true;
        }

        public virtual bool IsShowThreeD() {
            return true;
        }
    }
}
