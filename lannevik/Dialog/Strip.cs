using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Dialog;
using lannevik.Framework;
using static lannevik.Framework.Persistence;
using lannevik.IO;
using lannevik.Keyboard;
using lannevik.Properties;
using lannevik.Sys;
using lannevik.Sys.Log;
using lannevik.Types;
using lannevik.Universal;
using System.Security;
using ApplicationOptions = lannevik.Framework.Persistence.ApplicationOptions;
using PersistenceData = lannevik.Framework.Persistence.PersistenceData;

namespace lannevik.Dialog
{
    /// <summary>
    /// Klasse bietet die fertige Menühilfe zu "Datei-, Datei/Optionen, ?"
    /// </summary>
    public class Strip
    {

        // Ereignise
        /// <summary>
        /// Vor dem Aufruf eines der Menüeinträge.
        /// </summary>
        public static event EventHandler<object> PreCall;
        /// <summary>
        /// Nach dem Aufruf eines der Menüeinträge bevor der Dialog in den Speicher zurückspeichert.
        /// </summary>
        public static event EventHandler<object> PostCall;

#pragma warning disable
        // help
        private static Form owner;
        /// <summary>
        /// These fields are static and shared by every form. The last BuildHelpMenu call determines
        /// the owner, the help entry and the button mode.
        /// </summary>
        private static ToolStripMenuItem help_item;
        /// <summary>
        /// This list only collects the license, update and AuditManager entries, and only when they
        /// were actually created.
        /// </summary>
        private static List<ToolStripMenuItem> help_items = new List<ToolStripMenuItem>(); // Lizenz und Updates als Einzel-Button
        private static App.DisplayButtons show_buttons = App.DisplayButtons.Shareware;

        /// <summary>
        /// Erstellt ein StandardMenü "Optionen" wenn noch keines vorhanden ist (SDI).
        /// Hinterlegt mit angegebener Funktion für "Optionen".
        /// Aufruf aus "Form_Load"
        /// </summary>
        /// <param name="Form">Formular</param>
        /// <param name="MenuStrip">MenüStrip</param>
        /// <param name="ShowOptions">Eventhandler für Optionenanzeigehandler (oder null)</param>
        /// <param name="ShowOptionsHotkey">Kurzbefehl für "ShowOptions"</param>
        /// <param name="ShowLanguage">Wenn Sprache Einstellbar und "ShowOptions" null. Aufruf "SetLanguage()" (Init Sprache)  </param>
        public static void BuildOptionsMenu(Form Form, MenuStrip MenuStrip, EventHandler ShowOptions, xKeys ShowOptionsHotkey, bool ShowLanguage)
        {
            ToolStripItem MenuOptions;
            var icon = Credits.Icon;

            // The help click handlers use this owner as the parent of their dialogs.
            owner = Form;

            // The lookup by name reuses a menu that already exists, so repeated calls do not
            // create a second "Options" entry.
            MenuOptions = MenuStrip.Items["MenuOptions"];
            if (MenuOptions == null)
            {
                MenuOptions = new ToolStripMenuItem(Language.Translate["Main.MenuOptions"]);
                MenuOptions.Name = "MenuOptions";
                MenuStrip.Items.Add(MenuOptions);
            }

            if (!(ShowOptions is null))
            {
                // Position 0 puts the entry at the top. Because the language entry is inserted at
                // 0 afterwards, it ends up above the settings entry.
                InsertMenuItem((ToolStripMenuItem) MenuOptions, 0, "MenuOptionsSettings", null,
                    Resources.wrench, ShowOptionsHotkey, ShowOptions);
            }

            if (ShowLanguage)
            {
                // The item is created without a handler. Language fills its submenu through
                // AddMenuOptLanguage.
                Language.AddMenuOptLanguage(InsertMenuItem((ToolStripMenuItem) MenuOptions, 0,
                    "MenuOptionsLanguage", null, Resources.world, xKeys.None, null));
            }
        }

        /// <summary>
        /// Wie oben, ohne Kurzbefehl für "ShowOptions"; die Sprache ist ohne Angabe einstellbar.
        /// </summary>
        public static void BuildOptionsMenu(Form Form, MenuStrip MenuStrip, EventHandler ShowOptions, bool ShowLanguage = true)
        {
            BuildOptionsMenu(Form, MenuStrip, ShowOptions, xKeys.None, ShowLanguage);
        }

