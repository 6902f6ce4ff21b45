/*
 * Models a straight-line measurement object between a start point and an end point, both in image
 * pixel coordinates. getAllPoint gives the two ends in order, which the picture box draws as a
 * line with a square at each end and the name at the start. isContainsPoint decides which part a
 * press lands on, storing it in _pointRect. It also saves the coordinates at that moment so a drag
 * can be applied relative to them. The MouthDown properties expose that saved state read-only, and
 * it changes only on a successful hit test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace IRImageView.DrawIRObj
{
    public class IRLineObj : IRDrawBaseObj
    {
        private float startX;
        private float startY;
        private float endX;
        private float endY;
        private float mouthDownStartX;
        private float mouthDownStartY;
        private float mouthDownEndX;
        private float mouthDownEndY;

        /// <summary>
        /// 新画的线先拖动终点
        /// </summary>
        public IRLineObj()
        {
            type = IRObjType.Line;
            // Selecting Point2 here means the first drag after creation moves the end, so the
            // start stays where the mouse went down.
            _pointRect = PointRect.Point2;
        }

        public float StartX
        {
            get { return startX; }
            set { startX = value; }
        }

        public float StartY
        {
            get { return startY; }
            set { startY = value; }
        }

        public float EndX
        {
            get { return endX; }
            set { endX = value; }
        }

        public float EndY
        {
            get { return endY; }
            set { endY = value; }
        }

        public float MouthDownStartX
        {
            get { return mouthDownStartX; }
        }

        public float MouthDownStartY
        {
            get { return mouthDownStartY; }
        }

        public float MouthDownEndX
        {
            get { return mouthDownEndX; }
        }

        public float MouthDownEndY
        {
            get { return mouthDownEndY; }
        }

        /// <summary>
        /// The coordinates are stored exactly as given, so the start and end may coincide or be in
        /// any order.
        /// </summary>
        public void setLine(float startX, float startY, float endX, float endY)
        {
            this.startX = startX;
            this.startY = startY;
            this.endX = endX;
            this.endY = endY;
        }

        public override List<PointF> getAllPoint()
        {
            // A new list replaces allpoint on each call, so a list returned earlier is not changed
            // by later edits.
            allpoint = new List<PointF>();
            allpoint.Add(new PointF(startX, startY));
            allpoint.Add(new PointF(endX, endY));
            return allpoint;
        }

        /// <summary>
        /// 起点 Point1，终点 Point2，线段上 Move
        /// </summary>
        public override Boolean isContainsPoint(float x, float y)
        {
            // The endpoint tests use a square of half-width recsize, not a circle. The start is
            // tested first, so when the two ends overlap, a press there always picks Point1.
            if (Math.Abs(x - startX) <= recsize && Math.Abs(y - startY) <= recsize)
                _pointRect = PointRect.Point1;
            else if (Math.Abs(x - endX) <= recsize && Math.Abs(y - endY) <= recsize)
                _pointRect = PointRect.Point2;
            else if (distance(x, y) <= recsize)
                _pointRect = PointRect.Move;
            else
                return false;

            // The snapshot is taken only on a hit. A miss returns false and leaves both _pointRect
            // and the saved coordinates as they were.
            mouthDownStartX = startX;
            mouthDownStartY = startY;
            mouthDownEndX = endX;
            mouthDownEndY = endY;
            return true;
        }

        // 点到线段的距离
        private double distance(float x, float y)
        {
            double dx = endX - startX;
            double dy = endY - startY;
            double len = dx * dx + dy * dy;
            // t is the projection of the point onto the line, as a fraction of its length. A
            // zero-length line gets t = 0, so the distance is measured to the start.
            double t = len == 0 ? 0 : ((x - startX) * dx + (y - startY) * dy) / len;
            // Clamping to 0..1 measures to the nearest end beyond the segment. For a line from
            // (0,0) to (10,0), the point (5,3) gives t = 0.5 and distance 3, while (15,0) gives t
            // = 1.5, clamped to 1, and distance 5.
            t = Math.Max(0, Math.Min(1, t));
            double px = startX + t * dx - x;
            double py = startY + t * dy - y;
            return Math.Sqrt(px * px + py * py);
        }
    }
}
