/*
 * Holds saved application state: PersistenceData gathers screen data, per-form window bounds,
 * recently used files, hotkeys, version-check and license fields and an options object of any
 * type. PersistenceFormData keeps one form's position, size and state, plus per-control data keyed
 * by string. The constructors only set starting values; nothing here reads or writes a file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace lannevik.Framework
{
    public class PersistenceFormData
    {
        public string name;
        public int state;
        public int top;
        public int left;
        public int width;
        public int height;
        public SizeF ScaleFactor;
        public Dictionary<string,PersistenceControlData> persistenceControlDatas = new Dictionary<string, PersistenceControlData>();
        public PersistenceFormData(){}
    }
    public class PersistenceScreenData
    {
        public int width;
        public int height;
        public double scale;
        public PersistenceScreenData() { }
    }
    public class PersistenceData
    {
        public PersistenceScreenData ScreenData;
        [System.ComponentModel.DefaultValue(false)]
        public bool FormPosRestored { get; set; }
        public List<PersistenceFormData> FormDataList = new List<PersistenceFormData>();
        public List<PersistenceLastUsed> LastUsedList = new List<PersistenceLastUsed>();
        public List<lannevik.Keyboard.HotkeyMethodAssignment> Hotkeys = new List<lannevik.Keyboard.HotkeyMethodAssignment>();

        public bool FromFileLoaded = false;
        
        public int Version = 0;
        public bool PeriodicalVersionCheck = true;
        public DateTime LastTimeChecked = new DateTime(2010,1,1);
        public int DaysLeft = 0;
        public string FirstRunVersion = "";
        public bool FirstRun = false;
        public string Language;

        public lannevik.Basic.LicenseCode Code;
        public lannevik.Types.TimeStamp LastTimeProofed = new lannevik.Types.TimeStamp();
        public object AppOptionsData = null;
        public int AppOptionsVersion = 0;
        public bool AppOptionsDataValid = false;

        /// <summary>
        /// Passes -1 as the options version, so a parameterless construction carries -1 until it is
        /// overwritten.
        /// </summary>
        public PersistenceData() : this(-1)
        {
        }
        public PersistenceData(int CurrentAppOptionsVersion)
        {
            this.Version = IO.Const.PersistenceVersion;
            this.PeriodicalVersionCheck = true;
            // Field initializers run before the constructor body, so this DateTime(0), and
            // FirstRun = true below, replace the values given in the declarations.
            this.LastTimeChecked = new DateTime(0);
            this.AppOptionsVersion = CurrentAppOptionsVersion;
            this.FirstRun = true;
            var language = System.Globalization.CultureInfo.CurrentUICulture.Name;
            // Keeps only the language part of the culture name: "de-DE" becomes "de", while a name
            // without '-' such as "fr" stays as it is.
            language = language.Split('-')[0];
            this.Language = language;
            this.Code = new Basic.LicenseCode();
            this.LastTimeProofed = new Types.TimeStamp();
        }
    }
}
