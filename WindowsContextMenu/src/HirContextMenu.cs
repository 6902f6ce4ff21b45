using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;
using System.IO;
using System.Diagnostics;
using System.Drawing;


namespace WindowsFilePreviewLib
{
    /// <summary>
    /// Shell context menu extension for .hir files. The menu is built from an XML configuration file.
    /// </summary>
    [ComVisible(true)]
    [COMServerAssociation(AssociationType.ClassOfExtension, ".hir")]
    public class HirContextMenu : SharpContextMenu
    {
        /// <summary>
        /// Built once on first request and reused for every later CreateMenu call on this instance,
        /// so config and logo changes show only in a new instance.
        /// </summary>
        ContextMenuStrip sysmenu = null;
        /// <summary>
        /// Determines whether this instance can show a shellcontext menu, given the specified selected file list.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance should show a shell context menu for the specified file list; otherwise, <c>false</c>.
        /// </returns>
        protected override bool CanShowMenu()
        {

            //Always show the menu, no matter what is selected.
            return true;

        }

        /// <summary>
        /// Creates the context menu. This can be a single menu item or a tree of them.
        /// </summary>
        /// <returns>
        /// The context menu for the shell context menu.
        /// </returns>
        protected override ContextMenuStrip CreateMenu()
        {
            //Add the menu items.
         
            if (sysmenu == null)
                sysmenu = GetLanguageList("zh");
            return sysmenu;
        }

        private ContextMenuStrip GetLanguageList(string lang)
        {
            ContextMenuStrip cmenu = new ContextMenuStrip();

            string path = Assembly.GetExecutingAssembly().Location;
            DirectoryInfo di = new DirectoryInfo(path);
            // Two Parent steps go from the DLL file to the folder above its own, so C:\A\B\x.dll
            // gives C:\A\menulogo.png.
            string logo = di.Parent.Parent.FullName + @"\menulogo.png";
            Image logoImage = null;

            try
            {
                // A missing logo yields null and the menu is still built without images; only read
                // or decode errors reach the message box.
                logoImage = GetImage(logo);
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }

            // The config is read from the DLL's own folder, so C:\A\B\x.dll gives
            // C:\A\B\ContextMenuConfig.xml.
            string configPath = path.Substring(0, path.LastIndexOf(@"\") + 1) + "ContextMenuConfig.xml";
            System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(configPath);
            // With no resolver, DTDs and external entities in the config are not fetched.
            xmlReader.XmlResolver = null;
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            try
            {
                xmldoc.Load(xmlReader);
            }
            finally
            {
                // 读完即关闭配置文件
                xmlReader.Close();
            }
            System.Xml.XmlNode rootNode = xmldoc.DocumentElement;
            foreach (System.Xml.XmlNode node in rootNode.ChildNodes)
            {
                // Every child of the root must carry a "name" attribute; it becomes a top-level
                // entry and is the only level that gets the logo.
                ToolStripMenuItem topItem = GetMenuItem(node.Attributes["name"].Value, logoImage);
                int i = 0;
                foreach (System.Xml.XmlNode cnode in node.ChildNodes)
                {
                    ToolStripMenuItem m = GetMenuItem(cnode.InnerText, null);
                    // The name is the parent element name plus the zero-based position, e.g. the
                    // second child of <Convert> is "Convert1". This string is the command the tool
                    // receives.
                    m.Name = node.Name + i;
                    m.Tag = i;
                    m.Click += new EventHandler(this.menuItem_Click);
                    topItem.DropDownItems.Add(m);
                    i++;
                }
                cmenu.Items.Add(topItem);
            }
          
            xmlReader.Close();
            xmlReader = null;

            return cmenu;
        }
        /// <summary>
        /// 根据文件路径获取图片，并实例化
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private Image GetImage(string filePath)
        {

            Image image = null;

            if (!File.Exists(filePath))
            {
                return image;
            }
            // The file is copied into memory and closed at once, so the image does not keep the
            // file open.
            FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);

            byte[] imgData = new byte[stream.Length];

            stream.Read(imgData, 0, imgData.Length);

            stream.Close();
            stream.Dispose();

            MemoryStream ms = new MemoryStream(imgData);
            // GDI+ needs the stream for the image's lifetime, so a copy is kept.
            using (Image loaded = Image.FromStream(ms))
            {
                image = new Bitmap(loaded);
            }
            ms.Close();
            ms.Dispose();
            return image;

        }

        void menuItem_Click(object sender, EventArgs e)
        {
            string path = Assembly.GetExecutingAssembly().Location;
            DirectoryInfo di = new DirectoryInfo(path);
            // The tool is looked up in the same folder as the logo, two levels above the DLL.
            string toolPath = di.Parent.Parent.FullName + @"\winUpDataIR.exe";
            if (File.Exists(toolPath))
            {
                ToolStripMenuItem m = sender as ToolStripMenuItem;
                // The arguments are the command, a space, then each path in quotes followed by
                // '|', e.g. Convert1 "C:\a.hir"|"C:\b.hir"|
                string args = m.Name + " ";

                if (SelectedItemPaths != null)
                {
                    foreach (string tPath in SelectedItemPaths)
                    {
                        try
                        {
                            args += "\"" + tPath + "\"|";
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(toolPath + @"错误：" + ex.Message);
                        }
                    }
                    // The tool is started only when the selection list is not null.
                    Process.Start(toolPath, args);
                }
            }
            else
            {
                MessageBox.Show(@"Not found:" + toolPath);
            }


           
        }

        private ToolStripMenuItem GetMenuItem(string txt, Image imagebmp)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            if (imagebmp != null)
            {
                item.Image = imagebmp;
            }
            item.Text = txt;
            return item;
        }

        private void CountLines()
        {
            //  Builder to hold the file names.
            StringBuilder countTotal = new StringBuilder();

            //  Go through each selected file and add its name.
            foreach (var filePath in SelectedItemPaths)
            {
                // Only file names are listed, not full paths.
                countTotal.AppendLine(string.Format("文件路径：{0}", Path.GetFileName(filePath)));
            }

            //  Show the message.
            MessageBox.Show(countTotal.ToString());



        }
    }
}
