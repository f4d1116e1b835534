// Stand-in for the Telerik Reporting XML serializer, which is not available here: reads a report definition file
// (root element Report with a Name; each element in an Items element is an item, its own Items nest further)
// into a Report; SubReport elements become SubReport items, all others plain items. Other content is not read.
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Telerik.Reporting.XmlSerialization
{
    public class ReportXmlSerializer
    {
        public object Deserialize(XmlReader reader)
        {
            XElement root = XElement.Load(reader);
            Report report = new Report();
            report.Name = (string)root.Attribute("Name");
            ReadItems(root, report);
            return report;
        }

        private static void ReadItems(XElement element, ReportItemBase parent)
        {
            foreach (XElement child in element.Elements().Where(e => e.Name.LocalName == "Items").Elements())
            {
                ReportItemBase item = child.Name.LocalName == "SubReport" ? new SubReport() : new ReportItemBase();
                item.Name = (string)child.Attribute("Name");
                parent.Items.Add(item);
                ReadItems(child, item);
            }
        }
    }
}
