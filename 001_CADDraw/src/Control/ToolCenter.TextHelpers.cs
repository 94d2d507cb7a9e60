/*
 * Wraps AutoCAD single-line text entities for comparison and cleanup. ZhuDWG groups a description
 * text with lists of texts, polylines and length texts. EText records a text's trimmed string,
 * rotation, height and extents midpoint, and flattens its Z. CADText stores a text's position and
 * bounding box at construction, so it can later detect movement, find near-identical duplicates,
 * rebuild a copy at the stored position, or erase the entity.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static CADDraw.Tool.Tools;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Xml.Serialization;
using NPOI.SS.Formula.Functions;
using CADDraw.Control;

namespace CADDraw.Control
{
    public partial class ToolCenter : UserControl
    {
    }

    public class ZhuDWG
    {
        /// <summary>
        /// 主材描述
        /// </summary>
        public DBText MC;
        /// <summary>
        /// 主材文本
        /// </summary>
        public List<DBText> PJ;
        /// <summary>
        /// 主材边框
        /// </summary>
        public List<Polyline> ZhuJin;
        /// <summary>
        /// 长度文本
        /// </summary>
        public List<DBText> CD;

        /// <summary>
        /// The three lists start empty so callers can add to them directly; MC stays null until
        /// assigned.
        /// </summary>
        public ZhuDWG()
        {
            PJ = new List<DBText>();
            ZhuJin = new List<Polyline>();
            CD = new List<DBText>();
        }
    }

    /// <summary>
    /// 文字对象类
    /// </summary>
    public class EText
    {
        public EText(DBText DBText1)
        {
            Entity = DBText1;
            Text = DBText1.TextString.Trim();
            Rotation = DBText1.Rotation.RotationRectify();
            Height = DBText1.Height;
            // The midpoint is the centre of the geometric extents, not the insertion point, with Z
            // forced to 0.
            Midpoint = new Point3d((DBText1.GeometricExtents.MinPoint.X + DBText1.GeometricExtents.MaxPoint.X) / 2,
                                            (DBText1.GeometricExtents.MinPoint.Y + DBText1.GeometricExtents.MaxPoint.Y) / 2, 0);
            // UpgradeOpen needs the entity opened for read inside an active transaction; this
            // writes Z = 0 back to the drawing.
            if (DBText1.Position.Z != 0)
            {
                DBText1.UpgradeOpen();
                DBText1.Position = new Point3d(DBText1.Position.X, DBText1.Position.Y, 0);
            }
        }

        /// <summary>
        /// 对象
        /// </summary>
        public DBText Entity;
        /// <summary>
        /// 文本字符
        /// </summary>
        public string Text;
        /// <summary>
        ///旋转角度
        /// </summary>
        public double Rotation;
        /// <summary>
        /// 文字高度
        /// </summary>
        public double Height;
        /// <summary>
        /// 获取对象的中点
        /// </summary>
        public Point3d Midpoint;
        /// <summary>
        /// 是否为标识存在
        /// </summary>
        public bool Mark = false;
    }

    public class CADText
    {
        public DBText E;
        public Point3d Position;
        private double minX, minY, maxX, maxY;

        public CADText(DBText e, Extents3d b)
        {
            E = e;
            Position = e.Position;
            minX = b.MinPoint.X;
            minY = b.MinPoint.Y;
            maxX = b.MaxPoint.X;
            maxY = b.MaxPoint.Y;
        }

        /// <summary>
        /// True when the entity's current X or Y differs from the stored Position by more than 1
        /// unit; for example, stored (10,10) and current (10.5,11.2) gives 1.2 in Y, so true.
        /// </summary>
        public bool IsMove
        {
            get
            {
                var t = E.Position;
                return Math.Abs(t.X - Position.X) > 1 || Math.Abs(t.Y - Position.Y) > 1;
            }
        }

        /// <summary>
        /// 判断对象是否重合
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public bool Coincide(CADText t)
        {
           
            // E is null after Dele, so an erased text never matches.
            if (E == null)
                return false;
            // The boxes must overlap and every bound must be within 2 units; for example,
            // (0,0)-(10,3) against (1,0.5)-(11,3.5) differs by at most 1, so the strings decide.
            if (t.minX < maxX && t.maxX > minX && t.minY < maxY && t.maxY > minY &&
                Math.Abs(minX - t.minX) < 2 && Math.Abs(minY - t.minY) < 2 &&
                Math.Abs(maxX - t.maxX) < 2 && Math.Abs(maxY - t.maxY) < 2)
            {
                return E.TextString == t.E.TextString;
            }
            else
                return false;
        }

        /// <summary>
        /// 复制文字
        /// </summary>
        /// <returns></returns>
        public DBText Copy()
        {
            DBText text = new DBText();
            // Uses the stored Position, so the copy sits where the text was when wrapped, even
            // after it moved.
            text.Position = Position;
            text.Height = E.Height;
            text.TextString = E.TextString;
            text.Layer = E.Layer;
            text.Rotation = E.Rotation;
            text.TextStyleId = E.TextStyleId;
            text.Color = E.Color;
            text.ColorIndex = E.ColorIndex;
            text.WidthFactor = E.WidthFactor;
            return text;
        }

        public void Dele()
        {
            if (E == null)
                return;
            // Erasing needs write access; nulling E afterwards makes a second Dele return early.
            E.UpgradeOpen();
            E.Erase();
            E.DowngradeOpen();
            E = null;
        }
    }
}
