/*
 * Holds a slab reinforcement outline as a closed polyline with slab thickness, height difference
 * and a width list, stored as xdata on a DBText. SaveXData writes app name, type, version,
 * thickness, height difference, comma-joined widths and comma-joined vertex coordinates, and the
 * xdata constructor reads them back at the same indexes. Display for the viewport and for the
 * object collection both run through JGZJText, which draws the text, the outline and, for type 22,
 * an extra two-segment mark.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using CADDraw.Tool;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace CADDraw.Shape
{
    /// <summary>
    /// 板加强筋
    /// </summary>
    public class Ban_JianBan : ShapeBase
    {
        internal Polyline _opolyline;
        /// <summary>
        /// Only the xdata constructor sets this text; the drawing code and catch_zbzh dereference
        /// it.
        /// </summary>
        DBText dmtext;
        public int BanHou;
        public int GaoCa;
        public List<int> Widths;//筋宽度列表
        public int JishuId;

        public Ban_JianBan(int bh, int gc, Polyline pline, List<int> bks)
            : base()
        {

            Widths = new List<int>();
            BanHou = bh;
            GaoCa = gc;
            _opolyline = pline;
            // The caller's list itself is kept, so later changes to it show up here.
            Widths = bks;
        }

        public Ban_JianBan(DBText dBText, TypedValue[] xData)
        {
            Widths = new List<int>();
            try
            {
                dmtext = dBText;
                // Indexes 1 to 6 follow SaveXData's order, index 0 being the app name; the casts
                // need Int16 and Int32 values as written there.
                ShapeType = (short)xData[1].Value;
                Version = (short)xData[2].Value;
                BanHou = (int)xData[3].Value;
                GaoCa = (int)xData[4].Value;
                string[] w = ((string)xData[5].Value).Split(',');
                foreach (string wn in w)
                {
                    Widths.Add(int.Parse(wn));
                }
                string[] ps = ((string)xData[6].Value).Split(',');
                _opolyline = new Polyline();
                int jisu = 0;
                // Coordinates are read in X,Y pairs; any cast or parse failure is written to the
                // editor and the shape keeps what was read so far.
                for (int i = 0; i < ps.Length; i += 2)
                {
                    Point2d pp = new Point2d(int.Parse(ps[i]), int.Parse(ps[i + 1]));
                    _opolyline.AddVertexAt(jisu, pp, 0, 0, 0);
                    jisu++;
                }
                if (this.ShapeType == 21)
                {//板加强筋
                    // Type 21 outlines get a constant width of 20.
                    _opolyline.ConstantWidth = 20;
                }
                _opolyline.Closed = true;
            }
            catch (Exception ex)
            {
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        public void SaveXData(DBText dBText, int type)
        {
            try
            {
                ShapeType = type;
                Version = 0;

                List<TypedValue> tvs = new List<TypedValue>();
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, ShapeType));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, Version));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, BanHou));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, GaoCa));
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, string.Join(",", Widths)));
                // Each coordinate is rounded by Tools.ceiling to zero decimals so the reading
                // constructor can parse it with int.Parse.
                string a = Tools.ceiling(_opolyline.GetPoint3dAt(0).X, 0).ToString() + "," + Tools.ceiling(_opolyline.GetPoint3dAt(0).Y, 0).ToString();
                for (int i = 1; i < _opolyline.NumberOfVertices; i++)
                {
                    a += "," + Tools.ceiling(_opolyline.GetPoint3dAt(i).X, 0).ToString() + "," + Tools.ceiling(_opolyline.GetPoint3dAt(i).Y, 0).ToString();
                }
                tvs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, a));
                ResultBuffer rb = new ResultBuffer(tvs.ToArray());
                dBText.XData = rb;
            }
            catch (Exception ex)
            {
                Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// 坐标转换
        /// </summary>
        /// <param name="mt"></param>
        internal void catch_zbzh(Matrix3d mt)
        {

            // Each vertex is transformed in 3D and flattened back to 2D, then the xdata is
            // rewritten so the stored coordinates match.
            for (int i = 0; i < _opolyline.NumberOfVertices; i++)
            {
                _opolyline.SetPointAt(i, Tools.ToPoint2d(_opolyline.GetPoint3dAt(i).TransformBy(mt)));
            }
            SaveXData(dmtext, ShapeType);
        }

        public override bool WorldDraw(WorldDraw wd)
        {
            return JGZJText(wd, null);
        }

        //重构显示
        internal void RenovationDisplay(DBObjectCollection pls)
        {
            JGZJText(null, pls);
        }

        /// <summary>
        /// 计算显示 合并世界与模型显示
        /// </summary>
        /// <param name="wd"></param>
        /// <param name="pls"></param>
        /// <returns></returns>
        private bool JGZJText(WorldDraw wd, DBObjectCollection pls = null)
        {
            // Vertices 1 and 3 are used below, so fewer than four draws nothing.
            if (_opolyline.NumberOfVertices < 4)
            {
                return false;
            }
            //先整理角度
            Vector2d normalize = _opolyline.GetPoint2dAt(3) - _opolyline.GetPoint2dAt(1);
            // The direction from vertex 1 to 3 is snapped to a diagonal when any component exceeds
            // 0.75 in size: (1, 0) becomes (0.71, -0.71), since a zero Y takes the negative sign.
            Vector2d vector2d = normalize.GetNormal();
            if (vector2d.X > 0.75 || vector2d.X < -0.75 || vector2d.Y > 0.75 || vector2d.Y < -0.75)
            {
                vector2d = new Vector2d(vector2d.X > 0 ? 0.71 : -0.71, vector2d.Y > 0 ? 0.71 : -0.71);
            }
            normalize = _opolyline.GetPoint2dAt(3) - _opolyline.GetPoint2dAt(1);
            // The mark point lies one 7.5th of that distance from vertex 1: a length of 750 puts
            // pt3 100 units along the direction.
            double BJqjjl = normalize.Length / 7.5;
            Point2d pt3 = _opolyline.GetPoint2dAt(1) + vector2d * BJqjjl;
            // 世界显示
            if (pls == null)
            {
                // Viewport path: text height comes from the first value of Tools.ZiGao.
                wd.Geometry.Text(dmtext.Position, dmtext.Normal, Tools.GetAngleVector(dmtext.Rotation), dmtext.TextString, true, Tools.ZiGao(dmtext.Height.ToString())[0]);
                wd.Geometry.Polyline(_opolyline, 0, _opolyline.NumberOfVertices);
                if (ShapeType == 22)
                {
                    wd.Geometry.WorldLine(_opolyline.GetPoint3dAt(0), Tools.ToPoint3d(pt3));
                    wd.Geometry.WorldLine(_opolyline.GetPoint3dAt(2), Tools.ToPoint3d(pt3));
                }
            }
            else//模型显示
            {
                // Collection path: adds the text pieces, the outline object itself and, for type
                // 22, a new polyline through vertex 0, pt3 and vertex 2.
                LText lText = new LText(dmtext.Position, dmtext.TextString, Tools.GetAngleVector(dmtext.Rotation), TextHorizontalMode.TextLeft, TextVerticalMode.TextBase);
                lText.AddToCollection(pls, Tools.ZiGao(dmtext.Height.ToString())[0], 10);
                pls.Add(_opolyline);
                if (ShapeType == 22)
                {
                    Polyline polyline = new Polyline();
                    polyline.AddVertexAt(0, _opolyline.GetPoint2dAt(0), 0, 0, 0);
                    polyline.AddVertexAt(1, pt3, 0, 0, 0);
                    polyline.AddVertexAt(2, _opolyline.GetPoint2dAt(2), 0, 0, 0);
                    pls.Add(polyline);
                }
            };
            return true;
        }
    }

}
