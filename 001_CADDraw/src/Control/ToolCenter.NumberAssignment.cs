/*
 * Assigns sequential marks to steel bar shapes and plate distribution bars, and provides two
 * AutoCAD commands related to numbering. The two static helpers receive the current mark through a
 * ref parameter and split it with Tools.SplitBianHao. Each numbers its list by sorting and
 * comparing neighbours, then writes back the next free mark so successive calls continue one
 * sequence. HeBingBanBianHao gives a selected set of lines one shared mark and group stamp, then
 * queues the BHtool command. AddPrefixSuffix asks for text, stores it in PrefixStr and hands it to
 * the string overload.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace CADDraw.Control
{
    public partial class ToolCenter : UserControl
    {
        /// <summary>
        /// Copies everything up to and including the first hyphen of a in front of b; for example a
        /// = "KL2-3" and b = "7" give "KL2-7", while an a without a hyphen returns b unchanged.
        /// </summary>
        private static string AddBianHaoPrefix(string a, string b)
        {
            if (a.Contains("-"))
            {
                b = a.Substring(0, a.IndexOf('-') + 1) + b;
            }
            return b;
        }

        /// <summary>
        /// An empty list does nothing and leaves a as given. Otherwise a must split into at least
        /// four parts whose second part parses as an integer, or Convert.ToInt32 throws; f is
        /// passed on to every GetLine call.
        /// </summary>
        private static void SetDiJinBianHao(List<SteelShape> DiJing, ref string a , int f )
        {
            if (DiJing.Count > 0)
            {
                string[] BianHaoFenGe = Tools.SplitBianHao(a);
                int num = Convert.ToInt32(BianHaoFenGe[1]);
                List<SteelShape> DiJing2;
                if (a.Contains("-"))
                {
                    for (int i = 0; i < DiJing.Count; i++)
                    {
                        DiJing[i].auxValue2 = Tools.ceiling(DiJing[i].Length, DiJing[i].QZ);
                        DiJing[i].auxValue1 = (int)(DiJing[i].auxValue2 + DiJing[i].leftExtraLength + DiJing[i].rightExtraLength);
                    }
                    // Each OrderByDescending re-sorts the list, and LINQ ordering is stable, so
                    // the last key is primary: the effective order is zj1, then auxValue2,
                    // auxValue3 and auxValue1, all descending.
                    DiJing2 = DiJing.OrderByDescending(p => p.auxValue1).OrderByDescending(p2 => p2.auxValue3).OrderByDescending(p3 => p3.auxValue2).OrderByDescending(p4 => p4.JbZj.zj1).ToList();
                    for (int j = 0; j < DiJing2.Count; j++)
                    {
                        if (j > 0)
                        {
                            // Only a neighbour that IsSameAs rejects advances the number, so equal
                            // shapes adjacent in the sort share one mark.
                            if (!DiJing2[j].IsSameAs(DiJing2[j - 1]))
                            {
                                num++;
                            }
                        }
                        DiJing2[j].BH = BianHaoFenGe[0] + num + BianHaoFenGe[3];
                        DiJing2[j].GetLine(newLine: false, f);
                    }
                }
                else
                {
                    // The effective order is BanSign descending with Position descending as
                    // tie-break, which keeps shapes with the same plate stamp contiguous for the
                    // run scan below.
                    DiJing2 = DiJing.OrderByDescending(p5 => p5.Position).OrderByDescending(p6 => p6.BanSign).ToList();
                    int num3;
                    // Each pass handles one run of equal BanSign and then jumps past num3, the
                    // run's last index.
                    for (int k = 0; k < DiJing2.Count; k = num3 + 1)
                    {
                        int num2 = k;
                        num3 = k;
                        // The per-shape value is the rounded-up length plus SL. For two shapes in
                        // a run with values 1200 and 800, both get auxValue1 = 2000 and auxText1 =
                        // "1200" + zj + "/800" + zj.
                        int num4 = Tools.ceiling(DiJing2[k].Length, DiJing2[k].QZ) + DiJing2[k].SL;
                        int num5 = num4;
                        string text = num4.ToString() + DiJing2[k].JbZj.zj;
                        for (int l = k + 1; l < DiJing2.Count && DiJing2[k].BanSign == DiJing2[l].BanSign; l++)
                        {
                            num4 = Tools.ceiling(DiJing2[l].Length, DiJing2[l].QZ) + DiJing2[l].SL;
                            num5 += num4;
                            text = text + "/" + num4 + DiJing2[l].JbZj.zj;
                            num3 = l;
                        }
                        for (int m = num2; m <= num3; m++)
                        {
                            DiJing2[m].auxValue1 = num5;
                            DiJing2[m].auxText1 = text;
                        }
                    }
                    // Every shape of a plate shares the same total and text, so plates with
                    // identical make-up sort next to each other and can share a number.
                    List<SteelShape> DiJing3 = DiJing2.OrderByDescending(p10 => p10.auxValue1).ThenByDescending(p8 => p8.auxText1).ThenByDescending(p9 => p9.BanSign).ThenByDescending(p7 => p7.Position).ToList();
                    for (int n = 0; n < DiJing3.Count; n++)
                    {
                        // The number stays the same for the first shape, for another shape of the
                        // same plate, and for a plate whose total and text match the previous one;
                        // any other change advances it by one.
                        if (n == 0 || DiJing3[n].BanSign == DiJing3[n - 1].BanSign || DiJing3[n].auxValue1 == DiJing3[n - 1].auxValue1 && DiJing3[n].auxText1 == DiJing3[n - 1].auxText1)
                        {
                            DiJing3[n].BH = BianHaoFenGe[0] + num + BianHaoFenGe[3];
                        }
                        else
                        {
                            num++;
                            DiJing3[n].BH = BianHaoFenGe[0] + num + BianHaoFenGe[3];
                        }
                        DiJing3[n].GetLine(newLine: false, f);
                    }
                }
                // Writes back num + 1, the mark after the last one used, so the next caller
                // continues the sequence.
                a = BianHaoFenGe[0] + (num + 1) + BianHaoFenGe[2] + BianHaoFenGe[3];
            }
        }

        /// <summary>
        /// Follows the same scheme as SetDiJinBianHao for distribution bars: empty input leaves a
        /// unchanged, and b and d are passed to every BuildText call.
        /// </summary>
        private static void SetFenBuJinBianHao(List<Ban_FenBuJin> fbj, ref string a, string b , int d)
        {
            if (fbj.Count > 0)
            {
                string[] BianHaoFenGe = Tools.SplitBianHao(a);
                int num = Convert.ToInt32(BianHaoFenGe[1]);
                if (a.Contains("-"))
                {
                    // Because the chained sorts are stable, zj1 descending is the primary key and
                    // FigureType descending is the tie-break.
                    List<Ban_FenBuJin> list = fbj.OrderByDescending(p => p.FigureType).OrderByDescending(p1 => p1.GangJinZhiJu.zj1).ToList();
                    for (int i = 0; i < list.Count; i++)
                    {
                        // A new mark starts whenever zj1 or GenShu differs from the previous bar's
                        // value.
                        if (i > 0 && (list[i].GangJinZhiJu.zj1 != list[i - 1].GangJinZhiJu.zj1 || list[i].GenShu != list[i - 1].GenShu))
                        {
                            num++;
                        }
                        list[i].BianHao = BianHaoFenGe[0] + num + BianHaoFenGe[3];
                        list[i].BuildText(b, d);
                    }
                }
                else
                {
                    List<Ban_FenBuJin> list2 = new List<Ban_FenBuJin>();
                    // Sorts by ChangDu, then FigureType, descending. GroupBy keeps groups in order
                    // of first appearance and elements in source order, so SelectMany makes bars
                    // with equal Sign contiguous while keeping that order inside each group.
                    list2 = fbj.OrderByDescending(p2 => p2.FigureType).OrderByDescending(p3 => p3.ChangDu).GroupBy(p7 => p7.Sign).SelectMany(g => g).ToList();
                    int num3;
                    for (int j = 0; j < list2.Count; j = num3 + 1)
                    {
                        int num2 = j;
                        num3 = j;
                        int num4 = list2[j].GenShu;
                        // Reserved2 receives the run's GenShu total, and ExtraInfo a slash-joined
                        // text with one entry per bar built from GenShu and Reserved1, so every
                        // bar of a Sign carries the same summary.
                        string text = (list2[j].GenShu + list2[j].Reserved1).ToString();
                        for (int k = j + 1; k < list2.Count && list2[j].Sign == list2[k].Sign; k++)
                        {
                            num4 += list2[k].GenShu;
                            text = text + "/" + (list2[k].GenShu + list2[k].Reserved1);
                            num3 = k;
                        }
                        for (int l = num2; l <= num3; l++)
                        {
                            list2[l].Reserved2 = num4;
                            list2[l].ExtraInfo = text;
                        }
                    }
                    List<Ban_FenBuJin> list3 = new List<Ban_FenBuJin>();
                    // The effective order is FigureType, then ChangDu, then ExtraInfo, all
                    // descending, because the last OrderByDescending is primary.
                    list3 = list2.OrderByDescending(p4 => p4.ExtraInfo).OrderByDescending(p5 => p5.ChangDu).OrderByDescending(p6 => p6.FigureType).ToList();
                    for (int m = 0; m < list3.Count; m++)
                    {
                        // Keeps the current mark for the first bar, for a bar with the previous
                        // bar's Sign, or when both Reserved2 and ExtraInfo match; otherwise the
                        // mark advances by one.
                        if (m == 0 || list3[m].Sign == list3[m - 1].Sign || list3[m].Reserved2 == list3[m - 1].Reserved2 && list3[m].ExtraInfo == list3[m - 1].ExtraInfo)
                        {
                            list3[m].BianHao = BianHaoFenGe[0] + num + BianHaoFenGe[3];
                        }
                        else
                        {
                            num++;
                            list3[m].BianHao = BianHaoFenGe[0] + num + BianHaoFenGe[3];
                        }
                        list3[m].BuildText(b, d);
                    }
                }
                a = BianHaoFenGe[0] + (num + 1) + BianHaoFenGe[2] + BianHaoFenGe[3];
            }
        }

        [CommandMethod("HeBingBanBianHao")]
        public void HeBingBanBianHao()
        {
            string text = "找我给钢板赋编号";
            // On CAD versions below 25 the prompt text is also passed to Tools.BoBao_.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(text);
            }
            PromptSelectionOptions val = new PromptSelectionOptions();
            val.MessageForAdding = text + "\r\n 请选择同一区域范围内钢板";
            // Filters to LINE, LWPOLYLINE and POLYLINE entities that carry both XData markers;
            // only lines are processed below, so selected polylines are ignored.
            PromptSelectionResult val3 = Tools.WorkingEditor.GetSelection(val, Tools.SelFilter($"<and>" +
                $"<or><and><Start>LINE</Start>" +
                $"<XDATA>=目标定位钢板</XDATA>" +
                $"<XDATA>=gangban</XDATA>" +
                $"</and>" +
                $"<and><Start>LWPOLYLINE</Start>" +
                $"<XDATA>=目标定位钢板</XDATA>" +
                $"<XDATA>=gangban</XDATA>" +
                $"</and>" +
                $"<and><Start>POLYLINE</Start>" +
                $"<XDATA>=目标定位钢板</XDATA>" +
                $"<XDATA>=gangban</XDATA>" +
                $"</and>" +
                $"</or></and>"));
            // A cancelled or failed selection ends the command before BHtool is queued.
            if (val3.Status != PromptStatus.OK)
            {
                return;
            }
            using (Transaction tr = Tools.WorkingTransaction())
            {
                string text2 = "";
                // num serves both as the shared group stamp and as a flag: zero means no line has
                // been processed yet.
                long num = 0L;
                for (int i = 0; i < val3.Value.Count; i++)
                {
                    DBObject dBObject = tr.GetObject(val3.Value[i].ObjectId, OpenMode.ForWrite);
                    ResultBuffer xDataForApplication = dBObject.GetXDataForApplication(AutoDraw.AppName);
                    if (xDataForApplication == null)
                    {
                        continue;
                    }
                    Line line = dBObject as Line;
                    // Only lines whose second XData value is 13, 14, 1 or 6 are used. That value
                    // must be a boxed short or the cast throws, and XData with fewer than two
                    // values throws on indexing.
                    if (line != null && ((short)xDataForApplication.AsArray()[1].Value == 13 || (short)xDataForApplication.AsArray()[1].Value == 14 || (short)xDataForApplication.AsArray()[1].Value == 1 || (short)xDataForApplication.AsArray()[1].Value == 6))
                    {
                        SteelShape steelShape = new SteelShape(line, xDataForApplication.AsArray());
                        if (num == 0L)
                        {
                            // The first processed line supplies the shared mark, which is its own
                            // BH if longer than one character and "GB1" otherwise. It also
                            // supplies the stamp, the OA date times 100000, which changes about
                            // every 0.86 seconds.
                            text2 = ((steelShape.BH.Length > 1) ? steelShape.BH : "GB1");
                            num = (long)(DateTime.Now.ToOADate() * 100000.0);
                        }
                        steelShape.BH = text2;
                        steelShape.BanSign = num;
                        // Types 14, 1 and 6 are converted to 13 and moved to the DiJin layer, so
                        // every merged line ends up with type 13.
                        if (steelShape.ShapeType == 14 || steelShape.ShapeType == 1 || steelShape.ShapeType == 6)
                        {
                            steelShape.ShapeType = 13;
                            line.Layer = AutoDraw.LayerName_DiJin;
                        }
                        steelShape.GetLine(newLine: false, -1);
                    }
                }
                // Commits only when at least one line was processed; otherwise disposing the
                // transaction aborts any changes made to the opened objects.
                if (num != 0L)
                {
                    tr.Commit();
                }
            }
            // Queues BHtool to run after this command ends, even when nothing was committed.
            Tools.WorkingDocument.SendStringToExecute("BHtool ", false, false, false);
        }

        [CommandMethod("AddPrefixSuffix")]
        public void AddPrefixSuffix()
        {
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_("！！！添加前缀后缀！！！");
            }
            PromptStringOptions val = new PromptStringOptions("请输入文本");
            // The last entered text is offered as the default; a cancelled prompt leaves PrefixStr
            // unchanged and skips the overload call.
            val.DefaultValue = PrefixStr;
            PromptResult val2 = Tools.WorkingEditor.GetString(val);
            if (val2.Status == PromptStatus.OK)
            {
                PrefixStr = val2.StringResult.Trim();
                AddPrefixSuffix(PrefixStr);
            }
        }
    }
}
