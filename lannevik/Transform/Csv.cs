/*
 * Maps one CSV row onto an object by column name. CsvToXml fills a copy of a template XmlNode,
 * writing each value into the sub-node whose name matches its column. CsvToNet creates a new T and
 * sets its fields by name. Both walk ColumnNames by index, so Values must be at least as long;
 * extra values are ignored.
 */
using System;
using System.Linq;
using lannevik.Xml;
using lannevik.Generic.Structure;

namespace lannevik.Transform
{
    public static class Csv
    {
        /// <summary>Interpreta uma lista de campos e seus valores e preenche respectivos Nodes internos a Source, considerando o nome dos campos e seu mapeamento com os campos da classe.</summary>
        /// <param name="Node">Um nó Xml na base do qual serão realizados os mapeamentos dos campos.</param>
        /// <returns>Um objeto composto por cópia do objeto da base, com valores nos campos de acordo com os valores passados e indicados pelo cabeçalho estabelecido em source.</returns>
        public static XmlNode CsvToXml(this string[] ColumnNames, string[] Values, XmlNode Node)
        {
            int i;
            XmlNode result = new XmlNode("", "");

            Fields.CopyPublicValues(Node, result);

            for (i = 0; i < ColumnNames.Count(); i++)
            {
                XmlNode node = result.FindSubNode(ColumnNames[i]);
                // Columns with no matching sub-node are skipped, so unknown headers do not stop
                // the row.
                if (node != null)
                    node.Value = Values[i];
            }

            return result;
        }

        /// <summary>Interpreta uma lista de campos e seus valores e preenche os campos de um novo objeto, considerando o nome dos campos e seu mapeamento com os campos da classe.</summary>
        /// <returns>Um novo objeto do tipo indicado, com valores nos campos de acordo com os valores passados e indicados pelo cabeçalho.</returns>
        public static T CsvToNet<T>(this string[] ColumnNames, string[] Values)
        {
            int i;

            Type type = typeof(T);

            // T needs a public parameterless constructor, or CreateInstance throws.
            T result = (T)Activator.CreateInstance(type);

            for (i = 0; i < ColumnNames.Count(); i++)
                Fields.SetFieldValue(result, ColumnNames[i], Values[i]);

            return result;
        }
    }
}
