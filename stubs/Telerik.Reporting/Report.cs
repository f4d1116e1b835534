// Stand-in for the Telerik Reporting report model, which is not available here: a report is a tree of named items
// (read from a report definition file by ReportXmlSerializer) with a DataSource; SubReport items hold the report
// they show through a ReportSource.
using System;
using System.Collections.Generic;

namespace Telerik.Reporting
{
    public interface IReportDocument
    {
    }

    public class ReportItemBase
    {
        private readonly ItemCollection items = new ItemCollection();

        public string Name { get; set; }

        public ItemCollection Items
        {
            get { return items; }
        }

        public class ItemCollection : List<ReportItemBase>
        {
            /// <summary>
            /// The items of the given type, in document order; with recursive also those nested in the items.
            /// </summary>
            public ReportItemBase[] Find(Type type, bool recursive)
            {
                List<ReportItemBase> found = new List<ReportItemBase>();
                Find(type, recursive, found);
                return found.ToArray();
            }

            private void Find(Type type, bool recursive, List<ReportItemBase> found)
            {
                foreach (ReportItemBase item in this)
                {
                    if (type.IsInstanceOfType(item))
                    {
                        found.Add(item);
                    }
                    if (recursive)
                    {
                        item.Items.Find(type, true, found);
                    }
                }
            }
        }
    }

    public class Report : ReportItemBase, IReportDocument
    {
        public object DataSource { get; set; }

        public static implicit operator ReportSource(Report report)
        {
            InstanceReportSource source = new InstanceReportSource();
            source.ReportDocument = report;
            return source;
        }
    }

    public class SubReport : ReportItemBase
    {
        public ReportSource ReportSource { get; set; }
    }

    public abstract class ReportSource
    {
    }

    public class InstanceReportSource : ReportSource
    {
        public IReportDocument ReportDocument { get; set; }
    }
}
