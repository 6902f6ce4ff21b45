// Stand-in for the SharpShell package, which NuGet does not serve: the context menu base.
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharpShell.SharpContextMenu
{
    /// <summary>
    /// The host hands in the selected paths with Initialize, then asks for the menu.
    /// </summary>
    public abstract class SharpContextMenu : ISharpShellServer
    {
        private IEnumerable<string> selectedItemPaths;

        public void Initialize(IEnumerable<string> paths)
        {
            selectedItemPaths = paths;
        }

        /// <summary>
        /// The menu, or null when CanShowMenu says no.
        /// </summary>
        public ContextMenuStrip QueryContextMenu()
        {
            return CanShowMenu() ? CreateMenu() : null;
        }

        protected IEnumerable<string> SelectedItemPaths
        {
            get { return selectedItemPaths; }
        }

        protected abstract bool CanShowMenu();

        protected abstract ContextMenuStrip CreateMenu();
    }
}
