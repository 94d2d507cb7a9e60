using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrawShape;
using DrawingTools;

namespace Tests.DrawShape
{
    /// <summary>Drives the sketch editor as a user does: mouse and key events, toolbar and menu clicks, message boxes.</summary>
    static class Ui
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>The U-shaped bar the tests edit: 300 down, 5000 across, 300 up.</summary>
        public static SteelDrawing Bar()
        {
            return CreateSeltetra.CreateSeltetra_point(new[] { "300", "5000", "300" }, new float[] { 30, 10, 30, 40, 150, 40, 150, 10 }, new[] { "", "", "", "" }, null);
        }

        public static SteelShape Steel(ShapeControl c) { return c.Drawing.Shapes.GetSteels()[0]; }

        /// <summary>Opens the editor the way the table does and shows it.</summary>
        public static FormJT Open(SteelDrawing sketch, DelToTable del = null)
        {
            FormJT form = SteelDrawing.OpenWindow(sketch, del);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Runs code that may show message boxes: each is closed at once and its text kept.</summary>
        public static List<string> Dismissing(Action action)
        {
            var texts = new List<string>();
            using (var timer = new Timer { Interval = 20 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        FieldInfo text = f.GetType().GetField("msgbox_text", Hidden);
                        texts.Add(text == null ? f.Text : (string)text.GetValue(f));
                        f.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        public static Point At(ShapeControl c, PointF world) { return ShapeGeometry.ToScreenPoint(c.m_Matrix, world); }

        /// <summary>Sends a mouse event (Down, Up, Move, DoubleClick, Wheel) at a point of the drawing.</summary>
        public static void Mouse(ShapeControl c, string what, PointF world, MouseButtons button = MouseButtons.Left, int delta = 0)
        {
            Point p = At(c, world);
            typeof(Control).GetMethod("OnMouse" + what, Hidden).Invoke(c, new object[] { new MouseEventArgs(button, what == "DoubleClick" ? 2 : 1, p.X, p.Y, delta) });
        }

        public static void Click(ShapeControl c, PointF world, MouseButtons button = MouseButtons.Left)
        {
            Mouse(c, "Down", world, button);
            Mouse(c, "Up", world, button);
        }

        public static void Key(Control c, Keys key)
        {
            typeof(Control).GetMethod("OnPreviewKeyDown", Hidden).Invoke(c, new object[] { new PreviewKeyDownEventArgs(key) });
        }

        public static T Get<T>(object owner, string field) { return (T)owner.GetType().GetField(field, Hidden).GetValue(owner); }

        /// <summary>Clicks a toolbar button or menu item of a form or control by its field name.</summary>
        public static void Press(object owner, string field) { Get<ToolStripItem>(owner, field).PerformClick(); }
    }
}
