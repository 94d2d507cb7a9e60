/*
 * Works out where a single-line label should be placed and draws it, either as transient geometry
 * or as a DBText added to a collection. An LText holds an insertion point, the text, a direction
 * vector and the horizontal and vertical alignment modes. getPosition shifts the point sideways
 * from the direction, measures the text with a throwaway DBText, and moves the point so
 * left-aligned output looks aligned as requested. Both DrawText overloads and AddToCollection call
 * getPosition first, which may reverse Angle in place, and then apply the same reversal rule.
 * DealText separately splits size strings such as "600*300" into parts.
 */
using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;

namespace CADDraw.Shape
{  //用于文字规则
    public class LText //label文字标注，规则文字类，用于如下方法
    {
        /// <summary>
        /// The defaults are left and baseline alignment, and the Angle initializer is always
        /// replaced by v.
        /// </summary>
        public LText(Point3d p, string s, Vector3d v, Autodesk.AutoCAD.DatabaseServices.TextHorizontalMode h = TextHorizontalMode.TextLeft, Autodesk.AutoCAD.DatabaseServices.TextVerticalMode vm = TextVerticalMode.TextBase)
        {
            Pt = p;
            Str = s;
            Angle = v;//文字方向
            Hmode = h;//字体水平方向可取值TextLeft = 0,TextCenter = 1,TextRight = 2,TextAlign = 3,TextMid = 4,TextFit = 5
            Vmode = vm;//字体竖直方向可取值TextBase = 0,TextBottom = 1,TextVerticalMid = 2,TextTop = 3
        }
        public Point3d Pt;//文字基准(插入)点
        public string Str=""; //文字内容
        public Autodesk.AutoCAD.DatabaseServices.TextHorizontalMode Hmode;//字体水平方向可取值
        public Autodesk.AutoCAD.DatabaseServices.TextVerticalMode Vmode;//字体竖直方向可取值
        public Vector3d Angle = Vector3d.XAxis;//文字方向
        /// <summary>
        /// When false, getPosition applies no sideways shift, whatever the text size or offset.
        /// </summary>
        public bool AddJianJu = true;//控制方位，是否增加间距方向移动
        /// <summary>
        /// 钻号
        /// </summary>
        public bool Zuan = true;
        /// <summary>
        /// 文字宽度比例
        /// </summary>
        public double widthFactor = 0.7;
        /// <summary>
        /// 文字对象
        /// </summary>
        /// <param name="position">文字起点坐标</param>
        /// <param name="textString">文字内容</param>
        /// <param name="height">文字高度</param>
        /// <returns></returns>
        public static DBText NDBText(Point3d position, string textString,double height)
        {
            // The entity is not added to any database; getPosition disposes it after measuring.
            var text = new DBText();
            text.Position = position;
            text.TextString = textString;
            text.Height = height;
            return text;
        }

        /// <summary>
        /// 计算文字新基点坐标，修正坐标偏移 20190118
        /// </summary>
        /// <param name="Tstyle"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public Point3d getPosition(TextStyle Tstyle,double offset)
        {
            // The sideways shift is truncated to a whole number, so TextSize 3 with offset 2 gives
            // 1, not 1.5.
            int thisLength = (int)(Tstyle.TextSize / offset);
            if (!AddJianJu) thisLength = 0;//控制方位，是否增加间距方向移动
            // Text that points too far left or down is reversed so it reads forward. The threshold
            // is π/2+0.393 when Y>0 and π/2−0.393 otherwise. (0,-1) has angle π/2, which is above
            // 1.178, so it becomes (0,1). (0,1) stays, since π/2 is below 1.964. The field is
            // changed in place.
            double angle = Angle.GetAngleTo(Vector3d.XAxis);
            double err = Math.PI / 2;
            double ee = Angle.Y > 0 ? 0.393 : -0.393;//散差值
            if (angle > err + ee)
                Angle = Angle.Negate();
            // Perpendicular to the reading direction, 90° counter-clockwise about Z.
            Vector3d direction = Angle.RotateBy(Math.PI / 2, Vector3d.ZAxis);
            // Top-aligned text shifts the opposite way, and vertically centred text gets no shift.
            if (Vmode == TextVerticalMode.TextTop)
                thisLength *= -1;
            if (Vmode == TextVerticalMode.TextVerticalMid)
                thisLength = 0;
            Point3d recordP = Pt.Add(direction * thisLength);//初始的段落开始位置，SingleRowText中会有移动
            try
            {
                double x = recordP.X, y = recordP.Y;
                // The text is measured at rotation 0 so the bounds give its true width and height.
                // These are then applied along Angle and direction.
                using (var text = NDBText(recordP, Str,Tstyle.TextSize)) //不知道正确的方式获取文字宽度，暂先这样
                {
                    text.WidthFactor = widthFactor;//设定宽度比例
                    text.Rotation = 0;
                    double width = text.Bounds.Value.MaxPoint.X - text.Bounds.Value.MinPoint.X;//计算中字的宽度
                    double hh = text.Bounds.Value.MaxPoint.Y - text.Bounds.Value.MinPoint.Y;//计算文字的高度
                    switch (Hmode)
                    {
                        case TextHorizontalMode.TextLeft:
                            x = recordP.X;
                            y = recordP.Y;
                            break;
                        // The point moves back along the text by its full width for right
                        // alignment and by half for centre or middle. For example, with width 10
                        // and Angle (1,0), x drops by 10 or 5.
                        case TextHorizontalMode.TextRight:
                            x = recordP.X + width * Angle.Negate().X;
                            y = recordP.Y + width * Angle.Negate().Y;
                            break;
                        case TextHorizontalMode.TextCenter:
                        case TextHorizontalMode.TextMid:
                            x = recordP.X + width * Angle.Negate().X / 2;
                            y = recordP.Y + width * Angle.Negate().Y / 2;
                            break;
                    }
                    // The point moves down by the full height for top alignment and by half for
                    // middle, so the baseline-drawn text ends up in the requested spot.
                    switch (Vmode)
                    {
                        case TextVerticalMode.TextVerticalMid:
                            x = x - hh * direction.X / 2;
                            y = y - hh * direction.Y / 2;
                            break;
                        case TextVerticalMode.TextTop:
                            x = x - hh * direction.X;
                            y = y - hh * direction.Y;
                            break;
                    }
                    // Z is reset to 0, whatever Pt.Z was.
                    recordP = new Point3d(x, y, 0);
                }
                return recordP;
            }
            catch
            {
                // If measuring throws, for example when Bounds has no value, the sideways shift is
                // kept but no alignment is applied.
                return recordP;
            }
        }



