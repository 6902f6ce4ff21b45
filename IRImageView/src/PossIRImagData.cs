/*
 * A WinForms image control that keeps four lists of measurement shapes (points, lines, rectangles
 * and point-to-point segments) over an IR image, and lets the user create, select, drag, nudge,
 * lock and delete them. Mouse events turn control pixels into image coordinates through
 * IrImageRect and pass them to MousePoss. A left press either hit-tests with containsObj or, while
 * mDrawmode is set, creates and registers a new shape through AddDrawObj. A left drag moves the
 * selection through possSelectObj, and release returns to selection mode. Two references are
 * shared: selectobj is the hover or drag target, and clickObj is the last pressed shape, which
 * keys and parameter setters act on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IRImageView.DrawIRObj;
using System.Windows.Forms;
using System.Drawing;

namespace IRImageView
{
    /// <summary>
    /// Shape edits report through onDrawOver (add), onDeleteObj (remove), onClickObj (press) and
    /// onMoveObj (drag or key move). ClearObj and ClearAllObj only set updataObj and fire no
    /// callback or repaint.
    /// </summary>
    public class PossIRImagData : BaseEditView
    {
        /// <summary>
        /// Last key handed out. AddDrawObj increments it before each assignment, so keys start at 1
        /// and the keys this control assigns are distinct even across removals, which Equals in
        /// IRDrawBaseObj relies on to tell shapes apart.
        /// </summary>
        protected int keyid = 0;

        /// <summary>
        /// One list per shape type. The list properties below hand out these same instances, so
        /// outside code that edits them changes what this control hit-tests and moves.
        /// </summary>
        protected List<IRPointObj> irPoitList;
        protected List<IRLineObj> irLineList;
        protected List<IRRectObj> irRectList;
        protected List<IRPointToPointObj> irPointToPointList;

        /// <summary>
        /// Current hover or drag target. It is set by hit-testing on non-left mouse moves and on a
        /// left press, cleared by PossCursor when nothing unlocked is under the cursor, and read by
        /// possSelectObj and the double-click lock toggle.
        /// </summary>
        protected IRDrawBaseObj selectobj;
        /// <summary>
        /// Image coordinates of the left press that selected an existing shape; possSelectObj
        /// subtracts them from the current position to get the drag offset. A press that creates a
        /// shape sets them to 0.
        /// </summary>
        private float mouseDownX;
        private float mouseDownY;

        /// <summary>
        /// Control-pixel position of the last left press inside the image, used only to measure
        /// mouseMoveLength.
        /// </summary>
        private float screenDownX;
        private float screenDownY;
        private float mouseMoveLength;

        /// <summary>
        /// Last shape pressed with the left button. It becomes null after a press inside the image
        /// that hits nothing, or after its deletion. Arrow keys, Delete and setClickObjParameter
        /// act on it, and unlike selectobj it survives hovering elsewhere.
        /// </summary>
        protected IRDrawBaseObj clickObj;

        /// <summary>
        /// True after a press, or after a hover while focused; false after the mouse leaves.
        /// OnKeyDown ignores keys while it is false, so keys move shapes only between entering or
        /// pressing and leaving.
        /// </summary>
        private Boolean haveFocus = false;
        /// <summary>
        /// Extra switch for OnKeyDown, settable through PossKeyDown; it starts true.
        /// </summary>
        private Boolean possKeyDown = true;

        public PossIRImagData()
            : base()
        {
            initview();
        }

        /// <summary>
        /// Creates the outline pen from drawIRobjColor and the four empty lists. It is called once
        /// from the constructor, so the lists exist before any shape is added.
        /// </summary>
        private void initview()
        {
            paint = new Pen(drawIRobjColor);
            irPoitList = new List<IRPointObj>();
            irLineList = new List<IRLineObj>();
            irRectList = new List<IRRectObj>();
            irPointToPointList = new List<IRPointToPointObj>();

        }
        /// <summary>
        /// Scales the handle size, hands out the next key, and appends the shape to its type's list
        /// when the cap allows. It then names the shape if its Index is still 0 and fires
        /// onDrawOver. A maxDrawObjLength of 0 or less means no cap. When the cap is reached the
        /// shape is not stored, yet it still gets a key.
        /// </summary>
        public virtual void AddDrawObj(IRDrawBaseObj obj)
        {
            // Handle size grows with image width in steps of 1/80: an image 160 wide gives scale
            // 2, so the default Recsize of 4 becomes 8.
            float scale = iRImageWith / 80f;
            obj.Recsize = scale * obj.Recsize;

            keyid++;
            obj.Key = keyid;
            switch (obj.Type)
            {
                case IRObjType.Point:
                    if (maxDrawObjLength <= 0 || irPoitList.Count < maxDrawObjLength)
                    {
                        irPoitList.Add((IRPointObj)obj);
                        // A point is named only inside the accepted branch and after the Add, so
                        // its own Index of 0 is among the values the name search scans. A nonzero
                        // Index supplied by the caller is kept as is.
                        if (obj.Index == 0)
                            obj.setName(getPointNameIndex());
                    }
                    break;
                case IRObjType.Line:
                    if (maxDrawObjLength <= 0 || irLineList.Count < maxDrawObjLength)
                        irLineList.Add((IRLineObj)obj);
                    // For lines, rectangles and point-to-point segments the Index check sits
                    // outside the cap test, so the name is assigned whether or not the shape was
                    // stored.
                    if (obj.Index == 0)
                        obj.setName(getLineNameIndex());
                    break;
                case IRObjType.Rect:
                    if (maxDrawObjLength <= 0 || irRectList.Count < maxDrawObjLength)
                        irRectList.Add((IRRectObj)obj);
                    if (obj.Index == 0)
                        obj.setName(getRectNameIndex());
                    break;
                case IRObjType.PointToPoint:
                    if (maxDrawObjLength <= 0 || irPointToPointList.Count < maxDrawObjLength)
                        irPointToPointList.Add((IRPointToPointObj)obj);
                    if (obj.Index == 0)
                        obj.setName(getPointToPointNameIndex());
                    break;

            }
            // onDrawOver runs for every type, whether or not the shape was stored.
            onDrawOver(obj);
        }

        /// <summary>
        /// Returns the smallest positive index that no current point uses. It counts up from 1 and
        /// stops at the first value absent from the list. The loop runs at most once per entry,
        /// which is enough because n entries can fill at most 1..n. Example: indices 1, 2, 4 find 1
        /// and 2, miss 3, and return 3; an empty list returns 1.
        /// </summary>
        private int getPointNameIndex()
        {
            int preIndex = 1;
            List<int> allIndex = new List<int>();
            foreach (IRPointObj tagobj in irPoitList)
            {
                allIndex.Add(tagobj.Index);
            }
            foreach (int index in allIndex)
            {
                if (allIndex.Contains(preIndex))
                    preIndex++;
                else
                    break;
            }
            return preIndex;
        }
        /// <summary>
        /// Same gap search as getPointNameIndex over the line list, so a removed line's number is
        /// reused by the next new line.
        /// </summary>
        private int getLineNameIndex()
        {
            int preIndex = 1;
            List<int> allIndex = new List<int>();
            foreach (IRLineObj tagobj in irLineList)
            {
                allIndex.Add(tagobj.Index);
            }
            foreach (int index in allIndex)
            {
                if (allIndex.Contains(preIndex))
                    preIndex++;
                else
                    break;
            }
            return preIndex;
        }
        /// <summary>
        /// Same gap search over the rectangle list.
        /// </summary>
        private int getRectNameIndex()
        {
            int preIndex = 1;
            List<int> allIndex = new List<int>();
            foreach (IRRectObj tagobj in irRectList)
            {
                allIndex.Add(tagobj.Index);
            }
            foreach (int index in allIndex)
            {
                if (allIndex.Contains(preIndex))
                    preIndex++;
                else
                    break;
            }
            return preIndex;
        }
        /// <summary>
        /// Same gap search over the point-to-point list.
        /// </summary>
        private int getPointToPointNameIndex()
        {
            int preIndex = 1;
            List<int> allIndex = new List<int>();
            foreach (IRPointToPointObj tagobj in irPointToPointList)
            {
                allIndex.Add(tagobj.Index);
            }
            foreach (int index in allIndex)
            {
                if (allIndex.Contains(preIndex))
                    preIndex++;
                else
                    break;
            }
            return preIndex;
        }
        /// <summary>
        /// Removes the shape from its type's list, reports it through onDeleteObj and repaints;
        /// null does nothing. List.Remove matches through Equals, which IRDrawBaseObj bases on Key,
        /// so the first entry with the same Key goes. updataObj and onDeleteObj still fire when no
        /// entry matched.
        /// </summary>
        public void RemoveDrawObj(IRDrawBaseObj obj)
        {
            if (obj != null)
            {
                updataObj = true;
                switch (obj.Type)
                {
                    case IRObjType.Point:
                        irPoitList.Remove(obj as IRPointObj);
                        break;
                    case IRObjType.Line:
                        irLineList.Remove(obj as IRLineObj);
                        break;
                    case IRObjType.Rect:
                        irRectList.Remove(obj as IRRectObj);
                        break;
                    case IRObjType.PointToPoint:
                        irPointToPointList.Remove(obj as IRPointToPointObj);
                        break;

                }
                // onDeleteObj runs before clickObj is cleared, so a handler still sees the removed
                // shape as ClickObj. The test after it compares by reference, not by Key.
                onDeleteObj(obj);
                // 删除的对象不再被方向键移动
                if (obj == clickObj)
                    clickObj = null;

                this.Invalidate();
            }
        }
        /// <summary>
        /// Empties one type's list. updataObj is set only if that list held something, and there is
        /// no onDeleteObj callback or repaint. A type not among the four does nothing.
        /// </summary>
        public void ClearObj(IRObjType type)
        {
            switch (type)
            {
                case IRObjType.Point:
                    if (irPoitList.Count > 0) updataObj = true;

                    irPoitList.Clear();
                    break;
                case IRObjType.Line:
                    if (irLineList.Count > 0) updataObj = true;

                    irLineList.Clear();
                    break;
                case IRObjType.Rect:
                    if (irRectList.Count > 0) updataObj = true;

                    irRectList.Clear();
                    break;
                case IRObjType.PointToPoint:
                    if (irPointToPointList.Count > 0) updataObj = true;

                    irPointToPointList.Clear();
                    break;
            }

        }
        public void ClearAllObj()
        {
            // Sets updataObj only when at least one list had shapes, then empties all four. Like
            // ClearObj, it fires no callback and does not repaint.
            if (irPoitList.Count > 0 || irLineList.Count > 0 || irRectList.Count > 0 || irPointToPointList.Count > 0) updataObj = true;

            irPoitList.Clear();
            irLineList.Clear();
            irRectList.Clear();
            irPointToPointList.Clear();
        }
        // 图形移动
        private void possSelectObj(float x, float y)
        {
            // Locked shapes and a null selection are ignored. Whole-shape moves add the offset
            // since the press to the shape's MouthDown coordinates. Handle drags put the handle
            // directly at the cursor, which MousePoss has already clamped to the image.
            if (selectobj != null && !selectobj.Islock)
            {
                float newx;
                float newy;
                switch (selectobj.Type)
                {
                    case IRObjType.Point:
                        IRPointObj selectpoint = (IRPointObj)selectobj;
                        newx = (x - mouseDownX) + selectpoint.MouthDownx;
                        newy = (y - mouseDownY) + selectpoint.MouthDowny;
                        // A point is clamped to 0..width and 0..height inclusive, so dragging it
                        // past an edge pins it there.
                        if (newx < 0) newx = 0;
                        else if (newx > iRImageWith) { newx = iRImageWith; }
                        if (newy < 0)
                        { newy = 0; }
                        else if (newy > irImageHight)
                            newy = irImageHight;
                        selectpoint.setPoint(newx, newy);
                        break;

                    case IRObjType.Line:
                        IRLineObj selectLine = (IRLineObj)selectobj;
                        switch (selectobj.PointRect)
                        {
                            case PointRect.Move: // 移动整个线段
                                float startX = (x - mouseDownX) + selectLine.MouthDownStartX;
                                float startY = (y - mouseDownY) + selectLine.MouthDownStartY;
                                float endX = (x - mouseDownX) + selectLine.MouthDownEndX;
                                float endY = (y - mouseDownY) + selectLine.MouthDownEndY;
                             
                                // Each axis is checked on its own: X moves only if both ends stay
                                // within 0..width, and Y only if both stay within 0..height.
                                // Dragging a line past the left edge therefore freezes its X while
                                // Y keeps following the cursor.
                                if (startX >= 0 && endX <= iRImageWith && endX >= 0 && startX <= iRImageWith)
                                {
                                    selectLine.StartX = startX;
                                    selectLine.EndX = endX;
                                }
                                if (startY >= 0 && endY <= irImageHight && endY >= 0 && startY <= irImageHight)
                                {
                                    selectLine.StartY = startY;
                                    selectLine.EndY = endY;
                                }
                                break;
                            // Handle drags write the cursor position straight into one end, with
                            // no further bound check and no use of the press offset.
                            case PointRect.Point1:
                                selectLine.StartX = x;
                                selectLine.StartY = y;
                                break;
                            case PointRect.Point2:
                                selectLine.EndX = x;
                                selectLine.EndY = y;
                                break;
                        }
                        break;
                    case IRObjType.Rect:
                        IRRectObj selectRect = (IRRectObj)selectobj;
                        // Rectangle handles: Point1 is left-top, Point2 right-top, Point3
                        // left-bottom and Point4 right-bottom; the four PointRec cases move a
                        // single edge.
                        switch (selectobj.PointRect)
                        {
                            case PointRect.Move:
                                 float left = (x - mouseDownX) + selectRect.MouthDwonleft;
                                float top = (y - mouseDownY) + selectRect.MouthDwontop;
                                float right = (x - mouseDownX) + selectRect.MouthDwonright;
                                float bottom = (y - mouseDownY) + selectRect.MouthDwonbottom;
                               
                                    // Same per-axis rule as the line move: the horizontal pair
                                    // moves only if both Left and Right stay inside 0..width, and
                                    // the vertical pair only if both Top and Bottom stay inside
                                    // 0..height.
                                    if (left >= 0 && right <= iRImageWith && right >= 0 && left <= iRImageWith)
                                    {
                                        selectRect.Left = left;
                                        selectRect.Right = right;
                                    }
                                    if (bottom <= irImageHight && top >= 0 && bottom >= 0 && top <= irImageHight)
                                    {
                                        selectRect.Top = top;
                                        selectRect.Bottom = bottom;
                                    }
                                    break;
                            case PointRect.Point1:
                                selectRect.Left = x;
                                selectRect.Top = y;
                                break;
                            case PointRect.Point2:
                                selectRect.Right = x;
                                selectRect.Top = y;
                                break;
                            case PointRect.Point3:
                                selectRect.Left = x;
                                selectRect.Bottom = y;
                                break;
                            case PointRect.Point4:
                                selectRect.Right = x;
                                selectRect.Bottom = y;
                                break;

                            case PointRect.PointRecLeft:
                                selectRect.Left = x;
                                break;
                            case PointRect.PointRecTop:
                                selectRect.Top = y;
                                break;
                            case PointRect.PointRecRight:
                                selectRect.Right = x;

                                break;
                            case PointRect.PointRecBottom:
                                selectRect.Bottom = y;
                                break;
                        }
                        break;
                    case IRObjType.PointToPoint:
                        IRPointToPointObj selectPointToPoint = (IRPointToPointObj)selectobj;
                        switch (selectobj.PointRect)
                        {
                            case PointRect.Move: // 移动整个线段
                                // Point-to-point segments use the same whole-move and end-handle
                                // rules as lines.
                                float startX2 = (x - mouseDownX) + selectPointToPoint.MouthDownStartX;
                                float startY2 = (y - mouseDownY) + selectPointToPoint.MouthDownStartY;
                                float endX2 = (x - mouseDownX) + selectPointToPoint.MouthDownEndX;
                                float endY2 = (y - mouseDownY) + selectPointToPoint.MouthDownEndY;
                                Console.WriteLine("==>" + startX2 + "," + endX2);
                                if (startX2 >= 0 && endX2 <= iRImageWith && endX2 >= 0 && startX2 <= iRImageWith)
                                {
                                    selectPointToPoint.StartX = startX2;
                                    selectPointToPoint.EndX = endX2;
                                }
                                if (startY2 >= 0 && endY2 <= irImageHight && endY2 >= 0 && startY2 <= irImageHight)
                                {
                                    selectPointToPoint.StartY = startY2;
                                    selectPointToPoint.EndY = endY2;
                                }
                                break;
                            case PointRect.Point1:
                                selectPointToPoint.StartX = x;
                                selectPointToPoint.StartY = y;
                                break;
                            case PointRect.Point2:
                                selectPointToPoint.EndX = x;
                                selectPointToPoint.EndY = y;
                                break;
                        }
                        break;
                }
                // These run after any handled case, even when a bound check left the shape in
                // place, so onMoveObj and a repaint fire on each left-drag event over an unlocked
                // selection.
                updataObj = true;
                onMoveObj(selectobj);
                this.Invalidate();
            }
        }
        // 判断是否选择某一个图形
        private IRDrawBaseObj containsObj(float x, float y)
        {
            // Hit tests in a fixed order: points, lines, rectangles, then point-to-point segments,
            // each group only when showIrObjType is All or that type. The first unlocked hit is
            // returned at once. Locked hits are only remembered and returned if no unlocked shape
            // is hit. A locked shape therefore never hides an unlocked one, yet it can still be
            // pressed and become clickObj.
            IRDrawBaseObj locktag = null;
            if (showIrObjType == IRObjShowType.All || showIrObjType == IRObjShowType.Point)
            {
                foreach (IRPointObj obj in irPoitList)
                {
                    // Points whose Tempobj.ShowAvgTemp is false cannot be hit at all.
                    if (obj.Tempobj.ShowAvgTemp)
                    {
                        if (obj.isContainsPoint(x, y))
                        {
                            if (!obj.Islock)
                            {
                                return obj;
                            }
                            else
                            {
                                // Among locked points the last hit in list order wins, because
                                // this assignment overwrites. Later groups take the slot only
                                // while it is still empty.
                                locktag = obj;
                            }
                        }
                    }
                }
            }
            if (showIrObjType == IRObjShowType.All || showIrObjType == IRObjShowType.Line)
            {
                foreach (IRLineObj obj in irLineList)
                {
                    if (obj.isContainsPoint(x, y))
                    {
                        if (!obj.Islock)
                        {
                            return obj;
                        }
                        else
                        {
                            if (locktag == null)
                                locktag = obj;
                        }
                    }
                }
            }
            if (showIrObjType == IRObjShowType.All || showIrObjType == IRObjShowType.Rect)
            {
                foreach (IRRectObj obj in irRectList)
                {
                    if (obj.isContainsPoint(x, y))
                    {
                        if (!obj.Islock)
                        {
                            return obj;
                        }
                        else
                        {
                            // A locked rectangle takes the slot if it is empty. When the slot
                            // already holds a locked rectangle that strictly encloses this one on
                            // all four sides, the inner one replaces it. Example: a held 0,0,50,50
                            // and a current 10,10,20,20 give the inner one, while sharing any edge
                            // keeps the outer. A locked point or line already held is never
                            // replaced by a rectangle.
                            if (locktag == null)
                            {
                                locktag = obj;
                            }
                            // 矩形发生包含关系时优先选择里面的
                            if (locktag != null && locktag.Type == IRObjType.Rect)
                            {
                                IRRectObj oldtag = (IRRectObj)locktag;
                                if (oldtag.Left < obj.Left && oldtag.Top < obj.Top && oldtag.Right > obj.Right && oldtag.Bottom > obj.Bottom)
                                {
                                    locktag = obj;
                                }
                            }
                        }
                    }
                }
            }
            if (showIrObjType == IRObjShowType.All || showIrObjType == IRObjShowType.PointToPoint)
            {
                foreach (IRPointToPointObj obj in irPointToPointList)
                {
                    if (obj.isContainsPoint(x, y))
                    {
                        if (!obj.Islock)
                        {
                            return obj;
                        }
                        else
                        {
                            if (locktag == null)
                                locktag = obj;
                        }
                    }
                }
            }
            // Null when nothing visible is under the point.
            return locktag;
        }

        /**
         * 图形处理 IRObjesPoss
         * **/
        #region 图像的鼠标事件处理IRObjesPoss
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Recomputes IrImageRect for the new size, so later mouse conversions use the current
            // image placement.
            getZoomScale(this.Width, this.Height, ref IrImageRect);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            // Clearing haveFocus stops arrow keys and Delete until the pointer comes back. The
            // mouse temperature text is emptied, creating mouseTemp first if needed, and a repaint
            // follows.
            haveFocus = false;
            if (mouseTemp == null) mouseTemp = new ShowTempObj();
            mouseTemp.MouseTemp = "";
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            // haveFocus comes back on hover only when the control already has input focus;
            // otherwise it waits for a press.
            if (this.Focused)
                haveFocus = true;
            base.OnMouseHover(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus on press makes key events reach this control, and haveFocus lets
            // OnKeyDown act on them. The base handler runs before the shape logic.
            if (!this.Focused)
                this.Focus();
            haveFocus = true;
            base.OnMouseDown(e);
            MousePoss(e, MouseType.Down);

        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            MousePoss(e, MouseType.Up);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Only a left-button drag edits shapes. Any other move, including one with no button
            // held, is a hover that hit-tests and updates the cursor.
            if (e.Button == MouseButtons.Left)
            {
                MousePoss(e, MouseType.Move);
            }
            else
            {
                // 非left 按键情况下
                if (imageShowType != ImageShowType.IrImageNone && showDrawObj)
                {
                    // Control pixels become image pixels by taking the offset into IrImageRect
                    // relative to its size and multiplying by the image size. Here the result is
                    // truncated to whole pixels before hit-testing, unlike in MousePoss.
                    float MousePointX = (e.X - IrImageRect.Left) / IrImageRect.Width * iRImageWith;
                    float MousePointY = (e.Y - IrImageRect.Top) / IrImageRect.Height * irImageHight;
                    selectobj = containsObj((int)MousePointX, (int)MousePointY);
                }
                // When no image is shown or shapes are hidden, selectobj keeps its previous value
                // and only the cursor is refreshed from it.
                PossCursor(selectobj);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Sets the cursor from the shape and handle under the pointer. A null or locked shape also
        /// clears selectobj, though a later left press can still pick a locked shape through
        /// containsObj. The cursor becomes a cross only when an image is loaded and shown. A handle
        /// whose PointRect has no case leaves the cursor unchanged.
        /// </summary>
        private void PossCursor(IRDrawBaseObj obj)
        {
            if (obj == null || obj.Islock)
            {
                selectobj = null;
                if (imageShowType != ImageShowType.IrImageNone && Image != null && iRImage != null)
                    this.Cursor = Cursors.Cross;
                else
                    this.Cursor = Cursors.Default;
            }
            else
            {
                switch (obj.Type)
                {
                    case IRObjType.Point:
                        this.Cursor = Cursors.SizeAll;
                        break;
                    case IRObjType.Line:
                        switch (obj.PointRect)
                        {
                            case PointRect.Move:
                                this.Cursor = Cursors.SizeAll;
                                break;
                            case PointRect.Point1:
                            case PointRect.Point2:
                                this.Cursor = Cursors.Arrow;
                                break;
                        }
                        break;
                    case IRObjType.Rect:
                        switch (obj.PointRect)
                        {
                            // Diagonal cursors follow the corner layout: left-top and right-bottom
                            // share NWSE, and right-top and left-bottom share NESW.
                            case PointRect.Point1:
                            case PointRect.Point4:
                                this.Cursor = Cursors.SizeNWSE;
                                break;
                            case PointRect.Point2:
                            case PointRect.Point3:
                                this.Cursor = Cursors.SizeNESW;
                                break;
                            case PointRect.Move:
                                this.Cursor = Cursors.SizeAll;
                                break;
                            case PointRect.PointRecTop:
                            case PointRect.PointRecBottom:
                                this.Cursor = Cursors.SizeNS;
                                break;
                            case PointRect.PointRecLeft:
                            case PointRect.PointRecRight:
                                this.Cursor = Cursors.SizeWE;
                                break;
                        }
                        break;
                    case IRObjType.PointToPoint:
                        switch (obj.PointRect)
                        {
                            case PointRect.Move:
                                this.Cursor = Cursors.SizeAll;
                                break;
                            case PointRect.Point1:
                            case PointRect.Point2:
                                this.Cursor = Cursors.Arrow;
                                break;
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Handles only left-button events. The image coordinates come from the same IrImageRect
        /// mapping as hover, but without truncation.
        /// </summary>
        private void MousePoss(MouseEventArgs e, MouseType type)
        {
            if (e.Button == MouseButtons.Left)
            {
                float MousePointX = (e.X - IrImageRect.Left) / IrImageRect.Width * iRImageWith;
                float MousePointY = (e.Y - IrImageRect.Top) / IrImageRect.Height * irImageHight;
                switch (type)
                {
                    case MouseType.Down:
                        // A press counts only strictly inside the image. On the far edge or
                        // outside it, selectobj is cleared and nothing is created.
                        if (MousePointX >= 0 && MousePointX < iRImageWith && MousePointY >= 0 && MousePointY < irImageHight)
                        {
                            mouseMoveLength = 0;
                            screenDownX = e.X;
                            screenDownY = e.Y;
                            // With mDrawmode None the press selects; with a shape type it creates
                            // a new shape at the press position.
                            switch (mDrawmode)
                            {
                                case IRObjType.None:
                                    selectobj = containsObj(MousePointX, MousePointY);
                                    if (selectobj == null)
                                    {
                                        clickObj = null;
                                        this.Invalidate();
                                    }
                                    else
                                    {
                                        // A hit becomes clickObj and the drag origin is stored, so
                                        // the following move events shift it relative to this
                                        // spot.
                                        clickObj = selectobj;
                                        onClickObj(selectobj);
                                        mouseDownX = MousePointX;
                                        mouseDownY = MousePointY;
                                    }
                                    break;
                                // Each creation branch makes the new shape both selectobj and
                                // clickObj, sets the drag origin to 0 and registers it through
                                // AddDrawObj, which scales its handle size, keys it and names it.
                                case IRObjType.Point:// 添加手动绘制图形
                                    IRPointObj point = new IRPointObj();
                                    point.setPoint(MousePointX, MousePointY);
                                    selectobj = point;
                                    mouseDownX = 0;
                                    mouseDownY = 0;
                                    clickObj = point;
                                    updataObj = true;
                                    AddDrawObj(point);
                                    this.Invalidate();
                                    break;
                                case IRObjType.Line:// 添加手动绘制图形
                                    IRLineObj line = new IRLineObj();
                                    // Lines, rectangles and point-to-point segments start with
                                    // their second corner 10 image units right and down of the
                                    // press.
                                    line.setLine(MousePointX, MousePointY, MousePointX + 10, MousePointY + 10);
                                    selectobj = line;
                                    mouseDownX = 0;
                                    mouseDownY = 0;
                                    clickObj = line;
                                    updataObj = true;
                                    AddDrawObj(line);
                                    this.Invalidate();
                                    break;
                                case IRObjType.Rect:// 添加手动绘制图形
                                    IRRectObj rect = new IRRectObj();
                                    rect.setRect(MousePointX, MousePointY, MousePointX + 10, MousePointY + 10);
                                    selectobj = rect;
                                    mouseDownX = 0;
                                    mouseDownY = 0;
                                    clickObj = rect;
                                    updataObj = true;
                                    AddDrawObj(rect);
                                    this.Invalidate();
                                    break;
                                case IRObjType.PointToPoint:// 添加手动绘制图形
                                    IRPointToPointObj pointToPoint = new IRPointToPointObj();
                                    pointToPoint.setLine(MousePointX, MousePointY, MousePointX + 10, MousePointY + 10);
                                    selectobj = pointToPoint;
                                    mouseDownX = 0;
                                    mouseDownY = 0;
                                    clickObj = pointToPoint;
                                    updataObj = true;
                                    AddDrawObj(pointToPoint);
                                    this.Invalidate();
                                    break;

                            }
                        }
                        else
                        {
                            // An outside press clears only selectobj. clickObj stays, so arrow
                            // keys still move the last pressed shape.
                            selectobj = null;
                            this.Invalidate();
                        }
                        break;
                    case MouseType.Move:
                        // Drag positions are clamped to 0..width and 0..height, including the far
                        // edge that the press test excludes, so dragging outside the image pins
                        // the shape at the edge.
                        if (MousePointX < 0) MousePointX = 0;
                        else if (MousePointX > iRImageWith) MousePointX = iRImageWith;

                        if (MousePointY < 0) MousePointY = 0;
                        else if (MousePointY > irImageHight) MousePointY = irImageHight;

                        if (selectobj != null)
                        {
                            // mouseMoveLength tracks the largest single-axis screen distance from
                            // the press. Nothing in this file reads it.
                            float temx = Math.Abs((e.X - screenDownX));
                            float temy = Math.Abs((e.Y - screenDownY));
                            if (temx > temy && temx > mouseMoveLength)
                            {
                                mouseMoveLength = temx;
                            }
                            else if (temy > mouseMoveLength)
                            {
                                mouseMoveLength = temy;
                            }
                        }
                        // possSelectObj runs even when nothing is selected, and returns at once in
                        // that case.
                        possSelectObj(MousePointX, MousePointY);

                        break;
                    case MouseType.Up:
                        // A draw mode lasts one press: after release, the next press selects
                        // instead of drawing another shape. Only a left-button release resets it.
                        mDrawmode = IRObjType.None;
                        break;
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            // With doubleLock enabled, a double click toggles the lock on selectobj, and locking
            // also drops the selection so the shape is no longer dragged. A press on a locked
            // shape sets selectobj to it, so double-clicking that shape can unlock it.
            if (doubleLock && selectobj != null)
            {
                selectobj.Islock = !selectobj.Islock;
                if (selectobj.Islock)
                    selectobj = null;
                this.Invalidate();
            }
        }
        #endregion


        /// <summary>
        /// Applies six temperature settings to clickObj through setObjParameter; with no clicked
        /// shape nothing changes.
        /// </summary>
        public void setClickObjParameter(float ess, float dist, float offset, float env, float humid, float reflec)
        {
            setObjParameter(clickObj, ess, dist, offset, env, humid, reflec);
        }
        public void setClickObjParameter(float ess)
        {
            // Like the other overload, does nothing when no object is clicked.
            if (clickObj != null)
                setObjParameter(clickObj, ess, clickObj.Tempobj.Dist, clickObj.Tempobj.Offset, clickObj.Tempobj.Env, clickObj.Tempobj.Humid, clickObj.Tempobj.Reflec);
        }
        /// <summary>
        /// Copies all six values into the shape's Tempobj, with ess going into Eess, and sets
        /// updataObj; null is ignored. It does not repaint. Being virtual, it can be overridden by
        /// subclasses.
        /// </summary>
        public virtual void setObjParameter(IRDrawBaseObj obj, float ess, float dist, float offset, float env, float humid, float reflec)
        {
            if (obj != null)
            {
                obj.Tempobj.Eess = ess;
                obj.Tempobj.Dist = dist;
                obj.Tempobj.Offset = offset;
                obj.Tempobj.Env = env;
                obj.Tempobj.Humid = humid;
                obj.Tempobj.Reflec = reflec;
                updataObj = true;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<IRPointObj> ListPoint
        {
            get { return irPoitList; }
        }

        public List<IRLineObj> ListLine
        {
            get { return irLineList; }
        }
        public List<IRRectObj> ListRect
        {
            get { return irRectList; }
        }

        public List<IRPointToPointObj> ListPointToPoint
        {
            get { return irPointToPointList; }
        }

        /// <summary>
        /// Setting this changes which shape arrow keys, Delete and setClickObjParameter act on.
        /// </summary>
        public IRDrawBaseObj ClickObj
        {
            get { return clickObj; }
            set { clickObj = value; }
        }

        public bool PossKeyDown
        {
            get { return possKeyDown; }
            set { possKeyDown = value; }
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Keys act only when enableKeyDown, haveFocus and possKeyDown are all true;
            // base.OnKeyDown runs first regardless.
            if (enableKeyDown && haveFocus && possKeyDown)
            {
                int x = 0;
                int y = 0;

                switch (e.KeyCode)
                {
                    case Keys.Delete:

                        // Plain Delete removes clickObj; holding any modifier skips the removal.
                        if (!e.Control && !e.Shift && !e.Alt)
                        {
                            RemoveDrawObj(clickObj);
                        }

                        break;
                    case Keys.Left:
                        x = -1;
                        // Arrow keys nudge by 1 image unit, or by 10 with Shift. Other modifiers
                        // don't change the step.
                        if (e.Shift)
                            x = -10;
                        break;
                    case Keys.Up:
                        y = -1;
                        if (e.Shift)
                            y = -10;
                        break;
                    case Keys.Right:
                        x = 1;

                        if (e.Shift)
                            x = 10;
                        break;
                    case Keys.Down:
                        y = 1;
                        if (e.Shift)
                            y = 10;
                        break;
                }

                // Called for every key, including unhandled keys with a 0,0 offset. Those still
                // fire onMoveObj and a repaint when an object is clicked; after Delete none is.
                updataSelectObjPos(x, y);
            }
        }
        /// <summary>
        /// Shifts clickObj by whole image units, then sets updataObj, fires onMoveObj and repaints;
        /// a null clickObj does nothing. Because it is public, callers can nudge the clicked shape
        /// without a key press.
        /// </summary>
        public void updataSelectObjPos(int x, int y)
        {
            if (clickObj != null)
            {
                switch (clickObj.Type)
                {
                    case IRObjType.Point:
                        IRPointObj point = (IRPointObj)clickObj;
                        // A point moves first and is clamped afterwards into 0..width-1 and
                        // 0..height-1, so it stops at the last pixel instead of refusing the move.
                        // At width 80, an X of 75 plus 10 gives 85, which is clamped to 79.
                        point.PointX += x;
                        point.PointY += y;

                        if (point.PointX < 0) point.PointX = 0;
                        if (point.PointY < 0) point.PointY = 0;
                        if (point.PointX >= iRImageWith) point.PointX = iRImageWith - 1;
                        if (point.PointY >= irImageHight) point.PointY = irImageHight - 1;
                        break;
                    case IRObjType.Line:
                        IRLineObj line = (IRLineObj)clickObj;
                        // Moves only if every coordinate stays at 0 or above. X must stay below
                        // the width for the end and at most the width for the start, and Y at most
                        // the height. Otherwise the object stays in place.
                        if (line.StartX + x >= 0 && line.EndX + x >= 0 && line.StartY + y >= 0 && line.EndY + y >= 0
                            && line.StartX + x <= iRImageWith && line.EndX + x < iRImageWith && line.EndY + y <= irImageHight && line.StartY + y <= irImageHight)
                        {
                            line.StartX += x;
                            line.StartY += y;
                            line.EndX += x;
                            line.EndY += y;
                        }
                        break;
                    case IRObjType.Rect:
                        IRRectObj rect = (IRRectObj)clickObj;
                        // Rectangles use the line bounds, with Right taking the end's strict limit
                        // below the width. A nudge that would break any bound leaves the rectangle
                        // unmoved.
                        if (rect.Left + x >= 0 && rect.Right + x >= 0 && rect.Top + y >= 0 && rect.Bottom + y >= 0
                            && rect.Left + x <= iRImageWith && rect.Right + x < iRImageWith && rect.Top + y <= irImageHight && rect.Bottom + y <= irImageHight)
                        {
                            rect.Left += x;
                            rect.Top += y;


                            rect.Right = rect.Right + x;
                            rect.Bottom = rect.Bottom + y;
                        }
                        break;
                    case IRObjType.PointToPoint:
                        IRPointToPointObj pointToPoint = (IRPointToPointObj)clickObj;
                        // Point-to-point segments use exactly the line bounds.
                        if (pointToPoint.StartX + x >= 0 && pointToPoint.EndX + x >= 0 && pointToPoint.StartY + y >= 0 && pointToPoint.EndY + y >= 0
                            && pointToPoint.StartX + x <= iRImageWith && pointToPoint.EndX + x < iRImageWith && pointToPoint.EndY + y <= irImageHight && pointToPoint.StartY + y <= irImageHight)
                        {
                            pointToPoint.StartX += x;
                            pointToPoint.StartY += y;
                            pointToPoint.EndX += x;
                            pointToPoint.EndY += y;
                        }
                        break;
                }
                // These run even when a bound check refused the move or when x and y are both 0.
                updataObj = true;
                onMoveObj(clickObj);

                this.Invalidate();
            }
        }

    }
}
