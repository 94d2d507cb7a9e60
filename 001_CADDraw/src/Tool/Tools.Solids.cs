/*
 * A static partial class of AutoCAD helpers. Three commands build or inspect 3D solids: they open
 * their own transaction through WorkingTransaction, add results with AddEntity, then commit, or
 * queue a command string for later. Two prompt helpers go through WorkingEditor and fall back to a
 * fixed value when the prompt does not end OK. The rest are stateless geometry utilities and
 * extension methods on points, vectors, extents, segments and arcs, plus a model-space query by
 * entity type and a random string builder.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Entitys;
using NPOI.HPSF;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Arc = Autodesk.AutoCAD.DatabaseServices.Arc;

namespace CADDraw.Tool
{
    public static partial class Tools
    {
        /// <summary>
        /// Asks for one Solid3d and queues a command that receives the solid through its handle.
        /// SendStringToExecute only queues the text, so the command runs after this method returns.
        /// </summary>
        [CommandMethod("Solid3dVolume")]
        public static void Solid3dVolume()
        {
            PromptEntityOptions options = new PromptEntityOptions("\n选择三维实体");
            options.SetRejectMessage("\n无效！");
            // Passing true accepts only exact Solid3d objects, not subclasses.
            options.AddAllowedClass(typeof(Solid3d), true);
            PromptEntityResult per = WorkingEditor.GetEntity(options);
            if (per.Status == PromptStatus.OK)
            {
                // The transaction is only used to read the handle and is disposed without Commit,
                // so nothing is written.
                using (Transaction tr = WorkingTransaction())
                {
                    Solid3d solid3d = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Solid3d;
                    StringBuilder command = new StringBuilder();
                    command.Append("inputpolyline ");//输入一个点，选外表面
                    command.Append("");
                    // Convert.ToString with base 16 gives lowercase hex, so handle 0x2A3 becomes
                    // "2a3", the form handent expects.
                    command.Append($"(handent \"{Convert.ToString(solid3d.Handle.Value, 16)}\")Yes");
                    command.Append("\n");//回车空格其中有一个键
                    // The three false flags leave the document inactive and do not echo the
                    // command text.
                    WorkingDocument.SendStringToExecute(command.ToString(), false, false, false);
                }
            }
        }

        /// <summary>
        /// Lofts two identical closed outlines 4000 apart into a solid on CADAxis. It then scans
        /// the solid's vertical faces and draws an open polyline on CADWall that lays each outline
        /// edge end to end along its chord direction, using the edge's own length.
        /// </summary>
        [CommandMethod("AddArcSolid")]
        public static void AddArcSolid()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            //创建下侧矩形
            Polyline pline = new Polyline();
            // A bulge is tan(sweep/4), so ±0.5 gives a sweep of about 106.26°. The -0.5 then +0.5
            // pair makes the bottom edge two opposite arcs, and bulge 0 makes the next edge
            // straight up to (20000,3000).
            pline.AddVertexAt(0, new Point2d(0, 0), -0.5, 0, 0);
            pline.AddVertexAt(1, new Point2d(10000, 0), 0.5, 0, 0);
            pline.AddVertexAt(2, new Point2d(20000, 0), 0, 0, 0);
            pline.AddVertexAt(3, new Point2d(20000, 3000), -0.5, 0, 0);
            pline.AddVertexAt(4, new Point2d(10000, 3000), 0.5, 0, 0);
            pline.AddVertexAt(5, new Point2d(0, 3000), 0, 0, 0);
            pline.Closed = true;
            pline.Elevation = 0;

            // Same outline at elevation 4000, so the loft is a straight 4000-unit prism of that
            // shape.
            Polyline pline1 = new Polyline();
            pline1.AddVertexAt(0, new Point2d(0, 0), -0.5, 0, 0);
            pline1.AddVertexAt(1, new Point2d(10000, 0), 0.5, 0, 0);
            pline1.AddVertexAt(2, new Point2d(20000, 0), 0, 0, 0);
            pline1.AddVertexAt(3, new Point2d(20000, 3000), -0.5, 0, 0);
            pline1.AddVertexAt(4, new Point2d(10000, 3000), 0.5, 0, 0);
            pline1.AddVertexAt(5, new Point2d(0, 3000), 0, 0, 0);
            pline1.Closed = true;
            pline1.Elevation = 4000;

            //创建3d实体
            Entity[] entities = new Entity[] { pline, pline1 };
            Entity[] group = new Entity[0];
            Solid3d solid3d = new Solid3d();
            // No guide curves and a null path, so the loft goes directly from pline to pline1 in
            // array order.
            solid3d.CreateLoftedSolid(entities, group, null, new LoftOptions());
            using (Transaction trans = WorkingTransaction())
            {
                // The Brep below is built from solid3d.ObjectId, so the solid has to be added here
                // first.
                AddEntity(trans, solid3d, CADLayer.CADAxis);
                trans.Commit();
            }
            //创建上侧的平面
            Point2d pt = pline.GetPoint2dAt(pline.NumberOfVertices - 1);

            double len = pline.Length;
            //获取平行的直纹面，循环每个边，按照法线方向，距离len生成polyline
            //传入的polyline必须是闭合
            Polyline polyline = new Polyline();
            polyline.AddVertexAt(0, pt, 0, 0, 0);
            ObjectId[] objectIds = new ObjectId[] { solid3d.ObjectId };
            SubentityId id = new SubentityId();
            // A default SubentityId with the solid's id path addresses the whole solid, so
            // brep.Faces lists all of its faces.
            Brep brep = new Brep(new FullSubentityPath(objectIds, id));

            var faces = brep.Faces.GetEnumerator();
            var face = new Region[2];
            while (faces.MoveNext())
            {
                // GetSubentity returns an entity for each face. Only Region results are examined
                // further.
                if ((solid3d.GetSubentity(faces.Current.SubentityPath)) is Region temp)//这里已经转换过了，就是为了判断下是不是Region，转换为Region的目的是获取normal和绑定的边
                {
                    // The exact Z == 0 test keeps only faces whose normal lies in the XY plane,
                    // that is, the vertical side faces.
                    if (temp.Normal.Z == 0)
                    {
                        // face[0] keeps the largest area, replaced only when a face beats it by
                        // more than 10. For areas 500, 505, 900: 500 goes to face[0], 505 goes to
                        // face[1], then 900 replaces face[0].
                        if (face[0] == null)
                        {
                            face[0] = temp;
                        }
                        else if (face[0].Area < temp.Area - 10)//这个10是为了压缩时不考虑由于精度引起的误差，可以自己设置吧
                        {
                            face[0] = temp;
                        }
                        else
                        {
                            face[1] = temp;
                        }
                    }
                }
            }

            //循环偏移多段线，获取外面一圈的直纹面
            int num = pline.NumberOfVertices - 1;
            // num starts at the last index, so the first pass handles the closing edge from vertex
            // 5 to vertex 0. Afterwards num trails i by one, so each edge is visited once.
            for (int i = 0; i < pline.NumberOfVertices; i++)
            {
                // Each new vertex starts from the previously added one, so the pieces chain end to
                // end.
                pt = polyline.GetPoint2dAt(polyline.NumberOfVertices - 1);
                Polyline polyline1 = new Polyline();
                // The two-vertex polyline1 carries the edge's bulge, so its Length is the arc
                // length for curved edges and the chord length for straight ones.
                polyline1.AddVertexAt(0, pline.GetPoint2dAt(num), pline.GetBulgeAt(num), 0, 0);
                polyline1.AddVertexAt(1, pline.GetPoint2dAt(i), 0, 0, 0);

                //判断当前的边是直线还是弧，如果是直线就偏移len(绝对坐标)，如果是曲线就以曲线的弦偏移len
                Vector2d vector = pline.GetPoint2dAt(i) - pline.GetPoint2dAt(num);
                Vector2d k = vector.GetNormal();
                // With bulge 0.5 over a 10000 chord, the radius is 6250 and the sweep 1.8546 rad,
                // giving length ≈11591. The edge (0,0)->(10000,0) therefore places the next vertex
                // 11591 along +X.
                polyline.AddVertexAt(i + 1, pt + k * polyline1.Length, 0, 0, 0);

                num = i;
            }

            // The result has one vertex more than the outline and is left open.
            using (Transaction trans = WorkingTransaction())
            {
                AddEntity(trans, polyline, CADLayer.CADWall);
                trans.Commit();
            }
        }

        /// <summary>
        /// Builds a network surface from two straight U curves and two bulged V curves and thickens
        /// it by 300, with the both-sides flag set, into a solid on CADProduce.
        /// </summary>
        [CommandMethod("AddArcSolid1")]
        public static void AddArcSolid1()
        {
            Line lin = new Line(new Point3d(6000, 0, 0), new Point3d(13380, 0, 0));
            Line lin1 = new Line(new Point3d(0, 6000, 0), new Point3d(0, 13800, 0));

            Polyline polyline = new Polyline();
            // This outer arc runs from (13380,0), where lin ends, to (0,13380).
            polyline.AddVertexAt(0, new Point2d(13380, 0), 0.5, 0, 0);
            polyline.AddVertexAt(1, new Point2d(0, 13380), 0, 0, 0);

            Polyline polyline1 = new Polyline();
            // This inner two-arc curve runs from (0,6000), where lin1 starts, to (6000,0), where
            // lin starts.
            polyline1.AddVertexAt(0, new Point2d(0, 6000), -0.5, 0, 0);
            polyline1.AddVertexAt(1, new Point2d(3000, 3000), -0.8, 0, 0);
            polyline1.AddVertexAt(2, new Point2d(6000, 0), 0, 0, 0);

            LoftProfile[] profile0 = new LoftProfile[]
            {
                new LoftProfile(lin),
                new LoftProfile(lin1)
            };
            LoftProfile[] profile1 = new LoftProfile[]
            {
                new LoftProfile(polyline),
                new LoftProfile(polyline1)
            };

            // CreateNetworkSurface takes the U profiles first and the V profiles second. Thicken
            // turns the surface into the Solid3d that gets added.
            Solid3d emesh = Surface.CreateNetworkSurface(profile0, profile1).Thicken(300, true);
            using (Transaction trans = WorkingTransaction())
            {
                AddEntity(trans, emesh, CADLayer.CADProduce);
                trans.Commit();
            }
        }


        /// <summary>
        /// 获取用户输入int
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int GetInputInt(string Message, int n)
        {
            // For CADversion below 25, BoBao_ receives the message before the prompt.
            if (EMenu.Current.CADversion < 25)
            {
                BoBao_(Message);
            }
            PromptIntegerOptions promptIntegerOptions = new PromptIntegerOptions("输入" + Message);
            // n is offered as the default and is also the fallback below.
            promptIntegerOptions.DefaultValue = n;
            PromptIntegerResult promptIntegerResult = WorkingEditor.GetInteger(promptIntegerOptions);
            if (promptIntegerResult.Status == PromptStatus.OK)
            {
                return promptIntegerResult.Value;
            }

            // Any status other than OK, such as a cancel, returns n unchanged.
            return n;
        }

        //获取洞口的长宽
        public static int[] GetJieMian(string jiem)
        {
            // Stays {0,0} unless both parts parse, so callers see zero width and height for bad
            // input.
            int[] vs = new int[2];
            // [0-9]* also matches an empty run, so IsMatch is true for every string. The length
            // test above 4 is what filters here.
            if (jiem.Length > 4 && Regex.IsMatch(jiem, @"[0-9]*"))
            {
                // "1200x2100" gives {1200,2100} and "800×2000" splits the same way. "1200x" leaves
                // one part and keeps {0,0}.
                string[] strs = jiem.Split(new string[] { "x", "X", "×" }, StringSplitOptions.RemoveEmptyEntries);
                if (strs.Length == 2 && int.TryParse(strs[0], out int w) && int.TryParse(strs[1], out int h))
                {
                    vs[0] = w;
                    vs[1] = h;
                }
            }
            return vs;
        }

        /// <summary>
        /// 获取二维轻量化多段线中的实际点
        /// </summary>
        /// <param name="polyg"></param>
        /// <returns></returns>
        public static Point3dCollection GetPolyline2dPoints(Polyline2d polyg)
        {
            // vId.GetObject uses the top transaction, so a caller must have one open.
            Point3dCollection polyPoints = new Point3dCollection();//创建一个捕捉点的集合对象
            foreach (ObjectId vId in polyg)//可以看做vi的指针
            {
                Vertex2d vertex2D = (Vertex2d)vId.GetObject(OpenMode.ForRead);
                // VertexPosition maps the vertex's stored position to world coordinates.
                polyPoints.Add(polyg.VertexPosition(vertex2D));//将vertex2D转换为世界点，并添加到polyPoints中
            }
            return polyPoints;
        }

        /// <summary>
        /// 获取矩形的中点
        /// </summary>
        /// <param name="box"></param>
        /// <returns></returns>
        public static Point3d Centre(this Extents3d box)
        {
            // Midpoint on each axis. Min (0,0,0) and max (10,4,2) give (5,2,1).
            return new Point3d
            (0.5 * (box.MaxPoint.X + box.MinPoint.X),
                0.5 * (box.MaxPoint.Y + box.MinPoint.Y),
                0.5 * (box.MaxPoint.Z + box.MinPoint.Z));
        }
        //根据门厚度获取包框墙左右两个端点
        internal static Tuple<Point3d, double> GetPointByThick(Point3d ptS, Point3d ptE, Point3d ptM, double dThick)
        {
            // dThick goes through Atan and later through sine, so dThick 0 makes the sine 0 and
            // dis infinite.
            var tanThick = Math.Atan(dThick);
            var vec0 = ptS - ptE;
            vec0.GetNormal();//墙上面一条线向量

            vec0 = ptM - ptE;
            vec0.GetNormal();//墙下面一条线向量

            var midLine = GetArcCenter(ptE.X, ptE.Y, ptM.X, ptM.Y, dThick);
            vec0 = ptM - ptE;
            // Half the ptE–ptM distance over sin(2·atan(dThick)). dThick 1 gives sin(π/2)=1, so a
            // 2000 span gives dis 1000.
            var dis = Math.Abs(vec0.Length / 2 / Math.Sin(tanThick * 2));


            vec0 = midLine - ptS;
            var disOrigin = vec0.Length;

            //求得点
            vec0 = ptS - midLine;
            // Moves from midLine toward ptS by dis.
            var ptCenter = midLine.Add(vec0.GetNormal() * dis);

            //新的逻辑是：以吧底线，侧面线和中线构成的三个角的显逻辑区分角度，由于insert支持的是右手坐标系逆时针为正，所谓角度必须逆时针，所以得到的最小角度代表的线为底线，最大角度代表的线为斜线

            var vec1 = ptE - midLine;
            vec1 = vec1.GetNormal();
            // GetAngleTo is unsigned in [0, π], so directions mirrored across the X axis compare
            // equal.
            var angle1 = vec1.GetAngleTo(Vector3d.XAxis);

            var vec2 = ptM - midLine;
            vec2 = vec2.GetNormal();
            // angle2 is the smaller X-axis angle of the ptE and ptM directions.
            var angle2 = Math.Min(angle1, vec2.GetAngleTo(Vector3d.XAxis));

            var vec3 = ptE - midLine;
            vec3 = vec3.GetNormal();
            var angle3 = vec3.GetAngleTo(Vector3d.XAxis);

            var vec4 = ptM - midLine;
            vec4 = vec4.GetNormal();
            var angle4 = Math.Max(angle3, vec4.GetAngleTo(Vector3d.XAxis));

            // The window is 4·|atan(dThick)| wide, which is π for dThick 1.
            var angleMax = angle2 + Math.Abs(tanThick) * 4;
            var vec5 = ptS - midLine;
            vec5 = vec5.GetNormal();
            var ptangle = vec5.GetAngleTo(Vector3d.XAxis);

            // Both bounds are strict, so a ptS direction exactly at angle2 falls into the else
            // branch.
            if (ptangle > angle2 && ptangle < angleMax)
            {
                //调整底线到上侧边的距离
                return new Tuple<Point3d, double>(ptCenter, Math.Abs(dis - disOrigin));
            }
            else
            {
                // Outside the window the result is the origin paired with 10000.
                return new Tuple<Point3d, double>(new Point3d(), 10000);
            }
        }

        /// <summary>
        /// 判断一个点是否在矩形内
        /// </summary>
        /// <param name="box"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        public static bool Contains(this Extents2d box, Point3d pt)
        {
            // Inclusive on every edge and ignores Z. Box (0,0)-(10,10) contains (10,5,99).
            return box.MinPoint.X <= pt.X && pt.X <= box.MaxPoint.X && box.MinPoint.Y <= pt.Y && pt.Y <= box.MaxPoint.Y;
        }

        /// <summary>
        /// 判断两个矩形是否相交
        /// </summary>
        /// <param name="box1"></param>
        /// <param name="box2"></param>
        /// <returns></returns>
        public static bool Inter(this Extents2d box1, Extents2d box2)
        {
            // Strict comparisons, so boxes that only share an edge, like (0,0)-(10,10) and
            // (10,0)-(20,10), do not intersect.
            return box2.MinPoint.X < box1.MaxPoint.X && box2.MaxPoint.X > box1.MinPoint.X && box2.MinPoint.Y < box1.MaxPoint.Y && box2.MaxPoint.Y > box1.MinPoint.Y;
        }

        /// <summary>
        /// 设置系统变量
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public static void SetSystemVariable(string name, object value)
        {
            Application.SetSystemVariable(name, value);
        }

        /// <summary>
        /// 通过角度获取变化向量
        /// </summary>
        /// <param name="Angle"></param>
        /// <returns></returns>
        public static Vector3d GetAngleVector(this double Angle)
        {
            // Angle in radians gives a unit XY vector. π/2 gives approximately (0,1,0).
            return new Vector3d(Math.Cos(Angle), Math.Sin(Angle), 0);
        }

        /// <summary>
        /// 获取两点的1/3处的点
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static Point3d OneThirdPoint(Point3d p1, Point3d p2)
        {
            Vector3d v = p2 - p1;//创建一个由p1指向p2的向量
            // p1 (0,0,0) and p2 (9,3,0) give (3,1,0), the point nearer p1.
            Point3d q = p1.Add(v / 3);//p1向v方向绘制1/3向量
            return q;
        }

        #region --扩展方法 从数据库中获取各种实体 GetEntInDB()无法获取块内的实体
        /// <summary>
        /// 获取模型空间全部的实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="db"></param>
        /// <returns></returns>
        public static List<T> GetEntsInModelSpace<T>(this Database db) where T : Entity
        {
            // Opens for read and skips erased objects.
            return db.GetEntsInModelSpace<T>(OpenMode.ForRead, false);
        }

        /// <summary>
        /// 获取模型空间全部的实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="db"></param>
        /// <param name="mode"></param>
        /// <param name="openErased"></param>
        /// <returns></returns>
        public static List<T> GetEntsInModelSpace<T>(this Database db, OpenMode mode, bool openErased) where T : Entity
        {
            // Selection runs through the active document's editor. db only serves as the extension
            // target.
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            List<T> ents = new List<T>();

            //设置过滤器
            string typeName = RXObject.GetClass(typeof(T)).DxfName;
            // Group 0 selects by type and group 410 restricts the selection to the Model layout.
            SelectionFilter filter = new SelectionFilter(new TypedValue[]
            {
            new TypedValue((int)DxfCode.Start,typeName),//获取实体类型
            new TypedValue((int)DxfCode.LayoutName,"Model")});//获取模型空间

            //与当前模型空间绑定
            PromptSelectionResult psr = ed.SelectAll(filter);

            //判断是否符合这个实体类型
            if (psr.Status == PromptStatus.OK)
            {
                //获取实体的id集
                ObjectId[] ids = psr.Value.GetObjectIds();

                //遍历这个集合
                foreach (var mid in ids)
                {
                    //将指定的实体添加到集合
                    T ent = (T)mid.GetObject(mode, openErased);
                    // The cast to T relies on the DXF filter having matched only T objects.
                    // GetObject needs an open top transaction; an empty or failed selection
                    // returns an empty list.
                    ents.Add(ent);
                }
            }
            return ents;
        }
        #endregion



        /// <summary>
        /// 获取用户输入
        /// </summary>
        /// <param name="prompt"></param>
        /// <returns></returns>
        public static double GetInputNumeral(string prompt)
        {
            // Same flow as GetInputInt, but fixed at 0: a cancel and an entered 0 return the same
            // value.
            if (EMenu.Current.CADversion < 25)
            {
                BoBao_(prompt);
            }
            PromptDoubleOptions promptDoubleOptions = new PromptDoubleOptions("输入" + prompt);
            promptDoubleOptions.DefaultValue = 0;
            PromptDoubleResult promptDoubleResult = WorkingEditor.GetDouble(promptDoubleOptions);
            if (promptDoubleResult.Status == PromptStatus.OK)
            {
                return promptDoubleResult.Value;
            }

            return 0;
        }

        /// <summary>
        /// 转换角度到弧度
        /// /误差大了
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static double AngleToBulge(double angle)
        {
            // Despite the name, converts degrees to radians. |angle| ≤ 1 returns 0, so 90 gives
            // 1.5708 and 0.5 gives 0.
            double bulge = 0;
            if (Math.Abs(angle) > 1)
            {
                bulge = angle / 180.0 * Math.PI;

            }
            return bulge;
        }

        internal static double CrossProduct(this Vector2d a, Vector2d b)
        {
            // Z of the 3D cross product, positive when b lies counterclockwise of a. (1,0)×(0,1) =
            // 1.
            return (((a.X * b.Y) - (a.Y * b.X))); // 二维的叉积结果为数字...
        }

        internal static bool IsPointOnArc(Point3d s, Point3d e, double angle, Point3d N, Point3d o)
        {
            // Atan2 angles of s, e and N around o lie in (-π, π]. Their distance to o is compared
            // against the radius len1.
            var x = s.X - o.X;
            var y = s.Y - o.Y;
            /*包括方向朝向*/
            var len1 = Math.Sqrt((x) * (x) + (y) * (y));
            var angle0 = Math.Atan2(y, x);

            x = e.X - o.X;
            y = e.Y - o.Y;
            var angle1 = Math.Atan2(y, x);

            x = N.X - o.X;
            y = N.Y - o.Y;
            var angleN = Math.Atan2(y, x);


            // For angle ≥ π/4 the angle of N is mirrored before the range test.
            if (angle >= Math.PI / 4)
            {
                angleN = -angleN;
            }

            var len = Math.Sqrt((x) * (x) + (y) * (y));

            var angleMax = Math.Max(angle0, angle1);
            var angleMin = Math.Min(angle0, angle1);
            // Half-open range [min, max) with ±3 radius tolerance. With o at the origin, s (10,0),
            // e (0,10) and N (7.07,7.07), angle 0.5 gives true; angle 1 mirrors N to -π/4 and
            // gives false.
            if (angleN >= angleMin && angleN < angleMax && len > len1 - 3 && len < len1 + 3)
            {
                return true;
            }
            else
            {
                return false;
            }

        }


        /// <summary>
        /// 判断两条线段是否同向
        /// </summary>
        /// <param name="L1"></param>
        /// <param name="L2"></param>
        /// <returns></returns>
        public static bool IsColinearTo(LineSegment2d L1, LineSegment2d L2)
        {
            var d1 = L1.Direction;
            var d2 = L2.Direction;
            // Compares unit directions within 0.01 only. Offset parallel segments return true, and
            // opposite directions return false.
            if (Math.Abs(d1.X - d2.X) < 0.01 && Math.Abs(d1.Y - d2.Y) < 0.01)
            {
                return true;
            }
            return false;
        }


        public static Point3d PolarPoint(this Point3d point, double angle, double dist)
        {
            // Angle in radians with Z kept. (0,0,5), 0, 10 gives (10,0,5).
            return new Point3d(point.X + (dist * Math.Cos(angle)), point.Y + (dist * Math.Sin(angle)),
                point.Z);
        }

        /// <summary>
        /// 创建一个圆弧，从起点和角度
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="startPoint">圆弧起点</param>
        /// <param name="centerPoint">圆弧圆心点</param>
        /// <param name="angle">圆弧角度</param>
        public static void CreateArc(this Arc arc, Point3d startPoint, Point3d centerPoint, double angle)
        {
            arc.Center = centerPoint;
            // Radius comes from the full 3D distance, while the start angle uses only the XY
            // offset.
            arc.Radius = centerPoint.DistanceTo(startPoint);
            Vector2d v = new Vector2d(startPoint.X - centerPoint.X, startPoint.Y - centerPoint.Y);
            arc.StartAngle = v.Angle;
            // The arc runs counterclockwise from StartAngle, so a positive angle sweeps that many
            // radians.
            arc.EndAngle = v.Angle + angle;
        }

        /// <summary>
        /// 生成UUID--
        /// </summary>
        /// <param name="length">要生成的UUID位数</param>
        /// <param name="custom">使用使用者自定义的字符集</param>
        /// <returns></returns>
        public static string GetRandomString(int length, bool useNum, bool useLow, bool useUpp, bool useSpe, string custom)
        {
            // Four random bytes are drawn for each output character.
            byte[] b = new byte[4];    //密码学中的加密随机数生成器
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

            // A length of 0 or less returns null.
            string s = null;
            //字符字典
            string chars = custom;
            //加入数字
            if (useNum == true)
            {
                chars += "1234567890";
            }
            //加入小写
            if (useLow == true)
            {
                chars += "abcdefghijklmnopqrstuvwxyz";
            }
            //加入大写
            if (useUpp == true)
            {
                chars += "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            }
            //加入特殊字符
            if (useSpe == true)
            {
                chars += @"*?-+_";
            }
            for (int i = 0; i < length; i++)
            {
                rng.GetBytes(b);
                // A 32-bit value modulo the set size selects the index. With 10 characters,
                // 4294967295 gives index 5.
                s = s + chars.Substring((int)(BitConverter.ToUInt32(b, 0) % (uint)chars.Length), 1);
            }
            return s;
        }
    }

}
