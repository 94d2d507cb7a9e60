/*
 * Keeps the data of one drawn item (a start point, a line vector, a label and a set of numeric and
 * string settings) and stores it as extended data on an AutoCAD block reference. The constructor
 * decodes that data by its layout version, and SaveXData writes the current layout that
 * Data2ShuiPingJing reads back. To draw the item, BuildBlock creates a block definition placed
 * relative to Spt and records it in BlockDefId. AddIdAttribute and InsertBlock both work on that
 * BlockDefId, so they need BuildBlock to have run first. InsertBlock places a reference at Spt and
 * keeps its id in BlockRefId for UpdateXData.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CADDraw.Attributes;
using CADDraw.Tool;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CADDraw.Shape
{
    public partial class Q_SPJ : ShapeBase
    {        
        /// <summary>
        /// Sets defaults first so a skipped or failed read still leaves usable values, then reads
        /// xData, whose index 2 holds the layout version. Versions above 3 use the layout SaveXData
        /// writes; versions 3 and below use an older layout with different indices. Any cast or
        /// parse error is caught and only its message is printed, leaving the fields read so far.
        /// </summary>
        public Q_SPJ(BlockReference br, TypedValue[] xData)
        {
            CurrentVersion = 4;
            BlockRefId = ObjectId.Null;
            BlockDefId = ObjectId.Null;
            SpjIns = "";
            SpjOut = "";
            SpjMid = "";
            ZG = EMenu.Current.ZG.ZG;
            // Fallback values for SetZG; entries 1 and 2 stay 200 when ZG does not have exactly
            // three comma-separated parts.
            ZgValues = new int[3] { 200, 200, 200 };
            StartSideA = 1;
            EndSideA = 1;
            StartSideB = -1;
            EndSideB = -1;
            LiJinList = new List<Q_LiJin>();
            Remark = "";
            Multiple = 1;
            try
            {
                BlockRef = br;
                // xData[0] is the application name and xData[1] the shape type, as SaveXData
                // writes them.
                Version = (short)xData[2].Value;
                if (Version > 3)
                {
                    // Data newer than CurrentVersion is not decoded at all, so every field keeps
                    // the defaults set above.
                    if (Version > CurrentVersion)
                    {
                        // WarnCount is static, so across all instances the dialog appears at most
                        // three times per process.
                        if (WarnCount < 3)
                        {
                            MessageBox.Show(@"注意:该文件的墙洞信息的CAD程序版本高于当前程序版本,
打开该墙洞，可能会导致数据错误。
如果错误，请获取最新版本程序。", @"警告",
    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            WarnCount++;
                        }
                    }
                    else
                    {
                        Data2ShuiPingJing(br, xData);
                    }
                }
                else
                {
                    // Older layout: the line vector is stored as a point and the block position is
                    // the start, so Ept = Position + vector; e.g. position (100,0,0) and stored
                    // (0,500,0) give Ept (100,500,0).
                    Spt = (Point3d)xData[3].Value;
                    LineVector = new Vector3d(Spt.X, Spt.Y, Spt.Z);
                    Spt = br.Position;
                    Ept = Spt.Add(LineVector);
                    SPJzb = (int)xData[4].Value;
                    Number = (string)xData[5].Value;
                    SpjIns = (string)xData[6].Value;
                    SpjOut = (string)xData[7].Value;
                    SpjMid = (string)xData[8].Value;
                    Qianghou = (int)xData[9].Value;
                    Pianyi = (int)xData[10].Value;
                    Bhc = (int)xData[11].Value;
                    Paishu = (short)xData[12].Value;
                    CengGao = (int)xData[13].Value;
                    LaGou = (string)xData[14].Value;
                    WGFS = (short)xData[15].Value;
                    // Indices 16 to 20 are not read in this layout.
                    Point3d a = (Point3d)xData[21].Value;
                    TextVec = new Vector3d(a.X, a.Y, a.Z);
                    CeBhc = (int)xData[22].Value;
                    // ZG is stored only from version 2 on; version 1 data takes the menu's current
                    // value.
                    if (Version>1)
                    {
                        ZG= (string)xData[23].Value;
                    }
                    else
                    {
                        ZG = EMenu.Current.ZG.ZG;
                    }                    
                    SetZG();
                }
            }
            catch(Exception eee)
            {
                Tools.WorkingEditor.WriteMessage(eee.Message);
            }                 
        }
        /// <summary>
        /// Fills the geometry from the S1 segment of a and the other settings from the current
        /// menu, with '%' and '$' stripped from the number text. SetZG at the end parses whatever
        /// ZG already holds.
        /// </summary>
        private void LoadMenuDefaults(QiangInfo a)
        {
            Spt = Tools.ToPoint3d(a.S1.StartPoint);
            Ept = Tools.ToPoint3d(a.S1.EndPoint);
            LineVector = Ept - Spt;
            Number = EQiangMenu.Current.SPJ_Number.Replace("%", "").Replace("$", "");
            Pianyi = EQiangMenu.Current.QT_ShuiPingJinOffset;
            Bhc = EQiangMenu.Current.SPJ_DuanBHC;
            CeBhc = EQiangMenu.Current.SPJ_DuanCEBHC;
            Paishu = EQiangMenu.Current.SPJ_PaiShu;
            LaGou = EQiangMenu.Current.SPJ_LaGou;
            SPJzb = EQiangMenu.Current.SPJ_ShuiPingJinZB;
            SetZG();
        }
        /// <summary>
        /// Replaces the reference's extended data with the current field values. BlockRef is opened
        /// for write from BlockRefId only when it is null, so BlockRefId must then name a reference
        /// reachable through transaction a.
        /// </summary>
        internal void UpdateXData(Autodesk.AutoCAD.DatabaseServices.Transaction a)
        {
            if (BlockRef == null)
            {
                BlockRef = a.GetObject(BlockRefId, OpenMode.ForWrite) as BlockReference;
            }
            List<TypedValue> list = new List<TypedValue>();
            SaveXData(list);
            ResultBuffer xData = new ResultBuffer(list.ToArray());
            BlockRef.XData = xData;
        }
        /// <summary>
        /// Appends the layout read by Data2ShuiPingJing: 0 app name, 1 shape type 3, 2 version, 3
        /// line vector and 4 text vector as points, 5–8 strings, 9–13 integers, 14 Paishu, 15
        /// LaGou, 16 WGFS, 17 ZG, 18 Pianyi. Any change to this order must be mirrored there, since
        /// its fixed-index casts would otherwise throw or misread.
        /// </summary>
        public void SaveXData(List<TypedValue> bs)
        {
            ShapeType = 3;
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, AutoDraw.AppName));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, ShapeType));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, CurrentVersion));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataXCoordinate, new Point3d(LineVector.X, LineVector.Y, LineVector.Z)));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataXCoordinate, new Point3d(TextVec.X, TextVec.Y, TextVec.Z)));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, Number));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, SpjIns));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, SpjOut));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, SpjMid));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, CengGao));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, SPJzb));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, Qianghou));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, Bhc));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, CeBhc));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, Paishu));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, LaGou));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger16, WGFS));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, ZG));
            bs.Add(new TypedValue((int)DxfCode.ExtendedDataInteger32, Pianyi));
        }
        /// <summary>
        /// Reads the layout written by SaveXData; the stored vector is added to the block position
        /// to get Ept.
        /// </summary>
        private void Data2ShuiPingJing(BlockReference a, TypedValue[] b)
        {
            Spt = (Point3d)b[3].Value;
            LineVector = new Vector3d(Spt.X, Spt.Y, Spt.Z);
            Spt = a.Position;
            Ept = Spt.Add(LineVector);
            Point3d point3d = (Point3d)b[4].Value;
            TextVec = new Vector3d(point3d.X, point3d.Y, point3d.Z);
            Number = (string)b[5].Value;
            SpjIns = (string)b[6].Value;
            SpjOut = (string)b[7].Value;
            SpjMid = (string)b[8].Value;
            CengGao = (int)b[9].Value;
            SPJzb = (int)b[10].Value;
            Qianghou = (int)b[11].Value;
            Bhc = (int)b[12].Value;
            CeBhc = (int)b[13].Value;
            Paishu = (short)b[14].Value;
            LaGou = (string)b[15].Value;
            WGFS = (short)b[16].Value;
            ZG = (string)b[17].Value;
            // SetZG runs before Pianyi is read, so a ZG that fails to parse leaves Pianyi at its
            // previous value once the constructor catches the exception.
            SetZG();
            Pianyi = (int)b[18].Value;
        }
        /// <summary>
        /// Parses ZG as comma-separated integers into ZgValues, raising any value below 1 to 1. The
        /// second and third entries are set only with exactly three parts; e.g. "0,350,-5" gives
        /// {1,350,1}, while "300" gives {300,200,200} with the constructor defaults. A non-integer
        /// part throws FormatException.
        /// </summary>
        private void SetZG()
        {
            string[] array = ZG.Split(',');
            ZgValues[0] = ((int.Parse(array[0]) > 1) ? int.Parse(array[0]) : 1);
            if (array.Length == 3)
            {
                ZgValues[1] = ((int.Parse(array[1]) > 1) ? int.Parse(array[1]) : 1);
                ZgValues[2] = ((int.Parse(array[2]) > 1) ? int.Parse(array[2]) : 1);
            }
        }
        /// <summary>
        /// Builds a block definition from the label at a, the line of b, and the lines of d and e
        /// when given. Every entity is shifted by -Spt so the definition's origin is the start
        /// point; InsertBlock places the reference at Spt, restoring world positions. Colour index
        /// 0 is ByBlock, so the lines take the reference's colour.
        /// </summary>
        private void BuildBlock(Point3d a, SteelShape b, SteelShape d, SteelShape e = null)
        {
            DBText texts = CreateNumberText(Number, a, LineVector);
            Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction();
            try
            {
                BlockTools.WorkingBlockTable(transaction);

                List<Entity> list = new List<Entity>();
                Line line = b.GetLine(newLine: false, -2);
                line.TransformBy(Matrix3d.Displacement(-Spt.GetAsVector()));
                line.ColorIndex = 0;
                list.Add(line);
                if (d != null)
                {
                    Line line2 = d.GetLine(newLine: false, -2);
                    line2.TransformBy(Matrix3d.Displacement(-Spt.GetAsVector()));
                    line2.ColorIndex = 0;
                    list.Add(line2);
                }
                if (e != null)
                {
                    Line line3 = e.GetLine(newLine: false, -2);
                    line3.TransformBy(Matrix3d.Displacement(-Spt.GetAsVector()));
                    line3.ColorIndex = 0;
                    list.Add(line3);
                }
                texts.TransformBy(Matrix3d.Displacement(-Spt.GetAsVector()));
                list.Add(texts);
                BlockDefId = BlockTools.AddBlockTableRecord(Tools.WorkingDatabase, transaction, list);
                transaction.Commit();
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }
        }        
        /// <summary>
        /// Builds a centred label whose height is the first ZG entry (1 if not positive) and whose
        /// rotation follows b but does not read upside down.
        /// </summary>
        private DBText CreateNumberText(string str, Point3d a, Vector3d b)
        {
            DBText dBText = new DBText();
            dBText.TextString = str;
            int num = int.Parse(ZG.Split(',')[0]);
            dBText.Height = ((num <= 0) ? 1 : num);
            dBText.Position = a;
            dBText.ColorIndex = 1;
            dBText.VerticalMode = TextVerticalMode.TextVerticalMid;
            dBText.HorizontalMode = TextHorizontalMode.TextMid;
            dBText.AlignmentPoint = dBText.Position;
            int num2 = 1;
            // GetAngleTo returns a value from 0 to π, so the sign is restored below from b.Y.
            double angleTo = b.GetAngleTo(Vector3d.XAxis);
            // Vectors pointing left are reversed, and the 0.1 rad margin around π/2 makes
            // near-vertical vectors end up pointing up. E.g. (-1,0) has angle π and becomes (1,0),
            // rotation 0; (0,-1) has angle π/2 > π/2-0.1 and becomes (0,1), rotation π/2.
            if (angleTo > 1.5707963267948966 + ((b.Y > 0.0) ? 0.1 : (-0.1)))
            {
                b = b.Negate();
            }
            // A downward vector gets a negative rotation, e.g. (1,-1) gives -π/4.
            if ((0.0 - b.Y) > 0.0)
            {
                num2 = -1;
            }
            dBText.Rotation = b.GetAngleTo(Vector3d.XAxis) * (double)num2;
            return dBText;
        }        
        /// <summary>
        /// Adds an invisible attribute tagged ID, default value "0", to the definition in
        /// BlockDefId, which BuildBlock sets.
        /// </summary>
        internal void AddIdAttribute()
        {
            Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction();
            try
            {
                AttributeDefinition attributeDefinition = new AttributeDefinition(Point3d.Origin, "ID", "ID", "0", ObjectId.Null);
                attributeDefinition.Height = 0.15;
                attributeDefinition.HorizontalMode = TextHorizontalMode.TextCenter;
                attributeDefinition.VerticalMode = TextVerticalMode.TextVerticalMid;
                attributeDefinition.Invisible = true;
                BlockTools.AddAttsToBlock(BlockDefId, new AttributeDefinition[1] { attributeDefinition });
                transaction.Commit();
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }
        }
        /// <summary>
        /// Inserts a reference to BlockDefId at Spt in the current space on layer
        /// AutoDraw.LayerName_QiangSPJ, carrying the extended data from SaveXData, and records its
        /// id in BlockRefId.
        /// </summary>
        internal void InsertBlock()
        {
            Autodesk.AutoCAD.DatabaseServices.Transaction transaction = Tools.WorkingTransaction();
            try
            {
                ObjectId currentSpaceId = Tools.WorkingDatabase.CurrentSpaceId;
                ResultBuffer xData = null;
                List<TypedValue> list = new List<TypedValue>();
                SaveXData(list);
                xData = new ResultBuffer(list.ToArray());
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // The [号] entry takes the menu's number text with '%' and '$' stripped, not the
                // Number field.
                dictionary.Add("[号]", EQiangMenu.Current.SPJ_Number.Replace("%", "").Replace("$", ""));
                BlockRefId = BlockTools.InsertBlockReference(currentSpaceId, transaction, AutoDraw.LayerName_QiangSPJ, BlockDefId, Spt, xData, dictionary);
                // UpdateXData writes the extended data again. It opens the new reference from
                // BlockRefId only if BlockRef is null; otherwise it writes to the BlockRef already
                // held.
                UpdateXData(transaction);
                transaction.Commit();
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }
        }

        /// <summary>
        /// Layout version written by SaveXData and the highest one the constructor decodes.
        /// </summary>
        private int CurrentVersion;
        internal ObjectId BlockRefId;
        internal BlockReference BlockRef;
        internal ObjectId BlockDefId;
        public Point3d Spt;
        internal Vector3d LineVector;
        internal Point3d Ept;
        public Vector3d TextVec;
        public string Number;
        public string SpjIns;
        public string SpjOut;
        public string SpjMid;
        public int CengGao;
        public int SPJzb;
        public int Qianghou;
        public int Bhc;
        public int CeBhc;
        public int Paishu;
        public string LaGou;
        public int WGFS;
        public string ZG;
        public int Pianyi;
        /// <summary>
        /// Three values parsed from ZG by SetZG, each at least 1.
        /// </summary>
        internal int[] ZgValues;
        internal short StartSideA;
        internal short EndSideA;
        internal short StartSideB;
        internal short EndSideB;
        internal List<Q_LiJin> LiJinList;
        internal int Index;
        internal string Remark;
        internal int ExtraCount;
        internal double Ratio;
        internal int Multiple;
        // Sort keys of the wall-opening table export (CADPlugin1 QiangJiSuan).
        internal int Level;
        internal int Block_BASECOLOR;
        internal double FloorArea;
        /// <summary>
        /// Shared by all instances to cap the newer-version warning at three dialogs.
        /// </summary>
        private static int WarnCount = 0;
        public static int UXGWGCD = 0;
    }
}
