/*
 * Wraps one block that holds a text label and rebar lines carrying extended data. It can be read
 * from an existing block reference, or built from loose entities, a position and a label, then
 * turned into a block definition and inserted. The reading constructors fill BH, steels, cd_sum,
 * zj and jianju, which IsSameSteels then compares. The editing methods open the block definition
 * for write and change its entities; ReplaceTextAndBlock and ReplaceCover then swap the reference
 * for a clone. CreateBlock must run before InsertBlock, because InsertBlock inserts whatever BtrID
 * holds.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using System.Text.RegularExpressions;

namespace CADDraw.Shape
{
    public class JC_ChengTai
    {
        /// <summary>
        /// 匿名块ID
        /// </summary>
        public ObjectId BtrID;
        /// <summary>
        /// 匿名块内图元集合
        /// </summary>
        public List<Entity> Ents = new List<Entity>();
        /// <summary>
        /// 承台编号
        /// </summary>
        public string BH;
        /// <summary>
        /// 承台位置
        /// </summary>
        public Point3d Position;
        /// <summary>
        /// 参照对象
        /// </summary>
        public BlockReference mBr;

        /// <summary>
        /// Comma-separated setting string: GetText and ReplaceCover parse its first part as the
        /// text height. FillXData stores it as the third xdata value.
        /// </summary>
        public string ZG = "";

        /// <summary>
        /// Filled only by the transaction constructor, in the block definition's enumeration order.
        /// IsSameSteels pairs bars by this index.
        /// </summary>
        public List<SteelShape> steels = new List<SteelShape>();

        /// <summary>
        /// The digits after the first "H" in the label, or 0 if there are none; for example "A-H12"
        /// gives 12.
        /// </summary>
        public int bh_int;

        /// <summary>
        /// Total length of all rebar lines in the block.
        /// </summary>
        public double cd_sum;
        /// <summary>
        /// Taken from the first bar whose JbZj.zj1 is nonzero, cast to int so any fraction is
        /// dropped. jianju is taken from that same bar.
        /// </summary>
        public int zj;
        public int jianju;
        // Sort key of the renumbering (ToolCenter).
        public double JC_WIDTH;

        /// <summary>
        /// Leaves every field empty except ZG, which gets the current menu setting.
        /// </summary>
        public JC_ChengTai()
        {
            ZG = EMenu.Current.ZG.ZG;
        }

        /// <summary>
        /// Reads the block definition inside the caller's transaction. If the definition has
        /// several DBText entities, the last one enumerated sets BH, bh_int and Position.
        /// </summary>
        public JC_ChengTai(Transaction tr,BlockReference blo)
        {
            mBr = blo;
            BlockTableRecord btr = (tr.GetObject(BlockTools.WorkingBlockTable(tr)[blo.Name], OpenMode.ForWrite) as BlockTableRecord);
            foreach (ObjectId item in btr)
            {
                Entity en = (tr.GetObject(item, OpenMode.ForRead) as Entity);
                if (en is DBText text)
                {
                    BH = text.TextString;
                    Match m= Regex.Match(BH, @"H(?<GK>\d+)");
                    bh_int = m.Groups["GK"].Value.Length > 0 ? Convert.ToInt32(m.Groups["GK"].Value) : 0;
                    Position = text.Position;
                }
                else if(en is Line line)
                {
                    // Each line becomes a SteelShape built from its xdata under AutoDraw.AppName.
                    SteelShape ss = new SteelShape(line, line.GetXDataForApplication(AutoDraw.AppName).AsArray());
                    steels.Add(ss);
                    cd_sum += line.Length;
                    // zj stays 0 until some bar reports a nonzero first diameter, so later bars
                    // are tried in turn.
                    if (zj == 0)
                    {
                        zj =(int)ss.JbZj.zj1;
                        jianju = ss.JbZj.jj1;
                    }
                }
            }
        }
        /// <summary>
        /// Reads only the label here. The transaction is disposed without a commit, so nothing is
        /// written back.
        /// </summary>
        public JC_ChengTai(BlockReference blo,TypedValue[] xData)
        {
            mBr = blo;
            using (Transaction tr = Tools.WorkingTransaction())
            {
                BlockTable bt = BlockTools.WorkingBlockTable(tr);
                BlockTableRecord btr = (tr.GetObject(bt[mBr.Name], OpenMode.ForWrite) as BlockTableRecord);
                foreach (ObjectId item in btr)
                {
                    Entity en = (tr.GetObject(item, OpenMode.ForRead) as Entity);
                    if (en is DBText)
                    {
                        BH = (en as DBText).TextString;
                    }
                }
            }
            // Matches the layout written by FillXData (app name, integer, ZG): with three or more
            // values the third one is ZG. Otherwise the current menu setting is used.
            if(xData.Length>2)
            {    
                ZG = (string)xData[2].Value;
            }
            else
            {
                ZG =  EMenu.Current.ZG.ZG;
            }
        }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="e">集合</param>
        /// <param name="pt">承台位置</param>
        /// <param name="bh">承台编号</param>
        public JC_ChengTai(List<Entity> e,Point3d pt,string bh)
        {
            Position   = pt;
            Ents       = e;
            BH         = bh;

            ZG = EMenu.Current.ZG.ZG;
        }
        /// <summary>
        /// 钢筋数量之间发送改变判断条件
        /// </summary>
        /// <param name="cs"></param>
        /// <returns></returns>
        internal bool IsSameSteels(JC_ChengTai cs)
        {
            // Quick rejects: a different bar count, total lengths more than 10 apart, or a
            // different diameter.
            if (steels.Count != cs.steels.Count||Math.Abs(cd_sum-cs.cd_sum)>10||zj!=cs.zj)
            {
                return false;
            }
            for (int i = 0; i < steels.Count; i++)
            {
                SteelShape steelShape = cs.steels[i];
                // Both lengths are rounded with this cap's QZ before comparing, so a difference
                // above 10 after rounding counts as a change. Bar spec and quantity must also
                // match.
                if (Math.Abs(Tools.ceiling(steels[i].Length, steels[i].QZ) - Tools.ceiling(steelShape.Length, steels[i].QZ)) >10 ||
                    !steels[i].JbZj.Equal(steelShape.JbZj)||
                    steels[i].SL != steelShape.SL)
                {
                    return false;
                }

                // The two end values may be swapped: (a, b) matches (b, a), but (a, b) against (a,
                // c) fails.
                if (steels[i].Zwz != steelShape.Zwz || steels[i].Ywz != steelShape.Ywz)
                {
                    if (steels[i].Zwz != steelShape.Ywz || steels[i].Ywz != steelShape.Zwz)
                    {
                        return false;
                    }
                }

                // Joints must match in count, and pairwise by index in both distance and type.
                if (steels[i].JieTous.Count != steelShape.JieTous.Count)
                {
                    return false;
                }
                if (steelShape.JieTous.Count > 0)
                {
                    for (int j = 0; j < steelShape.JieTous.Count; j++)
                    {
                        if (steelShape.JieTous[j].Distance != steels[i].JieTous[j].Distance || steelShape.JieTous[j].Type != steels[i].JieTous[j].Type)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 创建匿名块
        /// </summary>
        /// <returns></returns>
        internal ObjectId CreateBlock()
        {
            // The entities in Ents are moved in place by minus Position, so the block's origin is
            // Position. Afterwards Ents holds coordinates relative to that point.
            using (Transaction tr = Tools.WorkingTransaction())
            {
                foreach (var item in Ents)
                {
                    item.TransformBy(Matrix3d.Displacement(-Position.GetAsVector()));
                }
                BtrID = BlockTools.AddBlockTableRecord(Tools.WorkingDatabase, tr, Ents);
                tr.Commit();
            }
            return BtrID;
        }
        /// <summary>
        /// 获取承台xdata
        /// </summary>
        /// <param name="bs"></param>
        internal void FillXData(List<TypedValue> bs)
        {
            // Three values in a fixed order. The constructor that takes xData reads index 2 back
            // as ZG.
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, 6));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, ZG));
        }
        /// <summary>
        /// 插入参照块
        /// </summary>
        /// <returns></returns>
        internal ObjectId InsertBlock()
        {
            ObjectId bid = ObjectId.Null;
            using (Transaction tr = Tools.WorkingTransaction())
            {
                // Inserts BtrID into the current space at Position on the layer
                // AutoDraw.LayerName_CT. The "BianHao" value is the current label with "LX-" and
                // "承台单元_" removed, so "LX-A1" becomes "A1".
                ObjectId layoutId = Tools.WorkingDatabase.CurrentSpaceId;

                List<TypedValue> typedValues = new List<TypedValue>();
                FillXData(typedValues);
                ResultBuffer resultBuffer = new ResultBuffer(typedValues.ToArray());
                Dictionary<string, string> dic = new Dictionary<string, string>
                {
                    { "BianHao",EFaBan.Current.BianHao_CT.Replace("LX-","").Replace("承台单元_","") }
                };
                bid = BlockTools.InsertBlockReference(layoutId, tr, AutoDraw.LayerName_CT, BtrID, Position, resultBuffer, dic);
                tr.Commit();
            }
            return bid;
        }

        /// <summary>
        /// 替换文字并且更换匿名块
        /// </summary>
        /// <param name="tr"></param>
        /// <param name="v"></param>
        internal void ReplaceTextAndBlock(Transaction tr,int v)
        {
            // Runs in the caller's transaction, which must be committed for the changes to stay.
            // Every DBText in the definition gets BH.
            BlockTable bt = BlockTools.WorkingBlockTable(tr);          
            BlockTableRecord btr = (tr.GetObject(bt[mBr.Name], OpenMode.ForWrite) as BlockTableRecord);
            foreach (ObjectId item in btr)
            {
                Entity en = (tr.GetObject(item, OpenMode.ForWrite) as Entity);
                if (en is DBText)
                {
                    (en as DBText).TextString = BH;
                }
                // Color handling: in cycle mode with v >= 0, the color index v is used. Any other
                // mode except 不改变 uses the drawing's current color. 不改变 leaves colors as they are.
                if(EMenu.Current.IsChangeColor!= IsChangeColor.不改变)
                {
                    if (v > -1&& EMenu.Current.IsChangeColor == IsChangeColor.循环色)
                        en.ColorIndex = v;
                    else
                        en.Color = Tools.WorkingDocument.Database.Cecolor;
                }
            }
            // A clone of the reference is added on LayerName_CT and the original is erased, so the
            // object id of the reference changes.
            BlockReference br = this.mBr.Clone() as BlockReference;
            Tools.AddEntity(tr, br, AutoDraw.LayerName_CT);
            this.mBr.Erase();
        }
        /// <summary>
        /// 汇总该承台中的钢筋并插入到指定点
        /// </summary>
        /// <param name="steels"></param>
        /// <returns></returns>
        internal bool DrawSteelList(List<SteelShape> steels)
        {
            try
            {
                using (Transaction tr = Tools.WorkingTransaction())
                {
                    for (int i = 0; i < steels.Count; i++)
                    {
                        // Each bar's line is rotated about its midpoint by minus its angle so it
                        // lies along the X axis. The SteelShape is then rebuilt from it with
                        // Position 0. This replaces the elements of the caller's list.
                        Line temp = steels[i].GetLine(false, -2);
                        var v2 = Tools.ToVector2d(temp.Delta);
                        Matrix3d m = Matrix3d.Rotation(-v2.Angle, Vector3d.ZAxis, Tools.MidPoint(temp.StartPoint, temp.EndPoint));
                        temp.TransformBy(m);
                        steels[i] = new SteelShape(temp, temp.XData.AsArray());
                        steels[i].Position = 0;
                    }

                    List<List<SteelShape>> SGS = new List<List<SteelShape>>();
                    // Only bars whose number starts with 'Z' or 'Y' are listed; any other bar is
                    // left out.
                    SGS.Add(steels.FindAll(t => t.BH[0] == 'Z')); // SetFaBanXData numbers the X bars ZBH
                    SGS.Add(steels.FindAll(t => t.BH[0] == 'Y'));
                    for (int i = 0; i < 2; i++)
                    {
                        // After sorting by length, the loop walks backwards. Each bar that
                        // IsSameAs its shorter neighbour adds its quantity to that neighbour and
                        // is removed. Two equal 1000-long bars with SL 2 and 3 become one bar with
                        // SL 5.
                        SGS[i].Sort((a, b) => { return a.Length.CompareTo(b.Length); });
                        for (int j = SGS[i].Count - 1; j > 0; j--)
                        {
                            if (SGS[i][j].IsSameAs(SGS[i][j - 1]))
                            {
                                SGS[i][j - 1].SL += SGS[i][j].SL;
                                SGS[i].RemoveAt(j);
                            }
                        }
                    }

                    // If the user cancels or picks nothing, the method returns false and the
                    // transaction is disposed uncommitted.
                    var pt_res = Tools.WorkingEditor.GetPoint(new PromptPointOptions("\n选取插入点") { AllowNone = true });
                    if (pt_res.Status != PromptStatus.OK)
                    {
                        return false;
                    }

                    List<Entity> lines = new List<Entity>();
                    var t = GetText(EFaBan.Current.BianHao_CT.Replace("LX-", "").Replace("承台单元_", ""), pt_res.Value);
                    lines.Add(t);
                    // k runs on across both groups, so each bar lands on its own row.
                    int k = 1;
                    for (int i = 0; i < 2; i++)
                    {
                        for (int j = 0; j < SGS[i].Count; j++)
                        {
                            // The Z group is renumbered X1#, X2#, … and the Y group Y1#, Y2#, …
                            SGS[i][j].BH = (i == 0 ? "X" : "Y") + (j + 1).ToString() + "#";
                            Vector3d v = pt_res.Value - SGS[i][j].startPoint;
                            // Each bar is moved so its start point lands 550·k below the picked
                            // point. The first X bar is 550 below, and with two X bars the first Y
                            // bar is 1650 below.
                            Matrix3d m = Matrix3d.Displacement(v.Add(-Vector3d.YAxis * 550 * k));
                            Line ss = SGS[i][j].GetLine(false, -2);
                            ss.TransformBy(m);
                            lines.Add(ss);
                            k++;
                        }
                    }
                    // The label and bars become a new instance whose block is created and inserted
                    // through CreateBlock and InsertBlock, each in its own transaction.
                    JC_ChengTai jC_ChengTai = new JC_ChengTai(lines, pt_res.Value, t.TextString);
                    jC_ChengTai.CreateBlock();
                    jC_ChengTai.InsertBlock();
                    tr.Commit();
                }
                return true;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 创建单行文本
        /// </summary>
        /// <param name="info"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        private DBText GetText(string info, Point3d v)
        {
            try
            {
                var t = new DBText();
                t.TextString = info;
                // The height is the first comma part of ZG, with anything at or below 0 raised to
                // 1: "300,25" gives 300, "0" gives 1. A parse failure is shown and null is
                // returned.
                int height = int.Parse(ZG.Split(new char[] { ',' })[0]);
                t.Height = height <= 0 ? 1 : height;
                t.Position = v;
                t.ColorIndex = 1;
                t.VerticalMode = TextVerticalMode.TextTop;
                t.HorizontalMode = TextHorizontalMode.TextLeft;
                // With top-left justification the text is placed by AlignmentPoint, so it is set
                // to the same point as Position.
                t.AlignmentPoint = t.Position;
                return t;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + ex.Source);
                return null;
            }
        }
        /// <summary>
        /// 替换钢筋的保护层厚度
        /// </summary>
        /// <param name="v2"></param>
        internal void ReplaceCover(string v2)
        {
            // Works in its own transaction and commits it at the end.
            using (Transaction tr = Tools.WorkingTransaction())
            {
                BlockTable bt = BlockTools.WorkingBlockTable(tr);
                BlockTableRecord btr = (tr.GetObject(bt[mBr.Name], OpenMode.ForWrite) as BlockTableRecord);
                foreach (ObjectId item in btr)
                {
                    Entity en = (tr.GetObject(item, OpenMode.ForWrite) as Entity);
                    DBObject db;
                    if (en is Line line)
                    {
                        db = line as DBObject;
                        ResultBuffer dataBuffer = db.GetXDataForApplication(AutoDraw.AppName);
                        // Each rebar line is wrapped as a SteelShape, given the new value through
                        // SetTextHeight, and regenerated with GetLine(false, -2).
                        SteelShape ss = new SteelShape(line, dataBuffer.AsArray());
                        ss.SetTextHeight(v2);
                        ss.GetLine(false, -2);
                    }
                    else if (en is DBText)
                    {
                        db = en as DBText;
                        // ZG takes the new string, and the label height comes straight from its
                        // first comma part, with no lower limit and no parse guard here.
                        ZG = v2;
                        string[] S = ZG.Split(new char[] { ',' });
                        (db as DBText).Height = int.Parse(S[0]);
                    }
                }
                // Swaps the reference for a clone on LayerName_CT, as ReplaceTextAndBlock does.
                BlockReference br = this.mBr.Clone() as BlockReference;
                Tools.AddEntity(tr, br, AutoDraw.LayerName_CT);
                this.mBr.Erase();
                tr.Commit();
            }
        }
        /// <summary>
        /// 替换配筋信息，钢筋配置及其主筋信息
        /// </summary>
        /// <param name="v"></param>
        /// <param name="gangJinAdd"></param>
        /// <param name="tr"></param>
        internal void ReplaceReinforcement(int v, GangJinS gangJinAdd, Transaction tr)
        {
            // Runs in the caller's transaction. Each rebar line gets UpdateRebar(v, 0, gangJinAdd)
            // through its SteelShape, and the reference's xdata is then rewritten.
            BlockTable bt = BlockTools.WorkingBlockTable(tr);
            BlockTableRecord btr = (tr.GetObject(bt[mBr.Name], OpenMode.ForWrite) as BlockTableRecord);
            foreach (ObjectId item in btr)
            {
                Entity en = (tr.GetObject(item, OpenMode.ForWrite) as Entity);
                DBObject db;
                if (en is Line line)
                {
                    db = line as DBObject;
                    ResultBuffer dataBuffer = db.GetXDataForApplication(AutoDraw.AppName);
                    SteelShape ss = new SteelShape(line, dataBuffer.AsArray());
                    ss.UpdateRebar(v, 0, gangJinAdd);
                }
            }
            UpdateXData();
        }
        /// <summary>
        /// 替换块上xdata
        /// </summary>
        internal void UpdateXData()
        {
            // Does nothing when the instance was not built from a block reference.
            if (mBr == null)
            {
                return;
            }
            List<TypedValue> typedValues = new List<TypedValue>();
            FillXData(typedValues);
            ResultBuffer resultBuffer = new ResultBuffer(typedValues.ToArray());
            // The reference's xdata for the app is set to the three values from FillXData, so a
            // changed ZG is saved with it.
            mBr.XData = resultBuffer;
        }
    }
}
