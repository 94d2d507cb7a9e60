/*
 * Hosts an editor window around a ShapeControl that edits one SteelDrawing at a time. A
 * constructor or ReloadForm supplies the drawing and a DelToTable callback. The toolbar buttons
 * wired in InitializeComponent call handlers that either forward to the control (tools, flips,
 * joints, font size) or edit the drawing directly (clear, delete, rotate by angle). The view scale
 * lives in shapeControl1.m_Matrix and is shown in tb_zoom rounded to two decimals; tb_zoom's
 * TextChanged handler writes typed values back. Saving checks the formula against the steel
 * shapes, copies the number and description fields into the drawing, and passes the drawing to the
 * callback with mode 1 or 2.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Drawing.Drawing2D;
using Grand;
using DrawingTools;
using BoundsMeasurement;
using StringResources;

namespace DrawShape
{
    /// <summary>
    /// A form that owns no drawing state of its own beyond the callback; all shape, selection, grip
    /// and joint state is read from and written to shapeControl1.
    /// </summary>
    public class FormJT : Form
    {
        /// <summary>
        /// Callback invoked by SaveDrawing with the edited drawing and a mode (1 from the add
        /// button, 2 from the save button); it may be null, in which case saving stops after
        /// shapeControl1.Save.
        /// </summary>
        private DelToTable del;
        /// <summary>
        /// Created in the constructors rather than in InitializeComponent, then hosted in
        /// toolStrip2 during FormJT_Load; when checked, the drawing's CenterHorizontally is false.
        /// </summary>
        private CheckBox checkBox1;
        /// <summary>
        /// Mirrors the shared setting Etable.CommonSetup.JTFormLocation both ways: loaded from it
        /// in FormJT_Load and written back on every change.
        /// </summary>
        private CheckBox checkBox3;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Public so the caller and FormInput can reach the canvas directly.
        /// </summary>
        public ShapeControl shapeControl1;
        public Label lb_ZoomPro;
        private Button btn_ztfa;
        private TextBox tb_zoom;
        private Button btn_zoom;
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButtonAdd;
        private ToolStripButton toolStripButtonClear;
        private ToolStripButton toolStripButtonDelete;
        private ToolStripButton toolStripButtonMoveUp;
        private ToolStripButton toolStripButtonMoveDown;
        private ToolStripButton toolStripButtonMoveLeft;
        private ToolStripComboBox toolStripComboBoxJtType;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripButtonRotate;
        private ToolStripButton toolStripButtonMirrorX;
        private ToolStripButton toolStripButtonMirrorY;
        private ToolStripButton toolStripButtonLine;
        private ToolStripButton toolStripButtonPONA;
        private ToolStripButton toolStripButtonCircle;
        private ToolStripButton toolStripButtonCustomRoll;
        private ToolStripButton toolStripButtonFlip;
        private Button btn_path;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton toolStripButtonMoveDK;
        private ToolStripButton toolStripButtonMoveDKmenu;
        private ToolStripLabel toolStripLabel2;
        private ToolStripTextBox toolStripTextBox1;
        private ToolStripLabel toolStripLabel3;
        private ToolStripComboBox toolStripComboBoxShuoming;
        private ToolStripButton toolStripButtonSave;
        private ToolStripButton toolStripButtonZoomIn;
        private ToolStripButton toolStripButtonZoomOut;
        private ToolStripButton toolStripButtonScale;
        private ToolStripButton toolStripButtonSetHigh;
        private ToolStripLabel toolStripLabelCanGaoZe;
        private ToolStripSeparator toolStripSeparatorTimeLine;
        private ToolStripTextBox toolStripTextBox2;
        private ToolStripButton toolStripButtonRotateByAngle;
        private ToolStrip toolStrip2;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FormJT()
        {
            // The two check boxes must exist before FormJT_Load hosts them, so they are created
            // here rather than by the designer code.
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.components = null;
            // Builds all controls; shapeControl1 is only non-null after this call, so the matrix
            // assignment must follow it.
            InitializeComponent();

            // Uniform scale of 3 with no translation, so Elements[0] is 3 and the zoom box reads
            // "3".
            System.Drawing.Drawing2D.Matrix matr = new System.Drawing.Drawing2D.Matrix(3, 0, 0, 3, 0, 0);
            shapeControl1.m_Matrix = matr;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FormJT(SteelDrawing seltetra, DelToTable del, Point maxPoint, Point minPoint)
        {
            // Same early setup as the parameterless constructor; the check boxes must exist before
            // FormJT_Load runs.
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.components = null;
            // A null drawing is replaced by an empty SteelDrawing so later reads of Drawing
            // properties (Bianhao, Shuoming, Shapes) have an object to work on.
            if (seltetra == null)
                seltetra = new SteelDrawing();
            InitializeComponent();

            System.Drawing.Drawing2D.Matrix matr = new System.Drawing.Drawing2D.Matrix(3, 0, 0, 3, 0, 0);
            // The drawing is attached before the matrix and before RecenterView so centring works
            // on the new content.
            shapeControl1.Drawing = seltetra;
            this.del = del;
            shapeControl1.m_Matrix = matr;

            // Assigning Text raises tb_zoom_TextChanged when the value differs, which rebuilds the
            // matrix from the text; with scale 3 it rebuilds an equal matrix.
            tb_zoom.Text = Math.Round(shapeControl1.m_Matrix.Elements[0], 2).ToString();

            // The drawing's extents are scaled by the same view matrix so the window is sized in
            // screen pixels, e.g. maxPoint (200,60) becomes (600,180) and minPoint (0,10) becomes
            // (0,30).
            maxPoint = Point.Round(ShapeGeometry.TransformPoint(matr, maxPoint));
            minPoint = Point.Round(ShapeGeometry.TransformPoint(matr, minPoint));
            // Grows the width by how far the scaled right edge passes 540, the canvas minimum
            // width, plus 120; with maxPoint.X 600 the form gets 180 wider. minPoint.X is not
            // used.
            this.Width += maxPoint.X - 540 + 120;
            // Grows the height by the scaled height beyond 135, the canvas minimum height, plus
            // 30; with Y values 180 and 30 that is 180-30-135+30 = 45.
            this.Height += maxPoint.Y - minPoint.Y - 135 + 30;

            // Recentring comes last because it depends on the final size and the matrix set above.
            shapeControl1.RecenterView();


        }

        /// <summary>
        /// Runs once when the form first loads: hosts the check boxes, fills the joint type list,
        /// copies the drawing's number and description into the toolbar, and hides the auxiliary
        /// buttons and zoom box.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FormJT_Load(object sender, System.EventArgs e)
        {
            checkBox1.Text = StringTable.Get(4248);
            checkBox1.CheckedChanged += new EventHandler(checkBox1_CheckedChanged);
            ToolStripControlHost tsch = new ToolStripControlHost(checkBox1);
            // The check box is wrapped in a ToolStripControlHost because a ToolStrip only accepts
            // ToolStripItems.
            toolStrip2.Items.Add(tsch);

            checkBox3.Text = StringTable.Get(4260);
            checkBox3.CheckedChanged += new EventHandler(checkBox3_CheckedChanged);
            ToolStripControlHost tsch2 = new ToolStripControlHost(checkBox3);
            toolStrip2.Items.Add(tsch2);
            // The handler is subscribed before this assignment, so if the value differs it fires
            // and writes the same value back to the setting.
            checkBox3.Checked = Etable.CommonSetup.JTFormLocation;

            // FillJtTypes selects index 0, which raises
            // toolStripComboBoxJtType_SelectedIndexChanged and so gives shapeControl1.JointKind
            // its first value.
            FillJtTypes();

            tb_zoom.Text = Math.Round(shapeControl1.m_Matrix.Elements[0], 2).ToString();

            toolStripTextBox1.Text = shapeControl1.Drawing.Bianhao;

            // The selection is cleared before the text is set so that an earlier choice does not
            // remain selected when the new text is applied.
            toolStripComboBoxShuoming.SelectedIndex = -1;
            toolStripComboBoxShuoming.Text = shapeControl1.Drawing.Shuoming;

            // Subscribed here rather than in the designer so the height label updates on every
            // click in the canvas.
            shapeControl1.MouseDown += new MouseEventHandler(shapeControl1_MouseDown);

            toolStripTextBox2.Text = StringTable.Get(4274);

            // checkBox1 is the inverse of CenterHorizontally; this assignment also fires
            // checkBox1_CheckedChanged, which writes the same inverse value back.
            if (shapeControl1.Drawing.CenterHorizontally)
                checkBox1.Checked = false;
            else
                checkBox1.Checked = true;

            btn_path.Visible = false;
            btn_ztfa.Visible = false;
            btn_zoom.Visible = false;
            lb_ZoomPro.Visible = false;
            tb_zoom.Visible = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
        {
            // Keeps the inverse mapping: checked means not centred horizontally.
            if (checkBox1.Checked)
                shapeControl1.Drawing.CenterHorizontally = false;
            else
                shapeControl1.Drawing.CenterHorizontally = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void checkBox3_CheckedChanged(object sender, System.EventArgs e)
        {
            // Written immediately, so the shared setting changes even if the form is closed
            // without saving.
            Etable.CommonSetup.JTFormLocation = checkBox3.Checked;
        }

        /// <summary>
        /// Reuses an open form for another drawing and callback instead of creating a new form.
        /// Every piece of selection, grip and joint state held by the control is cleared so that no
        /// reference into the previous drawing survives.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ReloadForm(SteelDrawing jt1, DelToTable del)
        {
            if (jt1 == null)
                jt1 = new SteelDrawing();
            // The selection is dropped before the drawing is swapped so that no shape from the old
            // drawing stays selected.
            shapeControl1.SelectedShape = null;
            shapeControl1.Drawing = jt1;
            // The check box is applied in one direction only: when checked, centring is turned
            // off; when unchecked, the new drawing keeps its own CenterHorizontally value.
            if (checkBox1.Checked)
                shapeControl1.Drawing.CenterHorizontally = false;
            shapeControl1.Invalidate();
            toolStripTextBox1.Text = shapeControl1.Drawing.Bianhao;
            toolStripComboBoxShuoming.SelectedIndex = -1;
            toolStripComboBoxShuoming.Text = shapeControl1.Drawing.Shuoming;
            this.del = del;
            // Grips and the active or hover grip and joint still point at the old drawing's
            // geometry, so they are reset after the swap.
            shapeControl1.Grips.Clear();
            shapeControl1.ActiveGrip = null;
            shapeControl1.HoverGrip = null;
            shapeControl1.SelectedJoint = null;
            shapeControl1.HoverJoint = null;
            shapeControl1.RecenterView();
        }

        /// <summary>
        /// Adds one ComboBoxItem per JtType value, with the enum name as its text and the value
        /// attached. Because it only appends items, it is called once, from FormJT_Load; calling it
        /// again would duplicate the list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FillJtTypes()
        {
            foreach (JtType s in Enum.GetValues(typeof(JtType)))
            {
                ComboBoxItem cbi = new ComboBoxItem();
                cbi.Text = Enum.GetName(typeof(JtType), s);
                cbi.Value = s;
                toolStripComboBoxJtType.Items.Add(cbi);
            }
            // Selecting the first entry gives the list a selection from the start, so
            // AddJoint_Click's index check normally passes.
            toolStripComboBoxJtType.SelectedIndex = 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void shapeControl1_MouseDown(object sender, MouseEventArgs e)
        {
            // Shows a localized prefix followed by the drawing's current Height after each mouse
            // press on the canvas.
            if (shapeControl1.Drawing != null)
                toolStripLabelCanGaoZe.Text = StringTable.Get(4282) + shapeControl1.Drawing.Height;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Only refreshes the zoom text from the control's current scale, rounded to two
            // places, e.g. 3.456 shows as "3.46".
            tb_zoom.Text = (Math.Round(this.shapeControl1.m_Matrix.Elements[0], 2).ToString());
        }

        /// <summary>
        /// Attached to the MouseDown event of many toolbar buttons. When a polyline, circle or data
        /// text tool is active, it is cleared before that button's Click handler runs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void toolStripButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (shapeControl1.ActiveTool is PolygonLine.PolylineTool || shapeControl1.ActiveTool is CircleShape.CircleTool || shapeControl1.ActiveTool is DataTextShape.TextTool)
            {
                shapeControl1.SetActiveTool(null);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void toolStripComboBoxJtType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // JointKind takes the displayed enum name, not the stored enum value.
            shapeControl1.JointKind = toolStripComboBoxJtType.Text;
            if (shapeControl1.SelectedJoint != null)
            {
                // Re-types an already selected joint; its Sign is expected to be a
                // Tuple<int,int,int>, otherwise the cast throws.
                shapeControl1.changeJtType((Tuple<int, int, int>)shapeControl1.SelectedJoint.Sign);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FontSizeAdd_Click(object sender, System.EventArgs e)
        {
            shapeControl1.FontsizeAdd();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FontSizeSub_Click(object sender, System.EventArgs e)
        {
            shapeControl1.FontsizeSub();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Clear_Click(object sender, System.EventArgs e)
        {
            // Does nothing on an empty drawing. Otherwise the shapes, formula, number and
            // description are all reset, along with selection, grips and the active tool.
            if (shapeControl1.Drawing.Shapes.Count > 0)
            {
                shapeControl1.Drawing.Shapes.Clear();
                shapeControl1.Drawing.Formula = "";
                shapeControl1.Drawing.Bianhao = "";
                shapeControl1.Drawing.Shuoming = "";
                shapeControl1.Selection.ClearAll();
                shapeControl1.Grips.Clear();
                shapeControl1.SetActiveTool(null);
                shapeControl1.Invalidate();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BuildNewShape_Click(object sender, System.EventArgs e)
        {
            shapeControl1.buildNewShape();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ToggleLineWidth_Click(object sender, System.EventArgs e)
        {
            shapeControl1.ToggleLineWidth();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangeVain_Click(object sender, System.EventArgs e)
        {
            shapeControl1.changeVain();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TextTool_Click(object sender, System.EventArgs e)
        {
            shapeControl1.SetActiveTool(new TextShape.TextCreateTool());
        }

        /// <summary>
        /// Wired to toolStripButtonSetHigh. It deletes one thing, in this priority: the selected
        /// joint; else the active grip, but only when its Sign is an int and the selected shape is
        /// a SteelShape; else the selected shape.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeleteSelected_Click(object sender, System.EventArgs e)
        {
            if (shapeControl1.SelectedJoint != null)
            {
                shapeControl1.delSelectedJoint((Tuple<int, int, int>)shapeControl1.SelectedJoint.Sign);
            }
            else if (shapeControl1.ActiveGrip != null)
            {
                if (shapeControl1.ActiveGrip.Sign is int && shapeControl1.SelectedShape is SteelShape)
                {
                    (shapeControl1.SelectedShape as SteelShape).delSelectedGrip((int)shapeControl1.ActiveGrip.Sign);
                    shapeControl1.ActiveGrip = null;
                    shapeControl1.RefreshGrips(true);
                }
            }
            else if (shapeControl1.SelectedShape != null)
            {
                // Removes only the first shape that Equals the selection and stops there.
                for (int i = 0; i < shapeControl1.Drawing.Shapes.Count; i++)
                {
                    if (shapeControl1.SelectedShape.Equals(shapeControl1.Drawing.Shapes[i]))
                    {
                        shapeControl1.Drawing.Shapes.RemoveAt(i);
                        break;
                    }
                }
                // Clears the active tool after removing the shape.
                shapeControl1.SetActiveTool(null);
            }
            shapeControl1.Invalidate();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddJoint_Click(object sender, System.EventArgs e)
        {
            // The list is DropDownList and index 0 is set on load, so the message box shows only
            // if the selection has been cleared.
            if (toolStripComboBoxJtType.SelectedIndex >= 0)
            {
                // Puts the control into joint-placing mode with the currently chosen type.
                shapeControl1.IsSelecting = true;
                shapeControl1.JointKind = toolStripComboBoxJtType.Text;
            }
            else
            {
                MessageBox.Show(StringTable.Get(4292));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PendingChange_Click(object sender, System.EventArgs e)
        {
            shapeControl1.HasPendingChange = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveAdd_Click(object sender, System.EventArgs e)
        {
            SaveDrawing(1);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveReplace_Click(object sender, System.EventArgs e)
        {
            SaveDrawing(2);
        }

        /// <summary>
        /// Shared by the add (mode 1) and save (mode 2) buttons. It validates, copies the toolbar
        /// fields into the drawing, saves through the control and then hands the drawing to the
        /// callback.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveDrawing(int mode)
        {
            if (checkBox1.Checked)
                shapeControl1.Drawing.CenterHorizontally = false;
            // The formula check applies only to drawings with version above 2. With steel shapes
            // present the formula must be empty; with none it must be filled. On failure a message
            // is shown and nothing is saved.
            if (shapeControl1.Drawing.version > 2)
            {
                if (shapeControl1.Drawing.Shapes.GetSteels().Count > 0)
                {
                    if (shapeControl1.Drawing.Formula != "")
                    {
                        MessageBox.Show(StringTable.Get(4322));
                        return;
                    }
                }
                else
                {
                    if (shapeControl1.Drawing.Formula == "")
                    {
                        MessageBox.Show(StringTable.Get(4356));
                        return;
                    }
                }
            }
            // The placeholder entry from the string table is stored as an empty description; any
            // other text is stored as typed.
            shapeControl1.Drawing.Shuoming = toolStripComboBoxShuoming.Text == StringTable.Get(4382) ? "" : toolStripComboBoxShuoming.Text;
            shapeControl1.Drawing.Bianhao = toolStripTextBox1.Text;
            shapeControl1.Save(true);
            // mRect is reset to RectangleF.Empty after Save and before the drawing is passed to
            // the callback.
            shapeControl1.Drawing.mRect = RectangleF.Empty;
            if (del != null)
                del(shapeControl1.Drawing, mode);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResetZoom_Click(object sender, System.EventArgs e)
        {
            // Restores the constructors' default scale of 3 with no offset.
            Matrix matr = new System.Drawing.Drawing2D.Matrix(3, 0, 0, 3, 0, 0);
            shapeControl1.m_Matrix = matr;
            shapeControl1.Invalidate();
            tb_zoom.Text = Math.Round(shapeControl1.m_Matrix.Elements[0], 2).ToString();
        }

        /// <summary>
        /// Parses the zoom box text whenever it changes. If it matches the pattern from the string
        /// table and is positive after rounding to two places, it becomes a fresh scale-only
        /// matrix, so any offset in the old matrix is dropped. Example: "2.5" gives scale 2.5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void tb_zoom_TextChanged(object sender, System.EventArgs e)
        {
            string input = tb_zoom.Text;
            Regex reg = new Regex(StringTable.Get(4388));
            if (reg.Match(input).Success)
            {
                float f = (float)Math.Round(decimal.Parse(input), 2);
                // A zero or negative value leaves the matrix unchanged, and the write-back below
                // restores the current scale in the box.
                if (f > 0)
                {
                    System.Drawing.Drawing2D.Matrix matr = new System.Drawing.Drawing2D.Matrix(f, 0, 0, f, 0, 0);
                    shapeControl1.m_Matrix = matr;
                    shapeControl1.Invalidate();
                }
            }
            // Normalises the box to the applied scale. Setting the same text again raises no
            // further TextChanged, so the handler does not loop.
            tb_zoom.Text = Math.Round(shapeControl1.m_Matrix.Elements[0], 2).ToString();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FlipHorizontal_Click(object sender, System.EventArgs e)
        {
            // The control is locked before flipping; the argument selects the flip direction, 1
            // here and 2 in the vertical handler.
            shapeControl1.IsLocked = true;
            shapeControl1.Flip(1);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FlipVertical_Click(object sender, System.EventArgs e)
        {
            shapeControl1.IsLocked = true;
            shapeControl1.Flip(2);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MarkLength_Click(object sender, System.EventArgs e)
        {
            // Switches EditMode from 0 to 1 only when the drawing has steel shapes and no other
            // edit mode is active.
            if (shapeControl1.Drawing.Shapes.GetSteels().Count > 0)
                if (shapeControl1.EditMode == 0)
                    shapeControl1.EditMode = 1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PolylineTool_Click(object sender, System.EventArgs e)
        {
            shapeControl1.SetActiveTool(new PolygonLine.PolylineTool());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RotateLabels_Click(object sender, EventArgs e)
        {
            // For each steel shape, ASSS is called with a Graphics object that uses the view
            // matrix, so it works in screen coordinates. Each length label's Rotate flag is
            // toggled.
            foreach (IShape shapebase in shapeControl1.Drawing.Shapes)
            {
                if (shapebase is SteelShape)
                {
                    SteelShape ss = (SteelShape)shapebase;
                    Graphics g = shapeControl1.CreateGraphics();
                    g.Transform = shapeControl1.m_Matrix;
                    ss.ASSS(g);
                }
                if (shapebase is LengthLable)
                {
                    (shapebase as LengthLable).Length.Rotate = !(shapebase as LengthLable).Length.Rotate;
                }
            }

            shapeControl1.Invalidate();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CircleTool_Click(object sender, System.EventArgs e)
        {
            shapeControl1.SetActiveTool(new CircleShape.CircleTool());
        }

        /// <summary>
        /// 画数据文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DataTextTool_Click(object sender, System.EventArgs e)
        {
            shapeControl1.SetActiveTool(new DataTextShape.TextTool());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Input_Click(object sender, System.EventArgs e)
        {
            // Opens a non-modal input window bound to this form and its canvas.
            FormInput form = new FormInput(this, shapeControl1);
            form.Text = StringTable.Get(4402);
            form.Show();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CancelMark_Click(object sender, System.EventArgs e)
        {
            // Leaves any edit mode and cancels marks on steel shapes, redrawing only when at least
            // one steel shape exists.
            shapeControl1.EditMode = 0;
            List<SteelShape> ss = shapeControl1.Drawing.Shapes.GetSteels();
            if (ss.Count > 0)
            {
                for (int i = 0; i < ss.Count; i++)
                {
                    if (ss[i].mVertexs.Select(p => p.length.Mark != null).Count() > 0)
                    {
                        ss[i].cancelMark();
                    }
                }
                shapeControl1.Invalidate();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void toolStripComboBoxShuoming_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Empty entries and the placeholder entry are ignored, so selecting them leaves
            // Shuoming unchanged; SaveDrawing maps its own placeholder to an empty string.
            if (toolStripComboBoxShuoming.SelectedItem != null)
            {
                if (toolStripComboBoxShuoming.SelectedItem.ToString() != "" && toolStripComboBoxShuoming.SelectedItem.ToString() != StringTable.Get(4410))
                {
                    shapeControl1.Drawing.Shuoming = toolStripComboBoxShuoming.SelectedItem.ToString();
                }
            }
        }

        /// <summary>
        /// Reached only through btn_path, which FormJT_Load hides. It clears the current shapes,
        /// loads the chosen file into the control, then refreshes the number and description fields
        /// from the loaded drawing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btn_path_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = StringTable.Get(4416);
            openFileDialog1.ShowDialog();

            string fileName = openFileDialog1.FileName;

            shapeControl1.Drawing.Shapes.Clear();
            shapeControl1.LoadFile(fileName);
            shapeControl1.Invalidate();
            toolStripTextBox1.Text = shapeControl1.Drawing.Bianhao;//编号
            toolStripComboBoxShuoming.Text = shapeControl1.Drawing.Shuoming;//说明
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btn_zoom_Click(object sender, System.EventArgs e)
        {
            // Shows the text returned by GetBJJG in a message box and redraws; its button is
            // hidden on load.
            string bjjg = shapeControl1.Drawing.GetBJJG();
            MessageBox.Show(bjjg);
            shapeControl1.Invalidate();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btn_ztfa_Click(object sender, System.EventArgs e)
        {
            // Shows the text returned by GetStr in a message box; its button is hidden on load.
            string str = shapeControl1.Drawing.GetStr();
            MessageBox.Show(str);
        }

        /// <summary>
        /// 图形旋转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RotateByAngle_Click(object sender, System.EventArgs e)
        {
            if (toolStripTextBox2.Text == "")
            {
                MessageBox.Show(StringTable.Get(4446));
            }
            else
            {
                int angle;
                // Accepts whole degrees only, from -360 to 360; anything else, including decimals,
                // shows an error and rotates nothing.
                if (!int.TryParse(toolStripTextBox2.Text, out angle) || angle > 360 || angle < -360)
                {
                    MessageBox.Show(StringTable.Get(4466));
                }
                else
                {
                    // Only steel shapes are rotated; with none, a message is shown and other shape
                    // kinds stay where they are.
                    if (shapeControl1.Drawing.Shapes.GetSteels().Count > 0)
                    {
                        List<SteelShape> ss = shapeControl1.Drawing.Shapes.GetSteels();
                        RectangleF shapeRectangle = RectangleF.Empty;
                        for (int i = 0; i < ss.Count; i++)
                        {
                            // Each steel shape is drawn into a measuring context instead of the
                            // screen so its painted bounds can be read back and merged into one
                            // rectangle.
                            BoundsDrawContext drawSteel = new BoundsDrawContext(false);
                            ss[i].Draw(drawSteel, null, false, false);
                            RectangleF rectF = drawSteel.Bounds();
                            if (i == 0)
                            {
                                shapeRectangle = rectF;
                            }
                            else
                            {
                                shapeRectangle = RectangleF.Union(shapeRectangle, rectF);
                            }
                        }
                        // The pivot is the rounded centre of the union, e.g. a rectangle from
                        // (80,40) to (120,60) pivots at (100,50).
                        Point pt = new Point((int)Math.Round((shapeRectangle.X + shapeRectangle.Right) / 2), (int)Math.Round((shapeRectangle.Y + shapeRectangle.Bottom) / 2));
                        for (int i = 0; i < ss.Count; i++)
                        {
                            for (int j = 0; j < ss[i].mVertexs.Length; j++)
                            {
                                // Each vertex is moved so the pivot is the origin, rotated, then
                                // moved back. With pivot (100,50), vertex (110,50) and angle 90,
                                // the offset (10,0) becomes (0,10) and the vertex ends at
                                // (100,60).
                                Point newXY = new Point(ss[i].mVertexs[j].X - pt.X, ss[i].mVertexs[j].Y - pt.Y);
                                Matrix matrix = new Matrix();
                                matrix.Rotate(angle);
                                // The result is an integer Point, so repeated rotations by angles
                                // that are not multiples of 90 accumulate rounding.
                                newXY = ShapeGeometry.TransformPoint(matrix, newXY);
                                ss[i].mVertexs[j].X = newXY.X + pt.X;
                                ss[i].mVertexs[j].Y = newXY.Y + pt.Y;
                                // A new matrix is built and disposed for every vertex.
                                matrix.Dispose();
                            }
                        }
                        shapeControl1.Invalidate();
                    }
                    else
                    {
                        MessageBox.Show(StringTable.Get(4486));
                    }
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Dimension_Click(object sender, System.EventArgs e)
        {
            // Wired to toolStripButtonDelete; it only sets the control's state code to 1 and
            // leaves the follow-up to the control.
            shapeControl1.StateCode = 1;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing">true 表示托管资源和非托管资源均应释放，false 表示仅应释放非托管资源。</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // components stays null because the constructors set it so, so only the base disposal
            // below runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Form disposal also disposes child controls, including shapeControl1.
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormJT));
            lb_ZoomPro = new System.Windows.Forms.Label();
            btn_path = new System.Windows.Forms.Button();
            tb_zoom = new System.Windows.Forms.TextBox();
            btn_zoom = new System.Windows.Forms.Button();
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            toolStripButtonAdd = new System.Windows.Forms.ToolStripButton();
            toolStripButtonClear = new System.Windows.Forms.ToolStripButton();
            toolStripButtonLine = new System.Windows.Forms.ToolStripButton();
            toolStripButtonPONA = new System.Windows.Forms.ToolStripButton();
            toolStripButtonCircle = new System.Windows.Forms.ToolStripButton();
            toolStripButtonCustomRoll = new System.Windows.Forms.ToolStripButton();
            toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
            toolStripButtonSetHigh = new System.Windows.Forms.ToolStripButton();
            toolStripSeparatorTimeLine = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonMoveLeft = new System.Windows.Forms.ToolStripButton();
            toolStripComboBoxJtType = new System.Windows.Forms.ToolStripComboBox();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonMoveUp = new System.Windows.Forms.ToolStripButton();
            toolStripButtonMoveDown = new System.Windows.Forms.ToolStripButton();
            toolStripButtonRotate = new System.Windows.Forms.ToolStripButton();
            toolStripButtonMirrorX = new System.Windows.Forms.ToolStripButton();
            toolStripButtonMirrorY = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonFlip = new System.Windows.Forms.ToolStripButton();
            toolStripButtonMoveDK = new System.Windows.Forms.ToolStripButton();
            toolStripButtonMoveDKmenu = new System.Windows.Forms.ToolStripButton();
            btn_ztfa = new System.Windows.Forms.Button();
            toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            toolStripComboBoxShuoming = new System.Windows.Forms.ToolStripComboBox();
            toolStripLabelCanGaoZe = new System.Windows.Forms.ToolStripLabel();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            toolStripTextBox2 = new System.Windows.Forms.ToolStripTextBox();
            toolStrip2 = new System.Windows.Forms.ToolStrip();
            toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            toolStripButtonZoomIn = new System.Windows.Forms.ToolStripButton();
            toolStripButtonZoomOut = new System.Windows.Forms.ToolStripButton();
            toolStripButtonScale = new System.Windows.Forms.ToolStripButton();
            toolStripButtonRotateByAngle = new System.Windows.Forms.ToolStripButton();
            shapeControl1 = new DrawShape.ShapeControl();
            toolStrip1.SuspendLayout();
            toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lb_ZoomPro
            // 
            lb_ZoomPro.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            lb_ZoomPro.AutoSize = true;
            lb_ZoomPro.Location = new System.Drawing.Point(465, 113);
            lb_ZoomPro.Name = StringTable.Get(4512);
            lb_ZoomPro.Size = new System.Drawing.Size(53, 12);
            lb_ZoomPro.TabIndex = 20;
            lb_ZoomPro.Text = StringTable.Get(4536);
            lb_ZoomPro.Visible = false;
            lb_ZoomPro.Click += new System.EventHandler(ResetZoom_Click);
            // 
            // btn_path
            // 
            btn_path.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            btn_path.Location = new System.Drawing.Point(465, 66);
            btn_path.Name = StringTable.Get(4548);
            btn_path.Size = new System.Drawing.Size(65, 23);
            btn_path.TabIndex = 39;
            btn_path.Text = StringTable.Get(4576);
            btn_path.UseVisualStyleBackColor = true;
            btn_path.Click += new System.EventHandler(btn_path_Click);
            // 
            // tb_zoom
            // 
            tb_zoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            tb_zoom.Location = new System.Drawing.Point(483, 128);
            tb_zoom.Name = StringTable.Get(4588);
            tb_zoom.Size = new System.Drawing.Size(26, 21);
            tb_zoom.TabIndex = 40;
            tb_zoom.Visible = false;
            tb_zoom.TextChanged += new System.EventHandler(tb_zoom_TextChanged);
            // 
            // btn_zoom
            // 
            btn_zoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            btn_zoom.Location = new System.Drawing.Point(465, 87);
            btn_zoom.Name = StringTable.Get(4606);
            btn_zoom.Size = new System.Drawing.Size(65, 23);
            btn_zoom.TabIndex = 41;
            btn_zoom.Text = StringTable.Get(4626);
            btn_zoom.UseVisualStyleBackColor = true;
            btn_zoom.Click += new System.EventHandler(btn_zoom_Click);
            // 
            // toolStrip1
            // 
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonAdd, toolStripButtonClear, toolStripButtonLine, toolStripButtonPONA, toolStripButtonCircle, toolStripButtonCustomRoll, toolStripButtonDelete, toolStripButtonSetHigh, toolStripSeparatorTimeLine, toolStripButtonMoveLeft, toolStripComboBoxJtType, toolStripSeparator1, toolStripButtonMoveUp, toolStripButtonMoveDown, toolStripButtonRotate, toolStripButtonMirrorX, toolStripButtonMirrorY, toolStripSeparator3, toolStripButtonFlip, toolStripButtonMoveDK, toolStripButtonMoveDKmenu });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = StringTable.Get(4638);
            toolStrip1.Padding = new System.Windows.Forms.Padding(0);
            toolStrip1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            toolStrip1.Size = new System.Drawing.Size(574, 25);
            toolStrip1.TabIndex = 47;
            toolStrip1.Text = StringTable.Get(4662);
            // 
            // toolStripButtonAdd
            // 
            toolStripButtonAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonAdd.Image = global::DrawShape.Properties.Resources.LoadBitmap20();
            toolStripButtonAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonAdd.Name = StringTable.Get(4686);
            toolStripButtonAdd.Size = new System.Drawing.Size(23, 22);
            toolStripButtonAdd.Text = StringTable.Get(4722);
            toolStripButtonAdd.Click += new System.EventHandler(SaveAdd_Click);
            toolStripButtonAdd.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripButtonClear
            // 
            toolStripButtonClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonClear.Image = global::DrawShape.Properties.Resources.LoadBitmap08();
            toolStripButtonClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonClear.Name = StringTable.Get(4732);
            toolStripButtonClear.Size = new System.Drawing.Size(23, 22);
            toolStripButtonClear.Text = StringTable.Get(4770);
            toolStripButtonClear.Click += new System.EventHandler(Clear_Click);
            // 
            // toolStripButtonLine
            // 
            toolStripButtonLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonLine.Image = global::DrawShape.Properties.Resources.LoadBitmap12();
            toolStripButtonLine.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonLine.Name = StringTable.Get(4778);
            toolStripButtonLine.Size = new System.Drawing.Size(23, 22);
            toolStripButtonLine.Text = StringTable.Get(4814);
            toolStripButtonLine.Click += new System.EventHandler(BuildNewShape_Click);
            toolStripButtonLine.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripButtonPONA
            // 
            toolStripButtonPONA.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonPONA.Image = global::DrawShape.Properties.Resources.LoadBitmap09();
            toolStripButtonPONA.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonPONA.Name = StringTable.Get(4826);
            toolStripButtonPONA.Size = new System.Drawing.Size(23, 22);
            toolStripButtonPONA.Text = StringTable.Get(4864);
            toolStripButtonPONA.Click += new System.EventHandler(PolylineTool_Click);
            // 
            // toolStripButtonCircle
            // 
            toolStripButtonCircle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonCircle.Image = global::DrawShape.Properties.Resources.LoadBitmap04();
            toolStripButtonCircle.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonCircle.Name = StringTable.Get(4874);
            toolStripButtonCircle.Size = new System.Drawing.Size(23, 22);
            toolStripButtonCircle.Text = StringTable.Get(4910);
            toolStripButtonCircle.Click += new System.EventHandler(CircleTool_Click);
            // 
            // toolStripButtonCustomRoll
            // 
            toolStripButtonCustomRoll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonCustomRoll.Image = global::DrawShape.Properties.Resources.LoadBitmap10();
            toolStripButtonCustomRoll.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonCustomRoll.Name = StringTable.Get(4918);
            toolStripButtonCustomRoll.Size = new System.Drawing.Size(23, 22);
            toolStripButtonCustomRoll.Text = StringTable.Get(4956);
            toolStripButtonCustomRoll.Click += new System.EventHandler(PendingChange_Click);
            toolStripButtonCustomRoll.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripButtonDelete
            // 
            toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonDelete.Image = global::DrawShape.Properties.Resources.尺寸标注;
            toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonDelete.Name = StringTable.Get(4964);
            toolStripButtonDelete.Size = new System.Drawing.Size(23, 22);
            toolStripButtonDelete.Text = StringTable.Get(5000);
            toolStripButtonDelete.Click += new System.EventHandler(Dimension_Click);
            // 
            // toolStripButtonSetHigh
            // 
            toolStripButtonSetHigh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonSetHigh.Image = global::DrawShape.Properties.Resources.LoadBitmap02();
            toolStripButtonSetHigh.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonSetHigh.Name = StringTable.Get(5012);
            toolStripButtonSetHigh.Size = new System.Drawing.Size(23, 22);
            toolStripButtonSetHigh.Text = StringTable.Get(5048);
            toolStripButtonSetHigh.Click += new System.EventHandler(DeleteSelected_Click);
            // 
            // toolStripSeparatorTimeLine
            // 
            toolStripSeparatorTimeLine.Name = StringTable.Get(5056);
            toolStripSeparatorTimeLine.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonMoveLeft
            // 
            toolStripButtonMoveLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonMoveLeft.Image = global::DrawShape.Properties.Resources.LoadBitmap19();
            toolStripButtonMoveLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonMoveLeft.Name = StringTable.Get(5098);
            toolStripButtonMoveLeft.Size = new System.Drawing.Size(23, 22);
            toolStripButtonMoveLeft.Text = StringTable.Get(5136);
            toolStripButtonMoveLeft.Click += new System.EventHandler(AddJoint_Click);
            toolStripButtonMoveLeft.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripComboBoxJtType
            // 
            toolStripComboBoxJtType.AutoSize = false;
            toolStripComboBoxJtType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            toolStripComboBoxJtType.DropDownWidth = 50;
            toolStripComboBoxJtType.Name = StringTable.Get(5148);
            toolStripComboBoxJtType.Size = new System.Drawing.Size(60, 25);
            toolStripComboBoxJtType.SelectedIndexChanged += new System.EventHandler(toolStripComboBoxJtType_SelectedIndexChanged);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = StringTable.Get(5162);
            toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonMoveUp
            // 
            toolStripButtonMoveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonMoveUp.Image = global::DrawShape.Properties.Resources.LoadBitmap07();
            toolStripButtonMoveUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonMoveUp.Name = StringTable.Get(5204);
            toolStripButtonMoveUp.Size = new System.Drawing.Size(23, 22);
            toolStripButtonMoveUp.Text = StringTable.Get(5240);
            toolStripButtonMoveUp.Click += new System.EventHandler(DataTextTool_Click);
            // 
            // toolStripButtonMoveDown
            // 
            toolStripButtonMoveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonMoveDown.Image = (System.Drawing.Image)resources.GetObject(StringTable.Get(5248));
            toolStripButtonMoveDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonMoveDown.Name = StringTable.Get(5296);
            toolStripButtonMoveDown.Size = new System.Drawing.Size(29, 22);
            toolStripButtonMoveDown.Text = StringTable.Get(5332);
            toolStripButtonMoveDown.ToolTipText = StringTable.Get(5340);
            toolStripButtonMoveDown.Click += new System.EventHandler(FontSizeAdd_Click);
            toolStripButtonMoveDown.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripButtonRotate
            // 
            toolStripButtonRotate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonRotate.Image = (System.Drawing.Image)resources.GetObject(StringTable.Get(5352));
            toolStripButtonRotate.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonRotate.Name = StringTable.Get(5400);
            toolStripButtonRotate.Size = new System.Drawing.Size(25, 22);
            toolStripButtonRotate.Text = StringTable.Get(5436);
            toolStripButtonRotate.ToolTipText = StringTable.Get(5444);
            toolStripButtonRotate.Click += new System.EventHandler(FontSizeSub_Click);
            toolStripButtonRotate.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripButtonMirrorX
            // 
            toolStripButtonMirrorX.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonMirrorX.Image = (System.Drawing.Image)resources.GetObject(StringTable.Get(5456));
            toolStripButtonMirrorX.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonMirrorX.Name = StringTable.Get(5506);
            toolStripButtonMirrorX.Size = new System.Drawing.Size(24, 22);
            toolStripButtonMirrorX.Text = StringTable.Get(5544);
            toolStripButtonMirrorX.ToolTipText = StringTable.Get(5550);
            toolStripButtonMirrorX.Click += new System.EventHandler(ToggleLineWidth_Click);
            toolStripButtonMirrorX.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripButtonMirrorY
            // 
            toolStripButtonMirrorY.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonMirrorY.Image = (System.Drawing.Image)resources.GetObject(StringTable.Get(5558));
            toolStripButtonMirrorY.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonMirrorY.Name = StringTable.Get(5608);
            toolStripButtonMirrorY.Size = new System.Drawing.Size(24, 22);
            toolStripButtonMirrorY.Text = StringTable.Get(5646);
            toolStripButtonMirrorY.ToolTipText = StringTable.Get(5652);
            toolStripButtonMirrorY.Click += new System.EventHandler(ChangeVain_Click);
            toolStripButtonMirrorY.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = StringTable.Get(5660);
            toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonFlip
            // 
            toolStripButtonFlip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonFlip.Image = (System.Drawing.Image)resources.GetObject(StringTable.Get(5702));
            toolStripButtonFlip.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonFlip.Name = StringTable.Get(5752);
            toolStripButtonFlip.Size = new System.Drawing.Size(36, 22);
            toolStripButtonFlip.Text = StringTable.Get(5790);
            toolStripButtonFlip.ToolTipText = StringTable.Get(5798);
            toolStripButtonFlip.Click += new System.EventHandler(RotateLabels_Click);
            toolStripButtonFlip.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripButtonMoveDK
            // 
            toolStripButtonMoveDK.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonMoveDK.Image = (System.Drawing.Image)resources.GetObject(StringTable.Get(5810));
            toolStripButtonMoveDK.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonMoveDK.Name = StringTable.Get(5860);
            toolStripButtonMoveDK.Size = new System.Drawing.Size(36, 22);
            toolStripButtonMoveDK.Text = StringTable.Get(5898);
            toolStripButtonMoveDK.ToolTipText = StringTable.Get(5906);
            toolStripButtonMoveDK.Click += new System.EventHandler(MarkLength_Click);
            toolStripButtonMoveDK.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripButtonMoveDKmenu
            // 
            toolStripButtonMoveDKmenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonMoveDKmenu.Image = (System.Drawing.Image)resources.GetObject(StringTable.Get(5918));
            toolStripButtonMoveDKmenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonMoveDKmenu.Name = StringTable.Get(5956);
            toolStripButtonMoveDKmenu.Size = new System.Drawing.Size(60, 22);
            toolStripButtonMoveDKmenu.Text = StringTable.Get(5982);
            toolStripButtonMoveDKmenu.ToolTipText = StringTable.Get(5994);
            toolStripButtonMoveDKmenu.Click += new System.EventHandler(CancelMark_Click);
            // 
            // btn_ztfa
            // 
            btn_ztfa.Location = new System.Drawing.Point(411, 128);
            btn_ztfa.Name = StringTable.Get(6010);
            btn_ztfa.Size = new System.Drawing.Size(33, 21);
            btn_ztfa.TabIndex = 49;
            btn_ztfa.Text = StringTable.Get(6028);
            btn_ztfa.UseVisualStyleBackColor = true;
            btn_ztfa.Click += new System.EventHandler(btn_ztfa_Click);
            // 
            // toolStripLabel2
            // 
            toolStripLabel2.Name = StringTable.Get(6046);
            toolStripLabel2.Size = new System.Drawing.Size(32, 24);
            toolStripLabel2.Text = StringTable.Get(6082);
            // 
            // toolStripTextBox1
            // 
            toolStripTextBox1.Font = new System.Drawing.Font(StringTable.Get(6090), 9F);
            toolStripTextBox1.Name = StringTable.Get(6130);
            toolStripTextBox1.Size = new System.Drawing.Size(50, 27);
            // 
            // toolStripLabel3
            // 
            toolStripLabel3.Name = StringTable.Get(6146);
            toolStripLabel3.Size = new System.Drawing.Size(32, 24);
            toolStripLabel3.Text = StringTable.Get(6182);
            // 
            // toolStripComboBoxShuoming
            // 
            toolStripComboBoxShuoming.AutoSize = false;
            toolStripComboBoxShuoming.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            toolStripComboBoxShuoming.Items.AddRange(new object[] { StringTable.Get(6190), StringTable.Get(6196), StringTable.Get(6202), StringTable.Get(6208) });
            toolStripComboBoxShuoming.Name = StringTable.Get(6214);
            toolStripComboBoxShuoming.Size = new System.Drawing.Size(35, 25);
            toolStripComboBoxShuoming.ToolTipText = StringTable.Get(6236);
            toolStripComboBoxShuoming.SelectedIndexChanged += new System.EventHandler(toolStripComboBoxShuoming_SelectedIndexChanged);
            // 
            // toolStripLabelCanGaoZe
            // 
            toolStripLabelCanGaoZe.Name = StringTable.Get(6274);
            toolStripLabelCanGaoZe.Size = new System.Drawing.Size(32, 24);
            toolStripLabelCanGaoZe.Text = StringTable.Get(6308);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = StringTable.Get(6316);
            toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
            // 
            // toolStripTextBox2
            // 
            toolStripTextBox2.Font = new System.Drawing.Font(StringTable.Get(6358), 9F);
            toolStripTextBox2.Name = StringTable.Get(6398);
            toolStripTextBox2.Size = new System.Drawing.Size(30, 27);
            // 
            // toolStrip2
            // 
            toolStrip2.AutoSize = false;
            toolStrip2.Dock = System.Windows.Forms.DockStyle.Bottom;
            toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonSave, toolStripLabel2, toolStripTextBox1, toolStripLabel3, toolStripComboBoxShuoming, toolStripButtonZoomIn, toolStripButtonZoomOut, toolStripButtonScale, toolStripLabelCanGaoZe, toolStripSeparator2, toolStripButtonRotateByAngle, toolStripTextBox2 });
            toolStrip2.Location = new System.Drawing.Point(0, 174);
            toolStrip2.Name = StringTable.Get(6426);
            toolStrip2.Padding = new System.Windows.Forms.Padding(0);
            toolStrip2.Size = new System.Drawing.Size(574, 27);
            toolStrip2.Stretch = true;
            toolStrip2.TabIndex = 48;
            toolStrip2.Text = StringTable.Get(6450);
            // 
            // toolStripButtonSave
            // 
            toolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonSave.Image = global::DrawShape.Properties.Resources.到简图库;
            toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonSave.Name = StringTable.Get(6474);
            toolStripButtonSave.Size = new System.Drawing.Size(23, 24);
            toolStripButtonSave.Text = StringTable.Get(6510);
            toolStripButtonSave.Click += new System.EventHandler(SaveReplace_Click);
            // 
            // toolStripButtonZoomIn
            // 
            toolStripButtonZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonZoomIn.Image = (System.Drawing.Image)resources.GetObject(StringTable.Get(6522));
            toolStripButtonZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonZoomIn.Name = StringTable.Get(6564);
            toolStripButtonZoomIn.Size = new System.Drawing.Size(36, 24);
            toolStripButtonZoomIn.Text = StringTable.Get(6594);
            toolStripButtonZoomIn.Click += new System.EventHandler(Input_Click);
            toolStripButtonZoomIn.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripButtonZoomOut
            // 
            toolStripButtonZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonZoomOut.Image = global::DrawShape.Properties.Resources.LoadBitmap18();
            toolStripButtonZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonZoomOut.Name = StringTable.Get(6602);
            toolStripButtonZoomOut.Size = new System.Drawing.Size(23, 24);
            toolStripButtonZoomOut.Text = StringTable.Get(6640);
            toolStripButtonZoomOut.Click += new System.EventHandler(FlipHorizontal_Click);
            toolStripButtonZoomOut.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripButtonScale
            // 
            toolStripButtonScale.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonScale.Image = global::DrawShape.Properties.Resources.LoadBitmap15();
            toolStripButtonScale.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonScale.Name = StringTable.Get(6652);
            toolStripButtonScale.Size = new System.Drawing.Size(23, 24);
            toolStripButtonScale.Text = StringTable.Get(6690);
            toolStripButtonScale.Click += new System.EventHandler(FlipVertical_Click);
            toolStripButtonScale.MouseDown += new MouseEventHandler(toolStripButton_MouseDown);
            // 
            // toolStripButtonRotateByAngle
            // 
            toolStripButtonRotateByAngle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonRotateByAngle.Image = (System.Drawing.Image)resources.GetObject(StringTable.Get(6702));
            toolStripButtonRotateByAngle.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonRotateByAngle.Name = StringTable.Get(6738);
            toolStripButtonRotateByAngle.Size = new System.Drawing.Size(36, 24);
            toolStripButtonRotateByAngle.Text = StringTable.Get(6762);
            toolStripButtonRotateByAngle.Click += new System.EventHandler(RotateByAngle_Click);
            // 
            // shapeControl1
            // 
            shapeControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            shapeControl1.AutoSize = true;
            shapeControl1.BackColor = System.Drawing.Color.White;
            shapeControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            shapeControl1.Location = new System.Drawing.Point(0, 28);
            shapeControl1.Margin = new System.Windows.Forms.Padding(1);
            shapeControl1.MinimumSize = new System.Drawing.Size(540, 135);
            shapeControl1.Name = StringTable.Get(6770);
            shapeControl1.Padding = new System.Windows.Forms.Padding(0, 0, 130, 28);
            shapeControl1.Size = new System.Drawing.Size(573, 145);
            shapeControl1.TabIndex = 0;
            // 
            // FormJT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(574, 201);
            this.Controls.Add(toolStrip2);
            this.Controls.Add(btn_ztfa);
            this.Controls.Add(toolStrip1);
            this.Controls.Add(btn_zoom);
            this.Controls.Add(tb_zoom);
            this.Controls.Add(btn_path);
            this.Controls.Add(lb_ZoomPro);
            this.Controls.Add(shapeControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(560, 230);
            this.Name = StringTable.Get(6800);
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.Get(6816);
            this.Load += new System.EventHandler(FormJT_Load);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            toolStrip2.ResumeLayout(false);
            toolStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
