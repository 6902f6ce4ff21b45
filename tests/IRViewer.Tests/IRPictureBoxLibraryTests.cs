/*
 * Tests IRPictureBoxLibrary against an 80x60 file whose temperature rises by 0.1 per column from
 * 20 at x = 0, shown at double scale in a 160x120 control. The Probe subclass turns image
 * coordinates into doubled control coordinates and calls the protected mouse and key handlers
 * directly. The tests cover drawing, dragging with resize cursors, locking by double-click,
 * deleting with name reuse, arrow-key nudging bounded by the image, the hover temperature readout
 * in both units, and the six measurement parameters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IRImageView;
using IRImageView.DrawIRObj;
using Xunit;

namespace IRViewer.Tests
{
    public class IRPictureBoxLibraryTests
    {
        /// <summary>
        /// An 80x60 image in a 160x120 view: image pixel (x, y) is at (2x, 2y) on the control.
        /// </summary>
        class Probe : IRPictureBoxLibrary
        {
            public Probe()
            {
                Size = new Size(160, 120);
                // Temperature depends only on x as 20 + x / 10, so x = 50 gives 25.0 and x = 79
                // gives 27.9.
                IRImageLibrary.Open(HirFile.Write(80, 60, delegate(int x, int y) { return 20f + x / 10f; }));
            }

            MouseEventArgs At(float x, float y, MouseButtons button)
            {
                // Fractions are cut after doubling, so image x 10.4 becomes control x 20.
                return new MouseEventArgs(button, 1, (int)(x * 2), (int)(y * 2), 0);
            }

            public void Press(float x, float y) { OnMouseDown(At(x, y, MouseButtons.Left)); }
            public void Drag(float x, float y) { OnMouseMove(At(x, y, MouseButtons.Left)); }
            public void Release(float x, float y) { OnMouseUp(At(x, y, MouseButtons.Left)); }
            public void Hover(float x, float y) { OnMouseMove(At(x, y, MouseButtons.None)); }
            public void DoubleClickAt(float x, float y) { OnMouseDoubleClick(At(x, y, MouseButtons.Left)); }
            public void Key(Keys keys) { OnKeyDown(new KeyEventArgs(keys)); }
            public void LeaveView() { OnMouseLeave(EventArgs.Empty); }
            public string MouseTempText { get { return mouseTemp.MouseTemp; } }

            /// <summary>
            /// The painted view's top-left corner, where the temperature is written.
            /// </summary>
            public int[] Corner()
            {
                // A 60 by 12 pixel patch, stored row by row.
                int[] corner = new int[60 * 12];
                using (Bitmap shot = new Bitmap(Width, Height))
                {
                    DrawToBitmap(shot, new Rectangle(0, 0, Width, Height));
                    for (int i = 0; i < corner.Length; i++)
                        corner[i] = shot.GetPixel(i % 60, i / 60).ToArgb();
                }
                return corner;
            }

            public void Draw(IRObjType mode, float x, float y, float x2, float y2)
            {
                // One press, one drag to the end point and one release make one object; giving the
                // same start and end draws a point.
                DrawMode = mode;
                Press(x, y);
                Drag(x2, y2);
                Release(x2, y2);
            }
        }

        [Fact]
        public void DrawsRectWithTheMouse()
        {
            using (Probe view = new Probe())
            {
                IRDrawBaseObj drawn = null;
                view.onDrawOverEvent += delegate(object s, IRDrawBaseObj o) { drawn = o; };
                view.Draw(IRObjType.Rect, 10, 10, 30, 25);

                IRRectObj rect = Assert.Single(view.ListRect);
                Assert.Same(rect, drawn);
                Assert.Equal("Rect1", rect.Name);
                // The rect spans (10, 10) to (30, 25), so it is 20 wide and 15 high in image
                // pixels.
                Assert.Equal(new RectangleF(10, 10, 20, 15), RectangleF.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom));
                // After one object the view returns to None, so the next press works on existing
                // objects instead of drawing.
                Assert.Equal(IRObjType.None, view.DrawMode);
            }
        }

        [Fact]
        public void DragsPointAndRectCornerWithHandleCursor()
        {
            using (Probe view = new Probe())
            {
                view.Draw(IRObjType.Point, 40, 30, 40, 30);
                view.Draw(IRObjType.Rect, 10, 10, 30, 25);
                IRPointObj point = view.ListPoint[0];
                IRRectObj rect = view.ListRect[0];
                IRDrawBaseObj moved = null;
                view.onMoveObjEvent += delegate(object s, IRDrawBaseObj o) { moved = o; };

                // A press at (41, 31), one pixel off the point, still grabs it, and the drag of 5
                // in each direction moves it from (40, 30) to (45, 35).
                view.Press(41, 31);
                view.Drag(46, 36);
                view.Release(46, 36);
                Assert.Equal(new PointF(45, 35), new PointF(point.PointX, point.PointY));
                Assert.Same(point, moved);

                // The top-left corner gives the diagonal cursor. The right edge at y 17, between
                // 10 and 25, gives the horizontal one.
                view.Hover(10, 10);
                Assert.Equal(Cursors.SizeNWSE, view.Cursor);
                view.Hover(30, 17);
                Assert.Equal(Cursors.SizeWE, view.Cursor);
                // Dragging the top-left corner to (5, 6) moves only Left and Top. Right stays at
                // 30 and Bottom at 25, leaving a width of 25 and a height of 19.
                view.Press(10, 10);
                view.Drag(5, 6);
                view.Release(5, 6);
                Assert.Equal(new RectangleF(5, 6, 25, 19), RectangleF.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom));
            }
        }

        [Fact]
        public void DoubleClickLocksAndUnlocks()
        {
            using (Probe view = new Probe())
            {
                view.Draw(IRObjType.Point, 40, 30, 40, 30);
                IRPointObj point = view.ListPoint[0];

                // The press selects the point before the double-click locks it, and the locked
                // point then ignores the drag.
                view.Press(40, 30);
                view.DoubleClickAt(40, 30);
                Assert.True(point.Islock);
                view.Press(40, 30);
                view.Drag(50, 40);
                Assert.Equal(new PointF(40, 30), new PointF(point.PointX, point.PointY));

                // This double-click lands 10 pixels away from the unmoved point at (40, 30), yet
                // the point must end up unlocked.
                view.DoubleClickAt(50, 40);
                Assert.False(point.Islock);
            }
        }

        [Fact]
        public void DeleteRemovesClickedObjectAndFreesItsNumber()
        {
            using (Probe view = new Probe())
            {
                view.Draw(IRObjType.Point, 10, 10, 10, 10);
                view.Draw(IRObjType.Point, 50, 50, 50, 50);
                IRDrawBaseObj deleted = null;
                IRDrawBaseObj moved = null;
                view.onDeleteObjEvent += delegate(object s, IRDrawBaseObj o) { deleted = o; };
                view.onMoveObjEvent += delegate(object s, IRDrawBaseObj o) { moved = o; };

                view.Press(10, 10);
                // The press and release select Point1 without moving it. moved is then cleared, so
                // only the keys below could set it again.
                view.Release(10, 10);
                moved = null;
                view.Key(Keys.Delete);
                // With the selected point deleted, the arrow key must move nothing.
                view.Key(Keys.Right);
                Assert.Equal("Point1", deleted.Name);
                Assert.Null(moved);
                Assert.Equal("Point2", Assert.Single(view.ListPoint).Name);

                view.Draw(IRObjType.Point, 30, 30, 30, 30);
                // The freed number 1 is reused, and the new point is appended after Point2.
                Assert.Equal("Point1", view.ListPoint[1].Name);
            }
        }

        [Fact]
        public void ShiftArrowNudgesByTenInsideTheImage()
        {
            using (Probe view = new Probe())
            {
                view.Draw(IRObjType.Point, 60, 30, 60, 30);
                IRPointObj point = view.ListPoint[0];
                // Shift moves 10 pixels, from 60 to 70. The next step would pass the last column,
                // so the point stops at 79, one less than the width.
                view.Key(Keys.Right | Keys.Shift);
                Assert.Equal(70, point.PointX);
                view.Key(Keys.Right | Keys.Shift);
                Assert.Equal(79, point.PointX);
                // A plain arrow moves one pixel, so Up takes y from 30 to 29.
                view.Key(Keys.Up);
                Assert.Equal(29, point.PointY);
            }
        }

        [Fact]
        public void HoverShowsPixelTemperatureInTheViewsUnit()
        {
            using (Probe view = new Probe())
            {
                // A snapshot taken before any hover, to compare with once the text is cleared
                // again.
                int[] picture = view.Corner();
                view.Hover(50, 30);
                Assert.Equal("25.0°C", view.MouseTempText);
                Assert.NotEqual(picture, view.Corner());

                view.TempUnit = TempType.Fahrenheit;
                // Changing the unit rewrites the current text at once: 25 * 9 / 5 + 32 = 77.0.
                Assert.Equal("77.0°F", view.MouseTempText);
                view.Hover(50, 30);
                Assert.Equal("77.0°F", view.MouseTempText);

                // x = 80 is just past the last column of the 80-wide image, so the text clears.
                // Hovering back at 79 and then leaving also clears it and restores the corner's
                // earlier pixels.
                view.Hover(80, 30);
                Assert.Equal("", view.MouseTempText);
                view.Hover(79, 30);
                view.LeaveView();
                Assert.Equal("", view.MouseTempText);
                Assert.Equal(picture, view.Corner());
            }
        }

        [Fact]
        public void SetClickObjParameterStoresSixValues()
        {
            using (Probe view = new Probe())
            {
                // The one-argument form is called before anything is drawn. The six-argument call
                // then applies to the line just drawn, and its values must appear in Tempobj in
                // the order Eess, Dist, Offset, Env, Humid, Reflec.
                view.setClickObjParameter(0.9f);
                view.Draw(IRObjType.Line, 10, 10, 40, 40);
                view.setClickObjParameter(0.9f, 2, 0.5f, 21, 60, 22);
                Ir_Temp_obj t = view.ListLine[0].Tempobj;
                Assert.Equal(new float[] { 0.9f, 2, 0.5f, 21, 60, 22 }, new float[] { t.Eess, t.Dist, t.Offset, t.Env, t.Humid, t.Reflec });
            }
        }
    }
}
