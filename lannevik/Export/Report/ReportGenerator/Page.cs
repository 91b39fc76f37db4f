/*
 * Holds one page's printing items and a running page number.
 */
using System.Collections.Generic;

namespace lannevik.Export.Report.ReportGenerator {
    internal class Page {
        private static int next_page_no = 0;
        internal int no;
        internal List<PrintingItem> Items;

        internal Page() {
            // Incremented first, so the first page ever created gets number 1.
            next_page_no++;
            this.no = next_page_no;
            this.Items = new List<PrintingItem>();
        }
    }
}