        /// <summary>
        /// Fügt einen Datensicherungs-Dialog ein 
        /// </summary>
        /// <param name="RootMenuItem">Hauptmenü in dem Etwas eingefügt wird</param>
        /// <param name="Backup">Sichern-Eventhandler</param>
        /// <param name="Restore">Wiederherstellen-Eventhandler</param>
        public static void InsertBackupRestore(ToolStripMenuItem RootMenuItem, EventHandler Backup, EventHandler Restore)
        {
            int pos;

            // The backup entry goes in before the last two entries. For example, with 5 entries it
            // lands at position 3. With fewer than two entries the position is negative and Insert
            // throws.
            pos = RootMenuItem.DropDownItems.Count - 2;
            // Its text is fixed German, whereas the other entries passed with empty text are
            // translated.
            var item = InsertMenuItem(RootMenuItem, pos,
                "MenuFileBackup", "&Datensicherung", Resources.database, xKeys.None, null
                );
            AddMenuItem(item, "MenuFileBackupSave", "&Sichern",
                Resources.database_save, Keys.None,
                Backup
                );
            AddMenuItem(item, "MenuFileBackupRestore", "&Wiederherstellen",
                Resources.database_refresh, Keys.None,
                Restore
                );
        }

        /// <summary>
        /// Erstellt einen StandardHilfeMenü
        /// Aufruf aus "Form_Load"
        /// </summary>
        /// <param name="Form">Formular</param>
        /// <param name="MenuStrip">MenüStrip</param>        
        /// <param name="ShowLicense">Anzeigen der Lizenzinformation</param>
        /// <param name="ShowWebLink">Anzeigen des Weblinkes</param>
        /// <param name="ShowUpdate">Anzeigen der Updateprüfung</param>
        /// <param name="ShowButtons">Im Lizenzdialog wählbare Lizenzarten (ohne Angabe Test und Registrierung)</param>
        public static void BuildHelpMenu(Form Form, dynamic MenuStrip, bool ShowLicense, bool ShowWebLink = true, bool ShowUpdate = true, App.DisplayButtons ShowButtons = App.DisplayButtons.Shareware)
        {
            owner = Form;
            var icon = Credits.Icon;

            show_buttons = ShowButtons;

            // Each call creates a new help entry. Click handlers check Enabled on this latest
            // instance.
            help_item = new ToolStripMenuItem("&?");
            help_item.Name = "MenuHelp";
            if (MenuStrip.GetType() == typeof(MenuStrip))
            {
                MenuStrip.Items.Add(help_item);
            }
            else
                MenuStrip.Items.Add(help_item);

            // Extra Tool-Dialog                
            if (SpecialPathes2.NeededFileExists("firstrun.html") != null)
            {
                // The first-run entry only appears when "firstrun.html" is found.
                AddMenuItem(help_item, "MenuHelpFirstRun", "",
                    Resources.help, Keys.None,
                    MenuHelpFirstRun_Click
                    );
            }

            // Gibt es die Hilfe (Prüfen)
            if (SpecialPathes2.NeededFileExists(SpecialPathes.ExeNameAI + ".chm") != null)
            {
                // F1 is bound only when the .chm file exists, so the shortcut disappears together
                // with the help file.
                AddMenuItem(help_item, "MenuHelpHelp", "",
                    Resources.help, Keys.F1,
                    MenuHelpHelp_Click
                    );
            }

            // Gibt es die Hilfe.... (Prüfen)
            if (SpecialPathes2.NeededFileExists(SpecialPathes.ExeNameAI + ".pdf") != null)
            {
                AddMenuItem(help_item, "MenuHelpPdf", "",
                    Resources.help, Keys.None,
                    MenuHelpPdf_Click
                    );
            }
            // Lizenz
            if (ShowLicense)
            {
                help_items.Add(AddMenuItem(help_item, "MenuHelpLicense", "",
                    Resources.eye, Keys.None,
                    MenuHelpRegister_Click
                    ));
            }

            // Webadresse
            if (ShowWebLink)
            {
                AddMenuItem(help_item, "MenuHelpWebsite", "",
                    Resources.information, Keys.None,
                    MenuHelpWebsite_Click
                    );
            }
            // Updateprüfung
            if (ShowUpdate)
            {
                help_items.Add(AddMenuItem(help_item, "MenuHelpUpdate", "",
                    Resources.house_link, Keys.None,
                    MenuHelpUpdateCheck_Click
                    ));
            }

            // This existence check uses ExePath, while the click handler resolves the file again
            // through NeededFileExists.
            if (File.FileExists(SpecialPathes.ExePath + "AuditManager.exe"))
            {
                help_items.Add(AddMenuItem(help_item, "MenuHelpAuditManager", "",
                    Resources.ScanDocument, Keys.None,
                    MenuHelpAuditManager_Click
                    ));
            }

            // About
            AddMenuItem(help_item, "MenuHelpAbout", "",
                icon.ToBitmap(), Keys.None,
                MenuHelpAbout_Click
                );
        }

