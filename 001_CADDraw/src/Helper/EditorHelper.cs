/*
 * Wraps the editor of the AutoCAD document active at construction, offering entity selection, a
 * single typed pick, command-line messages and a one-sheet plot to file. The constructor captures
 * the document and its editor once. SelectEntities and SetPlot report their outcome through
 * ShowMessage. Getinfo builds a PlotInfo for the current layout, which is then meant to be passed
 * to SetPlot.
 */
using System;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.PlottingServices;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace CADDraw.Helper
{
    class EditorHelper
    { private Document doc;
		/// <summary>
		/// Setting this changes the document used by SelectType, Getinfo and SetPlot, while the
		/// other methods keep the editor captured in the constructor.
		/// </summary>
		public Document ActiveDocument
		{
			get { return doc; }
			set { this.doc = value; }
		}
		private Editor editor;
		
        public EditorHelper()
        {
			 doc=Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;editor=doc.Editor;
		 }
    
      /// <summary>
      /// Type codes: "g" prompts the user, "a" selects all, "cp", "f" and "wp" use every point in
      /// Points, "c" and "w" use the first two points as corners, and "p" takes the previous
      /// selection without the filter. Any other code returns null without prompting.
      /// </summary>
      public SelectionSet SelectEntities(string type, Point3dCollection Points, TypedValue[] FilterList)
        {
			SelectionFilter SelFilter = null;

            // A null FilterList leaves the filter null, so nothing is filtered out.
            if (FilterList != null) SelFilter = new SelectionFilter(FilterList);

            PromptSelectionResult psr;
            if (type == "g")
                psr = editor.GetSelection(SelFilter);
            else if (type == "a")
                psr = editor.SelectAll(SelFilter);
            else if (type == "cp")
                psr = editor.SelectCrossingPolygon(Points, SelFilter);
            else if (type == "f")
                psr = editor.SelectFence(Points, SelFilter);
            else if (type == "wp")
                psr = editor.SelectWindowPolygon(Points, SelFilter);
            else if (type == "c")
            {
				// Points must hold at least two points for "c" and "w".
				Point3d sp=Points[0],ep=Points[1];
                psr = editor.SelectCrossingWindow(sp, ep, SelFilter);
            }
            else if (type == "w")
				{Point3d sp=Points[0],ep=Points[1];psr = editor.SelectWindow( sp, ep, SelFilter);}
            else if (type == "p") psr = editor.SelectPrevious();
            else return null;

            // Any status other than OK, such as a cancel, gives a message and returns null instead
            // of an empty set.
            if (psr.Status == PromptStatus.OK)
            {
                SelectionSet sset = psr.Value;
                ShowMessage("已拾取实体" + sset.Count + "个！");
                return sset;
			}
			else {ShowMessage("操作取消！");return null;}
		}
      /// <summary>
      /// Passing true to AddAllowedClass accepts only that exact class, not its subclasses. The
      /// ObjectId is returned without checking the prompt status, so callers must check it
      /// themselves.
      /// </summary>
      public ObjectId SelectType(string Message,Type SelectType)
        {
                PromptEntityOptions SelEntOpts = new PromptEntityOptions(Message);
                if (SelectType != null)
                {
                    SelEntOpts.SetRejectMessage("--只能选择" + SelectType.ToString() + "类型的实体");
                    SelEntOpts.AddAllowedClass(SelectType, true);
                }
				PromptEntityResult PER = doc.Editor.GetEntity(SelEntOpts);
                return PER.ObjectId;
		}

        public  void ShowMessage(String message)
        {
            editor.WriteMessage( message );
        }
        /// <summary>
        /// 当前布局按打印机、图纸、打印样式、窗口范围和横竖版生成打印信息
        /// </summary>
        public PlotInfo Getinfo(string device, string paper, string style, Extents2d window, bool landscape, bool infoonly)
        {
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                Layout layout = tr.GetObject(LayoutManager.Current.GetLayoutId(LayoutManager.Current.CurrentLayout), OpenMode.ForRead) as Layout;
                // The settings are copied into a new PlotSettings object, so the overrides below
                // apply to this plot and the read-only layout keeps its own settings.
                PlotSettings ps = new PlotSettings(layout.ModelType);
                ps.CopyFrom(layout);
                PlotSettingsValidator psv = PlotSettingsValidator.Current;
                psv.SetPlotConfigurationName(ps, device, null);
                // RefreshLists runs after the device is set, so the media list below comes from
                // that device.
                psv.RefreshLists(ps);
                // Paper is matched on the localized name and stored as the canonical name. If no
                // name matches, the media copied from the layout is kept.
                foreach (string media in psv.GetCanonicalMediaNameList(ps))
                    if (psv.GetLocaleMediaName(ps, media) == paper) psv.SetCanonicalMediaName(ps, media);
                psv.SetPlotWindowArea(ps, window);
                psv.SetPlotType(ps, PlotType.Window);
                psv.SetCurrentStyleSheet(ps, style);
                psv.SetPlotRotation(ps, landscape ? PlotRotation.Degrees090 : PlotRotation.Degrees000);
                PlotInfo info = new PlotInfo { Layout = layout.ObjectId, OverrideSettings = ps };
                // With infoonly the settings are returned unvalidated. Otherwise media matching is
                // enabled during validation.
                if (!infoonly)
                    new PlotInfoValidator { MediaMatchingPolicy = MatchingPolicy.MatchEnabled }.Validate(info);
                tr.Commit();
                return info;
            }
        }
        /// <summary>
        /// Forces foreground plotting, then plots one copy of one page to the file named by lsmc.
        /// Returns false with a message if PInfo is null or another plot is already in progress.
        /// </summary>
        public bool SetPlot(PlotInfo PInfo, string lsmc)
        {
            Application.SetSystemVariable("BACKGROUNDPLOT", 0);
            if ((PInfo != null) && (PlotFactory.ProcessPlotState == ProcessPlotState.NotPlotting))
            {
                using (PlotEngine PlotEngin = PlotFactory.CreatePublishEngine())
                {
                    using (PlotProgressDialog PPDia = new PlotProgressDialog(false, 1, true))
                    {
                        PPDia.set_PlotMsgString(PlotMessageIndex.DialogTitle, "正在批量打印");
                        PPDia.set_PlotMsgString(PlotMessageIndex.CancelJobButtonMessage, "取消打印作业");
                        PPDia.set_PlotMsgString(PlotMessageIndex.CancelSheetButtonMessage, "取消后台打印");
                        PPDia.set_PlotMsgString(PlotMessageIndex.SheetSetProgressCaption, "打印任务进度");
                        PPDia.set_PlotMsgString(PlotMessageIndex.SheetProgressCaption, "图纸页进度");
                        PPDia.LowerPlotProgressRange = 0;
                        PPDia.UpperPlotProgressRange = 100;
                        PPDia.PlotProgressPos = 0;

                        // Progress and engine calls nest in strict order: plot, document, sheet,
                        // page. Each End call mirrors its Begin in reverse, and the engine needs
                        // this sequence.
                        PPDia.OnBeginPlot();
                        PPDia.IsVisible = true;
                        PlotEngin.BeginPlot(PPDia, null);
                        PlotEngin.BeginDocument(PInfo, doc.Name, null, 1, true, lsmc);
                        PPDia.set_PlotMsgString(PlotMessageIndex.StatusMsgString, "PlotMySelf" + doc.Name);
                        PPDia.OnBeginSheet();
                        PPDia.LowerSheetProgressRange = 0;
                        PPDia.UpperSheetProgressRange = 100;
                        PPDia.SheetProgressPos = 0;

                        PlotPageInfo PageInfo = new PlotPageInfo();
                        // The true argument marks this page as the last, so the document holds
                        // exactly one page.
                        PlotEngin.BeginPage(PageInfo, PInfo, true, null);
                        // Graphics for the page are produced between these two calls, with no
                        // extra parameters.
                        PlotEngin.BeginGenerateGraphics(null);
                        PlotEngin.EndGenerateGraphics(null);
                        PlotEngin.EndPage(null);

                        PPDia.SheetProgressPos = 100;
                        PPDia.OnEndSheet();
                        PlotEngin.EndDocument(null);
                        PPDia.PlotProgressPos = 100;
                        PPDia.OnEndPlot();
                        PlotEngin.EndPlot(null);

                       ShowMessage("完成打印给" + lsmc + "！");
                        return true;
                    }
                }
            }
            ShowMessage("对" + lsmc + "操作失败，打印机在忙！");
            return false;
        }
    }
}
