/*
 * Forwards each BaseDevice query to the Android activity that hosts the player. Every override
 * calls the activity's Java method of the same name in lower camel case and returns the Java
 * result where there is one. Init reads the activity once, and every later call goes through that
 * single handle. StartDownload is the one method that changes an argument before passing it on.
 */
using Galrinex.VrPlayer.Device;
using UnityEngine;

namespace Galrinex.Record.Vr {
    /// <summary>
    /// Answers the device queries by calling the Android app that hosts the player, through its
    /// current activity. The app answers some calls later with UnitySendMessage: download progress
    /// to "CachePage", voice and chat events to "MsgRecevier".
    /// </summary>
    public class AndroidDevice : BaseDevice {
        /// <summary>
        /// The one handle to the hosting activity, set in Init and used by every query after it.
        /// </summary>
        private AndroidJavaObject activity;

        /// <summary>
        /// Runs from the BaseDevice constructor, so the handle is set before any query.
        /// </summary>
        protected override void Init() {
            // The using block releases only the UnityPlayer class handle; the activity object read
            // from it stays held in the field.
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        public override string GetAppVersion() {
            return activity.Call<string>("getAppVersion");
        }

        public override string IsDownload(string url) {
            return activity.Call<string>("isDownload", url);
        }

        /// <summary>
        /// is_interaction arrives as a bool's text, "True" or "False".
        /// </summary>
        public override void StartDownload(string url, string title, string imgUrl, string vid, int definition, string type, string is_interaction) {
            // The comparison ignores case, so "TRUE" and "true" give true. Null, an empty string
            // or any other text gives false.
            bool interaction = "True".Equals(is_interaction, System.StringComparison.OrdinalIgnoreCase);
            // The arguments' C# types choose the Java signature: definition goes as an int and
            // interaction as a boolean, so the Java method must take exactly those types in this
            // order.
            activity.Call("startDownload", url, title, imgUrl, vid, definition, type, interaction);
        }

        public override void ContinueDownload(string url) {
            activity.Call("continueDownload", url);
        }

        public override void PauseDownload(string url) {
            activity.Call("pauseDownload", url);
        }

        public override string GetMyCollect() {
            return activity.Call<string>("getMyCollect");
        }

        public override void AddCollect(string vid, string name, string url, string desc, string videoId) {
            activity.Call("addCollect", vid, name, url, desc, videoId);
        }

        public override void DeleteCollect(string vid) {
            activity.Call("deleteCollect", vid);
        }

        public override bool IsCollected(string vid) {
            // The boolean result comes straight from the Java method.
            return activity.Call<bool>("isCollected", vid);
        }

        public override void AddWatchHistory(string vid, string name, string url, string desc, string videoId) {
            activity.Call("addWatchHistory", vid, name, url, desc, videoId);
        }

        public override string GetWatchHistory() {
            return activity.Call<string>("getWatchHistory");
        }

        public override string GetLocal() {
            return activity.Call<string>("getLocal");
        }

        public override string GetLocalCache() {
            return activity.Call<string>("getLocalCache");
        }

        public override float GetVolumeNow() {
            return activity.Call<float>("getVolumeNow");
        }

        public override void SetVolume(float volume) {
            activity.Call("setVolume", volume);
        }

        public override string GetSystemSession() {
            return activity.Call<string>("getSystemSession");
        }

        public override string GetSystemVersion() {
            return activity.Call<string>("getSystemVersion");
        }

        public override string GetPlatform() {
            return activity.Call<string>("getPlatform");
        }

        /// <summary>
        /// AppStart reads this in scene Start: a null url sends it on to MainUI, and any other url
        /// is played at once.
        /// </summary>
        public override string GetPlayUrl() {
            return activity.Call<string>("getPlayUrl");
        }

        public override string GetDeviceId() {
            return activity.Call<string>("getDeviceId");
        }

        public override void InitVoice() {
            activity.Call("initVoice");
        }

        public override void StartTalk() {
            activity.Call("startTalk");
        }

        public override void InitChat(string token) {
            activity.Call("initChat", token);
        }

        public override void JoinRoom(string roomId) {
            activity.Call("joinRoom", roomId);
        }

        public override void ExitRoom(string roomId) {
            activity.Call("exitRoom", roomId);
        }

        public override void SendChatMsg(string roomId, string msg) {
            activity.Call("sendChatMsg", roomId, msg);
        }
    }
}
