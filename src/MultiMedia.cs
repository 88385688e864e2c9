/*
 * Wraps the BASS audio library to play the standard Windows event sounds and arbitrary audio
 * files, to record from a chosen input into WAV or WMA files, and to build the 44-byte WAV header.
 * BASS output and recording are initialized once for the whole process and released when the last
 * MultiMedia instance is disposed, using a static counter. Playback uses one stream handle per
 * instance and a WinForms timer that frees the stream shortly after its computed duration.
 * Recording stages incoming bytes in a one-million-byte buffer that the recording or WMA-encoder
 * callback flushes to a FileStream, optionally a ".tmp" file. StopRecord or the encoder's stop
 * callback then writes the final data and renames the file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;
using Microsoft.Win32;

namespace QuasaVan.Tools
{
    /// <summary>
    /// A multimedia class to allow high-level use of Bass.Net audio Windows API calls.
    /// Notes: 
    ///     1) Bass.Net dll must be in the Local Path of the module referencing MultiMedia.
    /// </summary>
    public class  MultiMedia : IMultiMedia
    {
        #region Private Fields

        /// <summary>
        /// Static, so the result of the one-time WMA capability check in InitMultiMedia is shared
        /// by every instance.
        /// </summary>
        private static bool _fWmaSupported = false;
        /// <summary>
        /// When true, Record writes to "&lt;name&gt;.tmp" and RenameRecordFile later replaces the
        /// requested file with it. An existing file then survives until recording finishes.
        /// </summary>
        private bool _fRecordToTemp = true;
        private bool _fMmDebug;
        private bool _fRecording;
        /// <summary>
        /// Set once any part of _bigBuffer has been flushed to _fsRecord. WmaEncoderCallback uses
        /// it to decide whether a header goes into the buffer or straight onto the start of the
        /// file.
        /// </summary>
        private bool _fRecordWritingStarted;
        /// <summary>
        /// Staging area for recorded or encoded bytes, allocated anew by each Record call. It is
        /// flushed to disk only when the next block would reach 1,000,000 bytes, and once more at
        /// stop.
        /// </summary>
        private byte[] _bigBuffer;
        /// <summary>
        /// Points at the file actually being written, which is the temp name when _fRecordToTemp is
        /// set. It is used to delete it on start failure and to move it in RenameRecordFile.
        /// </summary>
        private FileInfo _fiRecord;
        private FileStream _fsRecord;
        private Form _form;
        /// <summary>
        /// Key/value pairs written as WMA tags at the start of each WMA recording. Both keys and
        /// values are cast to string in Record.
        /// </summary>
        private Hashtable _htWmaTags = new Hashtable(10);
        /// <summary>
        /// Current playback stream handle; zero means nothing is loaded, which PlayState reports as
        /// Stopped and which lets Play start a new file.
        /// </summary>
        private int _hPlay;
        /// <summary>
        /// Number of valid bytes in _bigBuffer and the offset where the next block goes. A WAV
        /// recording starts it at 44 so the buffer's first 44 bytes become the header placeholder
        /// in the file.
        /// </summary>
        private int _bigIdx;
        /// <summary>
        /// Nonzero only while a WMA encode is open. RecordCallback and StopRecord use it to choose
        /// the WMA path over the WAV path.
        /// </summary>
        private int _hEnc;
        private int _hForm;
        private int _hRecord;
        /// <summary>
        /// Duration of the loaded file in milliseconds, derived from its byte length; it drives the
        /// auto-stop timer interval.
        /// </summary>
        private int _msPlay;
        /// <summary>
        /// Input index passed to BASS_RecordSetInput on the next Record call; not range-checked
        /// here.
        /// </summary>
        private int _recordInputIndex;
        private int _WmaBitRate = 64000;
        private int _WmaFrequency = 44100;
        /// <summary>
        /// Static count of live instances that completed InitMultiMedia. BASS is initialized only
        /// when it is zero and freed only when Dispose brings it back to zero.
        /// </summary>
        private static int nInited = 0;
        private bool _fInited = false;
        private GalveVel _skin;
        /// <summary>
        /// Byte length of the loaded stream, captured at play start and used by ResumePlay to
        /// convert a byte position into milliseconds.
        /// </summary>
        private long _lenPlay;
        /// <summary>
        /// The name the caller asked for, kept even when writing goes to a temp file, so
        /// RenameRecordFile knows the final target.
        /// </summary>
        private string _strRecordFileName = "";
        /// <summary>
        /// The recording and encoder delegates are held in fields so they stay reachable while
        /// native code calls them. A delegate created inline could be collected during recording.
        /// </summary>
        private Un4seen.Bass.RECORDPROC _recordProcHandler;
        private Un4seen.Bass.AddOn.Wma.WMENCODEPROC _wmaEncodeHandler;
        /// <summary>
        /// Created afresh on every successful Play. Its Tick frees the stream, so it must be
        /// stopped while playback is paused.
        /// </summary>
        private System.Windows.Forms.Timer _playTimer;

        /// <summary>
        /// Registry key names that together form
        /// HKEY_CURRENT_USER\AppEvents\Schemes\Apps\.Default\&lt;event&gt;\.Current, the path
        /// Play(SystemSound) walks to find an event's sound file.
        /// </summary>
        private static string REG_APPEVENTS = "AppEvents";
        private static string REG_SCHEMES = "Schemes";
        private static string REG_APPS = "Apps";
        private static string REG_DOTDEFAULT = ".Default";
        private static string REG_BEEP = ".Default"; // this is for Beep - no registry setting
        private static string REG_MENUPOPUP = "MenuPopup";
        private static string REG_SYSTEMASTERISK = "SystemAsterisk";
        private static string REG_SYSTEMEXCLAMATION = "SystemExclamation";
        private static string REG_SYSTEMHAND = "SystemHand";
        private static string REG_SYSTEMQUESTION = "SystemQuestion";
        private static string REG_DOTCURRENT = ".Current";
        #endregion

        #region Public Constructors
        /// <summary>
        /// Multimedia constructor that passes a winform whose handle is used when initializing audio output.
        /// </summary>
        /// <param name="form">A form (this in practice), may be null.</param>
        public MultiMedia(Form form)
        {
            InitMultiMedia(form);
            return;
        }

        /// <summary>
        /// Multimedia constructor.
        /// </summary>
        public MultiMedia()
        {
            InitMultiMedia(null);
            return;
        }
        
        /// <summary>
        /// Shared by both constructors. It stores the form handle for BASS_Init, performs the
        /// one-time process-wide BASS setup when no instance is live, and always creates the
        /// callback delegates.
        /// </summary>
        private void InitMultiMedia(Form form)
        {
            // THIS IS AN INTERNATIONAL REGISTRATION SET UP AT http://bass.radio42.com
            Un4seen.Bass.BassNet.Registration("user@example.com", "REGISTRATION_CODE");
            _form = form;
            // Reading form.Handle supplies the window BASS associates with output. With no form,
            // zero is passed.
            if (form != null)
                _hForm = (int) form.Handle;
            else
                _hForm = 0;
            
            // Only the first live instance initializes output and recording, enumerates inputs and
            // probes for WMA. Later instances reuse the static results.
            if (nInited==0)
            {
                // setup output - default device, 44100hz
                if (!Un4seen.Bass.Bass.BASS_Init(1,44100,Un4seen.Bass.BASSInit.BASS_DEVICE_SPEAKERS,_hForm,null) )
                {
                    // On failure the error code is read and discarded and the method returns
                    // before nInited is incremented, so Dispose leaves the count alone. The next
                    // instance then attempts initialization again.
                    Un4seen.Bass.Bass.BASS_ErrorGetCode(); 
                    _recordProcHandler = new Un4seen.Bass.RECORDPROC(RecordCallback);
                    _wmaEncodeHandler = new Un4seen.Bass.AddOn.Wma.WMENCODEPROC(this.WmaEncoderCallback);
                    return;
                }
                Un4seen.Bass.Bass.BASS_RecordInit(0); // Initialize Bass for recording.

                // Set Array of Input Names
                ArrayList al = new ArrayList(10);
                int k=0;
                // Asks BASS for input names at 0, 1, 2 and so on until it returns null or throws.
                // For three inputs, indices 0 to 2 succeed and index 3 ends the loop, so
                // RecordInputs has length 3 in BASS index order.
                while (true)
                {
                    string s = null;
                    try  {s= Un4seen.Bass.Bass.BASS_RecordGetInputName(k);  } catch { s = null;}
                    if (s == null) break;
                    al.Add(s);
                    k++;
                }
                // The ArrayList is copied into the static string array so that RecordInputs index
                // k matches the input index k used by RecordInputIndex.
                _inputsRcd = new String [al.Count];
                k=0;
                foreach (string s in al) 
                    _inputsRcd[k++] = s;
                
                _fWmaSupported = false;
                // check existence of high level wma recording capability
                try
                {
                    // WMA recording is considered available when wmvcore.dll is present in the
                    // system directory. Any exception while checking leaves it false.
                    System.IO.FileInfo wmvfi = new FileInfo (System.Environment.SystemDirectory + "\\wmvcore.dll") ;
                    if (wmvfi.Exists)
                        _fWmaSupported = true;
                }
                catch {}
            }
            // Counted only after successful initialization or when BASS is already up; Dispose
            // decrements it.
            nInited++;
            _fInited = true;

            // Both delegates are bound to this instance, so callbacks update this instance's
            // buffer, file stream and encoder state.
            _recordProcHandler = new Un4seen.Bass.RECORDPROC(RecordCallback); // store delegate in global variable to prevent GC
            _wmaEncodeHandler = new Un4seen.Bass.AddOn.Wma.WMENCODEPROC(this.WmaEncoderCallback);  // to prevent GC collection
        }
        #endregion Public Constructors

        #region Public Methods
        /// <summary>
        /// Clean up MultiMedia.
        /// </summary>
        public void Dispose()
        {
            // Each call by an instance that InitMultiMedia counted decrements the shared counter.
            // The last live instance frees all BASS output and recording resources, and earlier
            // ones free only their own playback stream. Any exception is reported with its stack
            // trace through Methods.MessageBox.
            if (!_fInited)
                return;
            try
            {
                // Calling Dispose twice on one instance decrements the counter twice, so the count
                // only stays correct with exactly one Dispose per constructed instance.
                if ((--nInited) == 0)
                {
                    Un4seen.Bass.Bass.BASS_Free();
                    Un4seen.Bass.Bass.BASS_RecordFree();
                }
                else
                {
                    if (_hPlay!=0)
                        Un4seen.Bass.Bass.BASS_StreamFree(_hPlay);
                }
            }
            catch (Exception e)
            {
                Methods.MessageBox("Error disposing BASS.\n\n" + e.StackTrace.ToString(), _skin);
            }
        }

        /// <summary>
        /// Play the current location of one of the standard windows sounds.
        /// </summary>
        /// <param name="sSound">A SystemSound enum specifying the sound</param>
        public void Play(SystemSound sSound)
        {
            // Resolves the file behind a Windows event sound from the current user's sound scheme
            // and hands it to Play(string). It silently does nothing when any registry step
            // throws, when no sound is set, or when the file cannot be found.
            string strFile = null;
            RegistryKey rkCUser, rkAppEvents, rkSchemes, rkApps, rkDotDefault, rkSound, rkCurrent;
            try
            {
                rkCUser = Registry.CurrentUser;
                // CreateSubKey opens the key or creates it when absent, so a missing branch yields
                // an empty key instead of null, and the later GetValue returns the empty default.
                rkAppEvents = rkCUser.CreateSubKey(REG_APPEVENTS);
                rkSchemes = rkAppEvents.CreateSubKey(REG_SCHEMES);
                rkApps = rkSchemes.CreateSubKey(REG_APPS);
                rkDotDefault = rkApps.CreateSubKey(REG_DOTDEFAULT);
                // Maps the enum to its event key name. A value without a case leaves the name
                // null, and the following CreateSubKey throws into the catch, so nothing plays.
                switch(sSound)
                {
                    case SystemSound.Beep              :
                    {
                        strFile = REG_BEEP;
                        break;
                    }
                    case SystemSound.Asterisk          :
                    {
                        strFile = REG_SYSTEMASTERISK;
                        break;
                    }
                    case SystemSound.Exclamation       :
                    {
                        strFile = REG_SYSTEMEXCLAMATION;
                        break;
                    }
                    case SystemSound.Hand              :
                    {
                        strFile = REG_SYSTEMHAND;
                        break;
                    }
                    case SystemSound.Question          :
                    {
                        strFile = REG_SYSTEMQUESTION;
                        break;
                    }
                    case SystemSound.MenuPopup         :
                    {
                        strFile = REG_MENUPOPUP;
                        break;
                    }
                }                
                // The unnamed default value of the event's ".Current" subkey holds the chosen
                // sound path.
                rkSound = rkDotDefault.CreateSubKey(strFile);
                rkCurrent = rkSound.CreateSubKey(REG_DOTCURRENT);
                strFile = (string) rkCurrent.GetValue("",""); 
                // An empty current setting falls back to the event's ".Default" subkey. If that is
                // empty too, the method returns at the check after the catch.
                if (strFile.Equals(""))
                {
                    rkCurrent.Close();
                    rkCurrent = rkSound.CreateSubKey(REG_DOTDEFAULT);
                    strFile = (string) rkCurrent.GetValue("","");
                }
                rkCurrent.Close();
                rkSound.Close();
                rkDotDefault.Close();
                rkApps.Close();
                rkSchemes.Close();
                rkAppEvents.Close();
                rkCUser.Close();
                // Registry sound paths may contain variables such as %SystemRoot%, so they are
                // expanded before being tested as files.
                strFile = Environment.ExpandEnvironmentVariables(strFile);
            }
            catch { return; }
            if (strFile.Equals(""))
                return;
            FileInfo fi = new FileInfo(strFile);
            // A bare file name that does not exist relative to the working directory is retried
            // under the Windows media folder. For example, "x.wav" becomes "media" and "x.wav"
            // joined under %SystemRoot% expanded, and if that is also missing the method returns
            // without playing.
            if (!fi.Exists) // try constructed filename
            {
                strFile = Path.Combine(Path.Combine("%SystemRoot%", "media"), strFile); // try windows media directory
                strFile = Environment.ExpandEnvironmentVariables(strFile);
                fi = new FileInfo(strFile);
                if (!fi.Exists)
                    return;
            }
            Play(strFile);
        }

        /// <summary>
        /// Play a file.
        /// </summary>
        /// <param name="fileName">Full path file name.</param>
        /// <returns>Channel handle</returns>
        public int Play(string fileName)
        {
            // Returns 0 without playing while a previous stream is loaded and not stopped. It
            // returns the new stream handle on success and -1 after reporting any failure to the
            // user.
            if ((_hPlay!=0) && (!PlayState.Equals(ChannelState.Stopped)) )
                return 0;
            // A pending timer from an earlier play is stopped so its Tick cannot free the stream
            // created below.
            if (_playTimer!=null)
                if (_playTimer.Enabled)
                    _playTimer.Stop();
            if (_playTimer!=null)
                _playTimer.Dispose();
            if (_hPlay!=0)
                Un4seen.Bass.Bass.BASS_StreamFree(_hPlay);
            _hPlay = 0;
            try
            {
                // Files ending in ".wma" in any letter case are opened through the WMA add-on, and
                // everything else through the core BASS stream loader. Both request float samples.
                if (fileName.ToLower().EndsWith(".wma"))
                    _hPlay = Un4seen.Bass.AddOn.Wma.BassWma.BASS_WMA_StreamCreateFile(fileName,0,0,Un4seen.Bass.BASSStream.BASS_SAMPLE_FLOAT);
                else
                    _hPlay = Un4seen.Bass.Bass.BASS_StreamCreateFile(fileName,0,0,Un4seen.Bass.BASSStream.BASS_SAMPLE_FLOAT);
                if (_hPlay!=0)
                {
                    if (_hPlay!=0)
                    if (Un4seen.Bass.Bass.BASS_ChannelPlay(_hPlay,false))
                    {
                        // The duration is computed from the stream's byte length. For example, a
                        // length that BASS converts to 2.5 seconds gives _msPlay 2500.
                        _lenPlay = Un4seen.Bass.Bass.BASS_ChannelGetLength(_hPlay);
                        float seconds = Un4seen.Bass.Bass.BASS_ChannelBytes2Seconds(_hPlay,_lenPlay);
                        _msPlay = Convert.ToInt32(seconds*1000);
                        // enable timer - used to disable play button after sound is played
                        _playTimer = new Timer();
                        // The timer fires 300 ms after the expected end, so a 2500 ms file gets an
                        // interval of 2800 ms. Its Tick then stops the channel if needed and frees
                        // the stream.
                        _playTimer.Interval = _msPlay+300; //300 ms, which just give a little padding
                        _playTimer.Start();
                        _playTimer.Tick+=new EventHandler(this.playTimerTick);
                        return _hPlay;
                    }
                    Un4seen.Bass.Bass.BASS_StreamFree(_hPlay);
                    _hPlay = 0;
                }
                else 
                    Un4seen.Bass.Bass.BASS_ErrorGetCode();
            }
            catch(Exception e)
            {
                Methods.MessageBox("Error trying to play file: " + fileName +"\nMessage: " + e.Message, _skin);
                return -1;
            }
            Methods.MessageBox("Error trying to play file: " + fileName, _skin);
            return -1;
        }

        /// <summary>
        /// Runs once per play when the timer fires. It stops the channel if it is still playing,
        /// then disposes the timer, frees the stream and clears _hPlay so the next Play call is
        /// accepted.
        /// </summary>
        private void playTimerTick(object  sender, EventArgs e)
        {
            _playTimer.Stop();
            if (PlayState.Equals(ChannelState.Playing))
                Un4seen.Bass.Bass.BASS_ChannelStop(_hPlay);
            _playTimer.Dispose();
            Un4seen.Bass.Bass.BASS_StreamFree(_hPlay);
            _hPlay = 0;
        }

        /// <summary>
        /// Pause the current play.
        /// </summary>
        /// <returns>True if paused.</returns>
        public bool PausePlay()
        {
            // Pauses only a channel that is actually playing. The timer is stopped too, because
            // its Tick would otherwise free the paused stream.
            if (PlayState.Equals(ChannelState.Playing))
            {
                if (!Un4seen.Bass.Bass.BASS_ChannelPause(_hPlay))
                    return false;
                _playTimer.Stop();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Record to a file.
        /// </summary>
        /// <param name="strFileName">The file name</param>
        /// <returns>The channel handle</returns>
        public int Record(string strFileName)
        {
            // Only one recording per instance at a time; a second call while recording returns 0.
            // On success it returns the recording handle, and any failure or exception also
            // returns 0.
            if (_fRecording)
                return 0;

            _hRecord = _hEnc = 0;  // set channel pointer
            _fRecordWritingStarted = false;
            // WMA encoding is used only when the name ends in ".wma" and the WMA probe succeeded.
            // A ".wma" name on a system without it is recorded as raw WAV data under that name.
            bool fWma = strFileName.ToLower().EndsWith(".wma") && _fWmaSupported;
            // The requested name is remembered before the temp suffix is added. For example,
            // "take.wav" is written as "take.wav.tmp" and renamed at stop.
            _strRecordFileName = strFileName;
            // if overwriting an existing .wav file and want to control which file is overwritten
            if (_fRecordToTemp)
                strFileName = strFileName + ".tmp";
            try
            {
                _fiRecord = new System.IO.FileInfo(strFileName);
                // A fresh one-million-byte staging buffer is allocated per recording. Both
                // callbacks flush it whenever the next block would reach that size.
                _bigBuffer = new byte[1000000];
                if (fWma)
                {
                    // write to BIG BUFFEr before adding meta data
                    _bigIdx = 0;

                    // start a wma encode
                    _hEnc = Un4seen.Bass.AddOn.Wma.BassWma.BASS_WMA_EncodeOpen(_WmaFrequency,2,Un4seen.Bass.AddOn.Wma.BASSWMAEncode.BASS_WMA_ENCODE_SCRIPT,_WmaBitRate,_wmaEncodeHandler,0);
                    // A failed encoder open returns 0 before the file or recording channel exists,
                    // so nothing needs cleaning up.
                    if (_hEnc == 0)
                        return 0;

                    // write tags if set
                    foreach (string key in _htWmaTags.Keys)
                    {
                        // Each tag key and value is cast to string. A non-string value throws into
                        // the catch below, and Record returns 0 with the encoder still open.
                        string s = key;
                        string t = (string) _htWmaTags[s];
                        Un4seen.Bass.AddOn.Wma.BassWma.BASS_WMA_EncodeSetTag(_hEnc,s,t);
                    }
                    string dummy = "";
                    // empty tag finishes the header
                    Un4seen.Bass.AddOn.Wma.BassWma.BASS_WMA_EncodeSetTag(_hEnc,dummy,dummy);
                }
                else
                    _bigIdx = 44;  // leave room at beginning of file for WAV header

                // The selected input is switched on before recording starts. A false result aborts
                // with 0 and leaves no file created.
                if (!Un4seen.Bass.Bass.BASS_RecordSetInput(_recordInputIndex,Un4seen.Bass.BASSInput.BASS_INPUT_ON))
                    return 0;

                // for writing to file, not WMA encoding
                _fsRecord = new FileStream(strFileName,FileMode.Create,FileAccess.ReadWrite,FileShare.None);
                // start recording channel running at CD quality with 2 channel, 16 bit per sample
                _hRecord = Un4seen.Bass.Bass.BASS_RecordStart(44100,2,0,_recordProcHandler,0);
                // Recording starts at 44100 Hz, 2 channels and flag 0, matching the values
                // WaveHeader.Init writes. If the start fails, the just-created file is closed and
                // deleted.
                if (_hRecord ==0)
                {
                    _fsRecord.Close();
                    _fiRecord.Delete();
                    return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
            // successfully recording
            _fRecording = true;
            // _fRecording is set only on full success, so a failed attempt leaves Record callable
            // again.
            return _hRecord;
        }

        /// <summary>
        /// When recording went to a temp file, it replaces the requested file: the existing target
        /// is deleted first because MoveTo does not overwrite. If that delete fails, the user is
        /// told and the temp file is left in place.
        /// </summary>
        private void RenameRecordFile()
        {
            if (!_fRecordToTemp)
                return;
            // rename file - need to jump through hopps because almost always original is WAV, but recording is temp
            System.IO.FileInfo fi = new FileInfo(_strRecordFileName);
            if (fi.Exists)
            {
                try
                {
                    fi.Delete();
                }
                catch 
                {
                    Methods.MessageBox("Cannot delete original sound file: \n" + _strRecordFileName + "\n\nFile may be read-only or you are not authorized to delete this file.", "Error Renaming Temp File", System.Windows.Forms.MessageBoxButtons.OK, this.GalveVel);
                    return;
                }
            }
            // Moves "<name>.tmp" onto the requested name. An exception here is not caught in this
            // method and reaches the caller's handler.
            _fiRecord.MoveTo(_strRecordFileName);
        }


        /// <summary>
        /// Resume a paused play.
        /// </summary>
        /// <returns>True if resumed message sucessful</returns>
        public bool ResumePlay()
        {
            // Resumes only a paused channel and restarts the auto-stop timer. It returns false
            // when nothing is paused or BASS refuses to resume.
            if (PlayState.Equals(ChannelState.Paused))
            {
                // The bytes left are scaled by _msPlay/_lenPlay to milliseconds and padded by
                // 300. For example, position 250,000 of length 1,000,000 with _msPlay 4000 gives
                // 3000 + 300 = 3300 ms.
                _playTimer.Interval = (Convert.ToInt32((_lenPlay-PlayPosition)*_msPlay/_lenPlay))+300;
                if (Un4seen.Bass.Bass.BASS_ChannelPlay(_hPlay,false))
                {
                    _playTimer.Start();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stop a play, possibly one currently underway.
        /// </summary>
        /// <returns>True if stop succeeded.</returns>
        public bool StopPlay()
        {
            // Stops and frees the stream immediately. It returns false when no stream is loaded or
            // BASS will not stop it.
            if (_hPlay!=0 && Un4seen.Bass.Bass.BASS_ChannelStop(_hPlay))
            {
                Un4seen.Bass.Bass.BASS_StreamFree(_hPlay);
                _hPlay=0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stop the current recording.
        /// </summary>
        /// <returns>True if stop succeeded</returns>
        public bool StopRecord()
        {
            // Acts only while recording. The flag is cleared before stopping the channel, so a
            // failed BASS stop still leaves the instance marked as not recording and returns
            // false.
            if (_fRecording && _hRecord!=0)
            {
                _fRecording = false;
                if (Un4seen.Bass.Bass.BASS_ChannelStop(_hRecord))
                {
                    _hRecord=0;
                    // For WMA, the encoder callback's stop branch flushes the buffer, closes the
                    // file and renames it, so only the encoder is closed here.
                    if (_hEnc!=0)
                    {
                        // encoding WMA - just close the open stream and write meta data
                        Un4seen.Bass.AddOn.Wma.BassWma.BASS_WMA_EncodeClose(_hEnc);
                    }
                    else
                    {
                        // encoding WAV
                        try
                        {
                            // Whatever remains in the staging buffer is appended. If nothing was
                            // flushed earlier, this includes the 44 placeholder bytes at its
                            // start.
                            if (_bigIdx >0)
                                _fsRecord.Write(_bigBuffer,0,_bigIdx);
                            WaveHeader wh = new WaveHeader();
                            wh.Init();
                            // The data length is the file size minus the 44 header bytes. For one
                            // second of 44100 Hz stereo 16-bit audio, the file is 176,444 bytes
                            // and DataLength is 176,400.
                            long length = _fsRecord.Seek(0,SeekOrigin.End) -44;
                            wh.DataLength = Convert.ToUInt32(length);
                            // The RIFF size counts everything after its first 8 bytes, which is
                            // data plus 36. In the example above it is 176,436.
                            wh.OverallLength = wh.DataLength + 44 - 8;
                            _fsRecord.Seek(0,SeekOrigin.Begin);
                            // The finished header overwrites the 44 placeholder bytes at the start
                            // of the file, after which the stream is closed and the temp file
                            // renamed.
                            _fsRecord.Write(wh.Serialize(),0,44);
                            _fsRecord.Close();
                            _fRecordWritingStarted = false;
                            RenameRecordFile(); // post processing maybe renaming file to preserve contents of modified original
                        }
                        catch
                        {
                            try
                            {
                                _fsRecord.Close();
                            }
                            catch
                            {
                            }
                            Methods.MessageBox("Error closing .wav file. May be out of disk space.", "Write Error", MessageBoxButtons.OK, this._skin);
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Debug flag.
        /// </summary>
        public bool MmDebug
        {
            set
            {
                _fMmDebug=value;
                return;
            }
        }

        /// <summary>
        /// Galvevel - set on every message to control standard message box layout.
        /// </summary>
        public GalveVel GalveVel
        {
            get
            {
                return _skin;
            }
            set
            {
                _skin = value;
                return;
            }
        }


        /// <summary>
        /// Total length of stream file in bytes.
        /// </summary>
        public long PlayLength
        {
            get
            {
                if (_hPlay!=0)
                    return Un4seen.Bass.Bass.BASS_ChannelGetLength(_hPlay);
                else
                    return 0;
            }
        }
        /// <summary>
        /// Percentage level of left and right channels being played (sharing the same percentage).
        /// </summary>
        public int PlayLevel
        {
            get
            {
                // Queried only while the channel is playing; any other state, including no stream,
                // returns 0.
                if (PlayState.Equals(ChannelState.Playing))    
                    return Un4seen.Bass.Bass.BASS_ChannelGetLevel(_hPlay);
                else
                    return 0;
            }
        }
        /// <summary>
        /// Current position in play in bytes.
        /// </summary>
        public long PlayPosition
        {
            get
            {
                // Returns -1 when no stream is loaded, so callers can tell "nothing loaded" from
                // position 0.
                if (_hPlay!=0)
                    return Un4seen.Bass.Bass.BASS_ChannelGetPosition(_hPlay);
                else
                    return -1;
            }
        }
        /// <summary>
        /// Current state of the playing channel as specified by a ChannelState enum.
        /// </summary>
        public ChannelState PlayState
        {
            get
            {
                if (_hPlay!=0)
                {
                    // Maps BASS_ChannelIsActive results 1, 2 and 3 to Playing, Stalled and Paused.
                    // Every other value counts as Stopped, as does a zero handle.
                    switch(Un4seen.Bass.Bass.BASS_ChannelIsActive(_hPlay))
                    {
                        case 1     : // playing
                            return ChannelState.Playing;
                        case 2     : // stalled
                            return ChannelState.Stalled;
                        case 3     : // paused
                            return ChannelState.Paused;
                        default                     :
                            return ChannelState.Stopped;
                    }
                }
                else
                    return ChannelState.Stopped;
            }
        }

        /// <summary>
        /// Static and filled only by the first successful initialization, so every instance returns
        /// the same array. It is null if BASS initialization never succeeded.
        /// </summary>
        private static string[] _inputsRcd;
        /// <summary>
        /// Array, in index order, or record inputs support by this system.
        /// </summary>
        [System.ComponentModel.Description("Array, in index order, or record inputs support by this system.")]
        public string[] RecordInputs
        {
            get
            {
                return _inputsRcd;
            }
        }
        /// <summary>
        /// The input number (0=first) on the current device for subsequent Record() calls.
        /// </summary>
        [System.ComponentModel.Description("The input number (0=first) on the current device for subsequent Record() calls.")]
        public int RecordInputIndex
        {
            get
            {
                return _recordInputIndex;
            }
            set
            {
                _recordInputIndex = value;
                return;
            }
        }

        /// <summary>
        /// Percentage level of left and right channels being recorded (sharing the same percentage).
        /// </summary>
        public int RecordLevel
        {
            get
            {
                // Reads the recording level only while RecordState reports the channel active,
                // otherwise 0.
                if (RecordState.Equals(ChannelState.Playing))    
                    return Un4seen.Bass.Bass.BASS_ChannelGetLevel(_hRecord);
                else
                    return 0;
            }
        }

        /// <summary>
        /// Current position in record.
        /// </summary>
        public long RecordPosition
        {
            get
            {
                if (RecordState.Equals(ChannelState.Playing))   
                    return Un4seen.Bass.Bass.BASS_ChannelGetPosition(_hRecord);
                else
                    return -1;
            }
        }
        /// <summary>
        /// Current state of the recording channel as specified by a ChannelState enum.
        /// </summary>
        public ChannelState RecordState
        {
            get
            {
                if (_hRecord!=0)
                {
                    switch(Un4seen.Bass.Bass.BASS_ChannelIsActive(_hRecord))
                    {
                        case 1     : // playing
                            return ChannelState.Playing;
                        case 2     : // stalled
                            return ChannelState.Stalled;
                        case 3     : // paused
                            return ChannelState.Paused;
                        default                     :
                            return ChannelState.Stopped;
                    }
                }
                else
                    return ChannelState.Stopped;
            }
        }

        /// <summary>
        /// True if Record() will use a temp file to avoid destroying an existing record file.
        /// </summary>
        [System.ComponentModel.Description("True if Record() will use a temp file to avoid destroying an existing record file.")]
        public bool RecordToTemp
        {
            get
            {
                return _fRecordToTemp;
            }
            set
            {
                // Changes are ignored while recording. Record and RenameRecordFile both read this
                // flag, and switching it mid-recording would make them disagree about which file
                // to rename.
                if (!_fRecording)
                    _fRecordToTemp = value;
                return;
            }
        }

        /// <summary>
        /// Bit rate for WMA encoding.
        /// </summary>
        [System.ComponentModel.Description("Bit rate for WMA encoding.")]
        public int WmaBitRate
        {
            get
            {
                return _WmaBitRate;
            }
            set
            {
                // Read only when Record opens the WMA encoder, so changes apply from the next
                // recording.
                _WmaBitRate = value;
                return;
            }
        }

        /// <summary>
        /// Sample rate.
        /// </summary>
        [System.ComponentModel.Description("Sample rate.")]
        public int WmaFrequency
        {
            get
            {
                return _WmaFrequency;
            }
            set
            {
                _WmaFrequency = value;
                return;
            }
        }

        /// <summary>
        /// True if .wma file format supported by this system.
        /// </summary>
        [System.ComponentModel.Description("True if .wma file format supported by this system.")]
        public bool WmaSupport
        {
            get
            {
                // Reflects the static probe made during the first initialization, not a
                // per-instance check.
                return _fWmaSupported;
            }
        }
        /// <summary>
        /// Wma tags. 
        /// </summary>
        public Hashtable WmaTags
        {
            get
            {
                return _htWmaTags;
            }
            set
            {
                // The table is held by reference, so changes made to it before the next Record
                // call are the tags that get written.
                _htWmaTags = value;
                return;
            }
        }

#endregion Public Properties

#region Private Methods

        
    // recording callback
    private bool RecordCallback(int handle, IntPtr recordBuffer, int length, int user)
    {
        // Called by BASS with each block of recorded bytes. A true return keeps recording, and a
        // false return (only on a WMA write failure) ends it.
        IntPtr buffer=recordBuffer;
        // A positive encoder handle routes data to the WMA encoder, and otherwise the bytes are
        // staged for the WAV file.
        if (_hEnc>0)// WMA encode
        {
            byte []buf = new byte [length];
            Marshal.Copy(buffer,buf,0,length);
            // A failed encoder write closes the encoder and returns false, which ends recording.
            if (!Un4seen.Bass.AddOn.Wma.BassWma.BASS_WMA_EncodeWrite(_hEnc,buffer,length))
            {
                Un4seen.Bass.AddOn.Wma.BassWma.BASS_WMA_EncodeClose(_hEnc);
                return false; // stop recording and free stream
            }
        }
        else // WAV file
        {
            // Byte size is 1, so count equals length.
            int count = length / Marshal.SizeOf(typeof(byte));
            // A block is appended only while the total stays below 1,000,000 bytes. For example,
            // with _bigIdx 999,000 and a 2,000-byte block, the 999,000 bytes are written to the
            // end of the file and the new block starts the buffer again at index 0.
            if ((_bigIdx + count)< 1000000)
            {
                Marshal.Copy(buffer,_bigBuffer,_bigIdx,count);
                _bigIdx += count;
            }
            else
            {
                // Seeking to the end first keeps the append correct even after the header region
                // was rewritten at the start.
                _fsRecord.Seek(0,SeekOrigin.End);
                _fsRecord.Write(_bigBuffer,0,_bigIdx);
                Marshal.Copy(buffer,_bigBuffer,0,count);
                _bigIdx = count;
                _fRecordWritingStarted = true;
            }
        }
        return true;
    }

    // Wma Encoding
    private void WmaEncoderCallback(int handle, int type, IntPtr pbuffer, int length, int user)
    {
        // Receives encoder output by type. Type 0 is the header, type 1 is encoded data staged
        // like WAV data, and type 2 means stopping, which flushes, closes and renames the file.
        int count = length / Marshal.SizeOf(typeof(byte));
        // Type 0 arrives before any data, and again later. Before any flush it replaces the start
        // of the buffer; after a flush it overwrites the start of the file.
        if (type==0) // write the header at the start of the stream
        {
            if (!_fRecordWritingStarted)  // this is a little hokey, but this header called first just before recording actually starts
            {
                Marshal.Copy(pbuffer,_bigBuffer,0,count);
                // Record starts WMA with _bigIdx 0, so the first header, for example 5,000 bytes
                // long, sets _bigIdx to 5000 and data follows it. A later header no longer than
                // what is already buffered leaves _bigIdx unchanged.
                if (_bigIdx < count)
                {
                    _bigIdx = count;
                    return;
                }
            }
            else
            {
                // Once the buffer has been flushed, the header is written directly at offset 0 of
                // the file, over the header bytes written by the first flush.
                _fsRecord.Seek(0,SeekOrigin.Begin);
                byte []buf = new byte [length];
                Marshal.Copy(pbuffer,buf,0,count);
                _fsRecord.Write(buf,0,length);
                return;
            }
        }
        // Encoded data uses the same below-1,000,000 rule as RecordCallback: it is appended to the
        // buffer, or the buffer is written to the end of the file and restarted with this block.
        if (type==1)
        {
            if ((_bigIdx + count)< 1000000)
            {
                Marshal.Copy(pbuffer,_bigBuffer,_bigIdx,count);
                _bigIdx += count;
            }
            else
            {
                _fsRecord.Seek(0,SeekOrigin.End);
                _fsRecord.Write(_bigBuffer,0,_bigIdx);
                Marshal.Copy(pbuffer,_bigBuffer,0,count);
                _bigIdx = count;
                _fRecordWritingStarted = true;
            }
        }
        else if (type==2) // stopping, free encoder
        {
            // At stop, any buffered bytes are appended to the file and the encoder handle is
            // cleared. The file is always closed and the temp file renamed.
            if (_bigIdx > 0)
            {
                _fsRecord.Seek(0,SeekOrigin.End);
                _fsRecord.Write(_bigBuffer,0,_bigIdx);
                _fRecordWritingStarted = true;
                _hEnc=0;
            }
            _fsRecord.Close();
            _fRecordWritingStarted = false;
            RenameRecordFile(); // post processing maybe renaming file to preserve contents of modified original
        }
    }




#endregion Private Methods
    }


    /// <summary>
    /// Standard Header for all .wav files.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=8, CharSet=CharSet.Auto)]
    public struct WaveHeader
    {
        /// <summary>
        /// Fields follow WAV header order, but Serialize writes each one at an explicit offset, so
        /// the struct's layout attributes do not affect the bytes produced.
        /// </summary>
        public int RIFF;
        public uint OverallLength;
        public int WAVE;
        public int FMT;
        /// <summary>
        /// Fixed at 16, the size of the format block from FmtTag through BitsPerSample.
        /// </summary>
        public int FmtLength;
        public short FmtTag;
        public ushort Channels;
        public uint SamplesPerSec;
        public uint BytesPerSec;
        /// <summary>
        /// Holds the frame size: 2 channels times 2 bytes per 16-bit sample gives 4.
        /// </summary>
        public ushort  BytesPerSample;
        public ushort BitsPerSample;
        public int DATA;
        public uint DataLength;


        /// <summary>
        /// Fills the header for 44100 Hz, 2-channel, 16-bit PCM with zero data length. These values
        /// must match the BASS_RecordStart arguments in Record, or players will misread the
        /// recorded bytes.
        /// </summary>
        public void Init()
        {
            // The four-character tag fields are fixed constants written unchanged into the file.
            RIFF = 0x46464952;
            OverallLength = 36;
            WAVE = 0x45564157;
            FMT = 0x20746D66 ;
            FmtLength = 16;
            FmtTag = 1;
            Channels = 2;
            SamplesPerSec = 44100;
            BytesPerSample = 4;
            // Byte rate is sample rate times frame size: 44100 × 4 = 176,400 bytes per second.
            BytesPerSec = SamplesPerSec * BytesPerSample; 
            BitsPerSample = 16;
            DATA = 0x61746164;
            DataLength = 0;
        }

        /// <summary>
        /// Produces the 44 header bytes by copying each field's BitConverter bytes to its fixed
        /// offset (0, 4, 8, 12, 16, 20, 22, 24, 28, 32, 34, 36, 40). BitConverter uses machine byte
        /// order, which is little-endian on Windows as WAV expects.
        /// </summary>
        public byte[] Serialize()
        {
            byte []n = new byte [44];
            byte[] buf = BitConverter.GetBytes(RIFF);
            Array.Copy(buf,0,n,0,4);
            buf = BitConverter.GetBytes(OverallLength);
            Array.Copy(buf,0,n,4,4);
            buf = BitConverter.GetBytes(WAVE);
            Array.Copy(buf,0,n,8,4);
            buf = BitConverter.GetBytes(FMT);
            Array.Copy(buf,0,n,12,4);
            buf = BitConverter.GetBytes(FmtLength);
            Array.Copy(buf,0,n,16,4);
            buf = BitConverter.GetBytes(FmtTag);
            Array.Copy(buf,0,n,20,2);
            buf = BitConverter.GetBytes(Channels);
            Array.Copy(buf,0,n,22,2);
            buf = BitConverter.GetBytes(SamplesPerSec);
            Array.Copy(buf,0,n,24,4);
            buf = BitConverter.GetBytes(BytesPerSec);
            Array.Copy(buf,0,n,28,4);
            buf = BitConverter.GetBytes(BytesPerSample);
            Array.Copy(buf,0,n,32,2);
            buf = BitConverter.GetBytes(BitsPerSample);
            Array.Copy(buf,0,n,34,2);
            buf = BitConverter.GetBytes(DATA);
            Array.Copy(buf,0,n,36,4);
            buf = BitConverter.GetBytes(DataLength);
            Array.Copy(buf,0,n,40,4);
            return n;
        }
    }
}
