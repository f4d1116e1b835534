// Stand-in for Telerik UI for WPF (Telerik.Windows.Documents.Model): declarations only, members throw
// NotSupportedException, WPF does not run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Documents.Layout;

namespace Telerik.Windows.Documents.Model
{
    public abstract partial class DocumentElement
    {
        public DocumentElement Parent { get => throw StandIn.Fail(); }
        public DocumentElementCollection Children { get => throw StandIn.Fail(); }
        public DocumentElement CreateDeepCopy() { throw StandIn.Fail(); }
        public IEnumerable<T> EnumerateChildrenOfType<T>() where T : DocumentElement { throw StandIn.Fail(); }
    }

    public partial class DocumentElementCollection : IEnumerable<DocumentElement>
    {
        public int Count { get => throw StandIn.Fail(); }
        public void Add(DocumentElement item) { throw StandIn.Fail(); }
        public void Clear() { throw StandIn.Fail(); }
        public IEnumerator<DocumentElement> GetEnumerator() { throw StandIn.Fail(); }
        IEnumerator IEnumerable.GetEnumerator() { throw StandIn.Fail(); }
    }

    public partial class SpecializedDocumentElementCollection<T> : IEnumerable<T> where T : DocumentElement
    {
        public int Count { get => throw StandIn.Fail(); }
        public void Add(T item) { throw StandIn.Fail(); }
        public bool Remove(T item) { throw StandIn.Fail(); }
        public void AddBefore(T existing, T item) { throw StandIn.Fail(); }
        public IEnumerator<T> GetEnumerator() { throw StandIn.Fail(); }
        IEnumerator IEnumerable.GetEnumerator() { throw StandIn.Fail(); }
    }

    public partial class RadDocument : DocumentElement
    {
        public SpecializedDocumentElementCollection<Section> Sections { get => throw StandIn.Fail(); }
        public DocumentLayoutBox DocumentLayoutBox { get => throw StandIn.Fail(); }
        public double LineSpacing { set => throw StandIn.Fail(); }
        /// <summary>
        /// In Telerik this lays the document out so that DocumentLayoutBox, section boxes and page
        /// numbers can be read; here it throws like the other members, so no page measurement can
        /// run.
        /// </summary>
        public void EnsureDocumentMeasuredAndArranged() { throw StandIn.Fail(); }
        public Size SectionDefaultPageSize { get => throw StandIn.Fail(); }
        public Padding SectionDefaultPageMargin { get => throw StandIn.Fail(); }
        public PageLayoutSettings DefaultPageLayoutSettings { get => throw StandIn.Fail(); }
    }

    public partial class PageLayoutSettings
    {
        public double Height { get => throw StandIn.Fail(); }
    }

    public partial class Section : DocumentElement
    {
        public SpecializedDocumentElementCollection<Block> Blocks { get => throw StandIn.Fail(); }
        public Headers Headers { get => throw StandIn.Fail(); }
        public Footers Footers { get => throw StandIn.Fail(); }
        public Padding ActualPageMargin { get => throw StandIn.Fail(); }
        public int HeaderTopMargin { get => throw StandIn.Fail(); }
        public int FooterBottomMargin { get => throw StandIn.Fail(); }
        public float GetHeaderHeight(int pageIndex) { throw StandIn.Fail(); }
        public float GetFooterHeight(int pageIndex) { throw StandIn.Fail(); }
    }

    public partial class Headers
    {
        public Header Default { get => throw StandIn.Fail(); }
    }

    public partial class Footers
    {
        public Footer Default { get => throw StandIn.Fail(); }
    }

    public partial class Header
    {
        public RadDocument Body { get => throw StandIn.Fail(); }
    }

    public partial class Footer
    {
        public RadDocument Body { get => throw StandIn.Fail(); }
    }

    public abstract partial class Block : DocumentElement
    {
    }

    public abstract partial class Inline : DocumentElement
    {
    }

    public partial class Paragraph : Block
    {
        public Paragraph() { throw StandIn.Fail(); }
        public SpecializedDocumentElementCollection<Inline> Inlines { get => throw StandIn.Fail(); }
        public RadTextAlignment TextAlignment { get => throw StandIn.Fail(); set => throw StandIn.Fail(); }
        public double SpacingBefore { set => throw StandIn.Fail(); }
    }

