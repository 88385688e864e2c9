/*
 * Creates a native Win32 tooltip window, standard or balloon, attached to one WinForms control and
 * covering its whole client area. The window is built by CreateTooltipWindow and rebuilt whenever
 * the text or balloon style changes. An empty text means no window exists, and IsValid reports
 * whether the last build succeeded.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using QuasaVan.Tools.Win32;

namespace QuasaVan.Tools
{
	/// <summary>
	/// AlraTro - a standard windows tooltip or windows balloon.
	/// </summary>
    public class AlraTro : NativeWindow
    {
		 /// <summary>
		 /// Win32 tooltip messages: the Unicode add-tool message and the one that sets the maximum
		 /// tip width.
		 /// </summary>
		 private const int TTM_ADDTOOLW = 0x432;
		 private const int TTM_SETMAXTIPWIDTH = 0x418;

		 private bool  _fBalloon;
		 private bool _fValid;
		 private bool _fDisposed;
		 private Control  _control;
		 private string  _strTooltip = "";

		/// <summary>
		/// Unintialized tootip for the specified control.
		/// </summary>
		/// <param name="c">The control.</param>
		public AlraTro(Control c)
		{
			// No tooltip window is created until ToolTip is set to non-empty text.
			_fBalloon = false;
			_control = c;
			_strTooltip = "";
			return;
		}

		/// <summary>
		/// Displayed tooltip for the specified control.
		/// </summary>
		/// <param name="c">The control.</param>
		/// <param name="strToolTip">The tip text.</param>
		/// <param name="fBalloon">True is you want balloon style, false if want standard style.</param>
        public AlraTro(Control c,string strToolTip, bool fBalloon)
        {
			_fBalloon = fBalloon;
			_control = c;
			_strTooltip = strToolTip;
			// strToolTip must not be null, since Equals is called on it; empty text creates no
			// window.
			if (!strToolTip.Equals(""))
				CreateTooltipWindow();
			return;
		}

		/// <summary>
		/// Release the tooltip window.
		/// </summary>
		private void Dispose(bool disposing)
		{
			// DestroyHandle runs at most once; later calls only set the flag again.
			if (!_fDisposed)
				if (Handle != IntPtr.Zero)
					DestroyHandle();
			_fDisposed = true;
		}

		/// <summary>
		/// Lets go of the handle before the window is destroyed, as Windows does on WM_NCDESTROY.
		/// </summary>
		public override void DestroyHandle()
		{
			IntPtr hWnd = Handle;
			ReleaseHandle();
			WinApi.DestroyWindow(hWnd);
		}

		/// <summary>
		/// Initialize tootip.
		/// </summary>
		private void CreateTooltipWindow()
		{
			// Builds the tooltip window parented to the control and makes it topmost. It registers
			// the control's client rectangle as one subclassed tool and sets a 200 ms initial
			// delay and a 600-pixel maximum width. Any failure destroys the half-built window so
			// IsValid stays false.
			if (_control.Handle == IntPtr.Zero)
				return;

			CreateParams cp = new CreateParams();
			cp.ClassName = "tooltips_class32";
			if (_fBalloon)
			    cp.Style = Methods.UintToInt(WinApi.TTS_NOPREFIX | WinApi.WS_POPUP | WinApi.TTS_BALLOON | WinApi.TTS_ALWAYSTIP);
			else
			    cp.Style = Methods.UintToInt(WinApi.TTS_NOPREFIX | WinApi.WS_POPUP | WinApi.TTS_ALWAYSTIP);
			cp.Parent = _control.Handle;
			cp.Caption = "";
			CreateHandle(cp);

			WinApi.SetWindowPos(Handle,WinApi.CON_HWNDTOPMOST,0,0,0,0,(WinApi.SWP_NOMOVE | WinApi.SWP_NOSIZE | WinApi.SWP_NOACTIVATE));
			TOOLINFO ti = new TOOLINFO();
			ti.cbSize = Marshal.SizeOf(ti);
			ti.uFlags = Methods.UintToInt(WinApi.TTF_SUBCLASS | WinApi.TTF_TRANSPARENT);
			ti.hwnd   = _control.Handle;
			ti.lpszText  = _strTooltip;
			try
			{
				if (WinApi.GetClientRect(_control.Handle,ref ti.rect) != 0)
				{
					// TOOLINFO is marshalled into unmanaged memory for the message and freed right
					// after SendMessage returns, since the tooltip has copied it by then.
					IntPtr pti = Marshal.AllocHGlobal(Marshal.SizeOf(ti));
					if (pti != IntPtr.Zero)
					{
						Marshal.StructureToPtr(ti,pti,false);
						WinApi.SendMessage(Handle,TTM_ADDTOOLW,0,pti);
						Marshal.FreeHGlobal(pti);
						WinApi.SendMessage(Handle,WinApi.TTM_SETDELAYTIME,WinApi.TTDT_INITIAL,200);
						WinApi.SendMessage(Handle,TTM_SETMAXTIPWIDTH,0,(200*3));
						_fValid = true;
					}
				}
			}
			catch{}
			// A window that was created but never registered a tool is destroyed, so Handle is
			// zero whenever IsValid is false.
			if ((!_fValid) && (Handle != IntPtr.Zero))
				DestroyHandle();
			return;
		}

		/// <summary>
		/// Release the tooltip window.
		/// </summary>
		public new void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}



		/// <summary>
		/// Is the tootip a recognized win32 component?
		/// </summary>
		public bool IsValid
		{
			get {return _fValid;}
		}

		/// <summary>
		/// Should balloon style be used?
		/// </summary>
		public bool UseBalloon
		{
			get {return _fBalloon;}
			set 
			{
				_fBalloon = value;
				// The style is applied only by rebuilding the window, so a change before the
				// window exists takes effect at the next ToolTip assignment.
				if (Handle!= IntPtr.Zero)
				{
					DestroyHandle();
					CreateTooltipWindow();
				}
				return;
			}
		}

		/// <summary>
		/// The tool tip string.
		/// </summary>
		public string ToolTip
		{
			get {return _strTooltip;}
			set
			{
				// An unchanged value returns early. Any other value destroys the current window
				// and builds a new one, unless the new text is empty or null, which leaves no tooltip.
				if (_strTooltip.Equals(value))
					return;
				if (Handle != IntPtr.Zero)
					DestroyHandle();
				_strTooltip = value ?? "";
				if (_strTooltip.Equals(""))
					return;
				CreateTooltipWindow();
			}
		}
	}
}
