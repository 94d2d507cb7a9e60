/*
 * Turns a string key into an AutoCAD selection filter and asks the user for two points. SelFilter
 * checks the key against a fixed chain of keys, each of which builds a preset TypedValue array. If
 * no key matches, it accepts a list of DXF entity type names and filters on entity type alone.
 * GetMouse2Point takes a first point from the editor, then gets the second from either a drag jig
 * or a second point prompt. It writes both points through its ref parameters and returns false as
 * soon as any prompt ends without OK. The two methods share no state, and both are marked
 * NoInlining so the JIT keeps each as its own call.
 */
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.DrawRule;

namespace CADDraw.Tool
{
    public static partial class Tools
    {
        // 选择集过滤器
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SelectionFilter SelFilter(string option)
        {
            // Stays null unless a key below or the entity-type fallback sets it, and null is what
            // reaches the SelectionFilter constructor when neither applies.
            TypedValue[] acTypValAr = null;
       
            // Keys are compared with ordinal string equality, so an extra space or a different
            // character misses every branch and falls through to the type-list check. The first
            // matching key wins and no later branch is tried. For example, the first key wraps the
            // AutoDraw.AppName xdata application filter and the LINE,POLYLINE type test in
            // "<and"/"and>", so only lines or polylines carrying that xdata pass. The annotation
            // key instead combines INSERT, the same xdata name and an "<or"/"or>" group of two
            // block names.
            if (option == "选择管廊")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "<and"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Start, "LINE,POLYLINE"),
                    new TypedValue((int) DxfCode.Operator, "and>")
                };
            else if (option == "选择管廊2")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "POLYLINE"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Start, "BEG"),
                    new TypedValue((int) DxfCode.Operator, "POLYLINE")
                };
            else if (option == "选择T管廊1")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "POLYLINE"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".T支架"),
                    new TypedValue((int) DxfCode.Operator, "POLYLINE")
                };
            else if (option == "特殊管廊")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "POLYLINE"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".特殊管廊"),
                    new TypedValue((int) DxfCode.Operator, "POLYLINE")
                };
            else if (option == "布置管廊")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".布置"),
                    new TypedValue((int) DxfCode.Start, "POLYLINE"),
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".布置"),
                    new TypedValue((int) DxfCode.Operator, "POLYLINE")
                };
            else if (option == "选择栏杆")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".栏杆"),
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".栏杆"),
                    new TypedValue((int) DxfCode.Operator, "INSERT")
                };
            else if (option == "选择井盖")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".水系统井盖"),
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".水系统井盖"),
                    new TypedValue((int) DxfCode.Operator, "INSERT")
                };
            else if (option == "选择管沟")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".管沟"),
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".管沟"),
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.Operator, "INSERT")
                };
            else if (option == "选择管体")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".管体"),
                    new TypedValue((int) DxfCode.Operator, "INSERT")
                };
            else if (option == "选择标高")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".标高"),
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".标高"),
                    new TypedValue((int) DxfCode.Operator, "INSERT")
                };
            else if (option == "选择桩")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".桩"),
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.Operator, "INSERT")
                };
            else if (option == "选择桩2")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.Start, "单柱承台桩"),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".桩"),
                    new TypedValue((int) DxfCode.Operator, "INSERT")
                };
            else if (option == "选择矩形线")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "AcDbPolyline"),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".矩形梁"),
                    new TypedValue((int) DxfCode.Start, "AcDbPolyline"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".矩形梁")
                };
            else if (option == "选择矩形线1")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "AcDbPolyline"),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".矩形多段线"),
                    new TypedValue((int) DxfCode.Start, "AcDbPolyline"),
                    new TypedValue((int) DxfCode.Start, "AcDbPolyline"),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".矩形多段线"),
                    new TypedValue((int) DxfCode.Operator, "AcDbPolyline")
                };
            else if (option == "选择排管")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "AcDbPolyline"),
                    new TypedValue((int) DxfCode.Start, "昆明院排管"),
                    new TypedValue((int) DxfCode.Start, "昆明院排管"),
                    new TypedValue((int) DxfCode.Start, "昆明院排管"),
                    new TypedValue((int) DxfCode.Operator, "AcDbPolyline")
                };
            else if (option == "选择单线管1")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "POLYLINE"),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".单线管1"),
                    new TypedValue((int) DxfCode.Start, "POLYLINE"),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".单线管1"),
                    new TypedValue((int) DxfCode.Operator, "POLYLINE")
                };
            else if (option == "选择单线管annot")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "POLYLINE"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".单管文件"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Operator, "POLYLINE"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".单管文件"),
                    new TypedValue((int) DxfCode.Start, "POLYLINE"),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".单管文件"),
                    new TypedValue((int) DxfCode.Start, "POLYLINE"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".单管文件"),
                    new TypedValue((int) DxfCode.Operator, "POLYLINE")
                };
            else if (option == "选择排管注释")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Operator, "<or"),
                    new TypedValue((int) DxfCode.BlockName, AutoDraw.AppName + ".管线标注"),
                    new TypedValue((int) DxfCode.BlockName, AutoDraw.AppName + ".单管管线标注"),
                    new TypedValue((int) DxfCode.Operator, "or>")
                };
            else if (option == "选择块")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".管线标注"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Operator, "or>"),
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.Start, AutoDraw.AppName + ".管线标注"),
                    new TypedValue((int) DxfCode.Start, "or>"),
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".管线标注")
                };
            else if (option == "选择块2")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "INSERT"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".管线标注字符串"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Operator, "or>"),
                    new TypedValue((int) DxfCode.Start, "INSERT"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".管线标注字符串")
                };
            else if (option == "选择文字")
                acTypValAr = new[]
                {
                    new TypedValue((int) DxfCode.Operator, "TEXT"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".管线标注"),
                    new TypedValue((int) DxfCode.ExtendedDataRegAppName, AutoDraw.AppName),
                    new TypedValue((int) DxfCode.Operator, "or>"),
                    new TypedValue((int) DxfCode.Start, "TEXT"),
                    new TypedValue((int) DxfCode.Operator, AutoDraw.AppName + ".管线标注")
                };
            // Most callers pass the DXF names of the entity types they select ("LINE,ARC", "*POLYLINE"); CreateShapes' "Polyline" takes the wall block and its ties (no filter).
            option = System.Text.RegularExpressions.Regex.Replace(option, @"^<Or\s+", ""); // "<Or LINE": the types after it
            // Fallback when no key matched: the remaining text must be a comma-separated list
            // whose items are each a known DXF type name, optionally led by "*" and followed by
            // word characters, with spaces allowed around them. The match ignores case. "LINE,ARC"
            // and "*POLYLINE" pass and become one type-0 (DxfCode.Start) test on the whole string,
            // and "<Or LINE" passes as "LINE" after the prefix is stripped. The exact string
            // "Polyline" would pass the pattern but is excluded here, so it stays null. Any text
            // outside the pattern, such as "BLOCK", also leaves the array null. The prefix strip
            // above is case-sensitive, so "<OR LINE" keeps its "<" and fails this match.
            if (acTypValAr == null && option != "Polyline" && System.Text.RegularExpressions.Regex.IsMatch(option, @"^(\s*\*?(LINE|ARC|CIRCLE|TEXT|MTEXT|INSERT|HATCH|LWPOLYLINE|POLYLINE|REGION|SOLID|3DSOLID|ELLIPSE|SPLINE|POINT|DIMENSION)\w*\s*(,|$))+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                acTypValAr = new[] { new TypedValue((int)DxfCode.Start, option) };
            // A new filter is built on each call. If no key matched and the text was not a type
            // list, the constructor receives a null array.
            return new SelectionFilter(acTypValAr);
        }
        #region 定义拾取点的方式
        /// <summary>
        /// 需要用户鼠标选取两个点
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <param name="option">option如果是矩形，后续入参需要设置为“矩形”</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]//指示方法不能内联？
        public static bool GetMouse2Point(ref Point2d pt1, ref Point2d pt2, string option = "")
        {
            // The prompt for the first corner comes first, and the second pick depends on its
            // result.
            var Getpt1 = new PromptPointOptions("选择矩形起点");
            // With AllowNone set, pressing Enter ends the prompt with status None instead of
            // asking again. That status is not OK, so the method returns false.
            Getpt1.AllowNone = true;
            // WorkingEditor is the editor that both this prompt and the later drag or second
            // prompt run against.
            var re1 = WorkingEditor.GetPoint(Getpt1);
            // Any status other than OK, whether None or a cancel, returns false before either ref
            // argument is written, so the caller keeps its original values.
            if (re1.Status != PromptStatus.OK)
                return false;
            // pt1 is written at once, so if the second pick fails afterwards, pt1 already holds
            // the new point while the method returns false.
            pt1 = re1.Value.ToPoint2d();
            // Only the exact option "矩形" uses the jig. The default empty string and any other text
            // take the second point prompt.
            if (option == "矩形")
            {
                // The jig gets the first pick as a 3D point, and the second corner is read back
                // from it after dragging.
                var jig = new Rect_FB_Jig(re1.Value);
                // Drag runs the jig until the user accepts or cancels, and its result status
                // decides whether the jig's value may be used.
                var dr = WorkingEditor.Drag(jig);
                // A cancelled or otherwise non-OK drag returns false with pt2 untouched but pt1
                // already set.
                if (dr.Status != PromptStatus.OK)
                    return false;
                // The jig's Value is only read after an OK drag, so an unfinished drag never
                // reaches pt2.
                pt2 = jig.Value.ToPoint2d();
            }
            else
            {
                // This is the non-rectangle path, where the second point is picked with a plain
                // point prompt.
                var pto2 = new PromptPointOptions("选择矩形终点");
                // Enter with no point is allowed here too, and because it yields status None, the
                // method returns false.
                pto2.AllowNone = true;
                // The first pick is used as the base point so the prompt measures from that
                // corner.
                pto2.BasePoint = re1.Value;
                // UseBasePoint makes the editor draw a rubber-band line from the first point to
                // the cursor while the user picks. Without it, the BasePoint set above has no
                // visible effect.
                pto2.UseBasePoint = true;
                // The second pick goes to the same editor as the first.
                var re2 = WorkingEditor.GetPoint(pto2);
                // A non-OK status returns false, leaving pt2 as it was but pt1 already replaced.
                if (re2.Status != PromptStatus.OK)
                    return false;
                // pt2 is written only after an OK second pick, just as in the jig branch.
                pt2 = re2.Value.ToPoint2d();
            }
            // True is returned only when both prompts ended with OK, and then both ref arguments
            // hold the new points.
            return true;
        }
        #endregion
    }
}
