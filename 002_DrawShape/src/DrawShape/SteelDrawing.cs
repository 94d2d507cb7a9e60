/*
 * Holds one drawing as the list Shapes plus the Formula, Bianhao and Shuoming strings, and moves
 * it between binary streams, several slash-separated text layouts, the screen and a TextBox
 * editor. ReadData picks a reader from the input's type, and for text from its first character;
 * the reader fills Shapes, then ReadData stores the viewport values (position, size, zoom) that
 * DrawJT, MouseDown and KeyDown use to scale and centre the drawing. WriteData and GetStr
 * serialise the drawing back to the version-8 binary and the "3C" text, which ReadData012 and
 * read_str4 read again. The bounds cached lazily in mRect are shared by drawing, hit-testing and
 * the height methods. Editing needs MouseDown or KeyDown first, to set EditShape and the TextBox
 * Tag, and then editBox_Validated to write the typed text back; Unit and intr are static, so SetDW
 * changes them for every instance.
 */
using BoundsMeasurement;
using DrawingTools;
using Etable;
using GraphicsBackends;
using MaskRendering;
using StringResources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DrawShape
{
    /// <summary>
    /// 箍筋的类型和形状
    /// </summary>
    public class SteelDrawing
    {
        /// <summary>格式版本</summary>
        public int version = 0;
        /// <summary>配筋公式</summary>
        public string Formula = "";
        /// <summary>箍筋编号</summary>
        public string Bianhao = "";
        /// <summary>箍筋的说明</summary>
        public string Shuoming = "";
        /// <summary>包含的箍筋图形</summary>
        public SELTETRAShapes Shapes = new SELTETRAShapes();
        /// <summary>编辑文本框</summary>
        public TextBox EditBox = null;
        /// <summary>画图偏移的坐标系</summary>
        private int xPos = 0, yPos = 0, mWidth = 0, mHeight = 0;
        /// <summary>屏幕显示放大倍数</summary>
        private float mZoom = 0.0f;
        /// <summary>箍筋图的高度</summary>
        public int Height = 0;
        /// <summary>数据文本的高度</summary>
        public int TextHeight = 0;
        /// <summary>选中目标</summary>
        private IShape EditShape = null;
        /// <summary>编辑项目KEY</summary>
        private object EditObject = null;
        /// <summary>单位</summary>
        public static ShapeUnitMode Unit = ShapeUnitMode.mm;
        /// <summary>精度</summary>
        public static int intr = 1;
        /// <summary>屏幕分辨率</summary>
        public float DpiX = 96;
        /// <summary>箍筋图形范围</summary>
        public RectangleF mRect = RectangleF.Empty;
        /// <summary>
        /// 是否水平居中显示
        /// </summary>
        internal bool CenterHorizontally = true;
        /// <summary>箍筋的前焦</summary>
        public string FrontJX
        {
            // The getter asks GetcdjtjdList for the angle list (jdList), the length list (cdList)
            // and the point list. It returns the length stored at the position of the first jdList
            // entry equal to "前焦", or "" when no such entry exists.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                List<string> jdList = new List<string>();
                List<string> cdList = new List<string>();
                List<PointF> pointList = new List<PointF>();
                bool foul = this.GetcdjtjdList(ref jdList, ref cdList, ref pointList);
                // Contains is a quick pre-check; the loop below still has to find the position,
                // because the length is read from cdList at that same index.
                if (jdList.Contains("前焦"))
                {
                    string str = "";
                    // The loop runs over cdList's count but reads jdList at the same index, so a
                    // "前焦" entry at a position beyond cdList's length is never reached and the
                    // result stays "".
                    for (int i = 0; i < cdList.Count; i++)
                    {
                        if (jdList[i] == "前焦")
                        {
                            str = cdList[i];
                            break;
                        }
                    }

                    return str;
                }
                else
                    return "";

            }
        }

        /// <summary>
        /// 读取版本1或2的数据
        /// </summary>
        /// <param name="fs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReadData012(Grand.FStream fs)
        {
            // The first byte is the format version. It is kept in the field because ReadData3 and
            // every shape loader it calls branch on it.
            version = ((Grand.ArrayStream)fs).ReadByte();
            // Versions above 8 only show a message and leave Shapes empty. Versions 3 to 8 go to
            // ReadData3, and only versions 0 to 2 go on to the older layout below.
            if (version > 8)
            {
                MessageBox.Show("文件格式要求必须使用新版本的箍筋牌!");
                return;
            }
            else if (version > 2)
            {
                ReadData3(fs);
                return;
            }
            // In the older layout a kind byte follows the version: 0 selects the read0 record
            // layout and any other value the read1 layout. The three strings and two heights read
            // next sit between this byte and the records.
            int type = ((Grand.ArrayStream)fs).ReadByte();
            // These three strings are read with ShapeGeometry.ReadString. Version 8 streams use
            // the UTF-8 ReadText instead (see ReadData3), so the two encodings are not
            // interchangeable.
            Formula = ShapeGeometry.ReadString(fs);
            Bianhao = ShapeGeometry.ReadString(fs);
            Shuoming = ShapeGeometry.ReadString(fs);

            // Height and TextHeight are taken as stored here. GetData3 does not copy them back; it
            // recomputes both values from the shapes when writing.
            Height = fs.ReadInt32();
            TextHeight = fs.ReadInt32();

            // The records that follow are decoded by read0 or read1, and either one appends to
            // Shapes directly.
            if (type == 0)
                read0(fs);
            else
                this.read1(fs);
        }
        /// <summary>
        /// 读异型梁筋的数据
        /// </summary>
        /// <param name="fs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void read0(Grand.FStream fs)
        {
            // This local byte hides the version field inside read0. Its only effect is to decide
            // whether each record ends with a block of per-segment bulge values.
            int version = ((Grand.ArrayStream)fs).ReadByte();
            // Each of the numSteels records becomes one SteelShape. The free text labels inside a
            // record become separate TextShape entries, and these are added to Shapes before the
            // steel that owns them.
            int numSteels = fs.ReadInt32();
            // jdlist gathers (state, text) pairs from every record in file order. They are handed
            // out only after all records are read, one per interior vertex whose angle is zero,
            // counted across all steels.
            List<Tuple<byte, string>> jdlist = new List<Tuple<byte, string>>();
            for (int i = 0; i < numSteels; i++)
            {
                //读取每段钢筋钢筋的数据
                SteelShape shapeSteel = new SteelShape();
                List<Vertex> vertices = new List<Vertex>();
                //读取是否虚线，是否箍筋
                bool qian = fs.ReadBool();
                bool lineBold = fs.ReadBool();
                if (qian)
                {
                    shapeSteel.LineType = System.Drawing.Drawing2D.DashStyle.Dash;
                }
                else
                {
                    shapeSteel.LineType = System.Drawing.Drawing2D.DashStyle.Solid;
                }

                //读取顶点个数
                int numVertexs = fs.ReadInt32();
                // A vertex count of zero ends the record loop at once, so neither this record nor
                // any later one is added. The final angle pass still runs over the steels already
                // added.
                if (numVertexs == 0)
                {
                    break;
                }
                //读取每个顶点的数据
                for (int j = 0; j < numVertexs; j++)
                {
                    // A tag byte of 1 means a symbol record (type string, float, int32 angle, draw
                    // flag) comes before the vertex coordinates. Any other tag value means the
                    // vertex has coordinates only.
                    int tagu = ((Grand.ArrayStream)fs).ReadByte();
                    Vertex v = new Vertex();
                    if (tagu == 1)
                    {
                        ShapeSymbol jieTou = new ShapeSymbol();
                        string type = ShapeGeometry.ReadString(fs);
                        if (type != "")
                        {
                            // The pattern needs at least two digits (with an optional dot between
                            // them), then letters, then digits, for example "12A100". Only a match
                            // makes the diameter and interval get split out.
                            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[-]?[0-9]+[.]?[0-9]+[A-Za-z]+[-]?[0-9]+");
                            System.Text.RegularExpressions.Match match = regex.Match(type);
                            if (match.Success)
                            {
                                string jieyin = type;
                                string d1 = "";
                                string d2 = "";
                                string d3 = "";
                                // Three passes take off, in turn, the leading run of digits, dots
                                // and minus signs, then the run of letters, then the run of digits
                                // and dots. Each foreach walks the string as it was when the loop
                                // began while jieyin shrinks, so each pass stops at its first
                                // non-matching character. For "12A100" the passes give d1 "12", d2
                                // "A" and d3 "100".
                                foreach (char item in jieyin)
                                {
                                    if (System.Text.RegularExpressions.Regex.Match(item.ToString(), "[0-9.-]").Success)
                                    {
                                        d1 = d1 + item.ToString();
                                        jieyin = jieyin.Substring(1);
                                        continue;
                                    }
                                    else
                                        break;
                                }
                                foreach (char item in jieyin)
                                {
                                    if (System.Text.RegularExpressions.Regex.Match(item.ToString(), "[A-Za-z]").Success)
                                    {
                                        d2 = d2 + item.ToString();
                                        jieyin = jieyin.Substring(1);
                                        continue;
                                    }
                                    else
                                        break;
                                }
                                foreach (char item in jieyin)
                                {
                                    if (System.Text.RegularExpressions.Regex.Match(item.ToString(), "[0-9.]").Success)
                                    {
                                        d3 = d3 + item.ToString();
                                        jieyin = jieyin.Substring(1);
                                        continue;
                                    }
                                    else
                                        break;
                                }
                                // With "12A100" this sets Diameter 12 and Interval 100. A dot
                                // captured into d1 or d3 makes int.Parse throw, and read0 has no
                                // try block of its own.
                                jieTou.Diameter = int.Parse(d1);
                                jieTou.Interval = int.Parse(d3);
                            }
                            // Type keeps the string with every digit, dot and '|' removed, so
                            // "12A100" becomes "A". A leading minus sign stays in the type.
                            jieTou.Type = System.Text.RegularExpressions.Regex.Replace(type, @"[\d|.]*", "");
                            jieTou.Level = 1;
                        }
                        else
                        {
                            // An empty type string still gives a level-1 symbol, of type "空角". The
                            // vertex is therefore folded into its predecessor later, like any
                            // other vertex that carries a symbol.
                            jieTou.Type = "空角";
                            jieTou.Level = 1;
                        }
                        // The float and the int32 always follow the type string in a symbol
                        // record. For the two type strings tested next, the float also becomes the
                        // symbol's diameter.
                        float point = fs.ReadFloat();
                        int angle = fs.ReadInt32();
                        if (jieTou.Type == "0Φ" || jieTou.Type == "φ") jieTou.Diameter = (int)point;
                        jieTou.IsDraw = fs.ReadBool();
                        v.JieTous = new List<ShapeSymbol>();
                        v.JieTous.Add(jieTou);
                    }
                    // Coordinates are read for every vertex, whether it has a symbol or not, so at
                    // this stage the list holds one entry per recorded point.
                    v.X = fs.ReadInt32();
                    v.Y = fs.ReadInt32();
                    vertices.Add(v);
                }


                // Text label t becomes the length label of vertex t. A record therefore must not
                // hold more labels than vertices, or vertices[t] goes out of range.
                int textMarks = fs.ReadInt32();
                for (int t = 0; t < textMarks; t++)
                {
                    TextLable textMark;
                    textMark = new TextLable();

                    string text = ShapeGeometry.ReadString(fs);
                    textMark.Text = text;
                    textMark.Point.X = fs.ReadInt32();
                    textMark.Point.Y = fs.ReadInt32();

                    // The two int32 values stored after the label point become dPoint, the offset
                    // that is added to Point wherever the label's position is used (see KeyDown).
                    int huansuan = fs.ReadInt32();
                    textMark.dPoint.X = huansuan;
                    int huansaun1 = fs.ReadInt32();
                    textMark.dPoint.Y = huansaun1;
                    // The byte named color is not a colour. It is stored as Alignment minus one,
                    // so a stored 1 gives Alignment 0, and the label colour is always set to
                    // black.
                    int color = ((Grand.ArrayStream)fs).ReadByte();
                    float angle = fs.ReadFloat();
                    textMark.Angle = (int)angle;
                    textMark.Alignment = color - 1;
                    textMark.Color = Color.Black;
                    // The font size is read as a float and truncated. The last label in a record
                    // also sets the steel's FontSize.
                    int FontSize = (int)fs.ReadFloat();
                    textMark.FontSize = FontSize;
                    shapeSteel.FontSize = FontSize;
                    bool rotate = fs.ReadBool();
                    textMark.Rotate = rotate;
                    bool huansuan1 = fs.ReadBool();
                    textMark.huansuan = huansuan1;
                    vertices[t].length = textMark;
                }
                // The end-piece pairs go into the shared jdlist rather than onto this steel,
                // because they are matched to vertices only after every record has been read.
                int sss = fs.ReadInt32();
                for (int d = 0; d < sss; d++)
                {
                    int duanbuType = ((Grand.ArrayStream)fs).ReadByte();
                    string str = ShapeGeometry.ReadString(fs);
                    Tuple<Byte, string> jdDuanbu = new Tuple<Byte, string>((byte)duanbuType, str);
                    jdlist.Add(jdDuanbu);
                }
                // At most two end records matter: the first sets mStartType and the second sets
                // mEndType. A false flag negates the stored type, so the sign of the type carries
                // the flag.
                int textJinTous = fs.ReadInt32();
                for (int t = 0; t < textJinTous; t++)
                {
                    if (t == 0)
                    {
                        shapeSteel.mStartType = (SByte)((Grand.ArrayStream)fs).ReadByte();
                    }
                    if (t == 1)
                    {
                        shapeSteel.mEndType = (SByte)((Grand.ArrayStream)fs).ReadByte();
                    }

                    bool huansuan = fs.ReadBool();
                    if (!huansuan)
                    {
                        if (t == 0)
                            shapeSteel.mStartType *= -1;
                        if (t == 1)
                            shapeSteel.mEndType *= -1;
                    }
                }
                // Each free text label becomes its own TextShape with font size 9. The shape for a
                // label is added when the next label starts, and the last one after the loop, so
                // two labels add two shapes and zero labels add none.
                int sjshu = fs.ReadInt32();
                TextShape textShape = new TextShape();
                textShape.FontSize = 9;
                for (int sj = 0; sj < sjshu; sj++)
                {
                    TextLable textMark;
                    textMark = new TextLable();
                    textMark.Text = ShapeGeometry.ReadString(fs);
                    textMark.Point.X = fs.ReadInt32();
                    textMark.Point.Y = fs.ReadInt32();
                    textMark.Color = Color.Black;
                    if (sj > 0)
                        Shapes.Add(textShape);
                    textShape = new TextShape(textMark);
                    textShape.FontSize = 9;
                }
                // This add is guarded by the count so that the empty starting TextShape is not
                // added when the record has no labels.
                if (sjshu > 0)
                    Shapes.Add(textShape);
                // Bulge values are stored in radians and converted to whole degrees by truncation:
                // 0.5 rad is 28.65 degrees and is stored as 28. Entry t goes to vertex t, so the
                // count must not exceed the vertex count.
                if (version > 0)
                {
                    int d = fs.ReadInt32();
                    for (int t = 0; t < d; t++)
                    {
                        float ffx = fs.ReadFloat();
                        int fx = (int)(ffx / Math.PI * 180);
                        vertices[t].Bulge = fx;
                    }
                }
                // Every vertex without a symbol gets a level-0 placeholder that carries its angle.
                // After this, the folding step below can read JieTous[0] without null or empty
                // checks.
                for (int k = 0; k < vertices.Count; k++)
                {
                    if (vertices[k].JieTous == null || vertices[k].JieTous.Count == 0)
                    {
                        ShapeSymbol jieTou = new ShapeSymbol();
                        jieTou.Level = 0;
                        jieTou.Angle = vertices[k].Angle;
                        if (vertices[k].JieTous == null)
                            vertices[k].JieTous = new List<ShapeSymbol>();
                        vertices[k].JieTous.Add(jieTou);
                    }
                }
                // An interior vertex that holds a level-1 symbol is folded into the previous
                // vertex. The symbol and the vertex's length label move over, the vertex is
                // removed, and j steps back so the vertex that shifted into position j is tested
                // as well. The first and last vertices are never folded.
                for (int j = 1; j < vertices.Count - 1; j++)
                {
                    if (vertices[j].JieTous.Where(c => c.Level == 1).ToList().Count > 0)
                    {
                        vertices[j - 1].JieTous.Add(vertices[j].JieTous[0]);
                        vertices[j - 1].JieTous[vertices[j - 1].JieTous.Count - 1].length = vertices[j].length;
                        vertices.RemoveAt(j);
                        j--;
                    }
                }

                // Interior angles are recomputed from the geometry with GetAngle after folding,
                // because removing vertices changed which points are neighbours.
                shapeSteel.mVertexs = vertices.ToArray();
                for (int j = 1; j < shapeSteel.mVertexs.Length - 1; j++)
                {
                    shapeSteel.mVertexs[j].Angle = shapeSteel.GetAngle(j);
                }

                Shapes.Add(shapeSteel);
            }
            // This second pass runs over every steel. jieguo counts interior vertices whose angle
            // is 0, in order across steels, and each such vertex takes the next jdlist pair when
            // that pair exists and has a non-zero state.
            int jieguo = 0;
            for (int shp = 0; shp < Shapes.Count; shp++)
            {
                if (Shapes[shp] is SteelShape)
                {
                    SteelShape ss = (SteelShape)Shapes[shp];
                    // pointPrev is the reference point for the computed turn. It starts at the
                    // steel's first vertex.
                    Point pointPrev = new Point(ss.mVertexs[0].X, ss.mVertexs[0].Y);
                    for (int j = 1; j < ss.mVertexs.Length - 1; j++)
                    {
                        if (ss.mVertexs[j].Angle == 0)
                        {
                            // A stored pair with a non-zero state sets AngState. When its text is
                            // a plain number, that number also becomes the angle; otherwise the
                            // angle stays 0.
                            if (jdlist.Count >= jieguo + 1 && jdlist[jieguo].Item1 != 0)
                            {
                                ss.mVertexs[j].AngState = jdlist[jieguo].Item1;
                                Regex r = new Regex("^[-]?[0-9.]+$");
                                if (r.IsMatch(jdlist[jieguo].Item2))
                                {
                                    ss.mVertexs[j].Angle = int.Parse(jdlist[jieguo].Item2);
                                }
                            }
                            else
                            {
                                // Otherwise the turn is computed from the incoming and outgoing
                                // directions in degrees. Both atan2 results are truncated to int,
                                // their difference is wrapped, and the result is then rounded to a
                                // multiple of 5.
                                Point pointCurrent = new Point(ss.mVertexs[j].X, ss.mVertexs[j].Y);
                                Point pointNext = new Point(ss.mVertexs[j + 1].X, ss.mVertexs[j + 1].Y);
                                Point p1 = new Point(pointCurrent.X - pointPrev.X, pointCurrent.Y - pointPrev.Y);
                                Point p2 = new Point(pointNext.X - pointCurrent.X, pointNext.Y - pointCurrent.Y);
                                float ff1 = (float)Math.Atan2(p1.Y, p1.X);
                                float ff2 = (float)Math.Atan2(p2.Y, p2.X);
                                int f1 = ((int)(ff1 / System.Math.PI * 180));
                                int f2 = ((int)(ff2 / System.Math.PI * 180));
                                // Example: an incoming direction along +X (f1 0) and an outgoing
                                // direction along +Y (f2 90) give 90. With f1 -90 and f2 170 the
                                // difference is 260, and the rule below turns that into 180 - 260
                                // = -80.
                                int f = f2 - f1;
                                // When the outgoing direction is exactly 180 and the incoming one
                                // is negative, f becomes -180 - f1. With f1 -90 that gives -90
                                // instead of the 270 the plain difference would give.
                                if (f2 == 180 && f1 < 0)
                                {
                                    f = -f2 - f1;
                                }
                                if (f > 180)
                                {
                                    f = 180 - f;
                                }
                                else if (f < -180)
                                {
                                    f = 360 + f;
                                }
                                // Rounding to 5 depends on the sign of the remainder. 48 has
                                // remainder 3 and becomes 50, and 47 becomes 45. -48 has remainder
                                // -3, so it falls to the truncating branch and becomes -45.
                                if (f % 5 > 2)
                                    f = (f / 5) * 5 + 5;
                                else
                                    f = (f / 5) * 5;
                                // A computed angle clears AngState to 0. This is how these
                                // vertices are told apart from the ones that took a stored pair.
                                ss.mVertexs[j].AngState = 0;
                                ss.mVertexs[j].Angle = f;
                                // pointPrev advances only in this branch. After a vertex that took
                                // a stored pair, the next computation still measures from the
                                // older point.
                                pointPrev = pointCurrent;
                            }
                            // jieguo advances for every zero-angle vertex, whichever branch it
                            // took, so jdlist entries line up with those vertices in order.
                            jieguo++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 2014异型梁筋的数据类型
        /// </summary>
        /// <param name="fs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void read1(Grand.FStream fs)
        {
            int version = ((Grand.ArrayStream)fs).ReadByte();
            // Each record holds an int32 value count, that many int32 values, a type code, fields
            // specific to that type, and two trailing flags. A count of 0 or less stops the read
            // and leaves all remaining records unread.
            int numShapes = fs.ReadInt32();
            IShape shape = null;
            DataTextShape dataTextShape = new DataTextShape();
            TextShape textShape = new TextShape();
            for (int i = 0; i < numShapes; i++)
            {
                int np = fs.ReadInt32();
                if (np <= 0)
                    return;
                // points holds the raw values in X, Y order. How many pairs are used depends on
                // the type code.
                int[] points = new int[np];
                for (int j = 0; j < np; j++)
                {
                    points[j] = fs.ReadInt32();
                }
                int type = fs.ReadInt32();
                // Type 0 takes the values two at a time as X then Y, and the resulting points
                // become the line's points.
                if (type == 0)//LineShape
                {
                    shape = new LineShape();
                    List<Point> list = new List<Point>();
                    for (int j = 0; j < points.Length; j++)
                    {
                        Point point;
                        point = new Point();
                        point.X = points[j];
                        j++;
                        point.Y = points[j];
                        list.Add(point);
                    }
                    ((LineShape)shape).points = list.ToList();
                }
                else if (type == 1)//RectShape
                {
                    // Type 1 uses the first two pairs as the corner points, which are then
                    // assigned to MinPt and MaxPt.
                    Point point = new Point(points[0], points[1]);
                    Point pointTR = new Point(points[2], points[3]);
                    shape = new RectShape(point);
                    ((RectShape)shape).MinPt = point;
                    ((RectShape)shape).MaxPt = pointTR;
                }
                else if (type == 2)//CircleShape
                {
                    Point point = new Point(points[0], points[1]);

                    // Type 2 is a circle. With four or more values, the radius is the rounded
                    // distance from the centre to the second pair. Otherwise it is the third value
                    // minus the centre X, so a centre of (10, 20) and a third value of 25 give a
                    // radius of 15.
                    int ints = 10;
                    if (points.Length >= 4)
                    {
                        Point point4 = new Point(points[2], points[3]);
                        ints = (int)Math.Round((double)ShapeGeometry.DistanceInt(point, point4));

                    }
                    else
                    {
                        ints = points[2] - point.X;

                    }
                    shape = new CircleShape(point, ints);
                }
                else if (type == 3)//ArcShape
                {
                    // Type 3 passes the first pair, the last pair and the second pair to ArcShape.
                    // With exactly four values, the last pair and the second pair are the same
                    // point.
                    Point pointLT = new Point(points[0], points[1]);
                    Point pointBR = new Point(points[points.Length - 2], points[points.Length - 1]);
                    Point pointP = new Point(points[2], points[3]);
                    shape = new ArcShape(pointLT, pointBR, pointP);
                }
                else if (type == 4)
                {
                    // Type 4 reads its text from the stream after the type code, so in this record
                    // the two trailing flags come after the text.
                    shape = new TextShape(new TextLable()
                    {
                        Text = ShapeGeometry.ReadString(fs),
                        Color = Color.Black,
                        Point = new PointF(points[0], points[1]),
                        Angle = 0,
                        Alignment = 9
                    });
                }
                else if (type == 5)
                {
                    TextLable textMark;
                    textMark = new TextLable();

                    // Type 5 reads an int32 that becomes the second item of Sign, then the text,
                    // an int32 and a flag. Alignment is (color - 1) | 8 because subtraction binds
                    // tighter than '|', so a stored 2 gives 9.
                    textMark.Sign = new Tuple<int, int>(1, fs.ReadInt32());
                    textMark.Text = ShapeGeometry.ReadString(fs);
                    int color = fs.ReadInt32();
                    bool b1 = fs.ReadBool();
                    textMark.Point = new PointF(points[0], points[1]);
                    textMark.Color = Color.Black;
                    textMark.Angle = 0;
                    textMark.Alignment = color - 1 | 8;
                    textMark.huansuan = b1;

                    shape = new DataTextShape(textMark);
                }
                // Both flags are read for every type so the stream stays aligned. The first sets
                // the dash style and the second sets width 2 (when true) or 1, but only on line,
                // arc and circle shapes.
                bool b = fs.ReadBool();
                bool bb = fs.ReadBool();
                if (shape is LineShape)
                {
                    ((LineShape)shape).LineType = b == true ? DashStyle.Dash : DashStyle.Solid;
                    ((LineShape)shape).LineWidth = bb == true ? 2 : 1;
                }
                else if (shape is ArcShape)
                {
                    ((ArcShape)shape).LineType = b == true ? DashStyle.Dash : DashStyle.Solid;
                    ((ArcShape)shape).LineWidth = bb == true ? 2 : 1;
                }
                else if (shape is CircleShape)
                {
                    ((CircleShape)shape).LineType = b == true ? DashStyle.Dash : DashStyle.Solid;
                    ((CircleShape)shape).LineWidth = bb == true ? 2 : 1;
                }
                // An unknown type code leaves shape null, and that null is added. Resetting shape
                // afterwards stops the next record from reusing this record's shape.
                Shapes.Add(shape);
                shape = null;
            }
        }
        /// <summary>
        /// 箍筋2014版本的数据
        /// </summary>
        /// <param name="fs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadData3(Grand.FStream fs)
        {
            // Any failure while reading is caught at the end of this method. Whatever was added to
            // Shapes before the failure stays there.
            try
            {
                // From version 8 on, the three strings are UTF-8 text, exactly as GetData3 writes
                // them. Versions 3 to 7 use ShapeGeometry.ReadString.
                if (version > 7)
                {
                    Formula = fs.ReadText(Encoding.UTF8);
                    Bianhao = fs.ReadText(Encoding.UTF8);
                    Shuoming = fs.ReadText(Encoding.UTF8);
                }
                else
                {
                    Formula = ShapeGeometry.ReadString(fs);
                    Bianhao = ShapeGeometry.ReadString(fs);
                    Shuoming = ShapeGeometry.ReadString(fs);
                }

                Height = fs.ReadInt32();
                TextHeight = fs.ReadInt32();

                int numShapes = fs.ReadInt32();
                // An empty shape list returns before the optional trailing flag, so
                // CenterHorizontally keeps its default of true.
                if (numShapes == 0)
                    return;
                for (int i = 0; i < numShapes; i++)
                {
                    // Each record begins with its ShapeType code. The switch creates the matching
                    // shape, passes it the version, and adds it only when its loader returns true.
                    // An unknown code reads nothing further, so the next record is read from the
                    // current position.
                    int type = fs.ReadInt32();
                    switch (type)
                    {
                        case (int)ShapeType.Steel:
                            SteelShape ss = new SteelShape();
                            if (ss.Load(fs, version))
                                Shapes.Add(ss);
                            break;
                        case (int)ShapeType.Line:
                            // Line records before version 7 are LineShape data. From version 7 on
                            // they load as PolygonLine with mode 0, while XJLoop records load as
                            // PolygonLine with mode 1.
                            if (version < 7)
                            {
                                LineShape ls = new LineShape();
                                if (ls.LoadData(fs, version))
                                    Shapes.Add(ls);
                            }
                            else
                            {
                                PolygonLine pl = new PolygonLine();
                                if (pl.ReadFrom(fs, version, 0))
                                    Shapes.Add(pl);
                            }
                            break;
                        case (int)ShapeType.Rect:
                            RectShape rs = new RectShape();
                            if (rs.ReadFromStream(fs, version))
                                Shapes.Add(rs);
                            break;
                        case (int)ShapeType.Circle:
                            CircleShape cs = new CircleShape();
                            if (cs.ReadFrom(fs, version))
                                Shapes.Add(cs);
                            break;
                        case (int)ShapeType.Arc:
                            ArcShape arcs = new ArcShape();
                            if (arcs.ReadData(fs, version))
                                Shapes.Add(arcs);
                            break;
                        case (int)ShapeType.DataText:
                            DataTextShape dts = new DataTextShape();
                            if (dts.ReadFrom(fs, version))
                                Shapes.Add(dts);
                            break;
                        case (int)ShapeType.Text:
                            TextShape ts = new TextShape();
                            if (ts.Deserialize(fs, version))
                                Shapes.Add(ts);
                            break;
                        case (int)ShapeType.XJLoop:
                            PolygonLine pjs = new PolygonLine();
                            if (pjs.ReadFrom(fs, version, 1))
                                Shapes.Add(pjs);
                            break;
                        case (int)ShapeType.Length:
                            // A Length record has a leading int32. Only 0 is followed by
                            // LengthLable data; for any other value nothing more is read for that
                            // record.
                            int no = fs.ReadInt32();
                            if (no == 0)
                            {
                                LengthLable ll = new LengthLable();
                                ll.ReadData(fs, version);
                                Shapes.Add(ll);
                            }
                            break;
                        default:
                            break;
                    }
                }
                // The trailing flag is optional. Streams that end before it leave
                // CenterHorizontally at true.
                if (((Grand.ArrayStream)fs).Position < ((Grand.ArrayStream)fs).Length)
                    CenterHorizontally = fs.ReadBool();
            }
            catch (Exception ex)
            {
                // The stack trace is shown in a message box and the exception is swallowed. The
                // caller gets a drawing holding whatever was read before the failure.
                string a = ex.StackTrace;
                MessageBox.Show(a);
            }
        }
        /// <summary>
        /// 异型梁箍筋2012的类型
        /// </summary>
        /// <param name="text"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void read_str0(string text)
        {
            // The text is a two-character header (structure version, then kind) followed by
            // '/'-separated sections, each named by its first character. Kind "T" builds
            // SteelShape entries; any other kind builds plain lines, circles, arcs and texts.
            if (text.Length == 0) return;
            string ss = text.Substring(0, 1);//结构类型
            string ss1 = text.Substring(1, 1);
            string[] str = text.Split('/');
            // In the "T" branch, sections "2", "3" and "4" index into the steels created by
            // section "1". They therefore need section "1" to come first, and no non-steel shape
            // may be added before them.
            if (ss1 == "T")
            {
                for (int i = 0; i < str.Length; i++)
                {
                    // Section "1" holds comma-separated polylines. Each is a style digit, one
                    // ignored character, then space-separated integers as X Y pairs.
                    if (str[i].StartsWith("1"))
                    {
                        string[] str1 = str[i].Substring(1).Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            SteelShape line = new SteelShape();
                            line.GjVersion = ss;
                            line.GjType = ss1;
                            // Style 1 gives width 1 solid, 2 gives width 2 solid, 3 gives width 1
                            // dashed and 4 gives width 2 dashed. Any other digit keeps the shape's
                            // defaults.
                            int iLineWidth = int.Parse(str1[j].Substring(0, 1));

                            switch (iLineWidth)
                            {
                                case 1:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 2:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 3:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Dash;
                                    break;
                                case 4:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Dash;
                                    break;
                            }
                            List<Vertex> listv = new List<Vertex>();
                            // TrimEnd removes trailing spaces so that Split does not produce an
                            // empty last token, which int.Parse would reject.
                            string zfc = str1[j].Substring(2).TrimEnd();
                            string[] str2 = zfc.Split(' ');
                            for (int k = 0; k < str2.Length; k++)
                            {
                                Vertex v = new Vertex(0, 0);
                                v.X = int.Parse(str2[k]);
                                k++;
                                v.Y = int.Parse(str2[k]);
                                v.JieTous = new List<ShapeSymbol>();
                                listv.Add(v);
                            }

                            line.mVertexs = listv.ToArray();
                            // Interior angles are computed from the coordinates here. Section "3"
                            // may overwrite them afterwards.
                            for (int k = 1; k < line.mVertexs.Length - 1; k++)
                            {
                                line.mVertexs[k].Angle = line.GetAngle(k);
                            }
                            Shapes.Add(line);
                        }
                    }
                    else if (str[i].StartsWith("2"))
                    {
                        // Section "2" holds one length per vertex for all steels in order, so
                        // index advances by each steel's full vertex count. Vertices beyond the
                        // token list keep no label.
                        string str2 = str[i].Substring(1);
                        string[] str1 = str2.Split(',');
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            // Casting every entry to SteelShape relies on Shapes holding only
                            // steels at this point, so a "Q" section must come after this one.
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length; k++)
                            {
                                if (str1.Length > k + index)
                                {
                                    TextLable label = new TextLable(str1[k + index], false);
                                    label.dPoint = PointF.Empty;
                                    // Sign (1, k) stores the vertex index. KeyDown and
                                    // editBox_Validated later compare it with the editor Tag's
                                    // Mark to find this label again.
                                    label.Sign = new Tuple<int, int>(1, k);
                                    ((SteelShape)Shapes[j]).mVertexs[k].length = label;
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length;
                        }
                    }
                    else if (str[i].StartsWith("3"))
                    {
                        // Section "3": the first and last tokens give the first steel's start type
                        // and the last steel's end type through getDuanbuType, which also fills
                        // StartCD or EndCD. Then each vertex takes the token at its flat index.
                        string str2 = str[i].Substring(1);
                        string[] str1 = str2.Split(',');
                        ((SteelShape)Shapes[0]).mStartType = SteelShape.getDuanbuType(str1[0],
                            ref ((SteelShape)Shapes[0]).StartCD);
                        ((SteelShape)Shapes[Shapes.Count - 1]).mEndType = SteelShape.getDuanbuType(str1[str1.Length - 1],
                            ref ((SteelShape)Shapes[Shapes.Count - 1]).EndCD);
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length; k++)
                            {
                                // A token that names a JtType value becomes a drawn level-1 symbol
                                // of that type. Any other token adds a level-0 placeholder, and on
                                // non-first vertices that token is also parsed as the angle.
                                if (k == 0)
                                {
                                    if (Enum.IsDefined(typeof(JtType), str1[k + index]))
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol(1, str1[k + index], true);
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);

                                    }
                                    else
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol();
                                        jieTou.Level = 0;
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);
                                    }
                                }
                                else if (str1.Length >= k + index)
                                {
                                    if (Enum.IsDefined(typeof(JtType), str1[k + index]))
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol(1, str1[k + index], true);
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);
                                    }
                                    else
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol();
                                        jieTou.Level = 0;
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);
                                        ((SteelShape)Shapes[j]).mVertexs[k].Angle = int.Parse(str1[k + index]);
                                    }
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length;
                        }
                    }
                    else if (str[i].StartsWith("4"))
                    {
                        // Section "4" holds one bulge per segment, in radians, converted to
                        // degrees by truncation; an empty token leaves the bulge at 0. Here index
                        // advances by segment count (vertex count minus one), whereas section "2"
                        // advances by vertex count.
                        string str2 = str[i].Substring(1);
                        string[] str1 = str2.Split(',');
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length - 1; k++)
                            {
                                if (str1.Length >= k + index)
                                {
                                    if (str1[k + index] != "")
                                    {
                                        ((SteelShape)Shapes[j]).mVertexs[k].Bulge = (int)(float.Parse(str1[k + index]) / Math.PI * 180);
                                    }
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length - 1;
                        }
                    }
                    else if (str[i].StartsWith("Q"))
                    {
                        // Section "Q": each comma entry is space-separated text, X, Y and two
                        // integers. These go to the TextLable constructor, and the label is added
                        // as a DataTextShape.
                        string str2 = str[i].Substring(1);
                        string[] str1 = str2.Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            DataTextShape dataTextShape = new DataTextShape();
                            string[] str3 = str1[j].Split(' ');
                            TextLable label = new TextLable(str3[0], new PointF(float.Parse(str3[1]), float.Parse(str3[2])), int.Parse(str3[3]), int.Parse(str3[4]), new Tuple<int, int>(0, 0), PointF.Empty, true, false, null);
                            dataTextShape.Text = label;
                            Shapes.Add(dataTextShape);
                        }
                    }
                    else if (str[i].StartsWith("9"))
                    {
                        // In the "T" kind, section "9" is Shuoming. In the other kind, "9" is
                        // Formula and "w" is Shuoming.
                        Shuoming = str[i].Substring(1);
                    }
                }

                // With several steels, the first steel gains a closing vertex at the second
                // steel's start, and that vertex carries a "Gou7" symbol.
                if (Shapes.Count > 1)
                {

                    Vertex vertex = new Vertex(0, 0);
                    vertex.X = ((SteelShape)Shapes[1]).mVertexs[0].X;
                    vertex.Y = ((SteelShape)Shapes[1]).mVertexs[0].Y;
                    List<Vertex> vertices = ((SteelShape)Shapes[0]).mVertexs.ToList();
                    vertices.Add(vertex);
                    ((SteelShape)Shapes[0]).mVertexs = vertices.ToArray();

                    ShapeSymbol jieTou = new ShapeSymbol(1, "Gou7", true);
                    ((SteelShape)Shapes[0]).mVertexs[((SteelShape)Shapes[0]).mVertexs.Length - 1].JieTous.Add(jieTou);
                    // Every later steel q is moved so that its first X becomes 10 and every Y
                    // grows by 45 * q. For example, a second steel starting at (200, 30) then
                    // starts at (10, 75).
                    for (int q = 1; q < Shapes.Count; q++)
                    {
                        int z = ((SteelShape)Shapes[q]).mVertexs[0].X;
                        for (int w = 0; w < ((SteelShape)Shapes[q]).mVertexs.Length; w++)
                        {
                            ((SteelShape)Shapes[q]).mVertexs[w].X = ((SteelShape)Shapes[q]).mVertexs[w].X - z + 10;
                            ((SteelShape)Shapes[q]).mVertexs[w].Y = ((SteelShape)Shapes[q]).mVertexs[w].Y + 45 * q;
                        }
                    }
                }

                // This folding pass is shared with the other readers. An interior vertex whose
                // only symbol is level 1 hands its length label to that symbol, the symbol moves
                // to the previous vertex, and the vertex is removed.
                for (int i = 0; i < Shapes.Count; i++)
                {
                    if (!(Shapes[i] is SteelShape)) continue;
                    int j = 0;
                    while (j < ((SteelShape)Shapes[i]).mVertexs.Length)
                    {
                        if (j == 0 || j == ((SteelShape)Shapes[i]).mVertexs.Length - 1)
                        {
                        }
                        else if (((SteelShape)Shapes[i]).mVertexs[j].JieTous.Count == 1)
                        {
                            if (((SteelShape)Shapes[i]).mVertexs[j].JieTous[0].Level == 1)
                            {
                                ((SteelShape)Shapes[i]).mVertexs[j].JieTous[0].length = ((SteelShape)Shapes[i]).mVertexs[j].length;
                                ((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Add(((SteelShape)Shapes[i]).mVertexs[j].JieTous[0]);
                                List<Vertex> vertices = ((SteelShape)Shapes[i]).mVertexs.ToList();
                                vertices.RemoveAt(j);
                                ((SteelShape)Shapes[i]).mVertexs = vertices.ToArray();
                                // j steps back by one so that, after the j++ below, the vertex
                                // that moved into position j is tested next.
                                j = j - 1;
                            }
                        }

                        j++;
                    }
                }
            }
            else
            {
                // In the non-"T" kinds, sections shorter than two characters are skipped, so a
                // bare tag with no data is ignored.
                int index = 0;
                while (index < str.Length)
                {
                    if (str[index].Length <= 1) { index++; continue; }
                    if (str[index].StartsWith("1"))
                    {
                        string[] str1 = str[index].Substring(1).Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            // These lines store plain Points, with no symbols, angles or labels
                            // attached.
                            LineShape line = new LineShape();
                            int iLineWidth = int.Parse(str1[j].Substring(0, 1));
                            switch (iLineWidth)
                            {
                                case 1:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 2:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 3:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Dash;
                                    break;
                                case 4:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Dash;
                                    break;
                            }
                            string zfc = str1[j].Substring(2).TrimEnd();
                            string[] str2 = zfc.Split(' ');
                            for (int k = 0; k < str2.Length; k++)
                            {
                                Point v = new Point();
                                v.X = int.Parse(str2[k]);
                                k++;
                                v.Y = int.Parse(str2[k]);
                                line.points.Add(v);
                            }
                            Shapes.Add(line);
                        }
                    }
                    else if (str[index].StartsWith("Q"))
                    {
                        string str2 = str[index].Substring(1);
                        string[] str1 = str2.Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            DataTextShape dataTextShape = new DataTextShape();
                            string[] str3 = str1[j].Split(' ');
                            TextLable label = new TextLable(str3[0], new PointF(float.Parse(str3[1]), float.Parse(str3[2])), int.Parse(str3[3]), int.Parse(str3[4]), new Tuple<int, int>(0, 0), PointF.Empty, true, false, null);
                            dataTextShape.Text = label;
                            Shapes.Add(dataTextShape);
                        }
                    }
                    else if (str[index].StartsWith("9"))
                    {
                        Formula = str[index].Substring(1);
                    }
                    else if (str[index].StartsWith("2"))
                    {
                        string str2 = str[index].Substring(1);
                        string[] str1 = str2.Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            string[] str3 = str1[j].Split(' ');
                            // Section "2" here means circles, given as X, Y and one integer passed
                            // to CircleShape as its size.
                            CircleShape cs = new CircleShape(new PointF(float.Parse(str3[0]), float.Parse(str3[1])), int.Parse(str3[2]));
                            Shapes.Add(cs);
                        }
                    }
                    else if (str[index].StartsWith("3"))
                    {
                        string str2 = str[index].Substring(1);
                        string[] str1 = str2.Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            string[] str3 = str1[j].Split(' ');
                            // Section "3" passes the raw space-separated tokens straight to
                            // ArcShape's string-array constructor.
                            ArcShape cs = new ArcShape(str3);
                            Shapes.Add(cs);
                        }
                    }
                    else if (str[index].StartsWith("0"))
                    {
                        // Section "0" is text at X, Y with rotation 0 and alignment 9.
                        string[] str1 = str[index].Substring(1).Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            DataTextShape dataTextShape = new DataTextShape();
                            string[] str3 = str1[j].Split(' ');

                            TextLable label = new TextLable(str3[0], new PointF(float.Parse(str3[1]), float.Parse(str3[2])), 0, 9, new Tuple<int, int>(0, 0), PointF.Empty, true, false, null);
                            dataTextShape.Text = label;
                            Shapes.Add(dataTextShape);
                        }
                    }
                    else if (str[index].StartsWith("w"))
                    {
                        Shuoming = str[index].Substring(1);
                    }
                    index++;
                }
            }
        }
        /// <summary>
        /// 异型梁箍筋2013的类型
        /// </summary>
        /// <param name="text"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void read_str1(string text)
        {
            // The section layout is the same as in read_str0, but steels come from section "A" and
            // the steel kind is "F". Labels cover segments only, end types are negated, bulges are
            // whole degrees, and section "B" holds label marks.
            if (text.Length == 0) return;
            string ss = text.Substring(0, 1);//结构类型
            string ss1 = text.Substring(1, 1);
            string[] str = text.Split('/');
            if (ss1 == "F")
            {
                // str1 keeps the "B" tokens until after folding, because the marks are counted
                // against the folded vertices.
                string[] str1 = null;
                for (int i = 0; i < str.Length; i++)
                {
                    if (str[i].StartsWith("A"))
                    {
                        string[] str2 = str[i].Substring(1).Split(',');
                        for (int j = 0; j < str2.Length; j++)
                        {
                            SteelShape line = new SteelShape();
                            line.GjVersion = ss;
                            line.GjType = ss1;
                            int iLineWidth = int.Parse(str2[j].Substring(0, 1));
                            switch (iLineWidth)
                            {
                                case 1:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 2:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 3:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Dash;
                                    break;
                                case 4:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Dash;
                                    break;
                            }
                            List<Vertex> listv = new List<Vertex>();
                            string zfc = str2[j].Substring(2).TrimEnd();
                            string[] str3 = zfc.Split(' ');
                            for (int k = 0; k < str3.Length; k++)
                            {
                                Vertex v = new Vertex(0, 0);
                                v.X = int.Parse(str3[k]);
                                k++;
                                v.Y = int.Parse(str3[k]);
                                v.JieTous = new List<ShapeSymbol>();
                                listv.Add(v);
                            }

                            line.mVertexs = listv.ToArray();
                            // Interior angles are computed here and may be replaced by section
                            // "3".
                            for (int m = 1; m < line.mVertexs.Length - 1; m++)
                            {
                                line.mVertexs[m].Angle = line.GetAngle(m);
                            }
                            Shapes.Add(line);
                        }
                    }
                    else if (str[i].StartsWith("2"))
                    {
                        string str2 = str[i].Substring(1);
                        string[] str3 = str2.Split(',');
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length - 1; k++)
                            {
                                // Labels go per segment (vertex count minus one). A segment with
                                // no token gets a generated placeholder "长度k" with Sign (1, k), so
                                // every segment ends up labelled.
                                if (str3.Length > k + index)
                                {
                                    TextLable label = new TextLable(str3[k + index], false);
                                    label.Sign = new Tuple<int, int>(1, k);
                                    ((SteelShape)Shapes[j]).mVertexs[k].length = label;
                                }
                                else
                                {
                                    TextLable label = new TextLable("长度" + k.ToString(), new PointF(), 0, 1, new Tuple<int, int>(1, k), PointF.Empty, true, false, null);
                                    ((SteelShape)Shapes[j]).mVertexs[k].length = label;
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length - 1;
                        }
                    }
                    else if (str[i].StartsWith("3"))
                    {
                        // Start and end types are negated here, unlike in read_str0. The two
                        // formats therefore store opposite signs for the same end piece.
                        string str2 = str[i].Substring(1);
                        string[] str3 = str2.Split(',');
                        ((SteelShape)Shapes[0]).mStartType = (SByte)(-1 * SteelShape.getDuanbuType(str3[0],
                                  ref ((SteelShape)Shapes[0]).StartCD));
                        ((SteelShape)Shapes[Shapes.Count - 1]).mEndType = (SByte)(-1 * SteelShape.getDuanbuType(str3[str3.Length - 1],
                            ref ((SteelShape)Shapes[Shapes.Count - 1]).EndCD));

                        // index advances by segment count, so the last vertex of one steel and the
                        // first vertex of the next read the same token position.
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length; k++)
                            {
                                if (k == 0)
                                {
                                    if (Enum.IsDefined(typeof(JtType), str3[k + index]))
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol(1, str3[k + index], true);
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);

                                    }
                                    else
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol();
                                        jieTou.Level = 0;
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);
                                    }
                                }
                                else if (str3.Length >= k + index)
                                {
                                    // A symbol on a non-first vertex copies that vertex's length
                                    // label, which is already set if section "2" came first. A
                                    // non-symbol token is parsed as the angle.
                                    if (Enum.IsDefined(typeof(JtType), str3[k + index]))
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol(1, str3[k + index], true);
                                        jieTou.length = ((SteelShape)Shapes[j]).mVertexs[k].length;
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);
                                    }
                                    else
                                    {
                                        ((SteelShape)Shapes[j]).mVertexs[k].Angle = int.Parse(str3[k + index]);
                                    }
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length - 1;
                        }
                    }
                    else if (str[i].StartsWith("4"))
                    {
                        // Section "4" bulges in this kind are whole-degree integers, used without
                        // any radian conversion.
                        string str2 = str[i].Substring(1);
                        string[] str3 = str2.Split(',');
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length - 1; k++)
                            {
                                if (str3.Length >= k + index)
                                {
                                    if (str3[k + index] != "")
                                    {
                                        ((SteelShape)Shapes[j]).mVertexs[k].Bulge = int.Parse(str3[k + index]);
                                    }
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length - 1;
                        }
                    }
                    else if (str[i].StartsWith("B"))
                    {
                        // The marks are stored unparsed here and applied only after the folding
                        // pass.
                        string str2 = str[i].Substring(1);
                        str1 = str2.Split(',');
                    }
                    else if (str[i].StartsWith("Q"))
                    {
                        string str2 = str[i].Substring(1);
                        string[] str3 = str2.Split(',');
                        for (int j = 0; j < str3.Length; j++)
                        {
                            DataTextShape dataTextShape = new DataTextShape();
                            string[] str4 = str3[j].Split(' ');
                            TextLable label = new TextLable(str4[0], new PointF(float.Parse(str4[1]), float.Parse(str4[2])), 0, 9, new Tuple<int, int>(0, 0), PointF.Empty, true, false, null);
                            dataTextShape.Text = label;
                            Shapes.Add(dataTextShape);
                        }
                    }
                    else if (str[i].StartsWith("9"))
                    {
                        Shuoming = str[i].Substring(1);
                    }
                }
                for (int i = 0; i < Shapes.Count; i++)
                {
                    if (!(Shapes[i] is SteelShape)) continue;
                    int j = 0;
                    while (j < ((SteelShape)Shapes[i]).mVertexs.Length)
                    {
                        if (j == 0 || j == ((SteelShape)Shapes[i]).mVertexs.Length - 1)
                        {
                        }
                        else if (((SteelShape)Shapes[i]).mVertexs[j].JieTous.Count == 1)
                        {
                            if (((SteelShape)Shapes[i]).mVertexs[j].JieTous[0].Level == 1)
                            {
                                ((SteelShape)Shapes[i]).mVertexs[j].JieTous[0].length = ((SteelShape)Shapes[i]).mVertexs[j].length;
                                // If the previous vertex has no symbols, a level-0 placeholder is
                                // added first so the moved symbol lands at index 1 or later.
                                // GetCD, SetCD, getTextLable and GetcdjtjdList all treat symbol 0
                                // of the first vertex differently from the rest.
                                if (((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Count > 0)
                                    ((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Add(((SteelShape)Shapes[i]).mVertexs[j].JieTous[0]);
                                else
                                {
                                    ((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Add(new ShapeSymbol() { Level = 0 });
                                    ((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Add(((SteelShape)Shapes[i]).mVertexs[j].JieTous[0]);
                                }
                                List<Vertex> vertices = ((SteelShape)Shapes[i]).mVertexs.ToList();
                                vertices.RemoveAt(j);
                                ((SteelShape)Shapes[i]).mVertexs = vertices.ToArray();
                                j = j - 1;
                            }
                        }

                        j++;
                    }
                }

                // Marks are one token per segment across steels. "∠" leaves the label alone, and a
                // number n sets Mark to (1, n - 1), so "3" gives (1, 2). GetStr3 writes Mark.Item2
                // + 1, which this reverses.
                if (str1 != null)
                {
                    int index = 0;
                    for (int i = 0; i < Shapes.Count; i++)
                    {
                        if (!(Shapes[i] is SteelShape)) continue;
                        for (int k = 0; k < ((SteelShape)Shapes[i]).mVertexs.Length - 1; k++)
                        {
                            if (str1.Length >= k + index)
                            {
                                if (str1[k + index] != "∠")
                                {

                                    TextLable tophg = ((SteelShape)Shapes[i]).mVertexs[k].length;
                                    // The label is copied out, given its Mark, and assigned back
                                    // to the vertex.
                                    tophg.Mark = new Tuple<int, int>(1, int.Parse(str1[k + index]) - 1);
                                    ((SteelShape)Shapes[i]).mVertexs[k].length = tophg;
                                }
                            }
                        }
                        index = index + ((SteelShape)Shapes[i]).mVertexs.Length - 1;
                    }
                }
            }
            else
            {
                // In the non-"F" kinds, "A" still builds SteelShape entries but computes no
                // angles, and "3" builds arcs from a start point, an end point and an integer
                // bulge.
                int index = 0;
                while (index < str.Length)
                {
                    if (str[index].Length <= 1) { index++; continue; }
                    if (str[index].StartsWith("A"))
                    {
                        string[] str1 = str[index].Substring(1).Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            SteelShape line = new SteelShape();
                            line.GjVersion = ss;
                            line.GjType = ss1;
                            int iLineWidth = int.Parse(str1[j].Substring(0, 1));
                            switch (iLineWidth)
                            {
                                case 1:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 2:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 3:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Dash;
                                    break;
                                case 4:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Dash;
                                    break;
                            }

                            List<Vertex> listv = new List<Vertex>();
                            string zfc = str1[j].Substring(2).TrimEnd();
                            string[] str2 = zfc.Split(' ');
                            for (int k = 0; k < str2.Length; k++)
                            {
                                Vertex v = new Vertex(0, 0);
                                v.X = int.Parse(str2[k]);
                                k++;
                                v.Y = int.Parse(str2[k]);
                                v.JieTous = new List<ShapeSymbol>();
                                listv.Add(v);
                            }

                            line.mVertexs = listv.ToArray();
                            Shapes.Add(line);
                        }
                    }
                    else if (str[index].StartsWith("Q"))
                    {
                        string str2 = str[index].Substring(1);
                        string[] str1 = str2.Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            DataTextShape dataTextShape = new DataTextShape();
                            string[] str3 = str1[j].Split(' ');
                            TextLable label = new TextLable(str3[0], new PointF(float.Parse(str3[1]), float.Parse(str3[2])), int.Parse(str3[3]), int.Parse(str3[4]), new Tuple<int, int>(0, 0), PointF.Empty, true, false, null);
                            dataTextShape.Text = label;
                            Shapes.Add(dataTextShape);
                        }
                    }
                    else if (str[index].StartsWith("9"))
                    {
                        Formula = str[index].Substring(1);
                    }
                    else if (str[index].StartsWith("2"))
                    {
                        string str2 = str[index].Substring(1);
                        string[] str1 = str2.Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            string[] str3 = str1[j].Split(' ');
                            CircleShape cs = new CircleShape(new PointF(float.Parse(str3[0]), float.Parse(str3[1])), int.Parse(str3[2]));
                            Shapes.Add(cs);
                        }
                    }
                    else if (str[index].StartsWith("3"))
                    {
                        string str2 = str[index].Substring(1);
                        string[] str1 = str2.Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            string[] str3 = str1[j].Split(' ');
                            ArcShape cs = new ArcShape();
                            cs.StartPoint = new System.Drawing.Point(int.Parse(str3[0]), int.Parse(str3[1]));
                            cs.EndPoint = new System.Drawing.Point(int.Parse(str3[2]), int.Parse(str3[3]));
                            cs.Bulge = int.Parse(str3[4]);
                            Shapes.Add(cs);
                        }
                    }
                    else if (str[index].StartsWith("0"))
                    {
                        string[] str1 = str[index].Substring(1).Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            DataTextShape dataTextShape = new DataTextShape();
                            string[] str3 = str1[j].Split(' ');

                            TextLable label = new TextLable(str3[0], new PointF(float.Parse(str3[1]), float.Parse(str3[2])), 0, 9, new Tuple<int, int>(0, 0), PointF.Empty, true, false, null);
                            dataTextShape.Text = label;
                            Shapes.Add(dataTextShape);
                        }
                    }
                    else if (str[index].StartsWith("w"))
                    {
                        Shuoming = str[index].Substring(1);
                    }
                    index++;
                }
            }
        }
        /// <summary>
        /// 异型梁箍筋2015的类型
        /// </summary>
        /// <param name="text"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void read_str3(string text)
        {
            // The section layout is the same as in read_str1, but the steel kind is "T", section
            // "4" bulges are radians converted to degrees, and "Q" entries are parsed by
            // DataTextShape.ParseFromArgs.
            if (text.Length == 0) return;
            string ss = text.Substring(0, 1);//结构类型
            string ss1 = text.Substring(1, 1);
            string[] str = text.Split('/');
            if (ss1 == "T")
            {
                string[] str1 = null;
                for (int i = 0; i < str.Length; i++)
                {
                    if (str[i].StartsWith("A"))
                    {
                        string[] str2 = str[i].Substring(1).Split(',');
                        for (int j = 0; j < str2.Length; j++)
                        {
                            SteelShape line = new SteelShape();
                            line.GjVersion = ss;
                            line.GjType = ss1;
                            int iLineWidth = int.Parse(str2[j].Substring(0, 1));
                            switch (iLineWidth)
                            {
                                case 1:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 2:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 3:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Dash;
                                    break;
                                case 4:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Dash;
                                    break;
                            }
                            List<Vertex> listv = new List<Vertex>();
                            string zfc = str2[j].Substring(2).TrimEnd();
                            string[] str3 = zfc.Split(' ');
                            for (int k = 0; k < str3.Length; k++)
                            {
                                Vertex v = new Vertex(0, 0);
                                v.X = int.Parse(str3[k]);
                                k++;
                                v.Y = int.Parse(str3[k]);
                                v.JieTous = new List<ShapeSymbol>();
                                listv.Add(v);
                            }

                            line.mVertexs = listv.ToArray();
                            for (int m = 1; m < line.mVertexs.Length - 1; m++)
                            {
                                line.mVertexs[m].Angle = line.GetAngle(m);
                            }
                            Shapes.Add(line);
                        }
                    }
                    else if (str[i].StartsWith("2"))
                    {
                        string str2 = str[i].Substring(1);
                        // Labels are per segment, with generated "长度k" placeholders for missing
                        // tokens, the same as in read_str1.
                        string[] parts = str2.Split(',');
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length - 1; k++)
                            {
                                if (parts.Length > k + index)
                                {
                                    TextLable label = new TextLable(parts[k + index], false);
                                    label.Sign = new Tuple<int, int>(1, k);
                                    ((SteelShape)Shapes[j]).mVertexs[k].length = label;
                                }
                                else
                                {
                                    TextLable label = new TextLable("长度" + k.ToString(), new PointF(), 0, 1, new Tuple<int, int>(1, k), PointF.Empty, true, false, null);
                                    ((SteelShape)Shapes[j]).mVertexs[k].length = label;
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length - 1;
                        }
                    }
                    else if (str[i].StartsWith("3"))
                    {

                        // The end types are negated, as in read_str1.
                        string str2 = str[i].Substring(1);
                        string[] parts = str2.Split(',');
                        ((SteelShape)Shapes[0]).mStartType = (SByte)(-1 * SteelShape.getDuanbuType(parts[0],
                                   ref ((SteelShape)Shapes[0]).StartCD));
                        ((SteelShape)Shapes[Shapes.Count - 1]).mEndType = (SByte)(-1 * SteelShape.getDuanbuType(parts[parts.Length - 1],
                            ref ((SteelShape)Shapes[Shapes.Count - 1]).EndCD));
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length; k++)
                            {
                                if (k == 0)
                                {
                                    if (Enum.IsDefined(typeof(JtType), parts[k + index]))
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol(1, parts[k + index], true);
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);

                                    }
                                    else
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol();
                                        jieTou.Level = 0;
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);
                                    }
                                }
                                else if (parts.Length >= k + index)
                                {
                                    if (Enum.IsDefined(typeof(JtType), parts[k + index]))
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol(1, parts[k + index], true);
                                        jieTou.length = ((SteelShape)Shapes[j]).mVertexs[k].length;
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);
                                    }
                                    else
                                    {
                                        ((SteelShape)Shapes[j]).mVertexs[k].Angle = int.Parse(parts[k + index]);
                                    }
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length - 1;
                        }
                    }
                    else if (str[i].StartsWith("4"))
                    {
                        string str2 = str[i].Substring(1);
                        string[] parts = str2.Split(',');
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length - 1; k++)
                            {
                                // Radians are multiplied by 180 / π and truncated, so "1.57" gives
                                // 89.95 and is stored as 89. GetStr3 writes bulges rounded to two
                                // places, so reading back may lose a degree.
                                if (parts.Length >= k + index)
                                {
                                    if (parts[k + index] != "")
                                    {
                                        ((SteelShape)Shapes[j]).mVertexs[k].Bulge = (int)(float.Parse(parts[k + index]) * 180f / Math.PI);
                                    }
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length - 1;
                        }
                    }
                    else if (str[i].StartsWith("B"))
                    {
                        // The marks are stored here and applied after folding, as in read_str1.
                        string str2 = str[i].Substring(1);
                        str1 = str2.Split(',');
                    }
                    else if (str[i].StartsWith("Q"))
                    {
                        string str2 = str[i].Substring(1);
                        string[] parts = str2.Split(',');
                        for (int j = 0; j < parts.Length; j++)
                        {
                            string[] str3 = parts[j].Split(' ');
                            DataTextShape dataTextShape = new DataTextShape();
                            // ParseFromArgs receives the whole space-separated entry and decides
                            // the field layout itself.
                            dataTextShape.ParseFromArgs(str3);
                            Shapes.Add(dataTextShape);
                        }
                    }
                    else if (str[i].StartsWith("9"))
                    {
                        Shuoming = str[i].Substring(1);
                    }
                }
                // The folding pass is the same as in read_str1: the moved symbol gets a level-0
                // placeholder ahead of it when the previous vertex has none.
                for (int i = 0; i < Shapes.Count; i++)
                {
                    if (!(Shapes[i] is SteelShape)) continue;
                    int j = 0;
                    while (j < ((SteelShape)Shapes[i]).mVertexs.Length)
                    {
                        if (j == 0 || j == ((SteelShape)Shapes[i]).mVertexs.Length - 1)
                        {
                        }
                        else if (((SteelShape)Shapes[i]).mVertexs[j].JieTous.Count == 1)
                        {
                            if (((SteelShape)Shapes[i]).mVertexs[j].JieTous[0].Level == 1)
                            {
                                ((SteelShape)Shapes[i]).mVertexs[j].JieTous[0].length = ((SteelShape)Shapes[i]).mVertexs[j].length;
                                if (((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Count > 0)
                                    ((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Add(((SteelShape)Shapes[i]).mVertexs[j].JieTous[0]);
                                else
                                {
                                    ((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Add(new ShapeSymbol() { Level = 0 });
                                    ((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Add(((SteelShape)Shapes[i]).mVertexs[j].JieTous[0]);
                                }
                                List<Vertex> vertices = ((SteelShape)Shapes[i]).mVertexs.ToList();
                                vertices.RemoveAt(j);
                                ((SteelShape)Shapes[i]).mVertexs = vertices.ToArray();
                                j = j - 1;
                            }
                        }

                        j++;
                    }
                }

                if (str1 != null)
                {
                    int index = 0;
                    for (int i = 0; i < Shapes.Count; i++)
                    {
                        if (!(Shapes[i] is SteelShape)) continue;
                        for (int k = 0; k < ((SteelShape)Shapes[i]).mVertexs.Length - 1; k++)
                        {
                            if (str1.Length >= k + index)
                            {
                                if (str1[k + index] != "∠")
                                {

                                    TextLable tophg = ((SteelShape)Shapes[i]).mVertexs[k].length;
                                    tophg.Mark = new Tuple<int, int>(1, int.Parse(str1[k + index]) - 1);
                                    ((SteelShape)Shapes[i]).mVertexs[k].length = tophg;
                                }
                            }
                        }
                        index = index + ((SteelShape)Shapes[i]).mVertexs.Length - 1;
                    }
                }
            }
            else
            {
                // In the non-"T" kinds, "A" entries become PolygonLine shapes parsed by ParseText,
                // and "2" circles take a fourth integer.
                int index = 0;
                while (index < str.Length)
                {
                    if (str[index].Length <= 1) { index++; continue; }
                    if (str[index].StartsWith("A"))
                    {
                        string[] str1 = str[index].Substring(1).Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            PolygonLine pl = new PolygonLine();
                            pl.ParseText(str1[j]);
                            Shapes.Add(pl);
                        }
                    }
                    else if (str[index].StartsWith("Q"))
                    {
                        string str2 = str[index].Substring(1);
                        string[] str1 = str2.Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            DataTextShape dataTextShape = new DataTextShape();
                            string[] str3 = str1[j].Split(' ');

                            TextLable label = new TextLable(str3[0], new PointF(float.Parse(str3[1]), float.Parse(str3[2])), 0, 9, new Tuple<int, int>(0, 0), PointF.Empty, true, false, null);

                            dataTextShape.Text = label;
                            Shapes.Add(dataTextShape);
                        }
                    }
                    else if (str[index].StartsWith("9"))
                    {
                        Formula = str[index].Substring(1);
                    }
                    else if (str[index].StartsWith("2"))
                    {
                        string str2 = str[index].Substring(1);
                        string[] str1 = str2.Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            string[] str3 = str1[j].Split(' ');
                            CircleShape cs = new CircleShape(new PointF(float.Parse(str3[0]), float.Parse(str3[1])), int.Parse(str3[2]), int.Parse(str3[3]));
                            Shapes.Add(cs);
                        }
                    }
                    else if (str[index].StartsWith("3"))
                    {
                        string str2 = str[index].Substring(1);
                        string[] str1 = str2.Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            string[] str3 = str1[j].Split(' ');
                            ArcShape cs = new ArcShape();
                            cs.StartPoint = new System.Drawing.Point(int.Parse(str3[0]), int.Parse(str3[1]));
                            cs.EndPoint = new System.Drawing.Point(int.Parse(str3[2]), int.Parse(str3[3]));
                            cs.Bulge = int.Parse(str3[4]);
                            Shapes.Add(cs);
                        }
                    }
                    else if (str[index].StartsWith("0"))
                    {
                        string[] str1 = str[index].Substring(1).Split(',');
                        for (int j = 0; j < str1.Length; j++)
                        {
                            DataTextShape dataTextShape = new DataTextShape();
                            string[] str3 = str1[j].Split(' ');

                            TextLable label = new TextLable(str3[0], new PointF(float.Parse(str3[1]), float.Parse(str3[2])), 0, 9, new Tuple<int, int>(0, 0), PointF.Empty, true, false, null);

                            dataTextShape.Text = label;
                            Shapes.Add(dataTextShape);
                        }
                    }
                    else if (str[index].StartsWith("w"))
                    {
                        Shuoming = str[index].Substring(1);
                    }
                    index++;
                }
            }
        }
        /// <summary>
        /// 异型梁箍筋2016的类型
        /// </summary>
        /// <param name="text"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void read_str4(string text)
        {
            // Reads the kind "C" text that GetStr3 writes, and also accepts kinds "R" and "D"; any
            // other kind adds nothing. The section tags and coordinate shifts mirror GetStr3's
            // output.
            if (text.Length == 0) return;
            string ss = text.Substring(0, 1);//结构类型
            string ss1 = text.Substring(1, 1);
            string[] str = text.Split('/');

            // When the text holds an 'F' that does not start a section, the part before the first
            // 'F' is split into sections and the part between the first and a possible second 'F'
            // is added as a "B" section. Empty sections are dropped in this rewrite.
            if (text.Contains("F") && !text.Contains("/F"))
            {
                string[] sstr = text.Split('F');
                List<string> list = sstr[0].Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                list.Add("B" + sstr[1]);
                str = list.ToArray();
            }
            if (ss1 == "C" || ss1 == "R" || ss1 == "D")
            {
                string[] str1 = null;
                // The loop starts at 1, which skips the header section str[0].
                for (int i = 1; i < str.Length; i++)
                {
                    if (str[i].StartsWith("A"))
                    {
                        string[] str2 = str[i].Substring(1).Split(',');
                        // x1 and y1 hold the shift for the current polyline. They undo the offsets
                        // GetStr3 added when it flattened several steels into one chain.
                        int x1 = 0, y1 = 0;
                        for (int j = 0; j < str2.Length; j++)
                        {
                            SteelShape line = new SteelShape();
                            line.GjVersion = ss;
                            line.GjType = ss1;
                            int iLineWidth = int.Parse(str2[j].Substring(0, 1));
                            switch (iLineWidth)
                            {
                                case 1:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 2:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Solid;
                                    break;
                                case 3:
                                    line.LineWidth = 1;
                                    line.LineType = DashStyle.Dash;
                                    break;
                                case 4:
                                    line.LineWidth = 2;
                                    line.LineType = DashStyle.Dash;
                                    break;
                            }
                            string zfc = str2[j].Substring(2).TrimEnd();
                            string[] str3 = zfc.Split(' ');
                            List<Vertex> listv = new List<Vertex>();
                            // From the second polyline on, its first point, shifted by the
                            // previous offsets, is appended to the previous steel as that steel's
                            // end vertex, and the new offsets become that X minus 10 and 45.
                            if (Shapes.GetSteels().Count > 0)
                            {
                                // Example: if the first steel is read unshifted and the second
                                // polyline starts at X 300, the first steel gains (300, y) and the
                                // second steel is shifted by -290 in X and +45 in Y, so it starts
                                // at X 10. When two steels already exist, y1 is reset to 0 before
                                // the appended vertex is built.
                                if (Shapes.GetSteels().Count == 2) y1 = 0;
                                Vertex v = new Vertex(0, 0);
                                v.X = int.Parse(str3[0]) - x1;
                                v.Y = int.Parse(str3[1]) + y1;
                                SteelShape ss2 = Shapes.GetSteels()[Shapes.GetSteels().Count - 1];
                                List<Vertex> listv1 = ss2.mVertexs.ToList();
                                listv1.Add(v);
                                ss2.mVertexs = listv1.ToArray();
                                x1 = int.Parse(str3[0]) - 10;
                                y1 = 45;
                            }
                            for (int k = 0; k < str3.Length; k++)
                            {
                                Vertex v = new Vertex(0, 0);
                                v.X = int.Parse(str3[k]) - x1;
                                k++;
                                v.Y = int.Parse(str3[k]) + y1;
                                v.JieTous = new List<ShapeSymbol>();
                                listv.Add(v);
                            }

                            line.mVertexs = listv.ToArray();

                            // Angles are computed from the shifted coordinates, so the shift does
                            // not change them.
                            for (int k = 1; k < line.mVertexs.Length - 1; k++)
                            {
                                line.mVertexs[k].Angle = line.GetAngle(k);
                            }
                            Shapes.Add(line);
                        }
                    }
                    else if (str[i].StartsWith("2"))
                    {
                        string str2 = str[i].Substring(1);
                        string[] parts = str2.Split(',');
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length - 1; k++)
                            {
                                if (parts.Length > k + index)
                                {
                                    // Labels of steels after the first pass true as the second
                                    // constructor argument, and the kind letter is passed as the
                                    // third.
                                    bool b = false;
                                    if (j > 0) b = true;
                                    TextLable label = new TextLable(parts[k + index], b, ss1);
                                    label.Sign = new Tuple<int, int>(1, k);
                                    ((SteelShape)Shapes[j]).mVertexs[k].length = label;
                                }
                                else
                                {
                                    TextLable label = new TextLable("长度" + k.ToString(), new PointF(), 0, 1, new Tuple<int, int>(1, k), PointF.Empty, true, false, null);
                                    ((SteelShape)Shapes[j]).mVertexs[k].length = label;
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length - 1;
                        }
                    }
                    else if (str[i].StartsWith("3"))
                    {

                        // Start and end types are negated as in read_str1. Tokens are shared at
                        // the junctions, because index advances by segment count.
                        string str2 = str[i].Substring(1);
                        string[] parts = str2.Split(',');
                        ((SteelShape)Shapes[0]).mStartType = (SByte)(-1 * SteelShape.getDuanbuType(parts[0],
                                   ref ((SteelShape)Shapes[0]).StartCD));
                        ((SteelShape)Shapes[Shapes.Count - 1]).mEndType = (SByte)(-1 * SteelShape.getDuanbuType(parts[parts.Length - 1],
                            ref ((SteelShape)Shapes[Shapes.Count - 1]).EndCD));
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length; k++)
                            {
                                if (k == 0)
                                {
                                    // At the first vertex of each later steel, the previous
                                    // steel's end vertex (the one appended while reading "A") gets
                                    // its first symbol's Type set to "击心". This relies on that
                                    // vertex already having received a symbol from the shared
                                    // token in the previous iteration.
                                    if (j > 0)
                                    {
                                        SteelShape prev = (SteelShape)Shapes[j - 1];
                                        prev.mVertexs[prev.mVertexs.Length - 1].JieTous[0].Type = "击心";
                                    }
                                    if (Enum.IsDefined(typeof(JtType), parts[k + index]))
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol(1, parts[k + index], true);
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);

                                    }
                                    else
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol();
                                        jieTou.Level = 0;
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);
                                    }
                                }
                                else if (parts.Length >= k + index)
                                {
                                    if (Enum.IsDefined(typeof(JtType), parts[k + index]))
                                    {
                                        ShapeSymbol jieTou = new ShapeSymbol(1, parts[k + index], true);
                                        jieTou.length = ((SteelShape)Shapes[j]).mVertexs[k].length;
                                        ((SteelShape)Shapes[j]).mVertexs[k].JieTous.Add(jieTou);
                                    }
                                    else
                                    {
                                        // A plain-number token is the angle. A number followed by
                                        // one letter is the angle with the letter dropped: at flat
                                        // index 1 it sets mSLineType 7 on this steel, and at the
                                        // second-to-last token it sets mELineType 7 on the last
                                        // steel. Anything else sets the angle to 0.
                                        if (Regex.IsMatch(parts[k + index], @"^[-]?[0-9.]+$"))
                                            ((SteelShape)Shapes[j]).mVertexs[k].Angle = int.Parse(parts[k + index]);
                                        else if (Regex.IsMatch(parts[k + index], @"^[-]?[0-9.]+[A-Za-z]$"))
                                        {
                                            ((SteelShape)Shapes[j]).mVertexs[k].Angle =
                                                int.Parse(parts[k + index].Substring(0, parts[k + index].Length - 1));
                                            // The "A"/"B" letter itself is not kept. GetStr3
                                            // recomputes it from the geometry whenever the line
                                            // type is 7.
                                            if (k + index == 1)
                                                ((SteelShape)Shapes[j]).mSLineType = 7;
                                            else if (k + index == parts.Length - 2)
                                                ((SteelShape)Shapes[Shapes.Count - 1]).mELineType = 7;
                                        }
                                        else
                                            ((SteelShape)Shapes[j]).mVertexs[k].Angle = 0;
                                    }
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length - 1;
                        }
                    }
                    else if (str[i].StartsWith("4"))
                    {
                        // Section "4" bulges are radians converted to degrees by truncation.
                        string str2 = str[i].Substring(1);
                        string[] parts = str2.Split(',');
                        int index = 0;
                        for (int j = 0; j < Shapes.Count; j++)
                        {
                            for (int k = 0; k < ((SteelShape)Shapes[j]).mVertexs.Length - 1; k++)
                            {
                                if (parts.Length >= k + index)
                                {
                                    if (parts[k + index] != "")
                                    {
                                        ((SteelShape)Shapes[j]).mVertexs[k].Bulge = (int)(float.Parse(parts[k + index]) * 180f / Math.PI);
                                    }
                                }
                            }
                            index = index + ((SteelShape)Shapes[j]).mVertexs.Length - 1;
                        }
                    }
                    else if (str[i].StartsWith("B"))
                    {
                        string str2 = str[i].Substring(1);
                        str1 = str2.Split(',');
                    }
                    else if (str[i].StartsWith("W"))
                    {
                        // Section "W" holds polylines that are not part of any steel, each parsed
                        // by PolygonLine.ParseText.
                        string str2 = str[i].Substring(1);
                        string[] parts = str2.Split(',');
                        for (int j = 0; j < parts.Length; j++)
                        {
                            PolygonLine pl = new PolygonLine();
                            pl.ParseText(parts[j]);
                            Shapes.Add(pl);
                        }
                    }
                    else if (str[i].StartsWith(StringTable.Get(3100)))
                    {
                        // This is the circle section, tagged with the StringTable.Get(3100) lookup
                        // that GetStr3 also writes. Each entry is X, Y and two integer sizes.
                        string str2 = str[i].Substring(1);
                        string[] parts = str2.Split(',');
                        for (int j = 0; j < parts.Length; j++)
                        {
                            string[] str3 = parts[j].Split(' ');
                            CircleShape cs = new CircleShape(new PointF(float.Parse(str3[0]), float.Parse(str3[1])), int.Parse(str3[2]), int.Parse(str3[3]));
                            Shapes.Add(cs);
                        }
                    }
                    else if (str[i].StartsWith("Q"))
                    {
                        string str2 = str[i].Substring(1);
                        string[] parts = str2.Split(',');
                        for (int j = 0; j < parts.Length; j++)
                        {
                            string[] str3 = parts[j].Split(' ');
                            DataTextShape dataTextShape = new DataTextShape();
                            // "Q" entries use ParseFromArgs, matching the four fields GetStr3
                            // writes for each data text.
                            dataTextShape.ParseFromArgs(str3);
                            Shapes.Add(dataTextShape);
                        }
                    }
                    else if (str[i].StartsWith("F"))
                    {
                        // Section "F": each entry becomes a LengthLable through ReadStrData,
                        // matching the rows GetStr3 produces with WriteStrData.
                        string str2 = str[i].Substring(1);
                        string[] parts = str2.Split(',');
                        for (int j = 0; j < parts.Length; j++)
                        {
                            LengthLable llll = new LengthLable();
                            llll.ReadStrData(parts[j].Split(' '));
                            Shapes.Add(llll);
                        }
                    }
                    else if (str[i].StartsWith("9"))
                    {
                        Shuoming = str[i].Substring(1);
                    }
                    else if (str[i].StartsWith(StringTable.Get(3124)))
                    {
                        // Formula's tag is the StringTable.Get(3124) lookup, the same one GetStr3
                        // writes before the formula.
                        Formula = str[i].Substring(1);
                    }
                }
                // This pass counts steels through GetSteels but reads Shapes[i], so it relies on
                // the steels occupying the first positions of Shapes. GetStr3 writes "/A" as the
                // first section, which gives that order.
                for (int i = 0; i < Shapes.GetSteels().Count; i++)
                {
                    int j = 0;
                    while (j < Shapes.GetSteels()[i].mVertexs.Length)
                    {
                        if (j == 0 || j == ((SteelShape)Shapes[i]).mVertexs.Length - 1)
                        {
                        }
                        else if (((SteelShape)Shapes[i]).mVertexs[j].JieTous.Count == 1)
                        {
                            if (((SteelShape)Shapes[i]).mVertexs[j].JieTous[0].Level == 1)
                            {
                                ((SteelShape)Shapes[i]).mVertexs[j].JieTous[0].length = ((SteelShape)Shapes[i]).mVertexs[j].length;
                                if (((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Count > 0)
                                    ((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Add(((SteelShape)Shapes[i]).mVertexs[j].JieTous[0]);
                                else
                                {
                                    ((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Add(new ShapeSymbol() { Level = 0 });
                                    ((SteelShape)Shapes[i]).mVertexs[j - 1].JieTous.Add(((SteelShape)Shapes[i]).mVertexs[j].JieTous[0]);
                                    // When a placeholder is created, a non-zero bulge on the
                                    // folded vertex also moves to the previous vertex, because
                                    // after the removal that vertex starts the merged segment.
                                    if (((SteelShape)Shapes[i]).mVertexs[j].Bulge != 0)
                                        ((SteelShape)Shapes[i]).mVertexs[j - 1].Bulge = ((SteelShape)Shapes[i]).mVertexs[j].Bulge;
                                }
                                List<Vertex> vertices = ((SteelShape)Shapes[i]).mVertexs.ToList();
                                vertices.RemoveAt(j);
                                ((SteelShape)Shapes[i]).mVertexs = vertices.ToArray();
                                j = j - 1;
                            }
                        }

                        j++;
                    }
                }

                // The marks are applied per segment across steels, in the same order GetStr3
                // writes them.
                if (str1 != null)
                {
                    int index = 0;
                    for (int i = 0; i < Shapes.GetSteels().Count; i++)
                    {
                        for (int k = 0; k < Shapes.GetSteels()[i].mVertexs.Length - 1; k++)
                        {
                            if (str1.Length >= k + index)
                            {
                                if (str1[k + index] != "∠")
                                {

                                    TextLable tophg = ((SteelShape)Shapes[i]).mVertexs[k].length;
                                    tophg.Mark = new Tuple<int, int>(1, int.Parse(str1[k + index]) - 1);
                                    ((SteelShape)Shapes[i]).mVertexs[k].length = tophg;
                                }
                            }
                        }
                        index = index + ((SteelShape)Shapes[i]).mVertexs.Length - 1;
                    }
                }
            }
        }
        /// <summary>
        /// 生成箍筋的二进制数据
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Grand.FStream GetData3()
        {
            // Writes the version-8 layout that ReadData3 reads: a version byte of 8, three UTF-8
            // strings, the recomputed heights, the shape count, each shape's own record, and
            // finally the CenterHorizontally flag.
            Grand.FStream stream = new Grand.FStream();
            ((Grand.ArrayStream)stream).WriteByte((byte)8);
            stream.WriteText(Formula, Encoding.UTF8);
            stream.WriteText(Bianhao, Encoding.UTF8);
            stream.WriteText(Shuoming, Encoding.UTF8);
            // The heights are recomputed rather than copied from the fields. GetJTHeight also
            // fills mRect when it is empty.
            stream.WriteInt32(GetJTHeight());
            stream.WriteInt32(GetTextHeight());
            // The count covers every entry in Shapes. Each branch below writes one record, and
            // each record begins with a type code that ReadData3 switches on.
            stream.WriteInt32(Shapes.Count);
            foreach (IShape item in Shapes)
            {
                if (item is SteelShape)
                {
                    ((SteelShape)item).Save(stream);
                }
                else if (item is TextShape)
                {
                    ((TextShape)item).Serialize(stream);
                }
                else if (item is DataTextShape)
                {
                    ((DataTextShape)item).WriteTo(stream);
                }
                else if (item is ArcShape)
                {
                    (item as ArcShape).WriteData(stream);
                }
                else if (item is RectShape)
                {
                    // Rectangles are written here directly: the type code, an int32 0, then MinPt
                    // and MaxPt. ReadData3 passes everything after the type code to
                    // RectShape.ReadFromStream.
                    int no = (int)ShapeType.Rect;
                    stream.WriteInt32(no);
                    int v1 = 0;
                    stream.WriteInt32(v1);
                    RectShape o = (RectShape)item;
                    v1 = o.MinPt.X;
                    stream.WriteInt32(v1);
                    v1 = o.MinPt.Y;
                    stream.WriteInt32(v1);
                    v1 = o.MaxPt.X;
                    stream.WriteInt32(v1);
                    v1 = o.MaxPt.Y;
                    stream.WriteInt32(v1);
                }
                else if (item is LineShape)
                {
                    ((LineShape)item).SaveData(stream);
                }
                else if (item is CircleShape)
                {
                    (item as CircleShape).WriteTo(stream);
                }
                else if (item is PolygonLine)
                {
                    ((PolygonLine)item).WriteTo(stream);
                }
                else if (item is LengthLable)
                {
                    ((LengthLable)item).WriteData(stream);
                }
            }
            // The flag is written last, which is why ReadData3 reads it only when bytes remain.
            stream.WriteBool(CenterHorizontally);
            return stream;
        }
        /// <summary>
        /// 生成箍筋的数据字符串
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetStr3()
        {
            // Builds the kind "C" text that read_str4 reads. All steels are flattened into the
            // shared sections "/A", "/2", "/3", "/4" and "/B", followed by free polylines,
            // circles, texts, length labels, Formula and Shuoming.
            string retval = "";
            retval += "3C";
            // lists holds one integer row per steel (style code, then coordinates), and sLists one
            // row per free polyline or line.
            List<List<int>> lists = new List<List<int>>();
            List<List<int>> sLists = new List<List<int>>();
            // chankuan holds the label rows, jingtous the end-piece, angle and symbol tokens,
            // huansuans the bulge tokens and bianhaos the mark tokens; each becomes one section.
            List<string[]> chankuan = new List<string[]>();
            List<string> jingtous = new List<string>();
            List<string> huansuans = new List<string>();
            List<string> bianhaos = new List<string>();
            // psss holds circle rows, textRows text rows and lengthLabelRows the LengthLable rows.
            List<string[]> psss = new List<string[]>();
            List<string[]> textRows = new List<string[]>();
            List<string[]> lengthLabelRows = new List<string[]>();
            short si = 0;
            foreach (IShape shape in Shapes)
            {
                if (shape is SteelShape)
                {
                    // Steels after the first are shifted into one chain. x1 is the previous
                    // steel's last X minus 10 and y1 is 45.
                    int x1 = 0, y1 = 0;
                    if (lists.Count != 0)
                    {
                        x1 = lists[lists.Count - 1][lists[lists.Count - 1].Count - 2] - 10;
                        y1 = 45;
                        // The previous steel's last point is removed because this steel's shifted
                        // first point takes its place. read_str4 turns that point back into the
                        // previous steel's end vertex.
                        lists[lists.Count - 1].RemoveAt(lists[lists.Count - 1].Count - 1);
                        lists[lists.Count - 1].RemoveAt(lists[lists.Count - 1].Count - 1);
                    }
                    // The previous steel's end entry is also dropped from jingtous. The next
                    // steel's start entry sits at the same shared token position.
                    if (jingtous.Count > 0)
                    {//删除最后一个箍筋的终点到下一个箍筋的起点的角度
                        jingtous.RemoveAt(jingtous.Count - 1);
                    }
                    List<int> list = new List<int>();
                    SteelShape ss = (SteelShape)shape;
                    // refreshTextPoint runs first so that the label positions read below are
                    // current.
                    ss.refreshTextPoint();
                    // Style code: width 1 gives 1 and any other width gives 2, plus 2 when dashed.
                    // The values 1 to 4 match the style digit the readers parse.
                    int ty = 0;
                    if (ss.LineWidth == 1)
                    {
                        ty = ty | 1;
                    }
                    else
                    {
                        ty = ty | 2;
                    }
                    if (ss.LineType == DashStyle.Dash)
                    {
                        ty = ty + 2;
                    }
                    list.Add(ty);
                    for (int j = 0; j < ss.mVertexs.Length; j++)
                    {
                        list.Add(ss.mVertexs[j].X + x1);
                        list.Add(ss.mVertexs[j].Y - y1);
                        if (j != ss.mVertexs.Length - 1)
                        {
                            // Segment labels (none for the last vertex) are written as text,
                            // "X+dX", "Y+dY" with the chain shift applied to both parts, the angle
                            // only when Rotate is set, and the alignment.
                            if (ss.mVertexs[j].length.Text != null && ss.mVertexs[j].length.Text != "")
                            {
                                string[] ggg1 = new string[5];
                                ggg1[0] = ss.mVertexs[j].length.Text;
                                ggg1[1] = ((int)(ss.mVertexs[j].length.Point.X + x1)).ToString() + "+" +
                                          ((int)(ss.mVertexs[j].length.dPoint.X + x1)).ToString();
                                ggg1[2] = ((int)(ss.mVertexs[j].length.Point.Y - y1)).ToString() + "+" +
                                          ((int)(ss.mVertexs[j].length.dPoint.Y - y1)).ToString();
                                if (ss.mVertexs[j].length.Rotate)
                                    ggg1[3] = ss.mVertexs[j].length.Angle.ToString();
                                else
                                    ggg1[3] = "0";
                                ggg1[4] = ss.mVertexs[j].length.Alignment.ToString();
                                chankuan.Add(ggg1);
                            }
                        }
                        // The first and last vertices add their level-1 symbol type, or otherwise
                        // the end-type text that getDuanbuType builds from the end type and
                        // StartCD or EndCD.
                        if (j == 0)
                        {
                            if (ss.mVertexs[j].JieTous.Count > 0)
                            {
                                if (ss.mVertexs[j].JieTous[0].Level == 1)

                                    jingtous.Add(ss.mVertexs[j].JieTous[0].Type);
                                else
                                {
                                    jingtous.Add(SteelShape.getDuanbuType(ss.mStartType, ss.StartCD));
                                }
                            }
                            else
                            {
                                jingtous.Add(SteelShape.getDuanbuType(ss.mStartType, ss.StartCD));
                            }
                        }
                        else if (j == ss.mVertexs.Length - 1)
                        {
                            if (ss.mVertexs[j].JieTous.Count > 0)
                            {
                                if (ss.mVertexs[j].JieTous[0].Level == 1)

                                    jingtous.Add(ss.mVertexs[j].JieTous[0].Type);
                                else
                                {
                                    jingtous.Add(SteelShape.getDuanbuType(ss.mEndType, ss.EndCD));
                                }
                            }
                            else
                            {
                                jingtous.Add(SteelShape.getDuanbuType(ss.mEndType, ss.EndCD));
                            }
                        }
                        else if (j != 0)
                        {
                            // Interior vertices add their angle. At vertex 1 with mSLineType 7, or
                            // at the second-to-last vertex with mELineType 7, a letter records the
                            // turn direction.
                            if (j == 1)
                            {
                                if (ss.mSLineType == 7)
                                {
                                    Grand.Vector2d v1 = new Grand.Vector2d(ss.mVertexs[j].X - ss.mVertexs[j - 1].X,
                                        ss.mVertexs[j].Y - ss.mVertexs[j - 1].Y).Normal();
                                    Grand.Vector2d v2 = new Grand.Vector2d(ss.mVertexs[j + 1].X - ss.mVertexs[j].X,
                                        ss.mVertexs[j + 1].Y - ss.mVertexs[j].Y).Normal();
                                    // The 2D cross product of the unit incoming and outgoing
                                    // directions picks the letter: below 0 gives "A", otherwise
                                    // "B". Incoming (1, 0) with outgoing (0, 1) gives 1 and so
                                    // "B"; outgoing (0, -1) gives -1 and so "A".
                                    if (v1.X * v2.Y - v2.X * v1.Y < 0)
                                        jingtous.Add(ss.mVertexs[j].Angle.ToString() + "A");
                                    else
                                        jingtous.Add(ss.mVertexs[j].Angle.ToString() + "B");
                                }
                                else
                                    jingtous.Add(ss.mVertexs[j].Angle.ToString());
                            }
                            else if (j == ss.mVertexs.Length - 2)
                            {
                                if (ss.mELineType == 7)
                                {
                                    Grand.Vector2d v1 = new Grand.Vector2d(ss.mVertexs[j].X - ss.mVertexs[j - 1].X,
                                       ss.mVertexs[j].Y - ss.mVertexs[j - 1].Y).Normal();
                                    Grand.Vector2d v2 = new Grand.Vector2d(ss.mVertexs[j + 1].X - ss.mVertexs[j].X,
                                        ss.mVertexs[j + 1].Y - ss.mVertexs[j].Y).Normal();
                                    if (v1.X * v2.Y - v2.X * v1.Y < 0)
                                        jingtous.Add(ss.mVertexs[j].Angle.ToString() + "A");
                                    else
                                        jingtous.Add(ss.mVertexs[j].Angle.ToString() + "B");
                                }
                                else
                                    jingtous.Add(ss.mVertexs[j].Angle.ToString());
                            }
                            else jingtous.Add(ss.mVertexs[j].Angle.ToString());
                        }
                        // Bulges are written in radians rounded to two places, so 90 degrees
                        // becomes "1.57". Straight segments write an empty token so that positions
                        // stay aligned with the vertices.
                        if (ss.mVertexs[j].Bulge != 0)
                        {
                            huansuans.Add(Math.Round(ss.mVertexs[j].Bulge * Math.PI / 180, 2).ToString());
                        }
                        else
                        {
                            huansuans.Add("");
                        }
                        // Level-1 symbols on non-last vertices become extra chain points: the
                        // point goes into the coordinate row, the label into "/2", the type into
                        // "/3", and an empty token into "/4". read_str4 turns these points back
                        // into vertices and folds them again.
                        if (ss.mVertexs[j].JieTousCount > 0 && j < ss.mVertexs.Length - 1)
                        {
                            for (int t = 0; t < ss.mVertexs[j].JieTous.Count; t++)
                            {
                                if (ss.mVertexs[j].JieTous[t].Level == 1)
                                {
                                    // Symbol 0 of the first vertex is skipped for points, labels
                                    // and bulge tokens, because the start entry of "/3" already
                                    // represents it.
                                    if (j != 0 || t != 0)
                                    {
                                        list.Add(((int)ss.mVertexs[j].JieTous[t].Point.X) + x1);
                                        list.Add(((int)ss.mVertexs[j].JieTous[t].Point.Y) - y1);
                                    }

                                    if (ss.mVertexs[j].JieTous[t].length.Text != null && ss.mVertexs[j].JieTous[t].length.Text != "")
                                    {
                                        string[] ggg1 = new string[5];
                                        ggg1[0] = ss.mVertexs[j].JieTous[t].length.Text;
                                        ggg1[1] = ((int)(ss.mVertexs[j].JieTous[t].length.dPoint.X + ss.mVertexs[j].JieTous[t].length.Point.X + x1)).ToString();
                                        ggg1[2] = ((int)(ss.mVertexs[j].JieTous[t].length.dPoint.Y + ss.mVertexs[j].JieTous[t].length.Point.Y - y1)).ToString();
                                        // Whether the symbol label's angle is written depends on
                                        // the vertex label's Rotate flag, not on the symbol
                                        // label's own flag.
                                        if (ss.mVertexs[j].length.Rotate)
                                            ggg1[3] = ss.mVertexs[j].JieTous[t].length.Angle.ToString();
                                        else
                                            ggg1[3] = "0";
                                        ggg1[4] = ss.mVertexs[j].JieTous[t].length.Alignment.ToString();
                                        if (j != 0 || t != 0)
                                            chankuan.Add(ggg1);
                                    }

                                    // Only the type token is skipped for symbol 0 of the first
                                    // vertex and, in principle, of the last vertex. The loop runs
                                    // only for non-last vertices, so the second case is not
                                    // reached here.
                                    if (j == 0 && t == 0)
                                    {
                                    }
                                    else if (j == ss.mVertexs.Length - 1 && t == 0)
                                    {
                                    }
                                    else
                                    {
                                        jingtous.Add(ss.mVertexs[j].JieTous[t].Type);
                                    }
                                    if (j != 0 || t != 0) huansuans.Add("");
                                }
                            }
                        }
                        // Every vertex adds one mark token: "∠" when its label has no Mark,
                        // otherwise Mark.Item2 + 1, which read_str4 turns back into Item2.
                        if (ss.mVertexs[j].length.Mark == null)
                        {
                            bianhaos.Add("∠");
                        }
                        else
                        {
                            bianhaos.Add((ss.mVertexs[j].length.Mark.Item2 + 1).ToString());
                        }
                    }
                    lists.Add(list);
                }
                else if (shape is CircleShape)
                {
                    // Circle rows are X, Y, Width and Height. This matches the four values
                    // read_str4 reads from the circle section.
                    CircleShape cs = (CircleShape)shape;
                    string[] ss = { cs.Point.X.ToString(), cs.Point.Y.ToString(), cs.Width.ToString(), cs.Height.ToString() };
                    psss.Add(ss);
                }
                else if (shape is DataTextShape)
                {
                    // DataTextShape rows have four fields and TextShape rows three, and both go to
                    // "/Q". A TextShape with empty text is skipped entirely.
                    DataTextShape ts = (DataTextShape)shape;
                    string[] ss = new string[4];
                    ss[0] = ts.Text.Text;
                    ss[1] = ((int)ts.Text.Point.X).ToString();
                    ss[2] = ((int)ts.Text.Point.Y).ToString();
                    ss[3] = ts.Text.Alignment.ToString();
                    textRows.Add(ss);
                }
                else if (shape is TextShape)
                {
                    TextShape ts = (TextShape)shape;
                    if (ts.Text.Text == "") continue;
                    string[] ss = new string[3];
                    ss[0] = ts.Text.Text;
                    ss[1] = ((int)ts.Text.Point.X).ToString();
                    ss[2] = ((int)ts.Text.Point.Y).ToString();
                    textRows.Add(ss);
                }
                else if (shape is PolygonLine)
                {
                    // PolygonLine rows are the style code, a closed flag of 0 or 1, then X, Y and
                    // bulge for each vertex.
                    List<int> list = new List<int>();
                    PolygonLine line = (PolygonLine)shape;
                    int iv = 0;
                    if (line.LineWidth == 1) { iv = iv | 1; } else { iv = iv | 2; }
                    if (line.LineType == DashStyle.Dash) { iv += 2; }
                    list.Add(iv);
                    si = Convert.ToInt16(line.Close);
                    list.Add((int)si);
                    for (int j = 0; j < line.mVertexs.Length; j++)
                    {
                        list.Add((int)line.mVertexs[j].X);
                        list.Add((int)line.mVertexs[j].Y);
                        list.Add((int)line.mVertexs[j].Bulge);
                    }
                    sLists.Add(list);
                }
                else if (shape is LineShape)
                {
                    // LineShape rows use the same layout with a flag of 0 and a bulge of 0 per
                    // point, so they read back as PolygonLine entries.
                    List<int> list = new List<int>();
                    LineShape line = (LineShape)shape;
                    int iv = 0;
                    if (line.LineWidth == 1) { iv = iv | 1; } else { iv = iv | 2; }
                    if (line.LineType == DashStyle.Dash) { iv += 2; }
                    list.Add(iv);
                    si = Convert.ToInt16(false);
                    list.Add((int)si);
                    for (int j = 0; j < line.points.Count; j++)
                    {
                        list.Add(line.points[j].X);
                        list.Add(line.points[j].Y);
                        list.Add(0);
                    }
                    sLists.Add(list);
                }
                else if (shape is LengthLable)
                {//传统的数据类型中，添加纯数据文本类型
                    // LengthLable rows come from WriteStrData and go to "/F".
                    lengthLabelRows.Add((shape as LengthLable).WriteStrData());
                }
            }
            // Each section joins rows with commas and values with spaces, then drops the trailing
            // comma with Substring. An empty collection writes no tag at all.
            if (lists.Count > 0)
            {
                retval += "/A";
                foreach (List<int> list in lists)
                {
                    string line = string.Join<int>(" ", list.ToArray());
                    retval += line + ",";
                }
                retval = retval.Substring(0, retval.Length - 1);
            }
            if (chankuan.Count > 0)
            {
                retval += "/2";
                foreach (string[] str in chankuan)
                {
                    string line = string.Join(" ", str.ToArray());
                    retval += line + ",";
                }
                retval = retval.Substring(0, retval.Length - 1);
            }
            if (jingtous.Count > 0)
            {
                retval += "/3";
                foreach (string str in jingtous)
                {
                    retval += str + ",";
                }
                retval = retval.Substring(0, retval.Length - 1);
            }
            // The bulge section is written only if at least one token is non-empty.
            if (huansuans.Count > 0 && huansuans.Any(c => c != ""))
            {
                if (!huansuans.All(c => c == "*"))
                {
                    retval += "/4";
                    foreach (string str in huansuans)
                    {
                        retval += str + ",";
                    }
                    retval = retval.Substring(0, retval.Length - 1);
                }
            }
            // The mark section is written only if at least one vertex has a Mark, that is, when
            // not every token is "∠".
            if (bianhaos.Count > 0 && bianhaos.Any(c => c != ""))
            {
                if (!bianhaos.All(c => c == "∠"))
                {
                    retval += "/B";
                    foreach (string str in bianhaos)
                    {
                        retval += str + ",";
                    }
                    retval = retval.Substring(0, retval.Length - 1);
                }
            }
            if (sLists.Count > 0)
            {
                retval += "/W";
                foreach (List<int> list in sLists)
                {
                    string line = string.Join<int>(" ", list.ToArray());
                    retval += line + ",";
                }
                retval = retval.Substring(0, retval.Length - 1);
            }
            if (psss.Count > 0)
            {
                // The circle tag is the StringTable.Get(3100) lookup, matching the reader.
                retval += "/" + StringTable.Get(3100);
                foreach (string[] str in psss)
                {
                    string line = string.Join(" ", str.ToArray());
                    retval += line + ",";
                }
                retval = retval.Substring(0, retval.Length - 1);
            }
            if (textRows.Count > 0)
            {
                retval += "/Q";
                foreach (string[] str in textRows)
                {
                    string line = string.Join(" ", str.ToArray());
                    retval += line + ",";
                }
                retval = retval.Substring(0, retval.Length - 1);
            }
            if (lengthLabelRows.Count > 0)
            {
                retval += "/F";
                foreach (string[] str in lengthLabelRows)
                {
                    string line = string.Join(" ", str.ToArray());
                    retval += line + ",";
                }
                retval = retval.Substring(0, retval.Length - 1);
            }
            // Formula and Shuoming are written last, and each is written only when non-empty.
            if (Formula != "")
            {
                retval += "/" + StringTable.Get(3124) + Formula;
            }
            if (Shuoming != "")
            {
                retval += "/9" + Shuoming;
            }
            return retval;
        }
        /// <summary>
        /// 画钢筋的形状
        /// </summary>
        /// <param name="g">画图环境</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawJT(Graphics g)
        {
            // Drawings with a Height below 10 are not drawn at all.
            if (Height < 10) return;
            // The state is saved and Transform reset so the viewport transform starts from
            // identity. Restore at the end returns the caller's state even after a drawing error,
            // because the catch does not rethrow.
            GraphicsState gs = g.Save();
            g.Transform = new Matrix();
            // xPos and yPos place the drawing area inside the target surface, and offset is the
            // centre of an area of mWidth by mHeight.
            g.TranslateTransform(xPos, yPos);
            Point offset = new Point(mWidth / 2, mHeight / 2);
            int x1 = 1000, x2 = -1000;
            int y1 = 1000, y2 = -1000;
            // Bounds from ExpandBounds type 1 are cached in mRect on first use and reused until
            // mRect is made empty again.
            if (mRect.IsEmpty)
            {
                ExpandBounds(ref x1, ref x2, ref y1, ref y2, 1);
                mRect.X = x1;
                mRect.Y = y1;
                mRect.Height = y2 - y1;
                mRect.Width = x2 - x1;
            }
            else
                x1 = (int)Math.Round(mRect.X);
            y1 = (int)Math.Round(mRect.Y);
            x2 = (int)Math.Round(mRect.Right);
            y2 = (int)Math.Round(mRect.Bottom);
            // The bounds are scaled by mZoom and their half-sizes taken. The extra 4 in dy widens
            // the vertical span before halving.
            x2 = (int)(x2 * mZoom);
            x1 = (int)(x1 * mZoom);
            y2 = (int)(y2 * mZoom);
            y1 = (int)(y1 * mZoom);
            int dx = (x2 - x1) / 2;
            int dy = (y2 - y1 + 4) / 2;
            // Example at zoom 1: bounds x 0..100 and y 0..40 in a 190 by 45 area give dx 50 and dy
            // 22, so the translation is (95 - 50, 22 - 22) = (45, 0). With CenterHorizontally
            // false only the vertical part applies.
            if (!CenterHorizontally)
            {
                g.TranslateTransform(0, offset.Y - (y1 + dy));
            }
            else
            {
                g.TranslateTransform(offset.X - (x1 + dx), offset.Y - (y1 + dy));
            }
            // Graphics transforms prepend by default, so the scale is applied to shape coordinates
            // before the centring and the xPos/yPos translations.
            g.ScaleTransform(mZoom, mZoom);
            GraphicsDrawContext canvas = new GraphicsDrawContext(g);
            try
            {
                // Shapes are drawn in list order, so later entries appear on top of earlier ones.
                for (int i = 0; i < Shapes.Count; i++)
                    Shapes[i].Draw(canvas, null, false, true);
            }
            catch (Exception eee)
            {
                MessageBox.Show(eee.Message + "\n" + MethodInfo.GetCurrentMethod().DeclaringType.FullName + "." + MethodInfo.GetCurrentMethod().Name);
            }
            g.Restore(gs);
        }
        /// <summary>
        /// 打开箍筋图的窗口
        /// </summary>
        /// <param name="jt">箍筋</param>
        /// <param name="Del1">回调</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FormJT OpenWindow(SteelDrawing jt, DelToTable Del1)
        {
            // The seeds 1000 and -1000 let ExpandBounds replace them with the real extremes. A
            // null jt gets a new empty drawing with both corners at (90, 22).
            int x1 = 1000, x2 = -1000;
            int y1 = 1000, y2 = -1000;
            if (jt == null)
            {
                jt = new SteelDrawing();
                x1 = x2 = 90; y1 = y2 = 22;
            }
            else
            {
                // For an existing drawing, type 2 bounds are computed and cached in mRect when it
                // is empty. Otherwise the cached rectangle is used, even if it was filled by a
                // type 1 call.
                if (jt.mRect.IsEmpty)
                {
                    jt.ExpandBounds(ref x1, ref x2, ref y1, ref y2, 2);
                    jt.mRect.X = x1;
                    jt.mRect.Y = y1;
                    jt.mRect.Height = y2 - y1;
                    jt.mRect.Width = x2 - x1;
                }
                else
                {
                    x1 = (int)Math.Round(jt.mRect.X);
                    y1 = (int)Math.Round(jt.mRect.Y);
                    x2 = (int)Math.Round(jt.mRect.Right);
                    y2 = (int)Math.Round(jt.mRect.Bottom);
                }
            }
            // FormJT receives the maximum corner first and the minimum corner second.
            return new FormJT(jt, Del1, new Point(x2, y2), new Point(x1, y1));
        }
        /// <summary>
        /// 获取指定箍筋的参数
        /// </summary>
        /// <param name="data">箍筋的数据</param>
        /// <returns>箍筋实例</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SteelDrawing ReadData(object data,
            int x1 = 0, int y1 = 0, int width1 = 190, int height1 = 45, float z1 = 1)
        {
            // An existing SteelDrawing is used as is. A string selects a text reader by its first
            // character: '1' read_str0, '3' read_str4, '5' read_str1, '6' read_str3, and any other
            // character leaves the new drawing empty.
            SteelDrawing jt = null;
            if (data is SteelDrawing)
            {
                jt = (SteelDrawing)data;
            }
            else if (data is string)
            {
                jt = new SteelDrawing();
                if ((data as string)[0].Equals('1'))
                {
                    jt.read_str0(data as string);
                }
                else if ((data as string)[0].Equals('3'))
                {
                    jt.read_str4(data as string);
                }
                else if ((data as string)[0].Equals('5'))
                {
                    jt.read_str1(data as string);
                }
                else if ((data as string)[0].Equals('6'))
                {
                    jt.read_str3(data as string);
                }
            }
            else
            {
                // Byte arrays are wrapped in an FStream, so both binary inputs go through
                // ReadData012 and its version check.
                if (data is byte[])
                {
                    byte[] buff = data as byte[];
                    Grand.FStream fs = new Grand.FStream(buff);
                    jt = new SteelDrawing();
                    jt.ReadData012(fs);
                }
                else if (data is Grand.FStream)
                {
                    Grand.FStream fs = data as Grand.FStream;
                    jt = new SteelDrawing();
                    jt.ReadData012(fs);
                }
            }
            // The viewport values are set on every path. Passing an existing SteelDrawing
            // therefore overwrites its position, zoom and size with the arguments or their
            // defaults.
            jt.xPos = x1;
            jt.yPos = y1;
            jt.mZoom = z1;
            jt.mWidth = width1;
            jt.mHeight = height1;
            return jt;
        }
        /// <summary>
        /// 设置箍筋的大小
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="y1"></param>
        /// <param name="width1"></param>
        /// <param name="height1"></param>
        /// <param name="z1"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetData(int x1 = 0, int y1 = 0, int width1 = 190, int height1 = 45, float z1 = 1)
        {
            // Only the viewport is changed. mRect keeps its cached bounds, so centring still uses
            // the earlier shape extents.
            xPos = x1;
            yPos = y1;
            mZoom = z1;
            mWidth = width1;
            mHeight = height1;
        }

        /// <summary>
        /// 保存箍筋为二进制数据
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] WriteData(object data)
        {
            // Input that is not a SteelDrawing is read first through ReadData with the default
            // viewport values.
            SteelDrawing jt = data is SteelDrawing ? (SteelDrawing)data : SteelDrawing.ReadData(data);
            // A null or empty shape list yields a zero-length array instead of a stream that would
            // hold only the header.
            if (jt.Shapes == null || jt.Shapes.Count == 0) return new byte[0];
            else return ((Grand.ArrayStream)jt.GetData3()).ToArray();
        }
        /// <summary>
        /// 设置打印模式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPrint(bool print)
        {
            // Print mode turns ShapeGeometry.ShowGrid on and text anti-aliasing off; screen mode
            // does the reverse. Both settings are static, so they affect every drawing.
            if (print)
            {
                ShapeGeometry.ShowGrid = true; ShapeGeometry.AntiAliasText = false;
            }
            else
            {
                ShapeGeometry.ShowGrid = false; ShapeGeometry.AntiAliasText = true;
            }
        }
        /// <summary>
        /// 设置是否加粗显示
        /// </summary>
        /// <param name="IsBold"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetTextBold(bool IsBold)
        {
            // The flag is copied into the static ShapeGeometry.ShowHandles, which affects every
            // drawing.
            if (IsBold)
            {
                ShapeGeometry.ShowHandles = true;
            }
            else
            {
                ShapeGeometry.ShowHandles = false;
            }
        }
        /// <summary>
        /// 设置墙定位筋角度
        /// </summary>
        /// <param name="jiantu">箍筋数据</param>
        /// <param name="angles">角度参数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SetSteelAngle(SteelDrawing jiantu, float[] angles)
        {
            // Works only when the drawing has exactly one steel. Any other steel count returns the
            // fixed error text.
            if (jiantu.Shapes.GetSteels().Count == 1)
            {
                try
                {
                    SteelShape line = jiantu.Shapes.GetSteels()[0];
                    // angles must have one value per segment. Value i is truncated to int and
                    // stored on vertex i, from the first vertex to the second-to-last, and "" is
                    // returned on success.
                    if (angles.Length == line.mVertexs.Length - 1)
                    {
                        for (int i = 0; i < line.mVertexs.Length - 1; i++)
                        {
                            line.mVertexs[i].Angle = (int)angles[i];
                        }
                        return "";
                    }
                    return "角度不匹配";
                }
                catch (Exception ss)
                {
                    // Any exception is turned into its message as the return value instead of
                    // propagating.
                    return ss.Message;
                }
            }
            else
            {
                return "无法定位,钢筋不满足定位要求";
            }
        }
        /// <summary>
        /// 获取数据文本的高度
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetTextHeight()
        {
            // The height is 20 per row. Rows are 1 plus the number of level-1 symbols on the steel
            // that has the most.
            int h;
            int max = 1;
            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    SteelShape ss = (SteelShape)Shapes[i];
                    int s1 = 1;
                    for (int j = 0; j < ss.mVertexs.Length; j++)
                    {
                        if (ss.mVertexs[j].JieTous != null && ss.mVertexs[j].JieTous.Count > 0)
                        {
                            foreach (var jieTou in ss.mVertexs[j].JieTous)
                            {
                                if (jieTou.Level == 1) s1++;
                            }
                        }
                    }
                    if (max < s1)
                        max = s1;
                }
            }
            // A steel with two level-1 symbols gives 3 * 20 = 60, and a drawing without steels
            // gives 20.
            h = max * 20;
            return h;
        }
        /// <summary>
        /// 箍筋图的高度
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetJTHeight()
        {
            int hh = 45;
            int x1 = 1000, x2 = -1000;
            int y1 = 1000, y2 = -1000;
            // When mRect is empty it is filled from ExpandBounds type 1, the same cache DrawJT
            // uses.
            if (mRect.IsEmpty)
            {
                ExpandBounds(ref x1, ref x2, ref y1, ref y2, 1);
                mRect.X = x1;
                mRect.Y = y1;
                mRect.Height = y2 - y1;
                mRect.Width = x2 - x1;
            }
            else
            {
                x1 = (int)Math.Round(mRect.X);
                y1 = (int)Math.Round(mRect.Y);
                x2 = (int)Math.Round(mRect.Right);
                y2 = (int)Math.Round(mRect.Bottom);
            }
            // The result is the bounds height plus 8, so bounds y 5..35 give 38.
            hh = y2 - y1;
            return hh + 8;
        }
        /// <summary>
        /// 获取成角设置结果
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetBJJG()
        {
            // Builds a result string from the length and angle lists. Without any steel it
            // substitutes data-text values into Formula instead.
            string retval = "";
            List<string> jdList = new List<string>();
            List<string> cdList = new List<string>();
            List<PointF> pointList = new List<PointF>();
            bool foul = this.GetcdjtjdList(ref jdList, ref cdList, ref pointList);
            // Each "φ" angle entry is removed and its length is added to the next length, and i
            // steps back because both lists shrink. Lengths ["100", "200"] with angles ["φ", "90"]
            // become ["300"] and ["90"].
            if (jdList.Contains("φ"))
            {
                for (int i = 0; i < cdList.Count; i++)
                {
                    if (jdList[i] == "φ")
                    {
                        jdList.RemoveAt(i);
                        cdList[i + 1] = (int.Parse(cdList[i + 1]) + int.Parse(cdList[i])).ToString();
                        cdList.RemoveAt(i);
                        i--;
                    }
                }
            }
            if (cdList.Count > 0 && jdList.Count > 0)
            {
                // If the first angle is a negative number, every numeric angle is negated, which
                // turns the first value positive while keeping the relative signs.
                if (Regex.Match(jdList[0], @"^[-]?[0-9.]+$").Success)
                {
                    if (int.Parse(jdList[0]) < 0)
                    {
                        for (int i = 0; i < jdList.Count; i++)
                        {
                            if (Regex.Match(jdList[i], @"^[-]?[0-9.]+$").Success)
                                jdList[i] = (int.Parse(jdList[i]) * -1).ToString();
                        }
                    }
                }
                // Each pair becomes the length, "#10##", the angle and "#0##", and the final
                // character is then dropped. Reading jdList at cdList's positions needs at least
                // as many angles as lengths.
                for (int i = 0; i < cdList.Count; i++)
                {
                    retval = retval + cdList[i] + "#10##";
                    retval = retval + jdList[i] + "#0##";
                }
                retval = retval.Substring(0, retval.Length - 1);
                // foul is true when any steel exists. In that case, if any steel is dashed, the
                // fixed text "@12$J$I1$0" is appended.
                if (foul)
                {
                    bool flag = false;
                    for (int i = 0; i < Shapes.GetSteels().Count; i++)
                    {
                        if (Shapes.GetSteels()[i].LineType == DashStyle.Dash)
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                        retval = retval + "@12$J$I1$0";
                }
                // Shuoming gets the "$12$J$0$2$" prefix only when no '$' is present yet; otherwise
                // it is appended directly.
                if (Shuoming != "")
                {
                    if (retval.IndexOf("$") == -1)
                    {
                        retval = retval + "$12$J$0$2$" + Shuoming;
                    }
                    else
                    {
                        retval = retval + Shuoming;
                    }
                }
            }
            // Without steels, each DataTextShape or LengthLable replaces, in Formula, the letter
            // whose ASCII code is 65 plus its Tag. So Tag 0 replaces every "A" and Tag 2 every
            // "C".
            if (!foul)
            {
                retval = Formula;
                for (int i = 0; i < Shapes.Count; i++)
                {
                    if (Shapes[i] is DataTextShape)
                    {
                        DataTextShape dts = (DataTextShape)Shapes[i];
                        int jj = dts.Tag + 65;
                        ASCIIEncoding encoding = new ASCIIEncoding();
                        byte[] buffer = { (byte)jj };
                        string nj1 = encoding.GetString(buffer);
                        retval = retval.Replace(nj1, dts.Text.Text);
                    }
                    else if (Shapes[i] is LengthLable)
                    {
                        LengthLable dts = (LengthLable)Shapes[i];
                        int jj = dts.Tag + 65;
                        ASCIIEncoding encoding = new ASCIIEncoding();
                        byte[] buffer = { (byte)jj };
                        string nj1 = encoding.GetString(buffer);
                        retval = retval.Replace(nj1, dts.Length.Text);
                    }
                }
                // The fixed suffix is always added in this branch, followed by Shuoming when it is
                // set.
                retval += "$12$J$$2$";
                if (Shuoming != "") retval += Shuoming;
            }
            return retval;
        }
        /// <summary>
        /// 箍筋中尺寸字符串
        /// </summary>
        /// <returns>ArrayList字符数组和float点位数组</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public System.Collections.ArrayList GetArray()
        {
            // Returns three items: the lengths as string[], the angles as string[], and the points
            // flattened into a float[] as X0, Y0, X1, Y1 and so on.
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            List<string> jdList = new List<string>();
            List<string> cdList = new List<string>();
            List<PointF> pointList = new List<PointF>();
            bool foul = this.GetcdjtjdList(ref jdList, ref cdList, ref pointList);
            arrayList.Add(cdList.ToArray());
            arrayList.Add(jdList.ToArray());
            float[] f = new float[pointList.Count * 2];
            for (int i = 0; i < pointList.Count; i++)
            {
                f[i * 2] = pointList[i].X;
                f[i * 2 + 1] = pointList[i].Y;
            }
            arrayList.Add(f);
            return arrayList;
        }
        /// <summary>
        /// 获取箍筋数据字符串
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetStr()
        {
            // Always returns the "3C" text built by GetStr3.
            string retval = "";
            retval = GetStr3();
            return retval;
        }
        /// <summary>
        /// 箍筋样式设置成虚线粗实线样式
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLineDotted()
        {
            // Toggles the dash style of all line-bearing shapes together. The first steel, circle,
            // polyline, line or arc found decides: if it is solid, all of them become dashed;
            // otherwise all become solid.
            if (Shapes == null || Shapes.Count == 0) return;
            DashStyle ds = DashStyle.Solid;
            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    ds = ((SteelShape)Shapes[i]).LineType;
                    break;
                }
                else if (Shapes[i] is CircleShape)
                {
                    ds = ((CircleShape)Shapes[i]).LineType;
                    break;
                }
                else if (Shapes[i] is PolygonLine)
                {
                    ds = ((PolygonLine)Shapes[i]).LineType;
                    break;
                }
                else if (Shapes[i] is LineShape)
                {
                    ds = ((LineShape)Shapes[i]).LineType;
                    break;
                }
                else if (Shapes[i] is ArcShape)
                {
                    ds = ((ArcShape)Shapes[i]).LineType;
                    break;
                }
            }
            // Shapes of any other type keep their style, and the toggle does not look at widths.
            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    SteelShape ss = (SteelShape)Shapes[i];
                    ss.LineType = (ds != DashStyle.Solid ? DashStyle.Solid : DashStyle.Dash);
                }
                else if (Shapes[i] is CircleShape)
                {
                    CircleShape ss = (CircleShape)Shapes[i];
                    ss.LineType = (ds != DashStyle.Solid ? DashStyle.Solid : DashStyle.Dash);
                }
                else if (Shapes[i] is PolygonLine)
                {
                    PolygonLine ss = (PolygonLine)Shapes[i];
                    ss.LineType = (ds != DashStyle.Solid ? DashStyle.Solid : DashStyle.Dash);
                }
                else if (Shapes[i] is LineShape)
                {
                    LineShape ss = (LineShape)Shapes[i];
                    ss.LineType = (ds != DashStyle.Solid ? DashStyle.Solid : DashStyle.Dash);
                }
                else if (Shapes[i] is ArcShape)
                {
                    ArcShape ss = (ArcShape)Shapes[i];
                    ss.LineType = (ds != DashStyle.Solid ? DashStyle.Solid : DashStyle.Dash);
                }
            }
        }

        /// <summary>
        /// 获取钢筋详细
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] GetCD()
        {
            // Collects editable lengths in the exact order SetCD consumes them, so both methods
            // must change together.
            List<string> strarr = new List<string>();
            if (Shapes == null || Shapes.Count == 0) return strarr.ToArray();
            foreach (IShape shape in Shapes)
            {
                if (shape is SteelShape)
                {
                    SteelShape ss = (SteelShape)shape;
                    for (int i = 0; i < ss.mVertexs.Length - 1; i++)
                    {
                        // Every segment adds its label text, even when it is empty or null, so
                        // each segment always has a slot.
                        strarr.Add(ss.mVertexs[i].length.Text);
                        // Symbol labels are added only when non-empty, and at the first vertex
                        // symbol 0 is skipped, matching the folding rule that keeps the start
                        // symbol at index 0.
                        if (i == 0)
                        {
                            if (ss.mVertexs[i].JieTous.Count > 1)
                            {
                                for (int j = 1; j < ss.mVertexs[i].JieTous.Count; j++)
                                {
                                    if (ss.mVertexs[i].JieTous[j].Level == 1)
                                    {
                                        if (ss.mVertexs[i].JieTous[j].length.Text != null
                                            && ss.mVertexs[i].JieTous[j].length.Text != "")
                                        {
                                            strarr.Add(ss.mVertexs[i].JieTous[j].length.Text);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (ss.mVertexs[i].JieTous.Count > 0)
                            {
                                for (int j = 0; j < ss.mVertexs[i].JieTous.Count; j++)
                                {
                                    if (ss.mVertexs[i].JieTous[j].Level == 1)
                                    {
                                        if (ss.mVertexs[i].JieTous[j].length.Text != null
                                            && ss.mVertexs[i].JieTous[j].length.Text != "")
                                        {
                                            strarr.Add(ss.mVertexs[i].JieTous[j].length.Text);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // DataTextShape texts are added only when the drawing has no steels.
                if (Shapes.GetSteels().Count == 0)
                {
                    if (shape is DataTextShape)
                    {
                        DataTextShape dts = (DataTextShape)shape;
                        strarr.Add(dts.Text.Text);
                    }
                }
            }
            return strarr.ToArray();
        }
        /// <summary>
        /// 设置钢筋详细
        /// </summary>
        /// <param name="arr"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCD(string[] arr)
        {
            // Walks the shapes in GetCD's order and writes arr into the labels position by
            // position.
            int index = 0;
            if (Shapes == null || Shapes.Count == 0) return;
            foreach (IShape shape in Shapes)
            {
                if (shape is SteelShape)
                {
                    SteelShape ss = (SteelShape)shape;
                    for (int i = 0; i < ss.mVertexs.Length - 1; i++)
                    {
                        // An empty entry, or one equal to the current text, leaves the label
                        // unchanged, but index still advances so later positions stay aligned.
                        if (index < arr.Length && arr[index] != "" && !arr[index].Equals(ss.mVertexs[i].length.Text))
                        {
                            TextLable text = ss.mVertexs[i].length;
                            text.Text = arr[index];
                            ss.mVertexs[i].length = text;
                        }
                        index++;
                        if (i == 0)
                        {
                            if (ss.mVertexs[i].JieTous.Count > 1)
                            {

                                for (int j = 1; j < ss.mVertexs[i].JieTous.Count; j++)
                                {
                                    if (ss.mVertexs[i].JieTous[j].Level == 1)
                                    {
                                        if (ss.mVertexs[i].JieTous[j].length.Text != null
                                            && ss.mVertexs[i].JieTous[j].length.Text != "")
                                        {
                                            // Symbol slots exist only for non-empty labels, just
                                            // as in GetCD, so a label emptied elsewhere shifts
                                            // every later position.
                                            if (index < arr.Length && arr[index] != ""
                                                && !arr[index].Equals(ss.mVertexs[i].JieTous[j].length.Text))
                                            {
                                                TextLable text = ss.mVertexs[i].JieTous[j].length;
                                                text.Text = arr[index];
                                                ss.mVertexs[i].JieTous[j].length = text;
                                            }
                                            index++;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (ss.mVertexs[i].JieTous.Count > 0)
                            {
                                for (int j = 0; j < ss.mVertexs[i].JieTous.Count; j++)
                                {
                                    if (ss.mVertexs[i].JieTous[j].Level == 1)
                                    {
                                        if (ss.mVertexs[i].JieTous[j].length.Text != null
                                            && ss.mVertexs[i].JieTous[j].length.Text != "")
                                        {
                                            if (index < arr.Length && arr[index] != ""
                                                && !arr[index].Equals(ss.mVertexs[i].JieTous[j].length.Text))
                                            {
                                                TextLable text = ss.mVertexs[i].JieTous[j].length;
                                                text.Text = arr[index];
                                                ss.mVertexs[i].JieTous[j].length = text;
                                            }
                                            index++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // DataTextShape slots exist only when the drawing has no steels, matching GetCD.
                if (Shapes.GetSteels().Count == 0)
                {
                    if (shape is DataTextShape)
                    {
                        DataTextShape dts = (DataTextShape)shape;
                        if (index < arr.Length && arr[index] != ""
                                                && !arr[index].Equals(dts.Text.Text))
                        {
                            TextLable text = dts.Text;
                            text.Text = arr[index];
                            dts.Text = text;
                        }
                        index++;
                    }
                }
            }
            string str = "总高:{0}";
            // After the update, the first DataTextShape whose text is exactly "总高:{0}" is replaced
            // by GetTotalHeight's result when that result is non-empty.
            str = GetTotalHeight();
            foreach (IShape shape in Shapes)
            {
                if (shape is DataTextShape)
                {
                    DataTextShape dts = (DataTextShape)shape;
                    if (dts.Text.Text == "总高:{0}" && str != "")
                    {
                        TextLable text = dts.Text;
                        text.Text = str;
                        dts.Text = text;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 获取总高
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetTotalHeight()
        {
            // Computes a height only when at least two DataTextShape texts are "总高:{0}" or contain
            // "H:"; in every other case it returns "".
            String zg = "";
            List<string> cdjtjd = new List<string>();
            foreach (IShape shape in Shapes)
            {
                if (shape is DataTextShape)
                {
                    DataTextShape dts = (DataTextShape)shape;
                    if (dts.Text.Text == "总高:{0}" || dts.Text.Text.Contains("H:"))
                    {
                        cdjtjd.Add(dts.Text.Text);
                    }
                }
            }
            string[] arr = cdjtjd.ToArray();
            if (arr.Length > 1)
            {
                foreach (IShape shape in Shapes)
                {
                    if (shape is SteelShape)
                    {
                        SteelShape ss = (SteelShape)shape;
                        for (int i = 0; i < ss.mVertexs.Length - 1; i++)
                        {
                            // A '|' in any segment label returns "前焦", and one in a symbol label
                            // returns "后焦", before any geometry is measured.
                            if (ss.mVertexs[i].length.Text.Contains("|"))
                            {
                                return "前焦";
                            }
                            if (ss.mVertexs[i].JieTous.Count > 0)
                            {
                                for (int j = 0; j < ss.mVertexs[i].JieTous.Count; j++)
                                {
                                    if (ss.mVertexs[i].JieTous[j].length.Text != null
                                        && ss.mVertexs[i].JieTous[j].length.Text.Contains("|"))
                                    {
                                        return "后焦";
                                    }
                                }
                            }
                        }
                        // Walks from the first vertex. The direction from p1 to each interior
                        // vertex is measured with AngleOfPoint, and p1 moves on only when that
                        // angle is outside 40 to 65 degrees in absolute value.
                        Vertex p1 = ss.mVertexs[0];
                        Vertex p2 = ss.mVertexs[1];
                        Point v1 = new Point(p2.X - p1.X, p2.Y - p1.Y);
                        int jj = ShapeGeometry.AngleOfPoint(v1);
                        for (int i = 1; i < ss.mVertexs.Length - 1; i++)
                        {
                            p2 = ss.mVertexs[i];
                            v1 = new Point(p2.X - p1.X, p2.Y - p1.Y);
                            jj = ShapeGeometry.AngleOfPoint(v1);
                            if (Math.Abs(jj) >= 40 && Math.Abs(jj) <= 65)
                            {
                                // At the first direction within that range, the second collected
                                // text replaces the angle with its trailing integer when the text
                                // contains ':'.
                                if (arr[1].Contains(":"))
                                {
                                    jj = int.Parse(Regex.Match(arr[1], @"([0-9]+)$").ToString());
                                }
                                // p1's length label is parsed as an integer and used to scale the
                                // direction from DirectionFromAngle. The absolute Y of the result,
                                // truncated to int, is returned as text.
                                int po = int.Parse(p1.length.Text);
                                PointF a1 = ShapeGeometry.DirectionFromAngle(jj);
                                a1 = new PointF(a1.X * po, a1.Y * po);
                                zg = Math.Abs((int)a1.Y) + "";
                                return zg;
                            }
                            p1 = p2;
                        }
                    }
                }
            }
            return zg;
        }
        /// <summary>
        /// 获取箍筋角度详细
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] GetJT()
        {
            // Lists symbol types per vertex for SetJT, so the two methods must keep the same slot
            // order.
            List<string> strarr = new List<string>();
            if (Shapes == null || Shapes.Count == 0) return strarr.ToArray();
            foreach (IShape shape in Shapes)
            {
                if (shape is SteelShape)
                {
                    SteelShape ss = (SteelShape)shape;
                    for (int i = 0; i < ss.mVertexs.Length; i++)
                    {
                        // The first and last vertices give their level-1 types, or a single ""
                        // when they have no symbols or their first symbol is not level 1 and
                        // JieTousCount is 0.
                        if (i == 0)
                        {
                            if (ss.mVertexs[i].JieTous == null || ss.mVertexs[i].JieTous.Count == 0)
                            {
                                strarr.Add("");
                            }
                            else if (ss.mVertexs[i].JieTousCount == 0 && ss.mVertexs[i].JieTous[0].Level != 1)
                            {
                                strarr.Add("");
                            }
                            else
                            {
                                for (int j = 0; j < ss.mVertexs[i].JieTous.Count; j++)
                                {
                                    if (ss.mVertexs[i].JieTous[j].Level == 1)
                                    {
                                        strarr.Add(ss.mVertexs[i].JieTous[j].Type);
                                    }
                                }
                            }
                        }
                        else if (i == ss.mVertexs.Length - 1)
                        {
                            if (ss.mVertexs[i].JieTous == null || ss.mVertexs[i].JieTous.Count == 0)
                            {
                                strarr.Add("");
                            }
                            else if (ss.mVertexs[i].JieTousCount == 0 && ss.mVertexs[i].JieTous[0].Level != 1)
                            {
                                strarr.Add("");
                            }
                            else
                            {
                                for (int j = 0; j < ss.mVertexs[i].JieTous.Count; j++)
                                {
                                    if (ss.mVertexs[i].JieTous[j].Level == 1)
                                    {
                                        strarr.Add(ss.mVertexs[i].JieTous[j].Type);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // An interior vertex with symbols and a non-zero JieTousCount gives ""
                            // followed by its level-1 types; any other interior vertex gives a
                            // single "".
                            if (ss.mVertexs[i].JieTous != null && ss.mVertexs[i].JieTous.Count != 0
                                && ss.mVertexs[i].JieTousCount != 0)
                            {
                                strarr.Add("");
                                for (int j = 0; j < ss.mVertexs[i].JieTous.Count; j++)
                                {
                                    if (ss.mVertexs[i].JieTous[j].Level == 1)
                                    {
                                        strarr.Add(ss.mVertexs[i].JieTous[j].Type);
                                    }
                                }
                            }
                            else
                            {
                                strarr.Add("");
                            }
                        }
                    }
                }
            }
            return strarr.ToArray();
        }
        /// <summary>
        /// 设置箍筋角度详细
        /// </summary>
        /// <param name="arr"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetJT(string[] arr)
        {
            // Walks the vertices in GetJT's order and writes the symbol types from arr back onto
            // the steels.
            int index = 0;
            if (Shapes == null || Shapes.Count == 0) return;
            foreach (IShape shape in Shapes)
            {
                if (shape is SteelShape)
                {
                    SteelShape ss = (SteelShape)shape;
                    for (int i = 0; i < ss.mVertexs.Length; i++)
                    {
                        if (i == 0)
                        {
                            // End vertices take one slot. A non-empty entry either adds a drawn
                            // level-1 symbol or turns the existing first symbol into a drawn
                            // level-1 symbol of that type.
                            if (index < arr.Length && arr[index] != "")
                            {
                                if (ss.mVertexs[i].JieTous == null || ss.mVertexs[i].JieTous.Count == 0)
                                {
                                    ShapeSymbol jieTou = new ShapeSymbol(1, arr[index], true);
                                    ss.mVertexs[i].JieTous.Add(jieTou);
                                }
                                else
                                {
                                    ShapeSymbol jieTou = ss.mVertexs[i].JieTous[0];
                                    jieTou.Level = 1;
                                    jieTou.IsDraw = true;
                                    jieTou.Type = arr[index];
                                    ss.mVertexs[i].JieTous[0] = jieTou;
                                }
                            }
                            index++;
                        }
                        else if (i == ss.mVertexs.Length - 1)
                        {
                            if (index < arr.Length && arr[index] != "")
                            {
                                if (ss.mVertexs[i].JieTous == null || ss.mVertexs[i].JieTous.Count == 0)
                                {
                                    ShapeSymbol jieTou = new ShapeSymbol(1, arr[index], true);
                                    ss.mVertexs[i].JieTous.Add(jieTou);
                                }
                                else
                                {
                                    ShapeSymbol jieTou = ss.mVertexs[i].JieTous[0];
                                    jieTou.Level = 1;
                                    jieTou.IsDraw = true;
                                    jieTou.Type = arr[index];
                                    ss.mVertexs[i].JieTous[0] = jieTou;
                                }
                            }
                            index++;
                        }
                        else
                        {
                            // An interior vertex without symbols takes one slot and gains a
                            // level-1 symbol unless the entry is empty or contains "另定".
                            if (ss.mVertexs[i].JieTous == null || ss.mVertexs[i].JieTous.Count == 0)
                            {
                                if (index < arr.Length && arr[index] != "" && arr[index].IndexOf("另定") == -1)
                                {
                                    ShapeSymbol jieTou = new ShapeSymbol(1, arr[index], true);
                                    ss.mVertexs[i].JieTous.Add(jieTou);
                                }
                                index++;
                            }
                            else
                            {
                                // An interior vertex with symbols takes one slot per symbol of any
                                // level, but only level-1 symbols take values. A leading level-0
                                // symbol followed by level-1 ones lines up with GetJT's ""
                                // followed by the types.
                                for (int j = 0; j < ss.mVertexs[i].JieTous.Count; j++)
                                {
                                    if (ss.mVertexs[i].JieTous[j].Level == 1)
                                    {
                                        if (index < arr.Length && arr[index] != "" && arr[index].IndexOf("另定") == -1)
                                        {
                                            ShapeSymbol jieTou = ss.mVertexs[i].JieTous[j];
                                            jieTou.Type = arr[index];
                                            ss.mVertexs[i].JieTous[j] = jieTou;
                                        }
                                    }
                                    index++;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置箍筋的单位
        /// </summary>
        /// <param name="dw"></param>
        /// <param name="qz"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDW(string dw, int qz)
        {
            // Enum.Parse takes the member name of the unit and throws for an unknown name. The
            // unit and the precision intr are static, so they apply to every drawing.
            SteelDrawing.Unit = (ShapeUnitMode)Enum.Parse(typeof(ShapeUnitMode), dw);
            intr = qz;
        }
        /// <summary>
        /// 获取钢筋详细和角度详细以及点集合
        /// </summary>
        /// <param name="jdList"></param>
        /// <param name="cdList"></param>
        /// <param name="pointList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetcdjtjdList(ref List<string> jdList, ref List<string> cdList, ref List<PointF> pointList)
        {
            // Fills jdList with angle and symbol entries, cdList with lengths and pointList with
            // segment start points for all steels in order. It returns whether any steel was
            // found.
            int index = 0;
            bool xj = false;
            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    xj = true;
                    int offsetX = 0;
                    int offsetY = 0;
                    // For a following steel, the offsets are the previous chain's last point X
                    // minus 10 and a Y of 45, the same chain shift GetStr3 uses. That last point
                    // is removed because this steel's first point replaces it.
                    if (pointList.Count != 0)
                    {
                        offsetX = (int)(pointList[pointList.Count - 1].X - 10);
                        offsetY = 45;
                        pointList.RemoveAt(pointList.Count - 1);
                    }
                    // The previous steel's last two angle entries are also dropped, so the joined
                    // chain has no duplicate entries at the junction.
                    if (jdList.Count > 0)
                    {//删除最后一个箍筋的终点到下一个箍筋的起点的角度
                        jdList.RemoveAt(jdList.Count - 1);
                        jdList.RemoveAt(jdList.Count - 1);
                    }
                    index++;
                    SteelShape ss = (SteelShape)Shapes[i];
                    ss.refreshTextPoint();
                    // A non-zero start type adds StartCD and its angle from getDuanbuAngle before
                    // the first segment.
                    if (ss.mStartType != 0)
                    {
                        cdList.Add(ss.StartCD);
                        jdList.Add(SteelShape.getDuanbuAngle(ss.mStartType).ToString());
                    }
                    for (int j = 1; j < ss.mVertexs.Length; j++)
                    {
                        Vertex v0 = ss.mVertexs[j - 1];
                        pointList.Add(new PointF(v0.X + offsetX, v0.Y - offsetY));
                        Vertex v = ss.mVertexs[j];
                        string angle = v.Angle.ToString();
                        // Straight segment. If the next segment is an arc, the angle is replaced
                        // by the angle between this segment's direction and the arc's tangent at
                        // v.
                        if (v0.Bulge == 0)
                        {
                            if (v.Bulge != 0 && j < ss.mVertexs.Length - 1)
                            {
                                Grand.Vector2d p1 = new Grand.Vector2d(v.X - v0.X, v.Y - v0.Y).Normal();
                                PointF vertices = ShapeGeometry.BulgeCenter(v.X, v.Y,
                                    ss.mVertexs[j + 1].X, ss.mVertexs[j + 1].Y, v.Bulge);
                                PointF vertices1 = ShapeGeometry.BulgeOffsetPoint(v.X, v.Y,
                                    ss.mVertexs[j + 1].X, ss.mVertexs[j + 1].Y, v.Bulge);
                                // The tangent is the direction from BulgeCenter to v turned 90
                                // degrees; k1 flips the turn toward the side of BulgeOffsetPoint,
                                // and the angle is rounded to whole degrees.
                                Grand.Vector2d p2 = new Grand.Vector2d(v.X - vertices.X, v.Y - vertices.Y).Normal();
                                Grand.Vector2d p3 = new Grand.Vector2d(vertices1.X - v.X, vertices1.Y - v.Y).Normal();
                                int k1 = 1;
                                if ((p2.X * p3.Y - p2.Y * p3.X) < 0) k1 = -1;
                                p2 = p2.Rotate90() * k1;
                                angle = (Math.Round(p1.SAngle(p2) * 180 / Math.PI)).ToString();
                            }
                            string angle1 = "", angle2 = "";
                            // A level-1 symbol on the first vertex with a non-empty type adds its
                            // entry at segment 1. For the first steel (index 1) an empty length is
                            // added first so the symbol has its own cdList slot.
                            if (j == 1 && v0.JieTous.Count > 0 && v0.JieTous[0].Level == 1 && v0.JieTous[0].Type != "")
                            {
                                if (index == 1)
                                {
                                    cdList.Add("");
                                }
                                // Symbol entries are diameter, type and interval concatenated,
                                // each number left out when 0. Diameter 12, type "A" and interval
                                // 100 give "12A100", the form read0 splits apart.
                                if (v0.JieTous[0].Diameter != 0)
                                    angle1 = v0.JieTous[0].Diameter.ToString();
                                if (v0.JieTous[0].Interval != 0)
                                    angle2 = v0.JieTous[0].Interval.ToString();
                                jdList.Add(angle1 + v0.JieTous[0].Type + angle2);
                                angle2 = "";
                                angle1 = "";
                            }
                            cdList.Add(v0.length.Text);
                            if (v0.JieTous != null && v0.JieTous.Count > 0)
                            {
                                // Extra level-1 symbols on v0, from index 1 on, each add an angle
                                // entry, their own length and their point, so lengths and points
                                // stay paired for these chain points.
                                for (int t1 = 1; t1 < v0.JieTous.Count; t1++)
                                {
                                    if (v0.JieTous[t1].Level == 1)
                                    {
                                        if (v0.JieTous[t1].Diameter != 0)
                                            angle1 = v0.JieTous[t1].Diameter.ToString();
                                        if (v0.JieTous[t1].Interval != 0)
                                            angle2 = v0.JieTous[t1].Interval.ToString();
                                        jdList.Add(angle1 + v0.JieTous[t1].Type + angle2);
                                        angle2 = "";
                                        angle1 = "";
                                        cdList.Add(v0.JieTous[t1].length.Text);
                                        pointList.Add(new PointF(v0.JieTous[t1].Point.X + offsetX,
                                            v0.JieTous[t1].Point.Y - offsetY));
                                    }
                                }
                            }
                            // A level-1 symbol on the final vertex adds its entry before the last
                            // angle.
                            if (j == ss.mVertexs.Length - 1 && v.JieTous.Count > 0 && v.JieTous[0].Level == 1)
                            {
                                if (v.JieTous[0].Diameter != 0)
                                    angle1 = v.JieTous[0].Diameter.ToString();
                                if (v.JieTous[0].Interval != 0)
                                    angle2 = v.JieTous[0].Interval.ToString();
                                jdList.Add(angle1 + v.JieTous[0].Type + angle2);
                                angle2 = "";
                                angle1 = "";
                            }
                            // The angle entry gets the same "A"/"B" turn letter as in GetStr3 at
                            // vertex 1 or at the second-to-last vertex when mSLineType or
                            // mELineType is 7.
                            if (j == 1)
                            {
                                if (ss.mSLineType == 7)
                                {
                                    Grand.Vector2d v1 = new Grand.Vector2d(ss.mVertexs[j].X - ss.mVertexs[j - 1].X,
                                        ss.mVertexs[j].Y - ss.mVertexs[j - 1].Y).Normal();
                                    Grand.Vector2d v2 = new Grand.Vector2d(ss.mVertexs[j + 1].X - ss.mVertexs[j].X,
                                        ss.mVertexs[j + 1].Y - ss.mVertexs[j].Y).Normal();
                                    if (v1.X * v2.Y - v2.X * v1.Y < 0)
                                        jdList.Add(angle + "A");
                                    else
                                        jdList.Add(angle + "B");
                                }
                                else
                                    jdList.Add(angle);
                            }
                            else if (j == ss.mVertexs.Length - 2)
                            {
                                if (ss.mELineType == 7)
                                {
                                    Grand.Vector2d v1 = new Grand.Vector2d(ss.mVertexs[j].X - ss.mVertexs[j - 1].X,
                                       ss.mVertexs[j].Y - ss.mVertexs[j - 1].Y).Normal();
                                    Grand.Vector2d v2 = new Grand.Vector2d(ss.mVertexs[j + 1].X - ss.mVertexs[j].X,
                                        ss.mVertexs[j + 1].Y - ss.mVertexs[j].Y).Normal();
                                    if (v1.X * v2.Y - v2.X * v1.Y < 0)
                                        jdList.Add(angle + "A");
                                    else
                                        jdList.Add(angle + "B");
                                }
                                else
                                    jdList.Add(angle);
                            }
                            else jdList.Add(angle);

                        }
                        else
                        {//添加弧线纯数据
                            // Arc segment. The angle is "弧线" for the last segment; otherwise it is
                            // the angle between the arc's tangent at v and the next segment's
                            // direction.
                            angle = "弧线";
                            if (j < ss.mVertexs.Length - 1)
                            {
                                Grand.Vector2d p11 = new Grand.Vector2d(ss.mVertexs[j + 1].X - v.X, ss.mVertexs[j + 1].Y - v.Y).Normal();
                                PointF vertices = ShapeGeometry.BulgeCenter(v0.X, v0.Y, v.X, v.Y, v0.Bulge);
                                PointF vertices1 = ShapeGeometry.BulgeOffsetPoint(v0.X, v0.Y, v.X, v.Y, v0.Bulge);
                                Grand.Vector2d p21 = new Grand.Vector2d(v.X - vertices.X, v.Y - vertices.Y).Normal();
                                Grand.Vector2d p31 = new Grand.Vector2d(vertices1.X - v.X, vertices1.Y - v.Y).Normal();
                                int k11 = 1;
                                // k11 picks the sign of the 90-degree turn from the side of the
                                // offset point, and the final angle is negated before rounding.
                                if ((p21.X * p31.Y - p21.Y * p31.X) > 0) k11 = -1;
                                p21 = p21.Rotate(Math.PI / 2 * k11);
                                angle = (Math.Round(-1 * (p11.SAngle(p21)) * 180 / Math.PI)).ToString();
                            }
                            string angle1 = "", angle2 = "", angle3 = "";

                            if (j == 1 && v0.JieTous.Count > 0 && v0.JieTous[0].Level == 1)
                            {
                                if (index == 1)
                                {
                                    cdList.Add("");
                                }
                                if (v0.JieTous[0].Diameter != 0)
                                    angle1 = v0.JieTous[0].Diameter.ToString();
                                if (v0.JieTous[0].Interval != 0)
                                    angle2 = v0.JieTous[0].Interval.ToString();
                                jdList.Add(angle1 + v0.JieTous[0].Type + angle2);
                                angle2 = "";
                                angle1 = "";
                            }
                            // The length entry gets the radius and the bulge in radians after "【".
                            // With length "314" and a bulge of 90 degrees, r = 314 / (2 × 1.5708)
                            // ≈ 99.95, which gives "314【100/1.57". A non-numeric length is
                            // repeated in place of the radius.
                            string dd4 = v0.length.Text;
                            string angle4 = Math.Round(v0.Bulge * Math.PI / 180, 2).ToString();
                            if (System.Text.RegularExpressions.Regex.IsMatch(dd4, @"^[0-9.-]+$"))
                            {
                                float r = (float)(float.Parse(dd4) / (2 * v0.Bulge * Math.PI / 180));
                                cdList.Add(dd4 + "【" + Math.Round(r) + "/" + angle4);
                                angle3 = "【" + Math.Round(r) + "/" + angle4;
                            }
                            else
                            {
                                cdList.Add(dd4 + "【" + dd4 + "/" + angle4);
                                angle3 = "【" + dd4 + "/" + angle4;
                            }
                            // Level-1 symbols on an arc's start vertex are folded into the same
                            // length entry after "@". Each is written as diameter-type-interval,
                            // "[", its label and the arc suffix, with commas between them.
                            if (v0.JieTous.Count > 0)
                            {
                                string str = "";
                                for (int t1 = 1; t1 < v0.JieTous.Count; t1++)
                                {
                                    if (v0.JieTous[t1].Level == 1)
                                    {
                                        if (v0.JieTous[t1].Diameter != 0)
                                            angle1 = v0.JieTous[t1].Diameter.ToString();
                                        if (v0.JieTous[t1].Interval != 0)
                                            angle2 = v0.JieTous[t1].Interval.ToString();
                                        str = str + angle1 + v0.JieTous[t1].Type + angle2 + "[" + v0.JieTous[t1].length.Text + angle3 + ",";
                                    }
                                }
                                if (str != "")
                                    cdList[cdList.Count - 1] = cdList[cdList.Count - 1] + "@" + str.Substring(0, str.Length - 1);
                            }
                            if (j == ss.mVertexs.Length - 1 && v.JieTous.Count > 0 && v.JieTous[0].Level == 1)
                            {
                                if (v.JieTous[0].Diameter != 0)
                                    angle1 = v.JieTous[0].Diameter.ToString();
                                if (v.JieTous[0].Interval != 0)
                                    angle2 = v.JieTous[0].Interval.ToString();
                                jdList.Add(angle1 + v.JieTous[0].Type + angle2);
                                angle2 = "";
                                angle1 = "";
                            }
                            jdList.Add(angle);
                        }
                        // The last vertex's point closes pointList for this steel.
                        if (j == ss.mVertexs.Length - 1)
                        {
                            pointList.Add(new PointF(v.X + offsetX, v.Y - offsetY));
                        }
                    }
                    // A non-zero end type replaces the final angle entry with the end angle, then
                    // adds EndCD and an empty angle, so both lists end on the end piece.
                    if (ss.mEndType != 0)
                    {
                        jdList.RemoveAt(jdList.Count - 1);
                        jdList.Add(SteelShape.getDuanbuAngle(ss.mEndType).ToString());
                        cdList.Add(ss.EndCD);
                        jdList.Add("");
                    }
                }
            }
            return xj;
        }
        /// <summary>
        /// 点击箍筋钢筋详细信息时弹出编辑框
        /// </summary>
        /// <param name="p">鼠标位置</param>
        /// <param name="textBox">编辑框</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MouseDown(Point p, TextBox textBox)
        {
            // EditShape is cleared first, so a click that hits nothing leaves no shape for
            // editBox_Validated to match.
            EditBox = textBox;
            EditShape = null;
            // The matrix is built from the same mRect bounds, half-sizes, zoom and centring flag
            // as DrawJT. xPos and yPos are not part of it and are added to the box location
            // afterwards.
            Point offset = new Point(mWidth / 2, mHeight / 2);
            int x1 = 1000, x2 = -1000;
            int y1 = 1000, y2 = -1000;
            if (mRect.IsEmpty)
            {
                ExpandBounds(ref x1, ref x2, ref y1, ref y2, 1);
                mRect.X = x1;
                mRect.Y = y1;
                mRect.Height = y2 - y1;
                mRect.Width = x2 - x1;
            }
            else
            {
                x1 = (int)Math.Round(mRect.X);
                y1 = (int)Math.Round(mRect.Y);
                x2 = (int)Math.Round(mRect.Right);
                y2 = (int)Math.Round(mRect.Bottom);
            }
            int dx = (x2 - x1) / 2;
            int dy = (y2 - y1 + 4) / 2;
            Matrix matrix = new Matrix();
            matrix.Scale(mZoom, mZoom);
            if (!CenterHorizontally)
            {
                matrix.Translate(0, offset.Y - (y1 + dy) * mZoom);
            }
            else
            {
                matrix.Translate(offset.X - (x1 + dx) * mZoom, offset.Y - (y1 + dy) * mZoom);
            }
            // The mask context covers an 8 by 8 rectangle centred on p. Shapes are tried from the
            // end of the list back, so the one drawn on top is tested first, and only steels, data
            // texts and length labels are tried.
            using (MaskDrawContext hit = new MaskDrawContext(matrix,
                new System.Drawing.Rectangle(p.X - 4, p.Y - 4, 8, 8)))
            {
                for (int i = Shapes.Count - 1; i >= 0; i--)
                {
                    if ((Shapes[i] is SteelShape) || (Shapes[i] is DataTextShape) || (Shapes[i] is LengthLable))
                    {
                        Shapes[i].Draw(hit, null, false, true);
                        // On a hit, the shape and the context's Mark are recorded and the search
                        // stops. Otherwise the mark is cleared before the next shape is tried.
                        if (hit.ConsumeHit())
                        {
                            SetEditObject(Shapes[i], hit.Mark);
                            break;
                        }
                        else
                        {
                            hit.SetMark(null);
                        }
                    }
                }
            }
            // EditObject is not cleared at the start, so a miss leaves the previous hit object
            // here, while EditShape stays null.
            if (EditObject != null && EditObject is TextMark)
            {
                TextMark textMark = (TextMark)EditObject;
                EditBox.TextAlign = HorizontalAlignment.Center;
                // Tag is null while Text is assigned and receives the new mark only afterwards.
                EditBox.Tag = null;
                EditBox.Text = textMark.Text;
                EditBox.Tag = textMark;
                // At zoom 2 or more the box is fitted with a regular font; below that it uses
                // bold.
                if (mZoom >= 2)
                {
                    ShapeGeometry.FitTextBox(EditBox, textMark, matrix, false, FontStyle.Regular);
                }
                else
                {
                    ShapeGeometry.FitTextBox(EditBox, textMark, matrix, false, FontStyle.Bold);
                }
                Point point = EditBox.Location;
                // FitTextBox positions the box inside the drawing area, and xPos and yPos move it
                // to the area's place on the surface.
                EditBox.Location = new Point(point.X + xPos, point.Y + yPos);
                EditBox.Visible = true;
                EditBox.Focus();
                EditBox.SelectAll();

            }
            matrix.Dispose();
        }
        /// <summary>
        /// 按下tab键切换到下一个编辑项
        /// </summary>
        /// <param name="textBox">编辑钢筋长度的textbox控件</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int KeyDown(TextBox textBox)
        {
            // Tab handling. It returns -1 when there is nothing to edit, 0 after moving to a
            // following label, and 1 when the current label is the last one or contains "另定".
            EditBox = textBox;
            int retvalue = -1;
            List<Tuple<TextLable, int>> textmarks = getTextLable();
            // With no Tag the editor is opening fresh, so the first label from getTextLable is
            // shown.
            if (EditBox.Tag == null)
            {
                //显示第一个编辑框
                if (textmarks.Count == 0)
                    return retvalue;
                Point offset = new Point(mWidth / 2, mHeight / 2);
                int x1 = 1000, x2 = -1000;
                int y1 = 1000, y2 = -1000;
                if (mRect.IsEmpty)
                {
                    ExpandBounds(ref x1, ref x2, ref y1, ref y2, 1);
                    mRect.X = x1;
                    mRect.Y = y1;
                    mRect.Height = y2 - y1;
                    mRect.Width = x2 - x1;
                }
                else
                {
                    x1 = (int)Math.Round(mRect.X);
                    y1 = (int)Math.Round(mRect.Y);
                    x2 = (int)Math.Round(mRect.Right);
                    y2 = (int)Math.Round(mRect.Bottom);
                }
                int dx = (x2 - x1) / 2;
                int dy = (y2 - y1 + 4) / 2;
                Matrix matrix = new Matrix();
                matrix.Scale(mZoom, mZoom);
                if (!CenterHorizontally)
                {
                    matrix.Translate(0, offset.Y - (y1 + dy) * mZoom);
                }
                else
                {
                    matrix.Translate(offset.X - (x1 + dx) * mZoom, offset.Y - (y1 + dy) * mZoom);
                }
                TextLable editBoxtag = textmarks[0].Item1;
                string pp = editBoxtag.Text;
                // Labels flagged huansuan show FormatDimension's form of the text, and the same
                // form is used when matching later.
                if (editBoxtag.huansuan)
                {
                    pp = ShapeGeometry.FormatDimension(editBoxtag.Text);
                }
                // The TextMark places the box at the label's Point plus dPoint, uses the label's
                // angle only when Rotate is set, uses font size 9, and carries the label's Sign as
                // the mark used to find it again.
                TextMark textMark = new TextMark(pp, new PointF(editBoxtag.Point.X + editBoxtag.dPoint.X, editBoxtag.Point.Y + editBoxtag.dPoint.Y),
                    editBoxtag.Rotate ? editBoxtag.Angle : 0, editBoxtag.Alignment, 9, editBoxtag.Color, editBoxtag.Sign);
                EditBox.TextAlign = HorizontalAlignment.Center;
                EditBox.Tag = null;
                EditBox.Text = textMark.Text;
                EditBox.Tag = textMark;
                if (mZoom >= 2)
                {
                    ShapeGeometry.FitTextBox(EditBox, textMark, matrix, editBoxtag.Rotate, FontStyle.Regular);
                }
                else
                {
                    ShapeGeometry.FitTextBox(EditBox, textMark, matrix, editBoxtag.Rotate, FontStyle.Bold);
                }
                Point point = EditBox.Location;
                EditBox.Location = new Point(point.X + xPos, point.Y + yPos);
                EditBox.Visible = true;
                EditBox.Focus();
                EditBox.SelectAll();
                // EditShape is set to the shape that owns the label, so editBox_Validated can
                // compare against it.
                EditShape = Shapes[textmarks[0].Item2];
                matrix.Dispose();
                return 0;
            }
            else
            {
                TextMark tm = (TextMark)EditBox.Tag;
                if (tm == null)
                    return retvalue;
                int isex = -1;
                // The current label is found by equal Sign and equal displayed text. isex stays -1
                // when the text was edited to something new or the label no longer exists.
                if (textmarks.Count > 0)
                {
                    for (int i = 0; i < textmarks.Count; i++)
                    {
                        string pp = textmarks[i].Item1.Text;
                        if (textmarks[i].Item1.huansuan)
                        {
                            pp = ShapeGeometry.FormatDimension(textmarks[i].Item1.Text);
                        }
                        if (textmarks[i].Item1.Sign.Item1 == (tm.Mark as Tuple<int, int>).Item1
                            && textmarks[i].Item1.Sign.Item2 == (tm.Mark as Tuple<int, int>).Item2 && pp == tm.Text)
                        {
                            isex = i;
                            EditShape = Shapes[textmarks[i].Item2];
                            break;
                        }
                    }
                }
                // Example with three labels: with the current label at index 1 the method returns
                // 0 and opens index 2; at index 2 it returns 1 and stays. An unmatched current
                // label (isex -1) opens index 0 and returns -1, and with no labels at all -1
                // equals Count - 1, so it returns 1.
                if (isex >= 0 && isex < textmarks.Count - 1)
                    retvalue = 0;
                else if (isex == textmarks.Count - 1) retvalue = 1;
                // A current text containing "另定" returns 1 without opening another label.
                if (tm.Text.IndexOf("另定") != -1)
                {
                    retvalue = 1;
                }
                else
                {
                    if (isex != textmarks.Count - 1)
                    {
                        Point offset = new Point(mWidth / 2, mHeight / 2);
                        int x1 = 1000, x2 = -1000;
                        int y1 = 1000, y2 = -1000;
                        if (mRect.IsEmpty)
                        {
                            ExpandBounds(ref x1, ref x2, ref y1, ref y2, 1);
                            mRect.X = x1;
                            mRect.Y = y1;
                            mRect.Height = y2 - y1;
                            mRect.Width = x2 - x1;
                        }
                        else
                        {
                            x1 = (int)Math.Round(mRect.X);
                            y1 = (int)Math.Round(mRect.Y);
                            x2 = (int)Math.Round(mRect.Right);
                            y2 = (int)Math.Round(mRect.Bottom);
                        }
                        int dx = (x2 - x1) / 2;
                        int dy = (y2 - y1 + 4) / 2;
                        Matrix matrix = new Matrix();
                        matrix.Scale(mZoom, mZoom);
                        if (!CenterHorizontally)
                        {
                            matrix.Translate(0, offset.Y - (y1 + dy) * mZoom);
                        }
                        else
                        {
                            matrix.Translate(offset.X - (x1 + dx) * mZoom, offset.Y - (y1 + dy) * mZoom);
                        }
                        // The next label is opened the same way as the first one, and its owning
                        // shape becomes EditShape.
                        EditShape = Shapes[textmarks[isex + 1].Item2];
                        string pp = textmarks[isex + 1].Item1.Text;
                        if (textmarks[isex + 1].Item1.huansuan)
                        {
                            pp = ShapeGeometry.FormatDimension(textmarks[isex + 1].Item1.Text);
                        }
                        TextLable editBoxtag = textmarks[isex + 1].Item1;
                        tm = new TextMark(pp, new PointF(editBoxtag.Point.X + editBoxtag.dPoint.X, editBoxtag.Point.Y + editBoxtag.dPoint.Y),
                    editBoxtag.Rotate ? editBoxtag.Angle : 0, editBoxtag.Alignment, 9, editBoxtag.Color, editBoxtag.Sign);
                        EditBox.TextAlign = HorizontalAlignment.Center;
                        EditBox.Tag = null;
                        EditBox.Text = tm.Text;
                        EditBox.Tag = tm;
                        if (mZoom >= 2)
                        {
                            ShapeGeometry.FitTextBox(EditBox, tm, matrix, editBoxtag.Rotate, FontStyle.Regular);
                        }
                        else
                        {
                            ShapeGeometry.FitTextBox(EditBox, tm, matrix, editBoxtag.Rotate, FontStyle.Bold);
                        }
                        Point point = EditBox.Location;
                        EditBox.Location = new Point(point.X + xPos, point.Y + yPos);
                        EditBox.Visible = true;
                        EditBox.Focus();
                        EditBox.SelectAll();
                        matrix.Dispose();
                    }
                }
                return retvalue;
            }
        }
        /// <summary>
        /// 编辑完钢筋长度后将数据反馈给箍筋图
        /// </summary>
        /// <param name="textBox">编辑框控件</param>
        /// <param name="Del1">箍筋图</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool editBox_Validated(TextBox textBox, DelToTable Del1, string jt = "")
        {
            // Writes the edited text back to the shape. It returns true and calls Del1(this, 1)
            // only when a label with the Tag's Sign belongs to EditShape and the text differs;
            // otherwise, or after an exception shown in a message box, it returns false.
            try
            {
                EditBox = textBox;
                TextMark tag = (TextMark)EditBox.Tag;
                if (tag != null)
                {
                    List<Tuple<TextLable, int>> textmarks = getTextLable();
                    for (int i = 0; i < textmarks.Count; i++)
                    {
                        // Labels with empty or null text are skipped, so they can never be
                        // matched.
                        if (textmarks[i].Item1.Text == "" || textmarks[i].Item1.Text == null) continue;
                        // The match needs the Sign items and the owning shape to agree. Two steels
                        // can share a Sign such as (1, 0), and the shape test tells them apart.
                        if (textmarks[i].Item1.Sign.Item1 == (tag.Mark as Tuple<int, int>).Item1
                            && textmarks[i].Item1.Sign.Item2 == (tag.Mark as Tuple<int, int>).Item2
                            && EditShape == Shapes[textmarks[i].Item2])
                        {
                            if (!tag.Text.Equals(EditBox.Text))
                            {
                                tag.Text = EditBox.Text;
                                // Text containing "另定" goes to SteelShape.SetTextMarks together
                                // with jt.
                                if (tag.Text.IndexOf("另定") != -1)
                                {
                                    (EditShape as SteelShape).SetTextMarks(tag, jt);
                                }
                                else
                                {
                                    if (EditShape is SteelShape)
                                    {
                                        // For steels, text wrapped in one of several bracket pairs
                                        // has characters from StringTable lookups swapped before
                                        // SetTextMark. Each check tests the opening character at
                                        // the start or the closing one at the end; two of the
                                        // checks look one character before the end.
                                        if (tag.Text.IndexOf("{") == 0 || tag.Text.IndexOf("}") == tag.Text.Length - 2)
                                            tag.Text = tag.Text.Replace(StringTable.Get(3838), StringTable.Get(3846));
                                        if (tag.Text.IndexOf("[") == 0 || tag.Text.IndexOf("]") == tag.Text.Length - 1)
                                            tag.Text = tag.Text.Replace(StringTable.Get(3864), StringTable.Get(3870));
                                        if (tag.Text.IndexOf("(") == 0 || tag.Text.IndexOf(")") == tag.Text.Length - 1)
                                            tag.Text = tag.Text.Replace(StringTable.Get(3888), StringTable.Get(3894));
                                        if (tag.Text.IndexOf("〈") == 0 || tag.Text.IndexOf("〉") == tag.Text.Length - 1)
                                            tag.Text = tag.Text.Replace(StringTable.Get(3912), StringTable.Get(3918));
                                        if (tag.Text.IndexOf("<") == 0 || tag.Text.IndexOf(">") == tag.Text.Length - 1)
                                            tag.Text = tag.Text.Replace(StringTable.Get(3936), StringTable.Get(3942));
                                        if (tag.Text.IndexOf(StringTable.Get(3948)) == 0 || tag.Text.IndexOf(StringTable.Get(3956)) == tag.Text.Length - 2)
                                            tag.Text = tag.Text.Replace(StringTable.Get(3964), StringTable.Get(3972));
                                        if (tag.Text.IndexOf("«") == 0 || tag.Text.IndexOf("»") == tag.Text.Length - 1)
                                            tag.Text = tag.Text.Replace(StringTable.Get(3992), StringTable.Get(3998));
                                        (EditShape as SteelShape).SetTextMark(tag);
                                    }
                                    else if (EditShape is DataTextShape)
                                    {
                                        (EditShape as DataTextShape).SetTextMark(tag);
                                        // A data text that contains "总高" also calls
                                        // CreateSeltetra.ChangeAngle on this drawing when steels
                                        // exist.
                                        if (tag.Text.Contains("总高"))
                                        {
                                            if (Shapes.GetSteels().Count > 0)
                                            {
                                                SteelDrawing drawing = this;
                                                CreateSeltetra.ChangeAngle(new string[] { tag.Text }, ref drawing);
                                            }
                                        }
                                    }
                                    else if (EditShape is LengthLable)
                                    {
                                        (EditShape as LengthLable).SetTextMark(tag);
                                    }
                                }
                                TextLable text = textmarks[i].Item1;
                                text.Text = EditBox.Text;
                                textmarks[i] = new Tuple<TextLable, int>(text, textmarks[i].Item2);
                                // Del1 is called only after the shape has been updated, with this
                                // drawing and the value 1.
                                Del1(this, 1);
                                return true;
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception ss)
            {
                MessageBox.Show(ss.Message + "\n" + MethodInfo.GetCurrentMethod().DeclaringType.FullName + "." + MethodInfo.GetCurrentMethod().Name);
            }
            return false;
        }
        /// <summary>
        /// 设置target和tag
        /// </summary>
        /// <param name="a">形状</param>
        /// <param name="b">选中的对象</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetEditObject(IShape a, object b)
        {
            // Records the hit shape and the object the mask context reported for it. MouseDown
            // reads EditObject right after this call.
            EditShape = a;
            EditObject = b;
        }
        /// <summary>
        /// 获取整个箍筋中所有的钢筋详细
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Tuple<TextLable, int>> getTextLable()
        {
            // Lists the editable labels in display order, each paired with its shape's index in
            // Shapes. KeyDown steps through this order and editBox_Validated searches it.
            List<Tuple<TextLable, int>> textList = new List<Tuple<TextLable, int>>();
            for (int i = 0; i < Shapes.Count; i++)
            {
                if (Shapes[i] is SteelShape)
                {
                    SteelShape ss = (SteelShape)Shapes[i];
                    // refreshTextPoint runs so that the label positions returned are current.
                    ss.refreshTextPoint();
                    for (int j = 0; j < ss.mVertexs.Length - 1; j++)
                    {
                        Vertex v0 = ss.mVertexs[j];
                        Vertex v1 = ss.mVertexs[j + 1];
                        // A segment label is listed only when it has text and no Mark, so marked
                        // labels are not stepped through.
                        if (ss.mVertexs[j].length.Text != null && ss.mVertexs[j].length.Text != "")
                        {
                            if (v0.length.Mark == null)
                            {
                                textList.Add(new Tuple<TextLable, int>(v0.length, i));
                            }
                        }
                        int k = 0;
                        while (k < v0.JieTous.Count)
                        {
                            // Symbol 0 of the first vertex is skipped, matching GetCD. Other
                            // level-1 symbols are listed when their label has text.
                            if (j == 0 && k == 0 && v0.JieTous[k].Level == 1)
                            { }
                            else if (v0.JieTous[k].Level == 1)
                            {
                                if (v0.JieTous[k].length.Text != null && v0.JieTous[k].length.Text != "")
                                {
                                    textList.Add(new Tuple<TextLable, int>(v0.JieTous[k].length, i));
                                }
                            }
                            k++;
                        }
                    }
                }
                else if (Shapes[i] is DataTextShape)
                {
                    DataTextShape dataTextshape = (DataTextShape)Shapes[i];
                    // A DataTextShape without a Sign gets (3, Tag) and is stored back, so it can
                    // be matched against the editor Tag later.
                    if (dataTextshape.Text.Sign == null)
                    {
                        TextLable text = dataTextshape.Text;
                        text.Sign = new Tuple<int, int>(3, dataTextshape.Tag);
                        dataTextshape.Text = text;
                    }
                    textList.Add(new Tuple<TextLable, int>(dataTextshape.Text, i));
                }
                else if (Shapes[i] is LengthLable)
                {
                    LengthLable lenth = (LengthLable)Shapes[i];
                    textList.Add(new Tuple<TextLable, int>(lenth.Length, i));
                }

            }
            return textList;
        }
        /// <summary>
        /// 自定义textbox的大小
        /// </summary>
        /// <param name="textbox1"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TextChanged(TextBox textbox1)
        {
            // Resizes the box to fit its text: texts shorter than three characters are measured as
            // the StringTable.Get(4022) sample instead, which sets a minimum width.
            SizeF size1;
            using (Graphics g = textbox1.CreateGraphics())
            {
                if (textbox1.Text.Length < 3)
                {
                    size1 = ShapeGeometry.MeasureTextSize(StringTable.Get(4022), g, textbox1.Font);
                }
                else
                {
                    size1 = ShapeGeometry.MeasureTextSize(textbox1.Text, g, textbox1.Font);
                }
            }

            // 6 pixels are added to the measured width; the height is used as measured.
            size1.Width = size1.Width + 6;
            textbox1.Size = new Size((int)size1.Width, (int)size1.Height);
        }
        /// <summary>
        /// 获取箍筋图形的范围
        /// </summary>
        /// <param name="width">图形的最左边</param>
        /// <param name="width1">图形的最右边</param>
        /// <param name="height">图形的最上边</param>
        /// <param name="height1">图形的最下边</param>
        /// <param name="type">获取的范围。1是箍筋图编辑的，2是窗体大小范围的</param>
        /// <param name="print">是否只获取打印的区域</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ExpandBounds(ref int width, ref int width1, ref int height, ref int height1, int type, bool print = false)
        {
            // Draws every shape into a BoundsDrawContext instead of a screen, passing whether type
            // is 1, and then only widens the extremes passed in.
            BoundsDrawContext t = new BoundsDrawContext(type == 1);
            for (int i = Shapes.Count - 1; i >= 0; i--)
            {
                // Draw receives print and type != 0, which is the same true value DrawJT passes
                // for types 1 and 2.
                Shapes[i].Draw(t, null, print, type != 0);
            }
            RectangleF rect = t.Bounds();
            // Starting from the seeds 1000/-1000 with shape bounds (20, 5) to (170, 35), the
            // results are 20, 170, 5 and 35. A seed already beyond the shape's side is kept: a
            // left edge at 1200 leaves width at 1000.
            if (width > rect.X) width = (int)rect.X;
            if (height > rect.Y) height = (int)rect.Y;
            if (width1 < rect.Right) width1 = (int)rect.Right;
            if (height1 < rect.Bottom) height1 = (int)rect.Bottom;
        }
        /// <summary>
        /// 获取钢筋和多段线的顶点坐标
        /// </summary>
        /// <param name="seltetra"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetPoints(object seltetra)
        {
            // Reads the input through ReadData, which also resets its viewport values, and lists
            // vertex coordinates as "x,y;".
            string Bglist = "";
            try
            {
                SteelDrawing jt = SteelDrawing.ReadData(seltetra);
                for (int i = 0; i < jt.Shapes.Count; i++)
                {
                    // Steel vertices and polyline vertices are listed in shape order, and a closed
                    // polyline repeats its first vertex at the end.
                    if (jt.Shapes[i] is SteelShape)
                    {
                        SteelShape sshape = jt.Shapes[i] as SteelShape;
                        for (int j = 0; j < sshape.mVertexs.Length; j++)
                        {
                            Bglist += sshape.mVertexs[j].X + "," + sshape.mVertexs[j].Y + ";";
                        }
                    }
                    else if (jt.Shapes[i] is PolygonLine)
                    {
                        PolygonLine vShape = jt.Shapes[i] as PolygonLine;
                        for (int j = 0; j < vShape.mVertexs.Length; j++)
                        {
                            Bglist += vShape.mVertexs[j].X + "," + vShape.mVertexs[j].Y + ";";
                        }
                        if (vShape.Close)
                            Bglist += vShape.mVertexs[0].X + "," + vShape.mVertexs[0].Y + ";";
                    }
                }
                // The last ';' is removed. With no vertices at all, Substring gets length -1 and
                // throws, and the exception message becomes the result.
                Bglist = Bglist.Substring(0, Bglist.Length - 1);
            }
            catch (Exception ddd)
            {
                // Any exception turns into its message as the return value, so callers cannot tell
                // a point list from an error without inspecting the text.
                Bglist = ddd.Message;
            }
            return Bglist;
        }
    }
}
