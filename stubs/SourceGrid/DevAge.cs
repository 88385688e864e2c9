/*
 * Stand-in for the DevAge library that SourceGrid uses, written for QuasaVan.Tools from what its
 * grid code calls. It is not the real library: only the members the callers need.
 */
using System;
using System.Drawing;

namespace DevAge.Drawing
{
    public enum ContentAlignment { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    /// <summary>Distances of an element from a cell's edges (NaN: not anchored on that side).</summary>
    public class AnchorArea
    {
        public readonly float Left, Top, Right, Bottom;
        public readonly bool AlignCenterX, AlignCenterY;

        public AnchorArea(float left, float top, float right, float bottom, bool alignCenterX, bool alignCenterY)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
            AlignCenterX = alignCenterX; AlignCenterY = alignCenterY;
        }
    }
}

namespace DevAge.Drawing.VisualElements
{
    /// <summary>Background of a column header cell.</summary>
    public class ColumnHeader
    {
        private Color _back = SystemColors.Control;
        public Color BackColor { get { return _back; } set { _back = value; } }
    }

    /// <summary>The drop-down part of a combo box cell view.</summary>
    public class DropDownButton
    {
        private AnchorArea _anchor = new AnchorArea(float.NaN, 0, 0, 0, false, false);
        public AnchorArea AnchorArea { get { return _anchor; } set { _anchor = value; } }
    }
}

namespace DevAge.Windows.Forms
{
    /// <summary>Combo box whose Validator is the editor that owns it.</summary>
    public class DevAgeComboBox : System.Windows.Forms.ComboBox
    {
        public object Validator { get; set; }

        /// <summary>The chosen item, else the typed text; null when there is neither.</summary>
        public object Value
        {
            get { return SelectedItem ?? (Text.Length > 0 ? Text : null); }
            set
            {
                SelectedIndex = value == null ? -1 : Items.IndexOf(value);
                if (SelectedIndex < 0 && DropDownStyle != System.Windows.Forms.ComboBoxStyle.DropDownList)
                    Text = Convert.ToString(value);
            }
        }
    }

    /// <summary>Text box whose Validator is the editor that owns it; an empty text is a null Value.</summary>
    public class DevAgeTextBox : System.Windows.Forms.TextBox
    {
        public object Validator { get; set; }

        public object Value
        {
            get { return Text.Length > 0 ? Text : null; }
            set { Text = Convert.ToString(value); }
        }
    }

    /// <summary>Date/time picker that also raises TextChanged for a new Value (Mono's picker does not).</summary>
    public class DevAgeDateTimePicker : System.Windows.Forms.DateTimePicker
    {
        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            OnTextChanged(e);
        }
    }
}
