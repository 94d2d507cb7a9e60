/*
 * Drives a context menu on the slab property grid and the AutoCAD commands its items start. When
 * the menu opens, MenuOpening uses the selected row's label to pick which of nine menu items to
 * show. ShowMenuItems then stores that row and its value as text in static fields. Each click
 * handler queues a command with SendStringToExecute, so the command runs after the menu has closed
 * and reads those static fields instead of the grid. The menu must therefore have opened on the
 * right row before a command reads Ban.ItemValue or Ban.gridItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Text.RegularExpressions;
using CADDraw.Attributes;
using CADDraw.DrawRule;
using CADDraw.Shape;
using CADDraw.Tool;

namespace CADDraw.Control
{
    public partial class Ban : UserControl
    {
        /// <summary>
        /// The label checks run in order, so a label containing several keywords takes the first
        /// branch that matches. Labels that match none cancel the menu, so nothing is shown. For
        /// example, a label containing "降板高差" shows items 6 and 7.
        /// </summary>
        private void MenuOpening(object a, System.ComponentModel.CancelEventArgs b)
        {
            string text = this.gd_Data.SelectedGridItem.Label;
            if (text.Contains("成品参数"))
            {
                // new int[1] holds one zero element, so only item 0 is shown.
                ShowMenuItems(b, new int[1]);
            }
            else if (text.Contains("板厚"))
            {
                ShowMenuItems(b, new int[]
                {
                    1
                });
            }
            else if (text.Contains("规格间距") || text.Contains("配筋▼"))
            {
                ShowMenuItems(b, new int[]
                {
                    2
                });
            }
            else if (text.Contains("盖筋取整"))
            {
                ShowMenuItems(b, new int[]
                {
                    3
                });
            }
            else if (text.Contains("架状钢筋"))
            {
                ShowMenuItems(b, new int[]
                {
                    4
                });
            }
            else if (text.Contains("合并加腋筋"))
            {
                ShowMenuItems(b, new int[]
                {
                    5
                });
            }
            else if (text.Contains("降板高差"))
            {
                ShowMenuItems(b, new int[]
                {
                    6,7
                });
            }
            else if (text.Contains("板洞口"))
            {
                ShowMenuItems(b, new int[]
                {
                    8
                });
            }
            else
            {
                b.Cancel = true;
            }
        }
        /// <summary>
        /// Shows exactly the items whose index is in b and hides the others among indices 0 to 8,
        /// so the strip needs at least nine items. It then records the row for the commands that
        /// run after the menu closes.
        /// </summary>
        private void ShowMenuItems(System.ComponentModel.CancelEventArgs a, int[] b)
        {
            for (int i = 0; i < 9; i++)
            {
                if (b.Contains(i))
                {
                    this.contextMenuStrip1.Items[i].Visible = true;
                }
                else
                {
                    this.contextMenuStrip1.Items[i].Visible = false;
                }
            }
            Ban.gridItem = this.gd_Data.SelectedGridItem;
            // The value is kept as text; CDQZXG and XiuGaiBanHou parse it as an integer later.
            Ban.ItemValue = this.gd_Data.SelectedGridItem.Value.ToString();
            a.Cancel = false;
        }

        private void PickThicknessText_Click(object a, EventArgs b)
        {
            // The row value is copied before the command is queued, because the command runs only
            // after this handler returns.
            ETreeView.ZG = ItemValue;
            // The trailing newline submits the command; SendStringToExecute queues it in the
            // document's command context.
            Tools.WorkingDocument.SendStringToExecute("SelBanJBZJ\n", false, false, false);
        }

        private void DrawBorder_Click(object a, EventArgs b)
        {
            Tools.WorkingDocument.SendStringToExecute("EJHZJB\n", false, false, false);
        }

        /// <summary>
        /// Prompts for TEXT entities only and converts each string with Tools.CadToText. The first
        /// text, in selection order, is then written into slab settings if a Ban row is stored, or
        /// into wall settings if a QiangJiSuan row is stored. Both blocks run when both rows are
        /// set.
        /// </summary>
        [CommandMethod("SelBanJBZJ")]
        public void SelBanJBZJ()
        {
            string text = "请选取配筋文字（选取多个可连接）";
            // With CADversion below 25 the prompt text is also passed to Tools.BoBao_.
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(text);
            }
            PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
            promptSelectionOptions.MessageForAdding = text;
            PromptSelectionResult promptSelectionResult = Tools.WorkingEditor.GetSelection(promptSelectionOptions, new SelectionFilter(new TypedValue[]{new TypedValue((int)DxfCode.Start, "TEXT")}));
            if (promptSelectionResult.Status != PromptStatus.OK || promptSelectionResult.Value.Count == 0)
            {
                return;
            }
            using (Transaction transaction = Tools.WorkingTransaction())
            {
                // Array order follows selection order, so array[0] is the first text selected.
                string[] array = new string[promptSelectionResult.Value.Count];
                for (int i = 0; i < promptSelectionResult.Value.Count; i++)
                {
                    DBText dbtext = promptSelectionResult.Value[i].ObjectId.GetObject(OpenMode.ForRead) as DBText;
                    array[i] = Tools.CadToText(dbtext.TextString);
                }
                string pattern = "\\d+\\.?\\d*";
                // A first text of four characters or fewer is ignored entirely, and no refresh
                // happens.
                if (Ban.gridItem != null && array[0].Length > 4)
                {
                    if(Ban.gridItem.Label.Contains("规格间距"))
                    {
                        // 拆分array字符串数组，只保留数字和小数点
                        if (array.Length > 1 && array[1].Length > 4)
                        {
                            // With two usable texts, the first is the base value and the second
                            // decides how the two are joined.
                            EBan.Current.JBZJ_PB = array[0];
                            // 如果array[1]含有10*100，则用*连接在前面，否则用+连接在后面
                            if (array[1].Contains("10*100"))
                            {
                                // Takes the first number found in the second text. For example,
                                // "C8@200" followed by "10*100 X" gives "10*C8@200".
                                EBan.Current.JBZJ_PB = Regex.Match(array[1], pattern).Value + "*" + EBan.Current.JBZJ_PB;
                            }
                            else
                            {
                                // Otherwise the two texts are joined with '+', for example "A+B".
                                EBan.Current.JBZJ_PB += "+" + array[1];
                            }
                            
                        }
                        else if(Regex.IsMatch(array[0], "\\d+\\*\\d+\\+\\d+"))
                        {
                            // 正则表达式匹配25*50+50这样的字符串
                            Match match = Regex.Match(array[0], "(?<数值>\\d+)\\*(?<数值2>\\d+)\\+(?<数值3>\\d+)");
                            // Uses the third number, then '*', then the first number, so
                            // "25*50+50" becomes "50*25". The pattern is not anchored, so the
                            // match may sit anywhere in the text.
                            EBan.Current.JBZJ_PB = match.Groups["数值3"].Value + "*" + match.Groups["数值"].Value;
                        }
                        else
                        {
                            // 将array[0]中的数字和小数点提取出来
                            EBan.Current.JBZJ_PB = array[0];
                        }
                    }
                    else
                    {
                        // The other labels take the first text unchanged. A label matching none of
                        // them changes nothing, but the grid is still refreshed.
                        string value = array[0];
                        if (Ban.gridItem.Label.Contains("分布筋"))
                        {
                            EBan.Current.JBZJ_FBJ = value;
                        }
                        else if (Ban.gridItem.Label.Contains("温度筋"))
                        {
                            EBan.Current.JBZJ_WDJ = value;
                        }
                        else if (Ban.gridItem.Label.Contains("加腋板"))
                        {
                            EBan.Current.JBZJ_JYB = value;
                        }
                    }
                    // The slab palette is redrawn so the grid shows the new value.
                    Palettes.main_Ban.ShowCurrentBan();
                }
                // For the wall grid, 立筋 keeps only the first number of the first text, while 水平筋
                // joins every selected text with '+', so ["A","B"] gives "A+B".
                if (QiangJiSuan.gridItem != null && array[0].Length > 4)
                {
                    if (QiangJiSuan.gridItem.Label.Contains("立筋"))
                    {
                        EQiangMenu.Current.LJ_LiJin = Regex.Match(array[0], pattern).Value;
                    }
                    else if (QiangJiSuan.gridItem.Label.Contains("水平筋"))
                    {
                        EQiangMenu.Current.SPJ_PJ = string.Join("+", array);
                    }
                    Palettes.main_QiangJiSuan.RefreshProperty();
                }
            }
        }




        /// <summary>
        /// Queues CDQZXG; the command uses Ban.ItemValue from the row that opened the menu.
        /// </summary>
        private void FixCutCount_Click(object a, EventArgs b)
        {
            Tools.WorkingDocument.SendStringToExecute("CDQZXG\n", false, false, false);
        }
        // 切钢筋数量
        [CommandMethod("CDQZXG")]
        public void CDQZXG()
        {
            // The selection is limited to entities that carry xdata under AutoDraw.AppName.
            // Because SingleOnly is set, the first pick ends the prompt.
            string text = "请选择误切的钢筋（可以多选)";

            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(text);
            }

            PromptSelectionOptions selOp = new PromptSelectionOptions();
            selOp.MessageForAdding = text;
            selOp.SingleOnly = true;

            SelectionFilter filter = new SelectionFilter(new TypedValue[]
                {new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName)});
            PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(selOp, filter);
            if (psr.Status != PromptStatus.OK)
            {
                return;
            }
            using (Transaction _Transaction = Tools.WorkingTransaction())
            {

                List<SteelShape> list = new List<SteelShape>();
                int _col = -1;
                foreach (SelectedObject item in psr.Value)
                {
                    var dbObject =
                        item.ObjectId.GetObject(OpenMode.ForWrite) as Entity;
                    ResultBuffer rb = dbObject.GetXDataForApplication(AutoDraw.AppName);
                    if (rb == null)
                    {
                        // 函数递归
                        CDQZXG();
                    }
                    TypedValue[] data = rb.AsArray();
                    // The second xdata entry is read as a short kind code. Only kinds 1, 6, 13 and
                    // 14 go on, and of those only Line entities are collected.
                    short _kind = (short)data[1].Value;
                    if (_kind != 1 && _kind != 6 && _kind != 13 && _kind != 14)
                    {
                        continue;
                    }
                    var _line = dbObject as Line;
                    if (_line != null)
                    {
                        list.Add(new SteelShape(_line, data));
                        if (_col == -1)
                        {
                            // Uses the color of the first collected line modulo 7 for every
                            // redrawn shape; for example, ColorIndex 9 gives 2.
                            _col = _line.ColorIndex % 7;
                        }
                    }

                }

                //增加的扣除的
                int _ad = int.Parse(Ban.ItemValue) != 0 ? int.Parse(Ban.ItemValue) : 1;

                // Every collected shape gets the same QZ value and is rebuilt through GetLine with
                // the shared color before the commit.
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].QZ = (_ad);
                    list[i].GetLine(false, _col);
                }
                _Transaction.Commit();
            }
            Tools.WorkingDocument.SendStringToExecute("Cancel", false, false, false);
        }
        /// <summary>
        /// Keeps IsMJ in step with the checkbox state.
        /// </summary>
        private void MJCheckBox_CheckedChanged(object a, System.EventArgs b)
        {
            IsMJ = this.chk_IsMJ.Checked;
        }

        
        private void ChangeThickness_Click(object a, EventArgs b)
        {
            Tools.WorkingDocument.SendStringToExecute("XiuGaiBanHou\n", false, false, false);
        }
        //修改板厚
        [CommandMethod("XiuGaiBanHou")]
        public void XiuGaiBanHou()
        {
            // Only LWPOLYLINE entities with xdata under AutoDraw.AppName can be picked. Of those,
            // only the ones whose second XData entry equals 0 are changed.
            PromptSelectionOptions selOp = new PromptSelectionOptions();
            selOp.MessageForAdding = "请选板幅线";
            SelectionFilter filter = new SelectionFilter(new TypedValue[]
            {
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                new TypedValue((int)DxfCode.Start, "LWPOLYLINE")
            });

            PromptSelectionResult psr = Tools.WorkingEditor.GetSelection(selOp, filter);
            if (psr.Status == PromptStatus.OK)
            {
                using (Transaction _Transaction = Tools.WorkingTransaction())
                {

                    // Values below 50 fall back to 100, so "30" gives 100 and "120" gives 120. The
                    // value is parsed with Int32.Parse, which throws FormatException on
                    // non-numeric text.
                    int _Thickness = Int32.Parse(Ban.ItemValue) >= 50 ? Int32.Parse(Ban.ItemValue) : 100;
                    SelectionSet ss = psr.Value;
                    for (int i = 0; i < ss.Count; i++)
                    {
                        var line = ss[i].ObjectId.GetObject(OpenMode.ForWrite) as Polyline;
                        if (line.GetXDataForApplication(AutoDraw.AppName) != null &&
                            (short)line.XData.AsArray()[1].Value == 0)
                        {
                            TypedValue[] data = line.XData.AsArray();
                            // The third entry of the entity's full XData buffer is replaced with
                            // the thickness as a 32-bit integer, and the whole buffer is written
                            // back.
                            data[2] = new TypedValue((int)DxfCode.ExtendedDataInteger32, _Thickness);
                            line.XData = new ResultBuffer(data);
                        }
                    }

                    _Transaction.Commit();
                }
                Tools.WorkingDocument.SendStringToExecute("Cancel", false, false, false);
            }
        }

        private void SetBorderTypeX_Click(object a, EventArgs b)
        {
            // BianKuanType is set before the command is queued. EJHZJB reads it to choose the edge
            // widths, the label text and the layer; 21 is used here.
            BianKuanType = 21;
            Tools.WorkingDocument.SendStringToExecute("EJHZJB\n", false, false, false);
        }
        private void SetBorderTypeY_Click(object a, EventArgs b)
        {
            // Same as the X handler, but with type 22, which leaves the edge widths at zero unless
            // the line scan sets them.
            BianKuanType = 22;
            Tools.WorkingDocument.SendStringToExecute("EJHZJB\n", false, false, false);
        }

        // 二板划中间
        [CommandMethod("EJHZJB")]
        public void EJHZJB()
        {
            // A border with fewer than four vertices, or none at all, ends the command. This is
            // also the only exit from the repeat at the end.
            Polyline _polyline = Tools.DrawBanBianKuan();
            // 如果_polyline是空的，或者_polyline只有三个点以下，则直接返回
            if (_polyline == null || _polyline.NumberOfVertices < 4)
            {
                return;
            }
            using (Transaction transaction = Tools.WorkingTransaction())
            {
                // 默认值无意义
                List<int> widthList = new List<int>(new int[_polyline.NumberOfVertices]);
                // widthList holds one entry per edge, indexed by its start vertex, and starts at
                // zero.
                Point3dCollection _point3dCollection = new Point3dCollection();
                double _distance = 1000d;
                // Offsets the border by +1000 and then by -1000. Only an offset curve longer than
                // the border plus 1000 adds its vertices, and these vertices form the crossing
                // polygon.
                for (int i = 0; i < 2; i++)
                {
                    // 框选钢筋数量
                    foreach (DBObject dbObj in _polyline.GetOffsetCurves(_distance - 2 * _distance * i))
                    {
                        if (dbObj is Polyline && (dbObj as Polyline).Length > _polyline.Length + 1000d)
                        {
                            Polyline xian = (Polyline) dbObj;
                            for (int j = 0; j < xian.NumberOfVertices; j++)
                            {
                                _point3dCollection.Add(xian.GetPoint3dAt(j));
                            }

                            break;
                        }
                    }
                }
                // The crossing polygon catches Line entities lying on or near the border.
                PromptSelectionResult psr = Tools.WorkingEditor.SelectCrossingPolygon(_point3dCollection,
                    new SelectionFilter(new TypedValue[]
                        {new TypedValue((int) DxfCode.Start, "Line")}));
                // 将直线保存到List，只存长度大于350的线

                List<Line> _lines = new List<Line>();
                // Only lines longer than 350 are kept. They are opened for write because the ones
                // lying on a border edge are erased below.
                if (psr.Status == PromptStatus.OK && psr != null)
                {
                    foreach (SelectedObject so in psr.Value)
                    {
                        Line _line = transaction.GetObject(so.ObjectId, OpenMode.ForWrite) as Line;
                        if (_line.Length > 350)
                        {
                            _lines.Add(_line);
                        }
                    }
                }

                
                // 把_polyline分解成点集合
                List<Point2d> point2dCollection = new List<Point2d>();
                for (int i = 0; i < _polyline.NumberOfVertices; i++)
                {
                    point2dCollection.Add(_polyline.GetPoint2dAt(i));
                }

                // 把point2dCollection里面的点重新排序，如果Polygon是逆时针，就转换成顺时针
                if (!Tools.PolygonDirection(point2dCollection))
                {
                    // A border that PolygonDirection rejects is reversed and rebuilt as a new
                    // in-memory Polyline, and this new Polyline is the one passed to Ban_JianBan.
                    point2dCollection.Reverse();
                    _polyline = new Polyline();
                    for (int i = 0; i < point2dCollection.Count; i++)
                    {
                        _polyline.AddVertexAt(i, point2dCollection[i], 0, 0, 0);
                    }
                }

                // num is the width for type-21 edges. For example, BK_JB 80 with BH_DJ 120 gives
                // 150, and BK_JB 200 gives 200.
                int num = EBan.Current.BK_JB <= 100 ? Math.Max(150, EBan.Current.BH_DJ) : EBan.Current.BK_JB;

                // 重新添加点
                for (int i = 0; i < point2dCollection.Count; i++)
                {
                    // 跟最后的连接
                    Point2d _point2d1 = point2dCollection[i + 1 >= point2dCollection.Count ? 0 : i + 1];
                    // 这个dir其实是垂直方向

                    Vector2d dir = Tools.RotateLeft90((_point2d1 - point2dCollection[i]).GetNormal());
                    // Edge i runs from vertex i to vertex i+1, and the last edge wraps round to
                    // vertex 0. The test segment starts 50 behind the edge midpoint and reaches
                    // 10000 along the rotated edge direction.
                    Point2d midPoint = point2dCollection[i] + ((_point2d1 - point2dCollection[i]) / 2);
                    var ray = new LineSegment2d(midPoint - dir * 50, midPoint + dir * 10000);

                    List<double> dList = new List<double>();
                    for (int j = 0; j < _lines.Count; j++)
                    {
                        var r = ray.IntersectWith(new LineSegment2d(Tools.ToPoint2d(_lines[j].StartPoint),
                            Tools.ToPoint2d(_lines[j].EndPoint)));
                        if (r != null)
                        {
                            // Records how far each crossing line lies from the edge midpoint.
                            dList.Add((r[0] - midPoint).Length);
                        }
                    }

                    // With at least two hits and the nearest under 50, the first distance in [180,
                    // 1000) becomes a negative rounded width, so 249.6 gives -250. Such an edge
                    // then skips both the erasing and the type-21 width.
                    if (dList.Count > 1)
                    {
                        dList.Sort();
                        if (dList[0] < 50)
                        {
                            for (int j = 1; j < dList.Count; j++)
                            {
                                if (dList[j] >= 180 && dList[j] < 1000)
                                {
                                    widthList[i] = -(int)(dList[j] + 0.501);
                                    break;
                                }
                            }
                            if (widthList[i] < 0)
                            {
                                // 跳过后续代码
                                continue;
                            }

                        }
                    }

                    for (int j = 0; j < _lines.Count; j++)
                    {
                        Point2d _start = Tools.ToPoint2d(_lines[j].StartPoint);
                        Point2d _stop = Tools.ToPoint2d(_lines[j].EndPoint);
                        // A line counts as lying on the edge when both of its ends are within 10
                        // of the edge's ends, in either direction.
                        bool _sameEdge = ((point2dCollection[i] - _start).Length < 10 && (_point2d1 - _stop).Length < 10)
                            || ((point2dCollection[i] - _stop).Length < 10 && (_point2d1 - _start).Length < 10);
                        if (!_sameEdge)
                        {
                            continue;
                        }

                        _lines[j].Erase();
                        // 去掉钢筋
                        _lines.RemoveAt(j);
                        // After RemoveAt, the index is stepped back so the line that shifted into
                        // slot j is checked too.
                        j--;
                    }
                    if (BianKuanType == 21)
                    {
                        // Type 21 overrides the width of every edge not skipped above; type 22
                        // leaves the width at zero.
                        widthList[i] = num;
                    }

                }

                // Ban_JianBan gets the bar diameter, the spacing, the border and the per-edge
                // widths.
                Ban_JianBan jianban = new Ban_JianBan(EBan.Current.BH_DJ, (int)EBan.Current.GC_JB, _polyline, widthList);
                Point3d _centre = Tools.Centre(_polyline.Bounds.Value);
                // The label is placed at the centre of the border's bounds. Type 21 shows the
                // GC_JB spacing, and any other type shows a fixed 100.
                var text = DrawRuleText.AddText(_centre,
                    BianKuanType == 21 ? $"X筋架钢筋 钢筋间距:{EBan.Current.GC_JB}" : "Y筋架钢筋 钢筋间距:100", 300, 0, 150);
          
                // The xdata is saved on the label before it is added, on the X or Y layer
                // according to the type.
                jianban.SaveXData(text, BianKuanType);
                Tools.AddEntity(transaction, text,  BianKuanType == 21?AutoDraw.LayerName_JK_X:AutoDraw.LayerName_JK_Y);
                
                transaction.Commit();
            }
            // After the commit the command starts over for another border, until the border
            // drawing returns null or fewer than four vertices.
            EJHZJB();
        }

        private void LastCommand_Click(object a, System.EventArgs b)
        {
            // Queues XiuGaiGaoCa with the same trailing newline as the other handlers.
            Tools.WorkingDocument.SendStringToExecute("XiuGaiGaoCa\n", false, false, false);
        }
    }
}
