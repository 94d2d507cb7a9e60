/*
 * Shared helpers for an AutoCAD plug-in: shortcuts to the working database, active document and
 * editor, plus transaction, entity, text style, vector and point helpers built on them. Voice
 * prompts come from BoBao_, which uses the static speechSynthesizer field; UnloadHelpSystem
 * cancels, disposes and clears that field at the end. MakeBrandInfo runs at start-up, reloading
 * settings and printing the program name and version. SaveSettings writes the public properties of
 * several settings singletons to a text file, one property per line. ToEJTable sends a list to
 * another process over a named pipe.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CADDraw.Attributes;
using CADDraw.MoBan;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Speech;
using System.Speech.Synthesis;
using System.Text;

namespace CADDraw.Tool
{
    public static partial class Tools
    {
        /// <summary>
        /// Shared by BoBao_ and UnloadHelpSystem; once UnloadHelpSystem sets it to null, a second
        /// unload returns at its first check.
        /// </summary>
        private static SpeechSynthesizer speechSynthesizer;

        /// <summary>
        /// Win32 SendMessage delivers msg to the window hWnd and waits for the window's result,
        /// which it returns.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        public static Database WorkingDatabase
        {
            get
            {
                return HostApplicationServices.WorkingDatabase;
            }
        }

        /// <summary>
        /// MdiActiveDocument can be null when no drawing is open; MakeBrandInfo guards with ?., but
        /// WorkingEditor does not.
        /// </summary>
        public static Document WorkingDocument
        {
            get
            {
                return Application.DocumentManager.MdiActiveDocument;
            }
        }

        public static Editor WorkingEditor
        {
            get
            {
                return Tool.Tools.WorkingDocument.Editor;
            }
        }

        /// <summary>
        /// The caller owns the returned transaction and must commit it and dispose it, as
        /// AddTextStyle does; disposing without Commit rolls its changes back.
        /// </summary>
        public static Transaction WorkingTransaction()
        {
            return Tool.Tools.WorkingDatabase.TransactionManager.StartTransaction();
        }

        /// <summary>
        /// A null entity returns default(ObjectId) and adds nothing; otherwise the layer is set
        /// before the entity is appended to the record from BlockTools.WorkingBlockTableRecord.
        /// </summary>
        public static ObjectId AddEntity(this Transaction trans, Entity ent, string LayerName = "0")
        {
            if (ent == null)
            {
                return default(ObjectId);
            }
            BlockTableRecord btr = BlockTools.WorkingBlockTableRecord(trans);
            ent.Layer = LayerName;
            ObjectId returnId = btr.AppendEntity(ent);
            // Registering the new entity with the transaction ties it to Commit or rollback like
            // any object opened through that transaction.
            trans.AddNewlyCreatedDBObject(ent, true);
            return returnId;
        }

        public static RegAppTable WorkingRegAppTable
        {
            get
            {
                // GetObject opens through the top transaction, so one must already be running;
                // ForWrite lets callers add application names to the table.
                return CADDraw.Tool.Tools.WorkingDatabase.RegAppTableId.GetObject(OpenMode.ForWrite) as RegAppTable;
            }
        }
        

        public static Matrix3d UCS
        {
            get
            {
                return Tool.Tools.WorkingEditor.CurrentUserCoordinateSystem;
            }
        }

        /// <summary>
        /// The plane always passes through the WCS origin, because transforming a vector ignores
        /// the UCS translation; only the normal follows the UCS Z axis. With an identity UCS the
        /// normal is (0,0,1), the WCS XY plane.
        /// </summary>
        public static Plane Eplane()
        {
            Point3d point = new Point3d(0.0, 0.0, 0.0);
            Vector3d vector = new Vector3d(0.0, 0.0, 1.0);
            vector = vector.TransformBy(CADDraw.Tool.Tools.UCS);
            return new Plane(point, vector);
        }

        /// <summary>
        /// Drops Z; ToPoint2d does the same for points, and the reverse conversions set Z to 0.
        /// </summary>
        internal static Vector2d ToVector2d(this Vector3d a)
        {
            return new Vector2d(a.X, a.Y);
        }

        internal static Vector3d ToVector3d(this Vector2d a)
        {
            return new Vector3d(a.X, a.Y, 0.0);
        }

        internal static Point2d ToPoint2d(this Point3d a)
        {
            return new Point2d(a.X, a.Y);
        }

        internal static Point3d ToPoint3d(this Point2d a)
        {
            return new Point3d(a.X, a.Y, 0.0);
        }

        /// <summary>
        /// Counter-clockwise quarter turn: (1,0) becomes (0,1), and (0,1) becomes (-1,0).
        /// </summary>
        internal static Vector2d RotateLeft90(this Vector2d a)
        {
            return new Vector2d(-a.Y, a.X);
        }

        /// <summary>
        /// Same turn about the Z axis; Z is kept unchanged.
        /// </summary>
        internal static Vector3d RotateLeft90(this Vector3d a)
        {
            return new Vector3d(-a.Y, a.X, a.Z);
        }

        internal static Extents2d ToExtents2d(this Extents3d a)
        {
            // Both corners lose Z, so a 3D box becomes its XY footprint.
            return new Extents2d(CADDraw.Tool.Tools.ToPoint2d(a.MinPoint), CADDraw.Tool.Tools.ToPoint2d(a.MaxPoint));
        }

        /// <summary>
        /// If styleName already exists, its id is returned and its font files are left unchanged.
        /// </summary>
        public static ObjectId AddTextStyle(this Database db, string styleName, string fontFilename, string bigFontFilename)
        {
            Transaction transaction = CADDraw.Tool.Tools.WorkingTransaction();
            ObjectId result;
            try
            {
                TextStyleTable textStyleTable = (TextStyleTable)transaction.GetObject(db.TextStyleTableId, OpenMode.ForRead, false);
                if (!textStyleTable.Has(styleName))
                {
                    TextStyleTableRecord textStyleTableRecord = new TextStyleTableRecord();
                    textStyleTableRecord.Name = styleName;
                    textStyleTableRecord.FileName = fontFilename;
                    textStyleTableRecord.BigFontFileName = bigFontFilename;
                    // The table was opened ForRead, and Add needs write access, so it is upgraded
                    // just for the insert and downgraded afterwards.
                    textStyleTable.UpgradeOpen();
                    textStyleTable.Add(textStyleTableRecord);
                    db.TransactionManager.AddNewlyCreatedDBObject(textStyleTableRecord, true);
                    textStyleTable.DowngradeOpen();
                }
                // The indexer gives the id of either the new or the existing record; without
                // Commit, the new record would be rolled back when the transaction is disposed.
                result = textStyleTable[styleName];
                transaction.Commit();
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Speaks only when EMenu.Current.OpenYY is 0, at volume 70 on the 0–100 scale. Cancelling
        /// pending speech first makes the newest prompt replace earlier ones instead of queueing.
        /// Any exception, including one from a null synthesizer, is caught, and the call then does
        /// nothing.
        /// </summary>
        public static void BoBao_(this string txt)
        {
            try
            {
                if (EMenu.Current.OpenYY == 0)
                {
                    speechSynthesizer.Volume = 70;
                    speechSynthesizer.SpeakAsyncCancelAll();
                    speechSynthesizer.SpeakAsync(txt);
                }
            }
            catch
            {
            }
        }

        // At start: reads the settings back (LoadSettings) and names the plug-in on the command line.
        internal static void MakeBrandInfo()
        {
            LoadSettings();
            // The version shown is the plug-in assembly's own version.
            WorkingDocument?.Editor.WriteMessage("\n" + MuBan.ProgramName + " v" + typeof(Tools).Assembly.GetName().Version + " 已加载。\n");
        }

        // At the end: the voice prompts (BoBao_) stop and their synthesizer is released.
        internal static void UnloadHelpSystem()
        {
            if (speechSynthesizer == null) return;
            speechSynthesizer.SpeakAsyncCancelAll();
            speechSynthesizer.Dispose();
            speechSynthesizer = null;
        }

        /// <summary>
        /// Overwrites, in UTF-8, the file named by ASCEncoding.ibnnlmtQUS(14912). It writes EMenu,
        /// then EQiangMenu, EFaBan, EBan and MuBan, one line per public property: the name, a
        /// separator string, then the value. GetProperties does not guarantee property order, so
        /// line order within each block may vary.
        /// </summary>
        internal static void SaveSettings()
        {
            {
                StreamWriter streamWriter = new StreamWriter(ASCEncoding.ibnnlmtQUS(14912), false, System.Text.Encoding.UTF8);
                try
                {
                    PropertyInfo[] properties = EMenu.Current.GetType().GetProperties();
                    for (int i = 0; i < properties.Length; i++)
                    {
                        PropertyInfo propertyInfo = properties[i];
                        // List-valued properties are read through their typed members and joined
                        // by ListStrToString, since ToString on a list would print only its type
                        // name.
                        if (propertyInfo.Name == ASCEncoding.ibnnlmtQUS(14962))
                        {
                            streamWriter.WriteLine(propertyInfo.Name + ASCEncoding.ibnnlmtQUS(14978) + Tools.ListStrToString(EMenu.Current.WzList));
                        }
                        else if (propertyInfo.Name == ASCEncoding.ibnnlmtQUS(14984))
                        {
                            streamWriter.WriteLine(propertyInfo.Name + ASCEncoding.ibnnlmtQUS(15000) + Tools.ListStrToString(EMenu.Current.PjList));
                        }
                        else if (propertyInfo.Name == ASCEncoding.ibnnlmtQUS(15006))
                        {
                            streamWriter.WriteLine(propertyInfo.Name + ASCEncoding.ibnnlmtQUS(15024) + Tools.ListStrToString(EMenu.Current.BhcList));
                        }
                        else if (propertyInfo.Name == ASCEncoding.ibnnlmtQUS(15030))
                        {
                            // This property's value is written as its ZG and ETextStyle parts
                            // joined by another separator; a null value here throws before the
                            // line is written.
                            ETextStyle_Height eTextStyle_Height = (ETextStyle_Height)propertyInfo.GetValue(EMenu.Current, null);
                            streamWriter.WriteLine(string.Concat(new string[]
                            {
                                propertyInfo.Name,
                                ASCEncoding.ibnnlmtQUS(15038),
                                eTextStyle_Height.ZG,
                                ASCEncoding.ibnnlmtQUS(15044),
                                eTextStyle_Height.ETextStyle
                            }));
                        }
                        else
                        {
                            // Remaining values go through string concatenation, so a null value
                            // leaves nothing after the separator.
                            streamWriter.WriteLine(propertyInfo.Name + ASCEncoding.ibnnlmtQUS(15050) + propertyInfo.GetValue(EMenu.Current, null));
                        }
                    }
                    properties = EQiangMenu.Current.GetType().GetProperties();
                    for (int i = 0; i < properties.Length; i++)
                    {
                        PropertyInfo propertyInfo2 = properties[i];
                        if (propertyInfo2.Name == ASCEncoding.ibnnlmtQUS(15056))
                        {
                            streamWriter.WriteLine(propertyInfo2.Name + ASCEncoding.ibnnlmtQUS(15074) + Tools.ListStrToString(EQiangMenu.Current.SpjList));
                        }
                        else if (propertyInfo2.Name == ASCEncoding.ibnnlmtQUS(15080))
                        {
                            streamWriter.WriteLine(propertyInfo2.Name + ASCEncoding.ibnnlmtQUS(15096) + Tools.ListStrToString(EQiangMenu.Current.LjList));
                        }
                        else if (propertyInfo2.Name == ASCEncoding.ibnnlmtQUS(15102))
                        {
                            streamWriter.WriteLine(propertyInfo2.Name + ASCEncoding.ibnnlmtQUS(15118) + Tools.ListStrToString(EQiangMenu.Current.XcList));
                        }
                        else if (propertyInfo2.Name == ASCEncoding.ibnnlmtQUS(15124))
                        {
                            streamWriter.WriteLine(propertyInfo2.Name + ASCEncoding.ibnnlmtQUS(15140) + Tools.ListStrToString(EQiangMenu.Current.SjList));
                        }
                        else if (propertyInfo2.Name == ASCEncoding.ibnnlmtQUS(15146))
                        {
                            // Dictionary data is flattened with DictionarysToString; EBan's table
                            // below uses DictionaryToString instead.
                            streamWriter.WriteLine(propertyInfo2.Name + ASCEncoding.ibnnlmtQUS(15176) + Tools.DictionarysToString(EQiangMenu.Current.QiangBiaoData));
                        }
                        else
                        {
                            streamWriter.WriteLine(propertyInfo2.Name + ASCEncoding.ibnnlmtQUS(15182) + propertyInfo2.GetValue(EQiangMenu.Current, null));
                        }
                    }
                    properties = EFaBan.Current.GetType().GetProperties();
                    for (int i = 0; i < properties.Length; i++)
                    {
                        PropertyInfo propertyInfo3 = properties[i];
                        if (propertyInfo3.Name == ASCEncoding.ibnnlmtQUS(15188))
                        {
                            streamWriter.WriteLine(propertyInfo3.Name + ASCEncoding.ibnnlmtQUS(15224) + Tools.DictionarysToString(EFaBan.Current.ChengTaiBiaoData));
                        }
                        else
                        {
                            streamWriter.WriteLine(propertyInfo3.Name + ASCEncoding.ibnnlmtQUS(15230) + propertyInfo3.GetValue(EFaBan.Current, null));
                        }
                    }
                    properties = EBan.Current.GetType().GetProperties();
                    for (int i = 0; i < properties.Length; i++)
                    {
                        PropertyInfo propertyInfo4 = properties[i];
                        if (propertyInfo4.Name == ASCEncoding.ibnnlmtQUS(15236))
                        {
                            streamWriter.WriteLine(propertyInfo4.Name + ASCEncoding.ibnnlmtQUS(15264) + Tools.DictionaryToString(EBan.Current.BanTableData));
                        }
                        else
                        {
                            streamWriter.WriteLine(propertyInfo4.Name + ASCEncoding.ibnnlmtQUS(15270) + propertyInfo4.GetValue(EBan.Current, null));
                        }
                    }
                    properties = MuBan.Current.GetType().GetProperties();
                    for (int i = 0; i < properties.Length; i++)
                    {
                        PropertyInfo propertyInfo5 = properties[i];
                        // MuBan properties have no special cases; each is written with its plain
                        // value.
                        streamWriter.WriteLine(propertyInfo5.Name + ASCEncoding.ibnnlmtQUS(15276) + propertyInfo5.GetValue(MuBan.Current, null));
                    }
                    streamWriter.Close();
                }
                finally
                {
                    // If any step throws, the writer is still disposed here, leaving a partly
                    // written file, and the exception propagates.
                    if (streamWriter != null)
                    {
                        streamWriter.Dispose();
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Connects as an output-only pipe client, waiting at most 1000 ms for the server. It sends
        /// the whole list with BinaryFormatter, so every item must be serializable.
        /// WaitForPipeDrain then blocks until the server has read all the bytes. Timeouts and
        /// serialization errors are printed on the command line rather than thrown.
        /// </summary>
        public static void ToEJTable(IList inout_arrL)
        {
            try
            {
                using (NamedPipeClientStream namedPipeClientStream = new NamedPipeClientStream(ASCEncoding.ibnnlmtQUS(14888), ASCEncoding.ibnnlmtQUS(14894), PipeDirection.Out, PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Impersonation))
                {
                    namedPipeClientStream.Connect(1000);
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(namedPipeClientStream, inout_arrL);
                    namedPipeClientStream.WaitForPipeDrain();
                }
            }
            catch (System.Exception ex)
            {
                Tool.Tools.WorkingEditor.WriteMessage(ex.Message);
            }
        }
    }
}
