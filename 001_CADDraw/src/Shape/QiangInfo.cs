/*
 * Holds the geometry and height data for one wall segment. Each constructor first creates empty
 * lists for the upper and lower wall points and lines, blanks the level strings, and sets the wall
 * line S1. It then calls Init, which derives the midpoint, direction, perpendicular and angle from
 * S1.
 */
using Autodesk.AutoCAD.Geometry;
using CADDraw.Tool;
using System;
using System.Collections.Generic;

namespace CADDraw.Shape
{
    /// <summary>
    /// 用于灰骨炭的墙基本参数
    /// </summary>
    public class QiangInfo
    {
        /// <summary>
        /// 墙线
        /// </summary>
        internal LineSegment2d S1;
        /// <summary>
        /// 墙中点
        /// </summary>
        internal Point2d MidP;
        /// <summary>
        /// 墙方向向量
        /// </summary>
        internal Vector2d D1;
        /// <summary>
        /// 墙垂直向量
        /// </summary>
        internal Vector2d V1;
        /// <summary>
        /// 下墙线的点
        /// </summary>
        internal List<Point2d> DownQ;
        /// <summary>
        /// 上墙线的点
        /// </summary>
        internal List<Point2d> UpQ;
        /// <summary>
        /// 上下墙的墙线
        /// </summary>
        internal List<LineSegment2d> UD;
        /// <summary> 
        /// 墙高
        /// </summary>
        internal int QiangH;
        /// <summary>
        /// 左墙高
        /// </summary>
        internal int LQH;
        /// <summary>
        /// 右墙高
        /// </summary>
        internal int RQH;
        /// <summary>
        /// 指向类型是否是X方向
        /// </summary>
        internal bool IsX;
        /// <summary>
        /// 墙级别
        /// </summary>
        internal string QiangLevel;
        /// <summary>
        /// 级别高度
        /// </summary>
        internal string Level;
        /// <summary>
        /// X顺旋转角度
        /// </summary>
        internal double jdRad;
        internal QiangInfo(LineSegment2d L1, int qiangH)
        {
            UpQ = new List<Point2d>();
            DownQ = new List<Point2d>();
            UD = new List<LineSegment2d>();
            this.QiangLevel = "";
            this.Level = "";
            this.S1 = L1;
            // Init reads S1, so S1 must be assigned before this call.
            Init();
            this.QiangH = qiangH;
        }

        /// <summary>
        /// Unlike the other constructor, this one offsets the given line and sets IsX.
        /// </summary>
        internal QiangInfo(LineSegment2d L1, Vector2d v1, double dis, bool isX)
        {
            UpQ = new List<Point2d>();
            DownQ = new List<Point2d>();
            UD = new List<LineSegment2d>();
            this.QiangLevel = "";
            this.Level = "";
            // Both endpoints move by half of v1, so v1 = (0,200) shifts the line by (0,100).
            S1 = new LineSegment2d(L1.StartPoint.Add(v1 / 2d), L1.EndPoint.Add(v1 / 2d));
            Init();
            // The cast truncates toward zero, so 250.7 becomes 250.
            this.QiangH = (int)dis;
            this.IsX = isX;
        }
        private void Init()
        {
            this.MidP = S1.MidPoint;
            this.D1 = S1.Direction;
            // Rotating by -π/2 turns clockwise, so D1 = (1,0) gives V1 = (0,-1).
            this.V1 = D1.RotateBy(-Math.PI / 2);
            // The angle of D1 is passed through RotationRectify before it is stored.
            this.jdRad = D1.Angle.RotationRectify();
        }
    }
}
