using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using acadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Cass = D3ENB2lwbSuHcUJqGS.q6vi4cTpwvpAMoYAu4;

using LWPolyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using CADDraw.Attributes;
using CADDraw.Shape;
using CADDraw.Tool;

namespace CADDraw.Control
{
    public partial class DwgTool : UserControl
    {
        #region TextJoin

        private void DwgTool_MouseClick(object sender, EventArgs e)
        {
            PromptSelectionOptions op = new PromptSelectionOptions();
            string msg = Cass.ibnnlmtQUS(67986);
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(msg);
            }
            op.MessageForAdding = msg;

            PromptSelectionResult PSR = Tools.WorkingEditor.GetSelection(op, Tools.SelFilter(Cass.ibnnlmtQUS(68020)));
            if (PSR.Status != PromptStatus.OK) return;

            UnlockLayer();
            Transaction Trans = Tools.WorkingTransaction();
            IDisposable docLock = null;
            try
            {
                docLock = Tools.WorkingDocument.LockDocument();
                for (int i = 0; i < PSR.Value.Count; i++)
                {
                    DBObject obj = Trans.GetObject(PSR.Value[i].ObjectId, OpenMode.ForWrite);
                    if (obj as LWPolyline != null)
                    {
                        if ((obj as LWPolyline).Elevation != 0)
                        {
                            (obj as LWPolyline).Elevation = 0;
                        }
                    }
                    else if (obj as Polyline2d != null)
                    {
                        if ((obj as Polyline2d) != null)
                        {
                            LWPolyline ll = new LWPolyline();
                            BlockTableRecord btr = Trans.GetObject((obj as Polyline2d).OwnerId, OpenMode.ForWrite) as BlockTableRecord;
                            ll.ConvertFrom(obj as Entity, false);
                            (obj as Entity).Erase();
                            if (ll.Elevation != 0)
                            {
                                ll.Elevation = 0;
                            }

                            btr.AppendEntity(ll);
                            Trans.AddNewlyCreatedDBObject(ll, true);
                        }
                    }
                    else if (obj as Line != null)
                    {
                        if ((obj as Line).StartPoint.Z == 0 && (obj as Line).EndPoint.Z == 0) continue;

                        (obj as Line).StartPoint = new Point3d((obj as Line).StartPoint.X, (obj as Line).StartPoint.Y, 0);
                        (obj as Line).EndPoint = new Point3d((obj as Line).EndPoint.X, (obj as Line).EndPoint.Y, 0);
                    }
                    else if (obj as DBText != null)
                    {
                        if ((obj as DBText).Position.Z != 0)
                        {
                            (obj as DBText).Position = new Point3d((obj as DBText).Position.X, (obj as DBText).Position.Y, 0);
                        }
                    }
                }

                Trans.Commit();
            }
            finally
            {
                Trans?.Dispose();
                docLock?.Dispose();
            }
        }

        private void TextJoin_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                option_join = 1;
            else
                option_join = 0;

