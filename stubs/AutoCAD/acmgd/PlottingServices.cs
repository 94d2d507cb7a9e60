// Stand-in for the AutoCAD managed API (Autodesk.AutoCAD.PlottingServices), written from the plug-in's calls.
// Plot devices are not rebuilt: the engine records each plotted sheet, with the settings it is plotted with, as a line
// at the command line, and the progress dialog keeps its texts and positions without showing them.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.PlottingServices
{
    public enum ProcessPlotState { NotPlotting = 0, ForegroundPlotting = 1, BackgroundPlotting = 2 }

    public enum MatchingPolicy { MatchEnabled }

    public enum PlotMessageIndex { DialogTitle, CancelJobButtonMessage, CancelSheetButtonMessage, SheetSetProgressCaption, SheetProgressCaption, StatusMsgString }

    public static class PlotFactory
    {
        internal static ProcessPlotState State = ProcessPlotState.NotPlotting;
        public static ProcessPlotState ProcessPlotState => State;
        public static PlotEngine CreatePublishEngine() => new PlotEngine();
    }

    public class PlotInfo
    {
        public ObjectId Layout { get; set; }
        /// <summary>Settings that replace the layout's own for this plot.</summary>
        public PlotSettings OverrideSettings { get; set; }
        internal PlotSettings Settings => OverrideSettings ?? (PlotSettings)Layout.GetObject(OpenMode.ForRead);
    }

    public class PlotInfoValidator
    {
        public MatchingPolicy MediaMatchingPolicy { get; set; }
        /// <summary>Refuses settings whose plot device is not one of the devices there are.</summary>
        public void Validate(PlotInfo info)
        {
            var device = info.Settings.PlotConfigurationName;
            if (!PlotSettingsValidator.Current.GetPlotDeviceList().Contains(device))
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "unknown plot device " + device);
        }
    }

    public class PlotPageInfo { }

    public class PlotProgressDialog : IDisposable
    {
        readonly Dictionary<PlotMessageIndex, string> messages = new Dictionary<PlotMessageIndex, string>();
        public PlotProgressDialog(bool isPreview, int sheetCount, bool showsCancelSheetButton) { }
        public void set_PlotMsgString(PlotMessageIndex index, string value) => messages[index] = value;
        public int LowerPlotProgressRange { get; set; }
        public int UpperPlotProgressRange { get; set; }
        public int PlotProgressPos { get; set; }
        public int LowerSheetProgressRange { get; set; }
        public int UpperSheetProgressRange { get; set; }
        public int SheetProgressPos { get; set; }
        public bool IsVisible { get; set; }
        public void OnBeginPlot() { }
        public void OnBeginSheet() { }
        public void OnEndSheet() { }
        public void OnEndPlot() { }
        public void Dispose() { }
    }

    public class PlotEngine : IDisposable
    {
        string document, file, settings;
        internal PlotEngine() { }
        public void BeginPlot(PlotProgressDialog dialog, object parameters) => PlotFactory.State = ProcessPlotState.ForegroundPlotting;
        public void BeginDocument(PlotInfo plotInfo, string documentName, object parameters, int copies, bool plotToFile, string fileName)
        {
            document = documentName;
            file = plotToFile ? fileName : null;
            settings = plotInfo.Settings.ToString();
        }
        public void BeginPage(PlotPageInfo pageInfo, PlotInfo plotInfo, bool lastPage, object parameters) { }
        public void BeginGenerateGraphics(object parameters) { }
        public void EndGenerateGraphics(object parameters) { }
        public void EndPage(object parameters) => CommandLine.Write("\n[plot] " + document + " (" + settings + ")" + (file != null ? " -> " + file : "") + "\n");
        public void EndDocument(object parameters) { }
        public void EndPlot(object parameters) => PlotFactory.State = ProcessPlotState.NotPlotting;
        public void Dispose() => PlotFactory.State = ProcessPlotState.NotPlotting;
    }
}
