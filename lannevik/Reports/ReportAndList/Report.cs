/*
 * Holds a report definition: metadata, font specifications, format settings and a tree of report
 * items. Save turns the whole object into an XML node and writes it under a BerichtUndReport root
 * node. Load reads that root back into a new Report and retries once with repair and compression
 * flags if the first read throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;

using lannevik.IO;
using lannevik.IO.Xml;
using lannevik.Transform;
using lannevik.Types;

using lannevik.Universal;

namespace lannevik.Reports.ReportAndList
{
    public class Report
    {
        public Dictionary<string, Meta> MetaData;
        /// <summary>
        /// PageDefinitioTop-Items.
        /// </summary>
        public ReportItem Items;

        /// <summary>
        /// PageDefinition meta properties.
        /// </summary>
        public Meta Meta;
        public FontSpec FontSpecs;

        ///<summary>
        /// meta properites and re-import.
        /// </summary>
        public Format Format;

        internal string language_id;
        internal string output_name;

        public Report()
        {
            Meta = new Meta();
            FontSpecs = new FontSpec();
            Items = new ReportItem();
            Format = new Format();
            language_id = "";
        }
        /// <summary>
        /// Replaces Items with a new root and adds one ReportItem converted from each subnode, in
        /// document order.
        /// </summary>
        private void ImportReport(lannevik.Xml.XmlNode ReportNode)
        {
            Items = new ReportItem();
            foreach (lannevik.Xml.XmlNode subnode in ReportNode.SubNodes)
            {
                ReportItem item = (ReportItem)XmlToNet_5_2.Get(typeof(ReportItem), subnode, null, default(XmlToNetMode));
                Items.Items.Add(item);
            }
        }
        public void Save(lannevik.Framework.PersistenceLastUsed LUD)
        {
            lannevik.Xml.XmlNode xmlnode;
            lannevik.Xml.XmlWriter xmlwriter;
            xmlnode = lannevik.Transform.NetToXml_5_2.Get(this, null, default(NetToXmlMode));
            Coding backupcoding = (Coding)97;

            xmlwriter = new lannevik.Xml.XmlWriter(LUD.PathFilename, backupcoding);
            // Keycode is derived from the file name through IO.File.GetFilename; the retry in Load
            // sets it the same way.
            xmlwriter.Keycode = lannevik.IO.File.GetFilename(LUD.PathFilename);
            xmlwriter.Open();
            // Open, OpenNode, WriteNode, CloseNode and Close run in this order so the serialized
            // report sits inside the root node that Load opens.
            xmlwriter.OpenNode("BerichtUndReport", lannevik.Framework.Credits.Copyright);
            xmlwriter.WriteNode(xmlnode);
            xmlwriter.CloseNode();
            xmlwriter.Close();
        }
        public static Result Load(string PathFilename, string LanguageId, string DefaultOutputName)
        {
            // trouble records that the first attempt threw; success reflects the return of Open in
            // the first attempt, or false when the retry throws.
            bool trouble = false;
            bool success = false;
            Report output = new Report();
            lannevik.IO.Xml.XmlReader xmlreader;
            Coding backupcoding;
            backupcoding = lannevik.IO.Xml.Config.SettingsCoding;
            xmlreader = new lannevik.IO.Xml.XmlReader(PathFilename, backupcoding, null);
            try
            {
                success = xmlreader.Open();
                xmlreader.OpenNode("BerichtUndReport");
                output = lannevik.Transform.XmlToNet_5_2.Get<Report>(xmlreader.ReadNode(), null, default(XmlToNetMode));
                output.language_id = LanguageId;
            }
            catch (Exception e)
            {
                // Any exception, whether from Open, OpenNode or the conversion, triggers the
                // second attempt below.
                trouble = true;
            }
            finally
            {
                xmlreader.Close();
            }
            if (trouble)
            {
                // The retry keeps the configured coding, adds the repair and compression flags,
                // and also sets Keycode from the file name.
                backupcoding = backupcoding | Coding.RepairReadFileOnError | Coding.CompressReadFile;
                xmlreader = new lannevik.IO.Xml.XmlReader(PathFilename, backupcoding, null);
                xmlreader.Keycode = lannevik.IO.File.GetFilename(PathFilename);

                try
                {
                    success = xmlreader.Open();
                    xmlreader.OpenNode("BerichtUndReport");
                    output = lannevik.Transform.XmlToNet_5_2.Get<Report>(xmlreader.ReadNode(), null, default(XmlToNetMode));
                    output.language_id = LanguageId;
                }
                catch (Exception e)
                {
                    success = false;
                }
                finally
                {
                    xmlreader.Close();
                }
            }
            // Runs on every path, so even a failed load returns a Report, a default one if no
            // conversion finished, carrying DefaultOutputName.
            output.output_name = DefaultOutputName;
            return new Result((Object)output, success);
        }
    }
}
