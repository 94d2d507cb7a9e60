/*
 * Turns mouse and keyboard events on a drawing control into shape selection, dragging, grip and
 * joint editing, in-place text editing, and a click-by-click length dimension workflow. Almost all
 * state lives on Canvas: the selected shape, the Selection set and its active flag, the active and
 * hover grips and joints, the edited mark and the dimension step. Each handler reads what earlier
 * handlers left there. A left press picks a shape or starts a rubber-band rectangle, a move
 * previews the drag on a clone or moves a grip live, and the release commits the move or resolves
 * the rectangle into a group. Shapes are hit-tested by drawing each one into a MaskDrawContext
 * limited to a small screen rectangle and asking whether it was hit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using DrawShape;
using DrawingTools;
using MaskRendering;

namespace ShapeEditing2
{
    /// <summary>
    /// Keeps only the two fields below as its own state; Canvas must be assigned before events
    /// arrive, because the handlers dereference it without a null check.
    /// </summary>
    internal class ShapeEditor
    {
        #region 字段成员

        /// <summary>
        /// The control whose drawing, selection, grips, joints, context menus and text box every
        /// handler reads and changes.
        /// </summary>
        internal ShapeControl Canvas; // 绘图控件
        /// <summary>
        /// Tag of the first text picked in a two-click pairing; set on the first mouse-up while
        /// EditMode is 1, and cleared when the pairing succeeds or fails.
        /// </summary>
        private Tuple<int, int> firstTextTag = null; // 文本标记1
        /// <summary>
        /// Screen position of the last left press; move and release measure their drag deltas from
        /// it, so each delta is the total offset since the press and not the step since the
        /// previous event.
        /// </summary>
        private Point mouseDownPoint; // 鼠标按下的点

        #endregion

        #region 方法成员

        /// <summary>
        /// Joints are compared in world coordinates, unlike grips. A selected joint still under the
        /// point is kept; otherwise a hovered joint under the point is promoted to selected and the
        /// hover is cleared; if neither matches, any selection is dropped. Callers often ignore the
        /// result and rely only on these side effects.
        /// </summary>
        private bool HitJoint(Point a)
        {
            if (Canvas.SelectedJoint != null)
            {
                // Both points are rounded to whole world units, so Hit receives an integer offset
                // from the joint centre.
                var c = Point.Round(Canvas.SelectedJoint.Point);
                var w = Point.Round(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a));
                if (Canvas.SelectedJoint.Hit(w.X - c.X, w.Y - c.Y))
                    return true;
            }
            if (Canvas.HoverJoint != null)
            {
                Point d = Point.Round(Canvas.HoverJoint.Point);
                // From here a holds the world point; it is not used as a screen point again.
                a = Point.Round(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a));
                if (Canvas.HoverJoint.Hit(a.X - d.X, a.Y - d.Y))
                {
                    Canvas.SelectedJoint = Canvas.HoverJoint;
                    Canvas.HoverJoint = null;
                    Canvas.Invalidate();
                    return true;
                }
            }
            // Reached only when no joint matched; the control is repainted only when a selection
            // is actually removed.
            if (Canvas.SelectedJoint != null)
            {
                Canvas.SelectedJoint = null;
                Canvas.Invalidate();
            }
            return false;
        }

        /// <summary>
        /// 判断是否选中原件的端点
        /// </summary>
        /// <param name="a">鼠标</param>
        /// <param name="b">为真时特定图形的当前端点直接视为选中</param>
        private bool HitGrip(Point a, bool b = false)
        {
            // Same keep, promote or drop pattern as HitJoint, but in screen pixels: the grip's
            // LastPoint is mapped to the screen and the offset is taken from the cursor.
            if (Canvas.ActiveGrip != null)
            {
                Point c = ShapeGeometry.ToScreenPoint(Canvas.m_Matrix, Canvas.ActiveGrip.LastPoint);
                // With b set, used when a grip drag is released, these grips count as hit wherever
                // the cursor is: a PolygonLine grip with a two-int sign, any SteelShape grip, a
                // CircleShape grip with a positive int sign, and a SizeRectShape grip with an int
                // sign. A circle grip with sign 0 still needs a positional hit.
                if (b)
                {
                    if (Canvas.ActiveGrip.Shape is PolygonLine && Canvas.ActiveGrip.Sign is Tuple<int, int>)
                        return true;
                    if (Canvas.ActiveGrip.Shape is SteelShape)
                        return true;
                    if (Canvas.ActiveGrip.Shape is CircleShape && Canvas.ActiveGrip.Sign is int && (int)Canvas.ActiveGrip.Sign > 0)
                        return true;
                    if (Canvas.ActiveGrip.Shape is SizeRectShape && Canvas.ActiveGrip.Sign is int)
                        return true;
                }

                if (Canvas.ActiveGrip.Hit(a.X - c.X, a.Y - c.Y))
                    return true;
            }
            // Only reached if no active grip was hit; a hovered grip under the cursor becomes the
            // active grip.
            if (Canvas.HoverGrip != null)
            {
                Point d = ShapeGeometry.ToScreenPoint(Canvas.m_Matrix, Canvas.HoverGrip.LastPoint);
                if (Canvas.HoverGrip.Hit(a.X - d.X, a.Y - d.Y))
                {
                    Canvas.ActiveGrip = Canvas.HoverGrip;
                    Canvas.HoverGrip = null;
                    Canvas.Invalidate();
                    return true;
                }
            }
            // Nothing was hit, so the active grip is released; later code that checks ActiveGrip
            // sees null.
            if (Canvas.ActiveGrip != null)
            {
                Canvas.ActiveGrip = null;
                Canvas.Invalidate();
            }
            return false;
        }

        #endregion

        #region 接口成员

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="a"></param>
        public virtual void HandleMouseDown(MouseEventArgs a)
        {
            // A left press checks joints and grips, picks a shape or starts a rubber band, applies
            // armed steel or polyline edits, and then advances the length-dimension step.
            if (a.Button == MouseButtons.Left)
            {
                // Without a drawing there is nothing to hit-test, so a left press does nothing.
                if (Canvas.Drawing == null) return;

                //选择矩形框取消选中对象
                if (Canvas.SelectedShape is SelectRectShape)
                {
                    // A leftover rubber-band rectangle is discarded, and this press does nothing
                    // else.
                    Canvas.SelectedShape = null;
                    Canvas.Invalidate();
                    return;
                }

                // Stored before any hit test so that the move and release handlers can measure
                // drags from the exact press point.
                mouseDownPoint = a.Location;

                // The result is ignored; the call only updates SelectedJoint and HoverJoint before
                // the grip test.
                HitJoint(a.Location); //选择净距线


                // Picking a new shape only happens when the press missed every grip and no
                // dimension is being placed, so grip editing and dimension clicks take priority.
                if (!HitGrip(a.Location) && Canvas.StateCode == LengthLable.EditStep.None)
                { //选中新元件

                    #region 选中对象

                    if (Canvas.SelectedShape is SizeRectShape)
                    {
                        SizeRectShape data = (SizeRectShape)Canvas.SelectedShape;
                        // A press inside an existing group box switches it to Resize, which
                        // HandleMouseMove uses to move the grouped shapes. It returns early and
                        // keeps the group selected. A press outside the box resets it and drops
                        // the group.
                        if (data.Bounds.Contains(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a.Location)))
                        {
                            data.Status = RectStatus.Resize;
                            return;
                        }
                        else
                        {
                            data.Status = RectStatus.Normal;
                            Canvas.SelectedShape = null;
                        }
                    }
                    // Selection is emptied and made active before the test; the active flag is
                    // what lets the move and release handlers drag the picked shape.
                    Canvas.Selection.ClearAll();
                    Canvas.Selection.SetActive(true);
                    // The test box is 12 by 12 pixels centred on the cursor; a press at (100, 50)
                    // tests the rectangle from (94, 44) to (106, 56).
                    using (MaskDrawContext g = new MaskDrawContext(Canvas.m_Matrix, new Rectangle(a.X - 6, a.Y - 6, 12, 12)))
                    {
                        // Shapes are tested from the end of the list backwards, and the first one
                        // hit is picked, so a later shape wins over an earlier one when both are
                        // under the cursor.
                        for (int i = Canvas.Drawing.Shapes.Count - 1; i >= 0; i--)
                        {
                            Canvas.Drawing.Shapes[i].Draw(g, null, true, true);
                            if (g.ConsumeHit())
                            {
                                Canvas.Selection.AddShape(Canvas.Drawing.Shapes[i]);
                                // EditedMark records which part of the shape was hit; Drag, the
                                // context menus and text pairing all read it later.
                                Canvas.EditedMark = g.Mark;
                                // Selection was cleared above, so index 0 is the shape just added.
                                Canvas.Selection[0].Status |= Status.Marked;
                                Canvas.SelectedShape = Canvas.Drawing.Shapes[i];
                                Canvas.RefreshGrips(false);
                                break;
                            }
                            // The mark is reset after each miss so the next shape does not inherit
                            // a stale mark.
                            g.SetMark(null);
                        }
                    }
                    if (Canvas.Selection.Count == 0)
                    {
                        // Nothing was hit, so a rubber band is anchored at the world point;
                        // HandleMouseMove stretches it and HandleMouseUp turns it into a
                        // selection.
                        Canvas.SelectedShape = new SelectRectShape(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a.Location));
                    }
                    Canvas.Invalidate();

                    #endregion
                }

                if (Canvas.SelectedShape is SteelShape)
                {
                    // Joint insertion is one-shot: it is armed by IsSelecting together with a
                    // non-empty JointKind, and IsSelecting is cleared after a single AddJt at the
                    // click point.
                    if (Canvas.IsSelecting && Canvas.JointKind!="")
                    {
                        (Canvas.SelectedShape as SteelShape).AddJt(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a.Location), Canvas.JointKind); // 添加搭接
                        Canvas.IsSelecting = false;
                    }
                    // HasPendingChange arms a one-shot arc change at the click point; the grips
                    // are rebuilt because the geometry changed, and the flag is then cleared.
                    if (Canvas.HasPendingChange)
                    {
                        // 添加圆弧
                        if (Canvas.SelectedShape is SteelShape) 
                        {
                            (Canvas.SelectedShape as SteelShape).changeArc(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a.Location));
                            Canvas.RefreshGrips(true);
                        }
                        Canvas.HasPendingChange = false;
                    }
                }
                else if (Canvas.SelectedShape is PolygonLine)
                {
                    // 添加圆弧
                    if (Canvas.HasPendingChange)
                    {
                        // Same one-shot arc change as for steel shapes, applied to a polyline.
                        if (Canvas.SelectedShape is PolygonLine) 
                        {
                            (Canvas.SelectedShape as PolygonLine).changeArc(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a.Location));
                            Canvas.RefreshGrips(true);
                        }
                        Canvas.HasPendingChange = false;
                    }
                }
                // World position of the press, used by each dimension step below.
                PointF c = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, mouseDownPoint);
                // The dimension steps advance by one per left press: SetStart, then SetEnd, then
                // SetHeight, then None. The first step is entered elsewhere, because this handler
                // only moves from SetStart onward.
                if (Canvas.StateCode == LengthLable.EditStep.SetStart)
                {//长度标注设置标注点

                    // Snaps to the first grip whose LastPoint lies within 3 world units on both
                    // axes; a press at (101.5, 49) snaps to a grip at (100, 50).
                    for (int i = 0; i < Canvas.Grips.Count; i++)
                        if (Math.Abs(c.X - Canvas.Grips[i].LastPoint.X) < 3 && Math.Abs(c.Y - Canvas.Grips[i].LastPoint.Y) < 3)
                        {
                            c = Canvas.Grips[i].LastPoint;
                            break;
                        }
                    // The label starts with zero length; HandleMouseMove drags its end point with
                    // the cursor until the next press.
                    LengthLable d = new LengthLable();
                    d.StartPoint = c;
                    d.EndPoint = c;
                    d.Length.huansuan = true;
                    Canvas.Drawing.Shapes.Add(d);
                    Canvas.SelectedShape = d;
                    Canvas.Selection.ClearAll();
                    // The Selection is made inactive so the drag branches of the move and release
                    // handlers leave the new label alone.
                    Canvas.Selection.SetActive(false);
                    // The label was appended just above, so it is the last shape in the list.
                    Canvas.Selection.AddShape(Canvas.Drawing.Shapes[Canvas.Drawing.Shapes.Count - 1]);
                    Canvas.RefreshGrips(true);

                    Canvas.StateCode = LengthLable.EditStep.SetEnd;
                }
                else if (Canvas.StateCode == LengthLable.EditStep.SetEnd)
                {//长度标注设置标注终止点
                    if (Canvas.SelectedShape is LengthLable)
                    {
                        LengthLable c0 = Canvas.SelectedShape as LengthLable;
                        // The snap tolerance here is 2 units, tighter than the 3 used for the
                        // start and the 4 used in the hover preview.
                        for (int i = 0; i < Canvas.Grips.Count; i++)
                            if (Math.Abs(c.X - Canvas.Grips[i].LastPoint.X) < 2 && Math.Abs(c.Y - Canvas.Grips[i].LastPoint.Y) < 2)
                            {
                                c = Canvas.Grips[i].LastPoint;
                                break;
                            }
                        c0.HitEndPoint(c);
                        // The label text is the distance truncated to an integer; if DistanceF
                        // returns 50.7, the text becomes "50".
                        c0.Length.Text = ((int)ShapeGeometry.DistanceF(c0.StartPoint, c0.EndPoint)).ToString();
                        Canvas.RefreshGrips(true);

                        Canvas.StateCode = LengthLable.EditStep.SetHeight;
                    }
                    else
                    {
                        // The selection is no longer a label, so the dimension is abandoned: the
                        // step is reset and the currently selected shape is removed from the
                        // drawing.
                        Canvas.StateCode = LengthLable.EditStep.None;
                        Canvas.Drawing.Shapes.Remove(Canvas.SelectedShape);
                    }
                }
                else if (Canvas.StateCode == LengthLable.EditStep.SetHeight)
                {//长度标注设置标注高度
                    if (Canvas.SelectedShape is LengthLable)
                    {
                        LengthLable c0 = Canvas.SelectedShape as LengthLable;
                        // Sets the label's offset from the clicked point; the step then returns to
                        // None whether or not a label was selected.
                        c0.SetHeight(c);
                    }
                    Canvas.StateCode = LengthLable.EditStep.None;
                }
            }

            // A right press first cancels a dimension still being placed and then decides which
            // context menu to show.
            if (a.Button == MouseButtons.Right)
            {

                //长度标识
                if (Canvas.SelectedShape is LengthLable && Canvas.StateCode!= LengthLable.EditStep.None)
                {
                    //删除元素
                    Canvas.StateCode = LengthLable.EditStep.None;
                    // The unfinished label is removed by reference, and the selection is emptied
                    // so no grips remain for it.
                    Canvas.Drawing.Shapes.Remove(Canvas.SelectedShape);
                    Canvas.SelectedShape = null;
                    Canvas.Selection.ClearAll();
                    Canvas.Invalidate();
                }

                // Menu 0 is set first; the later checks run in a fixed order (grip, joint, data
                // text, steel text, polyline, length label), so the last one that matches makes
                // the final SetContextMenu call.
                Canvas.SetContextMenu(0);
                // With b false, a grip must really be under the cursor; the call may also promote
                // the hover grip or clear ActiveGrip.
                if (HitGrip(a.Location, false))
                {
                    if (Canvas.ActiveGrip != null)
                    {
                        if (Canvas.ActiveGrip.Sign is int)
                        {
                            // Compares the grip's sign with the last index among int-signed grips.
                            // With five such grips, count minus one is 4: signs 0 and 4 get menu
                            // 2, and signs 1 to 3 get menu 1.
                            if ((int)Canvas.ActiveGrip.Sign == 0 || (int)Canvas.ActiveGrip.Sign ==
                                Canvas.Grips.FindAll(t => t.Sign is int).Count - 1)
                            {
                                Canvas.SetContextMenu(2);
                            }
                            //从数量 (总数- 起头 - 两个尾部) 
                            if ((int)Canvas.ActiveGrip.Sign > 0 && (int)Canvas.ActiveGrip.Sign <
                                Canvas.Grips.FindAll(t => t.Sign is int).Count - 1)
                            {
                                Canvas.SetContextMenu(1);
                            }
                        }
                    }
                }
                // A right press on a joint whose sign is a three-int tuple gets menu 3.
                if (HitJoint(a.Location))
                {
                    if (Canvas.SelectedJoint != null)
                    {
                        if (Canvas.SelectedJoint.Sign is Tuple<int, int, int>)
                        {
                            Canvas.SetContextMenu(3);
                        }
                    }
                }
                if (Canvas.SelectedShape != null && Canvas.SelectedShape is DataTextShape)
                {
                    // Any data text shape gets menu 4, replacing a grip or joint menu chosen
                    // above.
                    Canvas.SetContextMenu(4);
                }

                if (Canvas.SelectedShape != null && Canvas.SelectedShape is SteelShape)
                {
                    // For a steel shape, the text part hit by the last pick decides the menu: tag
                    // Item1 equal to Note1 gives 5, Note4 gives 6, and other tags leave the
                    // earlier choice.
                    if (Canvas.EditedMark != null && Canvas.EditedMark is TextMark &&
                        (Canvas.EditedMark as TextMark).Mark is Tuple<int, int> &&
                        ((Canvas.EditedMark as TextMark).Mark as Tuple<int, int>).Item1 == (int)Note.Note1)
                    {
                        Canvas.SetContextMenu(5);
                    }
                    else if (Canvas.EditedMark != null && Canvas.EditedMark is TextMark &&
                        (Canvas.EditedMark as TextMark).Mark is Tuple<int, int> &&
                        ((Canvas.EditedMark as TextMark).Mark as Tuple<int, int>).Item1 == (int)Note.Note4)
                    {
                        Canvas.SetContextMenu(6);
                    }
                }

                if (Canvas.SelectedShape != null && Canvas.SelectedShape is PolygonLine)
                {
                    // Here EditedMark is compared as a string against the literal mark that the
                    // polyline reports for its line-deletion spot.
                    if (Canvas.EditedMark != null && Canvas.EditedMark is string && (Canvas.EditedMark as string) == "删除线条")
                    {
                        Canvas.SetContextMenu(7);
                    }
                }
                if (Canvas.SelectedShape != null && Canvas.SelectedShape is LengthLable)
                {
                    // The length text of a dimension label gets the same menu 5 as the first steel
                    // note.
                    if (Canvas.EditedMark != null && Canvas.EditedMark is TextMark &&
                        (Canvas.EditedMark as TextMark).Mark is Tuple<int, int> &&
                        ((Canvas.EditedMark as TextMark).Mark as Tuple<int, int>).Item1 == (int)LengthLable.MarkType.Length)
                    {
                        Canvas.SetContextMenu(5);
                    }
                }
            }
        }
        /// <summary>
        /// 鼠标弹起
        /// </summary>
        /// <param name="a"></param>
        public virtual void HandleMouseUp(MouseEventArgs a)
        {
            // A left release either resolves a rubber band, ends a grip drag, commits a group
            // move, handles steel-shape clicks, or commits a single-shape drag, in that order.
            if (a.Button == MouseButtons.Left)
            {
                //选择矩形框
                if (Canvas.SelectedShape is SelectRectShape)
                {
                    // The band is removed, and its world corners are mapped back to screen pixels
                    // so they can bound the hit-test rectangle.
                    SelectRectShape c = Canvas.SelectedShape as SelectRectShape;
                    Canvas.SelectedShape = null;

                    Point d = ShapeGeometry.ToScreenPoint(Canvas.m_Matrix, c.MinPoint);
                    Point e = ShapeGeometry.ToScreenPoint(Canvas.m_Matrix, c.MaxPoint);
                    var rect = Rectangle.FromLTRB(d.X, d.Y, e.X, e.Y);
                    // The Selection is made inactive, so a group is later moved through the
                    // SizeRectShape box and not by the single-shape drag branch.
                    Canvas.Selection.SetActive(false);
                    // A band 1 pixel or less wide or tall, such as a plain click with no drag,
                    // skips the hit test and selects nothing.
                    if (rect.Width > 1 && rect.Height > 1)
                    {
                        // Unlike the press handler there is no break, so every shape touched by
                        // the rectangle is added.
                        using (MaskDrawContext g = new MaskDrawContext(Canvas.m_Matrix, rect))
                        {
                            for (int i = Canvas.Drawing.Shapes.Count - 1; i >= 0; i--)
                            {
                                Canvas.Drawing.Shapes[i].Draw(g, null, true, true);
                                if (g.ConsumeHit())
                                {
                                    Canvas.Selection.AddShape(Canvas.Drawing.Shapes[i]);
                                }
                                g.SetMark(null);
                            }
                        }
                    }
                    if (Canvas.Selection.Count > 0)
                    {
                        // One or more hits are wrapped in a SizeRectShape group box, whose grips
                        // are then shown.
                        Canvas.SelectedShape = new SizeRectShape(Canvas.Selection);
                        Canvas.RefreshGrips(false);
                    }

                    Canvas.Invalidate();
                    return;
                }
                else
                {
                    //移动选中的端点
                    if (HitGrip(a.Location, true))
                    {
                        if (Canvas.ActiveGrip != null)
                        {
                            PointF x = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a.Location);
                            if (!(Canvas.SelectedShape is SizeRectShape))
                                Canvas.ActiveGrip.Shape = Canvas.Selection[0];
                            bool moved = Canvas.ActiveGrip.MoveTo(x, true);
                            // The grip is released when its sign is a string or when MoveTo
                            // reports true; otherwise it stays active for further edits.
                            if (Canvas.ActiveGrip.Sign is string || moved)
                            {
                                Canvas.ActiveGrip = null;
                            }
                            if (!(Canvas.SelectedShape is SizeRectShape))
                                Canvas.SelectedShape = Canvas.Selection[0];
                            // Grips are rebuilt for the final geometry, and the return skips the
                            // rest of the release handling.
                            Canvas.RefreshGrips(true);
                            return;
                        }
                    }

                    if (Canvas.SelectedShape is SizeRectShape)
                    {
                        SizeRectShape rect = (SizeRectShape)Canvas.SelectedShape;
                        // The group move uses the pixel offset since the press, divided by
                        // Elements[0] of the matrix for both axes; a move of (40, -20) pixels at a
                        // value of 2 moves the shapes by (20, -10).
                        PointF c = new Point(a.X - mouseDownPoint.X, a.Y - mouseDownPoint.Y);
                        float r = Canvas.m_Matrix.Elements[0];
                        rect.MoveShapes(c.X / r, c.Y / r);
                        // The group returns to Normal, so later moves no longer shift it until the
                        // next press inside its box.
                        rect.Status = RectStatus.Normal;
                        Canvas.RefreshGrips(true);
                    }

                    if (Canvas.SelectedShape != null && Canvas.SelectedShape is SteelShape)
                    {
                        //点到线上
                        HitJoint(a.Location);
                        //点到文本上
                        if (Canvas.EditMode > 0)
                        {
                            // Text pairing takes two releases on texts with tag Item1 1: the first
                            // stores the tag and switches EditMode from 1 to 2, and the second
                            // asks MatchText whether the two tags form a valid pair.
                            if (Canvas.EditedMark is TextMark &&
                                (Canvas.EditedMark as TextMark).Mark is Tuple<int, int>)
                            {
                                Tuple<int, int> tag = (Canvas.EditedMark as TextMark).Mark as Tuple<int, int>;

                                if (tag.Item1 == 1)
                                {
                                    if (Canvas.EditMode == 1 && firstTextTag == null)
                                    {
                                        firstTextTag = tag;
                                        Canvas.EditMode = 2;
                                    }
                                    else if (Canvas.EditMode == 2 && firstTextTag != null)
                                    {
                                        if ((Canvas.SelectedShape as SteelShape).MatchText(tag, firstTextTag))
                                        {
                                            // A successful pair resets the mode and clears the
                                            // selection, ending the pairing.
                                            firstTextTag = null;
                                            Canvas.EditMode = 0;
                                            Canvas.Selection.ClearAll();
                                            Canvas.Invalidate();
                                        }
                                        else
                                        {
                                            // A failed pair reports the error, resets the mode,
                                            // and returns early, so no drag is committed for this
                                            // release.
                                            MessageBox.Show("配对位置不是有效的接头的位置,本次配对失败!");
                                            firstTextTag = null;
                                            Canvas.EditMode = 0;
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                        //点到文本右键菜单
                        if (Canvas.EditedMark is TextMark &&
                        (Canvas.EditedMark as TextMark).Mark is Tuple<int, int, int> &&
                        ((Canvas.EditedMark as TextMark).Mark as Tuple<int, int, int>).Item1 == 2)
                        {
                            // A three-int text tag with Item1 2 names a joint. The matching joint
                            // is found by comparing all three items, becomes the hover joint, and
                            // is then promoted to selected by calling HitJoint at its own screen
                            // position.
                            Tuple<int, int, int> tag = (Canvas.EditedMark as TextMark).Mark as Tuple<int, int, int>;
                            foreach (ShapeSymbol j in Canvas.Joints)
                            {
                                if (j.Sign is Tuple<int, int, int>)
                                {
                                    var s = j.Sign as Tuple<int, int, int>;
                                    if (s.Item1 == tag.Item1 && s.Item2 == tag.Item2 && s.Item3 == tag.Item3)
                                    {
                                        Canvas.HoverJoint = j;
                                        Point k1 = ShapeGeometry.ToScreenPoint(Canvas.m_Matrix, j.Point);

                                        // If another selected joint also lies under that point,
                                        // HitJoint keeps that one instead of promoting the hover
                                        // joint.
                                        HitJoint(k1); //选择净距线

                                        break;
                                    }
                                }
                            }
                        }

                        // The same joint lookup as above, used when the hit mark is itself a
                        // joint-line tuple instead of a text mark.
                        if (Canvas.EditedMark is Tuple<int, int, int> &&
                            (Canvas.EditedMark as Tuple<int, int, int>).Item1 == (int)Note.Jointline)
                        {
                            Tuple<int, int, int> tag = Canvas.EditedMark as Tuple<int, int, int>;
                            foreach (ShapeSymbol j in Canvas.Joints)
                            {
                                if (j.Sign is Tuple<int, int, int>)
                                {
                                    var s = j.Sign as Tuple<int, int, int>;
                                    if (s.Item1 == tag.Item1 && s.Item2 == tag.Item2 && s.Item3 == tag.Item3)
                                    {
                                        Canvas.HoverJoint = j;
                                        Point k1 = ShapeGeometry.ToScreenPoint(Canvas.m_Matrix, j.Point);

                                        HitJoint(k1); //选择净距线
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // A single-shape drag is committed only when the Selection is active and no
                    // joint or grip is selected, so grip edits and joint picks never move the
                    // whole shape.
                    if (Canvas.Selection.IsActive && Canvas.SelectedJoint == null && Canvas.ActiveGrip == null) //拖动选中的图元
                    {
                        if (Canvas.Selection.Count > 0)
                        {
                            IShape d = Canvas.Selection[0];
                            // SelectedShape is pointed back at the real selected shape, which
                            // drops the preview clone made during the move.
                            Canvas.SelectedShape = d;
                            PointF c = new Point(a.X - mouseDownPoint.X, a.Y - mouseDownPoint.Y);
                            float r = Canvas.m_Matrix.Elements[0];
                            // Offsets of 2 pixels or less on both axes count as a click; a (3, 0)
                            // move at a scale of 1.5 drags the real shape by 2 world units.
                            if (Math.Abs(c.X) > 2 || Math.Abs(c.Y) > 2)
                            {
                                d.Drag(c.X / r, c.Y / r, Canvas.EditedMark);
                                Canvas.RefreshGrips(true);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="a"></param>
        public virtual void HandleMouseMove(MouseEventArgs a)
        {
            // While the left button is held, the first matching case handles the move and returns:
            // rubber band, then active grip, then group resize, then single-shape preview.
            if (a.Button == MouseButtons.Left)
            {
                if (Canvas.SelectedShape is SelectRectShape)
                {
                    SelectRectShape rect = Canvas.SelectedShape as SelectRectShape;
                    // The band's free corner follows the cursor in world coordinates, and the
                    // control repaints.
                    rect.SetEnd(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a.Location));
                    Canvas.Invalidate();
                    return;
                }

                // During a grip drag the other handles are hidden by clearing the grip list, and
                // the grip moves live with MoveTo(false); the release handler commits it with
                // MoveTo(true) and rebuilds the grips.
                if (Canvas.ActiveGrip != null)
                {
                    Canvas.SelectedJoint = null;
                    Canvas.HoverGrip = null;
                    Canvas.Grips.Clear();
                    PointF d = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a.Location);
                    Canvas.ActiveGrip.MoveTo(d, false);
                    Canvas.Invalidate();
                    return;
                }

                if (Canvas.SelectedShape is SizeRectShape)
                {
                    SizeRectShape rect = Canvas.SelectedShape as SizeRectShape;

                    // Only a group switched to Resize by a press inside its box moves here, by the
                    // total offset since the press; this call also passes ShapeGeometry.Dpi,
                    // unlike the release call.
                    if (rect.Status == RectStatus.Resize)
                    {
                        PointF d = new Point(a.X - mouseDownPoint.X, a.Y - mouseDownPoint.Y);
                        float r = Canvas.m_Matrix.Elements[0];

                        Canvas.Grips.Clear();
                        if (Math.Abs(d.X) > 2 || Math.Abs(d.Y) > 2)
                        {
                            rect.MoveShapes(d.X / r, d.Y / r, ShapeGeometry.Dpi);
                            Canvas.Invalidate();
                        }
                        // Returns even below the threshold, so a still group in Resize never falls
                        // through to the single-shape preview.
                        return;
                    }
                }
                if (Canvas.Selection.IsActive)
                {
                    if (Canvas.Selection.Count > 0) //移动图元区域
                    {
                        // Each move clones the selected shape afresh and drags the clone by the
                        // total offset, so offsets never accumulate and the real shape stays put
                        // until release.
                        Canvas.SelectedShape = Canvas.Selection[0].Clone();
                        PointF d = new Point(a.X - mouseDownPoint.X, (a.Y - mouseDownPoint.Y));
                        float r = Canvas.m_Matrix.Elements[0];
                        if (Math.Abs(d.X) > 2 || Math.Abs(d.Y) > 2) //防止过于灵敏
                        {
                            Canvas.Grips.Clear();
                            Canvas.SelectedShape.Drag(d.X / r, d.Y / r, Canvas.EditedMark);
                            Canvas.Invalidate();
                        }
                        return;
                    }
                }
            }

            // With no button held, only hover feedback is updated; b records whether anything
            // changed and needs a repaint.
            if (a.Button == MouseButtons.None)
            {//画示意图形和示意文本时显示选择点
                Grip e = null;
                ShapeSymbol e1 = null;
                bool b = false;

                // The first grip under the cursor, tested in screen pixels, becomes the hover
                // grip.
                foreach (Grip j in Canvas.Grips)
                {
                    Point i = ShapeGeometry.ToScreenPoint(Canvas.m_Matrix, j.LastPoint);
                    if (j.Hit(a.X - i.X, a.Y - i.Y))
                    {
                        e = j;
                        break;
                    }
                }

                // b becomes true when the hover grip changed, including when it changed to none.
                b = (e != Canvas.HoverGrip);
                Canvas.HoverGrip = e;

                Canvas.RefreshGrips(false);


                // Joints are tested in world coordinates against the rounded cursor position, and
                // the first match becomes the hover joint.
                foreach (ShapeSymbol i in Canvas.Joints)
                {
                    Point e2 = Point.Round(i.Point);
                    Point d = Point.Round(ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a.Location));
                    if (i.Hit(d.X - e2.X, d.Y - e2.Y))
                    {
                        e1 = i;
                        break;
                    }
                }
                // A joint change only sets b when the grip check did not already set it.
                if (!b)
                    b = (e1 != Canvas.HoverJoint);
                Canvas.HoverJoint = e1;

                PointF k = ShapeGeometry.ToWorldPoint(Canvas.m_Matrix, a.Location);
                // While the end point is being placed, the label's end follows the cursor and
                // snaps to a grip within 4 world units; it always repaints.
                if (Canvas.StateCode == LengthLable.EditStep.SetEnd)
                {//显示长度的标注点
                    if (Canvas.SelectedShape is LengthLable)
                    {
                        LengthLable c = Canvas.SelectedShape as LengthLable;
                        for (int i = 0; i < Canvas.Grips.Count; i++)
                            if (Math.Abs(k.X - Canvas.Grips[i].LastPoint.X) < 4 && Math.Abs(k.Y - Canvas.Grips[i].LastPoint.Y) < 4)
                            {
                                k = Canvas.Grips[i].LastPoint;
                                break;
                            }
                        c.HitEndPoint(k);
                        b = true;
                    }
                }
                else if (Canvas.StateCode == LengthLable.EditStep.SetHeight)
                {//显示长度标注的高度
                    if (Canvas.SelectedShape is LengthLable)
                    {
                        LengthLable c = Canvas.SelectedShape as LengthLable;
                        // While the height is being placed, the label's height follows the cursor
                        // on every move.
                        c.SetHeight(k);
                        b = true;
                    }
                }

                if (b)
                    Canvas.Invalidate();
            }
        }
        /// <summary>
        /// 鼠标双击
        /// </summary>
        /// <param name="a"></param>
        public virtual void BeginTextEdit(MouseEventArgs a)
        {
            // A double click picks the shape under an 8 by 8 pixel box centred on the cursor, from
            // a.X minus 4 to a.X plus 4.
            TextMark k = null;
            using (MaskDrawContext g = new MaskDrawContext(Canvas.m_Matrix, new Rectangle(a.X - 4, a.Y - 4, 8, 8)))
            {
                // The mark is reset first, so a double click that misses every shape leaves it
                // null and returns below.
                Canvas.EditedMark = null;
                for (int i = Canvas.Drawing.Shapes.Count - 1; i >= 0; i--)
                {
                    Canvas.Drawing.Shapes[i].Draw(g, null, true, true);
                    if (g.ConsumeHit())
                    {
                        // The Selection is not cleared here, so the hit shape is added to whatever
                        // it already holds.
                        Canvas.Selection.AddShape(Canvas.Drawing.Shapes[i]);
                        Canvas.EditedMark = g.Mark;
                        Canvas.Selection[0].Status |= Status.Marked;
                        Canvas.SelectedShape = Canvas.Drawing.Shapes[i];
                        Canvas.RefreshGrips(false);
                        break;
                    }
                    g.SetMark(null);
                }
            }
            // Only text marks open the editor; a hit on any other part of a shape just selects it.
            if (Canvas.EditedMark == null || !(Canvas.EditedMark is TextMark))
                return;

            k = (TextMark)Canvas.EditedMark;

            Canvas.TextEditor.TextAlign = HorizontalAlignment.Center;
            Canvas.TextEditor.Visible = true;
            // Tag is cleared before the text is assigned and set to the mark only afterwards, so
            // anything reacting to the text change during the assignment sees no mark.
            Canvas.TextEditor.Tag = null;
            Canvas.TextEditor.Text = k.Text;
            Canvas.TextEditor.Tag = k;
            Canvas.TextEditor.Focus();
            Canvas.TextEditor.SelectAll();

            if (Canvas.EditedMark is TextMark)
                (Canvas.EditedMark as TextMark).SetEdit(true);

            ShapeGeometry.FitTextBox(Canvas.TextEditor,
                k, Canvas.m_Matrix, false,
                FontStyle.Regular);
            Canvas.Invalidate();
        }

        /// <summary>
        /// 键盘按下：方向键移动图元或端点，删除键删除选中项
        /// </summary>
        /// <param name="a"></param>
        public virtual void HandleKeyDown(PreviewKeyDownEventArgs a)
        {
            // Keys only act on a non-empty, active Selection; a group selected by rubber band has
            // an inactive Selection and ignores them.
            if (Canvas.Selection.Count > 0 && Canvas.Selection.IsActive)
            {
                // Key values 37 to 40 are the Left, Up, Right and Down keys. Each one moves the
                // active grip, or the whole shape when no grip is active, by one world unit;
                // unlike mouse drags the step is not divided by the scale.
                if (a.KeyValue == 37) //左
                {
                    if (Canvas.ActiveGrip != null)
                    {
                        var g = Canvas.ActiveGrip;
                        // RefreshGrips rebuilds the grip list, so the old grip object is stale.
                        // The active grip is found again by sign: int signs must match exactly,
                        // and two-int tuples match on Item1. If Find matches nothing, the active
                        // grip becomes null.
                        Canvas.SelectedShape.MoveGrip(Canvas.ActiveGrip, -1, 0);
                        Canvas.RefreshGrips(true);
                        if (g.Sign is int)
                        {
                            int s = (int)g.Sign;
                            Canvas.ActiveGrip = Canvas.Grips.Find(p => p.Sign is int && (int)p.Sign == s);
                        }
                        else if (g.Sign is Tuple<int, int>)
                        {
                            Canvas.ActiveGrip = Canvas.Grips.Find(t => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (g.Sign as Tuple<int, int>).Item1);
                        }
                    }
                    else
                    {
                        Canvas.SelectedShape.Drag(-1, 0, Canvas.EditedMark);
                    }
                }
                else if (a.KeyValue == 38) //上
                {
                    if (Canvas.ActiveGrip != null)
                    {
                        var g = Canvas.ActiveGrip;
                        Canvas.SelectedShape.MoveGrip(Canvas.ActiveGrip, 0, -1);
                        Canvas.RefreshGrips(true);

                        if (g.Sign is int)
                        {
                            int s = (int)g.Sign;
                            Canvas.ActiveGrip = Canvas.Grips.Find(p => p.Sign is int && (int)p.Sign == s);

                        }
                        else if (g.Sign is Tuple<int, int>)
                        {
                            Canvas.ActiveGrip = Canvas.Grips.Find(t => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (g.Sign as Tuple<int, int>).Item1);
                        }
                    }
                    else
                    {
                        Canvas.SelectedShape.Drag(0, -1, Canvas.EditedMark);
                    }
                }
                else if (a.KeyValue == 39) //右
                {
                    if (Canvas.ActiveGrip != null)
                    {
                        var g = Canvas.ActiveGrip;
                        Canvas.SelectedShape.MoveGrip(Canvas.ActiveGrip, 1, 0);
                        Canvas.RefreshGrips(true);
                        if (g.Sign is int)
                        {
                            int s = (int)g.Sign;
                            Canvas.ActiveGrip = Canvas.Grips.Find(p => p.Sign is int && (int)p.Sign == s);
                        }
                        else if (g.Sign is Tuple<int, int>)
                        {
                            Canvas.ActiveGrip = Canvas.Grips.Find(t => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (g.Sign as Tuple<int, int>).Item1);
                        }
                    }
                    else
                    {
                        Canvas.SelectedShape.Drag(1, 0, Canvas.EditedMark);
                    }
                }
                else if (a.KeyValue == 40) //下
                {
                    if (Canvas.ActiveGrip != null)
                    {
                        var g = Canvas.ActiveGrip;
                        Canvas.SelectedShape.MoveGrip(Canvas.ActiveGrip, 0, 1);
                        Canvas.RefreshGrips(true);
                        if (g.Sign is int)
                        {
                            int s = (int)g.Sign;
                            Canvas.ActiveGrip = Canvas.Grips.Find(p => p.Sign is int && (int)p.Sign == s);
                        }
                        else if (g.Sign is Tuple<int, int>)
                        {
                            Canvas.ActiveGrip = Canvas.Grips.Find(t => t.Sign is Tuple<int, int> && (t.Sign as Tuple<int, int>).Item1 == (g.Sign as Tuple<int, int>).Item1);
                        }
                    }
                    else
                    {
                        Canvas.SelectedShape.Drag(0, 1, Canvas.EditedMark);
                    }
                }
                else if (a.KeyCode == Keys.Delete)
                {
                    // Delete removes the selected joint first, else the active grip, else the
                    // selected shape. A joint's sign must be a three-int tuple for this cast to
                    // succeed.
                    if (Canvas.SelectedJoint != null)
                    {
                        Canvas.delSelectedJoint((Tuple<int, int, int>)Canvas.SelectedJoint.Sign);
                    }
                    else if (Canvas.ActiveGrip != null)
                    {
                        // Only int-signed grips of steel shapes can be deleted; other active grips
                        // make Delete do nothing.
                        if (Canvas.ActiveGrip.Sign is int && Canvas.SelectedShape is SteelShape)
                        {
                            (Canvas.SelectedShape as SteelShape).delSelectedGrip((int)Canvas.ActiveGrip.Sign);
                            Canvas.ActiveGrip = null;
                            Canvas.RefreshGrips(true);
                        }
                    }
                    else if (Canvas.SelectedShape != null)
                    {
                        // Removes the first shape in the drawing that Equals the selected shape,
                        // then clears the active tool.
                        for (int i = 0; i < Canvas.Drawing.Shapes.Count; i++)
                            if (Canvas.SelectedShape.Equals(Canvas.Drawing.Shapes[i]))
                            {
                                Canvas.Drawing.Shapes.RemoveAt(i);
                                break;
                            }
                        Canvas.SetActiveTool(null);
                    }
                }
                // Grips are rebuilt after every key handled here, including keys that matched no
                // branch.
                Canvas.RefreshGrips(true);
            }
        }
        #endregion
    }
}
