using System.Collections.Generic;

using lannevik.Export.Report;
using lannevik.Export.Report.ReportGenerator;

namespace lannevik.Export.Report {
    /// <summary>
    /// The handler returns the args object, so it can hand back a different instance than it
    /// received.
    /// </summary>
    public delegate PrintReportArgs PrintReportDelegate(object sender, PrintReportArgs e);

    /// <summary>
    /// Metainformation for a report
    /// </summary>
    public class Meta {
        public string Name;     /// Meta name (i.e. title, version...)
        public string Value;    /// Content 
        public List<Meta> Items;       /// Sub items of this item

        /// <summary>
        /// Default constructor
        /// </summary>
        public Meta() {
            // Empty strings rather than null, so callers can read Name and Value without null
            // checks.
            this.Name = "";
            this.Value = "";
            this.Items = new List<Meta>();
        }

        /// <summary>
        /// Constructor: create meta information from main name and value
        /// </summary>
        /// <param name="MetaName"></param>
        /// <param name="MetaValue"></param>
        public Meta(string MetaName, string MetaValue) {
            this.Name = MetaName;
            this.Value = MetaValue;
            this.Items = new List<Meta>();
        }
    }
}
