// Stand-in for Xceed.Wpf.AvalonDock.Layout.Serialization.XmlLayoutSerializer: writes a docking
// manager's layout as XML (root element LayoutRoot, an element per pane and for the hidden
// anchorables, an Anchorable element per anchorable with its ContentId, Title and selection) and
// reads it back, reusing the manager's anchorables with the same ContentId (with their content)
// and making new, empty ones for the others.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    /// <summary>
    /// Saves and restores the layout of a docking manager.
    /// </summary>
    public class XmlLayoutSerializer
    {
        public XmlLayoutSerializer(DockingManager manager)
        {
            if (manager == null)
                throw new ArgumentNullException("manager");
            Manager = manager;
        }

        public DockingManager Manager { get; private set; }

        /// <summary>
        /// AvalonDock writes its whole layout tree through XmlSerializer. This stub writes only the
        /// panes with their sides and the hidden anchorables, in its own format, so files written
        /// by one are not read by the other.
        /// </summary>
        public void Serialize(TextWriter writer)
        {
            LayoutRoot layout = Manager.Layout;
            var root = new XElement("LayoutRoot",
                layout.Panes.Select(pane => new XElement("LayoutAnchorablePane",
                    new XAttribute("Side", pane.Side),
                    pane.Children.Select(ToXml))),
                new XElement("Hidden", layout.Hidden.Select(ToXml)));
            new XDocument(root).Save(writer);
        }

        public void Serialize(string fileName)
        {
            using (var writer = new StreamWriter(fileName))
            {
                Serialize(writer);
            }
        }

        public void Deserialize(TextReader reader)
        {
            XElement root = XDocument.Load(reader).Root;
            if (root == null || root.Name != "LayoutRoot")
                throw new InvalidDataException("The layout file has no LayoutRoot element.");
            var existing = Manager.Layout.Descendents().OfType<LayoutAnchorable>()
                .Where(a => a.ContentId != null)
                .GroupBy(a => a.ContentId)
                .ToDictionary(g => g.Key, g => g.First());

            var layout = new LayoutRoot();
            foreach (XElement paneElement in root.Elements("LayoutAnchorablePane"))
            {
                AnchorableShowStrategy side;
                if (!Enum.TryParse((string)paneElement.Attribute("Side"), out side))
                    side = AnchorableShowStrategy.Most;
                LayoutAnchorablePane pane = layout.GetPane(side);
                foreach (XElement element in paneElement.Elements("Anchorable"))
                    pane.Children.Add(FromXml(element, existing));
            }
            XElement hidden = root.Element("Hidden");
            if (hidden != null)
            {
                foreach (XElement element in hidden.Elements("Anchorable"))
                    layout.Hidden.Add(FromXml(element, existing));
            }
            Manager.Layout = layout;
        }

        public void Deserialize(string fileName)
        {
            using (var reader = new StreamReader(fileName))
            {
                Deserialize(reader);
            }
        }

        private static XElement ToXml(LayoutAnchorable anchorable)
        {
            return new XElement("Anchorable",
                new XAttribute("ContentId", anchorable.ContentId ?? string.Empty),
                new XAttribute("Title", anchorable.Title ?? string.Empty),
                new XAttribute("IsSelected", anchorable.IsSelected));
        }

        /// <summary>
        /// AvalonDock lets the host supply content through its LayoutSerializationCallback event,
        /// which this stub lacks. Here an anchorable's content survives only when one with the same
        /// ContentId already exists, and any other anchorable comes back empty.
        /// </summary>
        private static LayoutAnchorable FromXml(XElement element, System.Collections.Generic.Dictionary<string, LayoutAnchorable> existing)
        {
            string contentId = (string)element.Attribute("ContentId");
            LayoutAnchorable anchorable;
            if (contentId == null || !existing.TryGetValue(contentId, out anchorable))
            {
                anchorable = new LayoutAnchorable { ContentId = contentId };
            }
            else
            {
                anchorable.RemoveFromParent();
            }
            anchorable.Title = (string)element.Attribute("Title");
            anchorable.IsSelected = (bool?)element.Attribute("IsSelected") ?? false;
            return anchorable;
        }
    }
}
