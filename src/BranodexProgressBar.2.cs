/*
 * A self-drawn progress bar that fills the part of its inner area proportional to Value between
 * Minimum and Maximum, and optionally centres the whole-number percentage on it. The property
 * setters and the Increment and PerformStep methods clamp their input and then call the
 * parameterless paint, which draws at once on a Graphics taken from the window handle. The Paint
 * event routes to the same drawing method. Before each pass, an attached skin pushes its progress
 * colour and text font in through BarColor and Font. A flag makes the repaint nested inside that
 * push return early.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace QuasaVan.Tools
{
  [ToolboxBitmap(typeof(BranodexProgressBar), "Controls.BranodexProgressBar.BranodexProgressBar.ico")]
  public class BranodexProgressBar : System.Windows.Forms.Control
  {
    private System.ComponentModel.IContainer components = null;
    private bool displayPercent = true;
    private BorderStyle _borderStyle = BorderStyle.Fixed3D;
    private Color colorBar = Color.Blue;
    /// <summary>
    /// Text colour used only when the percentage text lies wholly over the filled part of the bar.
    /// </summary>
    private Color colorAltFg = Color.White;
    private GalveVel skin = null;
    /// <summary>
    /// Value starts at 10 in a 0 to 100 range.
    /// </summary>
    private int curValue = 10;
    private int max = 100;
    private int min = 0;
    /// <summary>
    /// Always reset to max - min by the bound setters; it is the divisor for both the bar width and
    /// the percentage.
    /// </summary>
    private int span = 100;
    private int step = 1;
    private string tooltip = "";
    private AlraTro _alraTro = null;
    /// <summary>
    /// True only while ApplySkin is assigning skin values; paint returns at once while it is set.
    /// </summary>
    private bool _fInApplySkin = false;



    public BranodexProgressBar()
    {
      InitializeComponent();
      // set the default font to a bold
      Font = new Font(Font, FontStyle.Bold);
      ForeColor = Color.White;
    }

    ~BranodexProgressBar()
    {
      if ((_alraTro != null) && (_alraTro.Handle != System.IntPtr.Zero))
      {
        _alraTro.Dispose();
        _alraTro = null;
      }
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
        if (_alraTro != null)
        {
          _alraTro.Dispose();
          _alraTro = null;
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      Size = new System.Drawing.Size(100, 22);
      Paint += new System.Windows.Forms.PaintEventHandler(this.ctlPaint);
      MouseMove += new System.Windows.Forms.MouseEventHandler(this.BranodexProgressBar_MouseMove);
    }
    #endregion

    /// <summary>
    /// Setting BarColor calls paint, which would call ApplySkin again. The flag turns that nested
    /// paint into a no-op, so the skin is applied without recursion.
    /// </summary>
    private void ApplySkin()
    {
      if (skin != null)
      {
        _fInApplySkin = true;
        BarColor = skin.ProgressColor;
        Font = skin.TextFont;
        _fInApplySkin = false;
      }
    }

    /// <summary>
    /// A negative increment moves the bar down. The clamp mirrors the one in the Value setter,
    /// which already paints; paint then runs once more.
    /// </summary>
    public void Increment(int increment)
    {
      // increment the current position
      int val = curValue + increment;

      // cut off if necessary at max or min
      if (val > max)
        val = max;
      else if (val < min)
        val = min;
      Value = val;

      // paint
      paint();
    }

    /// <summary>
    /// Reading Handle creates the window if it does not exist yet, so setters can draw even before
    /// the control is first shown.
    /// </summary>
    private void paint()
    {
      // get the graphics object
      Graphics g = Graphics.FromHwnd(Handle);

      // pass the graphics object to the painting method
      paint(g);

      // cleanup
      g.Dispose();
    }

    /// <summary>
    /// Applies the skin, draws the border, fills the done part in BarColor and the rest in
    /// BackColor, then overlays the percentage.
    /// </summary>
    private void paint(Graphics g)
    {
      // don't paint (causes error) if still in applying the skin
      if (_fInApplySkin)
      {
        return;
      }

      // handle skining
      ApplySkin();

      // calculate percentage for color area
      Brush colorPattern = new SolidBrush(colorBar);

      // calculate size for actual graphing space
      Rectangle rc = ClientRectangle;
      // rc is the full inner area; rc2 starts as a copy and is narrowed to the filled portion.
      Rectangle rc2 = rc;
      if (_borderStyle == BorderStyle.FixedSingle)
      {
        rc.Offset(1, 1);
        rc.Height -= 2;
        rc.Width -= 2;
        rc2 = rc;
        // draw the rest of control
        Methods.DrawSingleBorder(this, g);
      }
      else if (_borderStyle == BorderStyle.Fixed3D)
      {
        rc.Offset(2, 2);
        rc.Height -= 4;
        rc.Width -= 4;
        rc2 = rc;
        // draw the rest of control
        Methods.Draw3DBorder(this, g);
      }

      // Example: Value 30 in a 0 to 100 range on a 96-pixel inner width gives (30 * 96) / 100 = 28
      // pixels. The product is formed before the integer division so precision is kept.
      rc2.Width = (int)((((long)curValue - min) * rc2.Width) / span);  

      // Remembered for choosing the text colour after rc2 is reused for the unfilled part.
      int colorAreaRight = rc2.Right;
      g.FillRectangle(colorPattern, rc2);

      // fill the rest of the bar
      if (rc2.Width != rc.Width)
      {
        // Example: with 28 of 96 pixels filled, the remainder starts at x = rc.Left + 28 and is 68
        // pixels wide.
        rc2 = new Rectangle(rc2.Right, rc2.Top, rc.Width - rc2.Width, rc2.Height);
        colorPattern.Dispose();
        colorPattern = new SolidBrush(BackColor);
        g.FillRectangle(colorPattern, rc2);
      }

      // remaining code deals with displaying percentage in center of bar
      if (displayPercent)
      {
        // Example: Value 30 in a 20 to 120 range gives (10 * 100) / 100 = 10%.
        int iPercent = (int)((((long)curValue - min) * 100) / span);
        string strPercentage = iPercent.ToString() + "%";
        SizeF sizePercentString = g.MeasureString(strPercentage, Font);

        // make sure string fits on bar
        if ((sizePercentString.Width > rc.Width) || (sizePercentString.Height > rc.Height))
        {
          // The percentage is left out entirely when the measured text is wider or taller than the
          // inner area.
          colorPattern.Dispose();
          return;
        }

        // Centres the text within the inner area, not the whole client area, so the border does
        // not shift it.
        PointF output = new PointF(rc.Left + ((rc.Width - sizePercentString.Width) / 2), rc.Top + ((rc.Height - sizePercentString.Height) / 2));

        Brush textPattern;
        // ReverseForeColor applies only when the text's right edge, rounded to an integer, is at
        // or left of the fill's right edge. Text that straddles the boundary is drawn in
        // ForeColor.
        if (Convert.ToInt32(output.X + sizePercentString.Width) <= colorAreaRight)
        {
          textPattern = new SolidBrush(colorAltFg);
        }
        else
        {
          textPattern = new SolidBrush(this.ForeColor);
        }
        g.DrawString(strPercentage, Font, textPattern, output);
        textPattern.Dispose();
      }
      colorPattern.Dispose();
    }

    /// <summary>
    /// Same clamping as Increment, using Step; a negative Step moves the bar backwards.
    /// </summary>
    public void PerformStep()
    {
      int val = curValue + step;

      // cut off if necessary at max or min
      if (val > max)
        val = max;
      else if (val < min)
        val = min;

      Value = val;
      paint();
    }

    private void ctlPaint(object sender, PaintEventArgs e)
    {
      // Designer and system repaints use the event's Graphics instead of one taken from the
      // handle.
      paint(e.Graphics);
    }

    private void BranodexProgressBar_MouseMove(object sender, MouseEventArgs e)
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
    Description("Determines if the percent complete should be displayed in the center of the BranodexProgresBar.")
    ]
    public bool DisplayPercent
    {
      get
      {
        return displayPercent;
      }

      set
      {
        displayPercent = value;
        // Like the other appearance setters, this redraws directly through the handle instead of
        // invalidating.
        paint();
      }
    }


    [
    Category("Appearance"),
    Description("Color used for the BranodexProgresBar.")
    ]
    public Color BarColor
    {
      get
      {
        return colorBar;
      }

      set
      {
        colorBar = value;
        paint();
      }
    }

    [
    Category("Appearance"),
    DefaultValue(System.Windows.Forms.BorderStyle.Fixed3D),
    Description("Type of border around progress bar.")
    ]
    public BorderStyle BorderStyle
    {
      get { return _borderStyle; }
      set
      {
        _borderStyle = value;
        paint();
      }
    }

    [
    Category("Behavior"),
    Description("Upper bound for the range which Value can be set to.")
    ]
    public int Maximum
    {
      get
        {
          return max;
        }
        set
        {
          // Example: with Minimum 0, setting Maximum to -5 or to 0 stores 1. A current value above
          // the new maximum is pulled down through Value before span is recomputed.
          max = (value <= min) ? (min + 1) : value;

          if (curValue > max)
          {
            Value = max;
          }
          
          span = max - min;
          paint();
        }
    }

    [
    Category("Behavior"),
    Description("Lower bound for the range which Value can be set to.")
    ]
    public int Minimum
    {
      get
      {
        return min;
      }
      set
      {
        // Example: with Maximum 100, setting Minimum to 150 stores 99, and a current value below
        // it is raised to 99.
        min = (value >= max)? (max - 1) : value;

        if (curValue < min)
        {
          Value = min;
        }

        span = max - min;
        paint();
      }
    }

    [
    DefaultValue(null)
    ]
    public GalveVel GalveVel
    {
      get
      {
        return skin;
      }
      set
      {
        skin = value;
        // Any assignment, even the same skin, repaints, and that repaint is where the skin's
        // colour and font are copied onto the bar.
        paint();
      }
    }

    [
    Category("Appearance"),
    Description("Color used when the bar goes over the percent indicator.")
    ]
    public Color ReverseForeColor
    {
      get
      {
        return colorAltFg;
      }
      set
      {
        colorAltFg = value;
        paint();
      }
    }

    [
    Category("Behavior"),
    Description("Amount to increment Value when the PerformStep method is called.")
    ]
    public int Step
    {
      get
      {
        return step;
      }
      set
      {
        // Not validated or clamped; it is read only by PerformStep.
        step = value;
      }
    }


    [
    Category("Misc"),
    DefaultValue(""),
    Description("The text to appear as a tooltip for the progress bar.")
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

        // dispose of tooltip so it is recreated with the new text (or not at all if erased)
        if (_alraTro != null)
        {
          _alraTro.Dispose();
          _alraTro = null;
        }
      }
    }

    [
    Category("Behavior"),
    Description("Current value for the control, which must be in the range of the Minimum and Maximum properties.")
    ]
    public int Value
    {
      get
      {
        return curValue;
      }
      set
      {
        // Out-of-range values are clamped rather than rejected, e.g. 150 with Maximum 100 stores
        // 100.
        if (value < min)
        {
          curValue = min;
        }
        else if (value > max)
        {
          curValue = max;
        }
        else
        {
          curValue = value;
        }
        paint();
      }
    }

    #endregion
  }
}
