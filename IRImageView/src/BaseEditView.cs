/*
 * Provides the focusable PictureBox base that later views build on to show an infrared image and
 * edit measurement objects over it. It holds the shown bitmap, its pixel size, the on-screen
 * rectangle of the image, the drawing mode and colour, and four object events. Subclasses set
 * iRImage, iRImageWith and irImageHight first, then call getZoomScale so that IrImageRect matches
 * where Zoom mode draws the image. Any mapping between image pixels and control coordinates relies
 * on that rectangle. The protected on* methods are how subclasses report drawn, deleted, moved or
 * clicked objects.
 */
using System.Drawing;
using System.Windows.Forms;
using IRImageView.DrawIRObj;

namespace IRImageView
{
    public delegate void IRObjEventHandler(object sendr, IRDrawBaseObj obj);

    /// <summary>
    /// 可获得焦点的 PictureBox，保存图像和绘制状态
    /// </summary>
    public class BaseEditView : PictureBox
    {
        protected Pen paint;
        protected Color drawIRobjColor = Color.Lime;
        protected int iRImageWith;
        protected int irImageHight;
        protected int maxDrawObjLength = 0; //0 不限制
        protected bool updataObj;
        protected IRObjType mDrawmode = IRObjType.None;
        protected IRObjShowType showIrObjType = IRObjShowType.All;
        protected RectangleF IrImageRect; //图像在控件上的区域
        protected ShowTempObj mouseTemp;
        protected ImageShowType imageShowType = ImageShowType.IrImage;
        protected bool showDrawObj = true;
        protected Bitmap iRImage;
        protected bool doubleLock = true;
        protected bool enableKeyDown = true;

        public event IRObjEventHandler onDrawOverEvent;
        public event IRObjEventHandler onDeleteObjEvent;
        public event IRObjEventHandler onMoveObjEvent;
        public event IRObjEventHandler onClickObjEvent;

        public BaseEditView()
        {
            // Selectable and TabStop let the control take keyboard focus, which a plain PictureBox
            // does not, so key events can reach it.
            this.SetStyle(ControlStyles.Selectable, true);
            this.TabStop = true;
            this.SizeMode = PictureBoxSizeMode.Zoom;
        }

        /// <summary>
        /// 绘制模式，工具栏设置，鼠标放开后回到 None
        /// </summary>
        public IRObjType DrawMode
        {
            get { return mDrawmode; }
            set { mDrawmode = value; }
        }

        /// <summary>
        /// 图像按比例缩放到控件内并居中
        /// </summary>
        protected void getZoomScale(int width, int height, ref RectangleF rect)
        {
            // With no known image size the method returns and leaves rect unchanged, which also
            // avoids dividing by zero.
            if (iRImageWith <= 0 || irImageHight <= 0) return;
            // The smaller ratio keeps the aspect ratio. For example, a 320x240 image in a 640x400
            // control gives min(2, 1.667) = 1.667, so the rect is 533.3x400 at X 53.3, Y 0.
            float scale = System.Math.Min(width * 1f / iRImageWith, height * 1f / irImageHight);
            rect.Width = iRImageWith * scale;
            rect.Height = irImageHight * scale;
            rect.X = (width - rect.Width) / 2;
            rect.Y = (height - rect.Height) / 2;
        }

        // 方向键交给 OnKeyDown
        protected override bool IsInputKey(Keys keyData)
        {
            // Masking with KeyCode drops modifier bits, so Shift+Left counts as Left. Without this
            // override, the arrow keys would move focus instead of reaching OnKeyDown.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected void onDrawOver(IRDrawBaseObj obj)
        {
            // The event is raised only when there are subscribers, and the sender is always this
            // control.
            if (onDrawOverEvent != null) onDrawOverEvent(this, obj);
        }

        protected void onDeleteObj(IRDrawBaseObj obj)
        {
            if (onDeleteObjEvent != null) onDeleteObjEvent(this, obj);
        }

        protected void onMoveObj(IRDrawBaseObj obj)
        {
            if (onMoveObjEvent != null) onMoveObjEvent(this, obj);
        }

        protected void onClickObj(IRDrawBaseObj obj)
        {
            if (onClickObjEvent != null) onClickObjEvent(this, obj);
        }
    }
}
