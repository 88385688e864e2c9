/*
 * MenuCmd is a Control that holds the state of one menu entry (text, check and radio marks, image,
 * shortcut, side label, merge settings) plus a child MenuCmdCollection, so items nest into a tree.
 * Each property setter compares the new value with the stored one and raises PropertyChange only
 * on a real change. MenuCmdCollection subscribes to PropertyChange of each item it adds or inserts
 * and re-raises it as MenuCmdChanged with the item's current index. It also turns CollectionBase's
 * insert, remove and clear hooks into before and after events. When Sorted is true, Add places
 * items alphabetically, ignoring the first ampersand, and Merge folds another collection in
 * according to each incoming item's MenuMergeType and MenuMergeIndex.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace QuasaVan.Tools
{
    [ToolboxBitmap(typeof(MenuCmd), "Controls.DalriVias.MenuCmd.ico"),
        ToolboxItemAttribute(false), DefaultEvent("Click"),
        Designer(typeof(MenuCmd.DalriViaCmdDesigner)), DefaultProperty("Text")]
    public class MenuCmd : Control, IComparable
    {
        //Default values
        private bool _checked = false, _default = false, _enabled = true, _radio = false;
        private bool _visible = true, _labelTextUpright=true;
        private Color _labelBackColor = SystemColors.Menu, _labelTextColor = SystemColors.MenuText;
        private Font _labelFont = SystemInformation.MenuFont;
        private Image _image = null;
        private ImageList _imageList = null;
        private int _imageIndex = -1;
        private int _menuMergeIndex = 0;
        /// <summary>
        /// Child items of this entry; IsParent, VisibleItems and Merge all read this collection to
        /// walk the tree.
        /// </summary>
        private MenuCmdCollection _menuCmds = new MenuCmdCollection();
        private MenuMergeType _menuMergeType = MenuMergeType.Add;
        private object _tag = null;
        private Shortcut _shortcut = Shortcut.None;
        private string _labelText="", _text="MenuItem";
        /// <summary>
        /// Raised only through OnPopup, with whatever sender the caller passes rather than this
        /// item.
        /// </summary>
        public event SenderHandler Popup;
        /// <summary>
        /// A containing MenuCmdCollection subscribes here in Add and Insert, which is how item
        /// edits reach the collection's MenuCmdChanged event.
        /// </summary>
        public event PropertyChangeHandler PropertyChange;

        /// MenuCmd() {}
        public MenuCmd() {}

        /// MenuCmd(string text)
        public MenuCmd(string name)
        {
            _text = name;
            _menuCmds = new MenuCmdCollection();
        }

        /// MenuCmd(string text, void MenuCmd_Click(object sender, EventArgs e))
        public MenuCmd(string name, EventHandler clickHandler)
        {
            // Subscribes to the inherited Control.Click event, so the handler runs when OnClick
            // below is called.
            _text = name;
            this.Click += clickHandler;
            _menuCmds = new MenuCmdCollection();
        }

        /// public void OnClick();
        public void OnClick()
        {
            // Raises the inherited Click event through Control's protected OnClick, so handlers
            // attached by the constructor run.
            base.OnClick(new EventArgs());
        }

        /// <summary>Raises the Popup event; returns true if a handler was attached.</summary>
        public bool OnPopup(object sender)
        {
            // The return value tells the caller whether anyone handled the popup, letting it skip
            // showing an empty submenu.
            if (Popup != null) {
                Popup(sender);
                return true;
            }
            return false;
        }

        /// <summary>This method causes this control to raise its property change event.</summary>
        /// <remarks> All properties call this function whenever they change.</remarks>
        private void OnPropertyChange(MenuCmdProperty mcp)
        {
            // The args carry both this item and which property changed; MenuCmdCollection reads
            // only the item from them.
            if (PropertyChange != null) {
                PropertyChange(this, new MenuCmdPropertyChangeArgs(this, mcp));
            }
        }

        [DefaultValue(false)]
        public bool Checked {
            get {return _checked;}
            set {
                // The equality check keeps repeated assignments of the same value from raising
                // PropertyChange again.
                if (_checked != value) {
                    _checked = value;
                    OnPropertyChange(MenuCmdProperty.Checked);
                }
            }
        }

        [DefaultValue(false)]
        public bool Default {
            get {return _default;}
            set {
                if (_default != value) {
                    _default= value;
                    OnPropertyChange(MenuCmdProperty.Default);
                }
            }
        }

        [DefaultValue(true)]
        public bool Enabled {
            get {
                return _enabled;
            }
            set {
                if (_enabled != value) {
                    // Writes both the local field and the inherited Control.Enabled, so the two
                    // stay in step.
                    _enabled = base.Enabled = value;
                    OnPropertyChange(MenuCmdProperty.Enabled);
                }

            }
        }

        [DefaultValue(null)]
        public Image Image {
            get {return _image;}
            set {
                if (_image == null || !_image.Equals(value)) {
                    _image = value;
                    OnPropertyChange(MenuCmdProperty.Image);
                }
            }
        }

        [DefaultValue(-1)]
        public int ImageIndex {
            get {return _imageIndex;}
            set {
                if (_imageIndex != value) {
                    _imageIndex = value;
                    OnPropertyChange(MenuCmdProperty.ImageIndex);
                }
            }
        }

        [DefaultValue(null)]
        public ImageList ImageList {
            get {return _imageList;}
            set {
                if (_imageList == null || !_imageList.Equals(value)) {
                    _imageList = value;
                    OnPropertyChange(MenuCmdProperty.ImageList);
                }
            }
        }

        //Is true is MenuCmds collection ifs greater than 0
        [Browsable(false)]
        public bool IsParent {
            // A parent is any item with at least one child, whether or not those children are
            // visible; use VisibleItems for the visible case.
            get {return _menuCmds.Count > 0;}
        }

        [Description("Color that appears in label vertically along side a set of menu items.")]
        public Color LabelBackColor {
            get {return _labelBackColor;}
            set {
                if (_labelBackColor != value) {
                    _labelBackColor = value;
                    OnPropertyChange(MenuCmdProperty.LabelBackColor);
                }
            }
        }

        [Description("Font for text that appears vertically along side a siet of menu items.")]
        public Font LabelFont {
            get {return _labelFont;}
            set {
                if (!_labelFont.Equals(value)) {
                    _labelFont = value;
                    OnPropertyChange(MenuCmdProperty.LabelFont);
                }
            }
        }

        [DefaultValue("")]
        [Description("Text that appears vertically along side a set of menu items.")]
        public string LabelText {
            get {return _labelText;}
            set {
                if (!_labelText.Equals(value)) {
                    _labelText = value;
                    OnPropertyChange(MenuCmdProperty.LabelText);
                }
            }
        }

        [Description("Color for text that appears vertically along side a set of menu items.")]
        public Color LabelTextColor {
            get {return _labelTextColor;}
            set {
                if (_labelTextColor != value) {
                    _labelTextColor = value;
                    OnPropertyChange(MenuCmdProperty.LabelTextColor);
                }
            }
        }

        [Description("Set to true if letters will print upright instead of sideways in text along side menu items"), DefaultValue(true)]
        public bool LabelTextUpright {
            get {return _labelTextUpright;}
            set {
                if (_labelTextUpright != value) {
                    _labelTextUpright = value;
                    OnPropertyChange(MenuCmdProperty.LabelTextUpright);
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MenuCmdCollection MenuCmds {
            get {
                return _menuCmds;}
            set {
                // Replacing the whole collection raises MenuCmds, but edits made inside the
                // collection raise nothing here.
                if (!_menuCmds.Equals(value)) {
                    _menuCmds = value;
                    OnPropertyChange(MenuCmdProperty.MenuCmds);
                }
            }
        }

        [DefaultValue(0)]
        public int MenuMergeIndex {
            get {return _menuMergeIndex;}
            set {
                if (_menuMergeIndex != value) {
                    _menuMergeIndex = value;
                    OnPropertyChange(MenuCmdProperty.MenuMergeIndex);
                }
            }
        }

        [DefaultValue(MenuMergeType.Add)]
        public MenuMergeType MenuMergeType {
            get {return _menuMergeType;}
            set {
                if (_menuMergeType != value) {
                    _menuMergeType = value;
                    OnPropertyChange(MenuCmdProperty.MenuMergeType);
                }
            }
        }

        [DefaultValue(false)]
        public bool Radio {
            get {return _radio;}
            set {
                if (_radio != value) {
                    _radio = value;
                    OnPropertyChange(MenuCmdProperty.Radio);
                }
            }
        }

        [DefaultValue(Shortcut.None)]
        public Shortcut Shortcut {
            get {return _shortcut;}
            set {
                if (_shortcut != value) {
                    _shortcut = value;
                    OnPropertyChange(MenuCmdProperty.Shortcut);
                }
            }
        }

        /// <summary>
        /// Shadows Control.Tag, keeping the value locally and also copying it to the base property.
        /// </summary>
        [Category("Misc"), Description("User defined object that will be saved in this MenuCmd object."), DefaultValue(null)]
        public new object Tag {
            get {return _tag;}
            set {
                if (_tag == null || !_tag.Equals(value)) {
                    base.Tag = _tag = value;
                    OnPropertyChange(MenuCmdProperty.Tag);
                }
            }
        }

        [Browsable(true), Category("Appearance"), Description("Text that will appear on this MenuItem."), DefaultValue("MenuItem"),
            Localizable(true)]
        public new string Text {
            get {return _text;}
            set {
                if (!_text.Equals(value)) {
                    // Writes the base Control.Text as well, so code that reads the control through
                    // its base type sees the same text.
                    base.Text = _text = value;
                    OnPropertyChange(MenuCmdProperty.Text);
                }
            }
        }

        [Category("Appearance"), Description("Determines if this MenuCmd is visible."), DefaultValue(true)]
        public new bool Visible {
            get {return _visible;}
            set {
                if (_visible != value) {
                    // Visible is shadowed like Text: the local field and Control.Visible are set
                    // together.
                    _visible = base.Visible = value;
                    OnPropertyChange(MenuCmdProperty.Visible);
                }
            }
        }

        public int CompareTo(object obj)
        {
            // Orders items by their raw Text with culture-sensitive string comparison, ampersands
            // included, unlike sorted Add; passing something other than a MenuCmd throws
            // InvalidCastException.
            return this.Text.CompareTo(((MenuCmd)obj).Text);
        }

        /// <summary>
        /// Component designer named by the Designer attribute on MenuCmd; it changes how the Name
        /// property appears at design time.
        /// </summary>
        internal class DalriViaCmdDesigner : System.ComponentModel.Design.ComponentDesigner {
            private string Name {
                // The name is read and written through the component's Site, so this works only
                // while the component is sited in a designer.
                set {base.Component.Site.Name = value;}
                get {return base.Component.Site.Name;}
            }

            protected override void PreFilterProperties(IDictionary properties) {
                base.PreFilterProperties(properties);
                PropertyDescriptor oldPropertyDescriptor;
                oldPropertyDescriptor = (PropertyDescriptor)properties["Name"];
                // Builds a copy of the original Name descriptor with the designer as its component
                // type and puts it in place of the original entry.
                PropertyDescriptor newPropDescriptor = TypeDescriptor.CreateProperty(typeof(DalriViaCmdDesigner), oldPropertyDescriptor);
                properties["Name"] = newPropDescriptor;
            }
        }
    }//end class MenuCmd

    /// <summary>
    /// Ordered list of MenuCmd items that forwards item changes and list operations as events and
    /// can keep items alphabetical or merge in another list.
    /// </summary>
    public class MenuCmdCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Read by Add and Sort; setting it through Sorted does not reorder items already present
        /// until Sort is called.
        /// </summary>
        protected bool _sorted;
        public event SenderHandler Cleared;
        public event SenderHandler Clearing;
        public event MenuCmdCollectionHandler Inserted;
        public event MenuCmdCollectionHandler Inserting;
        public event MenuCmdCollectionHandler Removed;
        public event MenuCmdCollectionHandler Removing;
        /// <summary>
        /// Fired when any contained item reports a property change; the args hold the item and its
        /// index but not which property changed.
        /// </summary>
        public event MenuCmdCollectionHandler MenuCmdChanged;

        public MenuCmdCollection() {_sorted=false;} //constructor

        public MenuCmd Add(MenuCmd mc)
        {
            // Unsorted collections simply append, so the position is the insertion order.
            if (!_sorted) {List.Add(mc);}
            else
            {
                int index=0;
                // Keys are compared with one ampersand removed. Example: existing "&Edit" and
                // "&File", adding "E&xit": "Exit" is greater than "Edit" and less than "File", so
                // the loop stops at 1 and the item goes between them.
                string newText = StripAmpersand(mc.Text);
                for (index=0; index < base.Count; index++) {
                    // The loop stops at the first item whose text sorts after the new one; if none
                    // does, index ends at Count and the item is appended.
                    if (newText.CompareTo(StripAmpersand(this[index].Text)) < 0){break;}
                }
                List.Insert(index, mc);
            }
            // The handler is attached after insertion, so Inserting and Inserted fire before the
            // collection starts listening to the item.
            mc.PropertyChange += new PropertyChangeHandler(menuCmdPropertyChange);
            return mc;
        }

        private void menuCmdPropertyChange(object sender, object propertyChangeArgs)
        {
            // The incoming args are assumed to be MenuCmdPropertyChangeArgs, which is what
            // MenuCmd.OnPropertyChange sends.
            MenuCmdPropertyChangeArgs pca = (MenuCmdPropertyChangeArgs)propertyChangeArgs;
            if (MenuCmdChanged != null)
            {
                MenuCmdCollectionArgs mca = new MenuCmdCollectionArgs();
                mca.MenuCmd = pca.MenuCmd;
                // The index is looked up at the moment of the change because sorting, merging and
                // removals shift positions; it is -1 if the item is no longer in this list.
                mca.Index = IndexOf(mca.MenuCmd);
                MenuCmdChanged(this, mca);
            }
        }

        /// MenuCmdCollection.OnClear()
        protected override void OnClear()
        {
            // CollectionBase calls this before removing all items, covering both Clear and the
            // base.Clear used by Sort.
            if (Clearing!=null) {Clearing(this);}
        }

        /// MenuCmdCollection.OnClearComplete()
        protected override void OnClearComplete()
        {
            if (Cleared!=null) {Cleared(this);}
        }

        /// MenuCmdCollection.OnInsert(int index, object menuCmd)
        protected override void OnInsert(int index, object menuCmd)
        {
            // Called by CollectionBase before every List.Add and List.Insert, so Add, Insert,
            // Merge and Sort all raise Inserting.
            if (Inserting!=null)
            {
                MenuCmdCollectionArgs arg = new MenuCmdCollectionArgs();
                arg.Index = index;
                arg.MenuCmd = (MenuCmd)menuCmd;
                Inserting(this, arg);
            }
        }

        /// MenuCmdCollection.OnInsertComplete(int index, object menuCmd)
        protected override void OnInsertComplete(int index, object menuCmd)
        {
            if (Inserted!=null)
            {
                MenuCmdCollectionArgs arg = new MenuCmdCollectionArgs();
                arg.Index = index;
                arg.MenuCmd = (MenuCmd)menuCmd;
                Inserted(this, arg);
            }
        }

        /// MenuCmdCollection.OnRemove(int index, object menuCmd)
        protected override void OnRemove(int index, object menuCmd)
        {
            // Called before items leave through Remove or RemoveAt, including the removals Merge
            // makes for Replace and Merge entries.
            if (Removing!=null)
            {
                MenuCmdCollectionArgs arg = new MenuCmdCollectionArgs();
                arg.Index = index;
                arg.MenuCmd = (MenuCmd)menuCmd;
                Removing(this, arg);
            }
        }

        /// MenuCmdCollection.OnRemoveComplete(int index, object menuCmd)
        protected override void OnRemoveComplete(int index, object menuCmd)
        {
            if (Removed!=null)
            {
                MenuCmdCollectionArgs arg = new MenuCmdCollectionArgs();
                arg.Index = index;
                arg.MenuCmd = (MenuCmd)menuCmd;
                Removed(this, arg);
            }
        }

        /// helper function
        private string StripAmpersand(string str)
        {
            int index=0;
            // Only the first ampersand is removed. Example: "Save && Exit" becomes "Save & Exit",
            // and "&File" becomes "File".
            if ((index=str.IndexOf('&')) >= 0)
            {
                // The three branches cover an ampersand at the start, at the end and in the
                // middle; each removes exactly that one character.
                if (index == 0) {str = str.Substring(1);}
                else if (index == str.Length-1) {str = str.Substring(0, str.Length-1);}
                else {str = str.Substring(0, index) + str.Substring(index+1);}
            }
            return str;
        }

        /// helper function
        public void AddRange(MenuCmd[] values)
        {
            // Each item goes through Add, so sorting and handler attachment apply to every element
            // in array order.
            foreach (MenuCmd cmd in values) {Add(cmd);}
        }

        /// calls base.List.Remove(cmd) and removes the property change handler
        public void Remove(MenuCmd cmd)
        {
            // Detaching with a new delegate works because delegates with the same target and
            // method compare equal.
            cmd.PropertyChange -= new PropertyChangeHandler(menuCmdPropertyChange);
            List.Remove(cmd);
        }

        // calls base.List.Insert and adds the property change handler
        public void Insert(int index, MenuCmd mc)
        {
            // Unlike Add, Insert ignores Sorted and puts the item at the given index even in a
            // sorted collection.
            base.List.Insert(index, mc);
            mc.PropertyChange += new PropertyChangeHandler(menuCmdPropertyChange);
        }

        /// calls base.List.Contains(value)
        public bool Contains(MenuCmd value) {return List.Contains(value);}

        /// MenuCmd.this[int index] indexer
        public MenuCmd this[int index] {get {return List[index] as MenuCmd;}}

        public MenuCmd this[string text]
        {
            get {
                // Matches the exact Text, case and ampersands included, and returns the first
                // match or null when nothing matches.
                foreach (MenuCmd cmd in List) {if (cmd.Text == text) {return cmd;}}
                return null;
            }
        }
        /// calls base.List.IndexOf(value)
        public int IndexOf(MenuCmd value) {return List.IndexOf(value);}

        public void Merge(MenuCmdCollection mcc)
        {
            // Items of mcc are taken over as the same objects, not copies, and stay in mcc as
            // well.
            for (int i=0; i < mcc.Count; i++)
            {
                MenuCmd childCmd = mcc[i];
                int index = childCmd.MenuMergeIndex;
                switch (childCmd.MenuMergeType)
                {
                    case MenuMergeType.Add:
                        // Add inserts at MenuMergeIndex, clamped to the end. Example: with 2 items
                        // and index 5, the item is appended at position 2.
                        if (index > base.Count) {index = base.Count;}
                        Insert(index, childCmd);
                        break;
                    case MenuMergeType.Replace:
                        // Replace appends when the index is past the end; otherwise the existing
                        // item is detached and dropped and the incoming one takes its slot.
                        if (index >= base.Count) {Insert(base.Count, childCmd);}
                        else {
                            // The old item's handler is removed before RemoveAt so its later
                            // changes no longer reach this collection.
                            this[index].PropertyChange -= new PropertyChangeHandler(menuCmdPropertyChange);
                            RemoveAt(index);
                            Insert(index, childCmd);
                        }
                        break;
                    case MenuMergeType.Merge:
                        if (index >= base.Count) {Insert(base.Count, childCmd);}
                        else
                        {
                            MenuCmd itemFound = this[index];
                            // When the existing item already has children, only the incoming
                            // item's children are merged in recursively; the incoming item itself
                            // is not inserted.
                            if (itemFound.MenuCmds.Count > 0)
                            {
                                if (childCmd.MenuCmds.Count > 0) {itemFound.MenuCmds.Merge(childCmd.MenuCmds);}
                            }
                            else
                            {
                                // A leaf at the index is turned into a submenu: it is removed,
                                // wrapped as the first child of a new item titled with the
                                // incoming text, and that wrapper takes its slot.
                                itemFound.PropertyChange -= new PropertyChangeHandler(menuCmdPropertyChange);
                                RemoveAt(index);
                                MenuCmd newCmd = new MenuCmd(childCmd.Text);
                                newCmd.MenuCmds.Add(itemFound);
                                Insert(index, newCmd);
                                // The incoming item's own children then merge into the new
                                // wrapper, after the old leaf.
                                if (childCmd.MenuCmds.Count > 0) {newCmd.MenuCmds.Merge(childCmd.MenuCmds);}
                            }
                        }
                        break;
                }
            }
        }

        /// This function is recursive
        public bool VisibleItems()
        {
            foreach (MenuCmd cmd in List)
            {
                // An item with Text "-" is skipped along with hidden items, so a list of only
                // hidden items or dashes counts as having none.
                if (cmd.Visible && cmd.Text != "-")
                {
                    // A visible parent counts only if some descendant is visible; a visible leaf
                    // ends the search at once.
                    if (cmd.MenuCmds.Count > 0) {if (cmd.MenuCmds.VisibleItems()) {return true;}}
                    else {return true;}
                }
            }
            // Reached for an empty collection too.
            return false;
        }
        
        public void Sort()
        {
            // Does nothing unless Sorted is true, so set Sorted first and then call Sort to
            // reorder existing items.
            if (_sorted && base.Count > 0)
            {
                MenuCmd[] array = new MenuCmd[base.Count];
                // Handlers are removed first because AddRange attaches them again; otherwise each
                // item would report every change twice.
                for (int i=0; i<base.Count; i++) {array[i] = this[i]; array[i].PropertyChange -= new PropertyChangeHandler(menuCmdPropertyChange);}
                // base.Clear raises Clearing and Cleared, and AddRange then raises Inserting and
                // Inserted once per item.
                base.Clear();
                AddRange(array);
            }
        }

        public bool Sorted
        {
            get {return _sorted;}
            // Changing this alone moves nothing; later Adds use the new mode while existing items
            // keep their order.
            set {_sorted = value;}
        }
    }//end class MenuCmdCollection
}//end namespace QuasaVan.Tools
