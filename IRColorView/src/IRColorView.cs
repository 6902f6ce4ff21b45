/*
 * Draws a WPF histogram of pixel counts per temperature across the library's span from RectMinTemp
 * to RectMaxTemp. The bars are narrow and colored from the active palette, with count labels on
 * the left, the min and max temperatures below, and translucent shading for each enabled isotherm
 * object. setIRLibrary hooks the library's events: opening a file, a span change or a unit change
 * rebuilds the bars through updateColor, a palette change only recolors them, and an isotherm
 * change only repaints. Dragging moves isotherm limits, and a resting pointer shows a tooltip.
 * updateColor indexes colorList, so a palette event must have set it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IRMeterLibrary;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Globalization;

namespace IRColorView
{
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "PART_Text", Type = typeof(TextBlock))]
    public class IRColorView : Control
    {
        /// <summary>
        /// Popup and text block from the template. The mouse-move handler uses both, so the
        /// template must provide them.
        /// </summary>
        private Popup _popup;
        private TextBlock _textBlock;
        /// <summary>
        /// Width of the widest count label, measured in updateColor; it sets the plot's left
        /// margin.
        /// </summary>
        private float maxLabelWidth = 0;
        /// <summary>
        /// Share of the height above paddingBottom given to the plot; 1.0 uses all of it.
        /// </summary>
        private float drawHeightRatio = 1.0f;
        /// <summary>
        /// Palette rows indexed as [index, 0..2] for red, green and blue, replaced on each palette
        /// event.
        /// </summary>
        private int[,] colorList;
        /// <summary>
        /// Number of count labels on the vertical axis.
        /// </summary>
        private int drawCount = 8;
        /// <summary>
        /// Plot area in pixels. ArrangeOverride sets its size and Y and puts X at 0, and
        /// updateColor then moves X right past the count labels.
        /// </summary>
        private System.Drawing.Rectangle drawRect = new System.Drawing.Rectangle();
        /// <summary>
        /// Every label OnRender draws: the min and max temperatures and the count labels, rebuilt
        /// by updateColor.
        /// </summary>
        private List<ColorTextObj> textlist = new List<ColorTextObj>();
        public IrImageLibrary irlib;
        private int paddingX = 2;
        private int paddingBottom = 10;

        /// <summary>
        /// Pixel counts represented by one vertical pixel of bar height.
        /// </summary>
        private double countsPerPixel;

        private System.Windows.Media.SolidColorBrush textBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 0, 0));
        /// <summary>
        /// Shared pen for the axes and bar outlines; OnRender sets its brush to Foreground each
        /// time.
        /// </summary>
        private System.Windows.Media.Pen paint = new System.Windows.Media.Pen(new SolidColorBrush(System.Windows.Media.Color.FromRgb(80, 82, 86)), 1.0);
        /// <summary>
        /// Size of the max-temperature label, width padded by 5 px. It reserves room at the right
        /// end of the temperature axis and below the plot.
        /// </summary>
        private System.Drawing.SizeF bottomTextSize;
        private List<ColorRect> colorRectlist = new List<ColorRect>();
        /// <summary>
        /// Which part of the selected isotherm the pointer grabbed; hitTestEqualTemp sets it, and
        /// the drag code reads it.
        /// </summary>
        private mousePosType mousePos = mousePosType.none;
        /// <summary>
        /// Isotherm under the pointer while hovering. It stays set through a drag until the button
        /// is released.
        /// </summary>
        private EqualTempObj selectEqobj = null;
        /// <summary>
        /// Copy taken at mouse down. A middle drag offsets from it, so the shifts of successive
        /// moves don't add up.
        /// </summary>
        private EqualTempObj mouseDownEqobj = null;
        /// <summary>
        /// Half-width in pixels of the zone around a limit that counts as grabbing it.
        /// </summary>
        private int grabZone = 5;
        /// <summary>
        /// Horizontal scale from updateColor; PointToTemp and TempToPoint both depend on it.
        /// </summary>
        private double pixelsPerDegree = 0;
        private int mouseDownX = 0;
        /// <summary>
        /// Bar whose tooltip is pending or shown; emptyRect stands for no bar.
        /// </summary>
        private ColorRect RectTip = new ColorRect();
        private ColorRect emptyRect = new ColorRect();
        /// <summary>
        /// Last position where the pointer was taken as moving, used to detect it resting.
        /// </summary>
        private int mouseX = 0;
        private int mouseY = 0;
        /// <summary>
        /// Pixel counts keyed by temperature text with one decimal; updateColor takes it from the
        /// library.
        /// </summary>
        private Dictionary<string, int> irTempColorStatistics = new Dictionary<string, int>();
        /// <summary>
        /// Raised on mouse up with the isotherm that was edited.
        /// </summary>
        public delegate void IrEqualTempViewUpdataEventHandler(uint fileHandle, string fileName, EqualTempObj eobj);
        public event IrEqualTempViewUpdataEventHandler onIrEqualTempUpdata;

        /// <summary>
        /// Unit code from the picture box, passed to IR_Tools.TempToString for every temperature
        /// label.
        /// </summary>
        int tempType;

        private enum mousePosType
        {
            none, left, right, middle
        }

        static IRColorView()
        {
            // Points the control at its default style keyed by this type, which supplies the
            // template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IRColorView), new FrameworkPropertyMetadata(typeof(IRColorView)));
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _popup = Template.FindName("PART_Popup", this) as Popup;
            _textBlock = Template.FindName("PART_Text", this) as TextBlock;
        }
     
        /// <summary>
        /// Runs on every arrange, so a resize rescales the plot and rebuilds the bars.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {

            // Until a histogram exists, bottomTextSize stays zero, so the plot reaches the bottom
            // of the control.
            if (irlib != null && irlib.ColorStatisticsMaxNumber > 0)
            {
                string rectMaxTempstr = IR_Tools.TempToString(irlib.RectMaxTemp, tempType);
                bottomTextSize = MeasureTextWidth(rectMaxTempstr, this.FontSize, "Arial");
            }

            int w = (int)arrangeBounds.Width;
            int h = (int)((arrangeBounds.Height - paddingBottom) * drawHeightRatio);

            drawRect.X = 0;
            // Leaves room below the plot for the temperature labels. Height 110 and label height
            // 16 give h = 100, Y = -6 and Bottom = 94. X goes back to 0 on every arrange, and
            // updateColor sets the left margin again.
            drawRect.Y = (int)arrangeBounds.Height - h - (int)bottomTextSize.Height;
            drawRect.Width = w;
            drawRect.Height = h;

            if (irlib != null && irlib.ColorStatisticsMaxNumber > 0)
                updateColor();
            return base.ArrangeOverride(arrangeBounds);

        }

        /// <summary>
        /// Draws the background and border, then the labels, axes and bars, and the isotherm
        /// shading last so it tints over the bars.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Aliased edges keep the 1 px axes and bar outlines sharp.
            this.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            drawingContext.DrawRectangle(this.Background, new System.Windows.Media.Pen(this.BorderBrush, this.BorderThickness.Left), new Rect(new System.Windows.Size(this.ActualWidth, this.ActualHeight)));

            if (irlib != null && irlib.ColorStatisticsMaxNumber > 0)
            {
                FormattedText formattedText;
                foreach (ColorTextObj c in textlist)
                {
                    formattedText = new FormattedText(c.Text, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("Arial"), this.FontSize, this.Foreground);
                    drawingContext.DrawText(formattedText, c.point);
                }
                paint.Brush = this.Foreground;
                // Vertical axis 2 px left of the plot. The horizontal axis stops where the
                // max-temperature label begins.
                drawingContext.DrawLine(paint, new Point(drawRect.X - 2, drawRect.Y + paddingBottom), new Point(drawRect.X - 2, drawRect.Bottom));
                drawingContext.DrawLine(paint, new Point(drawRect.X - 2, drawRect.Bottom), new Point(drawRect.Right - bottomTextSize.Width, drawRect.Bottom));
                foreach (ColorRect cb in colorRectlist)
                {
                    drawingContext.DrawRectangle(new System.Windows.Media.SolidColorBrush(cb.IrColor), paint, cb.IrColorRect);
                }
            }

          

            if (irlib != null)
            {
                for (int i = 0; i < irlib.EqualTempObjCount; i++)
                {
                    EqualTempObj eqobj = irlib.GetEqualTempObj(i);
                    if (eqobj.Enable)
                    {
                        // Shading always spans from the control's top to the plot's bottom edge;
                        // only the horizontal extent depends on the mode. A threshold outside the
                        // level span gives width 0, as a Rect's width can't be negative.
                        Rect shadeRect = new Rect();
                        shadeRect.Y = 0;
                        shadeRect.Height = drawRect.Bottom;
                        switch (eqobj.Mode)
                        {
                            case EqualTempObj.EqualMode.lestEqual://小于等于
                                // Covers from Temp1 to the right end of the temperature axis,
                                // which sits bottomTextSize.Width short of drawRect's right edge.
                                shadeRect.Width = Math.Max(0, drawRect.Width - pixelsPerDegree * (eqobj.Temp1 - irlib.RectMinTemp) - bottomTextSize.Width);
                                shadeRect.X = drawRect.X + pixelsPerDegree * (eqobj.Temp1 - irlib.RectMinTemp);
                                break;
                            case EqualTempObj.EqualMode.Middle:  //区间
                                // Pixel offsets are truncated to whole pixels; the shading covers
                                // Temp1 to Temp2.
                                double ax = (int)(pixelsPerDegree * (eqobj.Temp1 - irlib.RectMinTemp));
                                shadeRect.X = drawRect.X + ax;
                                shadeRect.Width = Math.Max(0, (int)(pixelsPerDegree * (eqobj.Temp2 - irlib.RectMinTemp) - ax));
                                break;
                            case EqualTempObj.EqualMode.MoreEqual:   //大于等于
                                // Covers from the left end of the axis up to Temp2.
                                shadeRect.X = drawRect.X;
                                shadeRect.Width = Math.Max(0, (int)(pixelsPerDegree * (eqobj.Temp2 - irlib.RectMinTemp)));
                                break;
                        }
                        // About 30% opacity, so the bars stay visible under the shading.
                        byte alpha = 75;
                        SolidColorBrush sBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(alpha, eqobj.Color.R, eqobj.Color.G, eqobj.Color.B));
                        drawingContext.DrawRectangle(sBrush, null, shadeRect);
                    }
                }
            }
        }

        #region 控件API接口
        /// <summary>
        /// 添加自定义温度
        /// </summary>
        public void AddEqualTemp(EqualTempObj obj)
        {
            // Forwarded only once setIRLibrary has set irlib; before that the object is dropped.
            if (irlib != null)
                irlib.AddEqualTemp(obj);
        }
        /// <summary>
        /// 修改等温请注意【传入的索引只有等温不为空的】
        /// </summary>
        public void UpataEqualTemp(int index, bool enable, float temp1, float temp2, System.Windows.Media.Color color, EqualTempObj.EqualMode mode)
        {
            if (irlib != null)
            {
                // FromArgb with three arguments gives an opaque color, so the alpha of the WPF
                // color is not passed on.
                System.Drawing.Color cb = System.Drawing.Color.FromArgb(color.R, color.G, color.B);
                irlib.UpataEqualTemp(index, enable, temp1, temp2, cb, mode);
            }
        }
        /// <summary>
        /// 更新等温区域阈值定义
        /// </summary>
        public void UpataEqualTemp()
        {
            if (irlib != null)
                irlib.UpataEqualTemp();
        }
        public EqualTempObj GetEqualTempObj(int index)
        {
            // Returns null while no library is set.
            if (irlib != null)
                return irlib.GetEqualTempObj(index);
            else
                return null;
        }
        /// <summary>
        /// 自定义等温区域个数
        /// </summary>
        public int EqualTempObjCount
        {
            get
            {
                if (irlib != null)
                    return irlib.EqualTempObjCount;
                else
                    return 0;
            }
        }
        #endregion

        #region 逻辑方法
        //图像库
        public void setIRLibrary(IRImageView.IRPictureBoxLibrary pictureBoxLibrary)
        {
            // 先移除上一个库的事件
            if (irlib != null)
            {
                irlib.IrColorUpdata -= irLib_IrColorUpdata;
                irlib.IrEqualTempUpdata -= irLib_IrEqualTempUpdata;
                irlib.IrOpenEvent -= irLib_IrOpenEvent;
                irlib.IrLevelSpanEvent -= irLib_IrLevelSpanEvent;
            }
            // Subscribes to the four library events that drive rebuilding, recoloring and
            // repainting.
            this.irlib = pictureBoxLibrary.IRImageLibrary;
            irlib.IrColorUpdata += irLib_IrColorUpdata;
            irlib.IrEqualTempUpdata += irLib_IrEqualTempUpdata;
            irlib.IrOpenEvent += irLib_IrOpenEvent;
            irlib.IrLevelSpanEvent += irLib_IrLevelSpanEvent;
            // Removing the handler first leaves one subscription when the same picture box is
            // passed again.
            pictureBoxLibrary.onTempUnitEvent -= pictureBoxLibrary_onTempUnitEvent;
            pictureBoxLibrary.onTempUnitEvent += pictureBoxLibrary_onTempUnitEvent;
        }
        void pictureBoxLibrary_onTempUnitEvent(object sendr, IRImageView.TempType type)
        {
            // Stores the unit, then rebuilds so every label is formatted in it.
            tempType = (int)type;

            if (irlib != null)
            {
                updateColor();
            }
               
        }

        void irLib_IrLevelSpanEvent(uint fileHandle, string fileName, float maxTemp, float minTemp)
        {
            // A new span changes the scale and the bands, so everything is rebuilt.
            if (irlib != null)
                updateColor();
        }
        //open IR
        void irLib_IrOpenEvent(uint fileHandle, string fileName)
        {
            if (irlib != null)
            {
                updateColor();
            }
        }
        //color update
        private void updateColor()
        {
            // Rebuilds all that depends on the span and histogram: the temperature labels, the
            // scale, the bars and the count labels. It uses drawRect as ArrangeOverride last sized
            // it.
            colorRectlist.Clear();
            this.textlist.Clear();
            irTempColorStatistics.Clear();
            string maxTxt = IR_Tools.TempToString(irlib.RectMaxTemp, tempType);
            string minTxt = IR_Tools.TempToString(irlib.RectMinTemp, tempType);
            ColorTextObj maxText = new ColorTextObj();
            maxText.Text = maxTxt;
            // Both temperature labels use drawRect.X as it stands before the left margin is
            // recomputed further down.
            maxText.point = new Point((int)(drawRect.Right - bottomTextSize.Width), drawRect.Bottom);
            this.textlist.Add(maxText);
            ColorTextObj minText = new ColorTextObj();
            minText.Text = minTxt;
            minText.point = new Point(drawRect.X, drawRect.Bottom);
            this.textlist.Add(minText);


            // The temperature axis is the plot width less the room kept for the max label.
            double drawwidth = drawRect.Width - bottomTextSize.Width;
            double tempwidth = irlib.RectMaxTemp - irlib.RectMinTemp;
            // A drawwidth of 300 over a span of 20 to 50 gives 10 px per degree. Equal min and max
            // make this double division infinite rather than throwing.
            pixelsPerDegree = drawwidth / tempwidth;

            int colorGap = 2;
            int colorWidth = 5;
            int colorPitch = colorWidth + colorGap;
            // Fractional bar count, and the loop runs while i stays below it. 300 / 7 is about
            // 42.9, giving 43 bars, the last one ending at 299.
            double colorCount = drawwidth / colorPitch;

            irTempColorStatistics = irlib.AdTempList;
            for (int i = 0; i < colorCount; i++)
            {
                ColorRect rect = new ColorRect();

                // A band runs from the temperature at its left pixel to 0.1 below the next band's
                // start, so neighbouring bands don't both count the same 0.1 step.
                float startTemp = this.PointToTemp(drawRect.Left + i * colorPitch);
                float endTemp = this.PointToTemp(drawRect.Left + (i + 1) * colorPitch) - 0.1f;
                
                // Adds the count of each 0.1-degree step whose "F1" text is a key of the map;
                // missing keys add nothing.
                for (float t = startTemp; t <= endTemp; t += 0.1f)
                {
                    if (irTempColorStatistics.ContainsKey(t.ToString("F1")))
                    {
                        rect.irADCount += irTempColorStatistics[t.ToString("F1")];
                    }
                }
                // Each bar takes its color from the palette entry for its start temperature.
                int colorIndex = irlib.TempToColorIndex(startTemp);
                int r = colorList[colorIndex, 0];
                int g = colorList[colorIndex, 1];
                int b = colorList[colorIndex, 2];
                rect.IrColor = System.Windows.Media.Color.FromArgb(255, (byte)r, (byte)g, (byte)b);
                rect.irColorIndex = colorIndex;
                rect.StartTemp = startTemp;
                rect.EndTemp = endTemp;
                rect.No = i;

                colorRectlist.Add(rect);
            }
            if (colorRectlist.Count != 0)
            {
                // Tallest count plus 10% headroom, truncated; a tallest count of 1000 gives 1100.
                int maxAd = (int)(colorRectlist.OrderBy(o => o.irADCount).Last().irADCount * 1.1f);
                // 1100 counts over 160 usable pixels gives 6.875 counts per pixel.
                countsPerPixel = maxAd / (drawRect.Height - bottomTextSize.Height);
                // The usable height is split into drawCount slots, with each count label at the
                // middle of its slot and i = 0 at the bottom. With 160 px and 8 slots, ad is 20,
                // and the lowest label sits 150 px below drawRect.Y, marking 10 * countsPerPixel
                // counts.
                double ad = ((drawRect.Height - bottomTextSize.Height) * 1.0 / drawCount);
                // Text of the top label, the widest number. It is measured only to set the left
                // margin: with ad 20 and 8 slots, 150 * 6.875 gives 1031.
                String max = String.Concat((int)(((ad * (drawCount - 1)) + (ad / 2)) * countsPerPixel));
                System.Drawing.SizeF c = this.MeasureTextWidth(max, this.FontSize, "Arial");
                this.maxLabelWidth = c.Width;
                // The plot starts after the widest label plus paddingX on each side.
                this.drawRect.X = (int)(this.paddingX * 2 + maxLabelWidth);
                for (int i = 0; i < drawCount; i++)
                {
                    ColorTextObj tobj = new ColorTextObj();
                    // Offset below drawRect.Y for label i; the top label, i = drawCount - 1, sits
                    // ad / 2 down.
                    double tbtm = (ad * (drawCount - 1 - i)) + (ad / 2);
                    tobj.Text = String.Concat((int)(((ad * i) + (ad / 2)) * countsPerPixel));
                    System.Drawing.SizeF tc = this.MeasureTextWidth(tobj.Text, this.FontSize, "Arial");
                    // Right-aligned to the plot's left edge; the 5 px that MeasureTextWidth adds
                    // leaves a gap.
                    tobj.point = new Point(drawRect.X - (int)tc.Width, ((int)(tbtm + drawRect.Y)));
                    // Labels at or above the control's top edge are not added.
                    if (tobj.point.Y > 0) this.textlist.Add(tobj);
                }

                for (int i = 0; i < colorCount; i++)
                {
                    // Pixels per count, the reciprocal of countsPerPixel. Bars grow upward from
                    // drawRect's bottom edge.
                    double h = (((drawRect.Height - bottomTextSize.Height) * 1.0) / maxAd);
                    // Bars were added in order of No, so this finds the bar created at step i.
                    ColorRect rect = colorRectlist.Find(o => o.No == i);

                    // Bar height in pixels: with 160 px for 1100 counts, a count of 550 gives 80
                    // px.
                    double he = (h * rect.irADCount);
                    rect.IrColorRect = new Rect(drawRect.X + (i * colorPitch), 
                        (int)(drawRect.Top + drawRect.Height - he),
                        colorWidth,
                        (int)he);
                }
            }
            // Positions change here but are drawn only in OnRender, hence the repaint.
            this.InvalidateVisual();
        }

        void irLib_IrEqualTempUpdata(uint fileHandle, string fileName, EqualTempObj eobj)
        {
            // Shading is computed in OnRender, so a repaint is enough.
            this.InvalidateVisual();
        }
        //改变颜色lib
        void irLib_IrColorUpdata(uint fileHandle, string fileName, int colorIndex, int[,] colorArr)
        {
                // Bar geometry stays; only the fill colors are refreshed from each bar's stored
                // palette row. Later rebuilds read the new array.
                colorList = colorArr;
                foreach (ColorRect c in colorRectlist)
                {
                    int r = colorList[c.irColorIndex, 0];
                    int g = colorList[c.irColorIndex, 1];
                    int b = colorList[c.irColorIndex, 2];
                    c.IrColor = System.Windows.Media.Color.FromRgb((byte)r, (byte)g, (byte)b);
                }
                this.InvalidateVisual();
        }
        #endregion
        #region 事件
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // A drag starts only if hovering has already selected an isotherm; pressing anywhere
            // else starts nothing.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (selectEqobj != null)
                {
                    mouseDownX = (int)e.GetPosition(this).X;
                    mouseDownEqobj = (EqualTempObj)selectEqobj.Clone();
                }
            }
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (selectEqobj != null)
            {
                // Reports the edited isotherm and has the library recompute it. Clearing the
                // selection makes the next move hit-test again.
                if (onIrEqualTempUpdata != null) onIrEqualTempUpdata(irlib.FileHandle, irlib.FileName, selectEqobj);

                irlib.UpataEqualTemp();
                selectEqobj = null;
            }
        }
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            // Any move closes the tooltip; it reopens only once the pointer rests again.
            _popup.IsOpen = false;

            Point ptmp = e.GetPosition(this);
            // Only the area right of the plot's left edge and above its bottom reacts; elsewhere
            // the selection and cursor are left as they are.
            if (irlib != null && ptmp.X > drawRect.X && ptmp.Y < drawRect.Bottom)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (selectEqobj != null)
                    {
                        switch (selectEqobj.Mode)
                        {
                            case EqualTempObj.EqualMode.lestEqual:
                                // One-limit modes move their single limit freely.
                                selectEqobj.Temp1 = PointToTemp(ptmp.X);
                                break;
                            case EqualTempObj.EqualMode.MoreEqual:
                                selectEqobj.Temp2 = PointToTemp(ptmp.X);
                                break;
                            case EqualTempObj.EqualMode.Middle:
                                switch (mousePos)
                                {
                                    case mousePosType.left:
                                        float t1 = PointToTemp(ptmp.X);
                                        // Keeps the limits at least 0.1 degree apart; a move that
                                        // would cross is ignored, and the limit stays where it
                                        // was.
                                        if (t1 < selectEqobj.Temp2 - 0.1)
                                            selectEqobj.Temp1 = t1;
                                        break;
                                    case mousePosType.right:
                                        float t2 = PointToTemp(ptmp.X);
                                        if (t2 > selectEqobj.Temp1 + 0.1)
                                            selectEqobj.Temp2 = t2;
                                        break;
                                    case mousePosType.middle:
                                        // Shifts both press-time limits by the temperature moved
                                        // since the press. A press at 30.0 moved to 32.5 turns
                                        // 25/35 into 27.5/37.5.
                                        float curMouseTemp = PointToTemp(ptmp.X);
                                        float mouseDownTemp = PointToTemp(mouseDownX);
                                        float tp1 = mouseDownEqobj.Temp1 + (curMouseTemp - mouseDownTemp);
                                        float tp2 = mouseDownEqobj.Temp2 + (curMouseTemp - mouseDownTemp);
                                        // When the shift would leave the span, only that limit is
                                        // pinned to the span's end; the other keeps its last
                                        // value.
                                        if (tp1 < irlib.RectMinTemp)
                                        {
                                            selectEqobj.Temp1 = irlib.RectMinTemp;
                                        }
                                        else if (tp2 > irlib.RectMaxTemp)
                                        {
                                            selectEqobj.Temp2 = irlib.RectMaxTemp;
                                        }
                                        else
                                        {
                                            selectEqobj.Temp1 = tp1;
                                            selectEqobj.Temp2 = tp2;
                                        }

                                        break;
                                }
                                break;
                        }
                        this.InvalidateVisual();
                    }
                }
                else
                {
                    selectEqobj = null;
                    // The first enabled isotherm, in library order, with a grab zone or interior
                    // at x wins.
                    for (int i = 0; i < irlib.EqualTempObjCount; i++)
                {
                        selectEqobj = this.hitTestEqualTemp(irlib.GetEqualTempObj(i), (int)ptmp.X);
                        if (selectEqobj != null)
                        {
                            break;
                    }
                }
                    if (selectEqobj == null)
                    {
                        this.mousePos = mousePosType.none;
                        this.Cursor = System.Windows.Input.Cursors.Arrow;
                    }


                    // The pointer counts as resting when it moved under 5 px on both axes since
                    // the stored position; otherwise the position is stored and the tooltip waits.
                    if (Math.Abs(mouseX - ptmp.X) < 5 && Math.Abs(mouseY - ptmp.Y) < 5)
                    {
                        Point pt = new Point((int)ptmp.X, (int)ptmp.Y);
                        // The tooltip takes two resting events. The first finds the band under the
                        // pointer; the next opens the popup if the pointer is still inside it.
                        // With no band hit, RectTip falls back to emptyRect.
                        if (!IsPointIn(RectTip.IrColorRect, pt))
                        {
                            RectTip = emptyRect;
                            foreach (ColorRect c in colorRectlist)
                            {
                                if (IsPointIn(c.IrColorRect, pt))
                                {
                                    RectTip = c;
                                }
                            }
                        }
                        else
                        {                          
                            this._textBlock.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(40, 41, 43));
                            this._textBlock.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(200, 200, 200));
                            // Shows the band's start and end temperatures in the current unit and
                            // its pixel count.
                            this._textBlock.Text = string.Format("T:{0}~{1}\r\nC:{2}",
                                IR_Tools.TempToString(RectTip.StartTemp, tempType),
                                IR_Tools.TempToString(RectTip.EndTemp, tempType),
                                RectTip.irADCount);
                            _popup.IsOpen = true;
                        }
                    }
                    else
                    {
                        mouseX = (int)ptmp.X;
                        mouseY = (int)ptmp.Y;
                        
                    }
                }
            }
        }

        /// <summary>
        /// Returns the isotherm if x falls in a limit's grab zone or, in Middle mode, between the
        /// limits. It also sets the cursor and mousePos. For Middle the left zone is tested first,
        /// so it wins where the zones overlap. Null or disabled objects return null and leave the
        /// cursor and mousePos alone.
        /// </summary>
        private EqualTempObj hitTestEqualTemp(EqualTempObj eqobj, int x)
        {
            EqualTempObj rt = null;
            if (eqobj != null && eqobj.Enable)
            {
                float p1 = this.TempToPoint(eqobj.Temp1);
                float p2 = this.TempToPoint(eqobj.Temp2);
                mousePos = mousePosType.none;
                switch (eqobj.Mode)
                {
                    case EqualTempObj.EqualMode.lestEqual:
                        // Each limit has a grab zone of grabZone px either side, edges included.
                        if (x >= p1 - grabZone && x <= p1 + grabZone)
                        {
                            this.Cursor = Cursors.SizeWE;
                            mousePos = mousePosType.left;
                            rt = eqobj;
                        }
                        else
                        {
                            this.Cursor = Cursors.Arrow;
                        }
                        break;
                    case EqualTempObj.EqualMode.MoreEqual:
                        if (x >= p2 - grabZone && x <= p2 + grabZone)
                        {

                            this.Cursor = Cursors.SizeWE;
                            mousePos = mousePosType.right;
                            rt = eqobj;
                        }
                        else
                        {
                            this.Cursor = Cursors.Arrow;
                        }
                        break;
                    case EqualTempObj.EqualMode.Middle:
                        if (x >= p1 - grabZone && x <= p1 + grabZone)
                        {
                            this.Cursor = Cursors.SizeWE;
                            mousePos = mousePosType.left;
                            rt = eqobj;
                        }
                        else if (x >= p2 - grabZone && x <= p2 + grabZone)
                        {

                            this.Cursor = Cursors.SizeWE;
                            mousePos = mousePosType.right;
                            rt = eqobj;
                        }
                        else if (x >= p1 && x <= p2)
                        {
                            this.Cursor = Cursors.SizeAll;
                            mousePos = mousePosType.middle;
                            rt = eqobj;
                        }
                        else
                        {
                            this.Cursor = Cursors.Wait;
                        }

                        break;
                }

            }
            return rt;
        }

        //显示坐标转换为温度
        private float PointToTemp(double x)
        {
            // Inverse of TempToPoint. With RectMinTemp 20, 10 px per degree and X 40, x = 90.3
            // gives 25.03.
            float t = (float)(this.irlib.RectMinTemp + (1.0 / pixelsPerDegree * (x - drawRect.X)));


            string text;

            if (t < irlib.RectMaxTemp)
            {
                // Adding 0.05 before the one-decimal text rounds upward: 25.03 becomes 25.08, then
                // 25.1.
                text = (t + 0.05f).ToString("F1");
                t = float.Parse(text);
                return t;
            }
            else
            {
                // Positions at or past the span's top return RectMaxTemp at one decimal; only this
                // end is clamped.
                text = irlib.RectMaxTemp.ToString("F1");
                t = float.Parse(text);
                return t;
            }
        }

        private float TempToPoint(float temp)
        {
            // With RectMinTemp 20, pixelsPerDegree 10 and drawRect.X 40, 25 degrees maps to 90.
            float p = (float)(pixelsPerDegree * (temp - this.irlib.RectMinTemp));
            return drawRect.X + p;
        }
        public static bool IsPointIn(Rect rect, Point pt)
        {
            // Edges count as inside, so a zero-sized rect contains only its corner point.
            if (pt.X >= rect.X && pt.Y >= rect.Y && pt.X <= rect.X + rect.Width && pt.Y <= rect.Y + rect.Height)
            {
                return true;
            }
            return false;
        }

        private System.Drawing.SizeF MeasureTextWidth(String text, double fontSize, String fontFamily)
        {
            FormattedText formattedText = new FormattedText(
                                    text,
                                    CultureInfo.InvariantCulture,
                                    FlowDirection.LeftToRight,
                                    new Typeface(fontFamily),
                                    fontSize,
                                    Brushes.Black);
            // The width includes trailing spaces plus 5 px of padding; the height is unpadded.
            return new System.Drawing.SizeF((float)formattedText.WidthIncludingTrailingWhitespace + 5, (float)formattedText.Height);
        }
        #endregion
    }
}
