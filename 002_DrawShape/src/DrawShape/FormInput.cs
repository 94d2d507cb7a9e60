/*
 * Dialog that shows a drawing's Formula text and, on OK, writes the edited text back to the
 * control's drawing when it differs, then closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using DrawShape.Properties;
using Grand;

namespace DrawShape
{
    public partial class FormInput : Form
    {
        #region Member

        private string Formula = "";
        private ShapeControl ctrl;
        private Form m_owner;

        #endregion

        #region Constructors

        /// <summary>
        /// A null control leaves the formula empty, and OK then only closes the form.
        /// </summary>
        public FormInput(ShapeControl m)
        {
            InitializeComponent();
            ctrl = m;
            if (m != null)
                Formula = m.Drawing.Formula;
        }

        /// <summary>
        /// Places the dialog at the parent form's location; unlike the other constructor, m must
        /// not be null.
        /// </summary>
        public FormInput(Form ParentForm, ShapeControl m)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.Manual;
            Location = ParentForm.Location;
            ctrl = m;
            Formula = m.Drawing.Formula;
            m_owner = ParentForm;
        }

        #endregion

        #region Event Handler

        private void FormInput_Load(object a, EventArgs b)
        {
            txbFormula.Text = Formula;
        }

        private void tsBtnOKClick(object a, EventArgs b)
        {
            Formula = txbFormula.Text;
            // Assigning only when the text changed leaves the drawing untouched when OK is pressed
            // without edits.
            if (ctrl != null && !Formula.Equals(ctrl.Drawing.Formula)) 
                ctrl.Drawing.Formula = Formula;

            Close();
        }

        #endregion
    }
}
