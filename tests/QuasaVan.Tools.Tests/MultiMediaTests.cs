using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using QuasaVan.Tools;
using Xunit;

// MultiMedia on the BASS stand-in: sounds found through Mono's registry (HKCU AppEvents), WAV play
// with its end timer, recording to WAV (and WMA through the add-on), BASS shared between instances.
public class MultiMediaTests : IDisposable
{
	const string Events = @"AppEvents\Schemes\Apps\.Default";
	readonly string dir = Path.Combine(Path.GetTempPath(), "mm-" + Guid.NewGuid().ToString("N"));
	readonly bool hadAppEvents;

	public MultiMediaTests()
	{
		Directory.CreateDirectory(dir);
		using (RegistryKey k = Registry.CurrentUser.OpenSubKey("AppEvents")) hadAppEvents = k != null;
	}

	public void Dispose()
	{
		// Play(SystemSound) creates the event keys it opens: remove what the test run made.
		if (hadAppEvents)
			foreach (string e in new[] { ".Default", "SystemAsterisk", "SystemExclamation", "SystemHand", "SystemQuestion" })
				Registry.CurrentUser.DeleteSubKeyTree(Events + @"\" + e, false);
		else
			Registry.CurrentUser.DeleteSubKeyTree("AppEvents", false);
		Directory.Delete(dir, true);
	}

	// 16-bit stereo 44.1 kHz PCM of silence, 176,400 bytes a second.
	string Wav(string name, int dataBytes)
	{
		string path = Path.Combine(dir, name);
		using (BinaryWriter w = new BinaryWriter(File.Create(path)))
		{
			w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + dataBytes); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(44100); w.Write(176400); w.Write((short)4); w.Write((short)16);
			w.Write(Encoding.ASCII.GetBytes("data")); w.Write(dataBytes); w.Write(new byte[dataBytes]);
		}
		return path;
	}

	static void SetSound(string ev, string sub, string value)
	{
		using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Events + @"\" + ev + @"\" + sub)) k.SetValue("", value);
	}

	// Runs the message loop (the play timer) until done() or the time is up.
	static void Pump(int ms, Func<bool> done)
	{
		DateTime end = DateTime.Now.AddMilliseconds(ms);
		while (DateTime.Now < end && !done()) { Application.DoEvents(); Thread.Sleep(10); }
	}

	// The 44-byte header must describe 44.1 kHz 16-bit stereo PCM and the bytes that follow it, the
	// stand-in's whole blocks of 0.1 s (17,640 bytes); returns how many.
	static int AssertWav(string path)
	{
		byte[] b = File.ReadAllBytes(path);
		int dataBytes = b.Length - 44;
		Assert.Equal(0, dataBytes % 17640);
		Assert.Equal("RIFF", Encoding.ASCII.GetString(b, 0, 4));
		Assert.Equal(b.Length - 8, BitConverter.ToInt32(b, 4));
		Assert.Equal("WAVEfmt ", Encoding.ASCII.GetString(b, 8, 8));
		Assert.Equal(new[] { 16, 1, 2, 44100, 176400, 4, 16 }, new[] { BitConverter.ToInt32(b, 16), BitConverter.ToInt16(b, 20),
			BitConverter.ToInt16(b, 22), BitConverter.ToInt32(b, 24), BitConverter.ToInt32(b, 28), BitConverter.ToInt16(b, 32), BitConverter.ToInt16(b, 34) });
		Assert.Equal("data", Encoding.ASCII.GetString(b, 36, 4));
		Assert.Equal(dataBytes, BitConverter.ToInt32(b, 40));
		return dataBytes / 17640;
	}

	[Fact]
	public void PlaysTheSchemesSoundUntilItEnds()
	{
		SetSound("SystemAsterisk", ".Current", Wav("ding.wav", 35280));
		using (Form form = new Form())
		{
			form.Show();
			MultiMedia mm = new MultiMedia(form);
			mm.Play(SystemSound.Asterisk);
			Assert.Equal(ChannelState.Playing, mm.PlayState);
			Assert.Equal(35280, mm.PlayLength);
			Pump(3000, () => mm.PlayState == ChannelState.Stopped);
			Assert.Equal(ChannelState.Stopped, mm.PlayState);
			Assert.Equal(-1, mm.PlayPosition);
			mm.Dispose();
		}
	}