        /// <summary>
        /// 绘制文字，用于工具类中
        /// </summary>
        /// <param name="wd"></param>
        /// <param name="tStyle"></param>
        /// <param name="offset"></param>
        public void DrawText(WorldDraw wd, TextStyle tStyle, double offset = 2)
        {
            // getPosition may already have reversed Angle, so the check below runs on the updated
            // vector.
            Point3d newPt = getPosition(tStyle, offset);
            double angle = Angle.GetAngleTo(Vector3d.XAxis);
            double err = Math.PI / 2;
            double ee = Angle.Y > 0 ? 0.393 : -0.393;//散差值
            if (angle > err + ee)
                Angle = Angle.Negate();
            // The text is drawn left-aligned at the adjusted point, because alignment is already
            // built into newPt.
            wd.Geometry.Text(newPt, Vector3d.ZAxis, Angle, Str, false, tStyle);
        }

        /// <summary>
        /// 绘制文字，用于工具类中
        /// </summary>
        /// <param name="wd"></param>
        /// <param name="tStyle"></param>
        /// <param name="offset"></param>
        public void DrawText(ViewportDraw wd, TextStyle tStyle, double offset = 2)
        {
            Point3d newPt = getPosition(tStyle, offset);
            double angle = Angle.GetAngleTo(Vector3d.XAxis);
            double err = Math.PI / 2;
            double ee = Angle.Y > 0 ? 0.393 : -0.393;//散差值
            if (angle > err + ee)
                Angle = Angle.Negate();
            wd.Geometry.Text(newPt, Vector3d.ZAxis, Angle, Str, false, tStyle);
        }


        /// <summary>
        /// 文字统一处理
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static List<string> DealText(string text)
        {
            // "600*300" gives ["600","*","300"], "600*" gives ["600","*"], and "5" gives ["5"].
            // Only the first two '*' or '~' fields are read.
            List<string> list = new List<string>();
            try
            {
                double height = 0;
                double width = 0;
                string jzdh = "";
                if (text.IndexOf("*") != -1)
                {
                    height = double.Parse(text.Split('*')[0]);
                    jzdh = "*";
                    if (text.Split('*')[1] != "")
                    {
                        width = double.Parse(text.Split('*')[1]);
                    }
                }
                else if (text.IndexOf("~") != -1)
                {
                    height = double.Parse(text.Split('~')[0]);
                    if (text.Split('~')[1] != "")
                    {
                        width = double.Parse(text.Split('~')[1]);
                    }
                    jzdh = "~";
                }
                else if (System.Text.RegularExpressions.Regex.Match(text, @"^-?[0-9]*.?[0-9]*$").Success)//判断是否是数字
                {
                    // The unescaped dot in the pattern matches any single character, so "a" passes
                    // and Parse throws, which ends in the catch.
                    height = double.Parse(text);
                }
                // A zero height or width is left out, so "0*5" gives ["*","5"].
                if (height != 0)
                {
                    list.Add(height.ToString());
                }
                if (jzdh != "")
                {
                    list.Add(jzdh);
                }
                if (width != 0)
                {
                    list.Add(width.ToString());
                }
            }
            catch
            { }
            // A parse failure part-way through leaves the list empty, so "600*x" returns [""], the
            // same as no input.
            if (list.Count == 0)
                list.Add("");

            return list;
        }
        internal void AddToCollection(DBObjectCollection objects, TextStyle tStyle, int offset = 2)
        {
            // The offset here is an int, but the placement and reversal rules are the same as in
            // DrawText.
            Point3d newPt = getPosition(tStyle, offset);
            double angle = Angle.GetAngleTo(Vector3d.XAxis);
            double err = Math.PI / 2;
            double ee = Angle.Y > 0 ? 0.393 : -0.393;//散差值
            if (angle > err + ee)
                Angle = Angle.Negate();
            // The entity is left-aligned at the computed point. Its rotation comes from Angle in
            // the XY plane, and its width factor is fixed at 0.7. The text style is obtained
            // through AddTextStyle using the current font file names.
            DBText t = new DBText
            {
                Position = newPt,
                TextString = Str,
                Rotation = CADDraw.Tool.Tools.ToVector2d(Angle).Angle,
                Height = tStyle.TextSize,
                WidthFactor = 0.7,
                TextStyleId = CADDraw.Tool.Tools.AddTextStyle(CADDraw.Tool.Tools.WorkingDatabase, "样式1", CADDraw.Attributes.EMenu.Current.ZG.FileName + ".shx", CADDraw.Attributes.EMenu.Current.ZG.BigFontFileName + ".shx")
            };
            // The DBText is only added to the collection; the caller decides where it goes.
            objects.Add(t);
        }
    }
}
