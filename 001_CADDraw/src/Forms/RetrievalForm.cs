/*
 * A modeless AutoCAD dialog that searches selected text entities for a keyword and lets the user
 * jump to each match. Clicking the button stores the trimmed keyword, hands focus back to the
 * drawing window, and runs DoRetrieval. DoRetrieval prompts for a selection of text, fills the
 * static results list, and posts a private message to the form. WndProc handles that message by
 * moving the results into the list box and clearing the list. Picking a list entry recenters the
 * current view on that entity's extents and highlights it, with the nested Rect struct supplying
 * the center.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using static CADDraw.Tool.Tools;

namespace CADDraw.Forms
{
    public class RetrievalForm : System.Windows.Forms.Form
    {
        #region 窗口实例
        /// <summary>
        /// Standard Win32 focus message, sent to the document window so the drawing, not this
        /// top-most form, receives input for the selection prompt.
        /// </summary>
        private const int WM_SETFOCUS = 7;
        /// <summary>
        /// Private message id that DoRetrieval posts to the form's own handle; WndProc matches this
        /// value to know it should refill the list box.
        /// </summary>
        private const int WM_RETRIEVALFORM = 4415;
        /// <summary>
        /// Shared between the click handler and DoRetrieval; an empty keyword makes DoRetrieval
        /// return before prompting for a selection.
        /// </summary>
        private static string searchKeyword = "";
        /// <summary>
        /// Filled by DoRetrieval and emptied by WndProc after copying, so it only carries results
        /// from one search to the next list refresh.
        /// </summary>
        private static List<TextItem> results = new List<TextItem>();
        /// <summary>
        /// Holds the single open dialog; DoRetrieval also uses it to find the window handle to post
        /// to.
        /// </summary>
        private static RetrievalForm instance = null;
        /// <summary>
        /// 结构对象
        /// </summary>
        internal struct TextItem
        {
            /// <summary>
            /// 构造
            /// </summary>
            /// <param name="objectId">ObjectId</param>
            /// <param name="value">文字</param>
            public TextItem(ObjectId objectId, string value)
            {
                Id = objectId;
                // The keyword test runs on the full text before this constructor, so a match past
                // character 20 is still listed even though its label is cut off. For example, a
                // 25-character string shows only its first 20 characters.
                Text = value.Length > 20 ? value.Substring(0, 20) : value;
            }
            public ObjectId Id;
            public string Text;
            /// <summary>
            /// 重写 ToString
            /// </summary>
            /// <returns>ToString</returns>
            public override string ToString()
            {
                // ListBox draws items through ToString, so the list shows the truncated text.
                return Text;
            }
        }
        #endregion
        #region 激发
        /// <summary>
        /// 请求发送消息
        /// </summary>
        /// <param name="hWnd">要发送消息的句柄</param>
        /// <param name="Msg">发送的消息编号</param>
        /// <param name="wParam">一个附加的、与消息有关的整型参数。</param>
        /// <param name="lParam">一个附加的、与消息有关的长整型参数。</param>
        /// <returns>返回信息</returns>
        [DllImport("User32.dll")]
        public static extern int PostMessage(nint hWnd, int Msg, int wParam, int lParam);
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="hWnd">要发送消息的句柄</param>
        /// <param name="msg">发送的消息编号</param>
        /// <param name="wParam">一个附加的、与消息有关的整型参数。</param>
        /// <param name="lParam">一个附加的、与消息有关的长整型参数。</param>
        /// <returns>返回值</returns>
        [DllImport("User32.dll")]
        public static extern int SendMessage(nint hWnd, int msg, nint wParam, nint lParam);
        /// <summary>
        /// 启用或禁用窗口
        /// </summary>
        /// <param name="hWnd">窗体句柄</param>
        /// <param name="bEnable">启用或禁用标志</param>
        /// <returns>操作是否成功</returns>
        [DllImport("User32.dll")]
        public static extern bool EnableWindow(nint hWnd, bool bEnable);
        #endregion
        #region 构造
        /// <summary>
        /// 构造方法
        /// </summary>
        public RetrievalForm()
        {
            InitializeComponent();
        }
        #endregion
        #region 静态方法
        /// <summary>
        /// 显示窗口
        /// </summary>
        public static void ShowForm()
        {
            // When a live instance already exists, nothing happens, so repeated calls never open a
            // second dialog.
            if (instance == null || instance.IsDisposed)
            {
                instance = new RetrievalForm();
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(instance);
            }
        }
        #endregion
        #region 事件
        /// <summary>
        /// 按钮检索点击事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void ButtonRetrieval_Click(object sender, EventArgs e)
        {
            searchKeyword = textBoxValue.Text.Trim();
            // Focus must move to the drawing before the selection prompt, or the editor would not
            // get the user's picks while the form holds focus.
            GetFocus();
            DoRetrieval();
        }
        /// <summary>
        /// 进行检索
        /// </summary>
        private static void DoRetrieval()
        {
            if (instance == null || instance.IsDisposed) return;
            if (searchKeyword == "") return;
            // Restricts the prompt to entities whose DXF start name equals
            // Constants.FilterType.Text; the loop below reads each one as DBText.
            SelectionFilter selectionFilter = new(new TypedValue[] { new((int)DxfCode.Start, Constants.FilterType.Text) });
            PromptSelectionResult pick = WorkingEditor.GetSelection(selectionFilter);
            // A cancelled or empty selection returns here, leaving the list box as it was.
            if (pick.Status != PromptStatus.OK) return;
            results = new List<TextItem>();
            // 开启事务
            using Transaction transaction = WorkingTransaction();
            foreach (SelectedObject so in pick.Value)
            {
                string text = CadToText(((DBText)transaction.GetObject(so.ObjectId, OpenMode.ForRead)).TextString);
                // string.Contains is ordinal and case-sensitive, so the keyword must match
                // exactly, including case.
                if (text.Contains(searchKeyword))
                {
                    results.Add(new(so.ObjectId, text));
                }
            }
            // Sorting happens only with more than three matches. Three or fewer keep selection
            // order. The sort compares the truncated 20-character labels.
            if (results.Count > 3) results.Sort((x, y) => x.Text.CompareTo(y.Text));
            // PostMessage only queues the message, so the list box is filled later, when the
            // form's message loop runs WndProc, not inside this method.
            PostMessage(instance.Handle, WM_RETRIEVALFORM, 0, 0);
        }
        /// <summary>
        /// 列表选中项发生变化事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void ListBoxEx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxEx.SelectedItem != null)
            {
                TextItem item = (TextItem)listBoxEx.SelectedItem;
                // 开启事务
                using Transaction transaction = WorkingTransaction();
                // The entity may have been erased after the search, so stale ids are skipped
                // rather than opened.
                if (!item.Id.IsNull && !item.Id.IsErased)
                {
                    Entity entity = (Entity)transaction.GetObject(item.Id, OpenMode.ForRead);
                    if (entity != null)
                    {
                        // GeometricExtents is three-dimensional; Rect keeps only X and Y, so the
                        // view centers on the entity's plan footprint.
                        Rect rect = new(entity.GeometricExtents);
                        SetCenterPoint(rect.GetCenter());
                        entity.Highlight();
                        // Commit happens only on this path; otherwise the transaction is disposed
                        // by the using declaration without committing.
                        transaction.Commit();
                        // Returns focus to the drawing after the list click, so the highlighted
                        // entity is visible in an active view.
                        GetFocus();
                    }
                }
            }
        }
        /// <summary>
        /// 设置视图的中心点
        /// </summary>
        /// <param name="pt">中心点</param>
        public static void SetCenterPoint(Point2d pt)
        {
            // 获取编辑器里的当前视图
            using ViewTableRecord view = WorkingEditor.GetCurrentView();
            // 修改视图的中心点
            view.ViewDirection = Vector3d.ZAxis;
            // Forcing a top-down direction with the target at the origin makes the 2D center point
            // line up with drawing X/Y; any rotated or 3D view is reset to plan.
            view.Target = Point3d.Origin;
            view.CenterPoint = pt;
            // 重置编辑器的当前视图
            WorkingEditor.SetCurrentView(view);
        }
        /// <summary>
        /// 获取焦点
        /// </summary>
        public static void GetFocus()
        {
            // Uses Tools.SendMessage rather than this class's declaration; SendMessage is
            // synchronous, so focus has moved before the caller continues.
            Tools.SendMessage(WorkingDocument.Window.Handle, WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);
        }
        #endregion
        #region 重写
        /// <summary>
        /// 重写 窗口过程
        /// </summary>
        /// <param name="m">消息</param>
        protected override void WndProc(ref Message m)
        {
            // The base window procedure runs first, then the private message is checked.
            base.WndProc(ref m);
            if (m.Msg == WM_RETRIEVALFORM)
            {
                // A search with no matches leaves results empty, so the previous list stays on
                // screen instead of being cleared.
                if (results != null && results.Count > 0)
                {
                    listBoxEx.Items.Clear();
                    for (int i = 0; i < results.Count; i++)
                    {
                        listBoxEx.Items.Add(results[i]);
                    }
                    // Clearing after the copy means a repeated message cannot add the same items
                    // twice.
                    results.Clear();
                }
            }
        }
        /// <summary>
        /// 重写释放方法
        /// </summary>
        /// <param name="disposing">是否释放</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// Stays null unless designer components are added; Dispose checks for that before
        /// disposing it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ListBox listBoxEx;
        private System.Windows.Forms.Button buttonRetrieval;
        private System.Windows.Forms.TextBox textBoxValue;
        private System.Windows.Forms.Label labelValue;

        /// <summary>
        /// 设计器支持所需的代码 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new(typeof(RetrievalForm));
            listBoxEx = new ListBox();
            buttonRetrieval = new Button();
            textBoxValue = new TextBox();
            labelValue = new Label();
            SuspendLayout();
            // 
            // listBoxEx
            // 
            listBoxEx.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listBoxEx.Font = new System.Drawing.Font("微软雅黑", 12F);
            listBoxEx.FormattingEnabled = true;
            listBoxEx.ItemHeight = 16;
            listBoxEx.Location = new System.Drawing.Point(12, 40);
            listBoxEx.Name = "listBoxEx";
            listBoxEx.Size = new System.Drawing.Size(223, 260);
            listBoxEx.TabIndex = 7;
            listBoxEx.SelectedIndexChanged += ListBoxEx_SelectedIndexChanged;
            // 
            // buttonRetrieval
            // 
            buttonRetrieval.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonRetrieval.Location = new System.Drawing.Point(138, 9);
            buttonRetrieval.Name = "buttonRetrieval";
            buttonRetrieval.Size = new System.Drawing.Size(97, 26);
            buttonRetrieval.TabIndex = 6;
            buttonRetrieval.Text = "检索";
            buttonRetrieval.UseVisualStyleBackColor = true;
            buttonRetrieval.Click += ButtonRetrieval_Click;
            // 
            // textBoxValue
            // 
            textBoxValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textBoxValue.Font = new System.Drawing.Font("微软雅黑", 12F);
            textBoxValue.Location = new System.Drawing.Point(59, 9);
            textBoxValue.Name = "textBoxValue";
            textBoxValue.Size = new System.Drawing.Size(73, 26);
            textBoxValue.TabIndex = 5;
            textBoxValue.TextAlign = HorizontalAlignment.Center;
            // 
            // labelValue
            // 
            labelValue.AutoSize = true;
            labelValue.Location = new System.Drawing.Point(12, 16);
            labelValue.Name = "labelValue";
            labelValue.Size = new System.Drawing.Size(41, 12);
            labelValue.TabIndex = 4;
            labelValue.Text = "关键字";
            // 
            // RetrievalForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(249, 315);
            Controls.Add(listBoxEx);
            Controls.Add(buttonRetrieval);
            Controls.Add(textBoxValue);
            Controls.Add(labelValue);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RetrievalForm";
            ShowIcon = false;
            Text = "文本检索-";
            TopMost = true;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region 内部结构
        /// <summary>
        /// 矩形
        /// </summary>
        internal struct Rect
        {
            #region 构造
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="ext">范围对象</param>
            public Rect(Extents2d ext)
            {
                MinX = ext.MinPoint.X;
                MinY = ext.MinPoint.Y;
                MaxX = ext.MaxPoint.X;
                MaxY = ext.MaxPoint.Y;
            }
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="ext">范围对象</param>
            public Rect(Extents3d ext)
            {
                MinX = ext.MinPoint.X;
                MinY = ext.MinPoint.Y;
                MaxX = ext.MaxPoint.X;
                MaxY = ext.MaxPoint.Y;
            }
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="pt">起点</param>
            public Rect(Point2d pt)
            {
                // A single point gives a zero-size rectangle with Min equal to Max, which IsEmpty
                // reports as empty but IsNull does not.
                MinX = MaxX = pt.X;
                MinY = MaxY = pt.Y;
            }
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="start">起点</param>
            /// <param name="end">终点</param>
            public Rect(Point2d start, Point2d end)
            {
                MinX = MaxX = start.X;
                MinY = MaxY = start.Y;
                IsContainsAndExpand(end);
            }
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="start">起点</param>
            /// <param name="end">终点</param>
            /// <param name="other">其它点</param>
            public Rect(Point2d start, Point2d end, Point2d other)
            {
                MinX = MaxX = start.X;
                MinY = MaxY = start.Y;
                IsContainsAndExpand(end);
                IsContainsAndExpand(other);
            }
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="vs">其它点集合</param>
            public Rect(Point2d[] vs)
            {
                // The array must hold at least one point; an empty array throws on vs[0].
                MinX = MaxX = vs[0].X;
                MinY = MaxY = vs[0].Y;
                for (int i = 1; i < vs.Length; i++) IsContainsAndExpand(vs[i]);
            }
            #endregion
            #region 公有域
            internal double MinX;
            internal double MinY;
            internal double MaxX;
            internal double MaxY;

            /// <summary>
            /// Grows the bounds just enough to cover the point. For example, (0,0)-(1,1) expanded
            /// with (3,-2) becomes (0,-2)-(3,1).
            /// </summary>
            internal void IsContainsAndExpand(Point2d pt)
            {
                if (MinX > pt.X) MinX = pt.X;
                if (MinY > pt.Y) MinY = pt.Y;
                if (MaxX < pt.X) MaxX = pt.X;
                if (MaxY < pt.Y) MaxY = pt.Y;
            }
            /// <summary>
            /// 宽度
            /// </summary>
            internal double Width
            {
                // A null rectangle reports zero width instead of the negative span its inverted
                // bounds would give.
                get { return IsNull() ? 0.0 : this.MaxX - this.MinX; }
            }
            /// <summary>
            /// 高度
            /// </summary>
            internal double Height
            {
                get { return IsNull() ? 0.0 : this.MaxY - this.MinY; }
            }
            /// <summary>
            /// 矩形是否无效
            /// </summary>
            internal bool IsNull()
            {
                // Bounds are inverted, as in Empty, when a minimum exceeds its maximum; equal
                // values still count as valid.
                return (MinX > MaxX) || (MinY > MaxY);
            }
            /// <summary>
            /// 矩形是否为空（无效或宽高为零）
            /// </summary>
            internal bool IsEmpty()
            {
                return IsNull() || Width == 0.0 || Height == 0.0;
            }
            /// <summary>
            /// 矩形中心点
            /// </summary>
            internal Point2d GetCenter()
            {
                // Returns the origin for a null rectangle. For example, (2,4)-(6,10) gives (2+4/2,
                // 4+6/2) = (4,7).
                if (IsNull()) return Point2d.Origin;
                else return new Point2d(MinX + Width / 2, MinY + Height / 2);
            }
            /// <summary>
            /// 是否相交
            /// </summary>
            /// <param name="other">其它矩形</param>
            /// <returns>是否相交</returns>
            internal bool IsIntersects(Rect other)
            {
                // A null rectangle is treated as intersecting everything.
                if (this.IsNull() || other.IsNull()) return true;
                else
                {
                    // Comparisons are strict, so rectangles that only share an edge or corner
                    // count as intersecting.
                    if (other.MinX > this.MaxX) return false;
                    if (other.MaxX < this.MinX) return false;
                    if (other.MinY > this.MaxY) return false;
                    if (other.MaxY < this.MinY) return false;
                    return true;
                }
            }
            /// <summary>
            /// 左下角点
            /// </summary>
            internal Point2d Min
            {
                get { return new Point2d(MinX, MinY); }
            }
            /// <summary>
            /// 左上角点
            /// </summary>
            internal Point2d Pl
            {
                get { return new Point2d(MinX, MaxY); }
            }
            /// <summary>
            /// 右下角点
            /// </summary>
            internal Point2d Pr
            {
                get { return new Point2d(MaxX, MinY); }
            }
            /// <summary>
            /// 右上角点
            /// </summary>
            internal Point2d Max
            {
                get { return new Point2d(MaxX, MaxY); }
            }
            #endregion
            #region 公有域
            /// <summary>
            /// 或运算
            /// </summary>
            /// <param name="ex1">范围对象A</param>
            /// <param name="ex2">范围对象B</param>
            /// <returns>范围对象</returns>
            public static Rect operator |(Rect ex1, Rect ex2)
            {
                // Union of two boxes, where null operands are ignored and two nulls give Empty.
                if (ex1.IsNull() && ex2.IsNull()) return Empty;
                else if (ex1.IsNull())
                {
                    return ex2;
                }
                else if (ex2.IsNull())
                {
                    return ex1;
                }
                else
                {
                    // ex1 is a copy of the caller's struct, so expanding it here leaves the
                    // caller's value unchanged; covering both corners of ex2 covers all of it.
                    ex1.IsContainsAndExpand(ex2.Min);
                    ex1.IsContainsAndExpand(ex2.Max);
                    return ex1;
                }
            }
            internal static Rect Empty;
            /// <summary>
            /// Empty holds the largest minimums and smallest maximums, so IsNull is true and
            /// expanding it with any point yields exactly that point.
            /// </summary>
            static Rect()
            {
                // 以最大值构造范围对象（所有可能点中最小点 | 所有可能点中最大点）
                Empty = new Rect() { MinX = double.MaxValue, MinY = double.MaxValue, MaxX = double.MinValue, MaxY = double.MinValue };
            }
            #endregion
        }
        #endregion
    }
}
