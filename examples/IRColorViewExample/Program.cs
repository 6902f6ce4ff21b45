/*
 * Hosts an IRPictureBoxLibrary WinForms control in a WPF window through WindowsFormsHost, with an
 * IRColorView in a 160-pixel row beneath it. The colour view is linked to the picture box before
 * any file opens, and the optional first argument is opened before the application runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using IRImageView;

namespace IRColorViewExample
{
    /// <summary>
    /// Example of IRColorView: the histogram of the .hir named by the first argument, under its picture.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            IRPictureBoxLibrary view = new IRPictureBoxLibrary();
            IRColorView.IRColorView colorView = new IRColorView.IRColorView();
            colorView.setIRLibrary(view);

            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition());
            // The first row keeps the default star height, so it takes whatever height the
            // 160-pixel row leaves.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(160) });
            WindowsFormsHost host = new WindowsFormsHost();
            host.Child = view;
            grid.Children.Add(host);
            Grid.SetRow(colorView, 1);
            grid.Children.Add(colorView);

            Window window = new Window();
            window.Title = "IR Color View";
            window.Width = 640;
            window.Height = 640;
            window.Content = grid;

            if (args.Length > 0)
                view.IRImageLibrary.Open(args[0]);

            new Application().Run(window);
        }
    }
}
