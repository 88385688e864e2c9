/*
 * Stand-in for the BASS audio library's .NET wrapper (Bass.Net 2.x, Un4seen.Bass) and its WMA
 * add-on (Un4seen.Bass.AddOn.Wma). It is NOT the real library: only the members QuasaVan.Tools
 * calls, written from the caller. A plain device with no sound and no threads or timers, only a
 * clock: a playing channel's position follows the time played; recording hands the RECORDPROC the
 * 100 ms blocks of silent 16-bit PCM due for the time recorded when it is stopped or freed, on the
 * caller's thread; the "WMA encoder" passes PCM through in a RIFF/WAVE container. Failures return
 * 0/false/-1 and set the code BASS_ErrorGetCode returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Un4seen.Bass
{
    public delegate bool RECORDPROC(int handle, IntPtr buffer, int length, int user);

    [Flags] public enum BASSInit { BASS_DEVICE_SPEAKERS = 0x800 }
    [Flags] public enum BASSStream { BASS_SAMPLE_FLOAT = 0x100 }
    [Flags] public enum BASSInput { BASS_INPUT_ON = 0x20000 }

    public static class BassNet { public static void Registration(string email, string code) { } }

    public static class Bass
    {
        // Error codes (BASS numbering) and channel states as BASS_ChannelIsActive reports them.
        internal const int OK = 0, ERR_FILEOPEN = 2, ERR_HANDLE = 5, ERR_INIT = 8, ERR_ALREADY = 14,
            ERR_ILLPARAM = 20, ERR_DEVICE = 23, ERR_NOPLAY = 24;
        const int STOPPED = 0, PLAYING = 1, PAUSED = 3; // 2 (stalled) needs a buffer; none here
        const int DefaultBytesPerSec = 44100 * 2 * 2;    // non-WAV files: 44.1 kHz 16-bit stereo
        static readonly string[] Inputs = { "Microphone", "Line In" };

        // Pos: the position, as of Since on the clock while playing; Sent: bytes recorded and handed
        // to Proc, in blocks of Block bytes (100 ms).
        class Channel
        {
            public long Length, Pos, Sent; public int State, BytesPerSec, Block, User; public bool Record;
            public TimeSpan Since; public RECORDPROC Proc;
        }
        static readonly Dictionary<int, Channel> channels = new Dictionary<int, Channel>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static int nextHandle = 0x10000, error;
        static bool inited, recInited;

        internal static bool Fail(int code) { error = code; return false; }
        internal static int Ok(int value) { error = OK; return value; }
        internal static bool Ok() { error = OK; return true; }

        public static int BASS_ErrorGetCode() { return error; }

        public static bool BASS_Init(int device, int freq, BASSInit flags, int win, object clsid)
        {
            if (inited) return Fail(ERR_ALREADY);
            if (device < -1 || device > 1) return Fail(ERR_DEVICE); // one device: -1/1, 0 = no sound
            inited = true;
            return Ok();
        }

        public static bool BASS_Free()
        {
            if (!inited) return Fail(ERR_INIT);
            FreeAll(false);
            inited = false;
            return Ok();
        }

        public static bool BASS_RecordInit(int device)
        {
            if (recInited) return Fail(ERR_ALREADY);
            if (device < -1 || device > 0) return Fail(ERR_DEVICE);
            recInited = true;
            return Ok();
        }

        public static bool BASS_RecordFree()
        {
            if (!recInited) return Fail(ERR_INIT);
            foreach (var h in new List<int>(channels.Keys)) if (channels[h].Record) Deliver(h);
            FreeAll(true);
            recInited = false;
            return Ok();
        }

        static void FreeAll(bool record)
        { foreach (var h in new List<int>(channels.Keys)) if (channels[h].Record == record) channels.Remove(h); }

        // Null past the last input.
        public static string BASS_RecordGetInputName(int input)
        {
            if (!recInited) { Fail(ERR_INIT); return null; }
            if (input < 0 || input >= Inputs.Length) { Fail(ERR_ILLPARAM); return null; }
            error = OK;
            return Inputs[input];
        }

        public static bool BASS_RecordSetInput(int input, BASSInput setting)
        {
            if (!recInited) return Fail(ERR_INIT);
            return input < 0 || input >= Inputs.Length ? Fail(ERR_ILLPARAM) : Ok();
        }

        // Starts recording 16-bit PCM; the blocks of silence are handed to proc by Deliver.
        public static int BASS_RecordStart(int freq, int chans, int flags, RECORDPROC proc, int user)
        {
            if (!recInited) { Fail(ERR_INIT); return 0; }
            if (freq <= 0 || chans <= 0) { Fail(ERR_ILLPARAM); return 0; }
            var c = new Channel { Record = true, State = PLAYING, BytesPerSec = freq * chans * 2, Length = -1,
                Block = freq / 10 * chans * 2, Since = clock.Elapsed, Proc = proc, User = user };
            int h = nextHandle++;
            channels[h] = c;
            return Ok(h);
        }

        // Hands proc the blocks of 100 ms of silence recorded and not yet handed. A false return
        // from proc stops and frees the channel.
        static void Deliver(int h)
        {
            var c = channels[h];
            var data = new byte[c.Block];
            var pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                while (c.Proc != null && c.Sent + c.Block <= Position(c))
                {
                    c.Sent += c.Block;
                    if (!c.Proc(h, pin.AddrOfPinnedObject(), c.Block, c.User)) { channels.Remove(h); break; }
                }
            }
            finally { pin.Free(); }
        }

        // Length from the file: a WAV's data chunk at its byte rate, else the file size.
        public static int BASS_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        {
            if (!inited) { Fail(ERR_INIT); return 0; }
            if (file == null || !File.Exists(file)) { Fail(ERR_FILEOPEN); return 0; }
            var c = new Channel { Length = new FileInfo(file).Length, BytesPerSec = DefaultBytesPerSec };
            ReadWav(file, c);
            int h = nextHandle++;
            channels[h] = c;
            return Ok(h);
        }

        static void ReadWav(string file, Channel c)
        {
            using (var r = new BinaryReader(File.OpenRead(file)))
            {
                if (r.BaseStream.Length < 12 || r.ReadUInt32() != 0x46464952) return; // "RIFF"
                r.ReadUInt32();
                if (r.ReadUInt32() != 0x45564157) return;                             // "WAVE"
                while (r.BaseStream.Length - r.BaseStream.Position >= 8)
                {
                    uint id = r.ReadUInt32(), size = r.ReadUInt32();
                    long rest = r.BaseStream.Length - r.BaseStream.Position;
                    if (id == 0x61746164) { c.Length = Math.Min(size, rest); return; }  // "data"
                    if (id == 0x20746D66 && size >= 12 && rest >= 12)                   // "fmt "
                    {
                        r.ReadBytes(8);
                        int rate = r.ReadInt32();
                        if (rate > 0) c.BytesPerSec = rate;
                        size -= 12;
                    }
                    r.BaseStream.Seek(Math.Min(size + (size & 1), rest), SeekOrigin.Current);
                }
            }
        }

        static Channel Get(int handle)
        {
            Channel c;
            if (channels.TryGetValue(handle, out c)) { error = OK; return c; }
            error = ERR_HANDLE;
            return null;
        }

        public static bool BASS_StreamFree(int handle)
        {
            var c = Get(handle);
            if (c == null || c.Record) return Fail(ERR_HANDLE);
            channels.Remove(handle);
            return true;
        }

        // A playing stream stays playing until a call changes it; its position moves with the clock.
        public static bool BASS_ChannelPlay(int handle, bool restart)
        {
            var c = Get(handle);
            if (c == null) return false;
            c.Pos = restart ? 0 : Position(c);
            c.Since = clock.Elapsed;
            c.State = PLAYING;
            return true;
        }

        // Where the channel started plus the time played since, at its bytes per second, up to its length.
        static long Position(Channel c)
        {
            if (c.State != PLAYING) return c.Pos;
            long pos = c.Pos + (long)((clock.Elapsed - c.Since).TotalSeconds * c.BytesPerSec);
            return c.Length < 0 ? pos : Math.Min(pos, c.Length);
        }

        public static bool BASS_ChannelPause(int handle)
        {
            var c = Get(handle);
            if (c == null) return false;
            if (c.State != PLAYING) return Fail(c.State == PAUSED ? ERR_ALREADY : ERR_NOPLAY);
            c.Pos = Position(c);
            c.State = PAUSED;
            return true;
        }

        // Stopping a recording channel hands over what it recorded, then frees it, as with BASS.
        public static bool BASS_ChannelStop(int handle)
        {
            var c = Get(handle);
            if (c == null) return false;
            if (c.Record) Deliver(handle);
            c.Pos = Position(c);
            c.State = STOPPED;
            if (c.Record) channels.Remove(handle);
            return true;
        }

        public static int BASS_ChannelIsActive(int handle) { var c = Get(handle); return c == null ? STOPPED : c.State; }

        public static long BASS_ChannelGetLength(int handle)
        {
            var c = Get(handle);
            if (c == null || c.Length < 0) { Fail(c == null ? ERR_HANDLE : ERR_ILLPARAM); return -1; }
            return c.Length;
        }

        public static long BASS_ChannelGetPosition(int handle) { var c = Get(handle); return c == null ? -1 : Position(c); }

        public static float BASS_ChannelBytes2Seconds(int handle, long pos)
        {
            var c = Get(handle);
            if (c == null || pos < 0) { Fail(c == null ? ERR_HANDLE : ERR_ILLPARAM); return -1; }
            return (float)((double)pos / c.BytesPerSec);
        }

        // Left level in the low word, right in the high word: silence is 0.
        public static int BASS_ChannelGetLevel(int handle)
        {
            var c = Get(handle);
            if (c == null) return -1;
            if (c.State != PLAYING) { Fail(ERR_NOPLAY); return -1; }
            return 0;
        }
    }
}

namespace Un4seen.Bass.AddOn.Wma
{
    // type: 0 header, 1 encoded data, 2 encoding done.
    public delegate void WMENCODEPROC(int handle, int type, IntPtr buffer, int length, int user);

    [Flags] public enum BASSWMAEncode { BASS_WMA_ENCODE_SCRIPT = 0x20000 }

    public static class BassWma
    {
        class Encoder { public int Freq, Chans, User; public long Bytes; public WMENCODEPROC Proc; }
        static readonly Dictionary<int, Encoder> encoders = new Dictionary<int, Encoder>();
        static int nextHandle = 0x70000;

        // The stand-in's files are RIFF/WAVE, so a stream is opened as BASS_StreamCreateFile does.
        public static int BASS_WMA_StreamCreateFile(string file, long offset, long length, BASSStream flags)
        { return Bass.BASS_StreamCreateFile(file, offset, length, flags); }

        // Sends the header (type 0) at once; data passes through as 16-bit PCM.
        public static int BASS_WMA_EncodeOpen(int freq, int chans, BASSWMAEncode flags, int bitrate, WMENCODEPROC proc, int user)
        {
            if (proc == null || freq <= 0 || chans <= 0 || bitrate <= 0) { Bass.Fail(Bass.ERR_ILLPARAM); return 0; }
            var e = new Encoder { Freq = freq, Chans = chans, User = user, Proc = proc };
            int h = nextHandle++;
            encoders[h] = e;
            Send(h, e, 0, Header(e));
            return Bass.Ok(h);
        }

        public static bool BASS_WMA_EncodeSetTag(int handle, string tag, string text)
        { return encoders.ContainsKey(handle) ? Bass.Ok() : Bass.Fail(Bass.ERR_HANDLE); }

        public static bool BASS_WMA_EncodeWrite(int handle, IntPtr buffer, int length)
        {
            Encoder e;
            if (!encoders.TryGetValue(handle, out e)) return Bass.Fail(Bass.ERR_HANDLE);
            if (buffer == IntPtr.Zero || length < 0) return Bass.Fail(Bass.ERR_ILLPARAM);
            e.Bytes += length;
            e.Proc(handle, 1, buffer, length, e.User);
            return Bass.Ok();
        }

        // Sends the final header (same size, with the data length), then "done" (type 2).
        public static bool BASS_WMA_EncodeClose(int handle)
        {
            Encoder e;
            if (!encoders.TryGetValue(handle, out e)) return Bass.Fail(Bass.ERR_HANDLE);
            encoders.Remove(handle);
            Send(handle, e, 0, Header(e));
            e.Proc(handle, 2, IntPtr.Zero, 0, e.User);
            return Bass.Ok();
        }

        static void Send(int handle, Encoder e, int type, byte[] data)
        {
            var pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            try { e.Proc(handle, type, pin.AddrOfPinnedObject(), data.Length, e.User); }
            finally { pin.Free(); }
        }

        // 44-byte PCM WAV header: 16-bit samples at the encoder's rate and channels.
        static byte[] Header(Encoder e)
        {
            var m = new MemoryStream(44);
            var w = new BinaryWriter(m);
            int align = e.Chans * 2;
            w.Write(0x46464952); w.Write((uint)(36 + e.Bytes)); w.Write(0x45564157); // RIFF, WAVE
            w.Write(0x20746D66); w.Write(16); w.Write((short)1); w.Write((short)e.Chans); // fmt, PCM
            w.Write(e.Freq); w.Write(e.Freq * align); w.Write((short)align); w.Write((short)16);
            w.Write(0x61746164); w.Write((uint)e.Bytes);                                  // data
            return m.ToArray();
        }
    }
}