    public partial class Span : Inline
    {
        public Span() { throw StandIn.Fail(); }
        public string Text { get => throw StandIn.Fail(); set => throw StandIn.Fail(); }
        public double FontSize { get => throw StandIn.Fail(); set => throw StandIn.Fail(); }
        public FontFamily FontFamily { get => throw StandIn.Fail(); set => throw StandIn.Fail(); }
        public FontStyle FontStyle { get => throw StandIn.Fail(); set => throw StandIn.Fail(); }
        public FontWeight FontWeight { get => throw StandIn.Fail(); set => throw StandIn.Fail(); }
        public Color ForeColor { get => throw StandIn.Fail(); set => throw StandIn.Fail(); }
        public FlowDirection FlowDirection { set => throw StandIn.Fail(); }
    }

    public partial class ImageInline : Inline
    {
        public ImageInline() { throw StandIn.Fail(); }
        public double Width { set => throw StandIn.Fail(); }
        public double Height { set => throw StandIn.Fail(); }
        public void Init(Stream stream, string extension) { throw StandIn.Fail(); }
    }

    public partial class Table : Block
    {
        public Table() { throw StandIn.Fail(); }
        public SpecializedDocumentElementCollection<TableRow> Rows { get => throw StandIn.Fail(); }
        public RadHorizontalAlignment HorizontalAlignment { set => throw StandIn.Fail(); }
        public TableWidthUnit GetGridColumnWidth(int gridColumnIndex) { throw StandIn.Fail(); }
        public void DeleteRow(TableRow row) { throw StandIn.Fail(); }
    }

    public partial class TableRow : DocumentElement
    {
        public TableRow() { throw StandIn.Fail(); }
        public SpecializedDocumentElementCollection<TableCell> Cells { get => throw StandIn.Fail(); }
        public int GridRowIndex { get => throw StandIn.Fail(); }
        public double Height { get => throw StandIn.Fail(); set => throw StandIn.Fail(); }
    }

    public partial class TableCell : DocumentElement
    {
        public TableCell() { throw StandIn.Fail(); }
        public SpecializedDocumentElementCollection<Block> Blocks { get => throw StandIn.Fail(); }
        public int GridColumnIndex { get => throw StandIn.Fail(); }
        public RadVerticalAlignment VerticalAlignment { set => throw StandIn.Fail(); }
        public RadTextAlignment TextAlignment { get => throw StandIn.Fail(); set => throw StandIn.Fail(); }
        public TableCellBorders Borders { get => throw StandIn.Fail(); set => throw StandIn.Fail(); }
    }

    public partial class TableCellBorders
    {
        public TableCellBorders() { throw StandIn.Fail(); }
        public Border Left { get => throw StandIn.Fail(); }
        public Border Right { get => throw StandIn.Fail(); }
        public Border Top { get => throw StandIn.Fail(); }
        public Border Bottom { get => throw StandIn.Fail(); }
        public TableCellBorders SetLeft(Border border) { throw StandIn.Fail(); }
        public TableCellBorders SetRight(Border border) { throw StandIn.Fail(); }
        public TableCellBorders SetTop(Border border) { throw StandIn.Fail(); }
        public TableCellBorders SetBottom(Border border) { throw StandIn.Fail(); }
    }

    /// <summary>
    /// Declares no values, so only default(BorderStyle), which is 0, or a cast can be passed;
    /// Telerik's BorderStyle names the line styles a border can have.
    /// </summary>
    public enum BorderStyle { }

    public partial class Border
    {
        public Border(float thickness, BorderStyle style, Color color) { throw StandIn.Fail(); }
        public BorderStyle Style { get => throw StandIn.Fail(); }
    }

    public enum TableWidthUnitType { Fixed, Percent }

    public partial class TableWidthUnit
    {
        public TableWidthUnit(TableWidthUnitType type, double value) { throw StandIn.Fail(); }
        public double Value { get => throw StandIn.Fail(); }
    }

    public partial struct PointF
    {
        public PointF(float x, float y) { throw StandIn.Fail(); }
        public float X { set => throw StandIn.Fail(); }
        public float Y { set => throw StandIn.Fail(); }
    }

    public partial class DocumentFragment
    {
    }

    public abstract partial class Field
    {
        public RadDocument Document { get => throw StandIn.Fail(); }
        public abstract string FieldTypeName { get; }
        public abstract Field CreateInstance();
        protected abstract DocumentFragment GetResultFragment();
        protected DocumentFragment CreateFragmentFromText(string text) { throw StandIn.Fail(); }
    }

    public abstract partial class CodeBasedField : Field
    {
    }

    public static partial class CodeBasedFieldFactory
    {
        /// <summary>
        /// Telerik keeps the factory under the field type name so that documents can create the
        /// field by that name; here the call throws, so registering a code-based field fails.
        /// </summary>
        public static void RegisterFieldType(string fieldTypeName, Func<CodeBasedField> createInstance) { throw StandIn.Fail(); }
    }
}
