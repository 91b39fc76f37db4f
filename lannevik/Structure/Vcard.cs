/*
 * Holds one contact's fields and converts them to and from vCard text lines. GetStringList builds
 * the property lines and skips optional ones that are empty, and Export wraps them in BEGIN,
 * VERSION and END lines. SetValue(Line) parses a single property line but reads only the name,
 * email and URL properties; the private Import overloads feed each line through it. GetValue and
 * SetValue(Name, Value) reach fields by name through Fields, using the names that IdentInfoList
 * describes.
 */
namespace lannevik.Structure
{
    using lannevik.Generics;
    using lannevik.Types;
    using System;
    using System.Collections.Generic;
    

    public class Vcard
  {

    public string FrontName;
    public string MiddleName;
    public string RearName;

    public string NickName;
    public string Titel;
    public string Gender;
    public string Birthday;
    
    public string StreetHome;
    public string NoHome;
    public string PlzHome;
    public string CityHome;
    public string RegionHome;
    public string CounntryHome;

    public string StreetWork;
    public string NoWork;
    public string PlzWork;
    public string CityWork;
    public string RegionWork;
    public string CounntryWork;

    public string Organisation;
    public string Division;
    public string Position;
    public string Room;
    public string TelWork;
    public string FaxWork;
    public string Pager;
    public string TelHome;
    public string TelMobile;
    public string FaxHome;

    public string UrlHome;
    public string UrlWork;
    public string EmailPreferred;
    /// <summary>
    /// Further addresses, each exported on its own EMAIL;INTERNET line; parsed INTERNET email lines
    /// are appended here.
    /// </summary>
    public List<string> Email;
    public string Revison;







    /// <summary>
    /// UrlHome, UrlWork and EmailPreferred must be non-null because GetStringList calls Trim on
    /// them directly. Strings left null elsewhere are harmless there, since string concatenation
    /// treats null as empty.
    /// </summary>
    public Vcard()
    {
      Email = new List<string>();
      DateTime Now = System.DateTime.Now;
      // Builds a stamp of the form yyyyMMdd, then T, then HHmmss, then Z, from DateTime.Now.
      Revison = Now.ToString("yyyyMMdd") + "T" + Now.ToString("HHmmss") + "Z";

      FrontName = "";
      MiddleName = "";
      RearName = "";
      Titel = "";

      UrlHome = "";
      UrlWork = "";
      EmailPreferred = "";

    }

    public string FullName
    {
      get
      {
        // Joins the three parts with single spaces. One Replace pass removes the double space an
        // empty middle name leaves, so "Ann", "", "Lee" gives "Ann Lee"; outer spaces are not
        // trimmed.
        return (this.FrontName + " " + this.MiddleName + " " + this.RearName).Replace("  ", " ");
      }
    }


    /// <summary>
    /// Returns one entry per field name that GetValue and SetValue(Name, Value) can address, each
    /// with a German display label as default mapping and size 0, which also sets SubSize to 0.
    /// </summary>
    public static List<IdentInfo> IdentInfoList()
    {
      return new List<IdentInfo> {
            new IdentInfo(0,"FrontName","Vorname","",0),
            new IdentInfo(0,"MiddleName","2. Vorname","",0),
            new IdentInfo(0,"RearName","Nachname","",0),
            new IdentInfo(0,"NickName","Spitzname","",0),
            new IdentInfo(0,"Titel","Titel","",0),
            new IdentInfo(0,"Gender","Gechlecht","",0),

            new IdentInfo(0,"StreetHome","Straße (privat)","",0),
            new IdentInfo(0,"NoHome","NoHome","",0),
            new IdentInfo(0,"PlzHome","Postleitzahl (privat)","",0),
            new IdentInfo(0,"CityHome","Ort (privat)","",0),
            new IdentInfo(0,"RegionHome","Bundesland (privat)","",0),
            new IdentInfo(0,"CounntryHome","Land (privat)","",0),

            new IdentInfo(0,"StreetWork","Straße (geschäftlich)","",0),
            new IdentInfo(0,"NoWork","NoWork","",0),
            new IdentInfo(0,"PlzWork","Postleitzahl (geschäftlich)","",0),
            new IdentInfo(0,"CityWork","Ort (geschäftlich)","",0),
            new IdentInfo(0,"RegionWork","Bundesland (geschäftlich)","",0),
            new IdentInfo(0,"CounntryWork","Land (geschäftlich)","",0),

            new IdentInfo(0,"Organisation","Firma","",0),
            new IdentInfo(0,"Division","Abteilung","",0),
            new IdentInfo(0,"Position","Position","",0),
            new IdentInfo(0,"Room","Büro","",0),
            new IdentInfo(0,"TelWork","Telefon (geschäftlich)","",0),
            new IdentInfo(0,"TelHome","Telefon (privat)","",0),
            new IdentInfo(0,"TelMobile","TelCell","",0),
            new IdentInfo(0,"FaxWork","Fax (geschäftlich)","",0),
            new IdentInfo(0,"FaxHome","FaxHome","",0),
            new IdentInfo(0,"Pager","Pager","",0),

            new IdentInfo(0,"UrlHome","Url (privat)","",0),
            new IdentInfo(0,"UrlWork","Url (geschäftlich)","",0),
            new IdentInfo(0,"EmailPreferred","Email (bevorzugt)","",0),
            new IdentInfo(0,"Revison","Revison","",0)
        };
    }

