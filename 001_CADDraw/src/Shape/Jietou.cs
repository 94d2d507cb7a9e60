/*
 * Models a joint placed along a steel bar shape: its type, length and spacing. It turns that joint
 * into drawing geometry and lays joints out along bars. A Jietou is built from menu values, or it
 * is decoded from a Point3d. The WorldDraw Draw either paints the joint's symbol directly or, when
 * given a collection, adds the polylines there for the caller to keep; the Graphics Draw paints a
 * small pixel icon. ComputeJt and ComputeJt_pl place joints along a straight bar or a polyline
 * using the spacings in the shared list EMenu.Current.yccds, which both methods read, clear and
 * extend, so values left by one call carry into the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;//用于请求用户输入的类，如 PromptEntityOptions 和 PromptSelectionResult。还定义了响应的类，如 PromptSelectionResult、PromptDoubleResult 以及 PromptPointResult。
using Autodesk.AutoCAD.Geometry;//用于定义图形的类，如 Point3d、Point2d 和 Vector3d
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;//将 Application 类定义为别名。有必要这样做，因为 AutoCAD .NET API 同时命名空间和类都使用“Application”
using CADDraw;
using CADDraw.Tool;
using CADDraw.Attributes;
using CADDraw.Shape;

namespace CADDraw.Shape
{
    /// <summary>
    /// A value type: a copy taken from a list is independent, so changing a field on the copy
    /// leaves the element untouched unless the copy is assigned back.
    /// </summary>
    public struct Jietou
    {
        public JietouType Type;
        /// <summary>
        /// Kept non-negative by the first constructor; for 搭接 it is the span drawn by Draw.
        /// </summary>
        public int Length;
        /// <summary>
        /// The spacing taken from the spacing list; Distance2 starts equal to it and ComputeJt_pl
        /// overwrites it with the offset from the previous joint on the same polyline segment.
        /// </summary>
        public int Distance;
        public int Distance2;
        /// <summary>
        /// Every constructor here sets this to 0; when it is positive, Draw labels 套筒 and 反套 joints
        /// with the value followed by mm.
        /// </summary>
        public int BianJing;
        public Jietou(JietouType t, int length,int d, bool isJZCD = true)
        {
            this.Type = t;
            this.Length = length;
            if (this.Length < 0)
            {
                this.Length = -this.Length;
            }
            this.Distance = d;
            this.Distance2 = d;
            if (isJZCD)
            {
                // For these four types a length over 50 is rejected: Length becomes 0 and a prompt
                // is written to the shared menu field Jtcd. The test reads the argument length,
                // not the sign-corrected field.
                if(this.Type==JietouType.套筒 || this.Type == JietouType.对焊 || this.Type == JietouType.反套 || this.Type == JietouType.飞套)
                {
                    if(length>50)
                    {
                        this.Length = 0;
                        EMenu.Current.Jtcd = "无法计算，需连接数值，请输入...";
                    }
                }
                else
                {
                    // Other types get a default when no length is given: 500 for 搭接, 200
                    // otherwise. For example, new Jietou(JietouType.正丝, 0, 9000) ends with Length
                    // 200 and both distances at 9000.
                    if (this.Length == 0)
                    {
                        if (this.Type == JietouType.搭接)
                        {
                            this.Length = 500;
                        }
                        else
                        {
                            this.Length = 200;
                        }
                    }
                }                
            }            
            this.BianJing = 0;
        }
        /// <summary>
        /// Decodes a joint stored as a point: X holds the type byte, Y the length and Z the
        /// distance; a zero d leaves Distance2 equal to Distance.
        /// </summary>
        public Jietou(Point3d p, int d)
        {
            this.Type = (JietouType)Enum.ToObject(typeof(JietouType), (byte)p.X);
            this.Length = (int)p.Y;
            this.Distance = (int)p.Z;

            this.Distance2 = d == 0 ? this.Distance : d;
            this.BianJing = 0;
        }
        /// <summary>
        /// Decodes the packed form, where X carries the type in its low 4 bits and Distance2 in the
        /// remaining bits. Example: X = 1603 gives type 1603 &amp; 15 = 3 (对焊) and Distance2 1603
        /// &gt;&gt; 4 = 100.
        /// </summary>
        public Jietou(Point3d p)
        {
            int dijian = (int)p.X;
            int type = dijian & 15;
            int d2 = dijian >> 4;
            this.Type = (JietouType)Enum.ToObject(typeof(JietouType), type);
            this.Length = (int)p.Y;
            this.Distance = (int)p.Z;
            this.Distance2 = d2;
            this.BianJing = 0;
        }
        /// <summary>
        /// 动态绘制接头
        /// </summary>
        /// <param name="wd">临时图形</param>
        /// <param name="point">插入点</param>
        /// <param name="vector">法线</param>
        /// <param name="lineWidth">线宽</param>
        public bool Draw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw wd, Point3d point, Vector3d vector, double lineWidth, DBObjectCollection entitySet = null)
        {
            // Returns false if any step throws and true otherwise. With entitySet, the created
            // polylines are added to it and nothing is drawn; without it, they go straight to wd.
            bool flag;
            try
            {
                // v2 is the unit direction of the bar in the plane from Tools.Eplane, and v3 is
                // its perpendicular; every symbol is built from offsets along these two, in
                // drawing units.
                Vector3d normal = vector.GetNormal();
                Vector2d v2 = normal.Convert2d(Tools.Eplane());
                Vector2d v3 = v2.RotateBy((Math.PI/2));
                Point2d pt = new Point2d(point.X, point.Y);
                // ts[1] is the style used for the BianJing labels.
                Autodesk.AutoCAD.GraphicsInterface.TextStyle[] ts = Tools.ZiGao(CADDraw.Attributes.EMenu.Current.ZG.ZG);
                Vector3d vector1 = Tools.ToVector3d(v2);
                Vector3d vector2 = Tools.ToVector3d(v3);
                // vector1 and vector2 steer only the BianJing label and flip when the bar points
                // leftward. The cutoff is π/2 + 0.1 when Y is positive and π/2 − 0.1 otherwise.
                if (vector.GetAngleTo(Vector3d.XAxis) > Math.PI / 2 + (vector.Y > 0 ? 0.1 : -0.1))
                {
                    vector1 = -vector1;
                    vector2 = -vector2;
                }
                // pl is shared by the single-polyline symbols, while the multi-stroke symbols
                // build their own polylines. The last two arguments of wd.Geometry.Polyline are
                // the start vertex and the segment count, which for the open shapes equals the
                // vertex count minus one.
                Polyline pl = new Polyline(2);
                JietouType jietoutype = this.Type;
                if (jietoutype != JietouType.搭接)
                {
                    if (jietoutype != JietouType.套筒)
                    {
                        if (jietoutype != JietouType.反套)
                        {
                            if (jietoutype != JietouType.对焊)
                            {
                                if (jietoutype == JietouType.单面焊 || jietoutype == JietouType.双面焊)
                                {
                                    // Draws one 200-unit stroke through the point, tilted π/25
                                    // (7.2°) from the bar and twice the line width thick; both
                                    // weld types share it.
                                    pl.AddVertexAt(0, pt.Add(v2.RotateBy(Math.PI / 25) * -100), 0.0, 0.0, 0.0);
                                    pl.AddVertexAt(1, pt.Add(v2.RotateBy(Math.PI / 25) * 100), 0.0, 0.0, 0.0);
                                    pl.ConstantWidth = lineWidth * 2.0;
                                    if (entitySet != null)
                                    {
                                        entitySet.Add(pl);
                                    }
                                    else
                                    {
                                        wd.Geometry.Polyline(pl, 0, 1);
                                    }
                                }
                                else if (jietoutype == JietouType.正丝)
                                {
                                    // Three cross ticks, each 120 long, at −60, 0 and +60 along
                                    // the bar.
                                    for (int i = 0; i < 3; i++)
                                    {
                                        Polyline pll = new Polyline(2);
                                        pll.AddVertexAt(0, pt.Add(v3 * 60) + v2 * (-60 + 60 * i), 0, 0, 0);
                                        pll.AddVertexAt(1, pt.Add(-v3 * 60) + v2 * (-60 + 60 * i), 0, 0, 0);
                                        pll.ConstantWidth = 10;
                                        if (entitySet != null)
                                        {
                                            entitySet.Add(pll);
                                        }
                                        else
                                        {
                                            wd.Geometry.Polyline(pll, 0, 1);
                                        }
                                    }
                                }
                                else if (jietoutype == JietouType.反丝)
                                {
                                    // A zigzag: six vertices alternate between +60 and −60 across
                                    // the bar while stepping 40 along it, from −100 to +100.
                                    for (int i = 0; i < 6; i++)
                                    {
                                        pl.AddVertexAt(i, pt.Add(v3 * (i % 2 > 0 ? -60 : 60)) + v2 * (-100 + 40 * i), 0, 10, 10);
                                    }
                                    if (entitySet != null)
                                    {
                                        entitySet.Add(pl);
                                    }
                                    else
                                    {
                                        wd.Geometry.Polyline(pl, 0, 5);
                                    }
                                }
                                else if (jietoutype == JietouType.锚板)
                                {
                                    // A tapered plate whose widths grow from 70 to 150 over the
                                    // middle vertices. Polyline width lies across each segment, so
                                    // the plate stands across the bar.
                                    pl.AddVertexAt(0, pt.Add(v2 * -45), 0, 70, 70);
                                    pl.AddVertexAt(1, pt.Add(v2 * -20), 0, 70, 150);
                                    pl.AddVertexAt(2, pt.Add(v2 * 20), 0, 150, 150);
                                    pl.AddVertexAt(3, pt.Add(v2 * 45), 0, 150, 150);
                                    if (entitySet != null)
                                    {
                                        entitySet.Add(pl);
                                    }
                                    else
                                    {
                                        wd.Geometry.Polyline(pl, 0, 3);
                                    }
                                }
                                else if (jietoutype == JietouType.飞套)
                                {
                                    // An outer box of half-width r1 and length 200 closes at
                                    // vertex 4, then the same path continues to an open inner box
                                    // at r2. For example, lineWidth 20 gives half-widths 55 and
                                    // 30.
                                    double r1 = lineWidth + 35;
                                    double r2 = lineWidth + 10;
                                    pl.AddVertexAt(0, pt.Add(v3 * r1) + v2 * 100, 0, 0, 0);
                                    pl.AddVertexAt(1, pt.Add(v3 * r1) + v2 * -100, 0, 0, 0);
                                    pl.AddVertexAt(2, pt.Add(-v3 * r1) + v2 * -100, 0, 0, 0);
                                    pl.AddVertexAt(3, pt.Add(-v3 * r1) + v2 * 100, 0, 0, 0);
                                    pl.AddVertexAt(4, pt.Add(v3 * r1) + v2 * 100, 0, 0, 0);
                                    pl.AddVertexAt(5, pt.Add(v3 * r2) + v2 * 100, 0, 0, 0);
                                    pl.AddVertexAt(6, pt.Add(v3 * r2) + v2 * -100, 0, 0, 0);
                                    pl.AddVertexAt(7, pt.Add(-v3 * r2) + v2 * -100, 0, 0, 0);
                                    pl.AddVertexAt(8, pt.Add(-v3 * r2) + v2 * 100, 0, 0, 0);
                                    pl.ConstantWidth = 5;
                                    if (entitySet != null)
                                    {
                                        entitySet.Add(pl);
                                    }
                                    else if (wd != null)
                                    {
                                        wd.Geometry.Polyline(pl, 0, 8);
                                    }
                                }
                                else if (jietoutype == JietouType.飞丝)
                                {
                                    // The same three ticks as 正丝, plus two 150-long strokes along
                                    // the bar, 30 to either side.
                                    for (int i = 0; i < 3; i++)
                                    {
                                        Polyline pll = new Polyline(2);
                                        pll.AddVertexAt(0, pt.Add(v3 * 60) + v2 * (-60 + 60 * i), 0, 0, 0);
                                        pll.AddVertexAt(1, pt.Add(-v3 * 60) + v2 * (-60 + 60 * i), 0, 0, 0);
                                        pll.ConstantWidth = 10;
                                        if (entitySet != null)
                                        {
                                            entitySet.Add(pll);
                                        }
                                        else
                                        {
                                            wd.Geometry.Polyline(pll, 0, 1);
                                        }
                                    }
                                    for (int i = 0; i < 2; i++)
                                    {
                                        Polyline pll = new Polyline(2);
                                        pll.AddVertexAt(0, pt.Add(v3 * (i == 0 ? 30 : -30)) + v2 * 75, 0, 0, 0);
                                        pll.AddVertexAt(1, pt.Add(v3 * (i == 0 ? 30 : -30)) + v2 * -75, 0, 0, 0);
                                        pll.ConstantWidth = 10;
                                        if (entitySet != null)
                                        {
                                            entitySet.Add(pll);
                                        }
                                        else
                                        {
                                            wd.Geometry.Polyline(pll, 0, 1);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // 对焊 ignores direction: two half-circle arcs (bulge 1) of diameter
                                // 40 around the point, drawn 40 wide, make a solid dot reaching
                                // radius 40.
                                pl.AddVertexAt(pl.NumberOfVertices, new Point2d(point.X - 20, point.Y), 1.0, 40, 40);
                                pl.AddVertexAt(pl.NumberOfVertices, new Point2d(point.X + 20, point.Y), 1.0, 40, 40);
                                pl.Closed = true;
                                if (entitySet != null)
                                {
                                    entitySet.Add(pl);
                                }
                                else
                                {
                                    wd.Geometry.Polyline(pl, 0, 1);
                                }
                            }
                        }
                        else
                        {
                            // A box of half-width lineWidth + 30 and length 200, with one diagonal
                            // from vertex 4 to vertex 5.
                            double r = lineWidth + 30;
                            pl.AddVertexAt(0, pt.Add(v3 * r) + v2 * 100, 0, 0, 0);
                            pl.AddVertexAt(1, pt.Add(v3 * r) + v2 * -100, 0, 0, 0);
                            pl.AddVertexAt(2, pt.Add(-v3 * r) + v2 * -100, 0, 0, 0);
                            pl.AddVertexAt(3, pt.Add(-v3 * r) + v2 * 100, 0, 0, 0);
                            pl.AddVertexAt(4, pt.Add(v3 * r) + v2 * 100, 0, 0, 0);
                            pl.AddVertexAt(5, pt.Add(-v3 * r) + v2 * -100, 0, 0, 0);
                            pl.ConstantWidth = 5;
                            if (entitySet != null)
                            {
                                entitySet.Add(pl);
                            }
                            else if (wd != null)
                            {
                                wd.Geometry.Polyline(pl, 0, 5);
                            }
                            if (this.BianJing > 0)
                            {
                                // The label sits 260 back along the flipped perpendicular and 70
                                // along the bar direction.
                                Point3d pPos = Tools.ToPoint3d(pt);
                                pPos = pPos.Add(-vector2 * 260);
                                LText t = new LText(pPos.Add(vector1 * 70), this.BianJing.ToString() + "mm", vector1, TextHorizontalMode.TextMid, TextVerticalMode.TextBase);
                                if (entitySet == null)
                                {
                                    t.DrawText(wd, ts[1], 2);
                                }
                                else
                                {
                                    t.AddToCollection(entitySet, ts[1], 2);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Widths alternate between 40 and 0 per segment, so the two sides along
                        // the bar are 40 thick and the two ends are thin. r is half of lineWidth +
                        // 40, for example 30 when lineWidth is 20.
                        double r = (lineWidth + 40) / 2;
                        pl.AddVertexAt(0, pt.Add(v3 * r) + v2 * 100, 0, 40, 40);
                        pl.AddVertexAt(1, pt.Add(v3 * r) + v2 * -100, 0, 0, 0);
                        pl.AddVertexAt(2, pt.Add(-v3 * r) + v2 * -100, 0, 40, 40);
                        pl.AddVertexAt(3, pt.Add(-v3 * r) + v2 * 100, 0, 0, 0);
                        pl.AddVertexAt(4, pt.Add(v3 * r) + v2 * 100, 0, 40, 40);
                        if (entitySet != null)
                        {
                            entitySet.Add(pl);
                        }
                        else
                        {
                            wd.Geometry.Polyline(pl, 0, 4);
                        }                       
                        if (this.BianJing > 0)
                        {
                            Point3d pPos = Tools.ToPoint3d(pt);
                            pPos = pPos.Add(-vector2 * 260);
                            LText t = new LText(pPos.Add(vector1 * 70), this.BianJing.ToString() + "mm", vector1, TextHorizontalMode.TextMid, TextVerticalMode.TextBase);
                            if(entitySet == null)
                            {
                                t.DrawText(wd, ts[1],2);
                            }
                            else
                            {
                                t.AddToCollection(entitySet, ts[1],2);
                            }                            
                        }
                    }
                }
                else
                {
                    // A zero length becomes 100. Since Draw runs on the struct itself, the change
                    // stays on the value it was called on.
                    if (this.Length == 0)
                    {
                        this.Length = 100;
                    }
                    // Stroke 0 is a 60-wide bar spanning −Length/2 to +Length/2. Strokes 1–3 are
                    // 120-long ticks at −Length/2, 0 and +Length/2, with the first offset
                    // repeated. Length 500 gives a bar from −250 to 250.
                    int[] lines = new int[] { -this.Length / 2, -this.Length / 2, 0, this.Length / 2 };
                    for (int i = 0; i < 4; i++)
                    {
                        Polyline pll = new Polyline(2);
                        pll.AddVertexAt(0, i != 0 ? pt.Add(v3 * 60).Add(v2 * lines[i]) : pt.Add(v2 * lines[i]), 0, 0, 0);
                        pll.AddVertexAt(1, i != 0 ? pt.Add(-v3 * 60).Add(v2 * lines[i]) : pt.Add(v2 * -lines[i]), 0, 0, 0);
                        pll.ConstantWidth = i != 0 ? 20 : 60;
                        if (entitySet != null)
                        {
                            entitySet.Add(pll);
                        }
                        else
                        {
                            wd.Geometry.Polyline(pll, 0, 1);
                        }
                    }
                }                
                // With entitySet, the polyline belongs to the collection, so it is disposed only
                // when drawing directly.
                if (entitySet == null)
                {
                    pl.Dispose();
                }
                flag = true;
            }
            catch
            {
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// 静态绘制接头
        /// </summary>
        /// <param name="g">绘图区画刷</param>
        /// <param name="point">绘制点</param>
        /// <param name="pen">画笔样式</param>
        public bool Draw(System.Drawing.Graphics g, System.Drawing.Point point, System.Drawing.Pen pen)
		{
			// Paints a small fixed-size icon around the point, in pixels. It changes pen.Width, so
			// the caller's pen keeps the last width set here; returns false only if drawing
			// throws.
			bool flag;
			try
			{
				int X = point.X;
				int Y = point.Y;
				if (this.Type == JietouType.搭接)
				{
					pen.Width = 5;
					g.DrawLine(pen, X - 5, Y, X + 5, Y);
					pen.Width = 2;
					g.DrawLine(pen, X - 5, Y + 5, X - 5, Y - 4);
					g.DrawLine(pen, X + 5, Y + 5, X + 5, Y - 4);
                }
                else if (this.Type == JietouType.套筒 || this.Type == JietouType.反套)
                {
                    pen.Width = 6;
                    g.DrawLine(pen, X - 5, Y, X + 5, Y);
                    if (this.Type == JietouType.反套)
                    {
                        // A white overdraw on the left half sets 反套 apart from 套筒.
                        g.DrawLine(new System.Drawing.Pen(System.Drawing.Color.White, 4), X - 4, Y, X, Y);
                    }
                }
				else if (this.Type == JietouType.对焊)
				{
					pen.Width = 4;
					g.DrawEllipse(pen, X - 2, Y - 2, 4, 4);
				}
				else if (this.Type == JietouType.正丝 || this.Type == JietouType.反丝)
				{
					pen.Width = 1;
					// ZFYS slants the ticks: 0 for 正丝 keeps them vertical, and 1 for 反丝 shifts
					// each end by one pixel in opposite directions.
					int ZFYS = (this.Type == JietouType.反丝)?1 : 0;
					for (int i = 0; i < 3; i++)
					{
						g.DrawLine(pen, X - 4 + i * 4 + ZFYS, Y - 3, X - 4 + i * 4 - ZFYS, Y + 3);
					}
				}
				else if (this.Type == JietouType.单面焊)
				{
					pen.Width = 2;
					g.DrawLines(pen, new System.Drawing.Point[]
					{
						new System.Drawing.Point(X - 8, Y),
						new System.Drawing.Point(X - 4, Y),
						new System.Drawing.Point(X + 3, Y - 3)
					});
					g.DrawLines(pen, new System.Drawing.Point[]
					{
						new System.Drawing.Point(X + 8, Y),
						new System.Drawing.Point(X + 2, Y),
						new System.Drawing.Point(X - 4, Y + 3)
					});
				}
				else if (this.Type == JietouType.双面焊)
				{
					pen.Width = 4;
					g.DrawLine(pen, X - 4, Y + 2, X + 4, Y - 2);
					pen.Width = 2;
					g.DrawLine(pen, X - 8, Y, X + 8, Y);
				}
				else if (this.Type == JietouType.锚板)
				{
					pen.Width = 4;
					g.DrawLine(pen, X - 4, Y - 3, X - 4, Y + 3);
					g.DrawLine(pen, X - 1, Y - 5, X - 1, Y + 5);
					pen.Width = 2;
					g.DrawLine(pen, X, Y, X + 6, Y);
				}
				else if (this.Type == JietouType.飞套)
				{
					pen.Width = 6;
					g.DrawLine(pen, X - 5, Y, X + 5, Y);
					// Two white lines cut through the thick bar to set 飞套 apart from 套筒.
					g.DrawLine(new System.Drawing.Pen(System.Drawing.Color.White, 1), X - 4, Y - 2, X + 3, Y - 2);
					g.DrawLine(new System.Drawing.Pen(System.Drawing.Color.White, 1), X - 4, Y + 1, X + 3, Y + 1);
				}
				else if (this.Type == JietouType.飞丝)
				{
					pen.Width = 1;
					for (int i = 0; i < 3; i++)
					{
						g.DrawLine(pen, X - 4 + i * 4, Y - 3, X - 4 + i * 4, Y + 3);
					}
					pen.Width = 3;
					g.DrawLine(pen, X - 5, Y, X + 6, Y);
				}
				flag = true;
			}
			catch
			{
				flag = false;
			}
			return flag;
        }
        /// <summary>
        /// 自动计算构件的接头
        /// </summary>
        /// <param name="steel">构件</param>
        /// <param name="isRec">是否重新计算，默认不重新计算</param>
        public static void ComputeJt(SteelShape steel,bool isRec=false,bool isYJT=false)
		{
            // Fills steel.JieTous along a straight bar. isRec keeps a spacing list whose first
            // entry differs from Yccd; isYJT keeps the existing joints' types and lengths and
            // reuses their distances as spacings.
            double SteelLength = steel.Length;
            // A '~' length such as "3000~2000" takes half the difference (500) off the working
            // length and stores the full difference (1000) in EndLength. A part that is not an
            // integer makes int.Parse throw.
            if (steel.CD.Contains('~'))
            {
                string[] strs = steel.CD.Split('~');
                int sjcd = (Math.Abs(int.Parse(strs[0]) - int.Parse(strs[1])));
                SteelLength = SteelLength - sjcd / 2;
                steel.EndLength = sjcd;
            }
            // JTDijian is the joint length deducted between consecutive spacings.
            int JTDijian = EMenu.Current.JtLength(steel.JbZj.zj);
            if(isYJT && steel.JieTous.Count > 0)
            {
                JTDijian = steel.JieTous[0].Length;
                EMenu.Current.yccds.Clear();
                for(int i = 0; i < steel.JieTous.Count; i++)
                {
                    EMenu.Current.yccds.Add(steel.JieTous[i].Distance);
                }
            }
            if(!isRec && EMenu.Current.yccds.Count > 0 && EMenu.Current.yccds[0] != EMenu.Current.Yccd)
            {
                EMenu.Current.yccds.Clear();
            }
            if(EMenu.Current.yccds.Count == 0)
            {
                EMenu.Current.yccds.Add(EMenu.Current.Yccd);
            }
            // If the first spacing cannot clear the left extra length plus one joint, the bar is
            // left unchanged.
            if(EMenu.Current.yccds[0] < steel.leftExtraLength + JTDijian)
            {
                return;
            }
            if(!isYJT && steel.JieTous.Count > 0)
            {
                steel.JieTous = new List<Jietou>();
            }
            // A bar shorter than the first spacing needs no joint, so its list is emptied.
            if (EMenu.Current.yccds[0] > SteelLength + steel.leftExtraLength)
            {
                steel.JieTous.Clear();
                return;
            }
            int dj1 = EMenu.Current.Yccd;
            // When several spacings are preset and they fall short of the bar, the last one
            // repeats instead of Yccd.
            if(EMenu.Current.yccds.Count > 1 && EMenu.Current.yccds.Sum() + dj1 < SteelLength + steel.leftExtraLength)
            {
                dj1 = EMenu.Current.yccds[EMenu.Current.yccds.Count - 1];
            }
            // Adds spacings until their sum, minus one JTDijian per joint, covers the bar.
            // Example: bar 20000, Yccd 9000, JTDijian 500 goes [9000] → two entries (17500) →
            // three entries (26000).
            while (EMenu.Current.yccds.Sum() - (EMenu.Current.yccds.Count - 1) * JTDijian < SteelLength + steel.leftExtraLength)
            {
                EMenu.Current.yccds.Add(dj1);
            }
            double sum = 0;
            // Places a joint at each spacing until the running sum comes within 50 of the bar end.
            // After each joint the sum drops by half a JTDijian for the first joint and a whole
            // one after. In the example: 9000 → joint, 8750; 17750 → joint, 17250; 26250 → stop,
            // giving two joints.
            for(int i = 0; i < EMenu.Current.yccds.Count; i++)
            {
                sum += EMenu.Current.yccds[i];
                if (sum >= SteelLength + steel.leftExtraLength - 50)
                {
                    break;
                }
                // Existing joints keep their type and length and take the new spacing. Extra
                // spacings get the menu type Jtlx, which must be a JietouType name or Enum.Parse
                // throws.
                if(isYJT && steel.JieTous.Count > i)
                {
                    Jietou jt1 = new Jietou(steel.JieTous[i].Type, steel.JieTous[i].Length, EMenu.Current.yccds[i]);
                    steel.JieTous[i] = jt1;
                }
                else
                {
                    JietouType jtType = (JietouType)Enum.Parse(typeof(JietouType), EMenu.Current.Jtlx);
                    Jietou jt = new Jietou(jtType, JTDijian, EMenu.Current.yccds[i]);
                    steel.JieTous.Add(jt);
                }
                
                sum -= i == 0 ? JTDijian / 2 : JTDijian;
            }
        }
        public static void ComputeJt_pl(PolyLineShape poly, bool isYJT = false,bool isRec=false)
        {
            // Existing joints are collected only when isYJT is set, but every vertex's list is
            // cleared either way.
            List<Jietou> jts = new List<Jietou>();
            double jtjl = 0;
            int jtcd = 0;
            for(int i = 0; i < poly.vectors.Count; i++)
            {
                if (isYJT)
                {
                    if (poly.vectors[i].jietous.Count > 0)
                    {
                        for (int j = 0; j < poly.vectors[i].jietous.Count; j++)
                        {
                            jts.Add(poly.vectors[i].jietous[j]);
                            // jtjl sums the existing distances and jtcd their lengths. At each
                            // interior vertex, the bend deduction zj1 × GetKoujian(angle) is taken
                            // off jtjl.
                            jtjl += poly.vectors[i].jietous[j].Distance;
                            jtcd += poly.vectors[i].jietous[j].Length;
                        }
                    }
                    if (i > 0 && i < poly.vectors.Count - 1)
                    {
                        float jw1 = Tools.GetIncludedAngle(poly.vectors[i - 1].Pt, poly.vectors[i].Pt, poly.vectors[i + 1].Pt);
                        if (poly.vectors[i].Bulge != 0)
                        {
                            jw1 = Tools.GetIncludedAngle(poly.vectors[i - 1].Pt, poly.vectors[i].Pt, poly.vectors[i + 1].Pt);
                        }
                        jtjl = jtjl - poly.JbZj.zj1 * Tools.GetKoujian(Math.Abs(jw1));
                    }
                }
                poly.vectors[i].jietous.Clear();
            }
            // isRec appends one joint for what remains: polyline length − jtjl + jtcd − 4, passed
            // through Tools.ceiling with step 10. Reversing the list then puts that joint first.
            if(isRec && jts.Count > 0)
            {
                int dj1 = Tools.ceiling(poly.mPoly.Length - jtjl + jtcd - 4, 10);
                jts.Add(new Jietou(jts[jts.Count-1].Type, jts[jts.Count - 1].Length,dj1));
                jts.Reverse();
            }
            else if(isYJT && EMenu.Current.yccds.Count > 0)
            {
                JietouType jtType1 = jts.Count > 0 ? jts[0].Type : (JietouType)Enum.Parse(typeof(JietouType), EMenu.Current.Jtlx);
                int JTDijian1 = jts.Count > 0 ? jts[0].Length : EMenu.Current.JtLength(poly.JbZj.zj);
                jts.Clear();
                for(int i = 0; i < EMenu.Current.yccds.Count; i++)
                {
                    jts.Add(new Jietou(jtType1, JTDijian1, EMenu.Current.yccds[i]));
                }
            }
            // Stops before placing anything when the polyline plus its left extra length is
            // shorter than Yccd; the vertex lists are already empty by then.
            if (poly.mPoly.Length + poly.leftExtraLength < EMenu.Current.Yccd)
            {
                return;
            }
            if (!isYJT)
            {
                int dj1 = EMenu.Current.Yccd;
                int JTDijian = EMenu.Current.JtLength(poly.JbZj.zj);
                JietouType jtType = (JietouType)Enum.Parse(typeof(JietouType), EMenu.Current.Jtlx);
                if(EMenu.Current.yccds.Count > 1 && EMenu.Current.yccds.Sum() + JTDijian < poly.mPoly.Length + poly.leftExtraLength)
                {
                    dj1 = EMenu.Current.yccds[EMenu.Current.yccds.Count - 1];
                }
                // Unlike ComputeJt, this condition also subtracts dj1, so filling stops only once
                // the spacings exceed the length by at least one more dj1.
                while(EMenu.Current.yccds.Sum() - (EMenu.Current.yccds.Count - 1) * JTDijian - dj1 < poly.mPoly.Length + poly.leftExtraLength)
                {
                    EMenu.Current.yccds.Add(dj1);
                }
                for (int i = 0; i < EMenu.Current.yccds.Count; i++)
                {
                    jts.Add(new Jietou(jtType, JTDijian, EMenu.Current.yccds[i]));
                }                
            }
            if (jts.Count < 1) return;
            int index = 0;
            // curDistance is the distance from the current segment's start to the next joint. It
            // starts at the first spacing minus half its joint length.
            int curDistance = jts[0].Distance - jts[0].Length / 2;
            for (int i = 0; i < poly.vectors.Count - 1; i++)
            {
                if(i > 0)
                {
                    float jw = Tools.GetIncludedAngle(poly.vectors[i - 1].Pt, poly.vectors[i].Pt, poly.vectors[i + 1].Pt);
                    if (poly.vectors[i].Bulge != 0)
                    {
                        jw = Tools.GetIncludedAngle(poly.vectors[i - 1].Pt, poly.vectors[i].Pt, poly.vectors[i + 1].Pt);
                    }
                    // The bend deduction at each interior vertex shortens the distance carried in
                    // from the previous segment.
                    curDistance = curDistance - (int)(poly.JbZj.zj1 * Tools.GetKoujian(Math.Abs(jw)));
                }
                Vector3d v1 = poly.vectors[i + 1].Pt - poly.vectors[i].Pt;
                double vLen = v1.Length;
                // The segment length, plus leftExtraLength on the first segment, passed through
                // Tools.ceiling with step 10; arcs use Tools.getArcLength instead.
                int DLen = Tools.ceiling(vLen + (i == 0 ? poly.leftExtraLength : 0), 10);
                if(poly.vectors[i].Bulge != 0)
                {
                    DLen = Tools.getArcLength(poly.vectors[i].Pt, poly.vectors[i + 1].Pt, poly.vectors[i].Bulge);
                }
                int tempDistance = 0;
                // Joints go on this segment while they fall more than half a joint length plus 50
                // before its end. Distance2 stores the offset from the previous joint on the same
                // segment, and tempDistance keeps the running total.
                while (curDistance < DLen - jts[index].Length / 2 - 50)
                {
                    // jt is a copy of the struct, so setting Distance2 changes only what is added
                    // to the vertex.
                    Jietou jt = jts[index];
                    jt.Distance2 = Tools.ceiling(curDistance - tempDistance, 5);
                    poly.vectors[i].jietous.Add(jt);
                    tempDistance += jt.Distance2;
                    index++;
                    // Once the list runs out the index stays on the last joint, so its spacing
                    // repeats to the end of the polyline.
                    if (index > jts.Count - 1)
                    {
                        index = jts.Count - 1;
                    }
                    curDistance = curDistance + Tools.ceiling(jts[index].Distance - jts[index].Length, 5);
                }
                // Carries the overshoot into the next segment. Example: curDistance 8750 on a 6000
                // segment places nothing and leaves 2750. On a following 8000 segment with no bend
                // deduction, a joint goes at 2750; then 2750 + 8500 = 11250 carries 3250 onward.
                if(curDistance >= DLen - jts[index].Length / 2 - 50)
                {
                    curDistance = curDistance - DLen;
                }                
            }
        }
        /// <summary>
        /// 获取接头名称
        /// </summary>
        public static string GetJieTouName(string str)
        {
            // Tests the patterns in a fixed order, returns the first category that matches, and
            // returns an empty string when none does. Order matters: single letters such as F, z
            // or H match anywhere in the text. 正反丝 is tested before the pattern containing 反丝,
            // which would also match it, and 飞丝 comes before the bare 飞. The results 正反丝 and 丝口
            // are not JietouType member names.
            string res = "";
            if(Regex.IsMatch(str, @"(搭接|无|去|断|\/|不要|否则|坡口|F|f)"))
            {
                res = "搭接";
            }
            else if (Regex.IsMatch(str, @"(飞丝|反正)"))
            {
                res = "飞丝";
            }
            else if (Regex.IsMatch(str, @"(正反丝)"))
            {
                res = "正反丝";
            }
            else if (Regex.IsMatch(str, @"(正丝|反丝|z|Z|丝口)"))
            {
                res = "丝口";
            }
            else if (Regex.IsMatch(str, @"(飞套|飞扣|飞)"))
            {
                res = "飞套";
            }
            else if (Regex.IsMatch(str, @"(反套|反扣)"))
            {
                res = "反套";
            }
            else if (Regex.IsMatch(str, @"(锚板|h|H)"))
            {
                res = "锚板";
            }
            else if (Regex.IsMatch(str, @"(套筒|对丝|直焊)"))
            {
                res = "套筒";
            }
            else if (Regex.IsMatch(str, "(对焊|十|t|T)"))
            {
                res = "对焊";
            }
            else if (Regex.IsMatch(str, "(双面焊|双焊|d|D|r|R)"))
            {
                res = "双面焊";
            }
            else if (Regex.IsMatch(str, "(单面焊|单焊|p|P)"))
            {
                res = "单面焊";
            }
            return res;
        }
    }
}
