/*
 * Exercises the composer code that runs without WPF. It covers group aggregates kept in the static
 * dctGroups dictionary of GroupItemsCalculations, culture-dependent value formatting, and MergePdf
 * joining PDFs built in memory. Private state is reached through reflection, and the thread
 * culture is changed inside a try and restored in finally.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PelteZa.Classes;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The parts of the composer that run without WPF: group calculations, value formatting and
    /// PDF merging.
    /// </summary>
    public class ComposerTests
    {
        [Fact]
        public void GroupCalculations()
        {
            // The previous culture is kept so the finally block can restore it for later tests on
            // this thread.
            CultureInfo previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                GroupItemsCalculations calculations = new GroupItemsCalculations(false);
                List<string> groups = new List<string> { "North", "All" };
                foreach (object value in new object[] { 1, 2, 3, 6 })
                {
                    // Each value is passed once per function letter, yet the sums below count it
                    // once: Sum is 1+2+3+6 = 12 and Count is 4.
                    foreach (char type in new[] { 'S', 'C', 'V', 'D', 'A', 'm', 'M' })
                        calculations.Calculate("Qty ", type, value, groups, false);
                }
                // This name has no trailing space, and the All total reaches 12 + 10 = 22 only if
                // both spellings land under the key Qty.
                calculations.Calculate("Qty", 'S', 10, new List<string> { "South", "All" }, false);
                // dctGroups is private and static, so it is read through reflection without an
                // instance.
                var dctGroups = (Dictionary<string, Dictionary<string, PrintDataFunction>>)typeof(GroupItemsCalculations)
                    .GetField("dctGroups", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                PrintDataFunction north = dctGroups["North"]["Qty"];
                Assert.Equal(12m, north.Sum);
                Assert.Equal(4m, north.Count);
                Assert.Equal(3m, north.Mean);
                Assert.Equal(1m, north.Min);
                Assert.Equal(6m, north.Max);
                // With mean 3 the squared deviations are 4, 1, 0 and 9, summing to 14; 14 / 4 =
                // 3.5, and its square root 1.8708 rounds to 1.87.
                Assert.Equal(3.5m, north.Variance);
                Assert.Equal(1.87m, north.Deviation);
                Assert.Equal(22m, dctGroups["All"]["Qty"].Sum);
                Assert.Equal(10m, dctGroups["South"]["Qty"].Sum);

                // A total, and a cell value, keep their fraction under a culture whose decimal
                // separator is a comma.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // Under de-DE a dot groups thousands and a comma separates the single fraction
                // digit.
                Assert.Equal("1.234,5", GroupItemsCalculations.GetFormatedValue(1234.5m));
                ComposeReport composer = new ComposeReport();
                typeof(ComposeReport).GetField("ctx", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(composer, new MineRo.Utility.Ctx());
                // The composer gets an empty Ctx through its private ctx field first, and its
                // already formatted text must come back unchanged.
                Assert.Equal("1.234,50", composer.GetFormatedValue("1.234,50"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        private static byte[] Pdf(Rectangle size, string text)
        {
            MemoryStream stream = new MemoryStream();
            Document document = new Document(size);
            PdfWriter.GetInstance(document, stream);
            document.Open();
            document.Add(new Paragraph(text));
            // Closing the document writes the trailer, so it must come before ToArray, which still
            // works on the closed MemoryStream.
            document.Close();
            return stream.ToArray();
        }

        [Fact]
        public void MergeFilesJoinsPagesInOrderKeepingTheirSizes()
        {
            byte[] merged = new MergePdf().MergeFiles(new List<byte[]> { Pdf(PageSize.A4, "first page"), Pdf(PageSize.A5.Rotate(), "second page") });
            PdfReader reader = new PdfReader(merged);
            Assert.Equal(2, reader.NumberOfPages);
            Assert.True(reader.GetPageSizeWithRotation(1).Height > reader.GetPageSizeWithRotation(1).Width);
            Assert.True(reader.GetPageSizeWithRotation(2).Width > reader.GetPageSizeWithRotation(2).Height);
            // Page 2 is A5 turned to landscape, so its width equals the A5 height.
            Assert.Equal(PageSize.A5.Height, reader.GetPageSizeWithRotation(2).Width);
            // The last seven bytes must hold the end-of-file marker of a complete PDF.
            Assert.Contains("%%EOF", System.Text.Encoding.ASCII.GetString(merged, merged.Length - 7, 7));
        }
    }
}
