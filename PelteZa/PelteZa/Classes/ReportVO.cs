/*
 * Holds a report's HTML, numeric id, grid-format string and list of ReportTableVO tables, and
 * defines a Telerik code-based field that renders "Page X of Y" text. The field registers itself
 * with CodeBasedFieldFactory under the NUMPAGES type from its static constructor. It takes its
 * page total from a static property that callers set beforehand; otherwise the total shows as 0.
 */
using System;
using System.Collections.Generic;
using System.Web;
using MineRo.Utility;
using MineRo.Classes;
using System.Linq.Expressions;
using System.Xml.Linq;
using System.Drawing;
using MineRo.SqlExec;
using MineRo.DataBase;
using Telerik.Windows.Documents;
using MineRo.Model;


using Telerik.Windows.Documents.Model;

using Telerik.Windows.Documents.FormatProviders.Xaml;
using Telerik.Windows.Documents.FormatProviders.Pdf;



using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.DocumentStructure;



using System.Dynamic;


namespace PelteZa.Classes
{
    /// <summary>
    /// A plain holder filled by callers; it does no validation, so any property may be null or
    /// zero.
    /// </summary>
    public class ReportVO
    {

        private String _html;
        private int _reportID;
        private String _isGridFormat;
        /// <summary>
        /// Initialized at construction, so GetRepTables never returns null.
        /// </summary>
        private List<ReportTableVO> lstTable = new List<ReportTableVO>();

        /// <summary>
        /// constructor 
        /// </summary>
        public ReportVO()
        {

        }

        /// <summary>
        /// Get/Set html
        /// </summary>
        public string HTML
        {
            get
            {
                return _html;
            }
            set
            {
                _html = value;
            }
        }


        /// <summary>
        /// Get/Set report id
        /// </summary>
        public int ReportID
        {
            get
            {
                return _reportID;
            }
            set
            {
                _reportID = value;
            }
        }

        /// <summary>
        /// Get/Set grid format
        /// </summary>
        public string IsGridFormat
        {
            get
            {
                return _isGridFormat;
            }
            set
            {
                _isGridFormat = value;
            }
        }


        /// <summary>
        /// Get report table
        /// </summary>
        /// <returns></returns>
        public List<ReportTableVO> GetRepTables()
        {
            // Returns the internal list itself, so any changes the caller makes show up in this
            // object.
            return lstTable;
        }

        /// <summary>
        /// Add tables
        /// </summary>
        /// <param name="table"></param>
        public void AddTables(ReportTableVO table)
        {
            // Accepts duplicates and null, and keeps the order in which tables are added.
            lstTable.Add(table);
        }
    }


    public class PagesNumberField : CodeBasedField
    {
        public static readonly string FieldType;

        /// <summary>
        /// Runs once before the type is first used, registering a factory so that documents
        /// containing NUMPAGES fields create PagesNumberField instances.
        /// </summary>
        static PagesNumberField()
        {
            PagesNumberField.FieldType = "NUMPAGES";
            CodeBasedFieldFactory.RegisterFieldType(PagesNumberField.FieldType, () => new PagesNumberField());
        }

        /// <summary>
        /// Reads the page number from the section layout box found at point (400, 500) of the
        /// document; with no document, the page number stays 0. For example, page 2 with TotalPages
        /// set to 5 yields "Page 2 of 5".
        /// </summary>
        protected override DocumentFragment GetResultFragment()
        {
            int pageNumber = 0;
            int pages = 0;
            if (this.Document != null)
            {
                DocumentPosition position = new DocumentPosition(this.Document);
                Telerik.Windows.Documents.Model.PointF hitTestPoint = new Telerik.Windows.Documents.Model.PointF(400, 500);
                hitTestPoint.X = 400;
                hitTestPoint.Y = 500;
                position.SetPosition(hitTestPoint);
                SectionLayoutBox currentSectionBox = position.GetCurrentSectionBox();
                pageNumber = currentSectionBox.PageNumber;
                pages = DocumentStructureCollection.GetChildrenCount(this.Document.DocumentLayoutBox);
            }
            string str = "Page " + pageNumber + " of " + TotalPages;
            return this.CreateFragmentFromText(str);
        }

        public override string FieldTypeName
        {
            get { return PagesNumberField.FieldType; }
        }

        /// <summary>
        /// Static, so a single value is shared by every instance and thread; it defaults to 0 until
        /// set.
        /// </summary>
        public static int TotalPages { get; set; }
        /// <summary>
        /// Returns a new, unconfigured PagesNumberField on each call.
        /// </summary>
        public override Field CreateInstance()
        {
            return new PagesNumberField();
        }
    }
}
