// The plug-in's tabs on AutoCAD's ribbon (AutoDraw.EJAddRibbon). Showing the ribbon is AutoCAD's own part;
// the plug-in keeps here the tabs and panels it hands to it, in their order.
using System;
using System.Collections.Generic;

namespace CADDraw.Ribbon
{
    public static class SubClass
    {
        private static readonly RibbonControl ribbon = new RibbonControl();

        public static RibbonControl GetRibbonControl()
        {
            return ribbon;
        }
    }

    public class RibbonControl
    {
        public readonly List<RibbonTab> Tabs = new List<RibbonTab>();

        public int Count
        {
            get { return Tabs.Count; }
        }

        // A new tab; one the plug-in added before under the same id is replaced.
        public RibbonTab AddTab(string id)
        {
            Tabs.RemoveAll(t => t.Id == id);
            return new RibbonTab(this, id);
        }
    }

    public class RibbonTab
    {
        private readonly RibbonControl owner;
        public readonly string Id;
        public readonly List<RibbonPanel> Panels = new List<RibbonPanel>();

        internal RibbonTab(RibbonControl owner, string id)
        {
            this.owner = owner;
            Id = id;
        }

        public RibbonPanel AddPanel(int index, string text, string image)
        {
            RibbonPanel panel = new RibbonPanel(text, image);
            Panels.Insert(Math.Max(0, Math.Min(index, Panels.Count)), panel);
            return panel;
        }

        // Puts the tab on the ribbon at the 1-based position.
        public void Add(int position)
        {
            owner.Tabs.Remove(this);
            owner.Tabs.Insert(Math.Max(0, Math.Min(position - 1, owner.Tabs.Count)), this);
        }
    }

    public class RibbonPanel
    {
        public readonly string Text;
        public readonly string Image;

        public RibbonPanel(string text, string image)
        {
            Text = text;
            Image = image;
        }
    }
}
