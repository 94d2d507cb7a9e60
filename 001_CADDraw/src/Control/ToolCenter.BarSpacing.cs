/*
 * Adds three AutoCAD commands that rewrite rebar size, count or spacing on drawing entities
 * carrying the add-in's XData. ModifySLZJ and ModifySLZJ_Block take their instruction from
 * EMenu.Current.GSLZJ. That string is used as is or parsed by analysisString into a diameter, a
 * count and a GangJinS spacing, which are pushed into shape wrappers that redraw their entities.
 * GaiJianJu asks for an "old-new" spacing pair, checks it and passes both halves to GaiJianJu_,
 * which recomputes the quantity of each matching line or polyline bar. Each wrapper is built from
 * an entity plus its XData array, whose label picks the wrapper type, and the selection commands
 * call themselves again after their work, so picking goes on until a prompt is not answered OK.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;

namespace CADDraw.Control
{
    public partial class ToolCenter : UserControl
    {

        /// <summary>
        /// Lets the user pick tagged entities and applies the GSLZJ string to every wrapper built
        /// from them, then starts over with a new pick.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("ModifySLZJ")]
        public void ModifySLZJ()
        {
            // An empty GSLZJ ends the command before any prompt, and this is also how the
            // self-repeating loop can stop.
            if (EMenu.Current.GSLZJ == "") return;
            string message = "Select steel bar:";
            if (EMenu.Current.CADversion < 25) Tools.BoBao_(message);
            PromptSelectionOptions PEO = new PromptSelectionOptions();
            PEO.MessageForAdding = message;
            // SingleOnly ends the selection after one pick action, which can still be a window
            // holding several entities.
            PEO.SingleOnly = true;
            // The filter on the XData application name keeps only entities that carry
            // AutoDraw.AppName XData, so foreign geometry cannot be picked.
            SelectionFilter sf = new SelectionFilter(
                new TypedValue[] { new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName) });
            PromptSelectionResult PSR = Tools.WorkingEditor.GetSelection(PEO,sf);
            if (PSR.Status != PromptStatus.OK) return;
            using (Transaction tr = Tools.WorkingTransaction())
            {
                // Entities are sorted into one list per wrapper type first, and every group is
                // updated only after the whole selection has been classified.
                List<SteelShape> steelShapeList = new List<SteelShape>();
                List<PolyLineShape> polyLineShapeList = new List<PolyLineShape>();
                List<Ban_FenBuJin> bANList = new List<Ban_FenBuJin>();
                List<Ban_FenBuJin> FBJList = new List<Ban_FenBuJin>();
                List<Q_SPJ> SPJList = new List<Q_SPJ>();
                List<Q_LiJin> LiJinList = new List<Q_LiJin>();
                List<JC_ChengTai> ChengTaiList = new List<JC_ChengTai>();
                for (int i = 0; i < PSR.Value.Count; i++)
                {
                    ObjectId id= PSR.Value[i].ObjectId;
                    // Opened for write because the wrappers change the entity in place inside this
                    // transaction.
                    Entity entity = id.GetObject(OpenMode.ForWrite) as Entity;
                    ResultBuffer rb = entity.GetXDataForApplication(AutoDraw.AppName);
                    if (rb == null)
                    {
                        ModifySLZJ();
                    }
                    // Item 0 of an XData buffer is the application name, and item 1 is read here
                    // as a short label that chooses the wrapper.
                    short label = (short)rb.AsArray()[1].Value;
                    // The choice depends on both the entity type and the label, so label 6 gives a
                    // SteelShape on a Line but a JC_ChengTai on a block reference.
                    switch (entity)
                    {
                        case Line line:
                            switch (label)
                            {
                                case 1:
                                case 6:
                                case 13:
                                case 14:
                                    steelShapeList.Add(new SteelShape(line, rb.AsArray()));
                                    break;
                                case 4:
                                    LiJinList.Add(new Q_LiJin(line, rb.AsArray()));
                                    break;
                                // continue moves to the next selected entity, so lines with other
                                // labels are ignored.
                                default:
                                    continue;
                            }
                            break;
                        case Polyline polyline:
                            if (label != 17) continue;
                            polyLineShapeList.Add(new PolyLineShape(polyline, rb.AsArray()));
                            break;
                        // Labels 15 and 16 both build Ban_FenBuJin but go to separate lists, and
                        // any other text label adds nothing.
                        case DBText dBtext:
                            switch (label)
                            {
                                case 15:
                                    bANList.Add(new Ban_FenBuJin(dBtext, rb.AsArray()));
                                    break;
                                case 16:
                                    FBJList.Add(new Ban_FenBuJin(dBtext, rb.AsArray()));
                                    break;
                            }
                            break;
                        case BlockReference Blockref:
                            switch (label)
                            {
                                case 3:
                                    SPJList.Add(new Q_SPJ(Blockref, rb.AsArray()));
                                    break;
                                case 6:
                                    ChengTaiList.Add(new JC_ChengTai(Blockref, rb.AsArray()));
                                    break;
                            }
                            break;
                    }
                }
                // GSLZJ selects one of three modes: all digits, a star followed by nonzero digits,
                // or any other form, which goes to analysisString.
                bool isNum = Regex.IsMatch(EMenu.Current.GSLZJ, @"^[0-9]+$");
                if (isNum)
                {
                    foreach (SteelShape ss in steelShapeList)
                    {
                        // BZ becomes the typed digits, followed by "T" and jj1, plus "/jj2" when
                        // jj2 is positive. For example, "12" with jj1 200 and jj2 150 gives
                        // "12T200/150", and with jj2 0 it gives "12T200".
                        ss.BZ = (EMenu.Current.GSLZJ == "*") ? "" : EMenu.Current.GSLZJ;
                        if (steelShapeList[steelShapeList.IndexOf(ss)].JbZj.jj1 > 0)
                            ss.BZ += "T"+steelShapeList[steelShapeList.IndexOf(ss)].JbZj.jj1.ToString() +
                                (steelShapeList[steelShapeList.IndexOf(ss)].JbZj.jj2 > 0?"/"+ steelShapeList[steelShapeList.IndexOf(ss)].JbZj.jj2.ToString():"");
                        // Redraws the line from the updated fields. GaiJianJu_ makes the same call
                        // with a colour value in the second argument.
                        steelShapeList[steelShapeList.IndexOf(ss)].GetLine(false, -1);
                    }
                    foreach (PolyLineShape pl in polyLineShapeList)
                    {
                        pl.BZ = (EMenu.Current.GSLZJ == "*") ? "" : EMenu.Current.GSLZJ;
                        // Same construction as for lines, but with "Φ" as the separator, so "8"
                        // with jj1 150 gives "8Φ150".
                        if (polyLineShapeList[polyLineShapeList.IndexOf(pl)].JbZj.jj1 > 0)
                            pl.BZ += "Φ" + polyLineShapeList[polyLineShapeList.IndexOf(pl)].JbZj.jj1.ToString() +
                                (polyLineShapeList[polyLineShapeList.IndexOf(pl)].JbZj.jj2 > 0 ? "/" + polyLineShapeList[polyLineShapeList.IndexOf(pl)].JbZj.jj2.ToString() : "");
                        polyLineShapeList[polyLineShapeList.IndexOf(pl)].UpdatePolyline(false, -1);
                    }
                    foreach (Q_SPJ qspj in SPJList)
                    {
                        // Q_SPJ receives the raw GSLZJ text, with zero diameter, zero spacing and
                        // no GangJinS.
                        qspj.ChangeSteel(tr, 0, 0, null, EMenu.Current.GSLZJ);
                    }
                    tr.Commit();
                }
                else if( Regex.IsMatch(EMenu.Current.GSLZJ, @"^[\*][1-9]+$"))
                {
                    int method=0;
                    int newd;
                    if (EMenu.Current.GSLZJ[0] == '*')
                    {
                        method = 3;
                        newd = Convert.ToInt32(EMenu.Current.GSLZJ.Substring(1));
                    }
                    else
                    {
                        newd = Convert.ToInt32(EMenu.Current.GSLZJ);
                    }
                    foreach (SteelShape ss in steelShapeList) ss.ChangeQuantity(newd, method);
                    tr.Commit();
                }
                else
                {
                    // These defaults (-1, 0 and an empty GangJinS) are what the wrappers receive
                    // for any part that analysisString does not set.
                    int newd = -1;
                    int JJ = 0;
                    GangJinS newSpacing = new GangJinS();
                    analysisString(EMenu.Current.GSLZJ, ref newd, ref JJ,ref newSpacing);
                    foreach (SteelShape ss in steelShapeList)
                        ss.UpdateRebar(newd, JJ, newSpacing);
                    foreach (PolyLineShape pl in polyLineShapeList)
                        pl.UpdateQuantity(newd, JJ, newSpacing);
                    foreach (Ban_FenBuJin ban in bANList)
                        ban.UpdateText(newd, newSpacing);
                    foreach (Ban_FenBuJin ban in FBJList)
                        ban.UpdateText(newd, newSpacing);
                    foreach (Q_SPJ qspj in SPJList)
                        qspj.ChangeSteel(tr, newd, JJ, newSpacing, "");
                    foreach (Q_LiJin liJin in LiJinList)
                        liJin.ChangeGangJin(newd, newSpacing);
                    // In this mode every wrapper group receives the parsed values, including
                    // texts, blocks and the Q_LiJin lines.
                    foreach (JC_ChengTai cz in ChengTaiList) cz.ReplaceReinforcement(newd, newSpacing, tr);
                    tr.Commit();
                }
            }
            // Re-entering the command starts the next pick. Only an empty GSLZJ or a selection
            // that is not OK returns before this point.
            ModifySLZJ();
        }
        /// <summary>
        /// Fills only the ref values matched by the first pattern that fits, and leaves all three
        /// unchanged if none fits. "25" sets newd to 25; "q&lt;8&gt;" sets JJ to 8; "B12(6)" sets
        /// newd 12 and JJ 6; "d@25" sets newSpacing.jj1 to 25; other strings starting with a letter
        /// and "@" are handed to the GangJinS constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void analysisString(string str,ref int newd, ref int JJ, ref GangJinS newSpacing)
        {
            if (Regex.IsMatch(str, @"^[1-9123]+$"))  newd = Convert.ToInt32(str);
            else if (Regex.IsMatch(str, @"^[qQ][<《](.*[1-9])[\〉>]$"))
            {
                str = str.Replace("》",">");
                // The number runs from just after the first opening bracket up to, but not
                // including, the last character. In "q<8>", JJA is 1 and the slice Substring(2, 1)
                // is "8".
                int JJA = str.IndexOfAny(new[] { '<', '《' });
                JJ = Convert.ToInt32(str.Substring(JJA + 1, str.Length - JJA - 2));
            }
            else if (Regex.IsMatch(str, @"^[B1-9]*[<(](.*[1-9])[\〉>)]$"))
            {
                // The full-width opening parenthesis becomes ASCII so that IndexOfAny can find it.
                str = str.Replace("（", "(");
                int dA = str.IndexOfAny(new[] { '(', '<' });
                // Digits before the bracket, with any "B" removed, form the diameter. "(6)" alone
                // leaves dStr empty, so newd keeps its incoming value.
                string dStr = str.Substring(0, dA).Replace("B", "");
                if (dStr.Length > 0) newd = Convert.ToInt32(dStr);
                JJ = Convert.ToInt32(str.Substring(dA + 1, str.Length - dA - 2));
            }
            else if (Regex.IsMatch(str, @"^[dD]@[1-9123]*$"))
                newSpacing.jj1 = Convert.ToInt32(str.Substring(2));
            else if (Regex.IsMatch(str, @"^[d|D|q|Q|B|b][@](.*?[1-9]*)"))
            {
                // GangJinS parses the whole string itself. Only the "d@…+n" form also copies its
                // gs value into newd.
                newSpacing = new GangJinS(str);
                if (Regex.IsMatch(str, @"^[dD]@(.+?([+]\d+))+$")) newd = newSpacing.gs;
            }
        }
        /// <summary>
        /// Edits one bar inside a block. The user picks a block reference labelled 3 (Q_SPJ) or 6
        /// (JC_ChengTai), and the line or polyline in its definition under the pick point is
        /// updated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("ModifySLZJ_Block")]
        public void ModifySLZJ_Block()
        {
            PromptEntityOptions opts = new PromptEntityOptions("\n选择要修改钢筋间距的钢筋混凝土构件:");
            // With AllowNone, pressing Enter returns a status other than OK, which skips both the
            // edit and the repeat.
            opts.AllowNone = true;
            PromptEntityResult entRes = Tools.WorkingEditor.GetEntity(opts);
            if (entRes.Status == PromptStatus.OK)
            {
                using (Transaction tr = Tools.WorkingTransaction())
                {
                    Tools.WorkingDocument.LockDocument();
                    Entity entity = tr.GetObject(entRes.ObjectId, OpenMode.ForWrite) as Entity;
                    ResultBuffer rd = entity.GetXDataForApplication(AutoDraw.AppName);
                    if (rd != null)
                    {
                        short label = (short)rd.AsArray()[1].Value;
                        if (entity is BlockReference Blockref && (label == 3 || label == 6))
                        {
                            Q_SPJ currSPJ = null;
                            JC_ChengTai currQZ = null;
                            BlockReference br = null;
                            if (label == 3)
                            {
                                currSPJ = new Q_SPJ(Blockref, rd.AsArray());
                                br = currSPJ.BlockRef;
                            }
                            else
                            {
                                currQZ = new JC_ChengTai(Blockref, rd.AsArray());
                                br = currQZ.mBr;
                            }
                            if (br != null)
                            {
                                int d = -1;
                                int mm = 0;
                                GangJinS Spacing = new GangJinS();
                                // The string is parsed once before the definition is scanned, and
                                // the parsed values are used for any non-digit input.
                                analysisString(EMenu.Current.GSLZJ, ref d, ref mm, ref Spacing);
                                BlockTable bt = BlockTools.WorkingBlockTable(tr);
                                // The definition is found by the reference's name. Its entities
                                // are changed in place, so every reference to that block shows the
                                // edit.
                                BlockTableRecord brt = tr.GetObject(bt[br.Name], OpenMode.ForRead) as BlockTableRecord;
                                // The offset from the definition origin to the insertion point is
                                // subtracted from the pick point so it can be tested against
                                // geometry stored in definition coordinates.
                                Vector3d vv = br.Position - brt.Origin;
                                foreach (ObjectId id in brt)
                                {
                                    Entity ent = tr.GetObject(id, OpenMode.ForWrite) as Entity;
                                    bool flage = false;
                                    if (ent is Line l)
                                    {
                                        rd = l.GetXDataForApplication(AutoDraw.AppName);
                                        SteelShape ss = new SteelShape(l, rd.AsArray());
                                        if (ss.IsSelSteel(entRes.PickedPoint - vv))//鼠标点选构件线
                                        {
                                            // Mirrors ModifySLZJ's all-digit mode for lines.
                                            // Polylines below always go through UpdateQuantity
                                            // with the parsed values.
                                            if (Regex.IsMatch(EMenu.Current.GSLZJ, @"^[0-9]+$"))
                                            {
                                                ss.BZ = (EMenu.Current.GSLZJ == "*") ? "" : EMenu.Current.GSLZJ;
                                                if (ss.JbZj.jj1 > 0)
                                                    ss.BZ += "T" + ss.JbZj.jj1.ToString() +
                                                        (ss.JbZj.jj2 > 0 ? "/" + ss.JbZj.jj2.ToString() : "");
                                                ss.GetLine(false, -1);
                                            }
                                            else ss.UpdateRebar(d, mm, Spacing);
                                            flage = true;
                                        }
                                    }
                                    else if (ent is Polyline polyline)
                                    {
                                        rd = polyline.GetXDataForApplication(AutoDraw.AppName);
                                        PolyLineShape pl = new PolyLineShape(polyline, rd.AsArray());
                                        if (pl.IsSelSteel(entRes.PickedPoint - vv))//鼠标点选构件线
                                        {
                                            pl.UpdateQuantity(d, mm, Spacing);
                                            flage = true;
                                        }
                                    }

                                    // The first hit updates the owning wrapper's XData, commits
                                    // and stops the scan. If nothing is hit, the transaction is
                                    // disposed uncommitted and all changes are dropped.
                                    if (flage)
                                    {
                                        if (label == 3) currSPJ.UpdateXData(tr);
                                        else currQZ.UpdateXData();
                                        tr.Commit();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Runs again after any OK pick, hit or not, so editing continues until Enter or
                // cancel.
                ModifySLZJ_Block();
            }
        }
        /// <summary>
        /// Asks for the spacing change as "old-new" and re-prompts on bad input before handing the
        /// two parts to GaiJianJu_.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [CommandMethod("GaiJianJu")]
        public void GaiJianJu()
        {
            string str = "请输入要修改的配筋间距:[原间距-新间距]";
            if (EMenu.Current.CADversion < 25) Tools.BoBao_(str);
            PromptStringOptions pso= new PromptStringOptions("请输入要修改的配筋间距:[原间距-新间距]");
            pso.DefaultValue = "100-150";
            PromptResult pr= Tools.WorkingEditor.GetString(pso);
            if (pr.Status == PromptStatus.OK)
            {
                string stre = pr.StringResult.Trim();
                // Inputs shorter than two characters cause an immediate re-prompt.
                if(stre.Length < 2)
                {
                    GaiJianJu();
                    return;
                }
                // "100-150" gives old "100" and new "150". A value with no dash, such as "150",
                // becomes the new spacing and leaves the old one empty, which later matches every
                // selected bar.
                string[] strArray= stre.Split('-');
                string str_new = strArray.Length > 1 ? strArray[1]: strArray[0];
                string str_old = strArray.Length > 1 ? strArray[0]: "";
                // The new spacing must be a number of at least two digits that does not start with
                // 0. An old part of two or more characters must end in such a number, so "abc-150"
                // is rejected and the prompt repeats.
                if (str_new.Length < 2 || !Regex.IsMatch(str_new, @"^[1-9][0-9]+$")
                    || (str_old.Length > 1 && !Regex.IsMatch(str_old, @"[1-9][0-9]+$")))
                {
                    if (EMenu.Current.CADversion < 25) Tools.BoBao_("数据格式不正确");
                    GaiJianJu();
                    return;
                }
                GaiJianJu_(str_new, str_old);
            }
        }
        /// <summary>
        /// Changes the spacing of the picked line and polyline bars that match the old-spacing
        /// filter, rescales their quantity, and then asks for the next pick with the same pair.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GaiJianJu_(string newJJ, string oldJJ)
        {
            string message = "请选择要改变间距的钢筋:";
            if (EMenu.Current.CADversion < 25) Tools.BoBao_(message);
            PromptSelectionOptions PEO = new PromptSelectionOptions();
            PEO.MessageForAdding = message;
            PEO.SingleOnly = true;
            SelectionFilter sf = new SelectionFilter(
                new TypedValue[] { new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName) });
            PromptSelectionResult PSR = Tools.WorkingEditor.GetSelection(PEO, sf);
            if (PSR.Status != PromptStatus.OK) return;
            using (Transaction tr = Tools.WorkingTransaction())
            {
                List<SteelShape> steelShapeList = new List<SteelShape>();
                List<PolyLineShape> polyLineShapeList = new List<PolyLineShape>();
                // Set from the first qualifying line and then used for every redrawn line, folded
                // into 0–6 by modulo 7, so ColorIndex 9 gives 2.
                int steelColor = -1;
                for (int i = 0; i < PSR.Value.Count; i++)
                {
                    ObjectId id = PSR.Value[i].ObjectId;
                    Entity entity = id.GetObject(OpenMode.ForWrite) as Entity;
                    ResultBuffer rb = entity.GetXDataForApplication(AutoDraw.AppName);
                    if (rb == null)
                    {
                        GaiJianJu_(newJJ, oldJJ);
                    }
                    short label = (short)rb.AsArray()[1].Value;
                    switch (entity)
                    {
                        case Line line:
                            switch (label)
                            {
                                case 1:
                                case 6:
                                case 13:
                                case 14:
                                    steelShapeList.Add(new SteelShape(line, rb.AsArray()));
                                    if (steelColor == -1) steelColor = (line.ColorIndex % 7);
                                    break;
                                default:
                                    continue;
                            }
                            break;
                        case Polyline polyline:
                            if (label != 17) continue;
                            polyLineShapeList.Add(new PolyLineShape(polyline, rb.AsArray()));
                            break;
                    }
                }
                // JJA is a leading number only when a non-digit follows it. "12@100" gives 12,
                // while "100" gives 0.
                int JJA = 0;
                if(Regex.IsMatch(oldJJ, @"^[1-9][0-9]+\D")) JJA = Convert.ToInt32(Regex.Match(oldJJ, @"^[1-9][0-9]+").Value);
                int JJB = 0;
                // JJB is the spacing to match. "d@100" takes the first number, 100; "12@100" and
                // "100" take the trailing digits, 100; an empty old string leaves 0.
                if (oldJJ.Length > 3 && Regex.IsMatch(oldJJ, @"^[@du].*"))
                     JJB = Convert.ToInt32(Regex.Match(oldJJ, @"[1-9][0-9]+").Value);
                else if(oldJJ.Length > 1 && Regex.IsMatch(oldJJ,@"^[0-9].*"))
                    JJB = Convert.ToInt32(Regex.Match(oldJJ, @"[0-9]+$").Value);
                int d = Convert.ToInt32(newJJ);
                foreach (SteelShape ss in steelShapeList)
                {
                    // Bars already at the new spacing are skipped.
                    if(ss.JbZj.jj1 != d)
                    {
                        // JJB 0 accepts every bar. Otherwise jj1 must equal JJB, and when JJA is
                        // set, zj1 must also equal JJA.
                        if (JJB == 0 || (JJA==0 && JJB > 0 && ss.JbZj.jj1 == JJB ||
                             JJA > 0 && ss.JbZj.zj1 == JJA && ss.JbZj.jj1 == JJB))
                        {
                            int shuLiang = ss.SL;
                            double lengt = (ss.Bjfw_e - ss.Bjfw_s).Length;
                            // If the stored count disagrees with the count computed from the range
                            // length, the length is rebuilt from the count. With SL 10, jj1 100
                            // and Qbj 50, this gives 9 × 100 + 2 × 50 = 1000 before the new count
                            // is taken at d.
                            int temp = Tools.GetQuantity(lengt, ss.JbZj.jj1, ss.Qbj);
                            if (shuLiang != temp) lengt = (shuLiang - 1) * ss.JbZj.jj1 + ss.Qbj * 2;
                            ss.SL = Tools.GetQuantity(lengt, d, ss.Qbj);
                            // Only "@digits" is swapped, so "C12@100" becomes "C12@150" and the
                            // rest of BZ stays.
                            if (ss.BZ.Length > 2)
                                ss.BZ = Regex.Replace(ss.BZ, @"@[0-9]+", "@" + newJJ);
                            ss.JbZj.jj1 = d;
                            ss.GetLine(false,steelColor);
                        }
                    }
                }
                foreach (PolyLineShape pl in polyLineShapeList)
                {
                    if (pl.JbZj.jj1 != d)
                    {
                        if (JJB == 0 || (JJA == 0 && JJB > 0 && pl.JbZj.jj1 == JJB ||
                             JJA > 0 && pl.JbZj.zj1 == JJA && pl.JbZj.jj1 == JJB))
                        {
                            int shuLiang = pl.SL;
                            double lengt = (pl.Bjfw_e - pl.Bjfw_s).Length;
                            int temp = Tools.GetQuantity(lengt, pl.JbZj.jj1, pl.Qbj);
                            if (shuLiang != temp) lengt = (shuLiang - 1) * pl.JbZj.jj1 + pl.Qbj * 2;
                            pl.SL = Tools.GetQuantity(lengt, d, pl.Qbj);
                            if (pl.BZ.Length > 2)
                                pl.BZ = Regex.Replace(pl.BZ, @"[dq圆]@[1-9][0-9]+", "@" + newJJ);
                            pl.JbZj.jj1 = d;
                            pl.UpdatePolyline(false, -1);
                        }
                    }
                }

                // The commit covers both lists together, so the lines and polylines change as one
                // step.
                tr.Commit();
            }
            // Repeats with the same old and new values until the selection prompt is not answered
            // OK.
            GaiJianJu_(newJJ, oldJJ);
        }
    }
}
