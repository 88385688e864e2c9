/*
 * Designer for the grid view built on ParentControlDesigner, so other controls can be placed
 * inside it at design time.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace QuasaVan.Tools
{
    /// <summary>
    /// Designer for the grid view control; the design-time grid is not drawn.
    /// </summary>
    public class BranodexGridViewDesigner : ParentControlDesigner
    {
        public BranodexGridViewDesigner()
        {
            DrawGrid = false;
        }
    }
}
