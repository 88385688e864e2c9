/*
 * Paints an image at its own size inside an optional single or 3-D border and fills whatever the
 * image leaves uncovered with the back colour. All drawing happens in the background-paint
 * override. Setting BorderStyle forces a Refresh, while the Image setter only stores the picture.
 * An attached skin supplies the back colour when it is assigned and again on every paint. A
 * tooltip object is built lazily on the first mouse move once ToolTipText is non-empty, and is
 * dropped again when the text changes outside design mode.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;


namespace QuasaVan.Tools
{
  /// <summary>
  /// DefaultEvent makes Click the event the designer wires up when the control is double-clicked.
  /// </summary>
  [ToolboxBitmap(typeof(BranodexPictureBox), "Controls.BranodexPictureBox.BranodexPictureBox.ico"),
   DefaultEvent("Click"), Serializable]
  public class BranodexPictureBox : UserControl
  {
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// When true, IsInputKey claims the four arrow keys, so they raise KeyDown here instead of
    /// moving focus to another control.
    /// </summary>
    private bool fCaptureArrowKeys = false;
    /// <summary>
    /// Optional theme; when set, its BackColor overrides the control's own back colour on every
    /// paint.
    /// </summary>
    private GalveVel _skin = null;
    private string tooltip = "";
    /// <summary>
    /// Null until a mouse move happens with non-empty ToolTipText, and null again if creation
    /// reported an invalid instance.
    /// </summary>
    private AlraTro _alraTro = null;
    /// <summary>
    /// Also decides how far the painted area is inset: 1 pixel per side for FixedSingle, 2 for
    /// Fixed3D, none otherwise.
    /// </summary>
    private BorderStyle _borderStyle = BorderStyle.None;
    private Image image = null;


    public BranodexPictureBox()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The tooltip is released here too, and only while its Handle is non-zero.
    /// </summary>
    ~BranodexPictureBox()
    {
      if ((_alraTro != null) && (_alraTro.Handle != System.IntPtr.Zero))
      {
        _alraTro.Dispose();
        _alraTro = null;
      }
    }

    /// <summary>
    /// The designer container and the tooltip are released on explicit disposal.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      if( disposing && ( _alraTro != null ) )
      {
        _alraTro.Dispose();
        _alraTro = null;
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      // 
      // BranodexPictureBox
      // 
      Name = "BranodexPictureBox";
      MouseMove += new System.Windows.Forms.MouseEventHandler(this.BranodexPictureBox_MouseMove);
    }


    protected override bool IsInputKey(Keys keyData)
    {
      if (fCaptureArrowKeys)
      {
        if (((keyData == Keys.Down) || (keyData == Keys.Up) || (keyData == Keys.Left)) || (keyData == Keys.Right))
        {
          return true;
        }
      }
      return base.IsInputKey(keyData);
    }

    /// <summary>
    /// Does all of the control's drawing, so no separate OnPaint is needed. The base background is
    /// drawn only in the designer; then the border and the inset image area are drawn over it.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
      if (DesignMode)
      {
        base.OnPaintBackground(pevent);
      }
      // Re-reading the skin on each paint picks up later changes to the skin object, which sends
      // no notification of its own.
      if (_skin != null)
      {
        BackColor = _skin.BackColor;
      }

      // calculate size for actual graphing space
      Rectangle rc = ClientRectangle;
      // Example: a 100x50 client area with FixedSingle gives an inner rectangle at (1,1) of 98x48;
      // with Fixed3D it is at (2,2) and 96x46.
      if (_borderStyle == BorderStyle.FixedSingle)
      {
        rc.Offset(1, 1);
        rc.Height -= 2;
        rc.Width -= 2;
        // draw the rest of control
        Methods.DrawSingleBorder(this, pevent.Graphics);
      }
      else if (_borderStyle == BorderStyle.Fixed3D)
      {
        rc.Offset(2, 2);
        rc.Height -= 4;
        rc.Width -= 4;
        // draw the rest of control
        Methods.Draw3DBorder(this, pevent.Graphics);
      }
      if (image == null)
      {
        SolidBrush background = new SolidBrush(BackColor);
        pevent.Graphics.FillRectangle(background, rc);
        background.Dispose();
      }
      else
      {
        // The image is drawn unscaled from the inner rectangle's top-left, so a larger image is
        // cut off at the control's edge and a smaller one leaves strips that the fills below
        // cover.
        pevent.Graphics.DrawImageUnscaled(image, rc);
        // Example: a 40-pixel-tall image in a 96-pixel-tall area at y = 2 leaves a strip that
        // starts at y = 42, is 56 pixels high and spans the full inner width.
        if (image.Height < rc.Height)
        {
          SolidBrush background = new SolidBrush(BackColor);
          Rectangle rcBack = new Rectangle(rc.Left, rc.Top + image.Height, rc.Width, rc.Height - image.Height);
          pevent.Graphics.FillRectangle(background, rcBack);
          background.Dispose();
        }
        // The same idea for width: the strip to the right of the image runs the full inner height.
        if (image.Width < rc.Width)
        {
          SolidBrush background = new SolidBrush(BackColor);
          Rectangle rcBack = new Rectangle(rc.Left + image.Width, rc.Top, rc.Width - image.Width, rc.Height);
          pevent.Graphics.FillRectangle(background, rcBack);
          background.Dispose();
        }
      }
    }

    /// <summary>
    /// An instance whose IsValid is false is discarded, so the next mouse move tries again.
    /// </summary>
    private void BranodexPictureBox_MouseMove(object sender, MouseEventArgs e)
    {
      // only create tooltip if display tips is enabled (eg. MouseMove)
      if (!tooltip.Equals("") && (_alraTro == null))
      {
        _alraTro = new AlraTro(this, tooltip, false);
        if (!_alraTro.IsValid)
        {
          _alraTro = null;
        }
      }
    }



    #region Properties

    [
    Category("Appearance"),
    Description("Type of border around picture."),
    DefaultValue(System.Windows.Forms.BorderStyle.None),
    ]
    public BorderStyle BorderStyle
    {
      get
      {
        return _borderStyle;
      }
      set
      {
        _borderStyle = value;
        // Refresh repaints at once, so the new inset and border show immediately.
        Refresh();
      }
    }

    [
    DefaultValue(null)
    ]
    public GalveVel GalveVel
    {
      get
      {
        return _skin;
      }
      set
      {
        // Reassigning the same skin does nothing; assigning null keeps the current BackColor
        // rather than restoring a default.
        if (_skin != value)
        {
          _skin = value;
          if (_skin != null)
          {
            BackColor = _skin.BackColor;
          }
        }
      }
    }


    [
    Category("Behavior"),
    Description("The image to be displayed when control is painted."),
    ]
    public Image Image
    {
      get
      {
        return image;
      }
      set
      {
        // No repaint is requested, so a new image appears the next time the control is painted.
        image = value;
      }
    }

    [
    Category("Behavior"),
    Description("Determines if arrow keys will be captured and trigger a KeyDown event.")
    ]
    public bool CaptureArrowKeys
    {
      get { return fCaptureArrowKeys; }
      set
      {
        fCaptureArrowKeys = value;
      }
    }


    [
    Category("Misc"),
    DefaultValue(""),
    Description("The text to appear as a tooltip for the picture box.")
    ]
    public string ToolTipText
    {
      get
      {
        return tooltip;
      }
      set
      {
        // first check that the value actually changed
        if (tooltip.Equals(value))
        {
          return;
        }

        // value has changed
        tooltip = value;

        // don't bother in design mode
        if (DesignMode)
        {
          return;
        }

        // dispose of tooltip on any change of the text
        if (_alraTro != null)
        {
          // A later mouse move creates a new one with the new text, if it is non-empty.
          _alraTro.Dispose();
          _alraTro = null;
        }
      }
    }

    #endregion
  }
}
