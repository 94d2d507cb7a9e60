using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using CADDraw.MoBan;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using CADDraw.Control;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CADDraw.Control
{
    public partial class MuBanTool : UserControl
    {
        private  Spline PolylineToSpline(Polyline polyline, List<int> heights)
        {
            var points = new Point3dCollection();

            for (var i = 1; i < polyline.NumberOfVertices; i++)
            {
                var height_dt = heights[i] - heights[i - 1];
                var points_sl = height_dt / 100;
                var bulge = polyline.GetBulgeAt(i - 1);
                if (bulge != 0)
                {
                    var startpoint = polyline.GetPoint3dAt(i - 1);
                    var endpoint = polyline.GetPoint3dAt(i); 
                    var vec2 = endpoint - startpoint;

                    var len = (int)vec2.Length / 1000;
                    if (points_sl < len)
                    {
                        points_sl = len;
                    }
                    if (points_sl < 1)
                    {
                        points_sl = 1;
                    }
                    var height_pj = height_dt / points_sl;
                    //计算起点到终点
                    var point_mid = Tools.GetArcCenter(startpoint.X, startpoint.Y, endpoint.X, endpoint.Y, bulge);
                    var pian_angle = Math.Atan(bulge) * 4 ; //偏转角度
                    pian_angle = pian_angle / points_sl;
                    var height_yswz = heights[i - 1];
                    for (int a1 = 0; a1 < points_sl + 1; a1++)
                    {
                        if (!(points.Count > 0 && a1 == 0))
                        {
                            var point_mid1 = startpoint.RotateBy(pian_angle * a1, Vector3d.ZAxis, point_mid);
                            points.Add(new Point3d(point_mid1.X, point_mid1.Y, height_yswz + height_pj * a1));
                        }
                    }
                    points[points.Count - 1] = new Point3d(endpoint.X, endpoint.Y, heights[i]);
                }
                else
                {
                    var start = polyline.GetPoint2dAt(i - 1);
                    var end = polyline.GetPoint2dAt(i);
                    var vec1 = end - start;
                    var len = (int)vec1.Length / 1000;
                    if (points_sl < len)
                    {
                        points_sl = len;
                    }
                    if (points_sl < 1)
                    {
                        points_sl = 1;
                    }
                    var vec = end - start;
                    var height_yswz = heights[i - 1];
                    var height_pj = (double)height_dt / (double)points_sl;
                    for (int ii = 0; ii < points_sl + 1; ii++)
                    {
                        if (!(points.Count > 0 && ii == 0))
                        {
                            var point1 = start + vec / points_sl * ii;
                            points.Add(new Point3d(point1.X, point1.Y, height_yswz + height_pj * ii));
                        }
                    }
                }
            }
           
            var sp = new Spline(points, Math.Min(points.Count, 4), 1);
            sp.Type = SplineType.FitPoints;
            return sp;
        }

        //释放视图
        private  void ReleaseView_Click(object sender, EventArgs e)
        {
            MuBanSolid3d.IsShowSolid3d = false;
            Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[1] + "EJMBZDSB ", true, false, false);
        }



        [Autodesk.AutoCAD.Runtime.CommandMethod("EJMBZDSB")]
        public  void EJMBZDSB()
        {
            //初始化模板类
            var muBanPolylines = new List<MuBanPolyline>[5];
            for (var i = 0; i < 5; i++)
            {
                muBanPolylines[i] = new List<MuBanPolyline>();
            }

            // 读取图形内的目标
            using (Transaction tr = Tools.WorkingTransaction())
            {
                if (EMenu.Current.CADversion < 25)
                {
                    Tools.BoBao_("请选择CAD2020及之后版本！！");
                }
                // 提示用户选择对象
                var options = new PromptSelectionOptions();
                options.MessageForAdding = "选择需要重新定义XData的工程模板闭合多段线数据";
                var entRes = Tools.WorkingEditor.GetSelection(options, Tools.SelFilter("*POLYLINE"));
                if (entRes.Status != PromptStatus.OK)
                    return;
                SelectionSet ents_polylines_muban = entRes.Value;

                
                for (int index = 0; index < ents_polylines_muban.Count; index++)
                {
                    ObjectId id = ents_polylines_muban[index].ObjectId;
                    Entity polyline = id.GetObject(OpenMode.ForWrite) as Entity;
                    ResultBuffer re = polyline.GetXDataForApplication(AutoDraw.AppName);

                    if (re != null)
                    {
                        var type = (short)re.AsArray()[2].Value;
                        bool isMuBan = false;

                        if (MuBan.Current.SCMB_ == SCMB.全部 && type>0 && type<6 )
                        {
                            isMuBan = true;
                        }
                        else if (MuBan.Current.SCMB_ == SCMB.柱墙 && type > 0 && type < 3)
                        {
                            isMuBan = true;
                        }
                        else if (MuBan.Current.SCMB_ == SCMB.梁板 && type > 2 && type < 6)
                        {
                            isMuBan = true;
                        }
                        else if (MuBan.Current.SCMB_ == SCMB.梁 && type > 2 && type < 5) //只读取梁
                        {
                            isMuBan = true;
                        }
                        else if (MuBan.Current.SCMB_ == SCMB.板 && type == 5)//只读取板
                        {
                            isMuBan = true;
                        }
                       

                        //判断是否为模板参数
                        if (isMuBan)
                        {
                            if ((short)re.AsArray()[1].Value == 40)//为能够建模的闭合多段线
                            {
                                var muban1 = polyline as Polyline;
                                if (muban1 != null)
                                {
                                    muBanPolylines[type - 1].Add(new MuBanPolyline(muban1, re.AsArray()));
                                }
                            }
                            else if ((short)re.AsArray()[1].Value == 41)//建模完成已创建3D实体的多段线
                            {
                                if (polyline is Solid3d)
                                {
                                    polyline.Erase();
                                }
                            }
                        }
                        
                    }
                }
               
                tr.Commit();
            }
            //创建模板图层
            LayerTools.CreateLayer(MuBan.MBMLS[0], 140);
            LayerTools.CreateLayer(MuBan.MBMLS[3], 7);
            LayerTools.CreateLayer(MuBan.MBMLS[2], 4);
            LayerTools.CreateLayer(MuBan.MBMLS[4], 121);
            //显示数据
            for (int j = 0; j < 5; j++)
            {
                using (Transaction tr = Tools.WorkingTransaction())
                {
                    for (int index = 0; index < muBanPolylines[j].Count; index++)
                    {
                        //展示柱墙
                        if (j == 0 || j == 1)
                        {
                            if (muBanPolylines[j][index].Ltype == 6) //展示圆柱型
                            {
                                CreateArcWallSolids(tr, muBanPolylines[j][index]);
                            }
                            else
                            {
                                CreateWallSolids(tr, muBanPolylines[j][index]);
                            }
                        }
                        else if (j == 2 || j == 3)
                        {
                            if (muBanPolylines[j][index].Ltype == 6)
                            {
                                CreateArcBeamSolids(tr, muBanPolylines[j][index]);
                            }
                            else
                            {
                                CreateBeamSolids(tr, muBanPolylines[j][index]);
                            }
                        }
                        else if (j == 4)
                        {
                            CreateSlabSolids(tr, muBanPolylines[j][index]);
                        }
                    }
                    tr.Commit();
                }
            }
        }

        private void ShowData_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Tools.WorkingDocument.SendStringToExecute("EJMBXGWKJBK ", false, false, false);
            }
            else
            {
                Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[2] + "EJMBZDSB ", false, false, false);
            }
        }

        //删除或显示3d模板
        [Autodesk.AutoCAD.Runtime.CommandMethod("EJMBXGWKJBK")]
        public  void EJMBXGWKJBK()
        {
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_("请选择CAD2020及之后版本！！");
            }

            // 提示用户选择对象
            var options = new PromptSelectionOptions();
            options.MessageForAdding = "选择需要删除或显示的工程模板3d数据";
            var entRes = Tools.WorkingEditor.GetSelection(options, Tools.SelFilter("3DSOLID"));
            if (entRes.Status != PromptStatus.OK)
                return;

            using (Transaction tr = Tools.WorkingTransaction())
            {
                List<MuBanSolid3d> muban = new List<MuBanSolid3d>();
                // 读取图形内的目标
                SelectionSet ents_polylines_muban = entRes.Value;
                for (int index = 0; index < ents_polylines_muban.Count; index++)
                {
                    ObjectId id = ents_polylines_muban[index].ObjectId;
                    Solid3d polyline = tr.GetObject(id, OpenMode.ForWrite) as Solid3d;
                    ResultBuffer re = polyline.GetXDataForApplication(AutoDraw.AppName);
                    if (re != null)
                    {
                        if ((short)re.AsArray()[1].Value == 41)//为模板对象
                        {
                            var k = (int)re.AsArray()[6].Value;
                            if (k != 0)//可选择删除或显示的模板
                            {
                                muban.Add(new MuBanSolid3d(polyline, re.AsArray()));
                            }
                        }
                    }
                }

                if (muban.Count == 0)
                {
                    return;
                }
                //显示数据
                for (int j = 0; j < muban.Count; j++)
                {
                    if (muban[j].ID == -1)//删除的切换为显示
                    {
                        muban[j].ID = muban[j].Mark - 100;
                        muban[j].Mark = -1;
                        muban[j].Solid.ColorIndex = muban[j].ShapeType1 >= 3 ? 4 : 9;
                    }
                    else
                    {
                        muban[j].Mark = muban[j].ID + 100;
                        muban[j].ID = -1;
                        muban[j].Solid.ColorIndex = 2;
                    }
                    muban[j].SaveXData();
                }
                tr.Commit();
            }

            Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[2] + "EJMBZDSB ", false, false, false);

        }

        //抠洞
        [Autodesk.AutoCAD.Runtime.CommandMethod("EJMBLKKJ")]
        public  void EJMBLKKJ()
        {
            if (EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_("请选择CAD2020及之后版本！！");
            }

            // 提示用户选择对象
            var options = new PromptSelectionOptions();
            options.MessageForAdding = "选择需要开洞的剪力墙和梁";
            var entRes = Tools.WorkingEditor.GetSelection(options, Tools.SelFilter("3DSOLID"));
            if (entRes.Status != PromptStatus.OK)
                return;
            using (Transaction tr = Tools.WorkingTransaction())
            {
                List<Solid3d> muban = new List<Solid3d>();
                // 读取图形内的目标
                SelectionSet ents_polylines_muban = entRes.Value;
                for (int index = 0; index < ents_polylines_muban.Count; index++)
                {
                    ObjectId id = ents_polylines_muban[index].ObjectId;
                    Solid3d polyline = tr.GetObject(id, OpenMode.ForWrite) as Solid3d;
                    ResultBuffer re = polyline.GetXDataForApplication(AutoDraw.AppName);
                    if (re != null)
                    {
                        if ((short)re.AsArray()[1].Value == 41)//为模板对象
                        {
                            if ((int)re.AsArray()[6].Value == -1)//可选择的模板
                            {
                                muban.Add(polyline);
                            }
                        }
                    }
                }

                if (muban.Count == 0)
                {
                    return;
                }

                //显示数据
                for (int j = 0; j < muban.Count; j++)
                {
                    //求得solid切开的地方
                    var bounds = muban[j].Bounds;
                    var pt1 = bounds.Value.MinPoint;
                    var pt2 = bounds.Value.MaxPoint;
                    Point3dCollection pts2 = new Point3dCollection(new Point3d[]
                    {                    
                    new Point3d(pt1.X,pt1.Y,0),
                    new Point3d(pt2.X,pt1.Y,0),
                    new Point3d(pt2.X,pt2.Y,0),
                    new Point3d(pt1.X,pt2.Y,0)
                    });

                    var datas = SelectColumnBeamSolids(tr, null, pts2, 5, default(Vector2d));
                    //给抠洞墙体创建洞
                    CutBeamHole(datas, muban[j]);
                }
                
                tr.Commit();
            }

            Tools.WorkingDocument.SendStringToExecute(MuBan.MBMLS[2] + "EJMBZDSB " + "EJMBLKKJ ", false, false, false);
        }

        //创建墙体的洞
        private  void CutWallHoles(Transaction ts, List<MuBanSolid3d> muBans, Solid3d solid)
        {
            for (int j = 0; j < muBans.Count; j++)
            {
                try
                {
                    Solid3d solid3d = (Solid3d)solid.Clone();
                    Tools.AddEntity(ts, solid3d, MuBan.MBMLS[5]);
                    muBans[j].Solid.BooleanOperation(BooleanOperationType.BoolSubtract, solid3d);
                    muBans[j].Mark = 9;
                    muBans[j].SaveXData();
                    solid3d.Erase();
                }
                catch (Exception e)
                {
                    Tools.WorkingEditor.WriteMessage("MuBanDoor.Create3Html抠洞错误" + e.Message);
                }
            }
            solid.Erase();
        }

        //创建梁的洞
        private  void CutBeamHole(List<Solid3d> solids_zhu, Solid3d hole)
        {
            var bounds = hole.Bounds;
            var center = Tools.ToPoint2d(Tools.Centre(bounds.Value));
            for (int j = 0; j < solids_zhu.Count; j++)
            {
                DBObjectCollection dbs = new DBObjectCollection();
                var solid3d_explode = (Solid3d)solids_zhu[j].Clone();
                solid3d_explode.Explode(dbs);
                Polyline zhu_polyline = null;
                bool isdo = false;
                foreach (DBObject db in dbs)
                {
                    Autodesk.AutoCAD.DatabaseServices.Region reg = db as Autodesk.AutoCAD.DatabaseServices.Region;
                    if (reg != null && reg.Normal.Z < -0.9)
                    {
                        DBObjectCollection lines = new DBObjectCollection();
                        reg.Explode(lines);
                        if (lines.Count < 3)
                        {
                            break;
                        }
                        List<MBLine> data = new List<MBLine>();
                        foreach (var line in lines)
                        {
                            Curve line1 = (Curve)line;
                            data.Add(new MBLine(new LineSegment2d(Tools.ToPoint2d(line1.StartPoint),
                                Tools.ToPoint2d(line1.EndPoint))));
                        }
                        zhu_polyline = MuBan.CreatePolyline(data, ref isdo);

                        if (!isdo)//创建polyline出错
                        {
                            break;
                        }
                    }
                }

                if (!isdo)//创建polyline出错
                {
                    break;
                }

                if (Tools.PointInPolygon(center, zhu_polyline, null) > 0)
                {
                    try
                    {
                        solids_zhu[j].BooleanOperation(BooleanOperationType.BoolSubtract, hole);//开洞
                        hole.Erase();
                        break;
                    }
                    catch (Exception e1)
                    {
                        Tools.WorkingEditor.WriteMessage("MuBanDoor.Create3Html抠洞错误" + e1.Message);
                        break;
                    }
                }
            }
        }

        //建立洞
        private  void CreateHoles(Transaction ts, List<Solid3d> solids_zhu, Solid3d solid)
        {
            for (int j = 0; j < solids_zhu.Count; j++)
            {
                try
                {
                    Solid3d solid3d = (Solid3d)solids_zhu[j].Clone();

                    solid3d.OffsetBody(0.2); //膨胀0.2
                    Tools.AddEntity(ts, solid3d, MuBan.MBMLS[5]);
                    solid.BooleanOperation(BooleanOperationType.BoolSubtract, solid3d);
                    solid3d.Erase();
                }
                catch (Exception e)
                {
                    Tools.WorkingEditor.WriteMessage("MuBanDoor.Create3HUON抠洞错误" + e.Message);
                }
            }
        }

        //从各实体中减去给定实体
        private  void SubtractSolid(Transaction ts, List<Solid3d> solids_zhu, Solid3d solid)
        {
            for (int j = 0; j < solids_zhu.Count; j++)
            {
                try
                {
                    Solid3d solid3d = (Solid3d)solid.Clone();
                    Tools.AddEntity(ts, solid3d, MuBan.MBMLS[5]);
                    solids_zhu[j].BooleanOperation(BooleanOperationType.BoolSubtract, solid3d);
                    solid3d.Erase();
                }
                catch (Exception e)
                {
                    Tools.WorkingEditor.WriteMessage("MuBanDoor.Create3SFSopen裁剪错误" + e.Message);
                }
            }
        }
        private void CutHole_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                Tools.WorkingDocument.SendStringToExecute("EJMBLKKJ ", true, false, false);
            }
            else
            {
                Tools.WorkingDocument.SendStringToExecute("EJMBLKKJ S ", true, false, false);
            }
            
        }
    }
}
