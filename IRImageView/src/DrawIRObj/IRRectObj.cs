/*
 * Models a rectangular measurement area by its four edges in image pixel coordinates. getAllPoint
 * gives a closed outline for drawing. isContainsPoint maps a press to a corner, an edge or the
 * interior. On a hit it saves the edges as they were, and the MouthDwon properties expose them so
 * a drag can be applied relative to that state. New rectangles start with Point4 selected, so
 * creation drags the lower-right corner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace IRImageView.DrawIRObj
{
    public class IRRectObj : IRDrawBaseObj
    {
        private float left;
        private float top;
        private float right;
        private float bottom;
        private float mouthDwonleft;
        private float mouthDwontop;
        private float mouthDwonright;
        private float mouthDwonbottom;

        /// <summary>
        /// 新画的矩形先拖动右下角
        /// </summary>
        public IRRectObj()
        {
            type = IRObjType.Rect;
            _pointRect = PointRect.Point4;
        }

        public float Left
        {
            get { return left; }
            set { left = value; }
        }

        public float Top
        {
            get { return top; }
            set { top = value; }
        }

        public float Right
        {
            get { return right; }
            set { right = value; }
        }

        public float Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        public float MouthDwonleft
        {
            get { return mouthDwonleft; }
        }

        public float MouthDwontop
        {
            get { return mouthDwontop; }
        }

        public float MouthDwonright
        {
            get { return mouthDwonright; }
        }

        public float MouthDwonbottom
        {
            get { return mouthDwonbottom; }
        }

        /// <summary>
        /// No ordering is enforced, so left may exceed right and top may exceed bottom.
        /// </summary>
        public void setRect(float left, float top, float right, float bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public override List<PointF> getAllPoint()
        {
            allpoint = new List<PointF>();
            allpoint.Add(new PointF(left, top));
            allpoint.Add(new PointF(right, top));
            allpoint.Add(new PointF(right, bottom));
            allpoint.Add(new PointF(left, bottom));
            // The top-left corner is repeated so that DrawLines closes the outline. The picture
            // box therefore draws two overlapping control squares at that corner.
            allpoint.Add(new PointF(left, top));
            return allpoint;
        }

        /// <summary>
        /// 先角点（Point1 左上，Point2 右上，Point3 左下，Point4 右下），再四条边，最后内部 Move
        /// </summary>
        public override Boolean isContainsPoint(float x, float y)
        {
            // The near tests use the raw edge values, while inX and inY below use Min/Max, so the
            // interior test still works when the edges are reversed.
            bool nearLeft = Math.Abs(x - left) <= recsize;
            bool nearTop = Math.Abs(y - top) <= recsize;
            bool nearRight = Math.Abs(x - right) <= recsize;
            bool nearBottom = Math.Abs(y - bottom) <= recsize;
            bool inX = x >= Math.Min(left, right) && x <= Math.Max(left, right);
            bool inY = y >= Math.Min(top, bottom) && y <= Math.Max(top, bottom);

            // Corners win over edges, and edges win over the interior. With left 10, top 10, right
            // 50, bottom 40 and recsize 3: (11,12) gives Point1, (30,41) gives PointRecBottom,
            // (30,25) gives Move, and (10,0) misses because it is near the left edge but outside
            // the vertical span.
            if (nearLeft && nearTop) _pointRect = PointRect.Point1;
            else if (nearRight && nearTop) _pointRect = PointRect.Point2;
            else if (nearLeft && nearBottom) _pointRect = PointRect.Point3;
            else if (nearRight && nearBottom) _pointRect = PointRect.Point4;
            else if (nearLeft && inY) _pointRect = PointRect.PointRecLeft;
            else if (nearTop && inX) _pointRect = PointRect.PointRecTop;
            else if (nearRight && inY) _pointRect = PointRect.PointRecRight;
            else if (nearBottom && inX) _pointRect = PointRect.PointRecBottom;
            else if (inX && inY) _pointRect = PointRect.Move;
            else return false;

            // The snapshot is taken only after a hit. A miss keeps the earlier _pointRect and
            // saved edges.
            mouthDwonleft = left;
            mouthDwontop = top;
            mouthDwonright = right;
            mouthDwonbottom = bottom;
            return true;
        }
    }
}
