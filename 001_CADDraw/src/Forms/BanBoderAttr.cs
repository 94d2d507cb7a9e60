/*
 * Edits an integer attribute kept at index 2 of a polyline's extended data and can copy that data
 * to other polylines. The Polyline constructor reads the current value before the controls are
 * built, and Load shows it in the text box. Save writes the edited value back. OK saves and
 * returns DialogResult.OK. Sync saves and then pushes the updated data onto selected polylines.
 * Cancel closes without writing anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CADApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Tool;
namespace CADDraw.Forms
{
    /// <summary>
    /// 修改构件线面积属性窗口
    /// </summary>
    public class BanBoderAttr : Form
    {
        /// <summary>
        /// Save and the sync button both use this, but only the Polyline constructor sets it.
        /// </summary>
        private Polyline polyline;
        internal int Jmj = 100;//建筑面积
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtJmj;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Button OkBtn;
        private System.Windows.Forms.Button EqualBtn;
        #region
        /// <summary>
        /// 修改构件线面积属性窗口
        /// </summary>
        public BanBoderAttr()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 修改构件线面积属性窗口
        /// </summary>
        public BanBoderAttr(Polyline p)
        {
            polyline = p;
            // The cast assumes entry 2 holds a boxed int, which is the same type Save writes back.
            Jmj = (int)polyline.XData.AsArray()[2].Value;
            InitializeComponent();
        }
	
	
		private void BanBoderAttr_Load(object sender, System.EventArgs e)
        {
            txtJmj.Text = Jmj.ToString();
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        private void Save()
        {
            // Throws on non-numeric text such as "abc", so nothing is written in that case.
            Jmj = int.Parse(txtJmj.Text);
            TypedValue[] tvs = polyline.XData.AsArray();
            // Only entry 2 is replaced, so if the user types 120 the other entries stay the same
            // and index 2 becomes Int32 120.
            tvs[2] = new TypedValue((int)DxfCode.ExtendedDataInteger32, Jmj);
            // The new buffer is assigned back because changing the array alone does not update the
            // entity.
            polyline.XData = new ResultBuffer(tvs);
        }
        #endregion
        #region
        private void CancelBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
            Save();
            // Setting DialogResult closes a modally shown form.
            this.DialogResult = DialogResult.OK;
        }

        private void EqualBtn_Click(object sender, EventArgs e)
        {
            Save();
            // Limits the selection to lightweight polylines that carry extended data registered
            // under AutoDraw.AppName.
            SelectionFilter filter = new SelectionFilter(new TypedValue[]
            {
                new TypedValue(1001, AutoDraw.AppName),
                new TypedValue(0, "LWPOLYLINE")
            });
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.MessageForAdding = "选择要修改层数的多段线：";
            PromptSelectionResult dr = Tools.WorkingEditor.GetSelection(opts, filter);
            if (dr.Status == PromptStatus.OK)
            {
                SelectionSet set = dr.Value;
                for (int i = 0; i < set.Count; i++)
                {
                    Polyline pline = set[i].ObjectId.GetObject(OpenMode.ForWrite) as Polyline;
                    // A target is changed only if its entry 1, read as a short, is 0. When it is,
                    // the target gets the source polyline's whole extended data, not just the area
                    // value.
                    if (pline.GetXDataForApplication(AutoDraw.AppName) != null &&
                        (short)pline.XData.AsArray()[1].Value == 0)
                        pline.XData = polyline.XData;
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BanBoderAttr));
            this.label1 = new System.Windows.Forms.Label();
            this.txtJmj = new System.Windows.Forms.TextBox();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.OkBtn = new System.Windows.Forms.Button();
            this.EqualBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "面积：";
            // 
            // txtJmj
            // 
            this.txtJmj.Location = new System.Drawing.Point(73, 17);
            this.txtJmj.Name = "txtJmj";
            this.txtJmj.Size = new System.Drawing.Size(100, 21);
            this.txtJmj.TabIndex = 5;
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CancelBtn.Location = new System.Drawing.Point(146, 52);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(60, 23);
            this.CancelBtn.TabIndex = 13;
            this.CancelBtn.Text = "取消";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // OkBtn
            // 
            this.OkBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.OkBtn.Location = new System.Drawing.Point(80, 52);
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Size = new System.Drawing.Size(60, 23);
            this.OkBtn.TabIndex = 12;
            this.OkBtn.Text = "确定";
            this.OkBtn.UseVisualStyleBackColor = true;
            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
            // 
            // EqualBtn
            // 
            this.EqualBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.EqualBtn.Location = new System.Drawing.Point(14, 52);
            this.EqualBtn.Name = "EqualBtn";
            this.EqualBtn.Size = new System.Drawing.Size(60, 23);
            this.EqualBtn.TabIndex = 11;
            this.EqualBtn.Text = "同步";
            this.EqualBtn.UseVisualStyleBackColor = true;
            this.EqualBtn.Click += new System.EventHandler(this.EqualBtn_Click);
            // 
            // BanBoderAttr
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(220, 98);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.EqualBtn);
            this.Controls.Add(this.txtJmj);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BanBoderAttr";
            this.Text = "修改构件线面积属性";
            this.Load += new System.EventHandler(this.BanBoderAttr_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
