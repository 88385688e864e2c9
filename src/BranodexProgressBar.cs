/*
 * A Windows Forms control that draws a bar whose filled width follows Value's position between
 * Minimum and Maximum, with an optional border and centred percentage text. Value is always kept
 * inside the bounds, and span caches Maximum minus Minimum for the drawing arithmetic. Every
 * property setter repaints at once through paint(), which draws on a Graphics taken from the
 * window handle; the Paint event draws with the Graphics it is given. Each draw first pushes the
 * skin's colour and font through the property setters, and a flag stops those setters from
 * starting another draw. A tooltip is created on the first mouse move while tooltip text is set,
 * and it is disposed when the text changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;

namespace QuasaVan.Tools
{
	[ToolboxBitmap(typeof(BranodexProgressBar), "Controls.BranodexProgressBar.BranodexProgressBar.ico")]
	public class BranodexProgressBar : Control
	{
		/// <summary>
		/// Set only while ApplySkin runs. paint(Graphics) returns at once while it is set, so the
		/// BarColor setter's own repaint does not run ApplySkin again.
		/// </summary>
		private bool _fInApplySkin = false;

		private GalveVel skin = null;

		private int min = 0;

		private AlraTro _alraTro = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private bool displayPercent = true;
		private BorderStyle _borderStyle = BorderStyle.Fixed3D;
		private Color colorBar = Color.Blue;
		private Color colorAltFg = Color.White;
		private int curValue = 10;
		private int max = 100;
		/// <summary>
		/// Cached Maximum minus Minimum. The bound setters keep it at least 1, so the divisions in
		/// paint(Graphics) never divide by zero.
		/// </summary>
		private int span = 100;

		private int step = 1;

		private string tooltip = "";

		public BranodexProgressBar()
		{
			InitializeComponent();
			// Replaces the inherited font with a bold copy of it.
			this.Font = new Font(this.Font, FontStyle.Bold);
			this.ForeColor = Color.White;
		}

		~BranodexProgressBar()
		{
			if (_alraTro != null)
			{
				if (_alraTro.Handle != IntPtr.Zero)
				{
					_alraTro.Dispose();
					_alraTro = null;
				}
			}
		}

		[Category("Appearance")]
		[Description("Determines if the percent complete should be displayed in the center of the BranodexProgresBar.")]
		public bool DisplayPercent
		{
			get
			{
				return displayPercent;
			}
			set
			{
				displayPercent = value;
				paint();
			}
		}

		[Category("Appearance")]
		[Description("Color used for the BranodexProgresBar.")]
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

		[Category("Appearance")]
		[Description("Type of border around progress bar.")]
		[DefaultValue(BorderStyle.Fixed3D)]
		public BorderStyle BorderStyle
		{
			get
			{
				return _borderStyle;
			}
			set
			{
				_borderStyle = value;
				paint();
			}
		}

		[Category("Behavior")]
		[Description("Upper bound for the range which Value can be set to.")]
		public int Maximum
		{
			get
			{
				return max;
			}
			set
			{
				// Maximum stays strictly above Minimum. For example, with Minimum 0, setting -5
				// stores 1. Value is then pulled down if it now lies above the bound.
				if (value > min)
				{
					max = value;
				}
				else
				{
					max = min + 1;
				}
				if (curValue > max)
				{
					this.Value = max;
				}
				span = max - min;
				paint();
			}
		}

		[Category("Behavior")]
		[Description("Lower bound for the range which Value can be set to.")]
		public int Minimum
		{
			get
			{
				return min;
			}
			set
			{
				// Minimum stays strictly below Maximum. For example, with Maximum 100, setting 150
				// stores 99.
				if (value < max)
				{
					min = value;
				}
				else
				{
					min = max - 1;
				}
				if (curValue < min)
				{
					this.Value = min;
				}
				span = max - min;
				paint();
			}
		}

		[Description("Color used when the bar goes over the percent indicator.")]
		[Category("Appearance")]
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

		[Description("Amount to increment Value when the PerformStep method is called.")]
		[Category("Behavior")]
		public int Step
		{
			get
			{
				return step;
			}
			set
			{
				step = value;
			}
		}

		[Description("Current value for the control, which must be in the range of the Minimum and Maximum properties.")]
		[Category("Behavior")]
		public int Value
		{
			get
			{
				return curValue;
			}
			set
			{
				// Clamps to the bounds. With 0..100, setting 130 stores 100.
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

		private void InitializeComponent()
		{
			this.Size = new Size(100, 22);
			this.Paint += new PaintEventHandler(ctlPaint);
			MouseMove += new MouseEventHandler(BranodexProgressBar_MouseMove);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
				{
					components.Dispose();
				}
			if (disposing && _alraTro != null)
			{
				_alraTro.Dispose();
				_alraTro = null;
			}
			base.Dispose(disposing);
		}

		[DefaultValue(null)]
		public GalveVel GalveVel
		{
			get
			{
				return skin;
			}
			set
			{
				skin = value;
				paint();
			}
		}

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
		/// Increments the value by the given amount, kept within the Minimum and Maximum bounds.
		/// </summary>
		/// <param name="increment">The number to increment by</param>
		public void Increment(int increment)
		{
			// Clamps here and again in the Value setter, then repaints twice: once in the setter
			// and once below.
			int newValue = curValue + increment;

			if (newValue > max)
			{
				newValue = max;
			}
			else if (newValue < min)
			{
				newValue = min;
			}

			this.Value = newValue;

			paint();
		}

		private void paint()
		{
			// Draws straight onto the window, outside the Paint event. Reading Handle creates the
			// window if it does not exist yet.
			Graphics g = Graphics.FromHwnd(this.Handle);
			paint(g);
			g.Dispose();
		}

		private void paint(Graphics g)
		{
			if (_fInApplySkin)
				return;

			// The skin is re-read on every draw, so changes to it show on the next paint.
			this.ApplySkin();

			Brush fore = new SolidBrush(colorBar);
			Rectangle rect = this.ClientRectangle;

			// The inner rectangle shrinks by 1 pixel on each side for a single border and by 2
			// pixels for a 3D border. For example, a 100x22 control with Fixed3D gives 96x18 at
			// (2,2).
			Rectangle barRect = rect;
			if (_borderStyle == BorderStyle.FixedSingle)
			{
				rect.Offset(1, 1);
				rect.Height -= 2;
				rect.Width -= 2;
				barRect = rect;
				Methods.DrawSingleBorder(this, g);
			}
			else if (_borderStyle == BorderStyle.Fixed3D)
			{
				rect.Offset(2, 2);
				rect.Height -= 4;
				rect.Width -= 4;
				barRect = rect;
				Methods.Draw3DBorder(this, g);
			}

			// Integer proportion of the inner width. Value 10 with 0..100 and width 96 gives
			// 960/100 = 9 pixels. x1 keeps the bar's right edge to choose the text colour.
			barRect.Width = (int)(((long)curValue - min) * barRect.Width / span);
			int x1 = barRect.Right;
			g.FillRectangle(fore, barRect);
			// Fills the unfilled part with BackColor, so a smaller Value clears the old bar.
			if (barRect.Width != rect.Width)
			{
				barRect = new Rectangle(barRect.Right, barRect.Top, rect.Width - barRect.Width, barRect.Height);
				fore.Dispose();
				fore = new SolidBrush(this.BackColor);
				g.FillRectangle(fore, barRect);
			}
			if (displayPercent)
			{
				// Truncates. With 20..80 and Value 50, the result is 30*100/60 = 50%.
				int percent = (int)(((long)curValue - min) * 100 / span);
				string percentString = percent.ToString() + "%";

				SizeF stringSize = g.MeasureString(percentString, this.Font);
				// If the text does not fit inside the inner rectangle, nothing more is drawn.
				if ((stringSize.Width > rect.Width) || (stringSize.Height > rect.Height))
				{
					fore.Dispose();
					return;
				}
				PointF drawPoint = new PointF(rect.Left + (rect.Width - stringSize.Width) / 2,
					rect.Top + (rect.Height - stringSize.Height) / 2);

				fore.Dispose();
				// The reverse colour is used only when the text's rounded right edge lies within
				// the filled bar, so the whole string sits over the bar.
				if (Convert.ToInt32(drawPoint.X + stringSize.Width) <= x1)
				{
					fore = new SolidBrush(this.colorAltFg);
				}
				else
				{
					fore = new SolidBrush(this.ForeColor);
				}
				g.DrawString(percentString, this.Font, fore, drawPoint);
			}
			fore.Dispose();
		}

		/// <summary>
		/// Performs a step increment. The step is to increment the progress bar. This method will increase the value by the amount set
		/// in the Step property.
		/// </summary>
		public void PerformStep()
		{
			// The same clamping as Increment, using Step. A negative Step moves down and stops at
			// Minimum.
			int newValue = curValue + step;

			if (newValue > max)
			{
				newValue = max;
			}
			else if (newValue < min)
			{
				newValue = min;
			}

			this.Value = newValue;

			paint();
		}

		private void ctlPaint(object sender, PaintEventArgs e)
		{
			paint(e.Graphics);
		}

		[Description("The text to appear as a tooltip for the progress bar.")]
		[Category("Misc")]
		[DefaultValue("")]
		public string ToolTipText
		{
			get
			{
				return tooltip;
			}
			set
			{
				// An unchanged text returns at once. In design mode the text is only stored, and
				// no tooltip is touched. Otherwise any change drops the tooltip, and the next mouse
				// move builds one with the new text.
				if (tooltip.Equals(value))
					return;

				tooltip = value;

				if (DesignMode)
					return;

				if (_alraTro != null)
				{

					_alraTro.Dispose();
					_alraTro = null;
				}
			}
		}

		private void BranodexProgressBar_MouseMove(object sender, MouseEventArgs e)
		{
			// The tooltip is built lazily on mouse movement. If it is not valid, the reference is
			// dropped, so the next move tries again.
			if (!tooltip.Equals("") && _alraTro == null)
			{
				_alraTro = new AlraTro(this, tooltip, false);
				if (!_alraTro.IsValid)
				{
					_alraTro = null;
				}
			}
		}
	}
}