            Tools.WorkingDocument.SendStringToExecute(Cass.ibnnlmtQUS(68038), false, false, false);
        }

        [CommandMethod("TextJoin")]
        public void TextJoin()
        {
            string str = Cass.ibnnlmtQUS(68060);
            string msg = Cass.ibnnlmtQUS(68066);
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(msg);
            };

            PromptStringOptions op2 = new PromptStringOptions(Cass.ibnnlmtQUS(68084));
            op2.DefaultValue = str;

            str = Tools.WorkingEditor.GetString(op2).StringResult;
            int space_value = 0;
            if (Regex.IsMatch(str, Cass.ibnnlmtQUS(68132)))
            {
                string n = Regex.Match(str, Cass.ibnnlmtQUS(68150)).Value;
                space_value = int.Parse(n);
                str = str.Replace(n, "");
            }

            if (str == Cass.ibnnlmtQUS(68168))
            {
                str = "";
            }

            while (true)
            {
                PromptSelectionOptions op = new PromptSelectionOptions();
                msg = Cass.ibnnlmtQUS(68176);
                if (EMenu.Current.CADversion < 25)
                {
                    Tools.BoBao_(msg);
                }
                op.MessageForAdding = msg;
                PromptSelectionResult PSR = Tools.WorkingEditor.GetSelection(op, new SelectionFilter(new[]
                {
                    new TypedValue(0, Cass.ibnnlmtQUS(68196))
                }));
                if (PSR.Status != PromptStatus.OK) return;

                Transaction Trans = Tools.WorkingTransaction();
                try
                {
                    Tools.WorkingDocument.LockDocument();
                    if (PSR.Value.Count == 2)
                    {
                        DBText Dt1 = Trans.GetObject(PSR.Value[0].ObjectId, OpenMode.ForWrite) as DBText;
                        DBText Dt2 = Trans.GetObject(PSR.Value[1].ObjectId, OpenMode.ForWrite) as DBText;

                        Dt1.TextString = Dt1.TextString + str + Dt2.TextString;
                        Dt2.Erase();
                    }
                    else
                    {
                        List<Text_Join>[] lists = new List<Text_Join>[2];
                        lists[0] = new List<Text_Join>();
                        lists[1] = new List<Text_Join>();

                        for (int i = 0; i < PSR.Value.Count; i++)
                        {
                            DBText Dt1 = Trans.GetObject(PSR.Value[i].ObjectId, OpenMode.ForWrite) as DBText;
                            if (Dt1.Rotation > 4.72 || Dt1.Rotation < 0.79)
                            {
                                lists[0].Add(new Text_Join(Dt1));
                            }
                            else
                            {
                                lists[1].Add(new Text_Join(Dt1));
                            }
                        }

                        //排序
                        if (option_join == 0)
                        {
                            lists[0].Sort((a, b) => b.StartPoint.Y.CompareTo(a.StartPoint.Y));
                            lists[1].Sort((a, b) => b.StartPoint.X.CompareTo(a.StartPoint.X));
                        }
                        else if (option_join == 1)
                        {
                            lists[0].Sort((a, b) => a.StartPoint.X.CompareTo(b.StartPoint.X));
                            lists[1].Sort((a, b) => a.StartPoint.Y.CompareTo(b.StartPoint.Y));
                        }

                        for (int k = 0; k < 2; k++)
                        {
                            if (lists[k].Count <= 1) continue;

                            for (int i = 0; i < lists[k].Count; i++)
                            {
                                if (lists[k][i].Used) continue;

                                Text_Join t1 = lists[k][i];
                                for (int j = i + 1; j < lists[k].Count; j++)
                                {
                                    if (lists[k][j].Used) continue;
                                    if (Find(t1, lists[k][j], option_join, k == 0, space_value))
                                    {
                                        t1.Text.TextString = t1.Text.TextString + str + lists[k][j].Text.TextString;
                                        lists[k][j].Used = true;
                                        lists[k][j].Text.Erase(true);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    Trans.Commit();
                }
                finally
                {
                    Trans?.Dispose();
                }
            }
        }

        private bool Find(Text_Join t1, Text_Join t2, int op, bool H, double space)
        {
            if (Math.Abs(t1.Angle - t2.Angle) >= 0.1)
                return false;

            #region 横竖

            if (space < 10) space = t1.Height * 1.5;
            if (op == 0)
            {
                //横
                if (H)
                {
                    if (Math.Abs(t2.EndPoint.X - t1.StartPoint.X) < space)
                    {
                        double g = t1.StartPoint.Y - t2.EndPoint.Y;
                        if (g > 0 && g < t1.Height * 1.5)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (Math.Abs(t2.EndPoint.Y - t1.StartPoint.Y) < space)
                    {
                        double g = t1.StartPoint.X - t2.EndPoint.X;
                        if (g > 0 && g < t1.Height * 1.5)
                        {
                            return true;
                        }
                    }
                }
            }

            #endregion
            else if (op == 1)
            {
                double Height = Math.Max(t1.Width, t2.Width);
                Vector2d v = t1.InsertPoint - t2.InsertPoint;
                if (v.Length < Height)
                {
                    Vector2d unitVector = Tools.ToVector2d(Tools.GetAngleVector(t1.Angle));
                    Vector2d vector2d = -Tools.RotateLeft90(unitVector);

                    Point2d[] PointF = new Point2d[4];
                    PointF[0] = t1.InsertPoint - unitVector * Height / 2;
                    PointF[1] = PointF[0] + unitVector * (Height);
                    PointF[2] = PointF[1] + vector2d * (t1.Height * 2.4);
                    PointF[3] = PointF[0] + vector2d * (t1.Height * 2.4);
                    if (Tools.PointInPolygon(t2.InsertPoint, null, PointF) > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region RebarRetrieval

        private void StaticsTool_MouseClick(object sender, EventArgs e)
        {
            CADDraw.Forms.RetrievalForm.ShowForm();
        }

        #endregion

        #region Area

        private void Area_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                option_area = 1;
            else
                option_area = 0;

            Tools.WorkingDocument.SendStringToExecute(Cass.ibnnlmtQUS(68208), false, false, false);
        }

        [CommandMethod("JiSuangMianJi")]
        public void JiSuangMianJi()
        {
            Transaction Trans = Tools.WorkingTransaction();
            try
            {
                double Area = 0;
                Point3d Center = new Point3d();
                if (option_area == 1)
                {
                    string msg = Cass.ibnnlmtQUS(68240);
                    if (EMenu.Current.CADversion < 25)
                    {
                        Tools.BoBao_(msg);
                    }
                    PromptEntityOptions peo = new PromptEntityOptions(msg);
                    peo.SetRejectMessage(msg);

                    peo.AddAllowedClass(typeof(LWPolyline), true);
                    peo.AddAllowedClass(typeof(Circle), true);

                    PromptEntityResult per = Tools.WorkingEditor.GetEntity(peo);
                    if (per.Status != PromptStatus.OK) return;

                    ObjectId bj_id = per.ObjectId;
                    Entity obj = bj_id.GetObject(OpenMode.ForWrite) as Entity;
                    LWPolyline poly = obj as LWPolyline;
                    if (poly != null)
                    {
                        if (!poly.Closed)
                        {
                            if ((poly.StartPoint - poly.EndPoint).Length > 10)
                            {
                                MessageBox.Show(Cass.ibnnlmtQUS(68266));
                                return;
                            }
                            poly.Closed = true;
                        }
                        Area = poly.Area;
                        Center = Tools.MidPoint(poly.Bounds.Value.MinPoint, poly.Bounds.Value.MaxPoint);
                    }
                    else
                    {
                        Circle circle = obj as Circle;
                        if (circle != null)
                        {
                            Area = circle.Area;
                            Center = circle.Center;
                        }
                    }
                }
                else
                {
                    LWPolyline poly = Tools.DrawBanBianKuan();
                    if (poly == null) return;
                    Tools.DrawBBKpolyline(poly, 40, null, "");
                    Area = poly.Area;
                    Center = Tools.MidPoint(poly.Bounds.Value.MinPoint, poly.Bounds.Value.MaxPoint);
                }

                if (Area > 0)
                {
                    string ss = Math.Round(Area / 1000000, 2).ToString() + Cass.ibnnlmtQUS(68288);

                    Center = new Point3d(
                        Center.X - ss.Length / 2 * 250,
                        Center.Y - 200,
                        0
                    );

                    DBText NDBText = CADDraw.Shape.LText.NDBText(Center, ss, 400);

                    Tools.AddEntity(Trans, NDBText, AutoDraw.LayerName_BanBorder);
                    Trans.Commit();
                }
            }
            finally
            {
                Trans?.Dispose();
            }

            Tools.WorkingDocument.SendStringToExecute(Cass.ibnnlmtQUS(68316), false, false, false);
        }

        #endregion

        #region TextSum

        private void TextSum_MouseClick(object sender, MouseEventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute(Cass.ibnnlmtQUS(68348), false, false, false);
        }

        [CommandMethod("ShuJuHeJi")]
        public void ShuJuHeJi()
        {
            PromptSelectionOptions op = new PromptSelectionOptions();
            string msg = Cass.ibnnlmtQUS(68372);
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_(msg);
            }
            op.MessageForAdding = msg;
            SelectionFilter filter = new SelectionFilter(new[]
            {
                new TypedValue(0, Cass.ibnnlmtQUS(68392))
            });

            PromptSelectionResult PSR = Tools.WorkingEditor.GetSelection(op, filter);
            if (PSR.Status == PromptStatus.OK)
            {
                Transaction Trans = Tools.WorkingTransaction();
                try
                {
                    double T_number = 0;
                    int T_count = 0;
                    foreach (SelectedObject so in PSR.Value)
                    {
                        DBText dbt = Trans.GetObject(so.ObjectId, OpenMode.ForRead) as DBText;
                        string aa = Regex.Match(dbt.TextString, Cass.ibnnlmtQUS(68404)).Value;
                        if (aa.Length > 0)
                        {
                            T_number += double.Parse(aa);
                            T_count += 1;
                        }
                    }

                    if (T_count > 0)
                    {
                        if (EMenu.Current.CADversion < 25)
                        {
                            Tools.BoBao_(Cass.ibnnlmtQUS(68434));
                        }

                        PromptPointOptions op2 = new PromptPointOptions(Cass.ibnnlmtQUS(68450));
                        op2.AllowNone = true;

                        PromptPointResult ppr = Tools.WorkingEditor.GetPoint(op2);
                        if (ppr.Status == PromptStatus.OK)
                        {
                            Tools.WorkingDocument.LockDocument();
                            Point3d pt = ppr.Value;
                            DBText dbText = CADDraw.Shape.LText.NDBText(pt, T_count + Cass.ibnnlmtQUS(68466) + Math.Round(T_number + 0.00001, 3), 400);
                            dbText.WidthFactor = 0.7;
                            dbText.TextStyleId = Tools.AddTextStyle(Tools.WorkingDatabase, Cass.ibnnlmtQUS(68484), EMenu.Current.ZG.FileName + Cass.ibnnlmtQUS(68502), EMenu.Current.ZG.BigFontFileName + Cass.ibnnlmtQUS(68514));
                            Tools.AddEntity(Trans, dbText, AutoDraw.LayerName_BanBorder);
                            Trans.Commit();
                        }
                    }
                }
                finally
                {
                    Trans?.Dispose();
                }
            }
        }

        #endregion


        #region 复制实体

        private void GJK_CopyEntity_MouseClick(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute(Cass.ibnnlmtQUS(68526), false, false, false);
        }

        [CommandMethod("ECP", CommandFlags.Session)]
        public void E_COPY_ENTITY()
        {
            var PRS = acadApp.DocumentManager.MdiActiveDocument.Editor.SelectImplied();
            if (PRS.Status == PromptStatus.Error)
            {
                return;
            }

            //创建内存流，
            MemoryStream resultStream = new MemoryStream();
            byte[] bs = new byte[] { 1, 3, 7, 8, 0, 8, 8, 7, 8, 3, 3 };
            resultStream.Write(bs, 0, bs.Length);
            WriteInt32(0, resultStream);

            int count = 0;
            //使用内存流记录复制过来的数据
            using (Transaction ts = Tools.WorkingTransaction())
            {
                foreach (SelectedObject item in PRS.Value)
                {
                    if (item == null) continue;
                    Entity entity = ts.GetObject(item.ObjectId, OpenMode.ForRead) as Entity;
                    if (entity == null) continue;
                    MemoryStream memStream = null;
                    if (entity is Line line) memStream = CreateLineMemoryStream(line);
                    else if (entity is LWPolyline poly) memStream = CreatePolylineMemoryStream(poly);
                    else if (entity is DBText txt)
                    {
                        if (!string.IsNullOrEmpty(txt.TextString))
                        {
                            TextStyleTableRecord ttr = ts.GetObject(txt.TextStyleId, OpenMode.ForRead) as TextStyleTableRecord;
                            memStream = CreateDBTextMemoryStream(txt, ttr.XScale);
                        }
                    }

                    if (memStream != null)
                    {
                        memStream.WriteTo(resultStream);
                        memStream.Dispose();
                        count++;
                    }
                }
            }

            if (count > 0)
            {
                byte[] res = resultStream.GetBuffer();
                byte[] countbytes = BitConverter.GetBytes(count);
                res[11] = countbytes[0];
                res[12] = countbytes[1];
                res[13] = countbytes[2];
                res[14] = countbytes[3];
                Clipboard.SetDataObject(res, true);
                if (EMenu.Current.CADversion < 25)
                {
                    Tools.BoBao_(Cass.ibnnlmtQUS(68540));
                }
            }

            resultStream.Dispose();
        }

        #endregion
    }
}
