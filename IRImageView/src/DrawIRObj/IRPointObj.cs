/*
 * Models a single-point measurement object at image pixel coordinates. Its one-element getAllPoint
 * list is drawn as just a square and a name, with no line. A press within recsize of the point in
 * both axes always selects Move and records the point's position at that moment, so a drag can
 * offset from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace IRImageView.DrawIRObj
{
    public class IRPointObj : IRDrawBaseObj
    {
        private float pointX;
        private float pointY;
        private float mouthDownx;
        private float mouthDowny;

        public IRPointObj()
        {
            type = IRObjType.Point;
        }

        public float PointX
        {
            get { return pointX; }
            set { pointX = value; }
        }

        public float PointY
        {
            get { return pointY; }
            set { pointY = value; }
        }

        /// <summary>
        /// 按下时点的位置，拖动从这里计算
        /// </summary>
        public float MouthDownx
        {
            get { return mouthDownx; }
        }

        public float MouthDowny
        {
            get { return mouthDowny; }
        }

        public void setPoint(float x, float y)
        {
            pointX = x;
            pointY = y;
        }

        public override List<PointF> getAllPoint()
        {
            // A new list is built on each call, so earlier returned lists keep their old position.
            allpoint = new List<PointF>();
            allpoint.Add(new PointF(pointX, pointY));
            return allpoint;
        }

        public override Boolean isContainsPoint(float x, float y)
        {
            // This is a square test: (x, y) hits when each axis is within recsize, so a corner of
            // the square counts too.
            if (Math.Abs(x - pointX) <= recsize && Math.Abs(y - pointY) <= recsize)
            {
                _pointRect = PointRect.Move;
                mouthDownx = pointX;
                mouthDowny = pointY;
                return true;
            }
            // A miss leaves _pointRect and the saved position unchanged.
            return false;
        }
    }
}