	[Fact]
	public void SoundLookupFallsBackToTheDefaultAndTheMediaFolder()
	{
		MultiMedia mm = new MultiMedia();
		SetSound("SystemExclamation", ".Current", "");
		SetSound("SystemExclamation", ".Default", Wav("chord.wav", 1000));
		mm.Play(SystemSound.Exclamation);
		Assert.Equal(1000, mm.PlayLength);
		Assert.True(mm.StopPlay());

		// A bare name is looked for in %SystemRoot%'s media folder (relative here, which MONO_IOMAP
		// doesn't rescue from a '\' join).
		Directory.CreateDirectory(Path.Combine(dir, "win", "media"));
		File.Move(Wav("stop.wav", 2000), Path.Combine(dir, "win", "media", "stop.wav"));
		SetSound("SystemHand", ".Current", "stop.wav");
		SetSound("SystemQuestion", ".Current", "missing.wav");
		string cwd = Environment.CurrentDirectory;
		Environment.CurrentDirectory = dir;
		Environment.SetEnvironmentVariable("SystemRoot", "win");
		try
		{
			mm.Play(SystemSound.Hand);
			Assert.Equal(2000, mm.PlayLength);
			Assert.True(mm.StopPlay());
			mm.Play(SystemSound.Question); // nowhere: plays nothing, silently
			Assert.Equal(ChannelState.Stopped, mm.PlayState);
		}
		finally { Environment.SetEnvironmentVariable("SystemRoot", null); Environment.CurrentDirectory = cwd; }
		mm.Dispose();
	}

