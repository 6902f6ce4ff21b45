/*
 * Holds one label to draw on the histogram: its text and its top-left point. updateColor builds
 * these, and OnRender draws each one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IRColorView
{
    public class ColorTextObj
    {
        private string _text;
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        private Point _point;
        public Point point
        {
            get { return _point; }
            set { _point = value; }
        }
    }
}
