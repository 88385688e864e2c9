/*
 * Holds one set of theme values (a group of colours, a sixteen-entry custom colour array and a
 * font) as a Component that can be placed on a designer surface and edited in the property grid.
 * Each value sits in a private field with a default, and a public property reads and writes it
 * with no side effects. The one exception is CustomColors, whose setter always leaves an array of
 * exactly sixteen entries. Clone builds a fresh instance and copies every property across through
 * the public setters, so the same length rule applies to the copy. Nothing here draws anything;
 * other code reads these values when it paints.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace QuasaVan.Tools
{
    /// <summary>
    /// DefaultProperty makes the property grid select BackColor first; ToolboxBitmap loads the
    /// toolbox icon from the named manifest resource in the assembly that contains BranodexTabControl.
    /// </summary>
    [DefaultProperty("BackColor")]
    [ToolboxBitmap(typeof(BranodexTabControl), "Controls.GalveVel.GalveVel.ico")]
    public class GalveVel : System.ComponentModel.Component
    {
        #region Members

        /// <summary>
        /// Colours made with FromKnownColor keep their system-colour identity, so their actual ARGB
        /// value follows the current Windows colour scheme whenever it is read, unlike the fixed
        /// named colours and FromArgb values beside them.
        /// </summary>
        private Color _backColor = Color.FromKnownColor(KnownColor.Control);
        private Color _borderColor = Color.Black;
        private Color _buttonColor = Color.FromKnownColor(KnownColor.Control);
        /// <summary>
        /// The three-argument FromArgb gives a fully opaque colour (alpha 255) built from the red,
        /// green and blue components.
        /// </summary>
        private Color _buttonDisabledColor = Color.FromArgb(180, 177, 163);
        /// <summary>
        /// Always holds an array of exactly sixteen entries, all White by default, because every
        /// path through the CustomColors setter stores a sixteen-entry array.
        /// </summary>
        private Color[] _customColors = new Color[16] { Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White, Color.White };
        private Color _highlightColor = Color.LightGray;
        private Color _listViewBackColor = Color.White;
        private Color _listViewTextColor = Color.Black;
        private Color _menuBackColor = Color.White;
        private Color _menuTextColor = Color.Black;
        private Color _menuHighlightBackColor = Color.LightGray;
        private Color _menuHighlightTextColor = Color.Black;
        private Color _menuPopupBackColor = Color.White;
        private Color _menuPopupTextColor = Color.Black;
        private Color _menuSelectedBackColor = Color.LightGray;
        private Color _menuSelectedTextColor = Color.Black;
        private Color _progressColor = Color.Blue;
        private Color _tabBackColor = Color.FromKnownColor(KnownColor.Control);
        private Color _tabButtonDisabledColor = Color.LightGray;
        private Color _tabButtonEnabledColor = Color.Black;
        private Color _tabHighlightBackColor = Color.FromKnownColor(KnownColor.Control);
        private Color _tabHighlightTextColor = Color.FromKnownColor(KnownColor.InactiveCaptionText);
        private Color _tabInactiveBackColor = Color.FromKnownColor(KnownColor.Control);
        private Color _tabInactiveTextColor = Color.FromKnownColor(KnownColor.InactiveCaptionText);
        private Color _tabSelectedBackColor = Color.FromKnownColor(KnownColor.ControlDark);
        private Color _tabSelectedTextColor = Color.FromKnownColor(KnownColor.ControlText);
        private Color _textColor = Color.Black;
        /// <summary>
        /// Each new skin, including the one every Clone call constructs, creates its own Font
        /// object of 7.8 points here; Clone then replaces it with the source's Font reference.
        /// </summary>
        private Font _textFont = new Font("Microsoft Sans Serif", 7.8f);
        private Color _treeViewBackColor = Color.White;
        private Color _treeViewTextColor = Color.Black;

        #endregion

        #region Public Members

        /// <summary>
        /// Like every colour property below, this is a plain field pass-through: the setter raises
        /// no event and invalidates nothing, so a caller that has already read the value keeps the
        /// old one until it reads again. Color is a struct, so each read hands out a copy.
        /// </summary>
        [Category("Appearance")]
        [Description("Color which should be used the background of buttons.")]
        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        [Category("Appearance")]
        [Description("Border color use for various controls.")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        [Category("Appearance")]
        [Description("Background color for buttons.")]
        public Color ButtonColor
        {
            get { return _buttonColor; }
            set { _buttonColor = value; }
        }

        [Category("Appearance")]
        [Description("Color for text/image when disabled.")]
        public Color ButtonDisabledColor
        {
            get { return _buttonDisabledColor; }
            set { _buttonDisabledColor = value; }
        }

        [Category("Appearance")]
        [Description("Up to 16 custom colors to be used by various dialogs using BranodexColorPicker.")]
        public Color[] CustomColors
        {
            // The setter normalises any input to exactly sixteen entries. The array must not be
            // null, since its Length is read without a check.
            set
            {
                // An array of exactly sixteen entries is the one case that skips the padding path.
                if (value.Length != 16)
                {
                    // A fresh array of White entries supplies the padding for any slots the caller
                    // did not fill.
                    Color[] temp = new Color[16] {  Color.White, Color.White, Color.White, Color.White,
                                Color.White, Color.White, Color.White, Color.White,
                                Color.White, Color.White, Color.White, Color.White,
                                Color.White, Color.White, Color.White, Color.White };

                    // An empty array skips the copy and leaves all sixteen entries White.
                    if (value.Length > 0)
                    {
                        // Example: twenty colours give a length of 16, so indexes 16 to 19 are
                        // dropped; three colours give a length of 3, so indexes 0 to 2 are copied
                        // and 3 to 15 stay White.
                        int length = value.Length > 16 ? 16 : value.Length;
                        Array.Copy(value, 0, temp, 0, length);
                    }

                    // The padded array is a new one, so later edits to the caller's shorter or
                    // longer array do not reach the skin.
                    _customColors = temp;
                }
                else
                {
                    // Here the caller's array itself is stored, not a copy, so element changes
                    // made through either reference are seen by both.
                    _customColors = value;
                }
            }
            // The getter returns the stored array itself, so writing an element through it changes
            // the skin directly.
            get { return _customColors; }
        }

        [Category("Appearance")]
        [Description("Highlight color used for various controls.")]
        public Color HighlightColor
        {
            get { return _highlightColor; }
            set { _highlightColor = value; }
        }

        [Category("Appearance")]
        [Description("Background color for listview.")]
        public Color ListViewBackColor
        {
            get { return _listViewBackColor; }
            set { _listViewBackColor = value; }
        }

        [Category("Appearance")]
        [Description("Text color for list view items.")]
        public Color ListViewTextColor
        {
            get { return _listViewTextColor; }
            set { _listViewTextColor = value; }
        }

        [Category("Appearance")]
        [Description("Background color for menu items.")]
        public Color MenuBackColor
        {
            get { return _menuBackColor; }
            set { _menuBackColor = value; }
        }

        [Category("Appearance")]
        [Description("Text color for menu items.")]
        public Color MenuTextColor
        {
            get { return _menuTextColor; }
            set { _menuTextColor = value; }
        }

        [Category("Appearance")]
        [Description("Background color for highlighted menu items.")]
        public Color MenuHighlightBackColor
        {
            get { return _menuHighlightBackColor; }
            set { _menuHighlightBackColor = value; }
        }

        [Category("Appearance")]
        [Description("Text color for highlighted menu items.")]
        public Color MenuHighlightTextColor
        {
            get { return _menuHighlightTextColor; }
            set { _menuHighlightTextColor = value; }
        }

        [Category("Appearance")]
        [Description("Background color for popup and context menus.")]
        public Color MenuPopupBackColor
        {
            get { return _menuPopupBackColor; }
            set { _menuPopupBackColor = value; }
        }

        [Category("Appearance")]
        [Description("Text color for menu items in popup menus.")]
        public Color MenuPopupTextColor
        {
            get { return _menuPopupTextColor; }
            set { _menuPopupTextColor = value; }
        }

        [Category("Appearance")]
        [Description("Background color for selected menu items.")]
        public Color MenuSelectedBackColor
        {
            get { return _menuSelectedBackColor; }
            set { _menuSelectedBackColor = value; }
        }

        [Category("Appearance")]
        [Description("Text color for selected menu items.")]
        public Color MenuSelectedTextColor
        {
            get { return _menuSelectedTextColor; }
            set { _menuSelectedTextColor = value; }
        }

        [Category("Appearance")]
        [Description("Color for the bar in ProgressBars.")]
        public Color ProgressColor
        {
            get { return _progressColor; }
            set { _progressColor = value; }
        }

        [Category("Appearance")]
        [Description("Background color for BranodexTabControl.")]
        public Color TabBackColor
        {
            get { return _tabBackColor; }
            set { _tabBackColor = value; }
        }

        [Category("Appearance")]
        [Description("Icon color for disabled BranodexTabBar and BranodexTabControl buttons.")]
        public Color TabButtonDisabledColor
        {
            get { return _tabButtonDisabledColor; }
            set { _tabButtonDisabledColor = value; }
        }

        [Category("Appearance")]
        [Description("Icon color for enabled BranodexTabBar and BranodexTabControl buttons.")]
        public Color TabButtonEnabledColor
        {
            get { return _tabButtonEnabledColor; }
            set { _tabButtonEnabledColor = value; }
        }

        [Category("Appearance")]
        [Description("Background color for highlighted BranodexTabBar and BranodexTabControl tabs.")]
        public Color TabHighlightBackColor
        {
            get { return _tabHighlightBackColor; }
            set { _tabHighlightBackColor = value; }
        }

        [Category("Appearance")]
        [Description("Text color for highlighted BranodexTabBar and BranodexTabControl tabs.")]
        public Color TabHighlightTextColor
        {
            get { return _tabHighlightTextColor; }
            set { _tabHighlightTextColor = value; }
        }

        [Category("Appearance")]
        [Description("Background color for inactive BranodexTabBar and BranodexTabControl tabs.")]
        public Color TabInactiveBackColor
        {
            get { return _tabInactiveBackColor; }
            set { _tabInactiveBackColor = value; }
        }

        [Category("Appearance")]
        [Description("Text color for inactive BranodexTabBar and BranodexTabControl tabs.")]
        public Color TabInactiveTextColor
        {
            get { return _tabInactiveTextColor; }
            set { _tabInactiveTextColor = value; }
        }

        [Category("Appearance")]
        [Description("Background color for selected BranodexTabBar and BranodexTabControl tabs.")]
        public Color TabSelectedBackColor
        {
            get { return _tabSelectedBackColor; }
            set { _tabSelectedBackColor = value; }
        }

        [Category("Appearance")]
        [Description("Text color for selected BranodexTabBar and BranodexTabControl tabs.")]
        public Color TabSelectedTextColor
        {
            get { return _tabSelectedTextColor; }
            set { _tabSelectedTextColor = value; }
        }

        [Category("Appearance")]
        [Description("Text color for various controls that do not have specific text color properties.")]
        public Color TextColor
        {
            get { return _textColor; }
            set { _textColor = value; }
        }

        [Category("Appearance")]
        [Description("Font for various controls that do not have specific Font properties.")]
        public Font TextFont
        {
            // Font is a reference type, so the getter and setter pass the same Font object back
            // and forth rather than a copy.
            get { return _textFont; }
            set { _textFont = value; }
        }

        [Category("Appearance")]
        [Description("Background color for Treeview.")]
        public Color TreeViewBackColor
        {
            get { return _treeViewBackColor; }
            set { _treeViewBackColor = value; }
        }

        [Category("Appearance")]
        [Description("Text color for Tree view items.")]
        public Color TreeViewTextColor
        {
            get { return _treeViewTextColor; }
            set { _treeViewTextColor = value; }
        }
        #endregion


        /// <summary>
        /// Clone a the current Skin to a new copy.
        /// </summary>
        /// <returns>A new copy of this skin.</returns>
        public GalveVel Clone()
        {
            // The constructor fills in every default first, so any property left out of the list
            // below would keep its default rather than the source's value.
            GalveVel skin = new GalveVel();
            skin.BackColor = this.BackColor;
            skin.BorderColor = this.BorderColor;
            skin.ButtonColor = this.ButtonColor;
            skin.ButtonDisabledColor = this.ButtonDisabledColor;
            // The source array is always sixteen long, so the setter takes its exact-length branch
            // and stores the copy passed here, leaving each skin with its own array.
            skin.CustomColors = (Color[])this.CustomColors.Clone();
            skin.HighlightColor = this.HighlightColor;
            skin.ListViewBackColor = this.ListViewBackColor;
            skin.ListViewTextColor = this.ListViewTextColor;
            skin.MenuBackColor = this.MenuBackColor;
            skin.MenuHighlightBackColor = this.MenuHighlightBackColor;
            skin.MenuHighlightTextColor = this.MenuHighlightTextColor;
            skin.MenuPopupBackColor = this.MenuPopupBackColor;
            skin.MenuPopupTextColor = this.MenuPopupTextColor;
            skin.MenuSelectedBackColor = this.MenuSelectedBackColor;
            skin.MenuSelectedTextColor = this.MenuSelectedTextColor;
            skin.MenuTextColor = this.MenuTextColor;
            skin.ProgressColor = this.ProgressColor;
            skin.TabBackColor = this.TabBackColor;
            skin.TabButtonDisabledColor = this.TabButtonDisabledColor;
            skin.TabButtonEnabledColor = this.TabButtonEnabledColor;
            skin.TabHighlightBackColor = this.TabHighlightBackColor;
            skin.TabHighlightTextColor = this.TabHighlightTextColor;
            skin.TabInactiveBackColor = this.TabInactiveBackColor;
            skin.TabInactiveTextColor = this.TabInactiveTextColor;
            skin.TabSelectedBackColor = this.TabSelectedBackColor;
            skin.TabSelectedTextColor = this.TabSelectedTextColor;
            skin.TextColor = this.TextColor;
            // Colours are structs and copy by value, but this line makes the two skins share the
            // source's Font object.
            skin.TextFont = this.TextFont;
            skin.TreeViewBackColor = this.TreeViewBackColor;
            skin.TreeViewTextColor = this.TreeViewTextColor;

            // The new skin is created without a container, so it is not sited, and its lifetime is
            // left to the caller.
            return skin;
        }
    }
}
