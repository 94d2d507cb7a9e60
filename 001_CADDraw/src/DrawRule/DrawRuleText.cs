/*
 * Takes over how DBText entities are displayed, based on the XData stored under AutoDraw.AppName.
 * WorldDraw reads a catalog code from the second XData value. Codes 15 and 16 are drawn by
 * DrawText as text inside a rectangular frame, and codes 21 and 22 are handed to Ban_JianBan. Any
 * other case falls back to the default display. DrawText either draws straight through WorldDraw
 * or, when given a collection, builds real DBText and Polyline entities into it. AddText builds a
 * centred text entity in the same "板件尺寸类" style.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Shape;
using CADDraw.Tool;

namespace CADDraw.DrawRule
{
    public class DrawRuleText : DrawableOverrule
    {
        public override bool WorldDraw(Drawable drawable, WorldDraw wd)
        {
            DBText text = drawable as DBText;
            // Text without XData for this application gets the default display.
            ResultBuffer rb = text.GetXDataForApplication(AutoDraw.AppName);
            if (rb != null)
            {
                TypedValue[] xdatas = rb.AsArray();
                if (xdatas == null)
                {
                    return false;
                }
                // Index 1 must exist and hold a short; a missing entry or a value of another type
                // throws here instead of falling back.
                int Catalog = (short)xdatas[1].Value;
                if (Catalog == 15 || Catalog == 16)
                {
                    DrawText(text, wd);
                    return true;
                }
                else if (Catalog == 21 || Catalog == 22)
                {
                    return new Ban_JianBan(text, xdatas).WorldDraw(wd);
                }
            }
            // Reached for text without XData and for catalog codes other than 15, 16, 21 and 22.
            return base.WorldDraw(drawable, wd);
        }
        /// <summary>
        /// 绘制板件材料信息
        /// </summary>
        public static void DrawText(DBText text, WorldDraw wd, DBObjectCollection entitySet = null)
        {           
            //板件材料信息
            string str = text.TextString;
            // Adds δ after the first hyphen, so "Q235-10" becomes "Q235-δ10". Only the first two
            // hyphen-separated parts are kept, so "A-B-C" becomes "A-δB".
            if (str.IndexOf('-') >= 0) str = str.Split('-')[0] + "-" + "δ" + str.Split('-')[1];
            //绘制板件材料信息的框框
            Vector3d xiang = text.Rotation.GetAngleVector();
            // Flips the reading direction so it never points to negative X. For example, a
            // rotation of π gives (-1,0), which becomes (1,0), so framed text reads left to right.
            if (xiang.X < 0) xiang = -xiang;

            // zuo is perpendicular to the reading direction, turned 90° counterclockwise about Z,
            // and acts as the frame's "up" axis.
            Vector3d zuo = xiang.RotateBy(Math.PI / 2, Vector3d.ZAxis);

            // Uses the first style that Tools.ZiGao returns for this text height.
            TextStyle bjcl = Tools.ZiGao(text.Height.ToString())[0];

            // The frame is centred on the middle of the text's bounding box. Bounds.Value throws
            // if the entity has no extents.
            Point3d pt = Tools.MidPoint(text.Bounds.Value.MinPoint, text.Bounds.Value.MaxPoint);            
            Extents2d extents = bjcl.ExtentsBox(str, false, false, wd);
            // Half sizes of the frame, with padding of 200 in width and 40 in height. For example,
            // text extents of 1000 by 100 give w = 600 and h = 70.
            double w = (extents.MaxPoint.X - extents.MinPoint.X + 200) / 2;
            double h = (extents.MaxPoint.Y - extents.MinPoint.Y + 40) / 2;

            // With w = 600 and h = 70, the text starts 550 back and 50 down from the centre. That
            // puts it 50 inside the left edge and 20 above the bottom edge.
            Point3d point3D = pt.Add(-xiang * (w - 50));
            Point3d point3D2 = point3D.Add(-zuo * (h - 20));

            if (entitySet == null)
            {
                wd.Geometry.Text(point3D2, text.Normal, xiang, str, true, bjcl);
            }
            else
            {
                // This entity copy keeps the source Position and AlignmentPoint rather than the
                // offset point used for on-screen drawing. A rotation strictly between 90° and
                // 270° is turned by -π so the text is never upside down.
                DBText dBTextClone = new DBText()
                {
                    TextString = str,
                    Height = text.Height,
                    WidthFactor = 0.7,
                    Position = text.Position,
                    Rotation = text.Rotation > Math.PI / 2 && text.Rotation < 3 * Math.PI / 2 ? text.Rotation - Math.PI : text.Rotation,
                    VerticalMode = TextVerticalMode.TextVerticalMid,
                    HorizontalMode = TextHorizontalMode.TextCenter,
                    AlignmentPoint = text.AlignmentPoint,
                    TextStyleId = Tools.AddTextStyle(Tools.WorkingDatabase, "板件尺寸类", Attributes.EMenu.Current.ZG.FileName + ".shx", Attributes.EMenu.Current.ZG.BigFontFileName + ".SHX")
                };
                entitySet.Add(dBTextClone);
            }
            // Corners run counterclockwise from bottom-left in the rotated frame axes. ToPoint2d
            // drops Z.
            Polyline pl = new Polyline(4);
            pl.AddVertexAt(0, pt.Add(-xiang * w).Add(-zuo * h).ToPoint2d(), 0, 0, 0);
            pl.AddVertexAt(1, pt.Add(xiang * w).Add(-zuo * h).ToPoint2d(), 0, 0, 0);
            pl.AddVertexAt(2, pt.Add(xiang * w).Add(zuo * h).ToPoint2d(), 0, 0, 0);
            pl.AddVertexAt(3, pt.Add(-xiang * w).Add(zuo * h).ToPoint2d(), 0, 0, 0);
            pl.Closed = true;
            if (entitySet == null)
            {
                wd.Geometry.Polyline(pl, 0, pl.NumberOfVertices);
            }
            else
            {
                entitySet.Add(pl);
            }            
        }

        /// <summary>
        /// Builds a middle-centre aligned text at pt with width factor 0.7. Such alignment places
        /// the text by AlignmentPoint, which is why it is set equal to the position.
        /// </summary>
        public static DBText AddText(Point3d pt, string str, double height, double ro, int colorIndex)
        {
            DBText text = new DBText
            {
                TextString = str,
                Height = height,
                WidthFactor = 0.7,
                Position = pt,
                Rotation = ro,
                VerticalMode = TextVerticalMode.TextVerticalMid,
                HorizontalMode = TextHorizontalMode.TextCenter,
                AlignmentPoint = pt,
                TextStyleId = Tools.AddTextStyle(Tools.WorkingDatabase, "板件尺寸类", Attributes.EMenu.Current.ZG.FileName + ".shx", Attributes.EMenu.Current.ZG.BigFontFileName + ".SHX")
            };
            text.ColorIndex = colorIndex;
            return text;
        }
    }
}
