/*
 * Plays audio files and Windows event sounds, and records from a capture input to a WAV or WMA
 * file, using the BASS library. Instances share a static count, so BASS is started by the first
 * live instance and freed when the last one is disposed. During recording, BASS hands each
 * captured block to RecordCallback. That callback either feeds the WMA encoder, whose output
 * arrives in WmaEncoderCallback, or appends raw PCM to a 1,000,000-byte staging buffer that is
 * flushed to the file whenever it would overflow. StopRecord (or the encoder's final callback)
 * writes the tail, fixes the header and moves the temp file into place. Playback arms a one-shot
 * WinForms timer for the stream length plus 300 ms, which frees the stream afterwards.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using Un4seen.Bass;
using Un4seen.Bass.AddOn.Wma;

namespace QuasaVan.Tools
{
	public class MultiMedia: IMultiMedia
	{
		/// <summary>
		/// Set only by the first instance to initialize BASS, and only when wmvcore.dll exists in
		/// the system directory; Record reads it to decide whether a .wma name really gets WMA
		/// encoding.
		/// </summary>
		private static bool _fWmaSupported=false;
		
		private bool _fRecording=false;
		private bool _fRecordToTemp=true;
		/// <summary>
		/// Becomes true once the staging buffer has been flushed to disk at least once;
		/// WmaEncoderCallback uses it to decide whether a header goes into the buffer or is
		/// rewritten at the start of the file.
		/// </summary>
		private bool _fRecordWritingStarted=false;
		private bool _fInited=false;

		/// <summary>
		/// Counts instances whose initialization succeeded; BASS_Init runs only at zero, and
		/// Dispose frees BASS when the count returns to zero.
		/// </summary>
		private static int nInited=0;
		/// <summary>
		/// Allocated fresh by each Record call; _bigIdx is the number of valid bytes in it, and for
		/// WAV it starts at 44 so the first 44 bytes serve as a header placeholder.
		/// </summary>
		private byte[] _bigBuffer=null;
		private FileInfo _fiRecord=null;
		private FileStream _fsRecord=null;
		private static string[] _inputsRcd;
		private Form _form=null;
		/// <summary>
		/// Maps tag names to values; Record sends each entry to the encoder when WMA recording
		/// starts.
		/// </summary>
		private Hashtable _htWmaTags=new Hashtable(10);
		private int _hPlay=0;
		private int _bigIdx=0;
		private int _hEnc=0;
		private int _hForm=0;
		private int _hRecord=0;
		private int _msPlay=0;
		private int _recordInputIndex=0;
		private int _WmaBitRate=64000;
		private int _WmaFrequency=44100;
		private GalveVel _skin=null;
		private long _lenPlay=0;
		/// <summary>
		/// Holding the delegates in fields keeps them from being garbage-collected while native
		/// code may still call them.
		/// </summary>
		private RECORDPROC _recordProcHandler=null;
		private WMENCODEPROC _wmaEncodeHandler=null;
		private string _strRecordFileName="";
		private System.Windows.Forms.Timer _playTimer=null;

		/// <summary>
		/// Registry names forming HKCU\AppEvents\Schemes\Apps\.Default\&lt;event&gt;\.Current;
		/// REG_BEEP equals .Default, so Beep reads the event key named .Default.
		/// </summary>
		private static string REG_APPEVENTS="AppEvents";
		private static string REG_SCHEMES="Schemes";
		private static string REG_APPS="Apps";
		private static string REG_DOTDEFAULT=".Default";
		private static string REG_BEEP=".Default";
		private static string REG_MENUPOPUP="MenuPopup";
		private static string REG_SYSTEMASTERISK="SystemAsterisk";
		private static string REG_SYSTEMEXCLAMATION="SystemExclamation";
		private static string REG_SYSTEMHAND="SystemHand";
		private static string REG_SYSTEMQUESTION="SystemQuestion";
		private static string REG_DOTCURRENT=".Current";

		public MultiMedia()
		{
			InitMultiMedia(null);
		}
		public MultiMedia(Form form)
		{
			InitMultiMedia(form);
		}
		//-----
		// init
		//-----
		private void InitMultiMedia(Form form)
		{
		  _form=form;
		  // A null form yields window handle 0 for BASS_Init.
		  _hForm = (form==null) ? 0 : (int)form.Handle;
		  // Only the first live instance initializes BASS and enumerates inputs; later instances
		  // just increment the count.
		  if (nInited==0)
		  {
		    bool result=Bass.BASS_Init(1,44100,BASSInit.BASS_DEVICE_SPEAKERS,_hForm,null);
			// On failure neither nInited nor _fInited changes, so Dispose on this instance does
			// nothing.
			if (!result)
			{
				int iErrorCode=Bass.BASS_ErrorGetCode();
				_recordProcHandler=new RECORDPROC(RecordCallback);
				_wmaEncodeHandler=new WMENCODEPROC(WmaEncoderCallback);
				return;
			}
			Bass.BASS_RecordInit(0);
			// get input names
			System.Collections.ArrayList al=new System.Collections.ArrayList(10);
			int i=0;
			// Reads input names from index 0 until BASS returns null or throws; with three inputs
			// the loop stores indexes 0 to 2 and stops at 3.
			for (;;)
			{
				string name=null;
				try
				{
					name=Bass.BASS_RecordGetInputName(i);
				}
				catch
				{
					name=null;
				}
				if (name==null) break;
				al.Add(name);
				i++;
			}
			_inputsRcd=new string[al.Count];
			i=0;
			foreach (string s in al)
			{
				_inputsRcd[i++]=s;
			}
			//test for presence of wmv9 encoding/decoding dlls
			_fWmaSupported=false;
			{
				FileInfo fi;
				try
				{
					fi=new FileInfo(System.Environment.SystemDirectory+@"\wmvcore.dll");
					if (fi.Exists)
					{
						_fWmaSupported=true;
					}
				}
				catch
				{
				}
			}
		  }		  
		  nInited++;
		  _fInited=true;
		  _recordProcHandler=new RECORDPROC(RecordCallback);
		  _wmaEncodeHandler=new WMENCODEPROC(WmaEncoderCallback);
		}
		//-----
		// Dispose
		//-----
		public void Dispose()
		{
			// Instances whose BASS_Init failed were never counted, so they must not decrement
			// nInited.
			if (!_fInited) return;
			try
			{
				// The last instance frees all of BASS; only while other instances remain is this
				// instance's play stream freed on its own.
				if (--nInited==0)
				{
					Bass.BASS_Free();
					Bass.BASS_RecordFree();
				}
				else if (_hPlay!=0)
				{
					Bass.BASS_StreamFree(_hPlay);
				}
			}
			catch(Exception e1)
			{
				Methods.MessageBox("Error disposing BASS.\n\n"+e1.StackTrace.ToString(),_skin);
			}
		}
		
		/// <summary>
		/// Resolves the file configured for a Windows event sound in the current user's registry,
		/// falls back to the Windows media folder, and plays it through Play(string).
		/// </summary>
		public void Play(SystemSound sSound)
		{
			string strFile=null;
			try 
			{
				RegistryKey rkCUser=Registry.CurrentUser;
				// CreateSubKey opens or creates each key, so a missing path yields empty values
				// instead of null keys.
				RegistryKey rkAppEvents = rkCUser.CreateSubKey(REG_APPEVENTS);
				RegistryKey rkSchemes = rkAppEvents.CreateSubKey(REG_SCHEMES);
				RegistryKey rkApps = rkSchemes.CreateSubKey(REG_APPS);
				RegistryKey rkDFBase = rkApps.CreateSubKey(REG_DOTDEFAULT);
				// An enum value not listed leaves strFile null; CreateSubKey(null) then throws and
				// the catch returns silently.
				switch(sSound)
				{
					case SystemSound.Beep:
						strFile=REG_BEEP;
						break;
					case SystemSound.SystemAsterisk:
						strFile=REG_SYSTEMASTERISK;
						break;
					case SystemSound.SystemExclamation:
						strFile=REG_SYSTEMEXCLAMATION;
						break;
					case SystemSound.SystemHand:
						strFile=REG_SYSTEMHAND;
						break;
					case SystemSound.SystemQuestion:
						strFile=REG_SYSTEMQUESTION;
						break;
					case SystemSound.MenuPopup:
						strFile=REG_MENUPOPUP;
						break;
				}
				RegistryKey rkSound = rkDFBase.CreateSubKey(strFile);
				RegistryKey rkCurSnd= rkSound.CreateSubKey(REG_DOTCURRENT);
				// Reads the .Current default value and falls back to the .Default subkey when it
				// is empty.
				strFile=(string)rkCurSnd.GetValue("","");
				if (strFile.Equals(""))
				{
					rkCurSnd.Close();
					rkCurSnd = rkSound.CreateSubKey(REG_DOTDEFAULT);
					strFile=(string)rkCurSnd.GetValue("","");
				}
				rkCurSnd.Close();
				rkSound.Close();
				rkDFBase.Close();
				rkApps.Close();
				rkSchemes.Close();
				rkAppEvents.Close();
				rkCUser.Close();
				strFile=System.Environment.ExpandEnvironmentVariables(strFile); //expands %xxxxx%
			}
			catch
			{
				// Any registry or expansion failure plays nothing.
				return;
			}
			if (!strFile.Equals(""))
			{
				//check for entire path
				FileInfo fi=new FileInfo(strFile);
				if (fi.Exists)
				{
					//play this
				}
				else
				{
					//check for just file name
					strFile=@"%SystemRoot%\media\"+strFile;
					// A bare name such as x.wav becomes %SystemRoot%\media\x.wav before expansion;
					// if that file is missing too, nothing plays.
					strFile=System.Environment.ExpandEnvironmentVariables(strFile);
					fi=new FileInfo(strFile);
					if (fi.Exists)
					{
						//play this
					}
					else return;
				}
				//play it
				Play(strFile);
			}
		}		
		/// <summary>
		/// Returns 0 if a stream is still active (playing, paused or stalled), the new stream
		/// handle on success, and -1 after reporting an error.
		/// </summary>
		public int Play(string fileName)
		{
		    // Only an absent or stopped stream may be replaced; its old timer and stream are
		    // released first.
		    if ((_hPlay!=0) && (!PlayState.Equals(ChannelState.Stopped))) return 0;
			if ((_playTimer!=null) && (_playTimer.Enabled)) _playTimer.Stop();
			if (_playTimer!=null) _playTimer.Dispose();
			if (_hPlay!=0) Bass.BASS_StreamFree(_hPlay);
			_hPlay=0;
		    try
		    {
		      // create the stream
		      if (fileName.ToLower().EndsWith(".wma"))
		      {
		        // .wma names go through BassWma and all others through core BASS, both decoded as
		        // float samples.
		        _hPlay=BassWma.BASS_WMA_StreamCreateFile(fileName,0,0,BASSStream.BASS_SAMPLE_FLOAT);
		      }
		      else
		      {
				_hPlay=Bass.BASS_StreamCreateFile(fileName,0,0,BASSStream.BASS_SAMPLE_FLOAT);
		      }
			  if (_hPlay!=0)
			  {
				// play the stream (continue from current position)
			    if ((_hPlay!=0) && Bass.BASS_ChannelPlay(_hPlay,false))
			    {
					// Length in bytes is converted to milliseconds; for example a 2.5 s file gives
					// _msPlay 2500 and a timer interval of 2800 ms.
					_lenPlay=Bass.BASS_ChannelGetLength(_hPlay);
					float lenSecs=Bass.BASS_ChannelBytes2Seconds(_hPlay,_lenPlay);
					_msPlay=Convert.ToInt32(lenSecs * 1000);
					_playTimer=new System.Windows.Forms.Timer();
					_playTimer.Interval=_msPlay+300;
					_playTimer.Start();
					_playTimer.Tick+=new EventHandler(playTimerTick);
					return _hPlay;
				}
				// A stream that was created but failed to start is freed, and the method falls
				// through to the error report.
				Bass.BASS_StreamFree(_hPlay);
				_hPlay=0;
			  }
			  else
			  {
			  	int iErrorCode=Bass.BASS_ErrorGetCode();
			  }
		    }
		    catch(Exception e1)
		    {
		      Methods.MessageBox("Error trying to play file: "+fileName+"\nMessage: "+e1.Message,_skin);
		      return -1;
		    }
		    Methods.MessageBox("Error trying to play file: "+fileName,_skin);
			return -1;
		}
		/// <summary>
		/// Runs once after playback should have ended: stops the timer, stops the channel if it is
		/// still playing, and frees the stream so Play can open another.
		/// </summary>
		private void playTimerTick(object sender,System.EventArgs e)
		{
			_playTimer.Stop();
			if (PlayState.Equals(ChannelState.Playing)) Bass.BASS_ChannelStop(_hPlay);
			_playTimer.Dispose();
			Bass.BASS_StreamFree(_hPlay);
			_hPlay=0;
		}
		public bool PausePlay()
		{
			if (this.PlayState.Equals(ChannelState.Playing))
			{
				// The timer is stopped so it cannot free the stream while it is paused.
				if (!Bass.BASS_ChannelPause(_hPlay)) return(false); else _playTimer.Stop();
				return(true);
			}
			else return false;
		}
		/// <summary>
		/// Returns 0 if already recording or on any failure, otherwise the recording handle. A .wma
		/// name on a system without WMA support still gets PCM WAV data.
		/// </summary>
		public int Record(string strFileName)
		{
		  if (_fRecording) return 0;
		  _hRecord=_hEnc=0;
		  _fRecordWritingStarted=false;
		  bool bWmaWrite=(strFileName.ToLower().EndsWith(".wma") && _fWmaSupported);
		  _strRecordFileName=strFileName;
		  // With RecordToTemp, data goes to name + ".tmp", and RenameRecordFile later moves it
		  // over the final name.
		  if (_fRecordToTemp) strFileName=strFileName+".tmp";
		  try
		  {
			_fiRecord=new FileInfo(strFileName);
			_bigBuffer=new Byte[1000000];
			if (bWmaWrite) 
			{
				_bigIdx=0;
				// Encoder opened with the configured rate and bit rate, two channels and tags; its
				// output, header included, arrives in WmaEncoderCallback, so the buffer starts
				// empty.
				_hEnc=BassWma.BASS_WMA_EncodeOpen(_WmaFrequency,2,BASSWMAEncode.BASS_WMA_ENCODE_TAGS,_WmaBitRate,_wmaEncodeHandler,0);
				if (_hEnc==0)
				{
					return (0);
				}
				// set tags
				foreach(string tag in _htWmaTags.Keys)
				{
					string tag1=tag;
					string val=(string)_htWmaTags[tag1];
					BassWma.BASS_WMA_EncodeSetTag(_hEnc,tag1,val);
				}
				// end of tag section
				string end="";
				BassWma.BASS_WMA_EncodeSetTag(_hEnc,end,end);
			}
			else
			{
				// Reserves the first 44 bytes for the WAV header, which StopRecord rewrites once
				// the data length is known.
				_bigIdx=44;
			}
			// The chosen input is enabled before any file is created, so failing here leaves
			// nothing on disk.
			bool fSet=Bass.BASS_RecordSetInput(_recordInputIndex,BASSInput.BASS_INPUT_ON);
			if (!fSet) return(0);
			// FileMode.Create truncates any existing file with this name.
			_fsRecord=new FileStream(strFileName,FileMode.Create,FileAccess.ReadWrite,FileShare.None);
		    // 44100 Hz stereo, matching what WaveHeader.Init writes; each captured block is passed
		    // to RecordCallback.
		    _hRecord=Bass.BASS_RecordStart(44100,2,0,_recordProcHandler,0);
		    if (_hRecord==0)
		    {
		      _fsRecord.Close();
		      _fiRecord.Delete();
				return (0);
		    }
		  }
		  catch(Exception e1)
		  {
		  	System.Console.WriteLine(e1.Message);
		  	return (0);
		  }
		  // Set only after every step has succeeded.
		  _fRecording=true;
		  return _hRecord;
		}
		/// <summary>
		/// Does nothing when not recording to temp. If the existing target cannot be deleted, it
		/// reports this and leaves the .tmp file in place.
		/// </summary>
		private void RenameRecordFile()
		{
			if (!_fRecordToTemp) return;
			FileInfo fi=new FileInfo(_strRecordFileName);
			if (fi.Exists)
			{
				try
				{
					fi.Delete();
				}
				catch
				{
					Methods.MessageBox("Cannot delete original sound file: \n"+_strRecordFileName+
					    "\n\nFile may be read-only or you are not authorized to delete this file.",
					    "Error Renaming Temp File",
					    MessageBoxButtons.OK,
					    this.GalveVel);
					return;
				}
			}
			_fiRecord.MoveTo(_strRecordFileName);
			
		}
		public bool ResumePlay()
		{
			if (this.PlayState.Equals(ChannelState.Paused))
			{
				// Rescales the remaining bytes to milliseconds; with _lenPlay 400000, position
				// 100000 and _msPlay 2500, (300000*2500)/400000 gives 1875, so the interval is
				// 2175 ms.
				_playTimer.Interval=Convert.ToInt32(((_lenPlay-PlayPosition)*_msPlay)/_lenPlay)+300;
				if (Bass.BASS_ChannelPlay(_hPlay,false))
				{
					_playTimer.Start();
					return(true);
				}
			}
			return(false);
		}
		public bool StopPlay()
		{
			// Returns false when there is no stream or BASS fails to stop it; on success the
			// stream is freed and the handle cleared.
			if (_hPlay==0) return(false);
			if (!Bass.BASS_ChannelStop(_hPlay)) return(false);
			Bass.BASS_StreamFree(_hPlay);
			_hPlay=0;
			return(true);
		}
		public bool StopRecord()
		{
			if ((!_fRecording) || (_hRecord==0)) return(false);
			// The flag is cleared before stopping the channel, so a failed stop returns false with
			// recording already marked as off.
			_fRecording=false;
			if (!Bass.BASS_ChannelStop(_hRecord)) return(false);
			_hRecord=0;
			// The WMA file is flushed, closed and renamed in the type 2 branch of
			// WmaEncoderCallback, not here.
			if (_hEnc!=0)
			{
				BassWma.BASS_WMA_EncodeClose(_hEnc);
			}
			else
			{
				//write remaining portion of big Buffer
				try
				{
					// If the buffer was never flushed, this first write also contains the 44-byte
					// placeholder.
					if(_bigIdx>0) _fsRecord.Write(_bigBuffer,0,_bigIdx);
					//now rewrite the 44-byte .wav format header
					WaveHeader wh = new WaveHeader();
					wh.Init();
					// The header is derived from the file size; a 176444-byte file gives
					// DataLength 176400 (one second at 176400 bytes per second) and OverallLength
					// 176436.
					long lenTot=_fsRecord.Seek(0,System.IO.SeekOrigin.End);
					long lenData=lenTot-44;
					wh.DataLength=Convert.ToUInt32(lenData);
					wh.OverallLength=wh.DataLength+44-8;
					_fsRecord.Seek(0,SeekOrigin.Begin);
					byte[] bWhr=wh.Serialize();
					_fsRecord.Write (bWhr,0,44);
					_fsRecord.Close();
					_fRecordWritingStarted=false;
					this.RenameRecordFile();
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
					Methods.MessageBox("Error closing .wav file. May be out of disk space.","Write Error",
						MessageBoxButtons.OK,_skin);
					return(false);
				}
			}
			return(true);
		}
		//============
		// properties
		//============
		public GalveVel GalveVel
		{
			get{return _skin;}
			set{_skin=value;}
		}
		public long PlayLength
		{
			get
			{
				// Length in bytes, or 0 when no stream is open.
				if (_hPlay==0) return 0;
				return(Bass.BASS_ChannelGetLength(_hPlay));
			}
		}
		public int PlayLevel
		{
			get
			{
				if (!PlayState.Equals(ChannelState.Playing)) return 0;
				return(Bass.BASS_ChannelGetLevel(_hPlay));
			}
		}
		public long PlayPosition
		{
			get
			{                   
				// Returns -1 when no stream is open, otherwise the byte position reported by BASS.
				if (_hPlay == 0) return (-1);
				return(Bass.BASS_ChannelGetPosition(_hPlay));
			}
		}
		public ChannelState PlayState
		{
			get
			{
				// Maps BASS_ChannelIsActive results to ChannelState; any unmatched value counts as
				// stopped.
				if (_hPlay==0) return(ChannelState.Stopped);
				int n=Bass.BASS_ChannelIsActive(_hPlay);
				switch (n)
				{
					case 3: return(ChannelState.Paused);
					case 1: return(ChannelState.Playing);
					case 2: return(ChannelState.Stalled);
					case 0: return(ChannelState.Stopped);
				}
				return(ChannelState.Stopped);
			}
		}
		[Description("Array, in index order, or record inputs support by this system.")]
		public string[] RecordInputs
		{
			// Shared static array filled by the first initialized instance; it stays null if no
			// instance has initialized BASS.
			get{return _inputsRcd;}
		}
		[Description("The input number (0=first) on the current device for subsequent Record() calls.")]
		public int RecordInputIndex
		{
			get{return _recordInputIndex;}
			set{_recordInputIndex=value;}
		}
		public int RecordLevel
		{
			get
			{
				// Zero unless the recording channel reports Playing.
				if (!RecordState.Equals(ChannelState.Playing)) return 0;
				return(Bass.BASS_ChannelGetLevel(_hRecord));
			}
		}
		public long RecordPosition
		{
			get
			{                   
				if (!RecordState.Equals(ChannelState.Playing)) return (-1);
				return(Bass.BASS_ChannelGetPosition(_hRecord));
			}
		}
		public ChannelState RecordState
		{
			get
			{
				if (_hRecord==0) return(ChannelState.Stopped);
				int n=Bass.BASS_ChannelIsActive(_hRecord);
				switch (n)
				{
					case 3: return(ChannelState.Paused);
					case 1: return(ChannelState.Playing);
					case 2: return(ChannelState.Stalled);
					case 0: return(ChannelState.Stopped);
				}
				return(ChannelState.Stopped);
			}
		}
		[Description("True if Record() will use a temp file to avoid destroying an existing record file.")]
		public bool RecordToTemp
		{
			get
			{
				return _fRecordToTemp;
			}
			// Ignored while recording, because Record and RenameRecordFile both depend on the
			// value staying fixed.
			set{if (!_fRecording) _fRecordToTemp=value;}
		}
		[Description("Bit rate for WMA encoding.")]
		public int WmaBitRate
		{
			get{return _WmaBitRate;}
			set{_WmaBitRate=value;}
		}
		[Description("Sample rate.")]
		public int WmaFrequency
		{
			get{return _WmaFrequency;}
			set{_WmaFrequency=value;}	
		}
		[Description("True if .wma file format supported by this system.")]
		public bool WmaSupport
		{
			get{return _fWmaSupported;}
		}
		public Hashtable WmaTags
		{
			get{return _htWmaTags;}
			set{_htWmaTags=value;}
		}

		//============
		// callbacks
		//============
		private bool RecordCallback(int handle,IntPtr recordBuffer,int length,int user)
		{
		  // Receives each captured PCM block from BASS; returning false when the encoder write
		  // fails ends the recording.
		  IntPtr RAWrptr=recordBuffer;
		  if (_hEnc>0)
		  {
		  	// do wma encoding of buffer
		  	byte[] bRecord=new Byte[length];
		  	Marshal.Copy(RAWrptr,bRecord,0,length);
			bool fret=BassWma.BASS_WMA_EncodeWrite(_hEnc,RAWrptr,length);
			if (!fret)
			{
				BassWma.BASS_WMA_EncodeClose(_hEnc);
				return(false);
			}
		  	return(true);
		  }
		  //write to file
		  int cntBytes=length/Marshal.SizeOf(typeof(Byte));
		  // Appends while the total stays under 1,000,000 bytes; otherwise it flushes the whole
		  // buffer to the end of the file and restarts with this block. For example, _bigIdx
		  // 999000 plus 4000 writes 999000 bytes and leaves 4000 buffered.
		  if (_bigIdx+cntBytes<1000000)
		  {
		  	Marshal.Copy(RAWrptr,_bigBuffer,_bigIdx,cntBytes);
		  	_bigIdx=_bigIdx+cntBytes;
		  }
		  else
		  {
		  	_fsRecord.Seek(0,SeekOrigin.End);
		  	_fsRecord.Write (_bigBuffer,0,_bigIdx);
		  	Marshal.Copy(RAWrptr,_bigBuffer,0,cntBytes);
		  	_bigIdx=cntBytes;
		  	_fRecordWritingStarted=true;
		  }

		  return(true);
		}
		/// <summary>
		/// Handles encoder output by type: 0 is the file header, 1 is encoded data and 2 is
		/// completion, which flushes, closes and renames the file.
		/// </summary>
		private void WmaEncoderCallback(int handle, int type, System.IntPtr pbuffer, int length, int user)
		{
			int cntBytes=length/Marshal.SizeOf(typeof(Byte));
			if (type==0)
			{
				//WMA file header
				if (!this._fRecordWritingStarted)
				{
					// Before any flush, the header goes to the start of the buffer; _bigIdx only
					// grows, so later buffered data is not cut off.
					Marshal.Copy(pbuffer,_bigBuffer,0,cntBytes);
					if (_bigIdx<cntBytes)
					{
						_bigIdx=cntBytes;
					}
					else
					{
						//do nothing...don't overwrite header;
					}
				}
				else
				{
					//to be technically correct, we'll overwrite with a new wma header
					//  and hope (with no guarantee) that nothing has changed.
					_fsRecord.Seek(0,SeekOrigin.Begin);
					byte[] bBuffer=new Byte[length];
					Marshal.Copy(pbuffer,bBuffer,0,cntBytes);
					_fsRecord.Write(bBuffer,0,length);
				}
			}
			else if (type==1)
			{
				//encoded data
				if ((_bigIdx+cntBytes)<1000000)
				{
					Marshal.Copy(pbuffer,_bigBuffer,_bigIdx,cntBytes);
					_bigIdx=_bigIdx+cntBytes;
				}
				else
				{
					_fsRecord.Seek(0,SeekOrigin.End);
					_fsRecord.Write (_bigBuffer,0,_bigIdx);
					Marshal.Copy(pbuffer,_bigBuffer,0,cntBytes);
					_bigIdx=cntBytes;
					_fRecordWritingStarted=true;
				}
			}
			else if (type==2)
			{
				//encoding done
				if (_bigIdx>0)
				{
					// Writes the remaining buffered data, then closes the file and moves the temp
					// file into place.
					_fsRecord.Seek(0,SeekOrigin.End);
					_fsRecord.Write (_bigBuffer,0,_bigIdx);
					_fRecordWritingStarted=true;
				  	_hEnc=0;
				}
				_fsRecord.Close();
				_fRecordWritingStarted=false;
				this.RenameRecordFile();
			}
		}
	}

	/// <summary>
	/// Builds the 44-byte header of a 16-bit PCM WAV file; Serialize writes each field at its fixed
	/// offset in BitConverter's byte order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = System.Runtime.InteropServices.CharSet.Auto)] 
	public struct  WaveHeader 
	{ 
	    public Int32 RIFF;
	    public UInt32 OverallLength; 
	    public Int32 WAVE; 
	    public Int32 FMT;
	    public Int32 FmtLength; 
	    public Int16 FmtTag;
	    public UInt16 Channels;
	    public UInt32 SamplesPerSec; 
	    public UInt32 BytesPerSec; 
	    public UInt16 BytesPerSample;
	    public UInt16 BitsPerSample; 
	    public Int32 DATA;
	    public UInt32 DataLength;
 
		public void Init() 
		{ 
		   RIFF = 0x46464952; 
		   // Thirty-six is the header size minus 8 with no data yet; StopRecord replaces it along
		   // with DataLength.
		   OverallLength = 36; 
		   WAVE = 0x45564157; 
		   FMT = 0x20746d66; 
		   FmtLength = 16; 
		   FmtTag = 1; 
		   Channels = 2; 
		   SamplesPerSec = 44100; 
		   BytesPerSample = 4; // size of both channels 
		   // 44100 samples times 4 bytes per stereo frame gives 176400.
		   BytesPerSec = SamplesPerSec * BytesPerSample; 
		   BitsPerSample = 16; // per channel 
		   DATA = 0x61746164; 
		   DataLength = 0; 
		} 
		public byte[] Serialize()
		{
			// Offsets run from 0 to 40 with widths of 2 or 4, filling exactly 44 bytes.
			byte[] retval = new Byte[44];
			byte[] ret = System.BitConverter.GetBytes(this.RIFF);
			System.Array.Copy(ret,0,retval,0,4);
			ret = System.BitConverter.GetBytes(this.OverallLength);
			System.Array.Copy(ret,0,retval,4,4);
			ret = System.BitConverter.GetBytes(this.WAVE);
			System.Array.Copy(ret,0,retval,8,4);
			ret = System.BitConverter.GetBytes(this.FMT);
			System.Array.Copy(ret,0,retval,12,4);
			ret = System.BitConverter.GetBytes(this.FmtLength);
			System.Array.Copy(ret,0,retval,16,4);
			ret = System.BitConverter.GetBytes(this.FmtTag);
			System.Array.Copy(ret,0,retval,20,2);
			ret = System.BitConverter.GetBytes(this.Channels);
			System.Array.Copy(ret,0,retval,22,2);
			ret = System.BitConverter.GetBytes(this.SamplesPerSec);
			System.Array.Copy(ret,0,retval,24,4);
			ret = System.BitConverter.GetBytes(this.BytesPerSec);
			System.Array.Copy(ret,0,retval,28,4);
			ret = System.BitConverter.GetBytes(this.BytesPerSample);
			System.Array.Copy(ret,0,retval,32,2);
			ret = System.BitConverter.GetBytes(this.BitsPerSample);
			System.Array.Copy(ret,0,retval,34,2);
			ret = System.BitConverter.GetBytes(this.DATA);
			System.Array.Copy(ret,0,retval,36,4);
			ret = System.BitConverter.GetBytes(this.DataLength);
			System.Array.Copy(ret,0,retval,40,4);
			return(retval);
		}
	} 
}