    /// <summary>
    /// Builds the property lines without the BEGIN/VERSION/END envelope. N, FN and REV are always
    /// emitted; each other line is added only when its value is not blank.
    /// </summary>
    public List<string> GetStringList()
    {
      string Line;
      List<string> Result = new List<string>();

      // Surname, given name, middle name and title go into N in that order, separated by
      // semicolons.
      Line = "N:" + RearName + ";" + FrontName + ";" + MiddleName + ";" + Titel;
      Line = Line.Replace("  ", " ");
      Line = Line.Trim();
      Result.Add(Line);

      Line = "FN:" + FrontName + " " + MiddleName + " " + RearName;
      Line = Line.Replace("  ", " ");
      Line = Line.Trim();
      Result.Add(Line);

      Line = "NICKNAME:" + NickName;
      Line = Line.Trim();
      // Keeps the line only if text follows the prefix, that is, the nickname was not null, empty
      // or whitespace.
      if (Line.Length > "NICKNAME:".Length) { Result.Add(Line); }

      Line = "ORG:" + Organisation + ";"+Position;
      Line = Line.Trim();
      // An empty organisation and position leave exactly "ORG:;", which is dropped.
      if (Line.Length > "ORG:;".Length) { Result.Add(Line); }

      Line = "TEL;WORK;VOICE:" + TelWork;
      Line = Line.Trim();
      // The prefix "TEL;WORK;VOICE:" is 15 characters, so the line is kept only when the number
      // has at least two characters; the home voice line below uses the same rule.
      if (Line.Length > 16) { Result.Add(Line); }

      Line = "TEL;HOME;VOICE:" + TelHome;
      Line = Line.Trim();
      if (Line.Length > 16) { Result.Add(Line); }

      Line = "TEL;CELL:" + TelMobile;
      Line = Line.Trim();
      if (Line.Length > "TEL;CELL:".Length) { Result.Add(Line); }

      Line = "TEL;PAGER:" + Pager;
      Line = Line.Trim();
      if (Line.Length > "TEL;PAGER:".Length) { Result.Add(Line); }

      Line = "TEL;WORK;FAX:" + FaxWork;
      Line = Line.Trim();
      if (Line.Length > "TEL;WORK;FAX:".Length) { Result.Add(Line); }

      Line = "TEL;HOME;FAX:" + FaxHome;
      Line = Line.Trim();
      if (Line.Length > "TEL;HOME;FAX:".Length) { Result.Add(Line); }

      // Room fills the second slot and the house number gets its own slot after the street. With
      // every part empty the line is "ADR;WORK:;;;;;;;", 16 characters, so the > 16 test keeps it
      // only when some part has text.
      Line = "ADR;WORK:;"+ Room + ";" + StreetWork + ";" + NoWork + ";" + CityWork + ";" + RegionWork + ";" + PlzWork + ";" + CounntryWork;
      Line = Line.Replace("  ", " ");
      Line = Line.Trim();
      if (Line.Length > 16) { Result.Add(Line); }

      // The empty home line "ADR;HOME:;;;;;;;" is also 16 characters, so the same > 16 test
      // applies.
      Line = "ADR;HOME:;;" + StreetHome + ";" + NoHome + ";" + CityHome + ";" + RegionHome + ";" + PlzHome + ";" + CounntryHome;
      Line = Line.Replace("  ", " ");
      Line = Line.Trim();
      if (Line.Length > 16) { Result.Add(Line); }

      Line = "X-WAB-GENDER:" + Gender;
      Line = Line.Trim();
      if (Line.Length > "X-WAB-GENDER:".Length) { Result.Add(Line); }

      // URL and email values are trimmed before the test, so the prefix is added only to values
      // that are not blank.
      Line = UrlHome.Trim();
      if (Line != "") { Result.Add("URL;HOME:" + Line); }

      Line = UrlWork.Trim();
      if (Line != "") { Result.Add("URL;WORK:" + Line); }

      // A null or empty Birthday leaves just "BDAY:", which is dropped.
      Line = "BDAY:" + Birthday;
      Line = Line.Trim();
      if (Line.Length > "BDAY:".Length) { Result.Add(Line); }

      Line = EmailPreferred.Trim();
      if (Line != "") { Result.Add("EMAIL;PREF;INTERNET:" + Line); }


      // Every non-blank entry becomes its own line, in list order.
      foreach (string E in Email)
      {
        Line = E.Trim();
        if (Line != "") { Result.Add("EMAIL;INTERNET:" + Line); }
      }

      // Always emitted, with the stamp set at construction or by a later SetValue.
      Result.Add("REV:" + Revison);
      return Result;
    }

