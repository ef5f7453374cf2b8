// Stand-in for the AVPro Video plugin (RenderHeads): a MediaPlayer plays an opened clip silently on the frame clock; nothing is decoded or fetched.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None
    }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            MetaDataReady,
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying
        }
    }

    public interface IMediaControl
    {
        float GetCurrentTimeMs();
        bool IsPlaying();
        bool IsPaused();
        bool IsFinished();
        bool IsMuted();
        void Play();
        void Pause();
        void Seek(float timeMs);
        void MuteAudio(bool mute);
        void SetVolume(float volume);
        void CloseVideo();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    public interface IMediaProducer
    {
        Texture GetTexture(int index = 0);
        bool RequiresVerticalFlip();
    }

    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            AbsolutePathOrURL
        }

        // No video path is held here, so auto open has nothing to open; the flag is kept as set.
        public bool m_AutoOpen = true;
        readonly MediaPlayerEvent events = new MediaPlayerEvent();
        readonly Playback playback = new Playback();

        public MediaPlayerEvent Events
        {
            get { return events; }
        }

        // The control, info and texture producer exist from AddComponent on, as the callers expect.
        public IMediaControl Control
        {
            get { return playback; }
        }

        public IMediaInfo Info
        {
            get { return playback; }
        }

        public IMediaProducer TextureProducer
        {
            get { return playback; }
        }

        // Opening raises MetaDataReady, ReadyToPlay, Started (with autoPlay) and FirstFrameReady,
        // one a frame from the next frame on. The clip lasts VRPLAYER_CLIP_SECONDS (default 30).
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            playback.Open(path, autoPlay);
            return true;
        }

        public void CloseVideo()
        {
            playback.CloseVideo();
        }

        public void Play()
        {
            playback.Play();
        }

        public void Pause()
        {
            playback.Pause();
        }

        void Update()
        {
            playback.Tick(Time.deltaTime);
            if (playback.NextEvent(out MediaPlayerEvent.EventType et))
            {
                events.Invoke(this, et, ErrorCode.None);
            }
        }

        void OnDestroy()
        {
            playback.CloseVideo();
        }
    }

    // The clip's state: a clock in milliseconds that runs while playing, the events still to raise
    // and a blank frame texture once the first frame is ready.
    sealed class Playback : IMediaControl, IMediaInfo, IMediaProducer
    {
        readonly List<MediaPlayerEvent.EventType> pending = new List<MediaPlayerEvent.EventType>();
        string path;
        bool open, metaReady, started, playing, finished, muted;
        float durationMs, timeMs;
        int openedFrame;
        Texture2D frame;

        public void Open(string url, bool autoPlay)
        {
            CloseVideo();
            path = url;
            open = true;
            openedFrame = Time.frameCount;
            durationMs = Setting("VRPLAYER_CLIP_SECONDS", 30f) * 1000f;
            playing = autoPlay;
            pending.Add(MediaPlayerEvent.EventType.MetaDataReady);
            pending.Add(MediaPlayerEvent.EventType.ReadyToPlay);
            if (autoPlay)
            {
                pending.Add(MediaPlayerEvent.EventType.Started);
            }
            pending.Add(MediaPlayerEvent.EventType.FirstFrameReady);
        }

        public void Tick(float deltaTime)
        {
            if (!IsPlaying())
            {
                return;
            }
            timeMs += deltaTime * 1000f;
            if (timeMs >= durationMs - 1e-3f)
            {
                timeMs = durationMs;
                playing = false;
                finished = true;
                pending.Add(MediaPlayerEvent.EventType.FinishedPlaying);
            }
        }

        public bool NextEvent(out MediaPlayerEvent.EventType et)
        {
            et = default(MediaPlayerEvent.EventType);
            if (!open || pending.Count == 0 || Time.frameCount == openedFrame)
            {
                return false;
            }
            et = pending[0];
            pending.RemoveAt(0);
            switch (et)
            {
                case MediaPlayerEvent.EventType.MetaDataReady:
                    metaReady = true;
                    break;
                case MediaPlayerEvent.EventType.Started:
                    started = true;
                    break;
                case MediaPlayerEvent.EventType.FirstFrameReady:
                    // The first frame is a blank texture whose size comes from VRPLAYER_VIDEO_SIZE
                    // as width "x" height, such as "1280x720", not from the video. A missing,
                    // malformed, zero or negative size falls back to 1920x1080. AVPro Video's
                    // texture has the decoded video's own size.
                    string[] size = (Environment.GetEnvironmentVariable("VRPLAYER_VIDEO_SIZE") ?? "").Split('x');
                    int w, h;
                    if (size.Length != 2 || !int.TryParse(size[0], out w) || !int.TryParse(size[1], out h) || w <= 0 || h <= 0)
                    {
                        w = 1920;
                        h = 1080;
                    }
                    frame = new Texture2D(w, h) { name = path };
                    break;
            }
            return true;
        }

        static float Setting(string name, float fallback)
        {
            float value;
            return float.TryParse(Environment.GetEnvironmentVariable(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value > 0f ? value : fallback;
        }

        public float GetCurrentTimeMs()
        {
            return timeMs;
        }

        public bool IsPlaying()
        {
            return open && started && playing && !finished;
        }

        // Paused by a call or halted at the end of the clip.
        public bool IsPaused()
        {
            return open && !playing && (started || finished);
        }

        public bool IsFinished()
        {
            return open && finished;
        }

        public bool IsMuted()
        {
            return muted;
        }

        // Playing again at the end starts the clip over; before Started was raised it is raised next.
        public void Play()
        {
            if (!open)
            {
                return;
            }
            if (finished)
            {
                timeMs = 0f;
                finished = false;
            }
            playing = true;
            if (!started && !pending.Contains(MediaPlayerEvent.EventType.Started))
            {
                int at = pending.IndexOf(MediaPlayerEvent.EventType.FirstFrameReady);
                pending.Insert(at < 0 ? pending.Count : at, MediaPlayerEvent.EventType.Started);
            }
        }

        public void Pause()
        {
            if (open)
            {
                playing = false;
            }
        }

        public void Seek(float ms)
        {
            if (!open)
            {
                return;
            }
            timeMs = Mathf.Clamp(ms, 0f, durationMs);
            if (timeMs < durationMs)
            {
                finished = false;
            }
        }

        public void MuteAudio(bool mute)
        {
            muted = mute;
        }

        /// <summary>
        /// The value is ignored here, so no volume is kept and only the mute flag survives; AVPro
        /// Video's SetVolume sets the playback volume.
        /// </summary>
        public void SetVolume(float value)
        {
        }

        public void CloseVideo()
        {
            pending.Clear();
            path = null;
            open = metaReady = started = playing = finished = false;
            durationMs = timeMs = 0f;
            frame = null;
        }

        // The length is known from MetaDataReady on; 0 before, as with a real stream.
        public float GetDurationMs()
        {
            return metaReady ? durationMs : 0f;
        }

        public Texture GetTexture(int index = 0)
        {
            return frame;
        }

        public bool RequiresVerticalFlip()
        {
            // This is always false here. In AVPro Video it depends on the platform and the texture
            // the decoder produces.
            return false;
        }
    }
}
