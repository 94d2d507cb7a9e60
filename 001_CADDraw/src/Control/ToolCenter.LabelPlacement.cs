/*
 * Implements AutoCAD commands that move the dimension or label position on the program's own
 * drawing objects and break those objects down into plain entities. An object belongs to the
 * program when it carries XData registered under AutoDraw.AppName, and the short at index 1 of
 * that XData is a type code. Each command casts the entity and uses this code to choose a shape
 * class (SteelShape, PolyLineShape, Q_LiJin and others), which rebuilds the geometry or collects
 * replacement entities. The palette mouse handlers only queue command strings on the working
 * document, so the real work runs later as a command. All edits happen inside a transaction from
 * Tools.WorkingTransaction and take effect only when that transaction is committed.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using AcAp = Autodesk.AutoCAD.ApplicationServices;
using AcG = Autodesk.AutoCAD.Geometry;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcEd = Autodesk.AutoCAD.EditorInput;
using AcBr = Autodesk.AutoCAD.BoundaryRepresentation;
using CADDraw;
using CADDraw.Tool;
using CADDraw.Shape;
using CADDraw.Attributes;
using CADDraw.MoBan;
using CADDraw.DrawRule;
namespace CADDraw.Control
{
    /// <summary>
    /// 工具中心。所有支撑结构相关的工具都在此控件中实现。
    /// </summary>
    public partial class ToolCenter : UserControl
    {
        #region 类事件处理

        /// <summary>
        /// Runs on every mouse-move event over the picture box, so a command string is queued again
        /// each time the pointer moves; only a held right button selects the right-button string,
        /// and a move with no button pressed takes the left-button string.
        /// </summary>
        private void pictureBoxT_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Tools.WorkingDocument.SendStringToExecute(EditorLocale.strMouseRight, false, false, false);
            }
            else
            {
                Tools.WorkingDocument.SendStringToExecute(EditorLocale.strMouseLeft, false, false, false);
            }

        }
        #endregion

        #region 水平垂直标注

        /// <summary>
        /// 水平垂直标注
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("YDWZ1")]
        public void YDWZ1()
        {
            // SetRejectMessage has to be called before AddAllowedClass, which AutoCAD requires;
            // the true argument asks for an exact class match, so only plain lines, polylines and
            // block references can be picked.
            AcEd.PromptEntityOptions peo = new AcEd.PromptEntityOptions(CommandCollect.YDWZKS);
            peo.SetRejectMessage(CommandCollect.YDSJLX);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Line), true);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
            peo.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.BlockReference), true);

            AcEd.PromptEntityResult per = Tools.WorkingEditor.GetEntity(peo);
            // On cancel or any status other than OK the command ends here, before the document is
            // locked or a transaction is opened, and no follow-up command string is queued.
            if (per.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                return;

            Tools.WorkingDocument.LockDocument();
            using (AcDb.Transaction mTransaction = Tools.WorkingTransaction())
            {
                //获取被选择的对象
                AcDb.Entity ent = per.ObjectId.GetObject(AcDb.OpenMode.ForWrite) as AcDb.Entity;
                // Entities without this application's XData skip every branch, so the transaction
                // is disposed without a commit and nothing changes. Index 0 of the XData array
                // holds the registered application name, so index 1 is the first value the program
                // stored.
                AcDb.ResultBuffer rb = ent.GetXDataForApplication(AutoDraw.AppName);
                if (rb != null)
                {
                    //取XData数据
                    TypedValue[] Datas = rb.AsArray();
                    // The type code decides the branch together with the entity class; code 6
                    // appears for both lines and block references, and the cast below tells them
                    // apart. The branches exclude each other, so at most one of them commits.
                    short sType = (short)Datas[1].Value;
                    AcDb.Line lineSelected = ent as AcDb.Line;
                    //钢构件形状编辑
                    if (lineSelected != null && (sType == 1 || sType == 6 || sType == 13 || sType == 14))
                    {
                        SteelShape beam = new SteelShape(lineSelected, Datas);

                        // The new position is the distance from the member's midpoint to the
                        // picked point minus half its length, truncated to int. For example, a
                        // member 1000 long picked 800 from its midpoint gives 800 - 500 = 300;
                        // picked 200 from the midpoint it gives -300, so a negative value means
                        // the pick lay inside the member's span.
                        beam.Position = (int)((Tools.MidPoint(beam.startPoint, beam.endPoint) - per.PickedPoint).Length - beam.Length / 2d);
                        beam.GetLine(false, -2);
                        //提交事务
                        mTransaction.Commit();
                    }
                    //厚度为25的立筋处理
                    AcDb.Line orignLine = ent as AcDb.Line;
                    if (orignLine != null && sType == 4)
                    {
                        Q_LiJin w = new Q_LiJin(orignLine, Datas);
                        Point3d m = Tools.MidPoint(w.Spt, w.Ept);
                        // The offset is accepted only when the pick is closer to the bar's
                        // midpoint than the bar's full length. For a bar 600 long, a pick 400 from
                        // the midpoint is stored, while a pick 700 away is ignored but the
                        // transaction still commits.
                        double dPickedDis = (per.PickedPoint - m).Length;
                        double dDis = (w.Spt - w.Ept).Length;
                        if (dPickedDis < dDis)
                        {
                            // The stored offset is the full vector from the midpoint to the picked
                            // point, not only its length.
                            w.to = per.PickedPoint - m;
                            w.SaveXData();//保存修改
                        }
                        //提交事务
                        mTransaction.Commit();

                    }
                    //多边形钢构对象
                    AcDb.Polyline pline = ent as AcDb.Polyline;
                    if (pline != null && sType == 17)
                    {
                        PolyLineShape beam = new PolyLineShape(pline, Datas);
                        // Uses the same midpoint-minus-half-length rule as the straight member
                        // above, applied to the polyline's start and end points.
                        beam.Position = (int)((Tools.MidPoint(beam.startPoint, beam.endPoint) - per.PickedPoint).Length - beam.Length / 2d);
                        beam.GetLine(false, -2);
                        //提交事务
                        mTransaction.Commit();
                    }
                    //顶埋件和牛腿
                    AcDb.BlockReference br = ent as AcDb.BlockReference;
                    if (br is AcDb.BlockReference && (sType == 3 || sType == 6))
                    {


                        Q_SPJ pHBProp = null;
                        JC_ChengTai pHBPropDD = null;
                        AcDb.BlockReference OldBlock = null;

                        // Only one of the two wrappers is created, matching the type code; the
                        // later UpdateXData call chooses between them with the same code.
                        if (sType == 3)
                        {

                            //初始化块参照对象
                            pHBProp = new Q_SPJ(br, Datas);
                            //获得主基线对象
                            OldBlock = pHBProp.BlockRef;
                        }

                        if (sType == 6)
                        {
                            pHBPropDD = new JC_ChengTai(br, Datas);
                            OldBlock = pHBPropDD.mBr;

                        }

                        //修改参数并且重新绘图
                        //获取插入块的偏移量
                        if (OldBlock != null)
                        {

                            AcDb.BlockTable bt = BlockTools.WorkingBlockTable(mTransaction);
                            // The block definition is looked up by the reference's name. moveVect
                            // is the offset from the definition origin to the insertion point, and
                            // the lines inside the definition are shifted by it to compare them
                            // with the world-space pick.
                            AcDb.BlockTableRecord blockDef = mTransaction.GetObject(((AcDb.SymbolTable)bt)[OldBlock.Name], AcDb.OpenMode.ForRead) as AcDb.BlockTableRecord;
                            Vector3d moveVect = OldBlock.Position - blockDef.Origin;

                            //循环主基线图块
                            foreach (AcDb.ObjectId id in blockDef)
                            {
                                AcDb.Entity obj = mTransaction.GetObject(id, AcDb.OpenMode.ForWrite) as AcDb.Entity;
                                if (obj is AcDb.Line)
                                {
                                    AcDb.Line lineInBlock = obj as AcDb.Line;
                                    AcDb.ResultBuffer buff = lineInBlock.GetXDataForApplication(AutoDraw.AppName);
                                    // Each line inside the definition is read as a steel member
                                    // from its own XData.
                                    SteelShape beamInBlock = new SteelShape(lineInBlock, buff.AsArray());



                                    // The test segment runs from the member's midpoint to its end
                                    // point, so only the end half of each member is hit-tested.
                                    LineSegment2d lineSeg = new LineSegment2d(Tools.ToPoint2d(Tools.MidPoint(beamInBlock.startPoint, beamInBlock.endPoint) + moveVect), Tools.ToPoint2d(beamInBlock.endPoint + moveVect));
                                    //点到线的距离小于50就修改参数
                                    double d = lineSeg.GetDistanceTo(Tools.ToPoint2d(per.PickedPoint));
                                    // A pick within 50 drawing units of that half segment selects
                                    // the member. The first match is updated, the owning object's
                                    // XData is rewritten, the transaction commits and the loop
                                    // stops, so one click changes at most one member.
                                    if (Math.Abs(d) < 50)
                                    {
                                        // Uses the same position formula as above, with the
                                        // midpoint first shifted into world space by moveVect.
                                        beamInBlock.Position = (int)((Tools.MidPoint(beamInBlock.startPoint, beamInBlock.endPoint) + moveVect - per.PickedPoint).Length - beamInBlock.Length / 2d);
                                        beamInBlock.GetLine(false, -2);

                                        if (sType == 3)
                                        {
                                            //设置参数并重绘
                                            pHBProp.UpdateXData(mTransaction);
                                        }
                                        else
                                        {
                                            pHBPropDD.UpdateXData();
                                        }
                                        //提交事务
                                        mTransaction.Commit();
                                        break;
                                    }

                                }
                            }
                        }
                    }
                }
            }
            // Queued after every path that got past the entity prompt, including the paths where
            // no branch matched.
            Tools.WorkingDocument.SendStringToExecute(EditorLocale.strFirepoint, false, false, false);
        }
        #endregion
        #region 统一修改标注

        /// <summary>
        /// 修改单个标注值
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("YDWZ")]
        public void YDWZ()
        {
            // Asks for one shift amount, with 700 as the default, that is applied to every object
            // chosen in the rounds below.
            AcEd.PromptIntegerOptions pio = new AcEd.PromptIntegerOptions(CommandCollect.YDPLSLKS);
            pio.DefaultValue = 700;
            int SS = Tools.WorkingEditor.GetInteger(pio).Value;

            //修妥范围值
            if (SS > 2000)
                SS = 1500;
            else if (SS < -2000)
                SS = -1500;

            // Repeats selection rounds with the same amount until the user cancels or the prompt
            // returns any status other than OK. Each round commits its own transaction, so earlier
            // rounds stay applied when a later one is cancelled.
            while (true)
            {
                //选择模式构建
                AcEd.SelectionFilter Filter = new AcEd.SelectionFilter(
                    new TypedValue[] { new TypedValue((int)AcDb.DxfCode.ExtendedDataRegAppName, AutoDraw.AppName) });

                AcEd.PromptSelectionOptions pso = new AcEd.PromptSelectionOptions();

                // The prompt shows the current shift amount so the user can see what each round
                // will add.
                pso.MessageForAdding = CommandCollect.XZSJLX + SS.ToString() + CommandCollect.YDPLXTINF;


                AcEd.PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(pso, Filter);

                if (psr.Status != AcEd.PromptStatus.OK)
                    break;

                AcEd.SelectionSet set = psr.Value;
                // An empty selection ends the whole command rather than just this round.
                if (set.Count == 0)
                    return;

                using (AcDb.Transaction mTransaction = Tools.WorkingTransaction())
                {

                    //循环每个对象
                    for (int i = 0; i < set.Count; i++)
                    {
                        AcDb.DBObject obj = mTransaction.GetObject(set[i].ObjectId, AcDb.OpenMode.ForWrite);
                        AcDb.ResultBuffer rb = obj.GetXDataForApplication(AutoDraw.AppName);
                        if (rb != null)
                        {
                            //取XData数据
                            TypedValue[] Datas = rb.AsArray();
                            short sType = (short)Datas[1].Value;
                            AcDb.Line line = obj as AcDb.Line;
                            //钢构件形状编辑
                            if (line != null && (sType == 1 || sType == 6 || sType == 13 || sType == 14))
                            {
                                SteelShape beam = new SteelShape(line, Datas);

                                // The shift is added to the stored position, so selecting the same
                                // member in two rounds moves it twice; the continue skips the
                                // remaining type checks for this object.
                                beam.Position += SS;
                                beam.GetLine(false, -2);
                                continue;
                            }
                            //厚度为25的立筋处理
                            if (obj is AcDb.Line)
                            {
                                if (sType == 4)
                                {
                                    Q_LiJin w = new Q_LiJin(obj as AcDb.Line, Datas);
                                    // m is the label's current location, the bar's midpoint plus
                                    // its stored offset. Eptr - m equals the unit vector from Spt
                                    // to Ept times SS, so the offset grows by SS along the bar;
                                    // for a bar along +X with offset (100,0,0) and SS = 700 the
                                    // offset becomes (800,0,0).
                                    Point3d m = Tools.MidPoint(w.Spt, w.Ept) + w.to;
                                    Vector3d v = (w.Ept - w.Spt);
                                    Point3d Eptr = m + v.GetNormal() * SS;
                                    w.to = w.to + (Eptr - m);
                                    w.SaveXData();

                                    continue;
                                }

                            }
                            //多边形钢构对象
                            AcDb.Polyline pline = obj as AcDb.Polyline;
                            if (pline != null && sType == 17)
                            {
                                PolyLineShape beam = new PolyLineShape(pline, Datas);
                                beam.Position += SS;
                                beam.GetLine(false, -2);
                                continue;
                            }
                        }
                    }
                    // One commit per round applies the changes to every selected object together.
                    mTransaction.Commit();
                }
            }
        }
        #endregion
        #region 统一解除

        private void pictureBoxEJFJ_Click(object sender, EventArgs e)
        {
            // Queues the EJFJ command string so the work runs as a command in the document.
            Tools.WorkingDocument.SendStringToExecute(EditorLocale.strEJFJ, false, false, false);
        }

        /// <summary>
        /// 统一解除
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("EJFJ")]
        public void EJFJ()
        {
            string MessageToPirnt = CommandCollect.QDEJWJXZ;
            // The message is printed separately only when CADversion is below 25; in every case it
            // is also placed at the start of the selection prompt.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(MessageToPirnt);
            }


            AcEd.PromptSelectionOptions pso = new AcEd.PromptSelectionOptions();
            pso.MessageForAdding = MessageToPirnt + CommandCollect.PLYDXT;



            AcEd.PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(pso, new AcEd.SelectionFilter(
                                        new TypedValue[] { new TypedValue((int)AcDb.DxfCode.ExtendedDataRegAppName, AutoDraw.AppName) }));

            if (psr.Status == AcEd.PromptStatus.OK)
            {
                using (AcDb.Transaction mTransaction = Tools.WorkingTransaction())
                {
                    Tools.WorkingDocument.LockDocument();
                    AcEd.SelectionSet set = psr.Value;


                    for (int i = 0; i < set.Count; i++)
                    {
                        // A new collection is made for each object, so the entities added for it
                        // are only the ones that object produced.
                        AcDb.DBObjectCollection dbObjCollection = new AcDb.DBObjectCollection();
                        AcDb.DBObject obj = mTransaction.GetObject(set[i].ObjectId, AcDb.OpenMode.ForWrite);
                        try
                        {
                            if (obj.XData != null)
                            {
                                // Each branch below hands the object to the class for its type
                                // code, and that class fills the collection with replacement
                                // entities. isbook records whether any branch ran, and only then
                                // is the original replaced.
                                TypedValue[] Datas = obj.GetXDataForApplication(AutoDraw.AppName).AsArray();
                                if (Datas != null)
                                {
                                    //解除标志位
                                    bool isbook = false;
                                    //取XData数据
                                    short sType = (short)Datas[1].Value;
                                    AcDb.Line line = obj as AcDb.Line;
                                    //钢构件形状编辑
                                    if (line != null && (sType == 1 || sType == 6 || sType == 13 || sType == 14))
                                    {
                                        SteelShape beam = new SteelShape(line, Datas);
                                        beam.Explode(dbObjCollection);
                                        isbook = true;

                                    }
                                    else if ((obj is AcDb.Line) && sType == 4)
                                    {
                                        Q_LiJin w = new Q_LiJin(obj as AcDb.Line, Datas);
                                        w.CollectEntities(dbObjCollection);
                                        isbook = true;
                                    }
                                    else if ((obj is AcDb.Line) && sType == 18)
                                    {
                                        GuJin w = new GuJin(obj as AcDb.Line, Datas);
                                        w.Explode(dbObjCollection);
                                        isbook = true;
                                    }
                                    else
                                    {
                                        AcDb.Polyline pline = obj as AcDb.Polyline;
                                        // Polylines are dispatched on code 17 to PolyLineShape, 19
                                        // to LaGou, and 40 or 42 to MuBanPolyline.
                                        if (pline != null && (sType == 17 || sType == 19 || sType == 22 || sType == 40 || sType == 42))
                                        {
                                            if (sType == 17)
                                            {
                                                PolyLineShape y = new PolyLineShape(pline, Datas);
                                                y.WorldDraw(dbObjCollection);
                                                isbook = true;
                                            }
                                            else if (sType == 19)
                                            {
                                                LaGou p = new LaGou(pline, Datas);
                                                p.SetToDBC(dbObjCollection);
                                                isbook = true;
                                            }
                                            else if (sType == 40 || sType == 42)
                                            {
                                                MuBanPolyline m = new MuBanPolyline(pline, Datas);
                                                m.WorldDraw1(dbObjCollection);
                                                isbook = true;
                                            }
                                        }
                                        else 
                                        {
                                            AcDb.DBText dbText = obj as AcDb.DBText;
                                            if (dbText != null && (sType == 15 || sType == 16 || sType == 21 || sType == 22))
                                            {
                                                if (sType == 15 || sType == 16)
                                                {
                                                    // Codes 15 and 16 go through DrawRuleText with null
                                                    // as its second argument, while 21 and 22 are
                                                    // rebuilt through Ban_JianBan.
                                                    DrawRuleText.DrawText(dbText, null, dbObjCollection);
                                                }
                                                else if (sType == 21 || sType == 22)
                                                {
                                                    Ban_JianBan ss = new Ban_JianBan(dbText, Datas);
                                                    ss.RenovationDisplay(dbObjCollection);
                                                }
                                                isbook = true;
                                            }
                                            else 
                                            {
                                                AcDb.BlockReference br = obj as AcDb.BlockReference;
                                                if (br is AcDb.BlockReference && (sType == 3 || sType == 6))
                                                {
                                                    // Block references with code 3 or 6 are broken into
                                                    // copies of their lines and texts by
                                                    // ExplodeBlockSet.
                                                    ExplodeBlockSet(mTransaction, br, dbObjCollection);
                                                    isbook = true;
                                                }
                                            }
                                        }
                                    }

                                    //是否允许解除,还原基本参数
                                    if (isbook==true)
                                    {
                                        // Each replacement entity goes onto the original's layer.
                                        // When the colour setting is 不改变 it also takes the
                                        // original's colour index; otherwise it keeps the colour
                                        // its class gave it.
                                        foreach (AcDb.Entity ent in dbObjCollection)
                                        {
                                            //判断要不要修改颜色
                                            if (EMenu.Current.IsChangeColor == IsChangeColor.不改变)
                                            {
                                                //原先颜色保持不变
                                                ent.ColorIndex = (obj as AcDb.Entity).ColorIndex;
                                            }
                                           Tools.AddEntity(mTransaction, ent, (obj as AcDb.Entity).Layer);
                                        }
                                        // The original is erased only after all its replacements
                                        // are added; objects that matched no branch stay as they
                                        // were.
                                        obj.Erase();
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one object is printed to the command line and the loop
                            // goes on to the next object; everything added before and after it is
                            // still committed below.
                            Tools.WorkingEditor.WriteMessage(ex.Message);
                        }

                    }
                    mTransaction.Commit();
                }
                // Queued only when the selection prompt returned OK.
                Tools.WorkingDocument.SendStringToExecute(EditorLocale.strFirepoint, false, false, false);
            }
        }
        #endregion
        #region 解除成套图块
        /// <summary>
        /// 解除成套图块
        /// </summary>
        /// <param name="t"></param>
        /// <param name="brBlock">该条成套图块</param>
        /// <param name="dbObjCollection">解除后的对象存放位置</param>
        internal void ExplodeBlockSet(AcDb.Transaction t, AcDb.BlockReference brBlock, AcDb.DBObjectCollection dbObjCollection)
        {

            //插入点
            Point3d pPos = brBlock.Position;
            // The definition is opened for write because its own entities may be erased below.
            AcDb.BlockTable bt = BlockTools.WorkingBlockTable(t);
            AcDb.BlockTableRecord btrBlock = t.GetObject(bt[brBlock.Name], AcDb.OpenMode.ForWrite) as AcDb.BlockTableRecord;
            //其它插入仍引用该图块时保留块定义
            bool onlyReference = btrBlock.GetBlockReferenceIds(true, false).Count <= 1;
            foreach (AcDb.ObjectId id in btrBlock)
            {
                AcDb.Entity obj = t.GetObject(id, AcDb.OpenMode.ForWrite) as AcDb.Entity;
                AcDb.Line mLine = obj as AcDb.Line;
                if (mLine != null)
                {
                    if (onlyReference) mLine.Erase(true);
                    // The copy keeps the original line's endpoints and XData, so the new line is
                    // still recognised by this program's commands.
                    AcDb.Line line2 = new AcDb.Line(mLine.StartPoint, mLine.EndPoint);
                    line2.XData = mLine.XData;
                    //替换掉旧的线
                    mLine.Dispose();

                    // The copy is shifted by the insertion point's coordinates, which treats
                    // definition coordinates as relative to the world origin. The caller adds the
                    // copy to the database and erases the block reference itself.
                    line2.TransformBy(Matrix3d.Displacement(pPos.GetAsVector()));
                    dbObjCollection.Add(line2);
                    continue;
                }
                AcDb.DBText obj1 = obj as AcDb.DBText;
                // Attribute definitions derive from DBText and are excluded here; entity types
                // other than lines and texts are not copied into the collection.
                if (obj1 != null && !(obj is AcDb.AttributeDefinition))
                {
                    AcDb.DBText txt = new AcDb.DBText();
                    txt.TextString = obj1.TextString;
                    txt.Height = obj1.Height;
                    txt.Position = obj1.Position;
                    txt.Rotation = obj1.Rotation;
                    txt.ColorIndex = obj1.ColorIndex;
                    txt.VerticalMode = obj1.VerticalMode;
                    txt.HorizontalMode = obj1.HorizontalMode;
                    txt.AlignmentPoint = obj1.AlignmentPoint;
                    // Every copied text gets the named style built from the font and big-font file
                    // names in EMenu.Current.ZG, replacing the style the original text used.
                    txt.TextStyleId = Tools.AddTextStyle(Tools.WorkingDatabase, "DYPT字体式样", EMenu.Current.ZG.FileName + ".shx", EMenu.Current.ZG.BigFontFileName + ".shx");

                    //替换掉旧的文字
                    if (onlyReference) obj1.Erase(true);
                    obj1.Dispose();

                    // The text's position and alignment point are copied unchanged and then
                    // shifted by the insertion point's coordinates, the same way as the lines.
                    txt.TransformBy(Matrix3d.Displacement(pPos.GetAsVector()));
                    dbObjCollection.Add(txt);
                    continue;
                }
            }
        }
        #endregion
        #region 变换多选状态
        /// <summary>
        /// 变换多选状态
        /// </summary>
        private void pictureBoxJSBZ_MouseDown(object sender, MouseEventArgs e)
        {
            //右键改变为多选
            if (e.Button == MouseButtons.Right)
            {
                // The flag is set before the command string is queued, so the command sees the
                // chosen mode when it runs: a right click selects multi-select and any other
                // button single select.
                isMultiSelect = true;
            }
            else
            {
                isMultiSelect = false;
            }
            Tools.WorkingDocument.SendStringToExecute(EditorLocale.strJSbz, false, false, false);

        }
        #endregion
    }
}
