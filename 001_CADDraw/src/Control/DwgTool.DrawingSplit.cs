/*
 * Adds drawing commands and panel button handlers to the partial DwgTool control. TuZhiFenGe
 * copies a selected set of entities into a new in-memory Database with WblockCloneObjects, saves
 * it to a .dwg path the user chooses, and can then open it. IsExistsGJFH fills the shared
 * Replace_GJFH dictionary from QM.txt, grouping "a=b" pairs under one-character keys and adding
 * some keys to Key_str. ReplaceSteelBarSymbol rewrites text with those groups, so the groups must
 * be loaded before it runs. PolylineSimplify runs Tools.PolylineOptimize over selected lightweight
 * polylines and commits only when at least one changed.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CADDraw.Control
{
    public partial class DwgTool : UserControl
    {
        [CommandMethod("TuZhiFenGe")]
        public void TuZhiFenGe()
        {
            // With no active document the command returns without prompting.
            if (Tools.WorkingDocument == null) return;
            // 选择图纸
            PromptSelectionOptions options = new PromptSelectionOptions();
            options.MessageForAdding = "请选择需要分割的图纸";
            PromptSelectionResult result = Tools.WorkingEditor.GetSelection(options);
            // A cancelled or empty selection ends the command before any dialog is shown.
            if (result.Status == PromptStatus.OK)
            {
                Database db = Tools.WorkingDatabase;
                // 保存图纸文件
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "图纸文件(*.dwg)|*.dwg";//设置文件类型
                sfd.Title = "图合并另存为";//设置文件保存的标题
                sfd.InitialDirectory = Path.GetDirectoryName(db.Filename);
                var file = Path.GetFileName(db.Filename);
                // Drops the last four characters, which are taken to be ".dwg", so "plan.dwg" is
                // proposed as "plan.环保".
                sfd.FileName = (file.Substring(0, file.Length - 4)) + ".环保";//设置文件名
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        ObjectIdCollection newIds = new ObjectIdCollection(result.Value.GetObjectIds());
                        // db2 is a separate database with no editor document, and the using block
                        // disposes it once it has been saved.
                        using (Database db2 = new Database())
                        {
                            // The new Database starts with its own defaults, so the source's
                            // linetype scale and fill mode are copied to make the saved copy look
                            // the same.
                            db2.Ltscale = db.Ltscale;
                            db2.Fillmode = db.Fillmode;

                            IdMapping idmap = new IdMapping();
                            idmap.DestinationDatabase = db2;
                            // The IdMapping records each source id against its clone.
                            // DuplicateRecordCloning.Ignore keeps any record db2 already has under
                            // the same name instead of replacing it.
                            db.WblockCloneObjects(newIds, db2.CurrentSpaceId, idmap, DuplicateRecordCloning.Ignore, false);

                            // 保存文件
                            db2.SaveAs(sfd.FileName, DwgVersion.Newest);
                        }

                        // Any exception from cloning, saving or opening is caught below and
                        // written to the command line.
                        Tools.WorkingEditor.WriteMessage("图纸分割成功");
                        // 图纸提取完成,打开提取后的图纸
                        if (MessageBox.Show("图纸分割成功,是否打开图纸", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            // Starting a process with the .dwg path as FileName lets the system's
                            // file association decide what opens it.
                            Process w_process = new Process();
                            w_process.StartInfo.FileName = sfd.FileName;
                            w_process.Start();
                            w_process.Dispose();// 释放资源
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // 如果出现异常，输出异常信息
                        Tools.WorkingEditor.WriteMessage("图纸分割失败：" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Both names read and write the same static dictionary, so every DwgTool instance shares
        /// the loaded groups.
        /// </summary>
        public static Dictionary<string, List<string[]>> Replace_GJFH
        {
            get { return DivisionSquareArea_dic_Two; }
            set { DivisionSquareArea_dic_Two = value; }
        }

        public static void IsExistsGJFH()
        {
            // Loading happens only while the dictionary is empty. A missing QM.txt leaves it
            // empty, so the next call tries again.
            if (Replace_GJFH.Count == 0)
            {
                string qm = Path.Combine(Path.GetDirectoryName(typeof(DwgTool).Assembly.Location), "QM.txt"); // the bundle's Contents folder: the one CADDraw.dll is installed in
                if (File.Exists(qm))
                {
                    using (StreamReader streamReader = new StreamReader(qm, Encoding.UTF8))
                    {
                        string text;
                        string key = "";
                        List<string[]> list = new List<string[]>();
                        while ((text = streamReader.ReadLine()) != null)
                        {
                            // Lines shorter than three characters are skipped, including blank
                            // lines.
                            if (text.Length >= 3)
                            {
                                // A "//" header closes the current group by storing it under its
                                // key, then starts a new list.
                                if (text.Substring(0, 2) == "//")
                                {
                                    if (key.Length > 0)
                                    {
                                        // Dictionary.Add throws on a key that already exists, for
                                        // example when two "//0" headers appear.
                                        Replace_GJFH.Add(key, list);
                                    }
                                    // Only "//0" and "//9" name their group. Any other header
                                    // clears the key, so the first following "=" line supplies it.
                                    // For example, "//5" followed by "ab=cd" gives key "a".
                                    if (text[2] == '0' || text[2] == '9')
                                        key = text[2].ToString();
                                    else
                                        key = "";
                                    list = new List<string[]>();
                                }
                                else if (text.Contains("="))
                                {
                                    if (key.Length == 0)
                                    {
                                        key = text[0].ToString();
                                        // Only keys taken from data lines are added to Key_str, so
                                        // the "0" and "9" groups are never picked by the first
                                        // pass of ReplaceSteelBarSymbol.
                                        Key_str += key;
                                    }
                                    // Part [0] is the text to search for and part [1] its
                                    // replacement. Any further parts from extra '=' signs are
                                    // ignored.
                                    list.Add(text.Split('='));
                                }
                            }
                        }
                        streamReader.Close();
                        streamReader.Dispose();
                        // The final group has no header after it, so it is stored here.
                        if (key.Length > 0)
                        {
                            Replace_GJFH.Add(key, list);
                        }
                    }
                }
            }
        }

        public static bool ReplaceSteelBarSymbol(ref string text)
        {
            bool result = false;
            // At most the first ten characters are scanned, and never the last one. For "abc", len
            // is 2, so indices 0 and 1 are checked. Text shorter than three characters returns
            // false unchanged.
            int len = Math.Min(text.Length - 1, 10);
            if (len < 2) return result;
            bool found = false;
            // A character that is in Key_str but whose group has no matching entry does not stop
            // the scan. The first matching entry in the first such group replaces every
            // occurrence, and the scan ends.
            for (int i = 0; i < len && !found; i++)
                if (Key_str.Contains(text[i].ToString()))
                {
                    List<string[]> list_2 = Replace_GJFH[text[i].ToString()];
                    for (int j = 0; j < list_2.Count; j++)
                    {
                        if (text.Contains(list_2[j][0]))
                        {
                            text = text.Replace(list_2[j][0], list_2[j][1]);
                            result = true;
                            found = true;
                            break;
                        }
                    }
                }
            // Group "0" is the fallback and is used only when the first pass made no change. It
            // must exist, or the indexer throws.
            if (!found)
            {
                List<string[]> list = Replace_GJFH["0"];
                for (int i = 0; i < list.Count; i++)
                    if (text.Contains(list[i][0]))
                    {
                        text = text.Replace(list[i][0], list[i][1]);
                        result = true;
                        break;
                    }
            }
            // Group "9" is always applied. Every matching entry is replaced in order, so later
            // entries see the results of earlier ones.
            List<string[]> list_3 = Replace_GJFH["9"];
            for (int i = 0; i < list_3.Count; i++)
                if (text.Contains(list_3[i][0]))
                {
                    text = text.Replace(list_3[i][0], list_3[i][1]);
                    result = true;
                }
            // The result reports whether any pass changed text, which is returned through ref.
            return result;
        }

        private void SplitDrawingButton_Click(object sender, EventArgs e)
        {
            // The trailing space acts as Enter. The command is queued and runs after this handler
            // returns.
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("TuZhiFenGe ", false, false, false);
        }

        [CommandMethod("PolylineSimplify")]
        public void PolylineSimplify()
        {
            string prompt = "请选择需要简化处理的多段线集合";

            {
                // The prompt is also passed to BoBao_ only when CADversion is below 25.
                if (CADDraw.Attributes.EMenu.Current.CADversion < 25) Tools.BoBao_(prompt);
                PromptSelectionOptions options = new PromptSelectionOptions();
                options.MessageForAdding = prompt;
                // The DXF start filter limits the selection to lightweight polylines, so the cast
                // to Polyline below holds.
                PromptSelectionResult result = Tools.WorkingEditor.GetSelection(options, new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "lwpolyline") }));
                if (result.Status == PromptStatus.OK)
                {
                    // 启动事务
                    using (Transaction acTrans = CADDraw.Tool.Tools.WorkingTransaction())
                    {
                        SelectionSet acSSet = result.Value;
                        bool isNeedCommit = false;
                        // 遍历选取多段线集合
                        for (int i = 0; i < acSSet.Count; i++)
                        { //多段线对象
                            ObjectId acId = acSSet[i].ObjectId;
                            //多段线
                            Polyline polyline = acId.GetObject(OpenMode.ForWrite) as Polyline;
                            // 获取多段线信息,修改多段线节点信息
                            if (Tools.PolylineOptimize(polyline)) { isNeedCommit = true; }
                        }
                        // When nothing changed, the transaction is disposed without a commit,
                        // which aborts it.
                        if (isNeedCommit) { acTrans.Commit(); }// 提交修改
                    }
                    // The follow-up command is queued only after a successful selection.
                    CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("只选择车道线4 ", false, false, false);
                }
            }
        }

        private void SelectButton_Click(object sender, EventArgs e)
        {
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("选择 。", false, false, false);
        }

        private void ClearAttributesButton_Click(object sender, EventArgs e)
        {
            CADDraw.Tool.Tools.WorkingDocument.SendStringToExecute("清空所有属性 ", false, false, false);
        }
    }
}
