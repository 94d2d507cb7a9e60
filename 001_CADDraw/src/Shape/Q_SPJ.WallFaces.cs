/*
 * Builds a wall-base block from wall data, and later reads that block back to total quantities,
 * compare it, edit it and add grips to it. The constructor sets defaults, loads the table row and
 * the menu settings, picks a finishing mode (WGFS), and hands off to one of four builders. Each
 * builder places SteelShape lines parallel to the Spt–Ept centre line and passes them to
 * BuildBlock. The members after the constructor reopen the block definition named by BlockRef and
 * rebuild a SteelShape from each Line's XData, so BlockRef must be set before they run. Spt, Ept,
 * Qianghou, Pianyi and ZgValues are shared by the builders, the grips and TextPoint.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using CADDraw.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
namespace CADDraw.Shape
{
    public partial class Q_SPJ
    {
        #region 水平洞构造函数 一般水平洞使用这个构造函数
        /// <summary>
        /// 水平洞构造函数 一般水平洞使用这个构造函数
        /// </summary>
        public Q_SPJ(QiangInfo info, string key,bool autoid)
        {
            // Starting values for every field the later steps read. The side flags 1/-1 are what
            // BuildDoubleFace leaves in place when WGFS is 0 or an hg value matches none of its
            // cases.
            CurrentVersion = 4;
            BlockRefId = ObjectId.Null;
            BlockDefId = ObjectId.Null;
            SpjIns = "";
            SpjOut = "";
            SpjMid = "";
            ZG = EMenu.Current.ZG.ZG;
            // Index 0 and index 1 are added into the label offset here and in TextPoint, so with
            // these values the label sits 400 units beyond the wall half-width plus Pianyi.
            ZgValues = new int[3] { 200, 200, 200 };
            StartSideA = 1;
            EndSideA = 1;
            StartSideB = -1;
            EndSideB = -1;
            LiJinList = new List<Q_LiJin>();
            Remark = "";
            Multiple = 1;
            // The order matters. LoadWallBaseData fills Qianghou, the SPJ strings and Paishu, with
            // fallbacks. SetWGFS then reads Ept − Spt, and every builder reads Qianghou, so both
            // calls must come before the builders.
            LoadMenuDefaults(info);
            LoadWallBaseData(info.QiangH, info.QiangLevel, key);
            SetWGFS();
            // Integer arithmetic. For example, Qianghou 245, Pianyi 0 and ZgValues 200/200 give
            // 122 + 0 + 200 + 200 = 522. pt1 is the S1 midpoint moved 522 units against V1.
            int num = Qianghou / 2 + Pianyi + ZgValues[1] + ZgValues[0];
            Point3d pt1 = Tools.ToPoint3d(info.S1.MidPoint).Add(Tools.ToVector3d(info.V1) * (double)(-num));
            // Dispatch on WGFS: 0 or 1 goes to the double face, 2 to the template face, 3 to the
            // lintel, and 4 or more to the stand face. If SetWGFS matched no menu text, WGFS keeps
            // its earlier value and that value decides the branch.
            if (WGFS == 1 || WGFS == 0)
            {
                BuildDoubleFace(pt1, Tools.ToVector3d(info.V1), info.LQH, info.RQH);
            }
            else if (WGFS == 2)
            {
                BuildTemplateFace(pt1, Tools.ToVector3d(info.V1));
            }
            else if (WGFS == 3)
            {
                BuildLintel(pt1, Tools.ToVector3d(info.V1), autoid);
            }
            else if (WGFS > 3)
            {
                BuildStandFace(pt1, Tools.ToVector3d(info.V1));
            }
            // Runs after the chosen builder has called BuildBlock.
            AddIdAttribute();
        }
        /// <summary>
        /// 墙基数据
        /// </summary>
        /// <param name="a">砖宽度</param>
        private void LoadWallBaseData(int a, string b, string d)
        {
            // A key shorter than 2 characters only gets a replacement when the global key is "墙".
            // It becomes the first QiangBiaoData key the enumeration yields that contains "墙基" or
            // "QJ". If none matches, d stays short and the table lookup is skipped.
            if (d.Length < 2 && QiangJiSuan.dic_Qiang_Key == "墙")
            {
                // An explicit enumerator with Dispose in finally, which does the same job as a
                // foreach loop.
                Dictionary<string, string[]>.KeyCollection.Enumerator enumerator = EQiangMenu.Current.QiangBiaoData.Keys.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string text = enumerator.Current;
                        if (text.Contains("墙基") || text.Contains("QJ"))
                        {
                            d = text;
                            break;
                        }
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
            if (d.Length > 1)
            {
                // The key, with "墙基" and "QJ" removed, becomes a prefix of Number. For example,
                // key "QJ3" and Number "A" give "3+A". IsInOpening later turns the '+' into a
                // space.
                Number = d.Replace("墙基", "").Replace("QJ", "") + "+" + Number;
                string[] array;
                // Row layout as read here: [1] thickness, [2] SPJ string, [3] row-count text, [4]
                // LaGou, [5] optional floor height. int.Parse throws if [1], or a non-empty [5],
                // is not an integer.
                if (EQiangMenu.Current.QiangBiaoData.TryGetValue(d, out array))
                {
                    array = EQiangMenu.Current.QiangBiaoData[d];
                    Qianghou = int.Parse(array[1]);
                    ParseSpj(array[2]);
                    // Tools.PaiShu is only consulted when [3] contains a '*'. Otherwise Paishu
                    // keeps whatever ParseSpj set from [2].
                    if (array[3].Split('*').Length > 1)
                    {
                        Paishu = Tools.PaiShu(array[3]);
                    }
                    LaGou = array[4];
                    if (array[5] != null && array[5] != "")
                    {
                        CengGao = int.Parse(array[5]);
                    }
                }
                else
                {
                    // The missing-key notice always goes to the command line. It goes through
                    // BoBao_ as well only when CADversion is below 25.
                    if (EMenu.Current.CADversion < 25)
                    {
                        Tools.BoBao_("墙基标准数据: " + d + " 不存在，将采用默认标准");
                    }
                    Tools.WorkingEditor.WriteMessage("墙基标准数据: " + d + " 不存在，将采用默认标准");
                }
            }
            // Thresholds turn missing or implausible values into defaults. A floor height under
            // 500 takes the menu SPJ_CengGao. A thickness under 100 takes a when a is over 99 (for
            // example 240), and otherwise the menu SPJ_QiangHou.
            if (CengGao < 500)
            {
                CengGao = EQiangMenu.Current.SPJ_CengGao;
            }
            if (Qianghou < 100)
            {
                Qianghou = ((a > 99) ? a : EQiangMenu.Current.SPJ_QiangHou);
            }
            // If the table gave no SPJ string of 5 or more characters, the caller's string b is
            // parsed. ParseSpj itself falls back to the menu string when b is also too short.
            if (SpjIns.Length < 5)
            {
                ParseSpj(b);
            }
        }
        /// <summary>
        /// Format "ins,mid,out*n". For example, "A,B,C*3" gives Ins A, Mid B, Out C and Paishu 3.
        /// "A,C" gives Mid = Ins = A. A single item "A" sets all three to A.
        /// </summary>
        private void ParseSpj(string a)
        {
            if (a.Length < 5)
            {
                a = EQiangMenu.Current.SPJ_PJ;
            }
            // A full-width colon is normalised so the parts of the string keep a single colon
            // form.
            a = a.Replace("：", ":");
            string[] array = a.Split('*');
            // Paishu only changes when the text after the first '*' is a positive integer with no
            // leading zero. "03" or "3a" leave the previous Paishu in place.
            if (array.Length > 1 && Regex.IsMatch(array[1], "^[1-9][0-9]*$"))
            {
                Paishu = int.Parse(array[1]);
            }
            string[] array2 = array[0].Split(',');
            SpjIns = array2[0];
            SpjOut = array2[array2.Length - 1];
            if (array2.Length > 2)
            {
                SpjMid = array2[1];
            }
            else
            {
                SpjMid = array2[0];
            }
        }
        /// <summary>
        /// 设置完工形式
        /// </summary>
        private void SetWGFS()
        {
            string wGFS = EQiangMenu.Current.SPJ_WanGouFS;
            // Maps the menu's finishing text to a code from 0 to 6. Text matching no case leaves
            // WGFS unchanged.
            switch (wGFS)
            {
                case "样板双面墙脸":
                    WGFS = 1;
                    break;
                case "全站墙,全站脸":
                    WGFS = 0;
                    break;
                case "样板外墙脸":
                    WGFS = 2;
                    break;
                case "120#砖封墙,60#砖站砌":
                    WGFS = 3;
                    break;
                case "站脸,120#砖封墙,站脸":
                    WGFS = 4;
                    break;
                case "样板山墙脸":
                    WGFS = 5;
                    break;
                case "120砖封墙,60厘米砖站脸":
                    WGFS = 6;
                    break;
            }
            // Mode 3 (the lintel) needs a wall longer than 1500. For example, a 1200-long wall
            // falls back to mode 2, the single template face.
            if (WGFS == 3)
            {
                Vector3d vector3d = Ept - Spt;
                if (vector3d.Length <= 1500.0)
                {
                    WGFS = 2;
                }
            }
        }

        /// <summary>
        /// 双面墙脸和全站墙全站脸 的算法
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="vec"></param>
        /// <param name="hg1"></param>
        /// <param name="hg2"></param>
        private void BuildDoubleFace(Point3d pt1, Vector3d vec, int hg1, int hg2)
        {
            // Only mode 1 derives end-side flags from the left and right hg values. Mode 0 keeps
            // the constructor's 1/-1. The tests run in order, so 2 is caught first, then any other
            // value below 5 (including 0 and negatives), then 30, 40, 5, 6 and 7. For example, hg1
            // = 3 gives StartSideA -1 and StartSideB 1.
            if (WGFS == 1)
            {
                if (hg1 == 2)
                {
                    StartSideA = 1; StartSideB = -1;
                }
                else if (hg1 < 5)
                {
                    StartSideA = -1; StartSideB = 1;
                }
                else if (hg1 == 30)
                {
                    StartSideA = -2; StartSideB = -1;
                }
                else if (hg1 == 40)
                {
                    StartSideA = 1; StartSideB = 2;
                }
                else if (hg1 == 5)
                {
                    StartSideA = 0; StartSideB = 0;
                }
                else if (hg1 == 6)
                {
                    StartSideA = -1; StartSideB = -1;
                }
                else if (hg1 == 7)
                {
                    StartSideA = 1; StartSideB = 1;
                }

                //同理
                if (hg2 == 2)
                {
                    // Same table as above, applied to hg2 for the end side.
                    EndSideA = 1; EndSideB = -1;
                }
                else if (hg2 < 5)
                {
                    EndSideA = -1; EndSideB = 1;
                }
                else if (hg2 == 30)
                {
                    EndSideA = -2; EndSideB = -1;
                }
                else if (hg2 == 40)
                {
                    EndSideA = 1; EndSideB = 2;
                }
                else if (hg2 == 5)
                {
                    EndSideA = 0; EndSideB = 0;
                }
                else if (hg2 == 6)
                {
                    EndSideA = -1; EndSideB = -1;
                }
                else if (hg2 == 7)
                {
                    EndSideA = 1; EndSideB = 1;
                }
            }
            // Offset of each line from the centre line. For example, Qianghou 240 and Pianyi 0
            // give a first line at −120 and a last line at +120. When Paishu is over 2, a middle
            // line takes +120, num doubles to 240, and the last line moves out to +240.
            int num = Qianghou / 2 + Pianyi;
            //构造两条中线
            SteelShape SteelShape = new SteelShape(Spt.Add(vec * (double)(-num)), Ept.Add(vec * (double)(-num)), false);
            SteelShape SteelShape2 = null;
            if (Paishu > 2)
            {
                SteelShape2 = new SteelShape(Spt.Add(vec * (double)num), Ept.Add(vec * (double)num), false);
                num += num;
            }
            SteelShape steelShape = new SteelShape(Spt.Add(vec * (double)num), Ept.Add(vec * (double)num), false);
            // XData codes 3, 2 and 1 go to the first, middle and last lines. The middle line is
            // only passed to BuildBlock when Paishu is over 2, and is null otherwise.
            SteelShape.SetQiangXData(3, this);
            if (Paishu > 2)
            {
                SteelShape2.SetQiangXData(2, this);
            }
            steelShape.SetQiangXData(1, this);
            BuildBlock(pt1, SteelShape, steelShape, SteelShape2);
        }

        /// <summary>
        /// 样板墙脸算法
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="vec"></param>
        private void BuildTemplateFace(Point3d pt1, Vector3d vec)
        {
            // One line only, on the negative side at half-thickness plus Pianyi, with XData code
            // 1.
            int num = Qianghou / 2 + Pianyi;
            SteelShape SteelShape = new SteelShape(Spt.Add(vec * (double)(-num)), Ept.Add(vec * (double)(-num)), false);
            SteelShape.SetQiangXData(1, this);
            SteelShape steelShape = SteelShape;
            // For example, Qianghou 240 with CeBhc 25 gives 190.
            int num2 = Qianghou - CeBhc * 2;
            steelShape.Zwz = num2.ToString();
            // Builds "90,190;-3000,190" for a 3000-long line. The line length is cast to int and
            // negated.
            SteelShape.Ywz = string.Format("{0},{1};{2},{1}", 90, Qianghou - CeBhc * 2, -(int)SteelShape.Length);
            // These names all point at the same SteelShape, so the chained assignment sets both
            // RDbJT and LDbJT of that one line to "0,300,300".
            SteelShape SteelShape2 = SteelShape;
            SteelShape SteelShape3 = SteelShape;
            string ldbj;
            string ldbj2 = (ldbj = "0,300,300");
            SteelShape3.RDbJT = ldbj2;
            SteelShape2.LDbJT = ldbj;
            BuildBlock(pt1, SteelShape, null);
        }

        /// <summary>
        /// 站脸墙脸算法
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="vec"></param>
        private void BuildStandFace(Point3d pt1, Vector3d vec)
        {
            // Two lines at ±(half-thickness + Pianyi), with codes 3 and 1. A WGFS value above 6
            // only gets these two plain lines.
            int num = Qianghou / 2 + Pianyi;
            //构造两条中线
            SteelShape SteelShape = new SteelShape(Spt.Add(vec * (double)(-num)), Ept.Add(vec * (double)(-num)), false);
            SteelShape steelShape = new SteelShape(Spt.Add(vec * (double)num), Ept.Add(vec * (double)num), false);
            SteelShape.SetQiangXData(3, this);
            steelShape.SetQiangXData(1, this);
            int num2 = Qianghou - CeBhc * 2;
            if (WGFS == 4)
            {
                // The third placeholder is the text "200,300". With num2 190 the string becomes
                // "90,190;200,300,190". The other end of each line gets "0,300,300", and the
                // second line takes the mirror image with −90.
                SteelShape.SetEndData(string.Format("{0},{1};{2},{1}", 90, num2, "200,300"), "", true);
                SteelShape.SetEndData("0,300,300", "", false);
                steelShape.SetEndData("0,300,300", "", true);
                steelShape.SetEndData(string.Format("{0},{1};{2},{1}", -90, num2, "200,300"), "", false);
            }
            else if (WGFS == 5)
            {
                // Only one end of each line gets data: the first line with the flag true and a
                // positive length, the second with the flag false and the negated length. Each
                // also gets the matching RDbJT or LDbJT.
                SteelShape.SetEndData("" + num2, "0,300,300", true);
                SteelShape.RDbJT = "0,300,300";
                int num3 = -num2;
                steelShape.SetEndData(num3.ToString(), "0,300,300", false);
                steelShape.LDbJT = "0,300,300";
            }
            else if (WGFS == 6)
            {
                // Both ends of both lines get data. num2 is negated between the two lines, so the
                // second line gets −190 where the first gets 190.
                SteelShape.SetEndData("" + num2, "0,300,300", true);
                SteelShape.SetEndData("" + num2, "0,300,300", false);
                num2 = -num2;
                steelShape.SetEndData("" + num2, "0,300,300", true);
                steelShape.SetEndData("" + num2, "0,300,300", false);
            }
            BuildBlock(pt1, SteelShape, steelShape);
        }
        /// <summary>
        /// 封窗过梁算法
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="vec"></param>
        private void BuildLintel(Point3d pt1, Vector3d vec,bool ys)
        {
            // The default overhang depends on the wall length. Under 2000 it is 800, under 3500 it
            // is 1000, and otherwise 1500. For example, a 2500-long wall gets 1000.
            int L = 1500;//封顶长度初始值

            double slt = (Ept - Spt).Length;

            if(slt<2000)
            {
                L = 800;
            }
            else if (slt < 3500)
            {
                L = 1000;
            }

            // UXGWGCD remembers the last overhang for this object. It is seeded from L only while
            // it is still 0, and it becomes the prompt's default.
            if(UXGWGCD==0)
            {
                UXGWGCD=L;  
            }
                      
            // ys is the constructor's autoid. When it is true there are no prompts, and L stays at
            // the length-based default even if UXGWGCD holds another value.
            if (ys==false)
            {
                PromptIntegerOptions pio = new PromptIntegerOptions("封顶过梁挑出长度:");
                
                pio.DefaultValue= UXGWGCD;  
                PromptIntegerResult pir= Tools.WorkingEditor.GetInteger(pio);                
                
                if (pir.Status==Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    L= pir.Value;                   
                    UXGWGCD = L;
                }

                // The expression is only asked for while the shared EMenu.Current.Jtcd is shorter
                // than 3 characters. A cancelled prompt stores the default "[G]%cd", so later
                // lintels are not asked again.
                if (EMenu.Current.Jtcd.Length<3)
                {                    
                    PromptStringOptions pso = new PromptStringOptions("请输入过梁的表达式，挑出量的默认值是[G]%cd\r\n使用[G]替换过梁搭墙的长度,[G]后面的字符是挑出量表达式,在，D字符前面输入的数值是该过梁搭墙的长度");
                    pso.DefaultValue = "[G]%cd";
                    PromptResult psr = Tools.WorkingEditor.GetString(pso);
                    if (psr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        EMenu.Current.Jtcd = psr.StringResult;
                    }
                    else
                    {
                        EMenu.Current.Jtcd = pso.DefaultValue;
                    }                   
                }
            }

            var jsx = EMenu.Current.Jtcd;

            double kk = 0;

            // With "[G]", the first "D" plus 2–3 digits found in SpjIns replaces it (an empty
            // string if there is none) before Tools.CalcByJs runs. Without "[G]", a string
            // starting with a digit is cut to its leading arithmetic, so "250*2mm" evaluates
            // "250*2". Any other string leaves kk at 0.
            if (jsx.Contains("[G]"))
            {
                kk = Tools.CalcByJs(jsx.Replace("[G]", Regex.Match(SpjIns,@"D[0-9]{2,3}").Value));
            }
            else if(Regex.IsMatch(jsx, @"^[0-9]"))
            {
                kk = Tools.CalcByJs(Regex.Match(jsx, @"^\d+(\.\d+)?([\+\-\*/]\d+(\.\d+)?)*").Value);
            }

            int num = 0;
            num = Qianghou / 2 + Pianyi;
            // Unit vector along the wall, used to cut the two lines short of the opposite ends.
            Vector3d vec2 = (Ept - Spt).GetNormal();
            //构造两条中线
            Point3d point3d = Spt.Add(vec * (double)(-num) );
            // For example, slt 4000, L 1500 and kk 0: the first line runs on the −num side from 0
            // to 2500 along the wall. The second runs on the +num side from 1500 to 4000, so the
            // two overlap by 1000.
            Point3d b1= point3d.Add(vec2 * (slt - L + kk));           
            SteelShape SteelShape = new SteelShape(Spt.Add(vec * (double)(-num)), b1, false);
            point3d = Spt.Add(vec * (double)(num));
            Point3d a1= point3d.Add(vec2 * (L - kk));
            SteelShape SteelShape2 = new SteelShape(a1, Ept.Add(vec * (double)num), false);
            

            SteelShape.SetQiangXData(3, this);
            SteelShape2.SetQiangXData(1, this);
            // The free end of each line gets a bend of the wall's inner width with the negated
            // overhang: 90 at the first line's start and −90 at the second line's end.
            SteelShape.SetEndData(string.Format("{0},{1};{2},{1}", 90, Qianghou - CeBhc * 2, -L), "", true);
            SteelShape2.SetEndData(string.Format("{0},{1};{2},{1}", -90, Qianghou - CeBhc * 2, -L), "", false);
            BuildBlock(pt1, SteelShape, SteelShape2);
        }

        #endregion 以上水平洞构造函数

        /// <summary>
        /// 抓取数据定义表中，对应的直线，然后统计起来
        /// </summary>
        internal void CollectLines(Autodesk.AutoCAD.DatabaseServices.Transaction a, ArrayList b, QiangExport d, int e)
        {
            // Reads every Line in this block's definition and turns it into a quantity row
            // appended to b. e is the count per shape, used differently in each mode below.
            BlockTable blockTable = BlockTools.WorkingBlockTable(a);
            BlockTableRecord blockTableRecord = a.GetObject(blockTable[BlockRef.Name], OpenMode.ForRead) as BlockTableRecord;
            List<SteelShape> shapes = new List<SteelShape>();
            foreach (ObjectId objectId in blockTableRecord)
            {
                if (a.GetObject(objectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity is Line line)
                {
                    shapes.Add(new SteelShape(line, line.GetXDataForApplication(AutoDraw.AppName).AsArray()));
                }
            }
            if (shapes.Count > 0)
            {
                for (int i = 0; i < shapes.Count; i++)
                {
                    // In CJ mode, SL is replaced by SL1 when positive, and otherwise by e. Outside
                    // CJ mode, e is added to SL. When Paishu is over 3, lines whose SPJType
                    // contains "内侧" count Paishu − 2 times. For example, e 10, SL1 0 and Paishu 5
                    // in CJ mode give 30.
                    if (QiangJiSuan.CJ)
                    {
                        shapes[i].SL = ((shapes[i].SL1 > 0) ? shapes[i].SL1 : e);

                        if (Paishu > 3 && shapes[i].SPJType.Contains("内侧"))
                        {
                            shapes[i].SL *= Paishu - 2;
                        }
                    }
                    else if (Paishu > 3 && shapes[i].SPJType.Contains("内侧"))
                    {
                        shapes[i].SL += e * (Paishu - 2);
                    }
                    else
                    {
                        shapes[i].SL += e;
                    }
                }
                // Walks backwards so that RemoveAt never shifts an index not yet visited. Only
                // matches against the first shape are merged, with their SL added to it. Its BZ is
                // cut down to the part from '@' onward when '@' is not the first character.
                if (shapes.Count > 1)
                {
                    int num = shapes.Count - 1;
                    while (num > 0)
                    {
                        if (shapes[0].IsSameAs(shapes[num]))
                        {
                            shapes[0].SL += shapes[num].SL;
                            if (shapes[0].BZ.IndexOf('@') > 0)
                            {
                                shapes[0].BZ = shapes[0].BZ.Substring(shapes[0].BZ.IndexOf('@'));
                            }
                            shapes.RemoveAt(num);
                        }
                        num--;
                    }
                }
                // Every row gets groupCount = Multiple. Only the first row carries the number, for
                // example "3+A<2>" when Multiple is 2, or plain "3+A" when Multiple is 1.
                int num2 = 0;

                for (int i = 0; i < shapes.Count; i++)
                {
                    shapes[i].groupCount = Multiple;
                    if (num2 == 0)
                    {
                        shapes[i].BH = Number + ((Multiple > 1) ? ("<" + Multiple.ToString() + ">") : "");
                    }
                    shapes[i].AddToTable(b);
                    num2++;
                }
            }
        }
        public void addLaGou(ArrayList arrL, QiangExport form, List<Q_LiJin> lis)
        {
            // Builds one tie row from this object's LaGou and the rebar lines in lis. The form's
            // Text2 must parse as an int, because bz is Qianghou minus it, for example 240 − 40 =
            // 200.
            string v4 = form.Text2; Hashtable hashtable = new Hashtable();
            string b = this.LaGou;
            GangJinS d = new GangJinS(b);
            string laGouType = "";
            Hashtable table = hashtable;
            string key2 = "cd";
            string value2;
            // The cd factor is 0.9 normally, or 0.5 when IsSXLG is set. ToString follows the
            // current culture, so the decimal separator can vary.
            if (!QiangJiSuan.IsSXLG)
            {
                value2 = (1.0 - 2.0  * 0.05).ToString();
            }
            else
            {
                value2 =  (1-2* 0.25).ToString();
            }
            table.Add(key2, value2);
            // kd is the part of the LaGou rebar text before '@'.
            hashtable.Add("kd", d.ToString().Split('@')[0]);
            int num = 0;
            List<Point3d> list = new List<Point3d>();          

            // A line whose midpoint lies within 3 × SPJ_QiangHou of an already counted midpoint is
            // skipped, so near-duplicate lines count once. For example, with SPJ_QiangHou 240,
            // midpoints closer than 720 merge.
            for (int i = 0; i < lis.Count; i++)
            {
                bool flag = false;
                for (int j = 0; j < list.Count; j++)
                {
                    Vector3d v = list[j] - Tools.MidPoint(lis[i].Ept, lis[i].Spt);
                    if (v.Length < (double)(EQiangMenu.Current.SPJ_QiangHou * 3))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    num += CountLaGou(lis[i], QiangJiSuan.CJ, ref laGouType);
                    list.Add(Tools.MidPoint(lis[i].Ept, lis[i].Spt));
                }
            }
            // No ties counted means no row is added to arrL.
            if (num == 0)
            {
                return;
            }
            // The tie count is scaled by Multiple, the same factor CollectLines shows as "<n>".
            hashtable.Add("sl", num * Multiple);
            int[] array = new int[1] { Qianghou - int.Parse(v4) }; 
            string[] value = array.Select(a=>a.ToString()).ToArray();
            // LaGou must contain '@', otherwise index 1 does not exist. The suffix is the tie type
            // that CountLaGou wrote through its ref parameter.
            string str = b.Split('@')[1] + laGouType;
            hashtable.Add("bz", value);
            if (str!= "" )
            {
                hashtable.Add("lagou", str);
            }           
            hashtable.Add("bh", "hcl");
            arrL.Add(hashtable);
        }
        private int CountLaGou(Q_LiJin a, bool b, ref string d)
        {
            int result = 0;
            LaGouClass laGouClass = new LaGouClass(LaGou);
            double triShu, num;
            // Effective length: the line length plus 80, minus 2 × jj1. For example, 3000 with jj1
            // 0 gives 3080. CengGao acts as the height.
            triShu = (a.Ept - a.Spt).Length + 80.0 - (double)((2 * a.Jbz.jj1));
            num = CengGao;
            if (!laGouClass.IsMei)
            {
                d = "段拉";
                // Rows times columns. For example, triShu 3080, X 500, Y 600 and CengGao 3000 give
                // (round(6.16) + 1) × 5 = 35. Math.Round rounds midpoints to even by default.
                result = (int)Math.Round((Math.Round(triShu / (double)laGouClass.X) + 1.0) * (num / (double)laGouClass.Y));
            }
            else
            {
                d = "缝拉";
                // Staggered pattern: a full grid plus an offset grid shifted by half a spacing.
                // With the numbers above, the grid is 6 × 5 = 30. num3 is (3080 − 250)/500 = 5.66,
                // rounded up to 6. num4 is (3000 − 300)/600 = 4.5, rounded up to 5. The total is
                // 60.
                double num3 = (triShu - (double)laGouClass.X / 2.0) / (double)laGouClass.X;
                result = (int)(Math.Round(triShu / (double)laGouClass.X) * Math.Round(num / (double)laGouClass.Y));
                double num4 = (num - (double)laGouClass.Y / 2.0) / (double)laGouClass.Y;
                // A fraction rounds up. A negative result, such as −0.3 for a very short line, has
                // a non-positive remainder, so it reaches the second test and becomes 1.
                if (num3 % 1.0 > 0.0)
                {
                    num3 = (int)num3 + 1;
                }
                else if (num3 < 1.0)
                {
                    num3 = 1;
                }
                if (num4 % 1.0 > 0.0)
                {
                    num4 = (int)num4 + 1;
                }
                else if (num4 < 1.0)
                {
                    num4 = 1;
                }
                result += (int)(num3 * num4);
            }
            // In CJ mode the count is only the spacing count along the length. The tie type was
            // already written to d above.
            if (b)
            {
                result = (int)Math.Round(triShu / (double)laGouClass.X);
                return result;
            }
            return result;
        }
        /// <summary>
        /// 用于 扫描砌体中的门窗洞口 有扫描到说明 该直线处于洞口中，忽略计算
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        internal bool IsInOpening(Q_LiJin a)
        {
            // Gathers points from the opening-side lines, the base edge line (widened to the full
            // wall width) and polyline bounds. It then tests whether the midpoint of a lies
            // strictly inside their axis-aligned box, in drawing coordinates.
            Vector3d vecXAxis = Vector3d.XAxis;
            Point3dCollection pt3Coll = new Point3dCollection();
            // The document lock and the transaction are both released before the box is computed.
            // The transaction is never committed.
            Autodesk.AutoCAD.ApplicationServices.DocumentLock documentLocker = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument();
            Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction();
            try
            {
                BlockTable blockTable = BlockTools.WorkingBlockTable(transaction);
                BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[BlockRef.Name], OpenMode.ForWrite) as BlockTableRecord;
                // Block position minus definition origin moves the definition's points into
                // drawing space, and is applied to every collected point below.
                vecXAxis = BlockRef.Position - blockTableRecord.Origin;
                int num = 0;
                foreach (ObjectId item in blockTableRecord)
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity entity = transaction.GetObject(item, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    if (entity is Line)
                    {
                        SteelShape SteelShape = new SteelShape(entity as Line, (entity as Line).GetXDataForApplication(AutoDraw.AppName).AsArray());
                        int count = BlockRef.AttributeCollection.Count;
                        if (num == 0)
                        {
                            SteelShape.BH = Number.Replace('+', ' ');
                        }
                        if (SteelShape.SPJType.Contains("洞口左") || SteelShape.SPJType.Contains("窗下墙左"))
                        {
                            pt3Coll.Add(SteelShape.startPoint);
                            pt3Coll.Add(SteelShape.endPoint);
                        }
                        else if (SteelShape.SPJType.Contains("洞口右") || SteelShape.SPJType.Contains("窗下墙右"))
                        {
                            pt3Coll.Add(SteelShape.startPoint);
                            pt3Coll.Add(SteelShape.endPoint);
                        }
                        else if (SteelShape.SPJType == "墙体基础边线")
                        {
                            pt3Coll.Add(SteelShape.startPoint);
                            pt3Coll.Add(SteelShape.endPoint);
                            Vector3d vector3d2 = SteelShape.endPoint - SteelShape.startPoint;
                            vector3d2 = vector3d2.GetNormal();
                            Vector3d vector3d = vector3d2.RotateBy(-Math.PI / 2.0, Vector3d.ZAxis);
                            // The base edge line also adds its copy offset to the right (−90°
                            // turn) by Qianghou + 2 × Pianyi. For example, 240 + 2 × 10 = 260, so
                            // the box spans the full wall width.
                            pt3Coll.Add(SteelShape.startPoint.Add(vector3d * (double)(Qianghou + Pianyi * 2)));
                            pt3Coll.Add(SteelShape.endPoint.Add(vector3d * (double)(Qianghou + Pianyi * 2)));
                        }
                    }
                    else if (entity is Polyline)
                    {
                        // Only the extents of a polyline are used, not its vertices.
                        pt3Coll.Add((entity as Polyline).Bounds.Value.MinPoint);
                        pt3Coll.Add((entity as Polyline).Bounds.Value.MaxPoint);
                    }
                    num++;
                }
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }
            documentLocker.Dispose();
            // The box starts inverted. If no points were collected it stays inverted and the test
            // below returns false.
            double val = double.MaxValue;
            double val2 = double.MaxValue;
            double val3 = double.MinValue;
            double val4 = double.MinValue;
            for (int i = 0; i < pt3Coll.Count; i++)
            {
                Point3d point3d = pt3Coll[i];
                Point3d point3d2 = point3d.TransformBy(Matrix3d.Displacement(vecXAxis));
                if (val > point3d2.X)
                {
                    val = point3d2.X;
                }
                if (val2 > point3d2.Y)
                {
                    val2 = point3d2.Y;
                }
                if (val3 < point3d2.X)
                {
                    val3 = point3d2.X;
                }
                if (val4 < point3d2.Y)
                {
                    val4 = point3d2.Y;
                }
            }
            Point3d point3d3 = Tools.MidPoint(a.Spt, a.Ept);
            // Strict comparisons, so a midpoint lying exactly on the box edge counts as outside.
            if (point3d3.X > val && point3d3.Y > val2 && point3d3.X < val3 && point3d3.Y < val4)
            {
                return true;
            }
            return false;
        }
        internal bool IsSameAs(Q_SPJ a)
        {
            // Cheap field comparisons run first. The database is only opened when all of them
            // match.
            if (SpjIns != a.SpjIns || SpjMid != a.SpjMid || SpjOut != a.SpjOut)
            {
                return false;
            }
            if (Qianghou != a.Qianghou)
            {
                return false;
            }
            if (Paishu != a.Paishu || CengGao != a.CengGao || LaGou != a.LaGou)
            {
                return false;
            }

            Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction();

            try
            {
                // Block references are loaded from their ids on first use and cached on each
                // object.
                if (BlockRef == null)
                {
                    BlockRef = transaction.GetObject(BlockRefId, OpenMode.ForRead) as BlockReference;
                }
                if (a.BlockRef == null)
                {
                    a.BlockRef = transaction.GetObject(a.BlockRefId, OpenMode.ForRead) as BlockReference;
                }

                BlockTable blockTable = BlockTools.WorkingBlockTable(transaction);
                BlockTableRecord[] array = new BlockTableRecord[2];
                array[0] = transaction.GetObject(blockTable[BlockRef.Name], OpenMode.ForRead) as BlockTableRecord;
                array[1] = transaction.GetObject(blockTable[a.BlockRef.Name], OpenMode.ForRead) as BlockTableRecord;

                List<SteelShape>[] array2 = new List<SteelShape>[2];
                for (int i = 0; i < 2; i++)
                {
                    array2[i] = new List<SteelShape>();
                    foreach (ObjectId objectId in array[i])
                    {
                        if (transaction.GetObject(objectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity is Line line)
                        {
                            array2[i].Add(new SteelShape(line, line.GetXDataForApplication(AutoDraw.AppName).AsArray()));
                        }
                    }
                }
                // Lines are compared pairwise in the order the definitions enumerate them, so the
                // same lines in a different order compare unequal.
                if (array2[0].Count != array2[1].Count)
                {
                    return false;
                }
                for (int j = 0; j < array2[0].Count; j++)
                {
                    if (!array2[0][j].IsSameAs(array2[1][j]))
                    {
                        return false;
                    }
                }
                // LiJin entries are matched by index on Jbz, DS, JS, ShangJie and XiaCha. Lists of
                // different lengths compare unequal.
                if (LiJinList.Count == a.LiJinList.Count)
                {
                    for (int k = 0; k < LiJinList.Count; k++)
                    {
                        if (!LiJinList[k].Jbz.Equal(a.LiJinList[k].Jbz) || LiJinList[k].DS != a.LiJinList[k].DS || LiJinList[k].JS != a.LiJinList[k].JS || LiJinList[k].ShangJie != a.LiJinList[k].ShangJie || LiJinList[k].XiaCha != a.LiJinList[k].XiaCha)
                        {
                            return false;
                        }
                    }

                    return true;
                }
                return false;
            }
            finally
            {


                // Only reads happen here, and the transaction is disposed without a commit.
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }
        }

        #region 保持更改

        /// <summary>
        /// 更改所有直线的钢筋或备注
        /// </summary>
        internal void ChangeSteel(Autodesk.AutoCAD.DatabaseServices.Transaction a, int b, int d, GangJinS e,string f)
        {
            // Runs inside the caller's transaction. The caller must commit for the edits and the
            // UpdateXData call at the end to persist.
            BlockTable blockTable = BlockTools.WorkingBlockTable(a);
            BlockTableRecord blockTableRecord =a.GetObject(blockTable[this.BlockRef.Name], OpenMode.ForWrite) as BlockTableRecord;
            foreach (ObjectId objectId in blockTableRecord)
            {
                Autodesk.AutoCAD.DatabaseServices.Entity entity = a.GetObject(objectId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;
                Line line = entity as Line;
                if (line != null)
                {
                    ResultBuffer xDataForApplication = line.GetXDataForApplication(AutoDraw.AppName);
                    SteelShape SteelShape = new SteelShape(line, xDataForApplication.AsArray());

                    // A non-empty f switches from rebar mode to remark mode. "所有" clears the
                    // prefix, and any other f becomes it. "-jj1" and ",Djj2" are appended when
                    // those values are positive, so f "A" with 50 and 12 gives "A-50,D12".
                    if (f.Length>0)
                    {
                        SteelShape.BZ = ((!(f != "所有")) ? "" : f) + ((SteelShape.JbZj.jj1 > 0) ? ("-" + SteelShape.JbZj.jj1.ToString() + ((SteelShape.JbZj.jj2 > 0) ? (",D" + SteelShape.JbZj.jj2.ToString()) : "")) : "");                       
                        SteelShape.GetLine(false, -1);
                    }                    
                    else
                    {
                        // Rebar mode passes b, d and e to each line's UpdateRebar.
                        SteelShape.UpdateRebar(b, d, e);
                    }
                    
                }
                else
                {
                    Polyline polyline = entity as Polyline;
                    if (polyline != null)
                    {
                        ResultBuffer xDataForApplication2 = polyline.GetXDataForApplication(AutoDraw.AppName);
                        // Polylines always get the quantity update with b, d and e, even in remark
                        // mode.
                        new PolyLineShape(polyline, xDataForApplication2.AsArray()).UpdateQuantity(b, d, e);
                    }
                }
            }
            // After every entity is updated, the object's own XData is refreshed.
            UpdateXData(a);
        }
        /// <summary>
        /// 更新编号文字和直线颜色
        /// </summary>
        internal void UpdateTextAndColor(Autodesk.AutoCAD.DatabaseServices.Transaction a, string b, int d)
        {
            // Loads the reference for writing if it is not cached yet. Every DBText in the
            // definition gets the new number text b.
            if (BlockRef == null)
            {
                BlockRef = a.GetObject(BlockRefId, OpenMode.ForWrite) as BlockReference;
            }
            BlockTable blockTable = BlockTools.WorkingBlockTable(a);
            BlockTableRecord blockTableRecord = a.GetObject(blockTable[BlockRef.Name], OpenMode.ForWrite) as BlockTableRecord;
            foreach (ObjectId objectId in blockTableRecord)
            {
                Autodesk.AutoCAD.DatabaseServices.Entity entity = a.GetObject(objectId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;
                if (entity is DBText)
                {
                    (entity as DBText).TextString = b;
                }
                if (entity is Line)
                {
                    // A d of −1 is derived from the first Line's colour index mod 7, mapped 0→1,
                    // 1→2, 2→3, 3→4, 4→6, 5→6 and 6→1. For example, index 1 gives 2. Since d is
                    // overwritten, later lines reuse that same value.
                    if (d == -1)
                    {
                        d = entity.ColorIndex % 7;
                        switch (d)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 5:
                                d++;
                                break;
                            case 4:
                                d += 2;
                                break;
                            case 6:
                                d -= 5;
                                break;
                        }
                    }
                    // A d of −2 or less, or IsChangeColor 0, leaves colours alone. The cycling
                    // mode with d ≥ 0 sets the index. Every other case takes the drawing's current
                    // colour.
                    if (d > -2 && EMenu.Current.IsChangeColor != 0)
                    {
                        if (d > -1 && EMenu.Current.IsChangeColor == IsChangeColor.循环色)
                        {
                            entity.ColorIndex = d;
                        }
                        else
                        {
                            entity.Color = Tools.WorkingDocument.Database.Cecolor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 内外侧直线的数据互换
        /// </summary>
        internal void SwapInnerOuter(Autodesk.AutoCAD.DatabaseServices.Transaction a)
        {
            BlockTable blockTable = BlockTools.WorkingBlockTable(a);
            BlockTableRecord blockTableRecord = a.GetObject(blockTable[BlockRef.Name], OpenMode.ForWrite) as BlockTableRecord;
            foreach (ObjectId objectId in blockTableRecord)
            {
                Autodesk.AutoCAD.DatabaseServices.Entity entity = a.GetObject(objectId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;
                if (entity is Line)
                {
                    Line line = entity as Line;
                    ResultBuffer xDataForApplication = line.GetXDataForApplication(AutoDraw.AppName);
                    SteelShape SteelShape = new SteelShape(line, xDataForApplication.AsArray());
                    // XData item 18 holds the line's type text. The first line marked "墙外" or "外墙"
                    // is paired with the first line marked "墙内" or "内墙".
                    string str = (string)xDataForApplication.AsArray()[18].Value;
                    if (str.Contains("墙外") || str.Contains("外墙"))
                    {
                        foreach (ObjectId objectId2 in blockTableRecord)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Entity entity2 = a.GetObject(objectId2, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;
                            if (entity2 is Line)
                            {
                                Line line2 = entity2 as Line;
                                string text = (string)line2.GetXDataForApplication(AutoDraw.AppName).AsArray()[18].Value;
                                if (text.Contains("墙内") || text.Contains("内墙"))
                                {
                                    SteelShape SteelShape2 = new SteelShape(line2, line2.GetXDataForApplication(AutoDraw.AppName).AsArray());
                                    // A temporary GangJinS keeps the outer line's rebar before it
                                    // is overwritten, so all five values (SL, SL1, rebar, SPJType,
                                    // BZ) are truly exchanged.
                                    GangJinS v4 = new GangJinS();
                                    SteelShape.JbZj.CopyTo(v4);
                                    int num = SteelShape.SL;
                                    int sl1 = SteelShape.SL1;
                                    string sPJType = SteelShape.SPJType;
                                    string bz = SteelShape.BZ;
                                    SteelShape.SL = SteelShape2.SL;
                                    SteelShape.SL1 = SteelShape2.SL1;
                                    SteelShape2.JbZj.CopyTo(SteelShape.JbZj);
                                    SteelShape.SPJType = SteelShape2.SPJType;
                                    SteelShape.BZ = SteelShape2.BZ;
                                    SteelShape2.SL = num;
                                    SteelShape2.SL1 = sl1;
                                    v4.CopyTo(SteelShape2.JbZj);
                                    SteelShape2.SPJType = sPJType;
                                    SteelShape2.BZ = bz;
                                    SteelShape2.GetLine(false, -1);
                                    break;
                                }
                            }
                        }
                        // The outer line is rewritten even when no inner line was found, and only
                        // the first outer line is handled because of the break.
                        SteelShape.GetLine(false, -1);
                        break;
                    }
                }
            }
            UpdateXData(a);
        }
        /// <summary>
        /// 按字高设置更新直线和编号文字
        /// </summary>
        internal void ApplyZG(string a)
        {
            // Opens and commits its own transaction. a is a comma list whose first field is the
            // text height.
            Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction();
            try
            {
                BlockTable blockTable = BlockTools.WorkingBlockTable(transaction);
                BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[BlockRef.Name], OpenMode.ForWrite) as BlockTableRecord;
                foreach (ObjectId objectId in blockTableRecord)
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity entity = transaction.GetObject(objectId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    if (entity is Line)
                    {
                        Line line = entity as Line;
                        ResultBuffer xDataForApplication = line.GetXDataForApplication(AutoDraw.AppName);
                        SteelShape SteelShape = new SteelShape(line, xDataForApplication.AsArray());
                        SteelShape.SetTextHeight(a);
                        // Each line resets its text height from a and is redrawn with −2 as the
                        // second argument.
                        SteelShape.GetLine(false, -2);
                    }
                    else if (entity is DBText)
                    {
                        DBText dBText = entity as DBText;
                        string[] array = a.Split(',');
                        // Heights below 1 are clamped to 1, and text under 11 high is hidden. For
                        // example, "8,…" gives height 8 and the text is hidden.
                        dBText.Height = ((int.Parse(array[0]) > 1) ? int.Parse(array[0]) : 1);
                        if (dBText.Height < 11.0)
                        {
                            dBText.Visible = false;
                        }
                        else
                        {
                            dBText.Visible = true;
                        }
                    }
                }
                transaction.Commit();
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }
        }
        #endregion

        #region 编辑部分


        /// <summary>
        /// 整体墙加过梁添加夹点
        /// </summary>
        /// <param name="a"></param>
        internal void AddGrips(GripDataCollection a)
        {
            // Grips are built in drawing space from a read-only transaction that is never
            // committed. The document lock is released last.
            Autodesk.AutoCAD.ApplicationServices.DocumentLock documentLocker = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument();
            Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction();
            try
            {
                BlockTable blockTable = BlockTools.WorkingBlockTable(transaction);
                BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[BlockRef.Name], OpenMode.ForRead) as BlockTableRecord;
                // Index 0 is the overall label grip at TextPoint.
                EGrip grip = new EGrip("总的墙基定位点", "", TextPoint);
                grip.index = 0;
                a.Add(grip);
                foreach (ObjectId objectId in blockTableRecord)
                {
                    Autodesk.AutoCAD.DatabaseServices.Entity entity = transaction.GetObject(objectId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    if (entity is Line)
                    {
                        Line line = entity as Line;
                        TypedValue[] array = line.GetXDataForApplication(AutoDraw.AppName).AsArray();
                        string value = (string)array[18].Value;
                        // Moves each line's definition coordinates into drawing space before its
                        // grips are made.
                        Vector3d offst = BlockRef.Position - blockTableRecord.Origin;
                        SteelShape SteelShape = new SteelShape(line, array);
                        SteelShape.startPoint = SteelShape.startPoint.Add(offst);
                        SteelShape.endPoint = SteelShape.endPoint.Add(offst);
                        SteelShape.GetGrips(a);
                        // Besides the line's own grips, each line adds start and end grips plus a
                        // midpoint grip whose Direction runs along the line. All three carry the
                        // line's type text.
                        a.Add(new EGrip("上部急拉起点", value, SteelShape.startPoint));
                        a.Add(new EGrip("上部急拉终点", value, SteelShape.endPoint));
                        EGrip grip2 = new EGrip("挑出量的夹点", value, Tools.MidPoint(SteelShape.startPoint, SteelShape.endPoint));
                        grip2.Direction = (SteelShape.endPoint - SteelShape.startPoint).GetNormal();
                        a.Add(grip2);
                    }
                }
                Vector3d vector3d = LineVector.GetNormal();
                // The left normal (+90°) builds a rectangle of width Qianghou centred on Spt–Ept.
                // For example, 240 gives ±120, with the corners ordered around the outline.
                Vector3d vector3d2 = vector3d.RotateBy(Math.PI / 2.0, Vector3d.ZAxis);
                Point3dCollection point3dCollection = new Point3dCollection();
                point3dCollection.Add(Spt.Add(vector3d2 * (double)Qianghou / 2.0));
                point3dCollection.Add(Ept.Add(vector3d2 * (double)Qianghou / 2.0));
                point3dCollection.Add(Ept.Add(-vector3d2 * (double)Qianghou / 2.0));
                point3dCollection.Add(Spt.Add(-vector3d2 * (double)Qianghou / 2.0));
                EGrip item = new EGrip("墙基顶面多边形", "", Spt)
                {
                    pts = point3dCollection
                };
                a.Add(item);
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }
            documentLocker.Dispose();
        }

        /// <summary>
        /// 复制墙基数据到另一个对象
        /// </summary>
        /// <param name="a"></param>
        internal void CopyDataTo(Q_SPJ a)
        {
            // Copies only the table-derived data, and not geometry, Number, the block ids or
            // LiJinList. IsSameAs compares these same seven fields first.
            a.SpjIns = SpjIns;
            a.SpjOut = SpjOut;
            a.SpjMid = SpjMid;
            a.CengGao = CengGao;
            a.Qianghou = Qianghou;
            a.Paishu = Paishu;
            a.LaGou = LaGou;
        }
        #endregion

        /// <summary>
        /// 总的墙基点
        /// </summary>
        public Point3d TextPoint
        {
            get
            {
                // Walls pointing more than 90° from +X, or exactly straight down, flip num. This
                // keeps the label on one side: for a wall along +X or −X, the point lands 522
                // units toward +Y in the constructor's example, before TextVec is added.
                Vector3d normal = (Ept - Spt).GetNormal();
                int num = 1;
                double angleTo = normal.GetNormal().GetAngleTo(Vector3d.XAxis);
                if (angleTo > Math.PI / 2.0 || (angleTo == Math.PI / 2.0 && normal.GetNormal().Y < 0.0))
                {
                    num = -1;
                }
                Vector3d vector3d = normal.RotateBy(0.0 - Math.PI / 2.0, Vector3d.ZAxis);
                // The base point sits beyond the wall by half-thickness plus Pianyi plus the first
                // two ZgValues, and TextVec then moves it to where the user last placed it.
                return Tools.MidPoint(Spt, Ept).Add((double)num * vector3d * (double)(-(Qianghou / 2 + Pianyi + ZgValues[1] + ZgValues[0]))).Add(TextVec);
            }
            set
            {
                Vector3d normal = (Ept - Spt).GetNormal();
                Vector3d v = normal.RotateBy(0.0 - Math.PI / 2.0, Vector3d.ZAxis);
                int num = 1;
                double angleTo = normal.GetNormal().GetAngleTo(Vector3d.XAxis);
                if (angleTo > Math.PI / 2.0 || (angleTo == Math.PI / 2.0 && normal.GetNormal().Y < 0.0))
                {
                    num = -1;
                }                
                Point3d point3d = Tools.MidPoint(Spt, Ept).Add(num * v * (-(Qianghou / 2 + Pianyi + ZgValues[1] + ZgValues[0])));
                // Stores only the difference from the base point. The getter then returns exactly
                // the value set, for as long as Spt, Ept, Qianghou, Pianyi and ZgValues stay the
                // same.
                TextVec = value - point3d;
            }
        }
    }
}