    /// <summary>
    /// Wraps GetStringList's lines in the vCard envelope: BEGIN first, VERSION 2.1 second, END
    /// last.
    /// </summary>
    public List<string> Export()
    {
      List<string> Result = GetStringList();

      Result.Insert(0, "BEGIN:VCARD");
      Result.Insert(1, "VERSION:2.1");
      Result.Add("END:VCARD");

      return Result;
    }


    /// <summary>
    /// Reads a field by name through Fields and casts the result to string.
    /// </summary>
    public string GetValue(string Name)
    {
      return (string)Fields.GetFieldValue(this, Name);
    }


    /// <summary>
    /// Writes a field by name through Fields; any exception is discarded and the call simply
    /// returns.
    /// </summary>
    public void SetValue(string Name, string Value)
    {
      try
      {
        Fields.SetFieldValue(this, Name, Value);
      }
      catch (Exception)
      {

      }

    }

    /// <summary>
    /// Parses one line. The text before the first colon is split by Dissect on ';' into the
    /// property name and its parameters, and the rest is the value. Only N, EMAIL and URL are
    /// handled; other properties, and lines without a colon, change nothing.
    /// </summary>
    public void SetValue(string Line)
    {

      string Left;
      string Right;
      int n;
      List<string> Names;

      n = Line.IndexOf(':');
      if (n < 0) { return; }
      Left = Line.Substring(0, n);
      Right = Line.Substring(n + 1);

      Names = Left.Dissect(';', '"');

      if (Names[0] =="N")
      {
        // Fills the name parts in N order, so "N:Lee;Ann" sets RearName to Lee and FrontName to
        // Ann, and clears MiddleName and Titel.
        List<string> Words = Right.Dissect(';', '"');
        RearName = Words.Count > 0 ? Words[0] : "";
        FrontName = Words.Count > 1 ? Words[1] : "";
        MiddleName = Words.Count > 2 ? Words[2] : "";
        Titel = Words.Count > 3 ? Words[3] : "";

      }
      else
      if (Names[0] == "EMAIL")
      {
        // Only the first parameter is checked. "EMAIL;PREF;INTERNET:x" sets EmailPreferred and
        // "EMAIL;INTERNET:x" is appended to Email, so lines written by GetStringList keep the two
        // apart.
        if (Names.Count > 1 && Names[1] == "PREF") { EmailPreferred = Right; }
        if (Names.Count > 1 && Names[1] == "INTERNET") { Email.Add(Right); }
        

      }
      else
      if (Names[0] == "URL")
      {
        // URL lines are matched on their first parameter, HOME or WORK; other URL lines are
        // ignored.
        if (Names.Count > 1 && Names[1] == "HOME") { UrlHome = Right; }
        if (Names.Count > 1 && Names[1] == "WORK") { UrlWork = Right; }
     }

    }



    /// <summary>
    /// Applies the lines in order, each trimmed. Later lines overwrite single-valued fields, while
    /// INTERNET email lines accumulate in Email.
    /// </summary>
    private void Import(List<string> Lines)
    {
      foreach (string Item in Lines)
      {
        SetValue(Item.Trim());

      }
    }


    /// <summary>
    /// Splits a text block on '\n' and applies each line; Trim also removes the '\r' that CRLF line
    /// endings leave.
    /// </summary>
    private void Import(string Lines)
    {
      foreach (string Item in Lines.Split('\n'))
      {
        SetValue(Item.Trim());

      }
    }

  }

}
