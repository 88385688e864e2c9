/*
 * Defines EventArgs subclasses for tab item, menu command and tab page events. Each one carries
 * the object involved plus one of three things: the kind of property that changed, its index in a
 * collection, or, for drags, the object being dragged together with the one it displaces. All data
 * is held in public, writable fields, so any handler that gets an instance can read or overwrite
 * them.
 */
using System;

namespace QuasaVan.Tools
{
    
    #region TabBar
    
    public class TabItemPropertyChangeArgs : EventArgs
    {
        /// <summary>
        /// The constructor always overwrites this Text default. Since that constructor is the only
        /// way to build the class, the default is never what a handler reads.
        /// </summary>
        public TabItemProperty TabItemProperty = TabItemProperty.Text;
        public TabItem TabItem = null;
        
        public TabItemPropertyChangeArgs(TabItem ti, TabItemProperty tip)
        {
            TabItem = ti;
            TabItemProperty = tip;
        }
    }
    
    public class TabItemCollectionArgs : EventArgs
    {
        public int Index = 0;
        public TabItem TabItem = null;
        
        public TabItemCollectionArgs(int index, TabItem tabItem)
        {
            Index = index;
            TabItem = tabItem;
        }
    }
    
    public class TabItemDragArgs : EventArgs
    {
        /// <summary>
        /// The constructor does not set this, so it stays false unless someone holding the instance
        /// assigns it, such as a handler responding to the drag.
        /// </summary>
        public bool Disallow = false;
        
        public TabItem TabItemDragged = null;
        public TabItem TabItemDisplaced = null;
        
        public TabItemDragArgs(TabItem tiDrag, TabItem tiDisplaced)
        {
            TabItemDragged = tiDrag;
            TabItemDisplaced = tiDisplaced;
        }
    }
    
    #endregion
    
    #region MenuCmd
    
    public class MenuCmdPropertyChangeArgs : EventArgs
    {
        public MenuCmdProperty MenuCmdProperty = MenuCmdProperty.Text;
        public MenuCmd MenuCmd = null;
        
        public MenuCmdPropertyChangeArgs(MenuCmd mc, MenuCmdProperty mcp)
        {
            MenuCmd = mc;
            MenuCmdProperty = mcp;
        }
    }
    
    /// <summary>
    /// This class declares no constructor, so new instances start with Index 0 and a null MenuCmd
    /// until the fields are assigned.
    /// </summary>
    public class MenuCmdCollectionArgs : EventArgs
    {
        public int Index = 0;
        public MenuCmd MenuCmd = null;
    }
    
    #endregion
    
    #region TabPage
    
    public class TabPagePropertyChangeArgs : EventArgs
    {
        public TabPageProperty TabPageProperty = TabPageProperty.Text;
        public TabPage TabPage = null;
        
        public TabPagePropertyChangeArgs(TabPage tp, TabPageProperty tpp)
        {
            TabPage = tp;
            TabPageProperty = tpp;
        }
    }
    
    public class TabPageCollectionArgs : EventArgs
    {
        public int Index = 0;
        public TabPage TabPage = null;
        
        /// <summary>
        /// Leaves Index at 0 and TabPage null until the fields are assigned.
        /// </summary>
        public TabPageCollectionArgs()
        {
        }
        
        public TabPageCollectionArgs(int index, TabPage tabPage)
        {
            Index = index;
            TabPage = tabPage;
        }
    }
    
    public class TabPageDragArgs : EventArgs
    {
        /// <summary>
        /// Like TabItemDragArgs.Disallow, this starts false and the constructor does not set it.
        /// </summary>
        public bool Disallow = false;
        
        public TabPage TabPageDragged = null;
        public TabPage TabPageDisplaced = null;
        
        public TabPageDragArgs(TabPage tpDrag, TabPage tpDisplaced)
        {
            TabPageDragged = tpDrag;
            TabPageDisplaced = tpDisplaced;
        }
    }
    
    #endregion
}
