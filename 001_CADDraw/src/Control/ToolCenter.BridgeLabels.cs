/*
 * Normalizes and re-lays out bridge annotation text in the active drawing. The command first asks
 * for a text height, then has the user pick circles and texts on four layers. It fixes the sizes
 * and layers of circles and S-number labels, and the mileage and reference-point texts among the
 * picks become anchors. Each anchor drives a crossing-window search below and to its right. The
 * small texts and polylines found there are merged, stacked into columns under the anchor at the
 * chosen height, and the polylines are moved beside their labels. All edits share one transaction
 * committed at the end, after which a follow-up command string is queued; the mouse handler only
 * starts the command by name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using CADDraw.Attributes;
using CADDraw.Tool;

namespace CADDraw.Control {
    public partial class ToolCenter : UserControl {
        [CommandMethod(nameof(EJZWZFD))]
        public void EJZWZFD() {
            // The hint is printed only when CADversion is below 25; the selection runs either way.
            if (EMenu.Current.CADversion < 25) {
                Tools.BoBao_("\n请先选择待改元素！");
            }

            // Only values from 100 to 250 are accepted. Any other value, or a cancel, returns
            // before anything is touched and leaves option_changjian unchanged. An accepted value
            // becomes the default for the next run.
            var opts = new PromptIntegerOptions("\n输入字高") {
                DefaultValue = option_changjian
            };
            var rrs = Tools.WorkingEditor.GetInteger(opts);
            if ((rrs.Status == PromptStatus.OK) && rrs.Value > 99 && rrs.Value < 251) {
                option_changjian = rrs.Value;
            }
            else {
                return;
            }

            if (EMenu.Current.CADversion < 25) {
                Tools.BoBao_("\n请先选择需要调整的车牌！");
            }
            var pso = new PromptSelectionOptions {
                MessageForAdding = "选择需要跟踪调整的大梁、小梁、横梁、车牌底图"
            };
            // The nested operators mean: the object is a circle or a single-line or multiline
            // text, and it lies on one of the four listed layers.
            var tvs = new[] {
                new TypedValue((int)DxfCode.Operator, "<AND"),
                new TypedValue((int)DxfCode.Operator, "<OR"),
                new TypedValue((int)DxfCode.Start, "CIRCLE"),
                new TypedValue((int)DxfCode.Start, "TEXT,MTEXT"),
                new TypedValue((int)DxfCode.Operator, "OR>"),
                new TypedValue((int)DxfCode.Operator, "<OR"),
                new TypedValue((int)DxfCode.LayerName, "概要车牌底图"),
                new TypedValue((int)DxfCode.LayerName, "横梁编号底图"),
                new TypedValue((int)DxfCode.LayerName, "线路里程标注"),
                new TypedValue((int)DxfCode.LayerName, "桥梁参考点"),
                new TypedValue((int)DxfCode.Operator, "OR>"),
                new TypedValue((int)DxfCode.Operator, "AND>")
            };
            var prs = Tools.WorkingEditor.GetSelection(pso, new SelectionFilter(tvs));
            if (prs.Status == PromptStatus.OK) {
                bool isMyL = false;
                using (var tr = Tools.WorkingTransaction()) {
                    var dts = new List<DBText>();
                    //规范化参考线图元的属性
                    //规范化车牌信息文字属性
                    LayerTools.CreateLayer("支读参考线", 0);
                    // Every picked object is opened for write. A circle under radius 40 is
                    // enlarged to exactly 40 and moved to the layer created just above, which is
                    // why CreateLayer must run before this loop.
                    for (int i = 0; i < prs.Value.Count; i++) {
                        var ent = tr.GetObject(prs.Value[i].ObjectId, OpenMode.ForWrite);
                        if (ent is Circle cir) {
                            if (cir.Radius < 40) {
                                cir.Radius = 40;
                                cir.Layer = "支读参考线";
                            }
                        }
                        else if (ent is DBText dt) {
                            // This matches "S" followed by 1 to 4 digits, and only labels shorter
                            // than 70 are changed. A rotated label (more than 0.1 rad) gets a
                            // +20,+45 shift on top of the general shift below.
                            if (Regex.IsMatch(dt.TextString, @"^S(\d{1,4})$")) {
                                if (dt.Height < 70) {
                                    if (Math.Abs(dt.Rotation) > 0.1) {
                                        dt.Height = 50;
                                        dt.Position = new Point3d(dt.Position.X + 20, dt.Position.Y + 45, 0);
                                    }
                                    if (dt.TextString.Length < 2) {
                                        dt.Height = 70;
                                        dt.Position = new Point3d(dt.Position.X - 7, dt.Position.Y - 17, 0);

                                    }
                                    else {
                                        // For example, an upright "S12" at (1000,500) ends at
                                        // (988,485) with height 60.
                                        dt.Height = 60;
                                        dt.Position = new Point3d(dt.Position.X - 12, dt.Position.Y - 15, 0);
                                    }
                                    dt.Layer = "桥横跨参考线";
                                }
                            }
                            else if (dt.Layer == "线路里程标注") {
                                // Mileage texts become anchors and are raised to at least
                                // option_changjian+50 (200 for an input of 150). Because of that
                                // height, the later pick, which takes only texts no taller than
                                // option+10, leaves them out.
                                dts.Add(dt);
                                if (dt.Height < option_changjian + 50) {
                                    dt.Height = option_changjian + 50;
                                }
                            }
                            else if (dt.Layer == "桥梁参考点") {
                                // Reference-point texts also become anchors. Only those shorter
                                // than the input are resized, to max(option+50, 250), and shifted
                                // 30 to the right.
                                dts.Add(dt);
                                if (dt.Height < option_changjian) {
                                    dt.Height = Math.Max(option_changjian + 50, 250);
                                    dt.Position = new Point3d(dt.Position.X + 30, dt.Position.Y, 0);
                                }
                                // isMyL stays true for the rest of the run once any
                                // reference-point text was picked. It then widens the spacing test
                                // and the column offsets for every anchor, not only this one.
                                isMyL = true;
                            }
                        }
                    }

                    // The second filter matches text or lightweight polylines on seven layers.
                    // These include the layers the circles and S labels were just moved to.
                    var tvs2 = new[] {
                        new TypedValue((int)DxfCode.Operator, "<AND"),
                        new TypedValue((int)DxfCode.Operator, "<OR"),
                        new TypedValue((int)DxfCode.Start, "TEXT,MTEXT"),
                        new TypedValue((int)DxfCode.Start, "LWPOLYLINE"),
                        new TypedValue((int)DxfCode.Operator, "OR>"),
                        new TypedValue((int)DxfCode.Operator, "<OR"),
                        new TypedValue((int)DxfCode.LayerName, "线路里程标注"),
                        new TypedValue((int)DxfCode.LayerName, "桥横跨参考线"),
                        new TypedValue((int)DxfCode.LayerName, "桥梁编号标注"),
                        new TypedValue((int)DxfCode.LayerName, "概要车牌底图"),
                        new TypedValue((int)DxfCode.LayerName, "横梁编号底图"),
                        new TypedValue((int)DxfCode.LayerName, "支读参考线"),
                        new TypedValue((int)DxfCode.LayerName, "横跨线路左右里程中心底图"),
                        new TypedValue((int)DxfCode.Operator, "OR>"),
                        new TypedValue((int)DxfCode.Operator, "AND>")
                    };
                    for (int i = 0; i < dts.Count; i++) {
                        // The window runs from the anchor's insertion point to 700 right and 1800
                        // down. A crossing selection also takes objects that only touch it.
                        var pr = Tools.WorkingEditor.SelectCrossingWindow(dts[i].Position,
                            new Point3d(dts[i].Position.X + 700, dts[i].Position.Y - 1800, 0),
                            new SelectionFilter(tvs2));
                        if (pr.Status == PromptStatus.OK && pr != null) {
                            var zhudwg = new ZhuDWG {
                                MC = dts[i]
                            };
                            var mcts = new List<DBText>();
                            var mcts1_2 = "";
                            var mcts3_4 = new List<DBText>();
                            var mcts3_41 = "";

                            foreach (SelectedObject o in pr.Value) {
                                var ent = tr.GetObject(o.ObjectId, OpenMode.ForWrite);
                                if (ent is DBText dt) {
                                    // The else-if order matters: the two plate layers are checked
                                    // before any text pattern, so a "/" on those layers never
                                    // reaches the CD list.
                                    if (dt.Height <= option_changjian + 10) {
                                        //匹配
                                        if (dt.Layer == "概要车牌底图") {
                                            // On each plate layer, "/" texts are kept. The string
                                            // of any other text is remembered (the last one read
                                            // wins) and that text is erased.
                                            if (dt.TextString == "/") {
                                                mcts.Add(dt);
                                            }
                                            else {
                                                mcts1_2 = dt.TextString;
                                                dt.Erase();
                                            }
                                        }
                                        else if (dt.Layer == "横梁编号底图") {
                                            if (dt.TextString == "/") {
                                                mcts3_4.Add(dt);
                                            }
                                            else {
                                                mcts3_41 = dt.TextString;
                                                dt.Erase();
                                            }
                                        }
                                        else if (Regex.IsMatch(dt.TextString, @"^[1-4/]$")) {
                                            zhudwg.CD.Add(dt);
                                        }
                                        else if (Regex.IsMatch(dt.TextString, @"^S(\d{3,})$")) {
                                            dt.Erase();
                                            //核查是否有多个文字S开头并移除
                                        }
                                        else if (Regex.IsMatch(dt.TextString, @"^(\d{1,2})$")) {
                                            zhudwg.PJ.Add(dt);
                                        }
                                        else if (dt.Layer == "横跨线路左右里程中心底图") {
                                            zhudwg.PJ.Add(dt);
                                        }
                                    }
                                }
                                else if (ent is Polyline plyne) {
                                    zhudwg.ZhuJin.Add(plyne);
                                }
                            }
                            // The first "/" absorbs the erased text; for example, "/" plus "12"
                            // becomes "/12" and joins PJ.
                            if (mcts.Count > 0 && mcts1_2.Length > 0) {
                                mcts[0].TextString += mcts1_2;
                                zhudwg.PJ.Add(mcts[0]);
                            }
                            if (mcts3_4.Count > 0 && mcts3_41.Length > 0) {
                                mcts3_4[0].TextString += mcts3_41;
                                zhudwg.PJ.Add(mcts3_4[0]);
                            }

                            // The sort puts the text with the highest Y first, so the column keeps
                            // top-to-bottom order.
                            zhudwg.PJ.Sort((i1, i2) => i2.Position.Y.CompareTo(i1.Position.Y) >= 0 ? 1 : -1);
                            Point3d jspt = new Point3d(dts[i].Position.X + 30, (dts[i].Position.Y - option_changjian - 50), 0);
                            // Each text moves into a column at jspt, stepping down by option+20.
                            // With input 150 and an anchor at (1000,5000), jspt is (1030,4800) and
                            // the second text lands at (1030,4630). The old Y and the old height
                            // are read before the move. If the original gap to the next text
                            // exceeds 2× (3× with isMyL) that old height, the loop stops and the
                            // remaining texts stay where they were.
                            for (int k = 0; k < zhudwg.PJ.Count; k++) {
                                var y = zhudwg.PJ[k].Position.Y;
                                zhudwg.PJ[k].Position = new Point3d(jspt.X, jspt.Y - (option_changjian + 20) * k, 0);
                                var spHeight = zhudwg.PJ[k].Height * (isMyL ? 3 : 2);
                                zhudwg.PJ[k].Height = option_changjian;
                                if (k < zhudwg.PJ.Count - 1) {
                                    if (y - zhudwg.PJ[k + 1].Position.Y > spHeight) {
                                        break;
                                    }
                                }
                            }
                            // Worked example with input 150: 150×0.52×6 = 468, so jt1 =
                            // 1030+468+250 = 1748. jt2 = 5000−50−75 uses integer division, so
                            // 151/2 also gives 75.
                            double jt1 = jspt.X + option_changjian * 0.52 * 6 + (isMyL ? 350 : 250);
                            double jt2 = dts[i].Position.Y - 50 - option_changjian / 2;
                            // Polylines are paired only when there is at least one and their count
                            // equals the CD count. The j-th highest polyline start is paired with
                            // the j-th highest label.
                            if (zhudwg.ZhuJin.Count > 0 && zhudwg.CD.Count == zhudwg.ZhuJin.Count) {
                                zhudwg.ZhuJin.Sort((p1, p2) => p2.StartPoint.Y.CompareTo(p1.StartPoint.Y));
                                zhudwg.CD.Sort((c1, c2) => c2.Position.Y.CompareTo(c1.Position.Y));
                                for (int j = 0; j < zhudwg.CD.Count; j++) {
                                    var y = zhudwg.CD[j].Position.Y;
                                    zhudwg.CD[j].Position = new Point3d(jt1, jspt.Y - (option_changjian + 20) * j, 0);
                                    var spHeight = zhudwg.CD[j].Height * (isMyL ? 3 : 2);
                                    zhudwg.CD[j].Height = option_changjian;
                                    Point3d pt = new Point3d(jt1 - (isMyL ? 300 : 200), jt2 - (option_changjian + 20) * j, 0);
                                    // The displacement brings the polyline's first vertex to pt;
                                    // in the example above, that is (1548, 4875−170j).
                                    zhudwg.ZhuJin[j].TransformBy(Matrix3d.Displacement(pt - zhudwg.ZhuJin[j].GetPoint3dAt(0)));
                                    if (j < zhudwg.CD.Count - 1) {
                                        if (y - zhudwg.CD[j + 1].Position.Y > spHeight) {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Erasures, merged strings, resizes and moves for all anchors are saved
                    // together here.
                    tr.Commit();
                }

                // The string is queued and runs after this command ends. The trailing space acts
                // as Enter, and the command is not echoed.
                Tools.WorkingDocument.SendStringToExecute("cz0rMC ", false, false, false);
            }
        }

        private void EJZWZFD_MouseClick(object sender, MouseEventArgs e) {
            // The button runs the command through the command line instead of calling EJZWZFD
            // directly, so it executes in command context. AutoCAD command names are
            // case-insensitive, so the lowercase name reaches the same method.
            Tools.WorkingDocument.SendStringToExecute("ejzwzfd ", false, false, false);
        }
    }
}
