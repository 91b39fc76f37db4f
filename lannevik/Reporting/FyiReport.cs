namespace lannevik.Reporting
{
    using lannevik;
    using lannevik.IO;
    using lannevik.IO.Xml;
    using lannevik.Reporting;
    using lannevik.StringExtensions;
    using lannevik.Xml;

    /// <summary>
    /// Applikationsfunktionen
    /// </summary>
    public class FyiReport
    {
        /// <param name="SourcePathFilename" $transf_mode="A" $transf_map_tags="yes">
        /// Quelle angehängen Pfad
        /// </param
        /// <param name="TargetPathFilename" $transf_mode="A" $transf_map_tags="yes">
        /// Ziel angehängen Pfad
        /// </param
        /// <param name="DbPathFilename" $transf_mode="A" $transf_map_tags="yes">
        /// SQLite-Datenbank
        /// </param
        /// <param name="QueryTablename" $transf_mode="A" $transf_map_tags="yes">
        /// Tabellename im SQL-Befehl
        /// </param
        /// <summary $transf_mode="A" $transf_map_tags="yes">
        /// Aktualisiert die Datenquelle-Parameter im Bericht
        /// </summary
        public static void PatchReportsDataSource(string SourcePathFilename, string TargetPathFilename, string DbPathFilename, string QueryTablename)
        {
            // File einlesen
            XmlReader xr = new XmlReader(SourcePathFilename, Coding.Utf8);
            xr.ChunkLines = false;
            xr.TrimmLines = false;
            xr.Open();
            // The whole document is read and the reader closed before the target is touched, so
            // source and target may name the same file.
            XmlNode node = xr.ReadNode();
            xr.Close();

            // DataSource-Verbindung ändern
            node.FindSubNode("DataSources.DataSource.ConnectionProperties.ConnectString").Value = "Data Source=" + DbPathFilename;

            // SQL-Tabelle ändern falls vorhanden
            if (QueryTablename.IsNotEmpty())
            {
                // Embedded double quotes are doubled so the name stays one quoted identifier; for
                // example, my"tab becomes "my""tab". An empty table name leaves the existing query
                // unchanged.
                node.FindSubNode("DataSets.DataSet.Query.CommandText").Value = "SELECT * FROM \"" + QueryTablename.Replace("\"", "\"\"") + "\"";
            }

            // File löschen
            File.Delete(TargetPathFilename);

            // File zurückschreiben
            XmlWriter xw = new XmlWriter(TargetPathFilename, Coding.Utf8);
            xw.ChunkLines = false;
            xw.Open();
            xw.WriteNode(node);
            xw.Close();
        }
    }
}
