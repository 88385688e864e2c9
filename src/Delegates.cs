namespace QuasaVan.Tools
{
	/// <summary>
	/// The event handler shapes that the menus, the tab bar, the tab control and their collections
	/// raise.
	/// </summary>
	public delegate void SenderHandler(object sender);
	public delegate void PropertyChangeHandler(object sender, object args);
	public delegate void MenuCmdCollectionHandler(object sender, MenuCmdCollectionArgs e);
	public delegate void TabItemCollectionHandler(object sender, TabItemCollectionArgs e);
	public delegate void TabPageCollectionHandler(object sender, TabPageCollectionArgs e);
	public delegate void TabItemDragHandler(object sender, TabItemDragArgs e);
	public delegate void TabPageDragHandler(object sender, TabPageDragArgs e);
}
