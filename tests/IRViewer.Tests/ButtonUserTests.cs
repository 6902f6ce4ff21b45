/*
 * Tests the ButtonUser control through a subclass that exposes its protected mouse handlers, sends
 * it raw window messages and renders it to a bitmap for pixel checks. One test walks through the
 * idle gradient, the hover fill, the pressed image and the disabled greying. The other shows that
 * a button-down message followed by a button-up raises exactly one Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace IRViewer.Tests
{
    public class ButtonUserTests
    {
        class Probe : ButtonUser.ButtonUser
        {
            public void Send(int msg, int x, int y)
            {
                // 0x201 and 0x202 are WM_LBUTTONDOWN and WM_LBUTTONUP. wParam 1 is MK_LBUTTON on
                // the down message, and lParam packs y into the high word and x into the low word,
                // so (10, 10) gives 0x000A000A.
                Message m = Message.Create(Handle, msg, (IntPtr)(msg == 0x201 ? 1 : 0), (IntPtr)((y << 16) | x));
                // Calling WndProc directly skips the message queue, so each message is handled
                // before Send returns.
                WndProc(ref m);
            }

            public void MouseEnters()
            {
                OnMouseEnter(EventArgs.Empty);
            }

            public void Press()
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
            }

            public Color PixelAt(int x, int y)
            {
                using (Bitmap bmp = new Bitmap(Width, Height))
                {
                    DrawToBitmap(bmp, new Rectangle(0, 0, Width, Height));
                    return bmp.GetPixel(x, y);
                }
            }
        }

        static Probe NewButton()
        {
            Probe b = new Probe();
            b.Size = new Size(100, 30);
            b.GradientColor = Color.FromArgb(0, 0, 255);
            return b;
        }

        [Fact]
        public void PaintsIdleHoverAndDisabledStates()
        {
            using (Probe b = NewButton())
            {
                Color top = b.PixelAt(50, 1);
                Color bottom = b.PixelAt(50, 28);
                // Points (50, 1) and (50, 28) on the 30-pixel-high button sample the top and
                // bottom ends of the gradient.
                Assert.True(top.R > 200 && bottom.R < 40 && bottom.B > 200, "idle gradient from white to GradientColor");

                b.MouseEnters();
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), b.PixelAt(50, 15).ToArgb());

                b.ChickImage = new Bitmap(10, 10);
                using (Graphics g = Graphics.FromImage(b.ChickImage))
                    g.Clear(Color.Green);
                b.Press();
                Assert.Equal(Color.Green.ToArgb(), b.PixelAt(50, 15).ToArgb());

                Bitmap image = new Bitmap(100, 30);
                using (Graphics g = Graphics.FromImage(image))
                    g.FillRectangle(Brushes.Red, 40, 10, 20, 10);
                b.BackgroundImage = image;
                b.Enabled = false;
                // Point (5, 5) lies outside the red block, which covers x 40..59 and y 10..19, so
                // it reads the disabled background. The block's centre must come out as a dark
                // grey with equal channels.
                Assert.Equal(Color.FromArgb(230, 230, 230).ToArgb(), b.PixelAt(5, 5).ToArgb());
                Color block = b.PixelAt(50, 15);
                Assert.True(block.R == block.G && block.G == block.B && block.R < 100, "red block greyed");
            }
        }

        [Fact]
        public void OnePressRaisesOneClick()
        {
            using (Form f = new Form())
            {
                Probe b = NewButton();
                f.Controls.Add(b);
                f.Show();
                int clicks = 0;
                b.Click += delegate { clicks++; };
                b.Send(0x201, 10, 10);
                b.Send(0x202, 10, 10);
                Assert.Equal(1, clicks);
            }
        }
    }
}
