/*
 * A WinForms panel hosted in AutoCAD that builds 3D solids from user-drawn outlines and then edits
 * their faces. Four text boxes feed static parameters: top elevation, height, widening offset and
 * slope angle. Their setters clamp out-of-range values, and the horizontal slope run pk is
 * recomputed whenever height or angle changes. Most buttons queue a command string with
 * SendStringToExecute, so the matching [CommandMethod] bodies here run later in AutoCAD's command
 * context and read those statics. Face editing follows the same split: a button stores the mode in
 * option, the adjust box stores tzxx and tzz, and MoveFace applies them pick by pick.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.BoundaryRepresentation;
using CADDraw.Tool;
using CADDraw.MoBan;

using Autodesk.AutoCAD.EditorInput;//加入对象选择函数所在的名字空间
using Autodesk.AutoCAD.DatabaseServices; //加入数据库对象所在的名字空间
using Autodesk.AutoCAD.Geometry; //加入图形数据结构所在的名字空间

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Region = Autodesk.AutoCAD.DatabaseServices.Region;


namespace CADDraw.Control
{
    /// <summary>
    /// Panel whose buttons and text boxes drive the solid-building and face-editing commands
    /// defined below; all the parameters they share are kept in static members.
    /// </summary>
    public class ModelTool :UserControl
    {
        /// <summary>
        /// Backing fields for the bg, hd, kb, pd and pk properties. They are static, so values set
        /// through the panel are seen by the command methods no matter which instance AutoCAD runs
        /// the command on.
        /// </summary>
        private static double boxholderThickness = 0;
        private static int boxholderHeight = 1000;
        private static int boxholderKB = 0;
        private static int boxholder_Angle = 45;
        private static double boxholder_HAngle = 0;
        /// <summary>
        /// Bottom elevation of the next solid, overwritten by ReadParameters and by every
        /// CreateOutlineSolid call.
        /// </summary>
        public static double bg_B = -1000;

        /// <summary>
        /// Owns the toolTip and releases it in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Button btnBoolSubtract;
        internal System.Windows.Forms.Button btnSolidTool;
        internal System.Windows.Forms.Button btnGQ;
        internal System.Windows.Forms.Button btnViewDown;
        internal System.Windows.Forms.Button btnViewUp;
        internal System.Windows.Forms.Button btnViewRight;
        internal System.Windows.Forms.Button btnViewLeft;
        internal System.Windows.Forms.Button btnExport;
        internal System.Windows.Forms.Button btnViewCenter;
        internal System.Windows.Forms.Button btnQuick;
        internal System.Windows.Forms.Button btnToolB;
        internal System.Windows.Forms.Button btnToolA;
        internal System.Windows.Forms.TextBox txtTopElevation;
        internal System.Windows.Forms.TextBox txtWidenOffset;
        internal System.Windows.Forms.TextBox txtSlopeAngle;
        internal System.Windows.Forms.TextBox txtHeight;
        internal System.Windows.Forms.Button btnBanMianFanzhuan;
        private System.Windows.Forms.GroupBox grpParameters;
        internal System.Windows.Forms.Button btnShow2d;
        internal System.Windows.Forms.Button btnYanshi;
        internal System.Windows.Forms.Button btnSelect;
        internal System.Windows.Forms.Button btnFaceCommand;
        internal System.Windows.Forms.Button btnBanMianPingyi;
        internal System.Windows.Forms.Button btnTaper;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TextBox txtAdjustValue;
        private System.Windows.Forms.Label lblAdjustValue;
        private System.Windows.Forms.Button btnSHX;
        private System.Windows.Forms.Button btnShowAllLayer;
        private System.Windows.Forms.Button btnBJFW;

        public ModelTool()
        {
            InitializeComponent();
        }

        private void ModelTool_Load(object sender, EventArgs e)
        {
            // Runs once when the panel loads. With the designer's default texts ("0", "1000", "0",
            // "45") this gives bg = 0, hd = 1000, kb = 0, pd = 45 and pk ≈ 1000.
            ReadParameters();
        }

        private void SolidTool_Click(object sender, EventArgs e)
        {
            // Queued rather than called directly, so HuaDuoBianXingShiTi runs as a real AutoCAD
            // command once the button handler has returned.
            Tools.WorkingDocument.SendStringToExecute("HuaDuoBianXingShiTi ", false, false, false);
        }

        /// <summary>
        /// 布尔减武台
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoolSubtract_MouseDown(object sender, MouseEventArgs e)
        {
            // The right button cuts a drawn polygon prism out of existing solids. Any other button
            // queues the plain boolean subtract.
            if (e.Button == MouseButtons.Right)
            {
                Tools.WorkingDocument.SendStringToExecute("_YiChuDuoBianXingFanWei ", false, false, false);
            }
            else
                Tools.WorkingDocument.SendStringToExecute("_BoolSubtract  ", false, false, false);
        }

        [CommandMethod("YiChuDuoBianXingFanWei")]  //定义一个CAD命令
        public void YiChuDuoBianXingFanWei()
        {
            // Everything happens in one transaction: the cutter is created, subtracted from each
            // crossing solid, then erased before the commit.
            using (Transaction Myt = Tools.WorkingTransaction())
            {
                Polyline line = Tools.DrawBanBianKuan();
                // A prism needs a closed outline of at least three vertices; anything less ends
                // the command with nothing added.
                if (line == null || line.NumberOfVertices < 3) return;


                Entity[] s = new Entity[0];
                Solid3d solid1 = new Solid3d
                {
                    RecordHistory = true
                };
                // The loft runs between this outline at z = 1000 and its clone at z = -10000,
                // giving a cutter 11000 units tall that reaches through solids inside that range.
                line.Elevation = 1000;

                Polyline line1 = (Polyline)line.Clone();
                line1.Elevation = -10000;
                Entity[] entities = new Entity[] {line, line1 };

                LoftOptions loftOptions = new LoftOptions();

                solid1.CreateLoftedSolid(entities, s, null, loftOptions);

                // The cutter is added to the database so it has an ObjectId. The loop uses that id
                // to skip the cutter when it is caught by its own selection polygon.
                Tools.AddEntity(Myt, solid1, AutoDraw.LayerName_3d);


                Point3dCollection point3Ds = new Point3dCollection();


                for (int P = 0; P < line.NumberOfVertices; P++)
                {
                    point3Ds.Add(line.GetPoint3dAt(P));
                }

                // DXF group code 0 filters on entity type, so only 3DSOLID objects whose footprint
                // crosses or lies inside the polygon are returned.
                PromptSelectionResult ents = //得到选择集
                Tools.WorkingEditor.SelectCrossingPolygon(point3Ds, new SelectionFilter(new TypedValue[1] { new TypedValue(0, "3DSOLID") }));

                if (ents.Status == PromptStatus.OK) //如果选择成功
                {
                    foreach (SelectedObject selObj in ents.Value)
                    {
                        ObjectId myId = selObj.ObjectId;
                        if (myId == solid1.ObjectId) continue;
                        Solid3d ddd3 = myId.GetObject(OpenMode.ForWrite) as Solid3d;
                        if (ddd3 == null) continue;
                        // Each target gets a fresh clone because the boolean subtraction consumes
                        // the solid passed to it. The using block disposes the clone that is left
                        // over.
                        using (Solid3d cutSolid = (Solid3d)solid1.Clone())
                        {
                            ddd3.BooleanOperation(BooleanOperationType.BoolSubtract, cutSolid);
                        }
                    }
                }
                // The cutter is erased inside the same transaction, so after the commit only the
                // cut solids remain.
                solid1.Erase();


                Myt.Commit();
            }

        }


        [CommandMethod("HuaDuoBianXingShiTi")]  //定义一个CAD命令
        public void HuaDuoBianXingShiTi()
        {
            // A null result means the outline was cancelled, and no solid is made.
            var bl = Tools.DrawBanBianKuan();

            if (bl != null)
            {

                CreateOutlineSolid(bl);
                Tools.WorkingDocument.SendStringToExecute("_FALTTEN ", false, false, false);

            }
        }


        [CommandMethod("HuaJuXingShiTi")]  //定义一个CAD命令
        public void HuaJuXingShiTi()
        {
            Point2d ax = new Point2d(), ay = new Point2d();
            if (!Tools.GetMouse2Point(ref ax, ref ay, "请指定对角点：")) return;

            // A diagonal shorter than 50 drawing units is treated as an accidental click and
            // nothing is built.
            if ((ax - ay).Length < 50) return;
            Polyline line = new Polyline();
            // Corners run ax, (ax.X, ay.Y), ay, (ay.X, ax.Y). For ax = (0,0) and ay = (100,50)
            // that is (0,0), (0,50), (100,50), (100,0), closed.
            line.AddVertexAt(0, new Point2d(ax.X, ax.Y), 0, 0, 0);
            line.AddVertexAt(1, new Point2d(ax.X, ay.Y), 0, 0, 0);
            line.AddVertexAt(2, new Point2d(ay.X, ay.Y), 0, 0, 0);
            line.AddVertexAt(3, new Point2d(ay.X, ax.Y), 0, 0, 0);
            line.Closed = true;
            CreateOutlineSolid(line);
            Tools.WorkingDocument.SendStringToExecute("_FALTTEN ", false, false, false);

        }


        /// <summary>
        /// Builds a prism or frustum from the outline. Bottom vertices come from the outline and
        /// top vertices from its pk-derived copy, using the current static parameters.
        /// </summary>
        void CreateOutlineSolid(Polyline line)
        {
            // A non-zero kb replaces the outline with the one Tools.GetPolyline derives from it
            // and kb, before either ring is built.
            if (kb != 0)
            {
                line = Tools.GetPolyline(line, kb);
            }
            Polyline line1 = new Polyline();
            // pk is greater than 0 for every accepted angle except 90, so pd = 90 keeps the top
            // ring equal to the bottom ring and gives straight walls.
            if (pk > 0)
            {
                line1 = Tools.GetPolyline(line, pk);
            }


            // Both rings are indexed 0..m-1, so line1 must have at least as many vertices as line
            // whenever pk > 0.
            int m = line.NumberOfVertices;
            // bg is in metres and the drawing is in millimetres. For bg = 2.5 and hd = 1000: cs =
            // 2500 and bg_B = 1500, so the solid spans z = 1500 to z = 2500.
            var cs = bg * 1000;
            bg_B = -hd + cs;
            Point3d[] point3Ds = new Point3d[m];
            Point3d[] point3Ds1 = new Point3d[m];
            for (int P = 0; P < m; P++)
            {
                point3Ds[P] = new Point3d(line.GetPoint3dAt(P).X, line.GetPoint3dAt(P).Y, bg_B);
                if (pk > 0)
                    point3Ds1[P] = new Point3d(line1.GetPoint3dAt(P).X, line1.GetPoint3dAt(P).Y, cs);
                else
                    point3Ds1[P] = new Point3d(line.GetPoint3dAt(P).X, line.GetPoint3dAt(P).Y, cs);
            }
            using (Transaction Myt = Tools.WorkingTransaction())
            {
                // The top ring (point3Ds1) is passed first and the bottom ring second.
                Tools.AddEntity(Myt, Tools.CreateSolid(point3Ds1, point3Ds), AutoDraw.LayerName_3d);
                Myt.Commit();
            }
        }

        /// <summary>
        /// 读取界面参数
        /// </summary>
        void ReadParameters()
        {
            // The Parse calls throw on non-numeric text and nothing here catches it. Each value
            // then passes through its property setter's clamping.
            bg = Double.Parse(txtTopElevation.Text);
            hd = int.Parse(txtHeight.Text);
            kb = int.Parse(txtWidenOffset.Text);
            pd = int.Parse(txtSlopeAngle.Text);
            if (pd != 90)
            {
                // Horizontal run of the slope: height / tan(angle). For hd = 1000 and pd = 60:
                // 1000 / tan(60°) ≈ 577.35. At pd = 90 it is forced to 0 so the tangent is never
                // evaluated.
                pk = hd / Math.Tan(pd * Math.PI / 180);
            }
            else pk = 0;
            // This uses bg in metres. CreateOutlineSolid recomputes bg_B with bg × 1000 before it
            // builds anything.
            bg_B = -hd + bg;
        }

        /// <summary>
        /// 顶厚度 米
        /// </summary>
        public static double bg
        {
            get
            {
                return boxholderThickness;
            }
            set
            {
                //判断数是不是小于10如果小于10就说明是米单位 反之没有小数点则为毫米单位
                if (value > 99f || value < -99)
                    boxholderThickness = Math.Round(value / 1000, 3);
                else if (Math.Abs(value) < 10)
                    boxholderThickness = value;
                else
                    boxholderThickness = 0;
            }
        }

        public static int hd
        {
            get
            {
                return boxholderHeight;
            }
            set
            {
                // Accepts 50 up to 99999. Anything else, including 0 or negatives, falls back to
                // 1000.
                if (value >= 50 && value < 100000)
                    boxholderHeight = value;
                else
                    boxholderHeight = 1000;
            }
        }

        public static int kb
        {
            get
            {
                return boxholderKB;
            }
            set
            {
                // Offsets with magnitude 10000 or more reset to 0. Negative offsets within range
                // are kept.
                if (Math.Abs(value) < 10000)
                    boxholderKB = value;
                else
                    boxholderKB = 0;
            }
        }

        public static int pd
        {
            get
            {
                return boxholder_Angle;
            }
            set
            {
                // Accepts 11 to 90. Exactly 0 means 90, which gives no slope. Every other value,
                // including 10 itself, becomes 45. pd therefore never reaches 0, so the tangent in
                // the pk formula is never zero.
                if (value > 10 && value <= 90)
                    boxholder_Angle = value;
                else if (value == 0)
                    boxholder_Angle = 90;
                else
                    boxholder_Angle = 45;
            }
        }

        public static double pk
        {
            get
            {
                return boxholder_HAngle;
            }
            set
            {
                // Not clamped. Callers must set it after hd and pd change, as ReadParameters,
                // guaitu_prt and JZJD do.
                boxholder_HAngle = value;
            }
        }


        private void Quick_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("HuaJuXingShiTi ", false, false, false);
        }


        [CommandMethod("SW")]

        public void Show3D()
        {
            // SendStringToExecute only queues these strings, so they run in order after the
            // current command ends. The IsShowSolid3d flag below is set before any of them has
            // run.
            Tools.WorkingDocument.SendStringToExecute("_-VIEW 西南等轴测 ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("_3DORBIT ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("_REGENALL ", false, false, false);

            Tools.WorkingDocument.SendStringToExecute("_ED ", false, false, false);
            MuBanSolid3d.IsShowSolid3d = true;
        }

        private void Show3d_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("_-VIEW 西南等轴测 ", false, false, false);
        }


        [CommandMethod("EW")]  

        public void Show2D()
        {
            // Plan view, a fixed top view, regeneration and hide; the 3D display flag is cleared
            // immediately, ahead of the queued commands.
            Tools.WorkingDocument.SendStringToExecute("_PLAN ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("_-VIEW 俯视 ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("_REGENALL ", false, false, false);

            Tools.WorkingDocument.SendStringToExecute("_HIDE ", false, false, false);
            MuBanSolid3d.IsShowSolid3d = false;
        }

        private void Show2d_Click(object sender, EventArgs e)
        {
            // Points the view straight down along +Z while keeping the solid display flag on,
            // unlike Show2D.
            Tools.WorkingDocument.SendStringToExecute("_VPOINT 0,0,1 ", false, false, false);
            MuBanSolid3d.IsShowSolid3d = true;
        }



        [CommandMethod("SWL")]

        public void Show3DLine()
        {
            Tools.WorkingDocument.SendStringToExecute("_-VIEW 西南等轴测 ", false, false, false);
            MuBanSolid3d.IsShowSolid3d = true;
        }

        private void ThreeLine_Click(object sender, EventArgs e)
        {
            // Switches to the wireframe visual style before the isometric view so the edges stay
            // visible.
            Tools.WorkingDocument.SendStringToExecute("_VSCURRENT _W ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("_-VIEW 西南等轴测 ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("_REGENALL ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("_ED ", false, false, false);
        }

        private void TwoLine_Click(object sender, EventArgs e)
        {
            // Switches to the 2D wireframe style before plan and top view.
            Tools.WorkingDocument.SendStringToExecute("_VSCURRENT _2D ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("_PLAN ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("_-VIEW 俯视 ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("_REGENALL ", false, false, false);
        }

        private void ViewLeft_Click(object sender, EventArgs e)
        {
            // Runs the SW command defined above, so this button gets the full 3D sequence,
            // including the solid flag.
            Tools.WorkingDocument.SendStringToExecute("SW ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("", false, false, false);
        }

        private void ViewRight_Click(object sender, EventArgs e)
        {
            // Runs the EW command defined above for the plan view with hidden lines.
            Tools.WorkingDocument.SendStringToExecute("EW ", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("", false, false, false);
            Tools.WorkingDocument.SendStringToExecute("", false, false, false);
        }

        private void ToolA_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("SWL ", false, false, false);
        }

        private void ToolB_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("Extract3dLine ", false, false, false);
        }

        private void ExportMesh_Click(object sender, EventArgs e)
        {
            // Below version 25 a message is shown, and the export command is queued in either
            // case. The string ends in a line break instead of a space.
            if (CADDraw.Attributes.EMenu.Current.CADversion < 25)
            {
                Tools.BoBao_("CAD版本不对");
            }
            Tools.WorkingDocument.SendStringToExecute("-ACMFEXPORT\r\n", false, false, false);
        }

        private void GQ_J(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("_Adeskvision_Db_Main ", false, false, false);
        }


        private void guaitu_prt(object sender, EventArgs e)
        {
            // Height changed, so the slope run is recomputed from the new height and the current
            // angle. Validated fires when focus leaves the box.
            hd = int.Parse(txtHeight.Text);
            if (pd != 90)
            {
                pk = hd / Math.Tan(pd * Math.PI / 180);
            }
            else pk = 0;
        }


        private void HouDu(object sender, EventArgs e)
        {
            // Validated handler: the bg setter applies its metre/millimetre rule to the typed
            // value.
            bg = Double.Parse(txtTopElevation.Text);
        }

        private void JLPK(object sender, EventArgs e)
        {
            // Validated handler: values of 10000 or more in magnitude are stored as 0 by the
            // setter.
            kb = int.Parse(txtWidenOffset.Text);
        }

        private void JZJD(object sender, EventArgs e)
        {
            // The angle goes through the pd setter before pk is derived, so an entry of 0 becomes
            // 90 and gives pk = 0.
            pd = int.Parse(txtSlopeAngle.Text);
            if (pd != 90)
            {
                pk = hd / Math.Tan(pd * Math.PI / 180);
            }
            else pk = 0;
        }


        private void btnBanMianFanzhuan_Click(object sender, EventArgs e)
        {
            // Sends message 7 to the document window, then locks the document, because a panel
            // click is outside any command context.
            Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, System.IntPtr.Zero, System.IntPtr.Zero);
            Tools.WorkingDocument.LockDocument();


            PromptEntityOptions pro = new PromptEntityOptions("\n选择中空块");
            pro.SetRejectMessage("你选择的不是");

            pro.AddAllowedClass(typeof(Solid3d), true);
            PromptEntityResult per = Tools.WorkingEditor.GetEntity(pro);

            if (per.Status == PromptStatus.OK)
            {
                using (Transaction Myt = Tools.WorkingTransaction())
                {
                    Solid3d Mybs = Myt.GetObject(per.ObjectId, OpenMode.ForWrite) as Solid3d;

                    // The pivot is the bounding box's minimum X and Y at z = 0.
                    Point3d point2d = Mybs.Bounds.Value.MinPoint;
                    // A 90° rotation about the -X axis. A point at pivot + (0,1,0) moves to pivot
                    // + (0,0,-1), and pivot + (0,0,1) moves to pivot + (0,1,0).
                    Mybs.TransformBy(Matrix3d.Rotation(Math.PI / 2, new Vector3d(-1, 0, 0), new Point3d(point2d.X, point2d.Y, 0)));
                    Myt.Commit();
                }
            }
        }




        private void WD_yanshi_xjt(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("_-HYPERLINK ", false, false, false);
        }


        private void LateSelect_Click_1(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("_select  ", false, false, false);
        }

        [CommandMethod("Extract3dLine")]
        public void Extract3dLine()
        {
            // The layer change needs a document lock because this may also be run from outside a
            // normal command.
            DocumentLock documentLock = Tools.WorkingDocument.LockDocument();

            using (Transaction Myt = Tools.WorkingTransaction())
            {
                LayerTools.CreateLayer("提取线3D", 0);
                // The layer is made current before XEDGES is queued, so the extracted edges land
                // on it.
                LayerTools.SetCurrentLayer(Tools.WorkingDatabase, "提取线3D");
                Myt.Commit();
            }

            // The lock is released before queuing, since the queued command runs after this method
            // returns.
            documentLock.Dispose();
            Tools.WorkingDocument.SendStringToExecute("_XEDGES ", false, false, false);
        }


        private void FaceCommand_MouseDown(object sender, MouseEventArgs e)
        {
            // The right button queues the same three strings used by the move and taper buttons.
            // Any other button runs DelSolid.
            if (e.Button == MouseButtons.Right)
            {
                Tools.WorkingDocument.SendStringToExecute("_MoveFace 遮罩物件 ", false, false, false);
                Tools.WorkingDocument.SendStringToExecute(" ", false, false, false);
                Tools.WorkingDocument.SendStringToExecute("_AL ", false, false, false);
            }
            else
                Tools.WorkingDocument.SendStringToExecute("DelSolid ", false, false, false);
        }


        private void XGGD(object sender, EventArgs e)
        {
            // Parses the adjust box into a mode letter and a number. The box forces upper case, so
            // the text is lowered first. "Y30" gives tzxx = "y" and tzz = 30. "H1200" gives "h"
            // and 1200. "500" gives "" and 500.
            string pbk = txtAdjustValue.Text.Trim().ToLower();
            if (System.Text.RegularExpressions.Regex.IsMatch(pbk, "^[xyh]")) tzxx = pbk[0].ToString();
            else tzxx = "";
            // Takes the first run of characters other than x, y or h. If that run is not a number,
            // for example for "y" alone, TryParse leaves tzz at 0.
            float.TryParse(System.Text.RegularExpressions.Regex.Match(pbk, @"[^xyh]+").Value, out tzz);

        }


        private void BanMianPingyi_MouseDown(object sender, MouseEventArgs e)
        {
            // Mode 1 tells MoveFace to translate the picked face. It is static, so the queued
            // command sees it.
            option = 1;
            if (e.Button == MouseButtons.Right)
            {
                Tools.WorkingDocument.SendStringToExecute("_MoveFace 遮罩物件 ", false, false, false);
                Tools.WorkingDocument.SendStringToExecute(" ", false, false, false);
                Tools.WorkingDocument.SendStringToExecute("_AL ", false, false, false);


            }
            else
                Tools.WorkingDocument.SendStringToExecute("_MoveFace ", false, false, false);

        }


        /// <summary>
        /// 修改面坡度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Taper_MouseDown(object sender, MouseEventArgs e)
        {
            // Mode 2 tells MoveFace to change the picked face's slope instead of moving it.
            option = 2;
            if (e.Button == MouseButtons.Right)
            {
                Tools.WorkingDocument.SendStringToExecute("_MoveFace 遮罩物件 ", false, false, false);
                Tools.WorkingDocument.SendStringToExecute(" ", false, false, false);
                Tools.WorkingDocument.SendStringToExecute("_AL ", false, false, false);
            }
            else
                Tools.WorkingDocument.SendStringToExecute("_MoveFace ", false, false, false);
        }


        /// <summary>
        /// 删除选中的中间面
        /// </summary>
        [CommandMethod("DelSolid")]

        public void DelSolid()
        {
            // Deletes faces of one solid, chosen through a single sub-entity pick.
            Database database = HostApplicationServices.WorkingDatabase;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "请选择实体的面";
            pso.SingleOnly = true;
            // ForceSubSelections returns the picked faces, edges or vertices instead of the whole
            // solid.
            pso.ForceSubSelections = true;

            PromptSelectionResult psr = ed.GetSelection(pso);

            if (psr.Status != PromptStatus.OK) return;
            SelectedObject so = psr.Value[0];
            SelectedSubObject[] sso = so.GetSubentities();

            if (sso == null)
            {
                return;
            }
            // The branch is chosen from the type of the first sub-entity only. Any other type
            // skips the transaction and only regenerates.
            if (sso[0].FullSubentityPath.SubentId.Type == SubentityType.Class ||
                sso[0].FullSubentityPath.SubentId.Type == SubentityType.Vertex
                || sso[0].FullSubentityPath.SubentId.Type == SubentityType.Edge)
            {
                using (Transaction trans = database.TransactionManager.StartTransaction())
                {
                    Solid3d solid = trans.GetObject(so.ObjectId, OpenMode.ForWrite) as Solid3d;

                    if (sso[0].FullSubentityPath.SubentId.Type == SubentityType.Class)
                    {
                        solid.DeleteSubentityPaths(new FullSubentityPath[] { sso[0].FullSubentityPath });
                    }
                    else
                    {
                        // Edge or vertex picks: the union of the bounding boxes of all picked
                        // edges becomes the search box for faces to delete.
                        List<FullSubentityPath> items = new List<FullSubentityPath>();
                        Extents3d ext3d = new Extents3d();
                        bool hasExt = false;
                        for (int j = 0; j < sso.Length; j++)
                        {
                            if (sso[j].FullSubentityPath.SubentId.Type == SubentityType.Edge)
                            {
                                Entity line = solid.GetSubentity(sso[j].FullSubentityPath) as Entity;
                                if (!hasExt) { ext3d = line.Bounds.Value; hasExt = true; }
                                else ext3d.AddExtents(line.Bounds.Value);
                            }
                        }
                        for (int i = 0; i < sso.Length; i++)
                        {

                            if (sso[i].FullSubentityPath.SubentId.Type == SubentityType.Edge)
                            {
                                // Every face bordering a picked edge is tested. Only X and Y are
                                // compared, so a vertical face whose footprint lies inside the box
                                // also qualifies.
                                EdgeLoopCollection eles = new Edge(sso[i].FullSubentityPath).Loops;
                                var edgeEnum = eles.GetEnumerator();
                                while (edgeEnum.MoveNext())
                                {
                                    Entity region = solid.GetSubentity((edgeEnum.Current.Face).SubentityPath) as Entity;
                                    if (region.Bounds.Value.MinPoint.X >= ext3d.MinPoint.X)
                                        if (region.Bounds.Value.MinPoint.Y >= ext3d.MinPoint.Y)
                                            if (region.Bounds.Value.MaxPoint.X <= ext3d.MaxPoint.X)
                                                if (region.Bounds.Value.MaxPoint.Y <= ext3d.MaxPoint.Y)
                                                    if (items.Exists(x => x == edgeEnum.Current.Face.SubentityPath) == false)
                                                        items.Add(edgeEnum.Current.Face.SubentityPath);
                                }
                            }
                        }
                        if (items.Count > 0)
                        {
                            solid.DeleteSubentityPaths(items.ToArray());
                        }
                    }
                    trans.Commit();
                }


            }

            Tools.WorkingDocument.SendStringToExecute("REGEN ", false, false, false);
        }


        /// <summary>
        /// 移动面
        /// </summary>
        [CommandMethod("MoveFace")]
        public void MoveFace()
        {
            // && binds before ||. A move of 0 is rejected, and so is a negative slope value. A
            // negative move distance passes and moves the face the other way.
            if (option == 1 && tzz == 0 || option == 2 && tzz < 0)
            {
                if (CADDraw.Attributes.EMenu.Current.CADversion < 25)
                {
                    Tools.BoBao_("移动量不能为0!");
                }
                Tools.WorkingEditor.WriteMessage("数据需大于0！");
                return;
            }
            if (tzxx == "y")
            {
                // A y-prefixed slope angle must be 10 to 90 degrees, matching the range checked
                // below.
                if (tzz < 10 || tzz > 90)
                {
                    if (CADDraw.Attributes.EMenu.Current.CADversion < 25)
                    {
                        Tools.BoBao_("导坡度不在10到90之内!");
                    }
                    Tools.WorkingEditor.WriteMessage("数据需在10-90之内！");
                    return;
                }
            }

            Database database = HostApplicationServices.WorkingDatabase;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "请选择几何体";
            pso.SingleOnly = true;

            SelectionFilter SF = new SelectionFilter(new TypedValue[] { new TypedValue(0, "3DSOLID") });

            // Only one 3DSOLID can be picked. The loop below then edits faces of that solid until
            // the point prompt is cancelled.
            PromptSelectionResult psr = ed.GetSelection(pso, SF);

            if (psr.Status != PromptStatus.OK) return;
            SelectedObject selObj = psr.Value[0];
            while (true)
            {
                // A new transaction for each pick. Each break or continue disposes it without
                // Commit, so only picks that reach the end of the loop are kept.
                using (Transaction trans = database.TransactionManager.StartTransaction())
                {
                    Solid3d solid = trans.GetObject(selObj.ObjectId, OpenMode.ForWrite) as Solid3d;
                    // The Brep is rebuilt on every pass so it reflects the previous committed
                    // edit.
                    Brep brep = new Brep(new FullSubentityPath(new ObjectId[] { solid.ObjectId }, new SubentityId()));
                    PromptPointOptions ppo = new PromptPointOptions("\n请指定一个点(按 ESC 退出):");
                    ppo.AllowNone = true;
                    PromptPointResult ppr = ed.GetPoint(ppo);
                    // AllowNone makes Enter return a non-OK status, so Enter and Esc both leave
                    // the loop.
                    if (ppr.Status != PromptStatus.OK) break;
                    Point3d pickedP = ppr.Value;
                    FullSubentityPath ent = FullSubentityPath.Null;
                    BrepFaceEnumerator BFE = brep.Faces.GetEnumerator();
                    double minArea = Double.MaxValue;
                    // Among faces whose XY bounding box contains the picked X and Y, the one with
                    // the smallest area wins, which favours the small face nearest in plan when
                    // faces overlap.
                    while (BFE.MoveNext())
                    {
                        Region region = solid.GetSubentity((BFE.Current).SubentityPath) as Region;
                        if (region == null) continue;
                        if (pickedP.X >= region.Bounds.Value.MinPoint.X
                                && pickedP.X <= region.Bounds.Value.MaxPoint.X
                                && pickedP.Y >= region.Bounds.Value.MinPoint.Y
                                && pickedP.Y <= region.Bounds.Value.MaxPoint.Y
                                && BFE.Current.GetArea() < minArea)
                        {
                            ent = (BFE.Current).SubentityPath;
                            minArea = BFE.Current.GetArea();
                        }

                    }
                    if (ent == FullSubentityPath.Null)
                    {
                        continue;
                    }
                    DBObjectCollection dbobjs = new DBObjectCollection();
                    Region planeReg = solid.GetSubentity(ent) as Region;
                    // Every exploded boundary curve is cast to Line, so the face must be bounded
                    // by straight edges.
                    planeReg.Explode(dbobjs);
                    Line upLine = (Line)dbobjs[0];
                    Line upLine2 = null;
                    Line bottomLine = null;
                    foreach (var item in dbobjs)
                    {
                        Line line = (Line)item;
                        // Edges whose Z changes by less than 1 count as horizontal. The first
                        // becomes upLine2 and the last becomes bottomLine; both are needed in mode
                        // 2.
                        if (Math.Abs(line.EndPoint.Z - line.StartPoint.Z) < 1)
                        {
                            if (upLine2 == null) upLine2 = line;
                            else bottomLine = line;
                        }
                        // Ends up holding the highest flat edge seen, which sets the horizontal
                        // move direction.
                        if (line.EndPoint.Z > upLine.StartPoint.Z && line.EndPoint.Z == line.StartPoint.Z) upLine = line;
                    }
                    Vector3d T = Vector3d.ZAxis;
                    int dir = 1;
                    // The 2D cross product of the edge direction and the face normal picks the
                    // rotation sign, so that vector3D points toward the normal's horizontal side.
                    // Edge (1,0,0) with normal (0,-1,0) gives -1, and rotating by -90° gives
                    // (0,-1,0).
                    if (upLine.Delta.GetNormal().X * planeReg.Normal.Y -
                        upLine.Delta.GetNormal().Y * planeReg.Normal.X < 0) dir = -1;
                    Vector3d vector3D = upLine.Delta.GetNormal().RotateBy(Math.PI / 2 * dir, T);
                    // A nearly horizontal face, with |normal.Z| above 0.97, is always moved along
                    // -Z.
                    if (Math.Abs(planeReg.Normal.Z) > 0.97) vector3D = -Vector3d.ZAxis;

                    if (option == 1)
                    { //移动
                        // tzz = 200 moves the face 200 units along vector3D.
                        solid.TransformFaces(new SubentityId[] { ent.SubentId }, Matrix3d.Displacement(vector3D * (Double)tzz));
                    }
                    else if (option == 2)
                    {
                        //改变切面并调整
                        if (upLine2.StartPoint.Z > bottomLine.StartPoint.Z)
                        {
                            // upLine is reused as a slope line from the lower flat edge to the
                            // midpoint of the higher one. The extended closest point keeps it
                            // perpendicular to the edge.
                            upLine.EndPoint = upLine2.StartPoint + upLine2.Delta / 2;
                            upLine.StartPoint = bottomLine.GetClosestPointTo(upLine.EndPoint, true);
                        }
                        else
                        {
                            upLine.EndPoint = bottomLine.StartPoint + bottomLine.Delta / 2;
                            upLine.StartPoint = upLine2.GetClosestPointTo(upLine.EndPoint, true);
                        }

                        Vector3d v1 = upLine.Delta;
                        // The current tilt of the face away from vertical, in radians; 0 means a
                        // vertical face.
                        double nowEffectA = v1.GetAngleTo(Vector3d.ZAxis);
                        //设偏转角
                        double angle = 0;
                        if (tzxx == "y")
                        {
                            // y gives the face angle from horizontal: y60 gives a tilt of 30°
                            // (0.524 rad) from vertical.
                            angle = Math.PI / 2 - tzz * Math.PI / 180;
                        }
                        else if (tzxx == "h")
                        {
                            if (tzz < v1.Z)
                            {
                                Tools.WorkingEditor.WriteMessage("斜面高度不能大于侧边高度!");
                                continue;
                            }
                            // h gives the slope length: height 1000 and h1250 give a run of 750,
                            // so the tilt is atan(0.75) ≈ 36.87°.
                            angle = Math.Atan(Math.Sqrt(tzz * tzz - v1.Z * v1.Z) / (v1.Z));
                        }
                        else if (tzxx == "")
                        {
                            // No prefix gives the horizontal run: 1000 over a height of 1000 gives
                            // 45°. Any other prefix, such as x, leaves angle at 0.
                            angle = Math.Atan(tzz / (v1.Z));
                        }

                        // Differences under 0.01 rad are treated as no change, and the point is
                        // asked for again.
                        if (Math.Abs(angle - nowEffectA) < 0.01)
                        {
                            Tools.WorkingEditor.WriteMessage("面坡度未改变！");
                            continue;
                        }

                        // The taper amount is the negated difference. A vertical face tapered to
                        // 45° gives cAngle ≈ -0.785.
                        double cAngle = -(angle - nowEffectA);
                        if (cAngle < Math.PI - 0.1)
                        {
                            try
                            {
                                // The taper is based at the lower end of the slope line with v1 as
                                // the draft direction. A failure is reported with both angles and
                                // that pick is discarded.
                                solid.TaperFaces(new SubentityId[] { ent.SubentId }, upLine.StartPoint, v1, cAngle);
                            }
                            catch (System.Exception ex)
                            {
                                Tools.WorkingEditor.WriteMessage("错误:" + ex.Message + "\n面的当前角为:"
                                    + Math.Round(nowEffectA, 3) + "\n你的期望角为:" + Math.Round(angle, 3));
                                continue;
                            }

                        }
                    }

                    trans.Commit();
                }
            }

        }


        /// <summary>
        /// Face-edit state shared between the panel and the MoveFace command: option 1 moves and
        /// option 2 tapers; tzz is the number and tzxx the prefix letter from the adjust box.
        /// </summary>
        public static int option = 0;

        public static float tzz = 0;
        public static string tzxx = "";

        private void XGGD_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right-click measures two picked points and uses their distance as the adjust
                // value.
                LineSegment2d lineResult = Tools.GetBJFW_point("选第一点", "选第二点");

                (this.txtAdjustValue as TextBox).Text = lineResult.Length.ToString();

                // Setting Text in code does not raise Validated, so the parser is called directly
                // to update tzxx and tzz.
                XGGD(null, null);
            }
        }

        private void BJFW_Click(object sender, EventArgs e)
        {

            Tools.WorkingDocument.SendStringToExecute("GaiBJFW ", false, false, false);

        }

        private void xhuanZW_Click(object sender, EventArgs e)
        {
            Tools.WorkingDocument.SendStringToExecute("_SHX 大字体 ", false, false, false);
        }

        //恢复遮罩物件所有层
        private void HuifuZMWJ_Click(object sender, EventArgs e)
        {
            // Shows every layer, then sends message 7 to the document window, as the flip handler
            // does.
            ToolCenter.ShowAllLayer();
            Tools.SendMessage(Tools.WorkingDocument.Window.Handle, 7, System.IntPtr.Zero, System.IntPtr.Zero);
        }

        /// <summary>
        /// Disposes the components container, which owns the tool tip, before the base control
        /// cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and positions the controls. It wires Validated on the text boxes, Click on most
        /// buttons, and MouseDown on the four buttons and the label that act on the right mouse
        /// button. The flip button is created hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelTool));
            this.btnBoolSubtract = new System.Windows.Forms.Button();
            this.btnSolidTool = new System.Windows.Forms.Button();
            this.btnGQ = new System.Windows.Forms.Button();
            this.btnViewDown = new System.Windows.Forms.Button();
            this.btnViewUp = new System.Windows.Forms.Button();
            this.btnViewRight = new System.Windows.Forms.Button();
            this.btnViewLeft = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnViewCenter = new System.Windows.Forms.Button();
            this.btnQuick = new System.Windows.Forms.Button();
            this.btnToolB = new System.Windows.Forms.Button();
            this.btnToolA = new System.Windows.Forms.Button();
            this.txtTopElevation = new System.Windows.Forms.TextBox();
            this.txtWidenOffset = new System.Windows.Forms.TextBox();
            this.txtSlopeAngle = new System.Windows.Forms.TextBox();
            this.txtHeight = new System.Windows.Forms.TextBox();
            this.btnBanMianFanzhuan = new System.Windows.Forms.Button();
            this.grpParameters = new System.Windows.Forms.GroupBox();
            this.btnShow2d = new System.Windows.Forms.Button();
            this.btnYanshi = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnFaceCommand = new System.Windows.Forms.Button();
            this.btnBanMianPingyi = new System.Windows.Forms.Button();
            this.btnTaper = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.txtAdjustValue = new System.Windows.Forms.TextBox();
            this.lblAdjustValue = new System.Windows.Forms.Label();
            this.btnSHX = new System.Windows.Forms.Button();
            this.btnShowAllLayer = new System.Windows.Forms.Button();
            this.btnBJFW = new System.Windows.Forms.Button();
            this.grpParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnBoolSubtract
            // 
            this.btnBoolSubtract.AutoSize = true;
            this.btnBoolSubtract.BackColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.btnBoolSubtract.Location = new System.Drawing.Point(102, 130);
            this.btnBoolSubtract.Name = "btnBoolSubtract";
            this.btnBoolSubtract.Size = new System.Drawing.Size(70, 25);
            this.btnBoolSubtract.TabIndex = 12;
            this.btnBoolSubtract.Text = "减实体";
            this.toolTip.SetToolTip(this.btnBoolSubtract, "左键：布尔差集；右键：画多边形范围，从所选实体中扣除");
            this.btnBoolSubtract.UseVisualStyleBackColor = false;
            this.btnBoolSubtract.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BoolSubtract_MouseDown);
            // 
            // btnSolidTool
            // 
            this.btnSolidTool.AutoSize = true;
            this.btnSolidTool.Location = new System.Drawing.Point(19, 130);
            this.btnSolidTool.Name = "btnSolidTool";
            this.toolTip.SetToolTip(this.btnSolidTool, "画多边形，按上方参数生成实体");
            this.btnSolidTool.Size = new System.Drawing.Size(70, 25);
            this.btnSolidTool.TabIndex = 11;
            this.btnSolidTool.Text = "多边形实体";
            this.btnSolidTool.UseVisualStyleBackColor = true;
            this.btnSolidTool.Click += new System.EventHandler(this.SolidTool_Click);
            // 
            // btnGQ
            // 
            this.btnGQ.AutoSize = true;
            this.btnGQ.Location = new System.Drawing.Point(11, 323);
            this.btnGQ.Name = "btnGQ";
            this.btnGQ.Size = new System.Drawing.Size(80, 25);
            this.btnGQ.TabIndex = 32;
            this.btnGQ.Text = "可视化";
            this.btnGQ.UseVisualStyleBackColor = true;
            this.btnGQ.Click += new System.EventHandler(this.GQ_J);
            // 
            // btnViewDown
            // 
            this.btnViewDown.AutoSize = true;
            this.btnViewDown.Location = new System.Drawing.Point(39, 261);
            this.btnViewDown.Name = "btnViewDown";
            this.toolTip.SetToolTip(this.btnViewDown, "二维线框，平面俯视");
            this.btnViewDown.Size = new System.Drawing.Size(27, 25);
            this.btnViewDown.TabIndex = 31;
            this.btnViewDown.Text = "二";
            this.btnViewDown.UseVisualStyleBackColor = true;
            this.btnViewDown.Click += new System.EventHandler(this.TwoLine_Click);
            // 
            // btnViewUp
            // 
            this.btnViewUp.AutoSize = true;
            this.btnViewUp.Location = new System.Drawing.Point(39, 209);
            this.btnViewUp.Name = "btnViewUp";
            this.toolTip.SetToolTip(this.btnViewUp, "三维线框，西南等轴测");
            this.btnViewUp.Size = new System.Drawing.Size(27, 25);
            this.btnViewUp.TabIndex = 30;
            this.btnViewUp.Text = "线";
            this.btnViewUp.UseVisualStyleBackColor = true;
            this.btnViewUp.Click += new System.EventHandler(this.ThreeLine_Click);
            // 
            // btnViewRight
            // 
            this.btnViewRight.AutoSize = true;
            this.btnViewRight.Location = new System.Drawing.Point(74, 235);
            this.btnViewRight.Name = "btnViewRight";
            this.toolTip.SetToolTip(this.btnViewRight, "平面：俯视并消隐，隐藏模板实体");
            this.btnViewRight.Size = new System.Drawing.Size(27, 25);
            this.btnViewRight.TabIndex = 29;
            this.btnViewRight.Text = "平";
            this.btnViewRight.UseVisualStyleBackColor = true;
            this.btnViewRight.Click += new System.EventHandler(this.ViewRight_Click);
            // 
            // btnViewLeft
            // 
            this.btnViewLeft.AutoSize = true;
            this.btnViewLeft.Location = new System.Drawing.Point(4, 235);
            this.btnViewLeft.Name = "btnViewLeft";
            this.toolTip.SetToolTip(this.btnViewLeft, "三维：西南等轴测并动态观察，显示模板实体");
            this.btnViewLeft.Size = new System.Drawing.Size(27, 25);
            this.btnViewLeft.TabIndex = 28;
            this.btnViewLeft.Text = "三";
            this.btnViewLeft.UseVisualStyleBackColor = true;
            this.btnViewLeft.Click += new System.EventHandler(this.ViewLeft_Click);
            // 
            // btnExport
            // 
            this.btnExport.AutoSize = true;
            this.btnExport.Location = new System.Drawing.Point(107, 261);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(60, 25);
            this.btnExport.TabIndex = 27;
            this.btnExport.Text = "导出";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.ExportMesh_Click);
            // 
            // btnViewCenter
            // 
            this.btnViewCenter.AutoSize = true;
            this.btnViewCenter.BackColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.btnViewCenter.Location = new System.Drawing.Point(32, 235);
            this.btnViewCenter.Name = "btnViewCenter";
            this.btnViewCenter.Size = new System.Drawing.Size(42, 25);
            this.btnViewCenter.TabIndex = 26;
            this.btnViewCenter.Text = "轴测";
            this.toolTip.SetToolTip(this.btnViewCenter, "西南等轴测视图");
            this.btnViewCenter.UseVisualStyleBackColor = false;
            this.btnViewCenter.Click += new System.EventHandler(this.Show3d_Click);
            // 
            // btnQuick
            // 
            this.btnQuick.AutoSize = true;
            this.btnQuick.Location = new System.Drawing.Point(16, 178);
            this.btnQuick.Name = "btnQuick";
            this.btnQuick.Size = new System.Drawing.Size(75, 25);
            this.btnQuick.TabIndex = 25;
            this.btnQuick.Text = "矩形实体";
            this.toolTip.SetToolTip(this.btnQuick, "指定两个对角点，按上方参数生成矩形实体");
            this.btnQuick.UseVisualStyleBackColor = true;
            this.btnQuick.Click += new System.EventHandler(this.Quick_Click);
            // 
            // btnToolB
            // 
            this.btnToolB.AutoSize = true;
            this.btnToolB.Location = new System.Drawing.Point(107, 235);
            this.btnToolB.Name = "btnToolB";
            this.toolTip.SetToolTip(this.btnToolB, "新建图层“提取线3D”并置为当前，提取实体的边线");
            this.btnToolB.Size = new System.Drawing.Size(60, 25);
            this.btnToolB.TabIndex = 24;
            this.btnToolB.Text = "提取线";
            this.btnToolB.UseVisualStyleBackColor = true;
            this.btnToolB.Click += new System.EventHandler(this.ToolB_Click);
            // 
            // btnToolA
            // 
            this.btnToolA.AutoSize = true;
            this.btnToolA.Location = new System.Drawing.Point(107, 208);
            this.btnToolA.Name = "btnToolA";
            this.toolTip.SetToolTip(this.btnToolA, "西南等轴测，显示模板实体");
            this.btnToolA.Size = new System.Drawing.Size(60, 25);
            this.btnToolA.TabIndex = 23;
            this.btnToolA.Text = "轴测线";
            this.btnToolA.UseVisualStyleBackColor = true;
            this.btnToolA.Click += new System.EventHandler(this.ToolA_Click);
            // 
            // txtTopElevation
            // 
            this.txtTopElevation.BackColor = System.Drawing.Color.White;
            this.txtTopElevation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtTopElevation.Location = new System.Drawing.Point(107, 14);
            this.txtTopElevation.Name = "txtTopElevation";
            this.toolTip.SetToolTip(this.txtTopElevation, "顶标高(米)");
            this.txtTopElevation.Size = new System.Drawing.Size(42, 14);
            this.txtTopElevation.TabIndex = 36;
            this.txtTopElevation.Text = "0";
            this.txtTopElevation.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtTopElevation.Validated += new System.EventHandler(this.HouDu);
            // 
            // txtWidenOffset
            // 
            this.txtWidenOffset.BackColor = System.Drawing.Color.White;
            this.txtWidenOffset.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtWidenOffset.Location = new System.Drawing.Point(46, 96);
            this.txtWidenOffset.Name = "txtWidenOffset";
            this.toolTip.SetToolTip(this.txtWidenOffset, "外扩距离(毫米)");
            this.txtWidenOffset.Size = new System.Drawing.Size(42, 14);
            this.txtWidenOffset.TabIndex = 35;
            this.txtWidenOffset.Text = "0";
            this.txtWidenOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtWidenOffset.Validated += new System.EventHandler(this.JLPK);
            // 
            // txtSlopeAngle
            // 
            this.txtSlopeAngle.BackColor = System.Drawing.Color.White;
            this.txtSlopeAngle.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSlopeAngle.Location = new System.Drawing.Point(15, 65);
            this.txtSlopeAngle.Name = "txtSlopeAngle";
            this.toolTip.SetToolTip(this.txtSlopeAngle, "放坡角度(度，90为不放坡)");
            this.txtSlopeAngle.Size = new System.Drawing.Size(25, 14);
            this.txtSlopeAngle.TabIndex = 34;
            this.txtSlopeAngle.Text = "45";
            this.txtSlopeAngle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtSlopeAngle.Validated += new System.EventHandler(this.JZJD);
            // 
            // txtHeight
            // 
            this.txtHeight.BackColor = System.Drawing.Color.White;
            this.txtHeight.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtHeight.Location = new System.Drawing.Point(81, 54);
            this.txtHeight.Name = "txtHeight";
            this.toolTip.SetToolTip(this.txtHeight, "实体高度(毫米)");
            this.txtHeight.Size = new System.Drawing.Size(42, 14);
            this.txtHeight.TabIndex = 33;
            this.txtHeight.Text = "1000";
            this.txtHeight.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtHeight.Validated += new System.EventHandler(this.guaitu_prt);
            // 
            // btnBanMianFanzhuan
            // 
            this.btnBanMianFanzhuan.AutoSize = true;
            this.btnBanMianFanzhuan.Location = new System.Drawing.Point(16, 472);
            this.btnBanMianFanzhuan.Name = "btnBanMianFanzhuan";
            this.btnBanMianFanzhuan.Size = new System.Drawing.Size(80, 25);
            this.btnBanMianFanzhuan.TabIndex = 38;
            this.btnBanMianFanzhuan.Text = "板面翻转";
            this.btnBanMianFanzhuan.UseVisualStyleBackColor = true;
            this.btnBanMianFanzhuan.Visible = false;
            this.btnBanMianFanzhuan.Click += new System.EventHandler(this.btnBanMianFanzhuan_Click);
            // 
            // grpParameters
            // 
            this.grpParameters.BackColor = System.Drawing.Color.White;
            this.grpParameters.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("grpParameters.BackgroundImage")));
            this.grpParameters.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.grpParameters.Controls.Add(this.txtWidenOffset);
            this.grpParameters.Controls.Add(this.txtSlopeAngle);
            this.grpParameters.Controls.Add(this.txtTopElevation);
            this.grpParameters.Controls.Add(this.txtHeight);
            this.grpParameters.Location = new System.Drawing.Point(2, 6);
            this.grpParameters.Name = "grpParameters";
            this.grpParameters.Size = new System.Drawing.Size(220, 120);
            this.grpParameters.TabIndex = 39;
            this.grpParameters.TabStop = false;
            this.grpParameters.Text = "实体参数";
            // 
            // btnShow2d
            // 
            this.btnShow2d.AutoSize = true;
            this.btnShow2d.BackColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.btnShow2d.Location = new System.Drawing.Point(97, 178);
            this.btnShow2d.Name = "btnShow2d";
            this.btnShow2d.Size = new System.Drawing.Size(75, 25);
            this.btnShow2d.TabIndex = 40;
            this.btnShow2d.Text = "平面视图";
            this.toolTip.SetToolTip(this.btnShow2d, "平面俯视，显示模板实体");
            this.btnShow2d.UseVisualStyleBackColor = false;
            this.btnShow2d.Click += new System.EventHandler(this.Show2d_Click);
            // 
            // btnYanshi
            // 
            this.btnYanshi.AutoSize = true;
            this.btnYanshi.Location = new System.Drawing.Point(11, 385);
            this.btnYanshi.Name = "btnYanshi";
            this.btnYanshi.Size = new System.Drawing.Size(80, 25);
            this.btnYanshi.TabIndex = 41;
            this.btnYanshi.Text = "超链接";
            this.btnYanshi.UseVisualStyleBackColor = true;
            this.btnYanshi.Click += new System.EventHandler(this.WD_yanshi_xjt);
            // 
            // btnSelect
            // 
            this.btnSelect.AutoSize = true;
            this.btnSelect.Location = new System.Drawing.Point(11, 354);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(80, 25);
            this.btnSelect.TabIndex = 42;
            this.btnSelect.Text = "选择";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.LateSelect_Click_1);
            // 
            // btnFaceCommand
            // 
            this.btnFaceCommand.AutoSize = true;
            this.btnFaceCommand.BackColor = System.Drawing.Color.FromArgb(255, 192, 192);
            this.btnFaceCommand.Location = new System.Drawing.Point(92, 385);
            this.btnFaceCommand.Name = "btnFaceCommand";
            this.btnFaceCommand.Size = new System.Drawing.Size(80, 25);
            this.btnFaceCommand.TabIndex = 44;
            this.btnFaceCommand.Text = "删除面";
            this.toolTip.SetToolTip(this.btnFaceCommand, "左键：选实体的面或边，删除所选的面");
            this.btnFaceCommand.UseVisualStyleBackColor = false;
            this.btnFaceCommand.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FaceCommand_MouseDown);
            // 
            // btnBanMianPingyi
            // 
            this.btnBanMianPingyi.AutoSize = true;
            this.btnBanMianPingyi.BackColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.btnBanMianPingyi.Location = new System.Drawing.Point(92, 354);
            this.btnBanMianPingyi.Name = "btnBanMianPingyi";
            this.btnBanMianPingyi.Size = new System.Drawing.Size(80, 25);
            this.btnBanMianPingyi.TabIndex = 45;
            this.btnBanMianPingyi.Text = "面平移";
            this.toolTip.SetToolTip(this.btnBanMianPingyi, "左键：选实体，点取要平移的面，按调整值平移");
            this.btnBanMianPingyi.UseVisualStyleBackColor = false;
            this.btnBanMianPingyi.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BanMianPingyi_MouseDown);
            // 
            // btnTaper
            // 
            this.btnTaper.AutoSize = true;
            this.btnTaper.BackColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.btnTaper.Location = new System.Drawing.Point(92, 323);
            this.btnTaper.Name = "btnTaper";
            this.btnTaper.Size = new System.Drawing.Size(80, 25);
            this.btnTaper.TabIndex = 46;
            this.btnTaper.Text = "面坡度";
            this.toolTip.SetToolTip(this.btnTaper, "左键：选实体，点取要改坡度的面，按调整值改坡度");
            this.btnTaper.UseVisualStyleBackColor = false;
            this.btnTaper.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Taper_MouseDown);
            // 
            // txtAdjustValue
            // 
            this.txtAdjustValue.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtAdjustValue.Location = new System.Drawing.Point(124, 297);
            this.txtAdjustValue.Name = "txtAdjustValue";
            this.txtAdjustValue.Size = new System.Drawing.Size(45, 21);
            this.txtAdjustValue.TabIndex = 47;
            this.txtAdjustValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolTip.SetToolTip(this.txtAdjustValue, "调整值：平移距离；坡度可写 y角度(10~90)、h斜面高度，或水平距离");
            this.txtAdjustValue.Validated += new System.EventHandler(this.XGGD);
            // 
            // lblAdjustValue
            // 
            this.lblAdjustValue.AutoSize = true;
            this.lblAdjustValue.ForeColor = System.Drawing.Color.Blue;
            this.lblAdjustValue.Location = new System.Drawing.Point(94, 302);
            this.lblAdjustValue.Name = "lblAdjustValue";
            this.lblAdjustValue.Size = new System.Drawing.Size(29, 12);
            this.lblAdjustValue.TabIndex = 48;
            this.lblAdjustValue.Text = "调整";
            this.toolTip.SetToolTip(this.lblAdjustValue, "右键：点取两点，以两点距离作调整值");
            this.lblAdjustValue.MouseDown += new System.Windows.Forms.MouseEventHandler(this.XGGD_MouseDown);
            // 
            // btnSHX
            // 
            this.btnSHX.BackColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.btnSHX.Location = new System.Drawing.Point(67, 450);
            this.btnSHX.Name = "btnSHX";
            this.btnSHX.Size = new System.Drawing.Size(48, 25);
            this.btnSHX.TabIndex = 89;
            this.btnSHX.Text = "大字体";
            this.toolTip.SetToolTip(this.btnSHX, "设置SHX大字体");
            this.btnSHX.UseVisualStyleBackColor = false;
            this.btnSHX.Click += new System.EventHandler(this.xhuanZW_Click);
            // 
            // btnShowAllLayer
            // 
            this.btnShowAllLayer.Location = new System.Drawing.Point(120, 450);
            this.btnShowAllLayer.Name = "btnShowAllLayer";
            this.btnShowAllLayer.Size = new System.Drawing.Size(48, 25);
            this.btnShowAllLayer.TabIndex = 88;
            this.btnShowAllLayer.Text = "全显";
            this.toolTip.SetToolTip(this.btnShowAllLayer, "显示所有图层");
            this.btnShowAllLayer.UseVisualStyleBackColor = true;
            this.btnShowAllLayer.Click += new System.EventHandler(this.HuifuZMWJ_Click);
            // 
            // btnBJFW
            // 
            this.btnBJFW.BackColor = System.Drawing.Color.FromArgb(192, 255, 255);
            this.btnBJFW.Location = new System.Drawing.Point(13, 450);
            this.btnBJFW.Name = "btnBJFW";
            this.btnBJFW.Size = new System.Drawing.Size(48, 25);
            this.btnBJFW.TabIndex = 87;
            this.btnBJFW.Text = "布筋";
            this.toolTip.SetToolTip(this.btnBJFW, "改布筋范围");
            this.btnBJFW.UseVisualStyleBackColor = false;
            this.btnBJFW.Click += new System.EventHandler(this.BJFW_Click);
            // 
            // ModelTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnSHX);
            this.Controls.Add(this.btnShowAllLayer);
            this.Controls.Add(this.btnBJFW);
            this.Controls.Add(this.txtAdjustValue);
            this.Controls.Add(this.btnTaper);
            this.Controls.Add(this.btnBanMianPingyi);
            this.Controls.Add(this.btnFaceCommand);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.btnYanshi);
            this.Controls.Add(this.btnShow2d);
            this.Controls.Add(this.grpParameters);
            this.Controls.Add(this.btnBanMianFanzhuan);
            this.Controls.Add(this.btnGQ);
            this.Controls.Add(this.btnViewDown);
            this.Controls.Add(this.btnViewUp);
            this.Controls.Add(this.btnViewRight);
            this.Controls.Add(this.btnViewLeft);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnViewCenter);
            this.Controls.Add(this.btnQuick);
            this.Controls.Add(this.btnToolB);
            this.Controls.Add(this.btnToolA);
            this.Controls.Add(this.btnBoolSubtract);
            this.Controls.Add(this.btnSolidTool);
            this.Controls.Add(this.lblAdjustValue);
            this.Name = "ModelTool";
            this.Size = new System.Drawing.Size(230, 500);
            this.Load += new System.EventHandler(this.ModelTool_Load);
            this.grpParameters.ResumeLayout(false);
            this.grpParameters.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
