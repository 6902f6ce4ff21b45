/*
 * Builds a WinForms window with an IRPictureBoxLibrary filling it and a top strip of four
 * ButtonUser buttons, each setting the view's DrawMode to its own object type. The optional first
 * argument is opened, and a failure is shown in a message box instead of ending the program.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IRImageView;
using IRImageView.DrawIRObj;

namespace IRViewerExample
{
    /// <summary>
    /// Example of IRImageView and ButtonUser: a view of the .hir named by the first argument and a
    /// row of buttons that choose what the next press draws.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();

            Form form = new Form();
            form.Text = "IR Viewer";
            form.ClientSize = new Size(640, 520);

            IRPictureBoxLibrary view = new IRPictureBoxLibrary();
            view.Dock = DockStyle.Fill;
            view.BackColor = Color.Black;
            // WinForms docks controls in reverse order of adding. The bar, added after the view,
            // therefore takes the top first, and the view fills what remains.
            form.Controls.Add(view);

            FlowLayoutPanel bar = new FlowLayoutPanel();
            bar.Dock = DockStyle.Top;
            bar.Height = 36;
            form.Controls.Add(bar);
            foreach (IRObjType type in new IRObjType[] { IRObjType.Point, IRObjType.Line, IRObjType.Rect, IRObjType.PointToPoint })
            {
                ButtonUser.ButtonUser button = new ButtonUser.ButtonUser();
                button.Text = type.ToString();
                button.Size = new Size(100, 28);
                // A fresh copy per iteration is captured by this button's handler alone, so each
                // button keeps its own type.
                IRObjType mode = type;
                button.Click += delegate { view.DrawMode = mode; };
                bar.Controls.Add(button);
            }

            if (args.Length > 0)
            {
                try
                {
                    view.IRImageLibrary.Open(args[0]);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Cannot open " + args[0] + ": " + ex.Message);
                }
            }

            Application.Run(form);
        }
    }
}