	[Fact]
	public void PauseResumeAndStopFollowTheChannel()
	{
		MultiMedia mm = new MultiMedia();
		string file = Wav("long.wav", 352800); // 2 s
		Assert.True(mm.Play(file) > 0);
		Assert.Equal(0, mm.Play(file)); // busy
		Assert.False(mm.ResumePlay());
		Thread.Sleep(1000);
		Assert.True(mm.PausePlay());
		long paused = mm.PlayPosition; // 1 s or a little more in, and there it stays
		Assert.InRange(paused, 176400, 352800);
		Assert.Equal(ChannelState.Paused, mm.PlayState);
		Assert.False(mm.PausePlay());
		Pump(200, () => false);
		Assert.Equal(paused, mm.PlayPosition);
		Assert.True(mm.ResumePlay());
		// The resumed play's timer counts the time left (under 1 s, + 0.3 s): the play ends then.
		Pump(800, () => false);
		Assert.Equal(ChannelState.Playing, mm.PlayState);
		Pump(1100, () => mm.PlayState == ChannelState.Stopped);
		Assert.Equal(ChannelState.Stopped, mm.PlayState);
		Assert.Equal(0, mm.PlayLength);
		Assert.False(mm.StopPlay());

		// A file BASS can't open is reported in a message box (closed here) and gives -1.
		System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 200 };
		close.Tick += (s, e) => { foreach (Form f in Application.OpenForms) if (f is FormMessageBox) { close.Stop(); f.Close(); break; } };
		close.Start();
		Assert.Equal(-1, mm.Play(Path.Combine(dir, "none.wav")));
		close.Dispose();
		Assert.True(mm.Play(file) > 0);
		Assert.True(mm.StopPlay());
		mm.Dispose();
	}

	[Fact]
	public void RecordsAWavFileWhoseHeaderMatchesItsData()
	{
		string file = Path.Combine(dir, "take.wav");
		File.WriteAllText(file, "older take");
		MultiMedia mm = new MultiMedia();
		System.Diagnostics.Stopwatch took = System.Diagnostics.Stopwatch.StartNew();
		Assert.True(mm.Record(file) != 0);
		Assert.Equal(ChannelState.Playing, mm.RecordState);
		Assert.True(File.Exists(file + ".tmp"));
		Assert.Equal("older take", File.ReadAllText(file)); // kept until the recording is done
		Thread.Sleep(500);
		Assert.True(mm.StopRecord());
		took.Stop();
		Assert.False(File.Exists(file + ".tmp"));
		Assert.InRange(AssertWav(file), 5, took.ElapsedMilliseconds / 100); // as long as the recording
		mm.Dispose();
	}

	[Fact]
	public void RecordingFollowsItsInputAndTempRules()
	{
		MultiMedia mm = new MultiMedia();
		Assert.Equal(new[] { "Microphone", "Line In" }, mm.RecordInputs);
		string file = Path.Combine(dir, "direct.wav");
		mm.RecordInputIndex = 2; // no such input: nothing starts, no file
		Assert.Equal(0, mm.Record(file));
		Assert.False(File.Exists(file + ".tmp"));
		Assert.False(mm.StopRecord());

		mm.RecordInputIndex = 1;
		mm.RecordToTemp = false;
		Assert.True(mm.Record(file) != 0);
		Assert.True(File.Exists(file));
		Assert.Equal(0, mm.Record(file)); // already recording
		mm.RecordToTemp = true;           // ignored while recording
		Assert.False(mm.RecordToTemp);
		Assert.True(mm.StopRecord());
		Assert.False(mm.StopRecord());
		AssertWav(file);

		// Without WMA support (no wmvcore.dll in a system folder) a ".wma" name gets WAV data.
		Assert.False(mm.WmaSupport);
		string wma = Path.Combine(dir, "take.wma");
		Assert.True(mm.Record(wma) != 0);
		Assert.True(mm.StopRecord());
		AssertWav(wma);
		mm.Dispose();
	}

	[Fact]
	public void WmaEncoderCallbacksFinishTheFile()
	{
		// WMA is on only where Windows' wmvcore.dll is present; the flag is set here to run the
		// encoder path through the add-on stand-in (whose output is a RIFF/WAVE container).
		FieldInfo supported = typeof(MultiMedia).GetField("_fWmaSupported", BindingFlags.NonPublic | BindingFlags.Static);
		MultiMedia mm = new MultiMedia();
		supported.SetValue(null, true);
		try
		{
			mm.WmaTags["Title"] = "Take";
			string file = Path.Combine(dir, "take.wma");
			Assert.True(mm.Record(file) != 0);
			Assert.True(mm.StopRecord()); // EncodeClose: final header, then "done" closes and renames
			Assert.False(File.Exists(file + ".tmp"));
			AssertWav(file);
			Assert.True(mm.Record(file) != 0); // the encoder state was cleared for the next one
			Assert.True(mm.StopRecord());
			AssertWav(file);
		}
		finally { supported.SetValue(null, false); }
		mm.Dispose();
	}

	[Fact]
	public void BassIsReleasedWhenTheLastInstanceIsDisposed()
	{
		// A fresh domain: MultiMedia's instance count and the stand-in's state are static.
		AppDomain domain = AppDomain.CreateDomain("mm", null, AppDomain.CurrentDomain.SetupInformation);
		try { domain.DoCallBack(DisposeInOrder); }
		finally { AppDomain.Unload(domain); }
	}

	static void DisposeInOrder()
	{
		MultiMedia a = new MultiMedia(), b = new MultiMedia();
		b.Dispose();
		Assert.Equal("Microphone", Un4seen.Bass.Bass.BASS_RecordGetInputName(0)); // a still holds BASS
		a.Dispose();
		Assert.Null(Un4seen.Bass.Bass.BASS_RecordGetInputName(0));
		Assert.True(Un4seen.Bass.Bass.BASS_Init(1, 44100, Un4seen.Bass.BASSInit.BASS_DEVICE_SPEAKERS, 0, null));
		Un4seen.Bass.Bass.BASS_Free();
		MultiMedia c = new MultiMedia(); // sets BASS up again
		Assert.Equal(new[] { "Microphone", "Line In" }, c.RecordInputs);
		c.Dispose();
		Assert.True(Un4seen.Bass.Bass.BASS_Init(1, 44100, Un4seen.Bass.BASSInit.BASS_DEVICE_SPEAKERS, 0, null));
		MultiMedia d = new MultiMedia(); // BASS is taken: its own set-up fails
		d.Dispose();
		Un4seen.Bass.Bass.BASS_Free();
		MultiMedia e = new MultiMedia(); // sets BASS up again
		Assert.Equal("Microphone", Un4seen.Bass.Bass.BASS_RecordGetInputName(0));
		e.Dispose();
	}
}
