/*
 * Holds a report definition (items, meta entries, fonts and formats) and stores it as an XML tree
 * under a "BerichtUndReport" node. Save serializes the whole object with NetToXml and writes it
 * zipped and Base64-encoded. Load first reads without the CRYPT flag and, if that throws, retries
 * with CRYPT and a file-name key. The language id and default output name are applied to whatever
 * Report results.
 */
using System;
using System.Collections.Generic;
using lannevik.IO;
using lannevik.IO.Xml;
using lannevik.Generic.Adapter;
using lannevik.Transform;
using lannevik.Xml;
using lannevik.Framework;

namespace lannevik.Export.Report
{
public class Report
{
	public Dictionary<String, Meta>	MetaData	;
	public ReportItem			    Items	    ;
    public Meta                     Meta        ;

    public FontSpec                 FontSpecs   ;
    public Format                   Format      ;

    internal String language_id;
    internal String output_name ;

	public Report()
	{
        Meta        = new Meta();
		FontSpecs	= new FontSpec();
		Items		= new ReportItem();
        Format      = new Format();
        language_id = "";
	}
	private void ImportReport(XmlNode ReportNode)
	{
		// Items is replaced, not extended, and each sub-node becomes one deserialized ReportItem.
		Items = new ReportItem();

		foreach (XmlNode s in ReportNode.SubNodes)
		{
			ReportItem tmp = (ReportItem) XmlToNet.Get(typeof(ReportItem), s);
			Items.Items.Add(tmp);
		}

	}
	public void Save(PersistenceLastUsed LUD)
	{

		XmlWriter	tmp_writer;
        Coding      tmp_coding  = Coding.ZIP | Coding.BASE64 | Coding.EOF | Coding.XML;
		


		XmlNode root_node	= NetToXml.Get(this);

		tmp_writer = new XmlWriter(LUD.PathFilename, tmp_coding );
        // The key is the file name taken from the path; Load uses the same derivation on its
        // second attempt.
        tmp_writer.Keycode = File.GetFilename(LUD.PathFilename);
                		
		tmp_writer.Open();
		
		tmp_writer.OpenNode("BerichtUndReport", Credits.Copyright);

		tmp_writer.WriteNode(root_node);
		
		tmp_writer.CloseNode();
		
		tmp_writer.Close();
	}

	public static Report Load(String PathFilename, String LanguageId, String DefaultOutputName)
	{
		bool failed  = false;
		Report tmp_report = new Report();

		Coding tmp_coding  = Coding.ZIP | Coding.BASE64 | Coding.EOF |Coding.XML;

		XmlReader tmp_reader ;

		tmp_reader  = new XmlReader(PathFilename, tmp_coding);
		
	try
	{

		tmp_reader.Open();

		tmp_reader.OpenNode("BerichtUndReport");
			
		XmlNode root_node = tmp_reader.ReadNode();
		
		// The deserialized object replaces the default instance, and language_id is assigned
		// afterwards from the caller's argument.
		tmp_report = XmlToNet.Get<Report>(root_node);
        tmp_report.language_id = LanguageId;
		
	}
	catch (Exception )
	{
		failed  = true;
	}
	finally
	{
		tmp_reader.Close();
	}

	
	if (failed)
	{
        // The second attempt adds CRYPT and the file-name key. If this also throws, the exception
        // is swallowed and no error reaches the caller.
        tmp_coding |= Coding.CRYPT;
        tmp_reader = new XmlReader(PathFilename, tmp_coding);
        tmp_reader.Keycode = File.GetFilename(PathFilename);
		try
		{

			tmp_reader.Open();

			tmp_reader.OpenNode("BerichtUndReport");
			XmlNode root_node = tmp_reader.ReadNode();
			tmp_report = XmlToNet.Get<Report>(root_node);
            tmp_report.language_id = LanguageId;

		}
		catch (Exception)
		{
		}
		finally
		{
			tmp_reader.Close();
		}
	}
    // This runs after both attempts, whether or not they succeeded.
    tmp_report.output_name = DefaultOutputName;
	return tmp_report;
	}

}
}
