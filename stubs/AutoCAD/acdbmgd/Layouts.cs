// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.DatabaseServices), written from the plug-in's calls:
// layouts and plot settings. Nothing is printed here: the one plot device besides "None" is the stand-in's PDF device,
// whose sheets the plot engine (acmgd) records.
using System.Collections.Specialized;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum PlotType { Window }
    public enum PlotRotation { Degrees000, Degrees090 }

    public class PlotSettings : DBObject
    {
        public PlotSettings(bool modelType) { ModelType = modelType; }
        public bool ModelType { get; }
        public string PlotConfigurationName { get; internal set; } = "None";
        public string CanonicalMediaName { get; internal set; } = "";
        public string CurrentStyleSheet { get; internal set; } = "";
        // what is plotted and how it lies on the sheet (null: the stand-in's layouts plot their whole space unrotated)
        internal PlotType? Type;
        internal Extents2d WindowArea;
        internal PlotRotation Rotation;
        public void CopyFrom(PlotSettings other)
        {
            PlotConfigurationName = other.PlotConfigurationName; CanonicalMediaName = other.CanonicalMediaName; CurrentStyleSheet = other.CurrentStyleSheet;
            Type = other.Type; WindowArea = other.WindowArea; Rotation = other.Rotation;
        }
        /// <summary>How the plot engine records a sheet of these settings: device, paper, style sheet, window and rotation.</summary>
        public override string ToString() => string.Join(", ", new[] { PlotConfigurationName, CanonicalMediaName, CurrentStyleSheet,
            Type == PlotType.Window ? "window " + WindowArea.MinPoint + "-" + WindowArea.MaxPoint : "", Rotation == PlotRotation.Degrees090 ? "rotated 90" : "" }.Where(t => t != ""));
    }

    public class Layout : PlotSettings
    {
        public Layout(bool modelType) : base(modelType) { }
        public string LayoutName { get; set; } = "";
        public ObjectId BlockTableRecordId { get; set; }
        public int TabOrder { get; set; }
    }

    public class LayoutManager
    {
        static readonly LayoutManager current = new LayoutManager();
        public static LayoutManager Current => current;
        public string CurrentLayout { get; set; } = "Model";
        /// <summary>The layout of that name in the working drawing ("Model" is model space); made on first use.</summary>
        public ObjectId GetLayoutId(string name)
        {
            var db = HostApplicationServices.WorkingDatabase;
            var found = db.objects.Values.OfType<Layout>().FirstOrDefault(l => l.LayoutName == name);
            if (found != null) return found.ObjectId;
            bool model = name == "Model";
            var bt = (BlockTable)db.BlockTableId.obj;
            return db.Add(new Layout(model) { LayoutName = name, BlockTableRecordId = bt[model ? BlockTableRecord.ModelSpace : BlockTableRecord.PaperSpace] }, ObjectId.Null);
        }
    }

    public class PlotSettingsValidator
    {
        static readonly PlotSettingsValidator current = new PlotSettingsValidator();
        static readonly string[] media = { "ISO_full_bleed_A4_(297.00_x_210.00_MM)", "ISO_full_bleed_A3_(420.00_x_297.00_MM)", "ISO_full_bleed_A2_(594.00_x_420.00_MM)", "ISO_full_bleed_A1_(841.00_x_594.00_MM)", "ISO_full_bleed_A0_(1189.00_x_841.00_MM)" };
        public static PlotSettingsValidator Current => current;
        static StringCollection Of(params string[] s) { var c = new StringCollection(); c.AddRange(s); return c; }
        public StringCollection GetPlotDeviceList() => Of("None", "DWG To PDF.pc3");
        public StringCollection GetPlotStyleSheetList() => Of("acad.ctb", "monochrome.ctb");
        public void SetPlotConfigurationName(PlotSettings plotSet, string plotDeviceName, string mediaName)
        {
            plotSet.PlotConfigurationName = plotDeviceName;
            if (mediaName != null) plotSet.CanonicalMediaName = mediaName;
        }
        public void SetCanonicalMediaName(PlotSettings plotSet, string mediaName) => plotSet.CanonicalMediaName = mediaName;
        public void SetCurrentStyleSheet(PlotSettings plotSet, string styleSheetName) => plotSet.CurrentStyleSheet = styleSheetName;
        public void SetPlotWindowArea(PlotSettings plotSet, Extents2d window) => plotSet.WindowArea = window;
        public void SetPlotType(PlotSettings plotSet, PlotType plotType) => plotSet.Type = plotType;
        public void SetPlotRotation(PlotSettings plotSet, PlotRotation plotRotation) => plotSet.Rotation = plotRotation;
        public void RefreshLists(PlotSettings plotSet) { }
        public StringCollection GetCanonicalMediaNameList(PlotSettings plotSet) => plotSet.PlotConfigurationName == "None" ? Of() : Of(media);
        public string GetLocaleMediaName(PlotSettings plotSet, string canonicalName) => canonicalName.Replace("_(", " (").Replace('_', ' ');
    }
}
