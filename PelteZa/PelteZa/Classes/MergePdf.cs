/*
 * Concatenates several PDF files, given as byte arrays, into one PDF returned as a byte array. A
 * single document writes into a memory stream, and each source page, in order, is imported onto a
 * new page whose size is set just before the page is started. Pages rotated a quarter turn are
 * drawn through a rotating transform. Failures are rethrown wrapped in a general exception, and
 * the document is closed in every case before the bytes are read.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.IO;

namespace PelteZa.Classes
{
    public class MergePdf
    {
        public byte[] MergeFiles(List<byte[]> sourceFiles)
        {
            Document document = new Document();
            MemoryStream output = new MemoryStream();
            try
            {

                // Initilize PdfWriter for writing to the output stream

                PdfWriter writer = PdfWriter.GetInstance(document, output);
                writer.PageEvent = new PdfPageEvents();

                // Open document
                document.Open();

                PdfContentByte cb = writer.DirectContent;

                // Iterate through all pdf documents
                for (int fileCounter = 0; fileCounter < sourceFiles.Count; fileCounter++)
                {
                    // Create pdf reader
                    PdfReader reader = new PdfReader(sourceFiles[fileCounter]);
                    int numberOfPages = reader.NumberOfPages;

                    // Iterate through all pages
                    for (int currentPageIndex = 1; currentPageIndex <= numberOfPages; currentPageIndex++)
                    {
                        // Determine page size for the current page
                        document.SetPageSize(reader.GetPageSizeWithRotation(currentPageIndex));
                        // Create page
                        document.NewPage();
                        PdfImportedPage importedPage = writer.GetImportedPage(reader, currentPageIndex);
                        int pageOrientation = reader.GetPageRotation(currentPageIndex);
                        if ((pageOrientation == 90) || (pageOrientation == 270))
                        {
                            // For rotation 90 or 270, the matrix maps point (x, y) of the imported
                            // page to (y, H − x), where H is the rotated page height, turning the
                            // content a quarter turn to fit the swapped size.
                            cb.AddTemplate(importedPage, 0, -1.0F, 1.0F, 0, 0, reader.GetPageSizeWithRotation(currentPageIndex).Height);
                        }
                        else
                        {
                            // Unrotated pages are drawn at the origin without change.
                            cb.AddTemplate(importedPage, 1.0F, 0, 0, 1.0F, 0, 0);
                        }
                    }
                    // The reader's pages are written out before it is closed.
                    writer.FreeReader(reader);
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("There has an unexpected exception occured during the pdf merging process.", ex);
            }
            finally
            {
                // Closing in finally finishes writing the PDF even after an error; the bytes are
                // read only after this.
                document.Close();
            }
            // ToArray still works on a closed MemoryStream, so reading the bytes after Close is
            // valid.
            return output.ToArray();
        }
    }
}
