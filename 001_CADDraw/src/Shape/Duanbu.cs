/*
 * Holds the settings for one end of a polyline: a kind code, an angle, integer dimensions and an
 * arrow or shape text. It grows an AutoCAD Polyline at its first or last vertex to draw that end.
 * AddToPoly is the entry point. It fixes the outward direction and the side, and inserts the
 * vertices that the dimensions give for kinds 1–4. It then calls AddToPolyShiContent, and for kind
 * 0 falls back to AddToPolyWgContent's single barb vertex. The private methods rely on the vector
 * and isLeft fields that AddToPoly sets. DbToJtData and FormatDb are static helpers that work on
 * text.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using static CADDraw.Tool.Tools;

namespace CADDraw.Shape
{
    /// <summary>
    /// One end of a polyline. The Db indices that are used depend on type: type 1 and 2 use Db[0],
    /// type 3 uses Db[0..1], and type 4 uses Db[0..2].
    /// </summary>
    public class Duanbu
    {
        /// <summary>
        /// 端部IDentity
        /// </summary>
        public int type;
        /// <summary>
        /// 是否绘制在起始端
        /// </summary>
        public bool isBegin;
        /// <summary>
        /// 角度
        /// </summary>
        public float Angle;
        /// <summary>
        /// 端部数据，顺序如下：长度,半径,长半轴,短半轴
        /// </summary>
        public int[] Db;
        /// <summary>
        /// 端部箭头文字
        /// </summary>
        public string DbWg;
        /// <summary>
        /// 端部数据文字
        /// </summary>
        public string DbStr;
        /// <summary>
        /// 是否向左偏 用于判定传入Polyline的方向
        /// </summary>
        private bool isLeft = true;

        /// <summary>
        /// 记录起点类型
        /// </summary>
        public int ShapeType;

        /// <summary>
        /// 起点端部向量
        /// </summary>
        public Vector2d vector;
        /// <summary>
        /// 复制一份端部 入参应为端部类型type,端部数据Db,角度Angle
        /// </summary>
        /// <param name="DB"></param>
        public Duanbu(int[] DB, int DBangle, int DBtype, string DbJT = "", bool begin = true)
        {
            // DbWg is assigned twice, so it ends up holding DbJT. DbStr stays empty because
            // nothing else in this class writes it.
            DbWg = "";
            DbStr = "";
            // When DB is null, Db stays null and Angle and type keep their default of 0. The
            // instance then takes the kind-0 path in AddToPoly, which does not read Db.
            if (DB != null)
            {
                // The values are copied element by element, so later changes to the caller's array
                // do not reach this end.
                Db = new int[DB.Length];
                for (int i = 0; i < DB.Length; i++)
                {
                    Db[i] = DB[i];
                }
                Angle = DBangle;
                type = DBtype;
            }
            isBegin = begin;
            DbWg = DbJT;
        }

        /// <summary>
        /// 通过端部文字格式化为需要的数据
        /// </summary>
        /// <param name="type"></param>
        /// <param name="angle"></param>
        /// <param name="DBs"></param>
        /// <param name="DB"></param>
        /// <param name="jtwg"></param>
        /// <param name="isLeft"></param>
        /// <returns></returns>
        public static string[] DbToJtData(int type, int angle, string[] DBs, int[] DB, string jtwg, bool isLeft)
        {
            string[] strs = null;
            int JtCount = 0;
            // The arrow text gets its own trailing slot only when it is non-empty and is not one
            // of the two plain-line words.
            if (jtwg.Length > 0 && jtwg != "直线" && jtwg != "垂线")
            {
                JtCount = 1;
            }
            // For type 1 and 2, the layout is the label followed by the single value.
            if (type == 1 || type == 2)
            {
                strs = new string[2 + JtCount];
                strs[1] = DBs[0];
                // Type 1 always takes this branch. Type 2 takes it only when |angle| is 85 or
                // more. For example, type 2 with angle −90 and DB[0] = −5 gives the upper label.
                if (type == 1 || (type == 2 && Math.Abs(angle) > 84))
                {
                    // An angle of 0 falls to the lower label.
                    if ((angle > 0) || (angle < 0 && DB[0] < 0))
                        strs[0] = "大铲上弦端";
                    else
                        strs[0] = "大铲下弦端";
                }
                else if (angle > 4 && angle < 85) strs[0] = "插板上弦端";
                else if (angle < -4 && angle > -85) strs[0] = "插板下弦端";
                else if (Math.Abs(angle) > 120 && Math.Abs(angle) < 160)
                {
                    strs[0] = "直角端";
                }
                else
                {
                    // This is reached for type 2 when the angle is between −4 and 4. It reports to
                    // the editor and returns null, so callers get no array.
                    WorkingEditor.WriteMessage("没有找到符合当前数据的端部图形！");
                    return null;
                }
            }
            else if (type == 3)
            {
                strs = new string[3 + JtCount];
                // Only exactly ±90 selects the flat end. For these, the sign of DB[1] picks inner
                // or outer, and the rule is mirrored between −90 and +90.
                if (angle == -90)
                {
                    if (DB[1] < 0)
                        strs[0] = "平铲左放外端";
                    else strs[0] = "平铲左放内端";
                }
                else if (angle == 90)
                {
                    if (DB[1] > 0)
                        strs[0] = "平铲右放外端";
                    else
                        strs[0] = "平铲右放内端";
                }
                else if (angle > 0)
                {
                    strs[0] = "大节间端水平外放";
                }
                else if (DB[1] > 0)
                {
                    strs[0] = "大节间端平行左边外移";
                }
                else
                {
                    strs[0] = "大节间端平行右边外移";
                }
                // The two values swap order on the left side. For example, with isLeft and DBs =
                // {"a","b"}, strs[1] = "b" and strs[2] = "a".
                strs[1] = DBs[isLeft ? 1 : 0];
                strs[2] = DBs[isLeft ? 0 : 1];
            }
            else if (type == 4 && DB[2] != 0)       //坡度端部
            {
                strs = new string[4 + JtCount];
                // The sign of DB[2] picks the single or asymmetric label. Zero is handled by the
                // next branch.
                if (DB[2] < 0)
                {
                    if (angle > 0)
                        strs[0] = "清节间单上弦";
                    else
                        strs[0] = "清节间单下弦";
                }
                else
                {
                    if (angle > 0)
                        strs[0] = "清节间非对称上弦";
                    else
                        strs[0] = "清节间非对称下弦";
                }
                // The middle value stays in slot 2, and the first and third values trade places on
                // the left side.
                strs[2] = DBs[1];
                strs[1] = DBs[isLeft ? 2 : 0];
                strs[3] = DBs[isLeft ? 0 : 2];
            }
            else if (type == 4 && DB[2] == 0)
            {
                // For any type other than 1–4, strs stays null here. The method then returns null,
                // or a one-element array holding only the arrow text.
                strs = new string[3 + JtCount];
                if (angle > 0)
                    strs[0] = "清节间小平铲上弦端";
                else
                    strs[0] = "清节间小平铲下弦端";
                strs[1] = DBs[isLeft ? 1 : 0];
                strs[2] = DBs[isLeft ? 0 : 1];
            }
            if (JtCount > 0)
            {
                // Text made only of CJK characters (the class also allows '0') has its position
                // words swapped. 在 becomes 上 first, then 下 becomes 在, so the two replacements do
                // not collide.
                if (Regex.IsMatch(jtwg, @"^[\u4e00-\u9FA50]*$"))
                {
                    jtwg = jtwg.Replace("在", "上").Replace("下", "在");
                }
                // Purely numeric arrow text gets its sign set from the angle and side. Indexing
                // jtwg[0] is safe here because JtCount > 0 means the text is non-empty.
                if (Regex.IsMatch(jtwg, "^[-0-9]*$"))
                {
                    if (isLeft)
                    {
                        // Example: with isLeft, angle 30 and "45", the result is "-45". With
                        // isLeft, angle −30 and "-45", the result is "45". With angle 0, "45" gets
                        // a minus, but "-45" has its minus removed.
                        if (angle >= 0 && jtwg[0] != '-') jtwg = "-" + jtwg;
                        else if (angle <= 0 && jtwg[0] == '-') jtwg = jtwg.Substring(1);
                    }
                    else
                    {
                        // Off the left side, a non-negative angle still forces a leading minus. At
                        // angle 0, an existing minus is removed only for type 0.
                        if (angle >= 0 && jtwg[0] != '-') jtwg = "-" + jtwg;
                        else if ((type == 0 && angle <= 0) || (type > 0 && angle < 0))
                        {
                            if (jtwg[0] == '-') jtwg = jtwg.Substring(1);
                        }
                    }
                }
                // The arrays sized above always reserve the last slot when JtCount is 1, so the
                // arrow text lands after the values.
                if (strs != null) strs[strs.Length - 1] = jtwg;
                else strs = new string[] { jtwg };
            }
            return strs;
        }

        /// <summary>
        /// 向传入的polyline传入端部
        /// </summary>
        /// <param name="poly"></param>
        /// <param name="wd"></param>
        /// <param name="entitySet"></param>
        public void AddToPoly(Polyline poly, WorldDraw wd, DBObjectCollection entitySet = null)
        {
            try
            {
                // The vector is a unit direction pointing outward from the first vertex. For
                // ShapeType 17, the vector must already have been set by the caller.
                if (ShapeType != 17) this.vector = (poly.GetPoint2dAt(0) - poly.GetPoint2dAt(1)).GetNormal();
                int num = 0;
                if (!isBegin)
                {
                    // At the end, the vector points outward past the last vertex. For ShapeType
                    // 17, the supplied vector is flipped instead of recomputed.
                    num = poly.NumberOfVertices - 1;
                    //非自定义图形 添加向量
                    if (ShapeType == 17) this.vector *= -1;
                    else this.vector = (poly.GetPoint2dAt(num) - poly.GetPoint2dAt(num - 1)).GetNormal();
                }
                // GetAngleTo is unsigned (0..π), so this tests for a leftward-pointing vector. The
                // threshold is π/2 + 0.1 when Y > 0 and π/2 − 0.1 otherwise. For example, (0,1) is
                // not left, while (0,−1) is left.
                if (this.vector.GetAngleTo(Vector2d.XAxis) > Math.PI / 2 + (this.vector.Y > 0 ? 0.1 : -0.1)) isLeft = true;
                else isLeft = false;
                if (type != 0)
                {
                    Point2d pb = poly.GetPoint2dAt(0);
                    if (!isBegin)
                    {
                        //如果绘制在末尾
                        pb = poly.GetPoint2dAt(num);
                        // At the end, the vertex is inserted after the last one. At the start,
                        // index 0 is reused, so each new vertex becomes the new first vertex and
                        // the chain grows outward.
                        num += 1;
                    }
                    if (type > 0)
                    {
                        short setVa = 1;
                        if (!isLeft) setVa = -1;
                        // The vertex is placed Db[0] away along the outward vector, rotated by
                        // Angle degrees. The rotation is mirrored on the right side. A negative
                        // Db[0] places it backwards.
                        pb = pb.Add(this.vector.RotateBy(Angle * Math.PI / 180 * setVa) * Db[0]);
                        poly.AddVertexAt(num, pb, 0, 0, 0);
                        // Type 4 adds a perpendicular leg of |Db[1]|. It goes to one side when
                        // Angle < 0 and to the other when Angle ≥ 0.
                        if (type == 4)
                        {
                            if (Angle < 0)
                                pb = pb.Add(this.vector.RotateBy(Math.PI / 2 * setVa) * (-Math.Abs(Db[1])));
                            else
                                pb = pb.Add(this.vector.RotateBy(Math.PI / 2 * setVa) * (Math.Abs(Db[1])));
                            if (!isBegin)
                                num += 1;
                            poly.AddVertexAt(num, pb, 0, 0, 0);
                        }
                        //增加第4个数据 在多数端部后面添加间距
                        if (type > 2 && Db[type - 2] != 0)
                        {
                            // For type 3 this reads Db[1], and for type 4 it reads Db[2]. The
                            // extra straight run is signed and is skipped when it is zero.
                            pb = pb.Add(this.vector * Db[type - 2]);
                            if (!isBegin) num += 1;
                            poly.AddVertexAt(num, pb, 0, 0, 0);
                        }
                    }

                    //绘制背影图形
                    if (type == 1 || type == 2 || type == 3 || type == 4)
                    {
                        // The shape pass reads the polyline after the vertices above were added,
                        // so it attaches to the new outer end.
                        if (entitySet == null)
                            AddToPolyShiContent(poly, wd);
                        else
                            AddToPolyShiContent(poly, null, entitySet);
                    }
                }
                else
                {
                    //绘制箭头
                    if (entitySet == null)
                    {
                        // Kind 0 only gets the barb when the shape text is not recognised and the
                        // shape is not ShapeType 17. The barb method's own return value is not
                        // checked.
                        if (!AddToPolyShiContent(poly, wd) && ShapeType != 17) AddToPolyWgContent(poly);
                    }
                    else
                    {
                        if (!AddToPolyShiContent(poly, null, entitySet) && ShapeType != 17) AddToPolyWgContent(poly);
                    }
                }
            }
            catch (Exception ex)
            {
                WorkingEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// 在多段线中添加实体图像 背影图
        /// </summary>
        /// <param name="poly"></param>
        /// <param name="wd"></param>
        /// <param name="entitySet"></param>
        /// <returns></returns>
        private bool AddToPolyShiContent(Polyline poly, WorldDraw wd, DBObjectCollection entitySet = null)
        {
            bool flag = true;
            //判定起始部位
            short sb = 1;
            // sb chooses which side the perpendicular features go to. It flips for a negative type
            // 1 length or a negative type 2 angle, and flips again off the left side. isLeft must
            // have been set by AddToPoly.
            if ((this.type == 1 && this.Db[0] < 0) || (this.type == 2 && this.Angle < 0))
            {
                sb = -1;
            }
            if (!isLeft)
            {
                sb = (short)-sb;
            }
            Point2d point = poly.GetPoint2dAt(0);
            int num = 0;
            // The vector is recomputed here and overwrites the field, so AddToPoly's value for
            // ShapeType 17 is replaced.
            this.vector = (poly.GetPoint2dAt(0) - poly.GetPoint2dAt(1)).GetNormal();
            Point3d center;
            // When the first segment of a ShapeType 17 polyline is an arc, the arc's tangent is
            // used instead of the chord. The tangent is the center-to-vertex direction turned 90°
            // left.
            if (ShapeType == 17 && poly.GetBulgeAt(0) != 0.0)
            {
                center = GetArcCenter(poly.GetPoint2dAt(0).X, poly.GetPoint2dAt(0).Y, poly.GetPoint2dAt(1).X, poly.GetPoint2dAt(1).Y, poly.GetBulgeAt(0));
                this.vector = (poly.GetPoint2dAt(0) - center.ToPoint2d()).GetNormal().RotateLeft90();
            }
            if (!isBegin)
            {
                num = poly.NumberOfVertices - 1;
                this.vector = (poly.GetPoint2dAt(num) - poly.GetPoint2dAt(num - 1)).GetNormal();
                point = poly.GetPoint2dAt(num);
                // At the end, the tangent is negated, so it is taken relative to the end vertex.
                if (ShapeType == 17 && poly.GetBulgeAt(num - 1) != 0.0)
                {
                    center = GetArcCenter(poly.GetPoint2dAt(num - 1).X, poly.GetPoint2dAt(num - 1).Y, poly.GetPoint2dAt(num).X, poly.GetPoint2dAt(num).Y, poly.GetBulgeAt(num - 1));
                    this.vector = -(poly.GetPoint2dAt(num) - center.ToPoint2d()).GetNormal().RotateLeft90();
                }
            }
            string[] ds = { "直角_右", "直角_右1", "直角_左", "直角_左1", "平铲_右上", "平铲_右下", "平铲_左下", "平铲_左上", "清节间_右", "清节间_左", "大钱柱大节间清节间端部" };
            // Single-letter codes expand to full shape names before the lookup.
            if (DbWg.Length == 1 && Regex.IsMatch(DbWg, "^[src]$"))
            {
                if (DbWg == "s")
                {
                    DbWg = "直角_左";
                }
                else if (DbWg == "r")
                {
                    DbWg = "直角_右";
                }
                else if (DbWg == "c")
                {
                    DbWg = "清节间_左";
                }
                else if (DbWg == "c")
                {
                    DbWg = "清节间_右";
                }
            }
            //获取指定文字在数组中的位置
            int IsWink = Array.IndexOf(ds, Regex.Match(DbWg, @"^[0-9\u4e00-\u9FA50]*_?[0-9\u4e00-\u9FA50]*").Value);
            if (IsWink > -1)
            {
                // The position in ds is cast straight to JietouType, so the order of the array is
                // what selects the shape.
                Jietou ss = new Jietou((JietouType)(Byte)IsWink, 400, 0, true);
                // When the text has an underscore and any digits, the first run of digits becomes
                // BianJing. For "直角_左 20", that is 20.
                if (Regex.IsMatch(DbWg, @"_[\s\S]*") && Regex.IsMatch(DbWg, @"[0-9]+"))
                {
                    ss.BianJing = int.Parse(Regex.Match(DbWg, @"[0-9]+").Value);
                }
                if (entitySet != null)
                {
                    // The shape is drawn at the end point facing back along the line. The polyline
                    // itself is not changed in this branch.
                    ss.Draw(null, new Point3d(Eplane(), point), new Vector3d(Eplane(), this.vector.Negate()), 30, entitySet);
                }
                else
                {
                    ss.Draw(wd, new Point3d(Eplane(), point), new Vector3d(Eplane(), this.vector.Negate()), 30);
                }
            }
            else
            {
                switch (DbWg)
                {
                    // Names without an underscore are built from polyline vertices. "右" adds a
                    // 100-unit leg to side sb, and the "一" variant uses the opposite side.
                    case "直角右":
                        point = point.Add(this.vector.RotateBy(Math.PI / 2 * sb) * 100);
                        if (!isBegin) num++;
                        poly.AddVertexAt(num, point, 0, 0, 0);
                        break;
                    case "直角右一":
                        sb = (short)-sb;
                        point = point.Add(this.vector.RotateBy(Math.PI / 2 * sb) * 100);
                        if (!isBegin) num++;
                        poly.AddVertexAt(num, point, 0, 0, 0);
                        break;
                    case "直角左":
                        // The end vertex is pulled 30 units back along the line before the hook is
                        // added.
                        poly.SetPointAt(num, point.Add(-this.vector * 30));
                        point = poly.GetPoint2dAt(num);
                        Point2d point2 = point.Add(this.vector.RotateBy(Math.PI / 2 * sb) * 30);
                        Vector2d turn = this.vector.RotateBy(Math.PI / 2 * sb).Negate();
                        point = point2.Add(turn.RotateBy(Math.PI * 3 / 4 * sb) * 30);
                        if (!isBegin) num += 1;
                        poly.AddVertexAt(num, point, 0, 0, 0);
                        // The bulge goes on the segment between the moved end and the new vertex.
                        // At the end of the polyline that segment runs the other way, so its sign
                        // is negated.
                        if (isBegin) poly.SetBulgeAt(num, -Math.PI * 3 / 16 * sb);
                        else poly.SetBulgeAt(num - 1, -Math.PI * 3 / 16 * sb * -1);
                        // A second 60-unit stroke at 135° from the line completes the hook.
                        point = point.Add(this.vector.RotateBy(Math.PI * 3 / 4 * sb) * 30 * 2);
                        if (!isBegin)
                            num++;
                        poly.AddVertexAt(num, point, 0, 0, 0);
                        break;
                    case "直角左一":
                        sb = (short)-sb;
                        poly.SetPointAt(num, point.Add(-this.vector * 30));
                        point = poly.GetPoint2dAt(num);
                        Point2d point3 = point.Add(this.vector.RotateBy(Math.PI / 2 * sb) * 30);
                        Vector2d turn2 = this.vector.RotateBy(Math.PI / 2 * sb).Negate();
                        point = point3.Add(turn2.RotateBy(Math.PI * 3 / 4 * sb) * 30);
                        if (!isBegin) num += 1;
                        poly.AddVertexAt(num, point, 0, 0, 0);
                        if (isBegin) poly.SetBulgeAt(num, -Math.PI * 3 / 16 * sb);
                        else poly.SetBulgeAt(num - 1, -Math.PI * 3 / 16 * sb * -1);
                        point = point.Add(this.vector.RotateBy(Math.PI * 3 / 4 * sb) * 30 * 2);
                        if (!isBegin) num += 1;
                        poly.AddVertexAt(num, point, 0, 0, 0);
                        break;
                    // The end is pulled back 30 units, a 60-unit perpendicular vertex is added, an
                    // arc is put on that segment, and the last vertex runs 60 units back toward
                    // the line.
                    case "平铲右上":
                        poly.SetPointAt(num, point.Add(-this.vector * 30));
                        point = poly.GetPoint2dAt(num);
                        point = point.Add(this.vector.RotateBy(Math.PI / 2 * sb) * 60);
                        if (!isBegin) num += 1;
                        poly.AddVertexAt(num, point, 0, 0, 0);
                        if (isBegin) poly.SetBulgeAt(num, -Math.PI / 4 * sb);
                        else poly.SetBulgeAt(num - 1, -Math.PI / 4 * sb * -1);
                        point = point.Add(-this.vector * 60);
                        if (!isBegin) num += 1;
                        poly.AddVertexAt(num, point, 0, 0, 0);
                        break;
                    case "平铲右下":
                        sb = (short)-sb;
                        poly.SetPointAt(num, point.Add(-this.vector * 30));
                        point = poly.GetPoint2dAt(num);
                        point = point.Add(this.vector.RotateBy(Math.PI / 2 * sb) * 60);
                        if (!isBegin) num += 1;
                        poly.AddVertexAt(num, point, 0, 0, 0);
                        if (isBegin) poly.SetBulgeAt(num, -Math.PI / 4 * sb);
                        else poly.SetBulgeAt(num - 1, -Math.PI / 4 * sb * -1);
                        point = point.Add(-this.vector * 60);
                        if (!isBegin) num += 1;
                        poly.AddVertexAt(num, point, 0, 0, 0);
                        break;
                    default:
                        // Returning false tells AddToPoly that no shape was drawn, so kind 0 can
                        // add the barb.
                        flag = false;
                        break;
                }
            }
            return flag;
        }

        /// <summary>
        /// 在多段线中添加箭头等文字图像 前景及其他的
        /// </summary>
        /// <param name="poly"></param>
        /// <returns></returns>
        private bool AddToPolyWgContent(Polyline poly)
        {
            bool flag = true;
            try
            {
                Point2d point = poly.GetPoint2dAt(0);
                int num = 0;
                // This local vector shadows the field and does not change it.
                Vector2d vector = (poly.GetPoint2dAt(0) - poly.GetPoint2dAt(1)).GetNormal();
                if (!isBegin)
                {
                    num = poly.NumberOfVertices - 1;
                    vector = (poly.GetPoint2dAt(num) - poly.GetPoint2dAt(num - 1)).GetNormal();
                    point = poly.GetPoint2dAt(num);
                    num += 1;
                }
                // This uses the same left test as AddToPoly, recomputed from the current polyline.
                short sb = -1;
                if (vector.GetAngleTo(Vector2d.XAxis) > Math.PI / 2 + (vector.Y > 0 ? 0.1 : -0.1))
                {
                    sb = 1;
                }
                // The barb is a 100-unit vertex rotated 144° off the outward direction. For
                // example, with outward (1,0) and sb = −1, it points up and back toward the line.
                point = point.Add(vector.RotateBy(-Math.PI * 4 / 5 * sb) * 100);
                poly.AddVertexAt(num, point, 0, 0, 0);
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 格式化端部的文字 ，去除字符中非数字的 变成指定的数据
        /// </summary>
        /// <returns>格式化后的端部数据</returns>
        public static string FormatDb(string value)
        {
            // Lower-casing and trimming happen first, so matching and the length checks use the
            // normalised text.
            string str = value.ToLower().Trim();
            // Text made only of the listed characters maps to "180".
            if (Regex.IsMatch(str, @"^[别变に变]+$"))
            {
                return "180";
            }
            if (str.Length > 2)
            {
                // Every "180" without a minus becomes "-180", and this includes "1800".
                if (str.Contains("180") && !str.Contains("-180"))
                {
                    str = str.Replace("180", "-180");
                }
                List<string> list = new List<string>();
                // Each signed run of digits becomes one value, and everything between them is
                // dropped.
                for (Match match = new Regex("-?[0-9]{1,}").Match(str); match.Success; match = match.NextMatch())
                {
                    string value2 = match.Value;
                    list.Add(value2);
                }
                if (list.Count > 0)
                {
                    // When there is more than one value, a first value with magnitude above 135 is
                    // replaced by "120". For example, "150/20" becomes "120-20".
                    if (list.Count > 1 && (!Regex.IsMatch(list[0], @"^[\-0-9]*$") || Math.Abs(int.Parse(list[0])) > 135))
                    {
                        list[0] = "120";
                    }
                    if (list.Count > 2)
                    {
                        // Middle values lose their minus sign, but the first and last values keep
                        // theirs. For example, "30,180,50" becomes "30,-180,50", then "30-180-50".
                        for (int i = 1; i < list.Count - 1; i++)
                        {
                            if (list[i][0] == '-')
                            {
                                list[i] = list[i].Substring(1);
                            }
                        }
                    }
                    // Values are joined with '-', so a negative last value produces a double
                    // hyphen. For example, "30 -20" gives "30--20".
                    return string.Join("-", list);
                }
            }
            // Text of two characters or fewer, or longer text with no digits, is returned only
            // lower-cased and trimmed.
            return str;
        }
    }
}
