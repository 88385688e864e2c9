/*
 * Manages a native "tooltips_class32" window attached to one control, held as a NativeWindow. The
 * window is built only when the text is non-empty, by creating it with the control as parent and
 * sending it a tool structure that covers the control's client area. Changing the balloon flag or
 * the text destroys any existing window and rebuilds it. IsValid reports whether a build has
 * completed, and Dispose destroys the handle once.
 */
using System;
using System.Windows.Forms;
using QuasaVan.Tools.Win32;
using System.Runtime.InteropServices;

namespace QuasaVan.Tools
{
    public class AlraTro : NativeWindow
    {
        bool _fBalloon = false;
        /// <summary>
        /// Set to true only after the tool structure has been sent to the tooltip window.
        /// </summary>
        bool _fValid = false;
        bool _fDisposed = false;
        string _strTooltip = "";
        Control _control=null;

        public AlraTro(Control c)
        {
            _fBalloon = false;
            _control = c;
            _strTooltip = "";
        }

        /// <summary>
        /// strToolTip must not be null, because Equals is called on it directly.
        /// </summary>
        public AlraTro(Control c, string strToolTip, bool fBalloon)
        {
            _fBalloon = fBalloon;
            _control=c;
            _strTooltip = strToolTip;
            
            if (!strToolTip.Equals(""))
                CreateTooltipWindow();
        }

        void Dispose(bool disposing)
        {
            if (!_fDisposed)
                if (base.Handle != System.IntPtr.Zero)
                {
                    base.DestroyHandle();
                }

            _fDisposed = true;
        }
        
        private void CreateTooltipWindow()
        {
            // No window is created when the control has no handle.
            if (_control.Handle == System.IntPtr.Zero)
                return;

            CreateParams p = new CreateParams();
            p.ClassName = "tooltips_class32";
            if (_fBalloon)
                p.Style = Methods.UintToInt(2147483715u);
            else
                p.Style = Methods.UintToInt(2147483651u);
            
            p.Parent=_control.Handle;                        
            
            base.CreateHandle(p);

            WinApi.SetWindowPos(base.Handle, WinApi.CON_HWNDTOPMOST, 0u, 0u, 0u, 0u, 19u);

            TOOLINFO t = new TOOLINFO();

            t.cbSize = Marshal.SizeOf(t);
            t.uFlags = Methods.UintToInt(272u);
            t.hwnd = _control.Handle;
            t.lpszText = _strTooltip;

            try
            {
                // The tool covers the control's client rectangle; a zero return skips
                // registration, and the window is then destroyed below.
                if (WinApi.GetClientRect(_control.Handle, ref t.rect) != 0)
                {
                    IntPtr i = Marshal.AllocHGlobal(Marshal.SizeOf(t));
                    if (i != IntPtr.Zero)
                    {
                        Marshal.StructureToPtr(t, i, false);
                        WinApi.SendMessage(base.Handle, 1074, 0, i);
                        // SendMessage returns only after the message is handled, so the buffer can
                        // be freed at once.
                        Marshal.FreeHGlobal(i);
                        WinApi.SendMessage(base.Handle, 1027, 3, 200);
                        _fValid = true;
                    }
                }
            }
            catch
            {
            }

            // Any failure, including an exception swallowed above, tears down the half-built
            // window.
            if (!_fValid)
                if (base.Handle != System.IntPtr.Zero)
                {
                    base.DestroyHandle();
                }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Properties
        public bool IsValid
        {
            get
            {
                return _fValid;
            }
        }

        public bool UseBalloon
        {
            get
            {
                return _fBalloon;
            }

            set
            {
                _fBalloon = value;

                // The window is rebuilt only if one exists; otherwise the new style takes effect
                // at the next creation.
                if (base.Handle != System.IntPtr.Zero)
                {
                    base.DestroyHandle();
                    CreateTooltipWindow();
                }
            }
        }

        public string ToolTip
        {
            get
            {
                return _strTooltip;
            }

            set
            {
                // Setting the same text does nothing; a null value is stored as empty, and no
                // window is then created.
                if (_strTooltip.Equals(value))
                    return;

                if (base.Handle != System.IntPtr.Zero)
                   base.DestroyHandle();

                _strTooltip = value ?? "";

                if (_strTooltip.Equals(""))
                    return;

                CreateTooltipWindow();
            }
        }

        #endregion
    }
}
