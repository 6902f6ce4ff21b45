/*
 * Drives the two shell extensions from the command line in Explorer's place. In thumbnail mode it
 * feeds a file stream to HirPreviewHandler and saves the returned Bitmap as a PNG. In menu mode it
 * hands the paths to HirContextMenu, prints each top-level entry with its drop-down items, and
 * clicks the item whose Name matches. Exit code 0 means success, 1 means no thumbnail or no such
 * item, and 2 means bad usage.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using WindowsFilePreviewLib;

namespace ExplorerExample
{
    /// <summary>
    /// Does Explorer's part for the two shell extensions:
    ///   thumbnail &lt;file&gt; &lt;width&gt; &lt;out.png&gt;  saves the thumbnail HirPreviewHandler returns
    ///   menu &lt;item name&gt; &lt;file&gt;...            prints the menu HirContextMenu builds and clicks that item
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length >= 4 && args[0] == "thumbnail")
            {
                HirPreviewHandler handler = new HirPreviewHandler();
                handler.Initialize(File.OpenRead(args[1]));
                // The width argument goes through uint.Parse, which throws on text that is not a
                // non-negative number.
                Bitmap bmp = handler.GetThumbnail(uint.Parse(args[2]));
                if (bmp == null)
                {
                    Console.WriteLine("No thumbnail");
                    return 1;
                }
                bmp.Save(args[3], ImageFormat.Png);
                Console.WriteLine("Thumbnail " + bmp.Width + "x" + bmp.Height + " saved to " + args[3]);
                return 0;
            }
            if (args.Length >= 3 && args[0] == "menu")
            {
                HirContextMenu handler = new HirContextMenu();
                // Every argument after the item name is a path, so "menu X a.hir b.hir" gives two
                // paths.
                string[] paths = new string[args.Length - 2];
                Array.Copy(args, 2, paths, 0, paths.Length);
                handler.Initialize(paths);
                ContextMenuStrip menu = handler.QueryContextMenu();
                ToolStripItem found = null;
                foreach (ToolStripMenuItem entry in menu.Items)
                {
                    Console.WriteLine(entry.Text);
                    foreach (ToolStripItem item in entry.DropDownItems)
                    {
                        Console.WriteLine("  " + item.Name + ": " + item.Text);
                        // A later match overwrites an earlier one, so when names repeat the last
                        // such item is clicked.
                        if (item.Name == args[1]) found = item;
                    }
                }
                if (found == null)
                {
                    Console.WriteLine("No item " + args[1]);
                    return 1;
                }
                // PerformClick raises the item's Click event directly, without the menu ever being
                // shown.
                found.PerformClick();
                return 0;
            }
            Console.WriteLine("usage: ExplorerExample thumbnail <file> <width> <out.png>");
            Console.WriteLine("       ExplorerExample menu <item name> <file>...");
            return 2;
        }
    }
}
