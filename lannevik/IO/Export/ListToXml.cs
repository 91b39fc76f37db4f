using System.Collections.Generic;
using System.IO;
using System.Text;
using lannevik.Generics;
using lannevik.Types;
using lannevik.Xml;

namespace lannevik.IO.Export
{
    /// <summary>
    /// Writes rows of strings as nested XML, either to a file or into a string returned by Result.
    /// The first MaxDeepness columns of each row are keys. A non-empty key that differs from the
    /// node open at its level closes that level and opens a new node, while an empty key keeps the
    /// node above. The remaining columns become leaf elements under the deepest open node. Both
    /// Init overloads must be called before ExportXml, and PercentDone can be polled while it runs.
    /// </summary>
    public class ListToXml
    {
        #region Fields

        enum ChangeNodeResults
        {
            NoChange,
            CloseNode,
            CreateNode
        }

        /// <summary>
        /// node_names[i] holds the key value of the node open at level i, or empty when none is
        /// open; deepness is the index of the deepest open node, or -1 for none.
        /// </summary>
        private List<string[]> data;
        private string[] current_row;
        private string[] node_names;
        private string[] column_names;

        private string main_node_name;
        private string main_node_value;
        private int max_deepness;
        private int deepness;
        private int current_line_index;
        private double percent_done;

        #endregion

        private string text;
        public void Init(List<string[]> Data, string[] ColumnNames)
        {
            data = Data;
            column_names = ColumnNames;
        }

        public void Init(string MainNodeName, string MainNodeValue)
        {
            main_node_name = MainNodeName;
            main_node_value = MainNodeValue;
        }

        /// <summary>
        /// Compares the row's keys with node_names, starting at level 0. The first non-empty key
        /// that differs decides the result. At a level with nothing open it yields CreateNode. At
        /// an open level holding another value it sets deepness to the parent level, clears
        /// node_names from that level on, and yields CloseNode. Empty or matching keys yield
        /// NoChange.
        /// </summary>
        private ChangeNodeResults ChangeNode(int RowIndex)
        {
            if (deepness < 0)
                return ChangeNodeResults.CreateNode;

            current_row = data[RowIndex];


            // prüft ob ein Knoten neu bestinnt oder abgeschlossen werden muss.
            for (int i = 0; i < max_deepness; i++)
            {
                if (current_row[i] != "" && current_row[i] != node_names[i])
                {
                    if (current_row[i] != "" & node_names[i] == "")
                        return ChangeNodeResults.CreateNode;

                    if (current_row[i] != "" & node_names[i] != "")
                    {
                        deepness = i - 1;
                        for (i = deepness + 1; i < max_deepness; i++)
                            node_names[i] = "";
                        return ChangeNodeResults.CloseNode;
                    }
                }
            }
            return ChangeNodeResults.NoChange;
        }

        /// <summary>
        /// True when any column after the keys holds a value, so a row that only carries keys adds
        /// no leaves.
        /// </summary>
        private bool OutputNode(int RowIndex)
        {
            int i;
            string[] row = data[RowIndex];

            for (i = max_deepness; i < row.Length; i++)
            {
                if (row[i] != "")
                    return true;
            }
            return false;
        }

        private void Math(ref string[] Line)
        {
        }

        public void ExportXml(string PathFilename, int MaxDeepness, int MaxLines)
        {
            current_line_index = 0;
            text = "";
            max_deepness = MaxDeepness;
            var nodes = new XmlNode[max_deepness + 1];
            deepness = -1;
            node_names = new string[max_deepness + 1];
            for (int i = 0; i < MaxDeepness; i++)
                node_names[i] = "";

            int n_lines = data.Count;
            // With no rows, nothing is opened or written and Result stays empty.
            if (n_lines == 0)
                return;
            n_lines = GenericMajorMinor.Minor(n_lines, MaxLines);

            System.IO.Stream stream;
            TextWriter sw;
            XmlComposer composer;
            if (PathFilename.IsNotEmpty())
            {
                // The target is created, or emptied when it exists.
                stream = File.OpenWriteOnly(PathFilename, false, false);
                sw = new StreamWriter(stream, Encoding.UTF8, 8192, false);
                composer = new XmlComposer(sw);
                // The main node is written as raw text around the composed trees.
                sw.WriteLine("<" + main_node_name + ">" + main_node_value);
            }
            else
            {
                stream = new MemoryStream();
                sw = new StreamWriter(stream, Encoding.UTF8, 8192, false);
                composer = new XmlComposer(sw);
                sw.WriteLine("<" + main_node_name + ">" + main_node_value);
            }

            // Trace with MaxDeepness 2 and columns Country, City, Name. Row DE,Berlin,A opens DE
            // and Berlin and adds Name A. Row "","",B adds Name B under Berlin. Row "",Hamburg,C
            // closes Berlin and opens Hamburg under DE. Row FR,Paris,D closes to level -1, which
            // writes the whole DE tree and starts FR.
            for (int i = 0; i < n_lines; i++)
            {
                int j;
                // Erzeugung des Xml Knoten-Baumes und speicherung in die Datei
                if (nodes[0] != null)
                {
                    ChangeNode(i);
                    if (deepness >= MaxDeepness)
                        deepness = MaxDeepness - 1;

                    // Only a change at level 0 brings deepness back to -1, so a root tree is
                    // written only after its last row has been read.
                    if (deepness == -1)
                    {
                        // man ist am anfang und kann noch gerade aus hier raus
                        composer.ComposeNode(nodes[0]);
                        nodes[0] = null;
                    }
                }

                // Each pass opens one more level, until every non-empty key of the row has an open
                // node.
                while (ChangeNode(i) == ChangeNodeResults.CreateNode)
                {
                    deepness++;
                    nodes[deepness] = new XmlNode(column_names[deepness], data[i][deepness]);
                    node_names[deepness] = nodes[deepness].Value;
                    if (deepness > 0)
                        nodes[deepness - 1].AddSubNode(nodes[deepness]);
                }

                if (OutputNode(i))
                {
                    // Starts right after the deepest open level, so keys the row left unopened are
                    // also written as leaves.
                    for (j = deepness + 1; j < column_names.Length; j++)
                    {
                        var node = new XmlNode(column_names[j], data[i][j]);
                        nodes[deepness].AddSubNode(node);
                    }
                }
                current_line_index = i;
            }
            // The last root tree is still in memory after the loop and is written here.
            if (nodes[0] != null)
                composer.ComposeNode(nodes[0]);

            sw.WriteLine("</" + main_node_name + ">");
            sw.Flush();

            if (PathFilename.IsEmpty())
            {
                stream.Position = 0;
                TextReader tr = new StreamReader(stream);
                text = tr.ReadToEnd();
                tr.Close();
            }
            sw.Close();
        }

        public string Result()
        {
            return text;
        }

        public double PercentDone()
        {
            if (data.Count == 0)
                return 0;
            // Based on the last processed row index: with 200 rows, index 49 gives 24.5, and the
            // final row gives 99.5.
            percent_done = (current_line_index * 100d) / data.Count;
            return percent_done;
        }

    }
}
