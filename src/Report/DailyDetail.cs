using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Dto;
using System.IO;
using MigraDocCore.Rendering;
using PdfSharpCore.Pdf;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using Service;

namespace MySchedular.Report
{
    public class DailyDetail
    {
        MyServService servService = new MyServService();
        ResourceService resourceService = new ResourceService();

        private double preSale;
        private double sale=0;
        private double cost=0;
        private double paid=0;

        public IList<ApptDto> Appts { get; set; }

        public DateTime ReportDate { get; set; }
        
        /// <summary>
        /// Renders the report and saves it to the temp folder, then returns the saved path. The
        /// file name carries the time of day to the second.
        /// </summary>
        public string ToPdf()
        {
            MigraDocCore.DocumentObjectModel.Document document = CreateDocument();
            bool unicode = false;

            PdfDocumentRenderer pdfRenderer = new PdfDocumentRenderer(unicode);
            pdfRenderer.Document = document;
            pdfRenderer.RenderDocument();
            String fileName = Path.Combine(Path.GetTempPath(), "DailyDetail_"
                + DateTime.Now.ToString("HHmmss") + ".pdf");
            pdfRenderer.PdfDocument.Save(fileName);
            return fileName;

        }


        private MigraDocCore.DocumentObjectModel.Document CreateDocument()
        {
            // Create a new MigraDoc document
            MigraDocCore.DocumentObjectModel.Document document = new MigraDocCore.DocumentObjectModel.Document();

            // Each MigraDoc document needs at least one section.
            
            document.DefaultPageSetup.Orientation = MigraDocCore.DocumentObjectModel.Orientation.Landscape;

            Section section = document.AddSection();

            section.PageSetup.OddAndEvenPagesHeaderFooter = false;
            section.PageSetup.StartingNumber = 1;

            HeaderFooter header = section.Headers.Primary;
            // This reference is kept so the totals can be appended after the rows are built.
            Paragraph paragraph = header.AddParagraph("Daily Detail Report " + this.ReportDate.ToShortDateString());

            // Create footer
            Paragraph footer = new Paragraph();
            footer.Format.Alignment = ParagraphAlignment.Right;
            footer.AddPageField();
            section.Footers.Primary.Add(footer);
            // Clone is needed because a MigraDoc element can have only one parent.
            section.Footers.EvenPage.Add(footer.Clone());


            Table table = new Table();
            table.Borders.Visible = true;
            table.Borders.Width = 0.25;

            Column column = table.AddColumn(Unit.FromCentimeter(2));
            column.Format.Alignment = ParagraphAlignment.Left;

            column = table.AddColumn(Unit.FromCentimeter(2.5));
            column.Format.Alignment = ParagraphAlignment.Left;
            
            column = table.AddColumn(Unit.FromCentimeter(2.5));
            column.Format.Alignment = ParagraphAlignment.Left;

            column = table.AddColumn(Unit.FromCentimeter(3));
            column.Format.Alignment = ParagraphAlignment.Left;

            column = table.AddColumn(Unit.FromCentimeter(5));
            column.Format.Alignment = ParagraphAlignment.Left;

            column = table.AddColumn(Unit.FromCentimeter(5));
            column.Format.Alignment = ParagraphAlignment.Left;

            column = table.AddColumn(Unit.FromCentimeter(5));
            column.Format.Alignment = ParagraphAlignment.Left;

            Row row = table.AddRow();
            row.Shading.Color = Colors.PaleGoldenrod;
            row.Cells[0].AddParagraph("ApptNo");
            row.Cells[1].AddParagraph("Start Time");
            row.Cells[2].AddParagraph("End Time");
            row.Cells[3].AddParagraph("Status");
            row.Cells[4].AddParagraph("Patient");
            row.Cells[5].AddParagraph("Service/Fee");
            row.Cells[6].AddParagraph("Resource/Rate");

            ServiceDto serv = null;
            ResourceInfoDto resDto = null;
            int i = 1;
            // Appts must be set. An empty list gives only the header row, and both totals come out
            // as 0.
            preSale = sale = 0;
            foreach (ApptDto appt in Appts)
            {
                preSale += appt.Fee;
                // preSale sums every fee, while sale skips Cancelled and WORKING. For fees 50 (any
                // other status), 30 (cancelled) and 20 (working), preSale is 100 and sale is 50.
                if (!appt.Status.Equals(ApptStatus.Cancelled) && !appt.Status.Equals(ApptStatus.WORKING))
                {
                    sale += appt.Fee;
                }

                row = table.AddRow();
                row.Cells[0].AddParagraph(appt.AppNo);
                row.Cells[1].AddParagraph(appt.StartTime.ToShortTimeString());
                row.Cells[2].AddParagraph(appt.EndTime.ToShortTimeString());
                row.Cells[3].AddParagraph(appt.Status.ToString());
                row.Cells[4].AddParagraph(appt.ClientName);
                // A service or resource that is not found leaves its cell empty instead of
                // failing.
                serv = servService.getServiceById(appt.ServiceId);
                resDto = resourceService.findResourceById(appt.PriResourceId);
                if (serv != null)
                {
                    row.Cells[5].AddParagraph(serv.Name + "/" + appt.Fee);
                }
                else
                {
                    row.Cells[5].AddParagraph("");
                }
                if (resDto != null)
                {
                    row.Cells[6].AddParagraph(resDto.Display + "/" + resDto.HourRate + " " + resDto.RateType);
                }
                else
                {
                    row.Cells[6].AddParagraph("");
                }

                i++;
            }

            // i starts at 1 to count the header row. With 3 appointments i is 4, so the box spans
            // all 7 columns and 4 rows.
            table.SetEdge(0, 0, 7, i, Edge.Box, BorderStyle.Single, 0.5, Colors.Black);
            // Totals are known only after the loop, so they are appended to the header paragraph
            // kept from earlier.
            paragraph.AddTab();
            paragraph.AddText("Pre Sale($): " + this.preSale);
            paragraph.AddTab();
            paragraph.AddText(" Sale($): " + this.sale);

            document.LastSection.Add(table);
            // Generation time is printed after the table.
            document.LastSection.AddParagraph("\r\n" + DateTime.Now.ToString());

            return document;
        }
    }
}