        public static bool Enabled
        {
            set
            {
            }
        }
#pragma warning restore

        /// <summary>
        /// Add Toolstrip item, insert new ToolstripItem
        /// </summary>
        /// <param name="Strip">Menu String</param>
        /// <param name="Position">Position above</param>
        /// <param name="Name">Item-Name</param>
        /// <param name="Text">Item Text</param>
        /// <param name="Image">Item Image, Format ".png"</param>
        /// <param name="Handler">Handler</param>
        /// <returns></returns>
        public static ToolStripItem InsertToolStripItem(ToolStrip Strip, int Position, string Name, string Text, Bitmap Image, EventHandler Handler)
        {
            ToolStripItem item = new ToolStripButton(Text, Image, Handler, Name);
            // A null text keeps the button's default display style. Any given text, even an empty
            // one, switches to image and text.
            if (!(Text == null))
                item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText; // Text und Bild anzeigen
            // Position counts among the strip's existing items. A value outside 0..Count makes
            // Insert throw.
            Strip.Items.Insert(Position, item);
            return item;
        }

        /// <summary>
        /// Add Toolstrip item, insert new ToolstripItem
        /// </summary>
        /// <param name="Strip">Menu String</param>
        /// <param name="Name">Item-Name</param>
        /// <param name="Text">Item Text</param>
        /// <param name="Image">Item Image, Format ".png"</param>
        /// <param name="Handler">Handler</param>
        /// <returns></returns>
        public static ToolStripItem AddToolStripItem(ToolStrip Strip, string Name, string Text, Bitmap Image, EventHandler Handler)
        {
            ToolStripItem item = new ToolStripButton(Text, Image, Handler, Name);
            if (!(Text == null))
                item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText; // Text und Bild anzeigen
            Strip.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Hilfsfunktion: Fügt einen neuer Menüpunkt unter angegebenem vorhandenen Menupunkt ein. Wenn im Text + Strg hinterlegt wird
        /// ist der entsprechende Buchstabe als Kurzbefehl hinterlegt.
        /// </summary>
        /// <param name="MainItem">Über liegender Menüpunkt.</param>
        /// <param name="Position">Position des Neuen Eintrages unter dessen Menu</param>
        /// <param name="ItemName">Eindeutiger Name für den neuen Menünamen</param>
        /// <param name="Text">Angezeigter Menü-Text bzw. "" aus localization</param>
        /// <param name="Image">Bild für Menüeintrag oder nothing wenn keines</param>
        /// <param name="Key">Welcher Key als Kurzbefehl</param>
        /// <param name="Handler">Aufruf-Handler</param>
        /// <returns></returns>
        public static ToolStripMenuItem InsertMenuItem(ToolStripMenuItem MainItem, int Position, string ItemName, String Text, Bitmap Image, xKeys Key, EventHandler Handler)
        {
            // An empty text is replaced by a translation under the key "<parent name>.<item
            // name>", for example "MenuOptions.MenuOptionsSettings". This only works if the parent
            // has a Name.
            if (Text.IsEmpty())
            {
                Text = Language.Translate[MainItem.Name + "." + ItemName];
            }
            var item = new ToolStripMenuItem(Text, Image, Handler, ItemName);
            item.ShortcutKeys = (Keys)Key;
            MainItem.DropDownItems.Insert(Position, item);
            return item;
        }

        /// <summary>
        /// Hilfsfunktion: Fügt einen neuer Menüpunkt unter angegebenem vorhandenen Menupunkt ein. Wenn im Text + Strg hinterlegt wird
        /// ist der entsprechende Buchstabe als Kurzbefehl hinterlegt.
        /// </summary>
        /// <param name="MainItem">Über liegender Menüpunkt.</param>
        /// <param name="ItemName">Eindeutiger Name für den neuen Menünamen</param>
        /// <param name="Text">Angezeigter Menü-Text bzw. Eine "" aus localization</param>
        /// <param name="Image">Bild für Menüeintrag oder nothing wenn keines</param>
        /// <param name="Key">Welcher Key als Kurzbefehl</param>
        /// <param name="Handler">Aufruf-Handler</param>
        /// <returns></returns>
        public static ToolStripMenuItem AddMenuItem(ToolStripMenuItem MainItem, string ItemName, string Text, Bitmap Image, Keys Key, EventHandler Handler)
        {
            // Same key rule as InsertMenuItem, but the item is appended at the end instead of
            // inserted.
            if (Text.IsEmpty())
            {
                Text = Language.Translate[MainItem.Name + "." + ItemName];
            }
            var item = new ToolStripMenuItem(Text, Image, Handler, ItemName);
            item.ShortcutKeys = Key;
            MainItem.DropDownItems.Add(item);
            return item;
        }

        /// <summary>
        /// Setzt die Aktiv/Inaktivstatus im gesamten Menu. Es wird vom Aktuellen Stripmenu ausgegangen
        /// wird aber auch ein normales Menu ohne Menustrip übergeben, so wird das Menu benutzt.
        /// Wird ein altes Tag enthalten ist, so wird dieses als Maske benutzt.
        /// Kommt ein neues Enabled "true" dazu ist nur der Übergebene Wert aktiv.
        /// Kommt ein Enabled "false" dazu, so wird dieser als Maske benutzt und der Wert gesetzt.
        /// </summary>
        /// <param name="Ctrl">Menüpunkt</param>
        /// <param name="Enabled">Boolscher Wert</param>
        private static void AutoDisable(ToolStripMenuItem Ctrl, bool Enabled)
        {
            // On enabling, an item whose Tag holds a bool gets that saved state back and the Tag
            // is cleared. An item with a Tag of another type stays as it is. An item without a Tag
            // is simply enabled.
            if (Enabled)
            {
                // Temporay Enable)
                if (!(Ctrl.Tag is null))
                {
                    if (typeof(bool) == Ctrl.Tag.GetType())
                    {
                        Ctrl.Enabled = Enabled && (bool) Ctrl.Tag;
                        Ctrl.Tag = null;
                    }
                }
                else
                {
                    Ctrl.Enabled = Enabled;
                }
            }
            else
            {
                // Auf Aus
                if (Ctrl.Tag is null || typeof(bool) == Ctrl.Tag.GetType())
                {
                    Ctrl.Tag = Ctrl.Enabled;
                }

                Ctrl.Enabled = Enabled;
            }

            // Untermenus durchsuchen
            foreach (ToolStripItem item in Ctrl.DropDownItems)
            {
                // This is an exact type comparison, so subclasses of ToolStripMenuItem are not
                // recursed into.
                if (item.GetType() == typeof(ToolStripMenuItem))
                {
                    AutoDisable((ToolStripMenuItem) item, Enabled);
                }
            }
        }

        /// <summary>
        /// Speichert die letzte gesetzte Menu-Status, damit weiß die Klasse ob eine unnötige 
        /// und zeitaufwendige Methode nicht aufgerufen werden muss.
        /// </summary>
        private static Dictionary<MenuStrip, bool> strip_visibility = new Dictionary<MenuStrip, bool>();

        /// <summary>
        /// Setzt die Aktiv/Inaktivstatus im gesamten Menu. Es wird vom Aktuellen Stripmenu ausgegangen
        /// wird aber auch ein normales Menu ohne Menustrip übergeben, so wird das Menu benutzt.
        /// Wird ein altes Tag enthalten ist, so wird dieses als Maske benutzt.
        /// Kommt ein neues Enabled "true" dazu ist nur der Übergebene Wert aktiv.
        /// Kommt ein Enabled "false" dazu, so wird dieser als Maske benutzt und der Wert gesetzt.
        /// </summary>
        /// <param name="Strip">Menu oder Menu-Strip</param>
        /// <param name="Enabled">Boolscher Wert</param>
        public static void AutoDisable(MenuStrip Strip, bool Enabled)
        {
            // Im Designtime fehlen oftmals die Formulare und die Entwicklungsumgebung spielt verrück
            if (Framework.Setting.Designtime)
                return;

            // A form without a main menu passes null here, and that case is simply ignored.
            if (Strip == null)
                return;

            // Hier nachforschen ob schon mal der entsprechende Zustand gesetzt wurde und dann wird nichts gesetzt sondern gleich zurückgekehrt
            // Das spart viel Zeit!
            if (strip_visibility.ContainsKey(Strip))
            {
                if (strip_visibility[Strip] == Enabled)
                {
                    // Zustand war bisher schon bekannt
                    return;
                }
            }
            else
            {
                strip_visibility.Add(Strip, Enabled);
            }

            // Wenn wir soweit sind macht das Setzen auch Sinn.
            // Die Eigenschaft wird gesetzt, also für Rücksprungzwecke speichern
            strip_visibility[Strip] = Enabled;


            // Only menu entries are walked. Other top-level items such as text boxes keep their
            // state.
            foreach (ToolStripItem ctrl in Strip.Items)
            {
                if (ctrl is ToolStripMenuItem)
                {
                    AutoDisable(ctrl as ToolStripMenuItem, Enabled);
                }
            }
        }

        /// <summary>
        /// Setzt die Aktiv/Inaktivstatus im gesamten Menu. 
        /// </summary>
        /// <param name="Form">Formular mit Menustrip bzw. Menu</param>
        public static void AutoDisable(Form Form)
        {
            // The form's Enabled state is mirrored onto its main menu. Thanks to the cache,
            // calling this often is cheap.
            AutoDisable((MenuStrip) Form.MainMenuStrip, Form.Enabled);
        }

        #region Help Mneu Eventrohandler

        /// <summary>
        /// Ruft die Ersteinrichtung des Programmes auf
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void MenuHelpFirstRun_Click(object sender, EventArgs e)
        {
            // Every error from the first-run dialog is swallowed, so the menu click never fails.
            try
            {
                FirstRunDialog.DisplayDialog(owner);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Ruft Hilfe und Anleitung auf.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void MenuHelpHelp_Click(object sender, EventArgs e)
        {
            // This check also guards the F1 shortcut, which would otherwise fire while the menu is
            // disabled.
            if (!help_item.Enabled)
                return;

            // The path is resolved again at click time and written to the log before the help is
            // shown.
            String h = SpecialPathes2.NeededFileExists(SpecialPathes.ExeNameAI + ".chm");
            Logger.Write(MsgLogLevel.Verbose, "HelpHelp", h);
            Help.ShowHelp(owner,h);
        }

        
        

        /// <summary>
        /// Ruft die PDF-Anleitung auf.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void MenuHelpPdf_Click(object sender, EventArgs e)
        {
            var help = SpecialPathes2.NeededFileExists(SpecialPathes.ExeNameAI + ".pdf");
            var proc = new System.Diagnostics.Process();
            try
            {
                // The PDF is opened with the program registered for it. Errors such as a missing
                // viewer are swallowed.
                proc.StartInfo.FileName = help;
                proc.StartInfo.Arguments = "";
                proc.Start();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Starten der Registrierung
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void MenuHelpRegister_Click(object sender, EventArgs e)
        {
            // "Preevent"
            if (PreCall != null)
                PreCall(sender, e);
            // If VerifyOptions returns true, the application exits and PostCall is not raised.
            // Otherwise the persistence data is reloaded and passed to PostCall as the argument.
            if (lannevik.Universal.App.VerifyOptions(owner, show_buttons, true))
            {
                Application.Exit();
            }
            else
            {
                PersistenceData d = PersistenceData.Load();


                // "Postevent"
                if (PostCall != null)
                    PostCall(sender, d);
            }
        }

        /// <summary>
        /// Ruft den About-Dialog auf.
        /// Nur das Applicationobjekt muss "not nothing" sein. Setzen der Kleinigkeiten erfolgt als
        /// extension Methoden im passenden Namespace 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void MenuHelpAbout_Click(object sender, EventArgs e)
        {
            // "Preevent"
            if (PreCall != null)
                PreCall(sender, e);
            // Because of the finally, PostCall fires even if the About dialog throws.
            try
            {
                About dlg = new About();
                dlg.ShowDialog(owner);
            }
            finally
            {
                // "Postevent"
                if (PostCall != null)
                    PostCall(sender, e);
            }
        }

        /// <summary>
        /// Ruft die Infoseite der eigenen Webseite auf.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void MenuHelpWebsite_Click(object sender, EventArgs e)
        {
            Credits.Web();
        }

        /// <summary>
        /// Die Prüfung nach einer neuen Version des Programmes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void MenuHelpUpdateCheck_Click(object sender, EventArgs e)
        {
            bool exit_app;
            VersionCheckRecord po;

            // "Preevent"
            if (PreCall != null)
                PreCall(sender, e);
            try
            {
                // The changed periodic-check setting is saved before a possible exit.
                po = ApplicationOptions.Load<VersionCheckRecord>();
                (exit_app, po.PeriodicalVersionCheck) = UpdateCheckDialog.Display(owner, po.PeriodicalVersionCheck);
                ApplicationOptions.Save(po);

                if (exit_app)
                {
                    // The return stays inside the try, so PostCall still runs before control
                    // leaves the method.
                    Application.Exit();
                    return;
                }
            }
            finally
            {
                // "Postevent"
                if (PostCall != null)
                    PostCall(sender, e);
            }
        }

        /// <summary>
        /// Die Audit Manager starter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void MenuHelpAuditManager_Click(object sender, EventArgs e)
        {
            // The path is resolved through NeededFileExists at click time, not through the ExePath
            // check used when the menu was built.
            Processes.RunProcess(SpecialPathes2.NeededFileExists("AuditManager.exe"));
        }
        #endregion
    }
}
