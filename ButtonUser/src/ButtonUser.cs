/*
 * A Windows Forms button that paints itself. The mouse overrides record one of four states and
 * invalidate. OnPaint clears to BackColor, picks a draw routine from Enabled and the stored state,
 * then draws centred text over a light offset copy. Each state fills an inset rectangle with its
 * own brush and overlays BackgroundImage or ChickImage, scaled to a size set for that state.
 * Brushes and temporary bitmaps are made on each paint and disposed in using blocks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ButtonUser
{
    /// <summary>
    /// 自定义按钮控件
    /// </summary>
    public class ButtonUser: Button
    {
        public ButtonUser()
        {
            InitializeComponent();
            // Matches the DefaultValue attribute on GradientColor, so the designer treats this
            // colour as unchanged and does not serialize it.
            gradientColor = Color.FromArgb(226, 251, 255);
            // Without UserPaint the system draws the button itself and the custom OnPaint
            // rendering is not used.
            this.SetStyle(ControlStyles.UserPaint, true); //改变最优化的绘制方式
            base.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Values are only compared for equality. OnPaint writes mouseCancel whenever Enabled is
        /// false, and once enabled again that value falls to the resting branch until a mouse event
        /// changes it.
        /// </summary>
        private enum ButtonState
        {
            mouseCancel=0,  //不可用状态
            mouseEnter,    //鼠标移入控件
            mouseDown,   //鼠标点击
            mouseLeave, //鼠标离开控件
        };

        /// <summary>
        /// Starts at the default value 0, mouseCancel, which an enabled control paints as the
        /// resting look.
        /// </summary>
        private ButtonState buttonState;//控件状态
        private Image chickimage;//点击时的图
        private Color gradientColor;

        
        #region 自定义属性

        /// <summary>
        /// 设置自定义颜色
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "226, 251, 255")]
        [Description(" 定义按钮背景渐变色")]
        public Color GradientColor
        {
            get
            {
                return gradientColor;
            }
            set
            {
                // Invalidate runs only on a real change, so assigning the same colour causes no
                // repaint.
                if (!gradientColor.Equals(value))
                {
                    gradientColor = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// 点击时的图像
        /// </summary>
        [Description("点击时的图像")]
        [DefaultValue(typeof(Image), null)]
        public Image ChickImage
        {
           get
           {
             return chickimage;
           }
            // No Invalidate here, so a new image appears at the next repaint while pressed.
            set
            {
             chickimage = value;
            }
        }
        #endregion
        #region 改写事件

        /// <summary>
        /// 在鼠标移动到控件时发生
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            // The state is set before Invalidate because the repaint is queued and OnPaint reads
            // the field when it runs.
            buttonState = ButtonState.mouseEnter;
            this.Invalidate();
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// 在单击鼠标时发生
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            buttonState = ButtonState.mouseDown;
            this.Invalidate();
            // Click is raised by the base Button on release over the control.
            base.OnMouseDown(mevent);
        }

        /// <summary>
        /// 在鼠标放开时发生
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            // Base runs first so Button finishes its release handling before the state changes.
            base.OnMouseUp(mevent);
            // 松开时仍在控件上则恢复移入状态
            buttonState = ClientRectangle.Contains(mevent.Location) ? ButtonState.mouseEnter : ButtonState.mouseLeave;
            this.Invalidate();//重绘控件
        }

        /// <summary>
        /// 在鼠标移出时发生
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            buttonState = ButtonState.mouseLeave;
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// 重绘控件
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            // ReturnRectangle leaves a 1-pixel margin, and this fill is what shows there. For a
            // 75x23 button the state fill covers (1,1,73,21), so column 74 and row 22 keep
            // BackColor.
            using (Brush brush = new SolidBrush(this.BackColor))
                pevent.Graphics.FillRectangle(brush, pevent.ClipRectangle);
            // Enabled is tested first so the disabled look overrides any recorded mouse state.
            if (this.Enabled == false)
            {
                buttonState = ButtonState.mouseCancel;
                DrawButton_mouseCancel(pevent.Graphics);
            }
            else if (buttonState==ButtonState.mouseEnter)
            {
                DrawButton_mouseEnter(pevent.Graphics);
            }
            else if (buttonState == ButtonState.mouseDown)
            {
                DrawButton_mouseDown(pevent.Graphics);
            }
            else
            {
                DrawButton_mouseLeave(pevent.Graphics);
            }
            DrawLine(pevent.Graphics);//画控件边框
            DrawString(pevent.Graphics);//画控件文本
         }
        #endregion
        #region 辅助方法
        /// <summary>
        /// 生成背景矩形
        /// </summary>
        private Rectangle ReturnRectangle()
        {
            return new System.Drawing.Rectangle
                (
                    1,
                    1,
                   this.Width - 2,
                   this.Height - 2
                );
        }

        /// <summary>
        /// 返回控件在禁用状态下的笔刷
        /// </summary>
        private Brush ReturnCancelBrush()
        {
            return new System.Drawing.SolidBrush
                (
                   Color.FromArgb(230, 230, 230)
                );
        }

        /// <summary>
        /// 返回控件移进或按击的状态的笔刷
        /// </summary>
        private Brush ReturnMoveBrush()
        {
            return new System.Drawing.SolidBrush(gradientColor);
        }

        /// <summary>
        /// 返回控件在各的背景笔刷
        /// </summary>
        private Brush ReturnBrush()
        {
            // The gradient's bounds are the whole client area, running white at the top to
            // gradientColor at the bottom, while the fill itself is inset by one pixel.
            return new System.Drawing.Drawing2D.LinearGradientBrush(
                   this.ClientRectangle,
                                    Color.White,
                                    gradientColor,
                                    System.Drawing.Drawing2D.LinearGradientMode.Vertical
                                );

        }

        /// <summary>
        /// 绘制控件禁用状态下的绘制
        /// </summary>
        private void DrawButton_mouseCancel(Graphics graphics)
        {
           using (Brush brush = ReturnCancelBrush())
               graphics.FillRectangle(brush, ReturnRectangle());
            if (this.BackgroundImage != null)
            {
                // The scaled copy is greyed in place and ToGray returns the same object, so this
                // using disposes it after drawing and BackgroundImage itself stays unchanged.
                using (Bitmap bit = new Bitmap(BackgroundImage, Width - 1, Height - 1))
                    graphics.DrawImage(ToGray(bit), 0, 0);
            }
         }

        /// <summary>
        /// 图片灰色
        /// </summary>
        private Bitmap ToGray(Bitmap bmp)
        {
            // Runs on every disabled repaint, and its per-pixel GetPixel and SetPixel calls grow
            // with the button's area.
            for (int i = 0; i < bmp.Width; i++)
            {
                for (int j = 0; j < bmp.Height; j++)
                {
                    //获取该点的像素的RGB的颜色
                    Color color = bmp.GetPixel(i, j);
                    //利用公式计算灰度值
                    int gray = (int)(color.R * 0.3 + color.G * 0.59 + color.B * 0.11);
                    // The pixel's alpha is kept, so transparent parts stay transparent.
                    Color newColor = Color.FromArgb(color.A, gray, gray, gray);
                    bmp.SetPixel(i, j, newColor);
                }
            }
            // Returns the same bitmap it was given, not a new one.
            return bmp;
        }

        /// <summary>
        /// 绘制控件在鼠标离开时的状态
        /// </summary>
        private void DrawButton_mouseLeave(Graphics graphics)
        {
            using (Brush brush = ReturnBrush())
                graphics.FillRectangle(brush, ReturnRectangle());
            if (this.BackgroundImage != null)
            {
                // Scaled one pixel larger than the control and drawn at the origin, so the image
                // covers the edges and the excess is clipped.
                using (Bitmap bit = new Bitmap(BackgroundImage, Width + 1, Height + 1))
                    graphics.DrawImage(bit, 0, 0);
            }
        }

        /// <summary>
        /// 绘制控件在鼠标进入时的状态
        /// </summary>
        private void DrawButton_mouseEnter(Graphics graphics)
        {
            using (Brush brush = ReturnMoveBrush())
                graphics.FillRectangle(brush, ReturnRectangle());
            if (this.BackgroundImage != null)
            {
                // Scaled 4 pixels smaller and drawn at (2,2), leaving a 2-pixel border of the
                // hover colour around the image.
                using (Bitmap bit = new Bitmap(BackgroundImage, Width - 4, Height - 4))
                    graphics.DrawImage(bit, 2, 2);
            }
        }

        /// <summary>
        /// 绘制控件点击时的状态
        /// </summary>
        private void DrawButton_mouseDown(Graphics graphics)
        {
            // The pressed look shares the disabled grey brush.
            using (Brush brush = ReturnCancelBrush())
                graphics.FillRectangle(brush, ReturnRectangle());
            if (chickimage != null)
            {
                // In the pressed state ChickImage is stretched to the full control size and
                // BackgroundImage is not drawn.
                using (Bitmap bit = new Bitmap(chickimage, Width, Height))
                    graphics.DrawImage(bit, 0, 0);
            }
        }

        /// <summary>
        /// 绘制控件边框
        /// </summary>
        private void DrawLine(Graphics graphics)
        {
      
        }

        /// <summary>
        /// 绘制按钮名称
        /// </summary>
        private void DrawString(Graphics graphics)
        {   
         //获取绘制string的字体
            Font font = this.Font; 
            //计算绘制文本需要的长度
            SizeF sizeF = graphics.MeasureString(this.Text, font); 

            // Centres the text. With Width 75 and a measured width of 40, (75-40)/2 = 17.5, which
            // Convert.ToInt16 rounds to even, giving 18. With Height 23 and a text height of 13,
            // the result is 5 + 1 = 6.
            System.Drawing.Point point = new Point
                 (
                    Convert.ToInt16((Width - sizeF.Width) / 2),
                    Convert.ToInt16((Height - sizeF.Height) / 2 + 1)
                 );
            // The shadow is offset one pixel right and one pixel down from the main text.
            System.Drawing.Point shadowPoint = new Point
                (
                    Convert.ToInt16((Width - sizeF.Width) / 2 + 1),
                    Convert.ToInt16((Height - sizeF.Height) / 2 + 2)
                );
          
            // The shadow is drawn first so the ForeColor text lands on top of it.
            using (Brush brush = new SolidBrush(Color.FromArgb(230,230,230)))
                graphics.DrawString(this.Text, font, brush, shadowPoint);
            using (Brush brush = new SolidBrush(this.ForeColor))
                graphics.DrawString(this.Text, font, brush, point);
        }

        #endregion
        #region 附加函数
        /// <summary>
        /// 附加函数
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is the Container created in InitializeComponent, and it is disposed only
            // on the explicit disposing path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

        }
        #endregion
    }
    }
