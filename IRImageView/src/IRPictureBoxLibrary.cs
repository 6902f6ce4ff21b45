/*
 * Shows an infrared image produced by IrImageLibrary, with a live temperature readout under the
 * mouse and the measurement objects drawn over the image. Each library event (open, colour,
 * level/span, equal-temperature update) calls showImage. showImage copies the library's bitmap and
 * size into the base fields, recomputes IrImageRect and hands the bitmap to the PictureBox. Mouse
 * moves with no button held map the cursor into image pixels and store the formatted temperature
 * in mouseTemp. OnPaint draws that text and every object, scaling image coordinates through
 * IrImageRect. Changing TempUnit reformats the readout, repaints and raises onTempUnitEvent.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IRImageView.DrawIRObj;
using IRMeterLibrary;

namespace IRImageView
{
    public delegate void TempUnitEventHandler(object sendr, TempType type);

    /// <summary>
    /// 红外图像控件：显示图像库着色后的图像和测温对象
    /// </summary>
    public class IRPictureBoxLibrary : PossIRImagData
    {
        private IrImageLibrary irImageLibrary;
        private TempType tempUnit = TempType.Celsius;
        private Point mousePoint; // 无按键移动时鼠标的位置

        public event TempUnitEventHandler onTempUnitEvent;

        public IRPictureBoxLibrary()
        {
            irImageLibrary = new IrImageLibrary();
            // The four anonymous handlers ignore their arguments and all refresh the whole image
            // the same way.
            irImageLibrary.IrOpenEvent += delegate { showImage(); };
            irImageLibrary.IrColorUpdata += delegate { showImage(); };
            irImageLibrary.IrLevelSpanEvent += delegate { showImage(); };
            irImageLibrary.IrEqualTempUpdata += delegate { showImage(); };
        }

        public IrImageLibrary IRImageLibrary
        {
            get { return irImageLibrary; }
        }

        /// <summary>
        /// 温度单位
        /// </summary>
        public TempType TempUnit
        {
            get { return tempUnit; }
            set
            {
                tempUnit = value;
                // The text is recomputed only when a readout is showing, so an empty readout, such
                // as with the cursor outside the image, stays empty. The event fires after the
                // repaint is requested.
                if (mouseTemp != null && mouseTemp.MouseTemp != "")
                    setMouseTemp();
                this.Invalidate();
                if (onTempUnitEvent != null) onTempUnitEvent(this, value);
            }
        }

        private void showImage()
        {
            // Without a library image, every field and the displayed Image keep their previous
            // values.
            if (irImageLibrary.IrImage == null) return;
            iRImage = irImageLibrary.IrImage;
            iRImageWith = iRImage.Width;
            irImageHight = iRImage.Height;
            // The rectangle comes from the control size at this moment and must be set before
            // setMouseTemp or drawObj use it.
            getZoomScale(this.Width, this.Height, ref IrImageRect);
            this.Image = iRImage;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The readout follows the cursor only when no button is held, so during a drag it
            // keeps the last hover value.
            if (e.Button == MouseButtons.None)
            {
                mousePoint = e.Location;
                setMouseTemp();
            }
            base.OnMouseMove(e);
        }

        // 鼠标处像素的温度，图像外为空
        private void setMouseTemp()
        {
            if (mouseTemp == null) mouseTemp = new ShowTempObj();
            mouseTemp.MouseTemp = "";
            if (iRImage == null) return;
            // This maps control coordinates to image pixels. With IrImageRect at X 53.3, width
            // 533.3 and a 320-pixel-wide image, mouse x 320 gives (266.7 / 533.3) x 320 = 160.
            float x = (mousePoint.X - IrImageRect.Left) / IrImageRect.Width * iRImageWith;
            float y = (mousePoint.Y - IrImageRect.Top) / IrImageRect.Height * irImageHight;
            // Points in the letterbox area fall outside 0..size and leave the text empty, and so
            // does a NaN from a zero-size rect. The int casts truncate toward zero.
            if (x >= 0 && y >= 0 && x < iRImageWith && y < irImageHight)
                mouseTemp.MouseTemp = IR_Tools.TempToString(irImageLibrary.GetPointTemp((int)x, (int)y), (int)tempUnit);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // The readout text is drawn at the top-left corner of the image area in the object
            // colour.
            if (mouseTemp != null && iRImage != null)
                using (Brush brush = new SolidBrush(drawIRobjColor))
                    pe.Graphics.DrawString(mouseTemp.MouseTemp, this.Font, brush, IrImageRect.X, IrImageRect.Y);
            if (showDrawObj && iRImage != null)
            {
                // Objects are drawn in the order points, lines, rectangles, point-to-point, so
                // later kinds paint over earlier ones.
                List<IRDrawBaseObj> all = new List<IRDrawBaseObj>();
                all.AddRange(ListPoint);
                all.AddRange(ListLine);
                all.AddRange(ListRect);
                all.AddRange(ListPointToPoint);
                foreach (IRDrawBaseObj obj in all)
                    drawObj(pe.Graphics, obj);
            }
        }

        // 轮廓、Recsize 大小的控制点和名称
        private void drawObj(Graphics g, IRDrawBaseObj obj)
        {
            // One scale serves both axes because IrImageRect keeps the image's aspect ratio.
            float scale = IrImageRect.Width / iRImageWith;
            List<PointF> points = obj.getAllPoint();
            PointF[] sp = new PointF[points.Count];
            for (int i = 0; i < sp.Length; i++)
                sp[i] = new PointF(IrImageRect.X + points[i].X * scale, IrImageRect.Y + points[i].Y * scale);
            // A single point has no outline and gets only its control square.
            if (sp.Length > 1)
                g.DrawLines(paint, sp);
            // The square side is Recsize image pixels scaled to the screen, and it is centred on
            // each point.
            float r = obj.Recsize * scale;
            foreach (PointF p in sp)
                g.DrawRectangle(paint, p.X - r / 2, p.Y - r / 2, r, r);
            // The name is placed just past the lower-right of the first point's square.
            using (Brush brush = new SolidBrush(drawIRobjColor))
                g.DrawString(obj.Name, this.Font, brush, sp[0].X + r / 2, sp[0].Y + r / 2);
        }
    }
}
