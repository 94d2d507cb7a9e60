/*
 * Builds and shows the plugin's floating AutoCAD palette sets from command methods, each created
 * once on first use and kept in static fields. Later calls only make a set visible again.
 * ShowTreeView always opens the layer palette too, and ShowMuBanLeftForm opens the right-hand form
 * once its checks pass. Each set's SizeChanged handler writes its size back into EMenu.Current,
 * and that stored size is read again when a set is first created.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using CADDraw.Attributes;
using CADDraw.Control;
using CADDraw.MoBan;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace CADDraw
{
    /// <summary>
    /// All palette sets and their hosted controls live in static fields, so every instance of this
    /// class sees the same windows.
    /// </summary>
    public class Palettes
    {
        // Our palette:
        public static PaletteSet ps;
        public static ETreeView main_ETreeView;
        public static QiangJiSuan main_QiangJiSuan;
        public static FaBanChengTai main_FaBanChengTai;
        public static Ban main_Ban;

        public static Palette main_Palette;
        public static Palette main_Palette2;
        public static Palette main_Palette3;
        public static Palette main_Palette4;


        public static PaletteSet LayerPs;
        public static PaletteSet MuBanLeftForm;
        public static PaletteSet MuBanRightForm;

        public static ToolCenter layerControl;
        public static DwgTool dwgTool;
        public static CADDraw.MoBan.MuBanDwgTool muBanDwgTool ;
        public static ModelTool modelTool;

        public static Palette mainLayrtPal;
        public static Palette mainLayrtPal2;
        public static Palette mainLayrtPal3;

        public static MuBanTool muBanTool;
        public static Palette mainLayrtPal1;


        #region 独立工具面板
        /// <summary>
        /// 独立工具面板
        /// </summary>
        [CommandMethod("ShowTreeView")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowTreeView()
        {
            // The palette set is built only on first use. Later calls just make it visible again,
            // so the SizeChanged handler is attached only once.
            if (ps == null)
            {
                ps = new PaletteSet("");
                main_ETreeView = new ETreeView();
                main_QiangJiSuan = new QiangJiSuan();
                main_FaBanChengTai = new FaBanChengTai();
                main_Ban = new Ban();
                main_Palette = ps.Add("符号块", main_ETreeView);
                main_Palette4 = ps.Add("底稿和钢筋配置", main_Ban);
                main_Palette2 = ps.Add("墙梁板配筋", main_QiangJiSuan);
                main_Palette3 = ps.Add("负板和楼梯", main_FaBanChengTai);

                ps.Visible = true;
                ps.MinimumSize = new Size(255, 550);
                // The size comes from the value that Ps_SizeChanged last stored, so the set
                // reopens at the size the user left it.
                ps.Size = EMenu.Current.PaletteSet_Size;
                ps.Location = new System.Drawing.Point(0, 150);
                ps.DockEnabled = DockSides.None;
                ps.SizeChanged += Ps_SizeChanged;
            }
            else
            {
                ps.Visible = true;
            }
            // Runs on both branches, so the layer palette is always shown or created together with
            // this one.
            ShowLayerControl();
        }
        #endregion

        #region 柱梁板管线
        /// <summary>
        /// 柱梁板管线
        /// </summary>
        [CommandMethod("ShowLayerControl")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowLayerControl()
        {
            if (LayerPs == null)
            {
                LayerPs = new PaletteSet("");
                layerControl = new ToolCenter();
                dwgTool = new DwgTool();
                modelTool = new ModelTool();

                mainLayrtPal = LayerPs.Add("管线和室内外数据", layerControl);
                mainLayrtPal2 = LayerPs.Add("轴线标注", dwgTool);
                mainLayrtPal3 = LayerPs.Add("切换视图", modelTool);

                LayerPs.Visible = true;
                LayerPs.DockEnabled = DockSides.None;
                LayerPs.Size = EMenu.Current.Control_Size;
                // Places the set 60 pixels in from the right edge of the primary monitor. With a
                // 1920-wide screen and a control width of 300, x is 1920 - 300 - 60 = 1560.
                LayerPs.Location = new System.Drawing.Point(SystemInformation.PrimaryMonitorSize.Width - EMenu.Current.Control_Size.Width - 60, 150);
                LayerPs.SizeChanged += LayerPs_SizeChanged;
            }
            else
            {
                LayerPs.Visible = true;
                // When the set is shown again, these three fields are reloaded from the current
                // EMenu settings.
                layerControl.cb_YCCD.Text = EMenu.Current.Yccd.ToString();
                layerControl.cb_JTLX.Text = EMenu.Current.Jtlx;
                layerControl.tb_JTCD.Text = EMenu.Current.Jtcd;
            }
        }
        #endregion

        #region 校验
        /// <summary>
        /// 校验
        /// </summary>
        [CommandMethod("ShowMuBanLeftForm")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowMuBanLeftForm()
        {
            if (MuBanLeftForm == null)
            {
                // Every early return below leaves MuBanLeftForm null, so the next call runs all
                // checks again.
                if (!MuBan.IsConnected())
                {
                    System.Windows.Forms.MessageBox.Show("网络未连接,请检查网络!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Short-circuit: the modal LoginForm opens only when AutoLogin fails, and it must
                // return OK to continue.
                if (!AutoLogin() && Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(new LoginForm()) != DialogResult.OK)
                {
                    return;
                }
                // Creation stops here unless MuBan.EJMBBBXX accepts the value that zfjm2 gives for
                // p1.
                if (!MuBan.EJMBBBXX(MuBan.zfjm2(MuBan.Current.p1)))
                {
                    return;
                }
                
                

                MuBanLeftForm = new PaletteSet("校管梁 & 板");
                muBanTool = new MuBanTool();

                mainLayrtPal1 = MuBanLeftForm.Add("校管梁 & 板", muBanTool);

                MuBanLeftForm.Visible = true;

                MuBanLeftForm.DockEnabled = DockSides.None;
                MuBanLeftForm.MinimumSize = new Size(220, 550);
                // Shares PaletteSet_Size with the tree-view set, so resizing either one changes
                // the starting size of the other.
                MuBanLeftForm.Size = EMenu.Current.PaletteSet_Size;
                MuBanLeftForm.Location = new System.Drawing.Point(0, 150);
                MuBanLeftForm.SizeChanged += MuBanLeftForm_SizeChanged;
            }
            else
            {
                MuBanLeftForm.Visible = true;
            }

            // Reached only when the left form exists or has just been created, because each failed
            // check returns first.
            ShowMuBanRightForm();
        }
        /// <summary>
        /// 自动登录
        /// </summary>
        private bool AutoLogin() {
            // Sets MuBan.IPV4 first, because the check below compares against it.
            MuBan.IPV4 = MuBan.GetAddressIP();

            // Tries the automatic path only when p1 and p2 are each longer than five characters
            // and zfjm2 of p4 matches the current address.
            if (MuBan.Current.p1.Length > 5 && MuBan.Current.p2.Length > 5 && MuBan.zfjm2(MuBan.Current.p4) == MuBan.IPV4)
            {
                HttpSendWebMan.Name = MuBan.zfjm2(MuBan.Current.p1);
                HttpSendWebMan.MCode = MuBan.zfjm2(MuBan.Current.p2);
                ResponseEntity response = new HttpSendWebMan(MuBan.xU.ibnnlmtQUS(14210)).AutoHandle(MuBan.xU.ibnnlmtQUS(14222), MuBan.IPV4);
                // Only a 200 response counts as success. Its Tag is kept in MuBan.Tag and login is
                // reported as done.
                if (response.Code == 200 )
                {
                    MuBan.Tag = response.Tag;
                    return true;
                }
            }
            if (MuBan.IPV4.Length < 7)
            {
                MuBan.IPV4 = GetMacID(); // 电脑的物理地址
            }
            return false;
        }
        #endregion

        #region 校管梁 & 板
        /// <summary>
        /// 校管梁 & 板
        /// </summary>
        [CommandMethod("ShowMuBanRightForm")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowMuBanRightForm()
        {
            if (MuBanRightForm == null)
            {              

                MuBanRightForm = new PaletteSet("母版");
                // Overwrites modelTool and mainLayrtPal3 from ShowLayerControl, so from here on
                // these fields refer to this form's controls.
                modelTool = new ModelTool();
                muBanDwgTool = new MuBanDwgTool();

                mainLayrtPal3 = MuBanRightForm.Add("切换视图", modelTool);
                mainLayrtPal2 = MuBanRightForm.Add("模板视口", muBanDwgTool);

                MuBanRightForm.Visible = true;
                MuBanRightForm.DockEnabled = DockSides.None;
                MuBanRightForm.Size = EMenu.Current.Control_Size;
                MuBanRightForm.Location = new System.Drawing.Point(SystemInformation.PrimaryMonitorSize.Width - EMenu.Current.Control_Size.Width - 60, 150);
                MuBanRightForm.SizeChanged += MuBanRightForm_SizeChanged;
            }
            else
            {
                MuBanRightForm.Visible = true;
            }
        }
        #endregion

        #region tool
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMacID()//获得物理地址
        {
            string macID = string.Empty;
            // Runs a WMI query through System.Management. The query text and property names come
            // from MuBan.xU.ibnnlmtQUS.
            var searcher = new System.Management.ManagementObjectSearcher(MuBan.xU.ibnnlmtQUS(14284));

            foreach (System.Management.ManagementObject mo in searcher.Get())
            {
                // Picks the first object whose property matches the looked-up value, then reads a
                // second property from it. If nothing matches, the empty string is returned.
                if (mo[MuBan.xU.ibnnlmtQUS(14382)].ToString() == MuBan.xU.ibnnlmtQUS(14404))
                {
                    macID = mo[MuBan.xU.ibnnlmtQUS(14416)].ToString();
                    break;
                }
            }

            return macID;
        }
        #endregion

        #region 事件
        private void Ps_SizeChanged(object sender, PaletteSetSizeEventArgs e)
        {
            // Each handler stores the new size in EMenu.Current. Ps and MuBanLeftForm share
            // PaletteSet_Size, and LayerPs and MuBanRightForm share Control_Size.
            EMenu.Current.PaletteSet_Size = ps.Size;
        }
        private void LayerPs_SizeChanged(object sender, PaletteSetSizeEventArgs e)
        {
            EMenu.Current.Control_Size = LayerPs.Size;
        }
        private void MuBanLeftForm_SizeChanged(object sender, PaletteSetSizeEventArgs e)
        {
            EMenu.Current.PaletteSet_Size = MuBanLeftForm.Size;
        }
        private void MuBanRightForm_SizeChanged(object sender, PaletteSetSizeEventArgs e)
        {
            EMenu.Current.Control_Size = MuBanRightForm.Size;
        }
        #endregion
    }
}
