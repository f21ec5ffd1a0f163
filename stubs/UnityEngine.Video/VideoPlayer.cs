// Stand-in for UnityEngine.Video.VideoPlayer: nothing is decoded. Prepare takes a frame, then the
// playback time advances with the loop (frameReady for each new frame, loopPointReached at the
// end). A clip's length comes from the 'mvhd' box of the MP4 (a file or a URL), or else from
// defaultLength.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);
        public event EventHandler prepareCompleted, loopPointReached;
        public event FrameReadyEventHandler frameReady;

        /// <summary>Length in seconds of a video whose file can't be read.</summary>
        public static double defaultLength = 10;
        public VideoSource source;
        public bool isLooping, sendFrameReadyEvents;
        string address;
        int prepareFrame = -1;
        bool playing;
        double position, duration;
        long lastFrame = -1;

        public string url { get => address; set { address = value; source = VideoSource.Url; Stop(); } }
        public bool isPrepared { get; private set; }
        public bool isPlaying => playing && isPrepared;
        /// <summary>
        /// Fixed at 30 here for every source, unlike Unity, which reports the frame rate of the
        /// clip or URL being played.
        /// </summary>
        public float frameRate => 30;
        public double length => duration;
        public ulong frameCount => (ulong)Math.Round(duration * frameRate);
        public double time { get => position; set => position = Math.Clamp(value, 0, duration); }
        public long frame
        {
            get => isPrepared ? Math.Min((long)Math.Floor(position * frameRate + 1e-6), Math.Max(0, (long)frameCount - 1)) : -1;
            set => time = value / (double)frameRate;
        }

        public void Prepare() { if (!isPrepared && prepareFrame < 0) prepareFrame = Time.frameCount; }
        public void Play() { playing = true; Prepare(); }
        public void Pause() => playing = false;
        public void Stop()
        {
            playing = isPrepared = false;
            prepareFrame = -1;
            position = duration = 0;
            lastFrame = -1;
        }

        internal override void EngineUpdate()
        {
            if (!enabled) return;
            if (!isPrepared)
            {
                if (prepareFrame < 0 || Time.frameCount <= prepareFrame) return;
                duration = ReadLength(address) ?? defaultLength;
                isPrepared = true;
                prepareFrame = -1;
                prepareCompleted?.Invoke(this);
                return;
            }
            bool ended = false;
            if (playing)
            {
                position += Time.deltaTime;
                if (position >= duration)
                {
                    ended = true;
                    if (isLooping && duration > 0) position %= duration;
                    else { position = duration; playing = false; }
                }
            }
            long f = frame;
            if (sendFrameReadyEvents && f != lastFrame) frameReady?.Invoke(this, f);
            lastFrame = f;
            if (ended) loopPointReached?.Invoke(this);
        }

        /// <summary>The duration of an MP4 (a local file or a URL) from its movie header, or null.</summary>
        static double? ReadLength(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            try
            {
                byte[] data = path.Contains("://") ? Networking.Http.Fetch(System.Net.Http.HttpMethod.Get, path, null).data : File.ReadAllBytes(path);
                using var r = new BinaryReader(new MemoryStream(data));
                return Box(r, data.Length);
            }
            catch (Exception) { return null; }
        }

        static double? Box(BinaryReader r, long end)
        {
            while (r.BaseStream.Position + 8 <= end)
            {
                long start = r.BaseStream.Position;
                long size = U32(r);
                string type = System.Text.Encoding.Latin1.GetString(r.ReadBytes(4));
                if (size == 1) size = (long)U64(r);
                else if (size == 0) size = end - start;
                if (size < 8) return null;
                if (type == "moov") return Box(r, start + size);
                if (type == "mvhd")
                {
                    bool v1 = r.ReadByte() == 1;
                    r.BaseStream.Seek(v1 ? 19 : 11, SeekOrigin.Current);
                    double scale = U32(r), units = v1 ? U64(r) : U32(r);
                    return scale > 0 ? units / scale : null;
                }
                r.BaseStream.Position = start + size;
            }
            return null;
        }

        static uint U32(BinaryReader r) { byte[] b = r.ReadBytes(4); return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]); }
        static ulong U64(BinaryReader r) => (ulong)U32(r) << 32 | U32(r);
    }
}
