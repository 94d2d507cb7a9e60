/*
 * Builds a bill-of-quantities table from walls and blocks the user selects in the AutoCAD drawing.
 * `ETL` sorts the selected entities into three lists by the type code in their extended data. Each
 * bar is attached to the first parallel opening block that contains it. Identical consecutive
 * openings are merged into one with a count, and rows for each group and its bars are appended to
 * a shared `ArrayList` of `Hashtable` rows. Bars left over and other members are exported after
 * that, and the rows go to `ToEJTable` once the transaction is committed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CADDraw
{
    public partial class QiangJiSuan: UserControl
    {
        public void ETL(QiangExport form)
        {
            Autodesk.AutoCAD.EditorInput.PromptSelectionOptions options = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions();
            options.MessageForAdding = "选择墙体及图块，空格确认";
            // Nothing more happens unless the prompt returns OK, so a cancelled selection exports
            // nothing.
            Autodesk.AutoCAD.EditorInput.PromptSelectionResult result = CADDraw.Tool.Tools.WorkingEditor.GetSelection(options, CADDraw.Tool.Tools.SelFilter("<or"));
            if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.EditorInput.SelectionSet set = result.Value;
                if (set.Count == 0)
                    return;
                // Every exporter below appends rows to this one list, so the order of the export
                // calls is the order of the rows in the table.
                System.Collections.ArrayList alldata = new System.Collections.ArrayList();
                using (Autodesk.AutoCAD.DatabaseServices.Transaction transaction = CADDraw.Tool.Tools.WorkingTransaction())
                {
                    System.Collections.Generic.List<CADDraw.Shape.Q_SPJ> pts_SPJ = new System.Collections.Generic.List<CADDraw.Shape.Q_SPJ>();
                    System.Collections.Generic.List<CADDraw.Shape.Q_LiJin> line_LJ = new System.Collections.Generic.List<CADDraw.Shape.Q_LiJin>();
                    System.Collections.Generic.List<CADDraw.Shape.SteelShape> qitas = new System.Collections.Generic.List<CADDraw.Shape.SteelShape>();
                    // Passed by ref to every `ChangeColor` call, so this value carries over from
                    // one entity to the next across the whole selection.
                    int old_color_index = -1;
                    Autodesk.AutoCAD.DatabaseServices.BlockTable workingblock = CADDraw.Tool.BlockTools.WorkingBlockTable(transaction);
                    for (int id = 0; id < set.Count; id = id + 1)
                    {
                        Autodesk.AutoCAD.DatabaseServices.Entity entity = transaction.GetObject(set[id].ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        // Entities without extended data for `AutoDraw.AppName` are skipped
                        // entirely: they are neither collected nor recoloured.
                        Autodesk.AutoCAD.DatabaseServices.ResultBuffer buffer = entity.GetXDataForApplication(AutoDraw.AppName);
                        if (buffer != null)
                        {
                            // The type code is read from the second extended-data item, so that
                            // item must be a boxed short or the cast throws.
                            short type = (short)buffer.AsArray()[1].Value;
                            Autodesk.AutoCAD.DatabaseServices.BlockReference blockrefer = entity as Autodesk.AutoCAD.DatabaseServices.BlockReference;
                            Autodesk.AutoCAD.DatabaseServices.Line line = entity as Autodesk.AutoCAD.DatabaseServices.Line;
                            // Only code 3 on a block reference, code 4 on a line, and codes 1 or
                            // 14 on a line are collected; any other pairing of code and entity
                            // falls through.
                            if (type == 3 && blockrefer != null)
                            {
                                pts_SPJ.Add(new CADDraw.Shape.Q_SPJ(blockrefer, buffer.AsArray()));
                            }
                            else if (type == 4 && line != null)
                            {
                                line_LJ.Add(new CADDraw.Shape.Q_LiJin(line, buffer.AsArray()));
                            }
                            else if ((type == 1 || type == 14) && line != null)
                            {
                                qitas.Add(new CADDraw.Shape.SteelShape(line, buffer.AsArray()));
                            }
                            if (CADDraw.Attributes.EMenu.Current.ExportColor != Attributes.IsChangeColor.不改变)
                            {
                                // The `continue` only stops the recolour; collection for this
                                // entity has already happened above.
                                if (type != 3 && type != 1 && type != 14 && type != 4)
                                    continue;
                                CADDraw.Control.ToolCenter.ChangeColor(transaction, workingblock, entity, type, ref old_color_index, true);
                            }
                        }
                    }

                    for (int pi = 0; pi < pts_SPJ.Count; pi = pi + 1)
                    {
                        System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(pts_SPJ[pi].Number, @"([A-Z]+)-?\d");
                        if (CADDraw.Control.ETreeView.ExportSort== "墙体编号" && m.Groups[2].Value.Length > 0)
                        {
                            pts_SPJ[pi].Remark = m.Groups[3].Value;
                        }
                        if (m.Groups["forder"].Value.Length > 0)
                        {
                            pts_SPJ[pi].Level = System.Convert.ToInt32(m.Groups["forder"].Value);
                        }
                        // Takes the first run of digits in `SpjIns`, so "A12B3" gives 12; if
                        // `SpjIns` has no digits, `Convert.ToInt32` gets an empty string and
                        // throws.
                        pts_SPJ[pi].Index = System.Convert.ToInt32(new System.Text.RegularExpressions.Regex("[0-9]+").Match(pts_SPJ[pi].SpjIns).Value);
                        // The block's span length, which later serves as the last tie-breaker in
                        // the sort.
                        pts_SPJ[pi].Ratio = (pts_SPJ[pi].Ept - pts_SPJ[pi].Spt).Length;
                        Autodesk.AutoCAD.Geometry.Vector3d v = (pts_SPJ[pi].Ept - pts_SPJ[pi].Spt).GetNormal();
                        for (int i = 0; i < line_LJ.Count; i = i + 1)
                        {
                            Autodesk.AutoCAD.Geometry.Vector3d v1 = (line_LJ[i].Ept - line_LJ[i].Spt).GetNormal();
                            // The bar counts as parallel when it is within 0.1 radians of the
                            // block direction, measured either way along the line.
                            if (v.GetAngleTo(v1) < 0.1 || v.GetAngleTo(-v1) < 0.1)
                            {
                                if (pts_SPJ[pi].IsInOpening(line_LJ[i]))
                                {
                                    pts_SPJ[pi].LiJinList.Add(line_LJ[i]);
                                    // Removing the bar ensures it is assigned to at most one
                                    // opening. Stepping `i` back keeps the next bar, which shifts
                                    // into slot `i`, from being skipped.
                                    line_LJ.RemoveAt(i);
                                    i = i - 1;
                                }
                            }
                        }
                    }
                    // Only a positive integer with no leading zero is accepted: "240" gives 240,
                    // while "0240" or an empty box give 0. A digit string too large for an int
                    // makes `int.Parse` throw.
                    int wall_thick = (form.Text1 != "" && System.Text.RegularExpressions.Regex.IsMatch(form.Text1, @"^[1-9]\d*$")) ? int.Parse(form.Text1) : 0;
                    // Each `OrderBy` re-sorts the whole sequence, and LINQ sorting is stable, so
                    // the last key wins. The effective order is `Number` ascending, then
                    // `FloorArea` ascending, then `Block_BASECOLOR` descending, then `Ratio`
                    // descending. This puts equal numbers next to each other for the merge below.
                    var paixu_pts_SPJ = pts_SPJ.OrderByDescending(p => p.Ratio).
                        OrderByDescending(p => p.Block_BASECOLOR).
                        OrderBy(p => p.FloorArea).
                        OrderBy(p => p.Number).ToList();
                    CADDraw.Shape.Q_SPJ old_pt = null;
                    string old_num = "";
                    bool endfor = false;
                    // Each opening is exported only when a different one follows it, so the final
                    // opening needs the do/while below. Trace for [A, A, B]: at 0, A becomes
                    // `old_pt`. At 1, A's `Multiple` gains one. At 2, the pass flushes A, sets
                    // `old_pt` to B and sees it is the last item, so `endfor` is set and a second
                    // pass flushes B.
                    for (int ipoint = 0; ipoint < paixu_pts_SPJ.Count; ipoint = ipoint + 1)
                    {
                        bool next = true;
                        // A duplicate is only counted, never exported on its own; its bars reach
                        // the table only through `Multiple` on the first copy.
                        if (old_pt != null && paixu_pts_SPJ[ipoint].Number == old_num && old_pt.IsSameAs(paixu_pts_SPJ[ipoint]))
                        {
                            old_pt.Multiple = old_pt.Multiple + 1;
                            next = false;
                        }
                        if (next || ipoint == (paixu_pts_SPJ.Count - 1))
                        {
                            do
                            {
                                if (old_pt != null)
                                {
                                    // The opening's own rows go in before its bars' rows.
                                    old_pt.CollectLines(transaction, alldata, form, wall_thick);
                                    if (old_pt.LiJinList.Count > 0)
                                    {
                                        if (old_pt.LiJinList.Count == 1)
                                        {
                                            old_pt.LiJinList[0].fs = old_pt.Multiple;
                                            old_pt.LiJinList[0].ExportJieJin(alldata, form);
                                        }
                                        else
                                        {
                                            // `ZhiJing` is filled from `Jbz.zj1` before sorting,
                                            // ahead of the export calls.
                                            for (int i = 0; i < old_pt.LiJinList.Count; i++)
                                            {
                                                old_pt.LiJinList[i].ZhiJing = (int)old_pt.LiJinList[i].Jbz.zj1;
                                            }
                                            // The same stable-sort rule applies here: the
                                            // effective order is `HouDu` ascending, then `NS`,
                                            // `Material` and `TuKuang` descending.
                                            var paixu_line_LJ = old_pt.LiJinList.OrderByDescending(p => p.TuKuang).
                                                    OrderByDescending(p => p.Material).
                                                    OrderByDescending(p => p.NS).
                                                    OrderBy(p => p.HouDu).ToList();
                                            // `list` is the new sorted list, not `LiJinList`, so
                                            // the merging below leaves `LiJinList` whole for
                                            // `addLaGou`.
                                            List<CADDraw.Shape.Q_LiJin> list = paixu_line_LJ;
                                            for (int i = 0; i < list.Count; i++)
                                            {
                                                for (int j = i + 1; j < list.Count; j++)
                                                {
                                                    // A matching later bar adds its `DS` to bar `i` and
                                                    // is dropped, so each distinct bar is exported once
                                                    // with the summed `DS`. The `CJ` flag decides
                                                    // whether `XiaCha` or `ShangJie` must also match.
                                                    if (IsSameLiJin(list[i], list[j], CJ))
                                                    {
                                                        list[i].DS = list[i].DS + list[j].DS;
                                                        list.RemoveAt(j);
                                                        j = j - 1;
                                                    }
                                                }
                                                list[i].fs = old_pt.Multiple;
                                                list[i].ExportJieJin(alldata, form);
                                            }
                                        }
                                        old_pt.addLaGou(alldata, form, old_pt.LiJinList);
                                    }
                                }
                                old_pt = paixu_pts_SPJ[ipoint];
                                old_num = old_pt.Number;
                                if (endfor || !next || ipoint != (paixu_pts_SPJ.Count - 1))
                                {
                                    break;
                                }
                                endfor = true;
                            } while (true);
                        }
                    }
                    // These bars lay inside no parallel opening, so they are exported without an
                    // opening count.
                    if (line_LJ.Count > 0)
                    {
                        var paixu_line_LJ = line_LJ.OrderByDescending(p => p.TuKuang).
                                                    OrderByDescending(p => p.Material).
                                                    OrderByDescending(p => p.NS).
                                                    OrderBy(p => p.HouDu).ToList();
                        // Rows are merged only when these leftover bars are the sole source of
                        // rows, so rows from openings or other members are never combined here.
                        bool first = alldata.Count == 0;
                        for (int i = 0; i < paixu_line_LJ.Count; i = i + 1)
                        {
                            paixu_line_LJ[i].ExportJieJin(alldata, form);
                        }
                        if (first && alldata.Count > 1)
                        {
                            // Walks backwards so that removing row `i` never shifts a row still to
                            // be visited. Each row folds into the nearest earlier equal row; for
                            // example, quantities 2 and 3 give one row of 5. The `(int)` casts
                            // require `工程量` to hold a boxed int.
                            for (int i = alldata.Count - 1; i > 0; i = i - 1)
                            {
                                System.Collections.Hashtable ith = (System.Collections.Hashtable)alldata[i];
                                for (int j = i - 1; j >= 0; j = j - 1)
                                {
                                    System.Collections.Hashtable jth = (System.Collections.Hashtable)alldata[j];
                                    if (IsSameRow(ith, jth))
                                    {
                                        jth["工程量"] = (int)ith["工程量"] + (int)jth["工程量"];
                                        alldata.RemoveAt(i);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (qitas.Count > 0)
                    {
                        CADDraw.Control.ETreeView.SteelExport(qitas, alldata, "其他构件明细表", new System.Collections.Generic.List<CADDraw.Shape.PolyLineShape>());
                    }
                    // The commit keeps the colour changes; it happens only after all rows are
                    // built, and the table is written after the transaction is closed.
                    transaction.Commit();
                }
                CADDraw.Tool.Tools.ToEJTable(alldata);
            }
        }


        private bool IsSameLiJin(CADDraw.Shape.Q_LiJin a, CADDraw.Shape.Q_LiJin b, bool d)
        {
            // Bars match only on equal `BH`, equal `Jbz` and equal `Jbz.jj1`. `d` then picks a
            // single further field: `XiaCha` when true, `ShangJie` when false.
            if (a.BH != b.BH || !a.Jbz.Equal(b.Jbz) || a.Jbz.jj1 != b.Jbz.jj1)
            {
                return false;
            }
            if (d && a.XiaCha != b.XiaCha)
            {
                return false;
            }
            if (!d && a.ShangJie != b.ShangJie)
            {
                return false;
            }
            return true;
        }
        private bool IsSameRow(System.Collections.Hashtable a, System.Collections.Hashtable b)
        {
            // A missing or null value counts as an empty string, so a row without `名字` matches a
            // row whose `名字` is "".
            string name = a["名字"] == null ? "" : a["名字"].ToString();
            string name2 = b["名字"] == null ? "" : b["名字"].ToString();
            if (name != name2)
                return false;
            string height = a["高度"] == null ? "" : a["高度"].ToString();
            string height2 = b["高度"] == null ? "" : b["高度"].ToString();
            if (height != height2)
                return false;
            string texture = a["材质"] == null ? "" : a["材质"].ToString();
            string texture2 = b["材质"] == null ? "" : b["材质"].ToString();
            if (texture != texture2)
                return false;
            // Each of these entries must be null or a `string[]`; any other value makes the cast
            // throw.
            if (!IsSameArray(((string[])a["墙高"]), ((string[])b["墙高"])))
                return false;
            if (!IsSameArray(((string[])a["楼层"]), ((string[])b["楼层"])))
                return false;

            if (!IsSameArray(((string[])a["关键词"]), ((string[])b["关键词"])))
                return false;

            if (!IsSameArray(((string[])a["aa"]), ((string[])b["aa"])))
                return false;

            return true;
        }

        private bool IsSameArray(string[] a, string[] b)
        {
            // Two null arrays match and one null array never matches. Otherwise the arrays must
            // have the same elements in the same order.
            if (a == null && b == null)
            {
                return true;
            }
            else if (a != null && b != null)
            {
                return a.SequenceEqual(b);
            }
            else
            {
                return false;
            }
        }
        
        private void ShowForm_Click(object a, System.EventArgs b)
        {
            // Opens the `form` field as a modal dialog within AutoCAD.
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(form);
        }

        private void Qiang_Key_info_CheckedChanged(object a, System.EventArgs b)
        {
            // Clears `dic_Qiang_Key` when the checkbox is off and sets it to the fixed key when it
            // is on.
            if (!checkBox_开启截面_测量.Checked)
            {
                dic_Qiang_Key = "";
                return;
            }

            dic_Qiang_Key = "QiangLinDex";
        }
    }
}
