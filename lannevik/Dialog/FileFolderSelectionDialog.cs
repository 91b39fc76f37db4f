/*
 * Shows a dialog where the user picks a folder, or a folder plus a new file name, from four list
 * views (Local, Network, Special, Devices) that a tab strip switches between. The Value setter
 * sends a starting path to one list and records which tab to open on. Each list's ValueChanged and
 * VisibleChanged events lead to PaintFolder. PaintFolder builds the current path from the visible
 * list, or from the folder plus the typed name and extension, caches it for Value and wraps it
 * into the path label. Mode and Extensions configure the lists and the name row, and ValueChanged
 * passes list and name-box changes on to the caller.
 */
using System;
using System.IO;
using System.ComponentModel;

using System.Linq;

using lannevik.Actuator;
using lannevik.Basic;
using lannevik.Framework;
using lannevik.IO;
using lannevik.Interface;
using lannevik.IO.Filesystem;
using lannevik.Keyboard;
using lannevik.Types;

namespace lannevik.Dialog {
	using Text = lannevik.Types.Text;

	/// <summary>
	/// A fileselection dialog
	/// </summary>
	/// <remarks>
	/// <para>No matter what settings, get the current folder via the Value property, which will be a string.</para>
	/// <para>The class can be created without setting any properties and it will present a folder selection dialog.</para>
	/// <para>It can be set to only to show local disk, network share, special accesses or devices, or a combination of these.</para>
	/// <para>There are settings to control the way files are shown, since Open file dialog works differently from
	/// the Save as dialog, and may work differently where two or more files are wanted, as for example in an
	/// attachment situation.</para>
	/// </remarks>
	public class FileFolderSelectionDialog : xForm, ValueInterface {
		
		/// <summary>
		/// Select set of file names for a dialog
		/// </summary>
		public enum Modes {
			/// <summary>
			/// Select and edit the starting folder but accept no file or want none
			/// </summary>
			FoldersActiveOnly,
			/// <summary>
			/// Lists get this as their display mode; Mode then disables the name box and extension
			/// combo and names the form as a folder selection.
			/// </summary>
			FilesInactiveShown,
			/// <summary>
			/// Select the start folder and select a file
			/// </summary>
			FoldersFilesActive,
			/// <summary>
			/// Select the start folder and allow a specific file name e.g. for SaveFilename
			/// </summary>
			FilesNotAllowedShown,
			/// <summary>
			/// The programs' spellings: File_Open picks an existing file; Open and Save are the
			/// folder pickers' (a folder to read from, a target folder).
			/// </summary>
			File_Open = FoldersFilesActive, Open = FoldersActiveOnly, Save = FilesInactiveShown
		}
		
		/// <summary>
		/// Event run when Value has changed
		/// </summary>
		[Category("Action")]
		public new event EventHandler ValueChanged;
		/// <summary>
		/// Forwards changes from the lists and the name box as this dialog's ValueChanged, with
		/// this dialog as sender; suppressed at design time or while eve is nonzero.
		/// </summary>
		void This_ValueChanged(object sender, EventArgs e) {
			if (Setting.Designtime || eve != 0) return;
			ValueChanged?.Invoke(this, e);
		}

		/// <summary>
		/// If the file name entered doesn't have an extension, use the set one.
		/// </summary>
		/// <remarks>
		/// The extension if used needs to be in the set.
		/// </remarks>
		public ExtensionSets Extensions {
			// Each set becomes a combo item whose text is the set's ToString, and the set itself
			// is attached to the item; the first set becomes current on the Local, Network and
			// Devices lists but not on Special.
			set {
				if(Setting.Designtime) return;
				ExtensionSets extensions=value;
				SmartTextCollection extensionStmc=new SmartTextCollection();
                    if (extensions != null && extensions.Count != 0) {
                        foreach (ExtensionSet item in extensions) {
                            SmartTextItem stmc=new SmartTextItem(item.ToString(), "en", item);
						extensionStmc.Add(stmc);
					}
                    comboTextBox_Extension.Init(extensionStmc, 3, 3, 3);
                    comboTextBox_Extension.Index = 0;
                    fileFolderSelectionList_Local.Extension = extensions[0];
                    fileFolderSelectionList_Network.Extension =extensions[0];
                    fileFolderSelectionList_Devices.Extension = extensions[0];
                }
                // A null or empty collection leaves the combo and the lists' extensions as they
                // were; with one set or none there is no choice, so the combo is disabled.
                comboTextBox_Extension.Enabled = extensionStmc.Count > 1;
			}
		}

		/// <summary>
		/// While nonzero, This_ValueChanged raises no ValueChanged.
		/// </summary>
		int eve;
		/// <summary>
		/// Path last composed by PaintFolder, returned by the Value getter.
		/// </summary>
		string result;
		/// <summary>
		/// Tab that the Shown handler selects and focuses; only the Value setter changes it.
		/// </summary>
		FileFolderSelectionList.ListModes init_mode = FileFolderSelectionList.ListModes.Local;


		/// <summary>
		/// The value of filename
		/// </summary>
        public dynamic Value {
			get {
				if(Setting.Designtime) return "";
				///This is a cache to save painting time
				return result;
			}
			// === Setting ====
			set {
				if(Setting.Designtime) return;
				// val is used only to detect the UNC form; the original value is what gets passed
				// on.
				string val=PathFile.Prepand(value);
				// A UNC path goes to Network if that tab is enabled, else to Devices if that is
				// enabled, else falls through to Local; leading backslashes are stripped, so
				// "\\srv\share" is stored as "srv\share".
				if(val.Contains("?\\UNC\\")  && (tabs_shown&FileFolderSelectionList.ListModes.Network)!=0) {
					init_mode=FileFolderSelectionList.ListModes.Network;
					val=(value as string).TrimStart(new char[]{'\\'});
				fileFolderSelectionList_Network.Value=val;
				} 
                else if (val.Contains("?\\UNC\\") && (tabs_shown & FileFolderSelectionList.ListModes.Devices) != 0) {
                    init_mode = FileFolderSelectionList.ListModes.Devices;
                    val = (value as string).TrimStart(new char[] { '\\' });
                    fileFolderSelectionList_Devices.Value = val;
                }
                else {
					init_mode=FileFolderSelectionList.ListModes.Local;
					fileFolderSelectionList_Local.Value=value;
				}
				// Refreshes result so the Value getter reflects the new path at once.
				PaintFolder();
			}
		}


		/// <summary>
		/// The set of listviews shown
		/// </summary>
		/// <value></value>
		/// <remarks>
		/// The list modes as flags - important to ensure the correct bit is set
		/// </remarks>
		public FileFolderSelectionList.ListModes TabsShown {
            get {
                return tabs_shown;
            }
            set {
				tabs_shown=value;
				// Item indices follow the order in which the designer adds the tabs: 0 Local, 1
				// Network, 2 Special, 3 Devices. Each ListModes value must be a distinct bit for
				// these tests to work.
				tabStrap.Items[3].Enabled=((tabs_shown&FileFolderSelectionList.ListModes.Devices)!=0);
				tabStrap.Items[2].Enabled=((tabs_shown&FileFolderSelectionList.ListModes.Special)!=0);
				tabStrap.Items[1].Enabled=((tabs_shown&FileFolderSelectionList.ListModes.Network)!=0);
				tabStrap.Items[0].Enabled=((tabs_shown&FileFolderSelectionList.ListModes.Local)!=0);
			}
		}
		FileFolderSelectionList.ListModes tabs_shown= 
			FileFolderSelectionList.ListModes.Local
			| FileFolderSelectionList.ListModes.Network
			| FileFolderSelectionList.ListModes.Special
			| FileFolderSelectionList.ListModes.Devices
				;


		/// <summary>
		/// The eventual tab selected to give mode to the result
		/// </summary>
		///  <value>The tab selected</value>
		public FileFolderSelectionList.ListModes ResultMode {
			// Written by GetActiveSelectionList on every call, so it names the list last used to
			// compose the value.
			get;
			private set;
		}

		/// <summary>
		/// Sets how the listview should conduct iteself
		/// </summary>
		/// <value></value>
		/// <remarks>
		/// See <see cref="Modes"/> for details
		/// </remarks>
		
		[System.ComponentModel.DefaultValue(Modes.FoldersActiveOnly)]
		public Modes Mode {
			get {
				if(Setting.Designtime) return Modes.FoldersActiveOnly;
				return mode;
			}
			// The Special list's mode is never set here. FoldersFilesActive leaves the extension
			// combo's enabled state as it is, while both folder-only modes disable it.
			set {
				if(Setting.Designtime) return;
				mode=value;
				switch(mode) {
					case Modes.FoldersFilesActive:
						fileFolderSelectionList_Local.Mode=FileFolderSelectionDisplayModes.FoldersFilesActive;
						fileFolderSelectionList_Network.Mode=FileFolderSelectionDisplayModes.FoldersFilesActive;
						fileFolderSelectionList_Devices.Mode = FileFolderSelectionDisplayModes.FoldersFilesActive;
                        xSplitContainer.Height=textBox_Filenname.Top+textBox_Filenname.Height;
						label_Filename.Enabled=false;
						textBox_Filenname.Enabled=false;
						Name="FileSelectionDialog";
						break;
					case Modes.FilesInactiveShown:
						fileFolderSelectionList_Local.Mode=FileFolderSelectionDisplayModes.FilesInactiveShown;
						fileFolderSelectionList_Network.Mode=FileFolderSelectionDisplayModes.FilesInactiveShown;
						fileFolderSelectionList_Devices.Mode = FileFolderSelectionDisplayModes.FilesInactiveShown;
						xSplitContainer.Height=textBox_Filenname.Top+textBox_Filenname.Height;
						label_Filename.Enabled=false;
						textBox_Filenname.Enabled=false;
						comboTextBox_Extension.Enabled=false;
						Name="FolderSelectionDialog";
						break;
					case Modes.FoldersActiveOnly:
						fileFolderSelectionList_Local.Mode=FileFolderSelectionDisplayModes.FoldersActiveOnly;
						fileFolderSelectionList_Network.Mode=FileFolderSelectionDisplayModes.FoldersActiveOnly;
						fileFolderSelectionList_Devices.Mode = FileFolderSelectionDisplayModes.FoldersActiveOnly;
						xSplitContainer.Height=textBox_Filenname.Top+textBox_Filenname.Height;
						label_Filename.Enabled=false;
						textBox_Filenname.Enabled=false;
						comboTextBox_Extension.Enabled=false;
						Name="FolderSelectionDialog";
						break;
					case Modes.FilesNotAllowedShown:
						fileFolderSelectionList_Local.Mode=FileFolderSelectionDisplayModes.FilesInactiveShown;
						fileFolderSelectionList_Network.Mode=FileFolderSelectionDisplayModes.FilesInactiveShown;
						fileFolderSelectionList_Devices.Mode = FileFolderSelectionDisplayModes.FilesInactiveShown;
						// Only this mode enables the name row and stops the split container 5
						// pixels above the name box; with the designer positions that is 379 - 12
						// - 5 = 362.
						xSplitContainer.Height=textBox_Filenname.Top-xSplitContainer.Top-5;
						label_Filename.Enabled=true;
						textBox_Filenname.Enabled=true;
						Name="NewFileSelectionDialog";
						break;
				}
			}
		}

		/// <summary>
		/// Only the Mode setter passes a display mode to the lists, so they keep their own default
		/// until Mode is assigned.
		/// </summary>
		Modes mode=Modes.FilesInactiveShown;

		/// <summary>
		/// Value type. Needed by the interface
		/// </summary>
		public Type ValueType { get { return typeof(string); } }

		/// <summary>
		/// Create the dialog
		/// </summary>
		public FileFolderSelectionDialog() {
			// The designer has already hooked folderSelectionList_ValueChanged, and
			// textBox_Filenname_ValueChanged is added before This_ValueChanged. As a result,
			// result is repainted before outside listeners read Value. VisibleChanged makes a tab
			// switch repaint the path.
			InitializeComponent();
			if(Setting.Designtime) return;
			valueLabel_Path.Value=result=fileFolderSelectionList_Local.Value;
			CmdKeyPressed+=new EventHandler<CmdKeyEventArgs>(FolderSelectionDialog_CmdKeyPressed);
			fileFolderSelectionList_Local.ValueChanged+=new System.EventHandler(textBox_Filenname_ValueChanged);
			fileFolderSelectionList_Network.ValueChanged+=new System.EventHandler(textBox_Filenname_ValueChanged);
			fileFolderSelectionList_Special.ValueChanged+=new System.EventHandler(textBox_Filenname_ValueChanged);
			fileFolderSelectionList_Devices.ValueChanged += new System.EventHandler(textBox_Filenname_ValueChanged);
			fileFolderSelectionList_Local.ValueChanged+=new System.EventHandler(This_ValueChanged);
			fileFolderSelectionList_Network.ValueChanged+=new System.EventHandler(This_ValueChanged);
			fileFolderSelectionList_Special.ValueChanged+=new System.EventHandler(This_ValueChanged);
			fileFolderSelectionList_Devices.ValueChanged += new System.EventHandler(This_ValueChanged);
			textBox_Filenname.ValueChanged+=new System.EventHandler(This_ValueChanged);
			fileFolderSelectionList_Local.VisibleChanged+=new System.EventHandler(textBox_Filenname_ValueChanged);
			fileFolderSelectionList_Network.VisibleChanged+=new System.EventHandler(textBox_Filenname_ValueChanged);
			fileFolderSelectionList_Special.VisibleChanged+=new System.EventHandler(textBox_Filenname_ValueChanged);
			fileFolderSelectionList_Devices.VisibleChanged += new System.EventHandler(textBox_Filenname_ValueChanged);
		}

		/// <summary>
		/// Backspace moves the visible list up a level, unless the name box has focus and the key
		/// is meant to edit text; the Special list has no Back handling here.
		/// </summary>
		void FolderSelectionDialog_CmdKeyPressed(object sender, CmdKeyEventArgs e) {
			if(textBox_Filenname.Focused) return;
			if(e.KeyData==xKeys.Back) {
				if(fileFolderSelectionList_Local.Visible) {
					fileFolderSelectionList_Local.Back();
				} else if(fileFolderSelectionList_Network.Visible) {
					fileFolderSelectionList_Network.Back();
				} else if(fileFolderSelectionList_Devices.Visible) {
					fileFolderSelectionList_Devices.Back();
				}
			}
		}
		// ==== Class Events ====
		void FolderSelectionDialog_Load(object sender, EventArgs e) {
			ScalePrefix();
		}
		
		/// <summary>
		/// Localises, scales and restores the saved position before choosing a tab. Special is
		/// never preselected, because init_mode only ever holds Local, Network or Devices.
		/// </summary>
		void FolderSelectionDialog_Shown(object sender, EventArgs e) {
			Language.Paint(this);
			Scale(Setting.FontSize);
			Persistence.FormPosRestore(this, Persistence.FormResizeMode.Enabled);
			if(init_mode==FileFolderSelectionList.ListModes.Local) {
				tabStrap.Selected=0;
				fileFolderSelectionList_Local.Focus();
			} else if(init_mode==FileFolderSelectionList.ListModes.Network){
				tabStrap.Selected=2;
				fileFolderSelectionList_Network.Focus();
			} else if(init_mode == FileFolderSelectionList.ListModes.Devices) {
				tabStrap.Selected = 6;
				fileFolderSelectionList_Devices.Focus();
			}
		}
		
		/// <summary>
		/// Saves the position that the Shown handler restores next time.
		/// </summary>
		void FolderSelectionDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
			Persistence.FormPosSave(this, false);
		}
		
		void folderSelectionList_ValueChanged(object sender, EventArgs e) {
			PaintFolder();
		}
		
		void valueLabel_Path_SizeChanged(object sender, EventArgs e) {
			PaintFolder();
		}
		// ==== Control Events ===
		
		void PaintFolder() {
			// result is taken before any line breaks are inserted, so Value returns the plain
			// path.
			Text textString;
			if(mode==Modes.FilesNotAllowedShown) {
				textString=GetPathFilename();
			} else textString=new Text(GetActiveSelectionList().Value);
			result=textString;
			
			int pos=0;
			// Estimates characters per line for the monospaced label, taking a glyph as 10/16 of
			// the font height: width 422 and font height 14 give 14*10/16 = 8, so 422/8 = 52.
			int tlength=valueLabel_Path.Width/(valueLabel_Path.Font.Height*10/16);
			int linecount=0;
			int last=1;
			for(int i = 0;i < textString.Length;i++) {
				if(pos<tlength) {
					pos++;
				} else {
					// When a line is full, walks back to break before the nearest backslash. If it
					// reaches the start of the current line (last) without finding one, it jumps
					// forward by pos and breaks hard. No break is placed within the last two
					// characters.
					while(i> 0 && i < textString.Length-2) {
						if(i<=last) {
							i+= pos;
							textString.Insert(i, "\r\n");
							i++;
							i++;
							last=i+1;
							linecount++;
							break;
						} else if(textString[i] == '\\') {
							textString.Insert(i, "\r\n");
							i++;
							i++;
							last=i+1;
							linecount++;
							break;
						}
						i--;
					}
					pos= 0;
				}
			}
			valueLabel_Path.Value=(string)textString;
			// Counts the final, unterminated line.
			linecount++;
			// Height is 1.15 line heights per line; 3 lines at font height 14 give (int)48.3 = 48.
			// A single line never resizes the label, and the splitter follows with a 5-pixel gap.
			tlength=(int) (linecount*(valueLabel_Path.Font.Height*1.15f));
			if(linecount != 1 && valueLabel_Path.Height != tlength) {
				valueLabel_Path.Height=tlength;
				xSplitContainer.SplitterDistance =tlength+5;
			}
		}


		/// <summary>
		/// Checks Local, Network and Special in turn and returns the first visible one; Devices is
		/// returned as a fallback even when hidden.
		/// </summary>
		FileFolderSelectionList GetActiveSelectionList() {
			ResultMode=FileFolderSelectionList.ListModes.Local;
			FileFolderSelectionList fl=fileFolderSelectionList_Local;
			if(fl.Visible) return fl;
			
			ResultMode=FileFolderSelectionList.ListModes.Network;
			fl=fileFolderSelectionList_Network;
			if(fl.Visible) return fl;
			
			ResultMode=FileFolderSelectionList.ListModes.Special;
			fl=fileFolderSelectionList_Special;
			if(fl.Visible) return fl;

			ResultMode=FileFolderSelectionList.ListModes.Devices;
			fl=fileFolderSelectionList_Devices;
			return fl;
		}
		
		/// <summary>
		/// Also runs for list value and visibility changes, but does nothing while the name box is
		/// disabled, which Mode does in every mode except FilesNotAllowedShown. Only a non-empty
		/// name whose composed path is not an existing file gets OkCancel.
		/// </summary>
		void textBox_Filenname_ValueChanged(object sender, EventArgs e) {
			if(!textBox_Filenname.Enabled) return;
			Text file=GetPathFilename();
			if(textBox_Filenname.Text.Length == 0 || lannevik.IO.File.FileExists((string)file)) {
				okCancel.DetailsEnabled= OkClickStyles.Cancel;
			} else {
				okCancel.DetailsEnabled= OkClickStyles.OkCancel;
			}
			PaintFolder();
		}
		
		/// <summary>
		/// The extension is "." plus the first ExtensionNoJoker entry of the set in the combo's
		/// Tag, used only when the list has items. The folder is prepended with no separator added,
		/// so folder "C:\Docs\" and name " report " with extension txt give "C:\Docs\report.txt",
		/// and "report.txt" is not extended twice.
		/// </summary>
		Text GetPathFilename() {
			FileFolderSelectionList fl=GetActiveSelectionList();
			Text pf=(Text)"";
			if(fl.Count>0 && comboTextBox_Extension.Tag!=null) {
				var ext=((ExtensionSet)comboTextBox_Extension.Tag).ExtensionNoJoker[0];
				pf.Append(ext);
				pf.Prepend('.');
			}
			Text text=new Text(textBox_Filenname.Value);
			text.Trim(lannevik.Types.Text.TrimMode.All);
			text.Prepend((string)fl.Value);
			if(!text.EndsWith(pf, false)) text.Append(pf);
			
			return text;
		}
		
		
		/// <summary>
		/// A special location is opened by switching to the Local tab and loading its path there.
		/// </summary>
		void fileFolderSelectionList_Special_SpecialPathSelected(object sender, EventArgs e) {
			string text=fileFolderSelectionList_Special.SelectedItem<FileFolderSelectionList.SelectionItem>().Path;
			tabStrap.Selected=0;
			fileFolderSelectionList_Local.Value=text;
			valueLabel_Path.Text=text;
			fileFolderSelectionList_Local.Focus();
		}
		
		/// <summary>
		/// Repaints so the label follows whichever list takes focus.
		/// </summary>
		void fileFolderSelectionList_Enter(object sender, EventArgs e) {
			PaintFolder();
		}
		
		/// <summary>
		/// Fills Panel2 below the list panel's top, leaving a 10-pixel margin: Panel2 height 307
		/// with Top 34 gives 263.
		/// </summary>
		void AutoHeight() {
			int height=xSplitContainer.Panel2.Height-autoDockPanel.Top - 10;
			autoDockPanel.Height=height;
		}
		
		void xSplitContainer_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e) {
			AutoHeight();
		}
		/// <summary>
		/// Also wired to the form's own SizeChanged.
		/// </summary>
		void xSplitContainer_Panel2_SizeChanged(object sender, EventArgs e) {
			AutoHeight();
		}
		/// <summary>
		/// The four lists, one per tab, all owned by autoDockPanel.
		/// </summary>
		protected FileFolderSelectionList fileFolderSelectionList_Local;
		protected FileFolderSelectionList fileFolderSelectionList_Network;
		protected FileFolderSelectionList fileFolderSelectionList_Special;
		
		/// <summary>
		/// Only the active list receives the new extension; the other lists keep the one they had.
		/// </summary>
		void comboTextBox_Extension_ValueChanged(object sender, EventArgs e) {
			FileFolderSelectionList list=GetActiveSelectionList();
			list.Extension=(ExtensionSet)comboTextBox_Extension.Tag;
		}
		protected FileFolderSelectionList fileFolderSelectionList_Devices;

		private System.ComponentModel.IContainer components;
		private OkCancel okCancel;
		private ValueLabel valueLabel_Path;
		private System.Windows.Forms.Label label_Path;
		private AutoDockPanel autoDockPanel;
		private TabStrap tabStrap;
		private xSplitContainer xSplitContainer;
		private DesignTimeLabel designTimeLabel1;
		private System.Windows.Forms.Label label_Filename;
		private EditBox textBox_Filenname;
		/// <summary>
		/// Its Tag is read as the selected ExtensionSet.
		/// </summary>
		protected ComboTextBox comboTextBox_Extension;
		private System.Windows.Forms.Label label_Extension;

		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			// components holds designer-created components, if there are any.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. Each tab item's ControlHandle ties it to one list. The lists'
		/// ValueChanged and Enter events are wired to repaint handlers before the constructor adds
		/// its own handlers.
		/// </summary>
		private void InitializeComponent() {
			SelectionListColumnItem selectionListColumnItem1 = new SelectionListColumnItem();
			SelectionListColumnItem selectionListColumnItem2 = new SelectionListColumnItem();
			SelectionListColumnItem selectionListColumnItem3 = new SelectionListColumnItem();
			SelectionListColumnItem selectionListColumnItem4 = new SelectionListColumnItem();
			Text text1 = new Text();
			SelectionListColumnItem selectionListColumnItem5 = new SelectionListColumnItem();
			SelectionListColumnItem selectionListColumnItem6 = new SelectionListColumnItem();
			SelectionListColumnItem selectionListColumnItem7 = new SelectionListColumnItem();
			SelectionListColumnItem selectionListColumnItem8 = new SelectionListColumnItem();
			Text text2 = new Text();
			TabStripItem tabStripItem1 = new TabStripItem();
			TabStripItem tabStripItem2 = new TabStripItem();
			TabStripItem tabStripItem3 = new TabStripItem();
			TabStripItem tabStripItem4 = new TabStripItem();
			this.fileFolderSelectionList_Local = new FileFolderSelectionList();
			this.fileFolderSelectionList_Network = new FileFolderSelectionList();
			this.fileFolderSelectionList_Special = new FileFolderSelectionList();
			this.fileFolderSelectionList_Devices = new FileFolderSelectionList();
			this.okCancel = new OkCancel();
			this.valueLabel_Path = new ValueLabel();
			this.label_Path = new System.Windows.Forms.Label();
			this.autoDockPanel = new AutoDockPanel();
			this.tabStrap = new TabStrap();
			this.xSplitContainer = new xSplitContainer();
			this.designTimeLabel1 = new DesignTimeLabel();
			this.label_Filename = new System.Windows.Forms.Label();
			this.textBox_Filenname = new EditBox();
			this.comboTextBox_Extension = new ComboTextBox();
			this.label_Extension = new System.Windows.Forms.Label();
			this.autoDockPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.xSplitContainer)).BeginInit();
			this.xSplitContainer.Panel1.SuspendLayout();
			this.xSplitContainer.Panel2.SuspendLayout();
			this.xSplitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// fileFolderSelectionList_Local
			// 
			this.fileFolderSelectionList_Local.AutosizeColumn = 1;
			selectionListColumnItem1.LanguagePrefix = null;
			selectionListColumnItem1.Name = "UsageType";
			selectionListColumnItem1.ShowItemsAsImage = true;
			selectionListColumnItem1.Text = "Type";
			selectionListColumnItem1.Width = "32px";
			selectionListColumnItem2.LanguagePrefix = null;
			selectionListColumnItem2.Name = "Name";
			selectionListColumnItem2.Text = "Name";
			selectionListColumnItem2.Width = null;
			this.fileFolderSelectionList_Local.ColumnItems.Add(selectionListColumnItem1);
			this.fileFolderSelectionList_Local.ColumnItems.Add(selectionListColumnItem2);
			this.fileFolderSelectionList_Local.FullRowSelect = true;
			this.fileFolderSelectionList_Local.HideSelection = false;
			this.fileFolderSelectionList_Local.LanguagePrefix = "";
			this.fileFolderSelectionList_Local.Location = new System.Drawing.Point(0, 0);
			this.fileFolderSelectionList_Local.MinimumSize = new System.Drawing.Size(100, 100);
			this.fileFolderSelectionList_Local.Name = "fileFolderSelectionList_Local";
			this.fileFolderSelectionList_Local.Selected = 0;
			this.fileFolderSelectionList_Local.Size = new System.Drawing.Size(100, 108);
			this.fileFolderSelectionList_Local.TabIndex = 1027;
			this.fileFolderSelectionList_Local.View = System.Windows.Forms.View.Details;
			this.fileFolderSelectionList_Local.VirtualListSize = 1;
			this.fileFolderSelectionList_Local.VirtualMode = true;
			this.fileFolderSelectionList_Local.Visible = false;
			this.fileFolderSelectionList_Local.ValueChanged += new System.EventHandler(this.folderSelectionList_ValueChanged);
			this.fileFolderSelectionList_Local.Enter += new System.EventHandler(this.fileFolderSelectionList_Enter);
			// 
			// fileFolderSelectionList_Network
			// 
			this.fileFolderSelectionList_Network.AutosizeColumn = 1;
			selectionListColumnItem3.LanguagePrefix = null;
			selectionListColumnItem3.Name = "UsageType";
			selectionListColumnItem3.ShowItemsAsImage = true;
			selectionListColumnItem3.Text = "Type";
			selectionListColumnItem3.Width = "32px";
			selectionListColumnItem4.LanguagePrefix = null;
			selectionListColumnItem4.Name = "Name";
			selectionListColumnItem4.Text = "Name";
			selectionListColumnItem4.Width = null;
			this.fileFolderSelectionList_Network.ColumnItems.Add(selectionListColumnItem3);
			this.fileFolderSelectionList_Network.ColumnItems.Add(selectionListColumnItem4);
			this.fileFolderSelectionList_Network.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileFolderSelectionList_Network.FullRowSelect = true;
			this.fileFolderSelectionList_Network.HideSelection = false;
			this.fileFolderSelectionList_Network.LanguagePrefix = "";
			this.fileFolderSelectionList_Network.ListMode = FileFolderSelectionList.ListModes.Network;
			this.fileFolderSelectionList_Network.Location = new System.Drawing.Point(0, 0);
			this.fileFolderSelectionList_Network.MinimumSize = new System.Drawing.Size(100, 100);
			this.fileFolderSelectionList_Network.Name = "fileFolderSelectionList_Network";
			this.fileFolderSelectionList_Network.Selected = 0;
			this.fileFolderSelectionList_Network.Size = new System.Drawing.Size(455, 270);
			this.fileFolderSelectionList_Network.TabIndex = 1028;
			text1.Length = 2;
			this.fileFolderSelectionList_Network.Value = text1;
			this.fileFolderSelectionList_Network.View = System.Windows.Forms.View.Details;
			this.fileFolderSelectionList_Network.VirtualListSize = 1;
			this.fileFolderSelectionList_Network.VirtualMode = true;
			this.fileFolderSelectionList_Network.ValueChanged += new System.EventHandler(this.folderSelectionList_ValueChanged);
			this.fileFolderSelectionList_Network.Enter += new System.EventHandler(this.fileFolderSelectionList_Enter);
			// 
			// fileFolderSelectionList_Special
			// 
			this.fileFolderSelectionList_Special.AutosizeColumn = 1;
			selectionListColumnItem5.LanguagePrefix = null;
			selectionListColumnItem5.Name = "UsageType";
			selectionListColumnItem5.ShowItemsAsImage = true;
			selectionListColumnItem5.Text = "Type";
			selectionListColumnItem5.Width = "32px";
			selectionListColumnItem6.LanguagePrefix = null;
			selectionListColumnItem6.Name = "Name";
			selectionListColumnItem6.Text = "Name";
			selectionListColumnItem6.Width = null;
			this.fileFolderSelectionList_Special.ColumnItems.Add(selectionListColumnItem5);
			this.fileFolderSelectionList_Special.ColumnItems.Add(selectionListColumnItem6);
			this.fileFolderSelectionList_Special.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileFolderSelectionList_Special.FullRowSelect = true;
			this.fileFolderSelectionList_Special.HideSelection = false;
			this.fileFolderSelectionList_Special.LanguagePrefix = "";
			this.fileFolderSelectionList_Special.ListMode = FileFolderSelectionList.ListModes.Special;
			this.fileFolderSelectionList_Special.Location = new System.Drawing.Point(0, 0);
			this.fileFolderSelectionList_Special.MinimumSize = new System.Drawing.Size(100, 100);
			this.fileFolderSelectionList_Special.Name = "fileFolderSelectionList_Special";
			this.fileFolderSelectionList_Special.Selected = -1;
			this.fileFolderSelectionList_Special.Size = new System.Drawing.Size(455, 270);
			this.fileFolderSelectionList_Special.TabIndex = 1029;
			this.fileFolderSelectionList_Special.Value = "\\\\";
			this.fileFolderSelectionList_Special.View = System.Windows.Forms.View.Details;
			this.fileFolderSelectionList_Special.VirtualListSize = 1;
			this.fileFolderSelectionList_Special.VirtualMode = true;
			this.fileFolderSelectionList_Special.SpecialPathSelected += new System.EventHandler(this.fileFolderSelectionList_Special_SpecialPathSelected);
			this.fileFolderSelectionList_Special.ValueChanged += new System.EventHandler(this.folderSelectionList_ValueChanged);
			this.fileFolderSelectionList_Special.Enter += new System.EventHandler(this.fileFolderSelectionList_Enter);
			// 
			// fileFolderSelectionList_Devices
			// 
			this.fileFolderSelectionList_Devices.AutosizeColumn = 1;
			selectionListColumnItem7.LanguagePrefix = null;
			selectionListColumnItem7.Name = "UsageType";
			selectionListColumnItem7.ShowItemsAsImage = true;
			selectionListColumnItem7.Text = "Type";
			selectionListColumnItem7.Width = "32px";
			selectionListColumnItem8.LanguagePrefix = null;
			selectionListColumnItem8.Name = "Name";
			selectionListColumnItem8.Text = "Name";
			selectionListColumnItem8.Width = null;
			this.fileFolderSelectionList_Devices.ColumnItems.Add(selectionListColumnItem7);
			this.fileFolderSelectionList_Devices.ColumnItems.Add(selectionListColumnItem8);
			this.fileFolderSelectionList_Devices.FullRowSelect = true;
			this.fileFolderSelectionList_Devices.HideSelection = false;
			this.fileFolderSelectionList_Devices.LanguagePrefix = "";
			this.fileFolderSelectionList_Devices.ListMode = FileFolderSelectionList.ListModes.Devices;
			this.fileFolderSelectionList_Devices.Location = new System.Drawing.Point(128, 161);
			this.fileFolderSelectionList_Devices.Name = "fileFolderSelectionList_Devices";
			this.fileFolderSelectionList_Devices.Selected = 0;
			this.fileFolderSelectionList_Devices.Size = new System.Drawing.Size(121, 97);
			this.fileFolderSelectionList_Devices.TabIndex = 1030;
			text2.Length = 2;
			this.fileFolderSelectionList_Devices.Value = text2;
			this.fileFolderSelectionList_Devices.View = System.Windows.Forms.View.Details;
			this.fileFolderSelectionList_Devices.VirtualListSize = 1;
			this.fileFolderSelectionList_Devices.VirtualMode = true;
			this.fileFolderSelectionList_Devices.ValueChanged += new System.EventHandler(this.folderSelectionList_ValueChanged);
			this.fileFolderSelectionList_Devices.Enter += new System.EventHandler(this.fileFolderSelectionList_Enter);
			// 
			// okCancel
			// 
			this.okCancel.AccectReturn = false;
			this.okCancel.CloseFormOn = OkClickStyles.OkCancel;
			this.okCancel.DetailsEnabled = OkClickStyles.All;
			this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
			((System.Windows.Forms.Control)this.okCancel).Location = new System.Drawing.Point(0, 439);
			this.okCancel.Name = "okCancel";
			this.okCancel.Size = new System.Drawing.Size(484, 22);
			this.okCancel.TabIndex = 5;
			// 
			// valueLabel_Path
			// 
			this.valueLabel_Path.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.valueLabel_Path.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.valueLabel_Path.Location = new System.Drawing.Point(35, 3);
			this.valueLabel_Path.Name = "valueLabel_Path";
			this.valueLabel_Path.Size = new System.Drawing.Size(422, 23);
			this.valueLabel_Path.TabIndex = 1;
			this.valueLabel_Path.Text = "valueLabel";
			this.valueLabel_Path.Value = "valueLabel";
			this.valueLabel_Path.SizeChanged += new System.EventHandler(this.valueLabel_Path_SizeChanged);
			// 
			// label_Path
			// 
			this.label_Path.Image = lannevik.Properties.Resources.disk;
			this.label_Path.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label_Path.Location = new System.Drawing.Point(2, 2);
			this.label_Path.Name = "label_Path";
			this.label_Path.Size = new System.Drawing.Size(27, 23);
			this.label_Path.TabIndex = 0;
			this.label_Path.Text = " ";
			// 
			// autoDockPanel
			// 
			this.autoDockPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.autoDockPanel.Controls.Add(this.fileFolderSelectionList_Devices);
			this.autoDockPanel.Controls.Add(this.fileFolderSelectionList_Special);
			this.autoDockPanel.Controls.Add(this.fileFolderSelectionList_Network);
			this.autoDockPanel.Controls.Add(this.fileFolderSelectionList_Local);
			this.autoDockPanel.ForceSizing = true;
			this.autoDockPanel.Location = new System.Drawing.Point(0, 34);
			this.autoDockPanel.MinimumSize = new System.Drawing.Size(100, 100);
			this.autoDockPanel.Name = "autoDockPanel";
			this.autoDockPanel.Size = new System.Drawing.Size(455, 270);
			this.autoDockPanel.TabIndex = 1031;
			// 
			// tabStrap
			// 
			this.tabStrap.AlwaysActive = false;
			this.tabStrap.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			tabStripItem1.ControlHandle = this.fileFolderSelectionList_Local;
			tabStripItem1.Image = null;
			tabStripItem1.Name = "Local";
			tabStripItem1.Text = "&Local";
			tabStripItem2.ControlHandle = this.fileFolderSelectionList_Network;
			tabStripItem2.Image = null;
			tabStripItem2.Name = "Network";
			tabStripItem2.Text = "&Network";
			tabStripItem3.ControlHandle = this.fileFolderSelectionList_Special;
			tabStripItem3.Image = null;
			tabStripItem3.Name = "Special";
			tabStripItem3.Text = "&Special";
			tabStripItem4.ControlHandle = this.fileFolderSelectionList_Devices;
			tabStripItem4.Image = null;
			tabStripItem4.Name = "Devices";
			tabStripItem4.Text = "&Devices";
			this.tabStrap.Items.Add(tabStripItem1);
			this.tabStrap.Items.Add(tabStripItem2);
			this.tabStrap.Items.Add(tabStripItem3);
			this.tabStrap.Items.Add(tabStripItem4);
			this.tabStrap.Location = new System.Drawing.Point(5, 3);
			this.tabStrap.Name = "tabStrap";
			this.tabStrap.Size = new System.Drawing.Size(452, 25);
			this.tabStrap.SwichStraps = false;
			this.tabStrap.TabIndex = 0;
			// 
			// xSplitContainer
			// 
			this.xSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.xSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.xSplitContainer.IsSplitterFixed = true;
			this.xSplitContainer.Location = new System.Drawing.Point(12, 12);
			this.xSplitContainer.Name = "xSplitContainer";
			this.xSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// xSplitContainer.Panel1
			// 
			this.xSplitContainer.Panel1.Controls.Add(this.label_Path);
			this.xSplitContainer.Panel1.Controls.Add(this.valueLabel_Path);
			// 
			// xSplitContainer.Panel2
			// 
			this.xSplitContainer.Panel2.Controls.Add(this.autoDockPanel);
			this.xSplitContainer.Panel2.Controls.Add(this.tabStrap);
			this.xSplitContainer.Panel2.SizeChanged += new System.EventHandler(this.xSplitContainer_Panel2_SizeChanged);
			this.xSplitContainer.Size = new System.Drawing.Size(460, 351);
			this.xSplitContainer.SplitterDistance = 40;
			this.xSplitContainer.TabIndex = 0;
			this.xSplitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.xSplitContainer_SplitterMoved);
			// 
			// designTimeLabel1
			// 
			this.designTimeLabel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.designTimeLabel1.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
			this.designTimeLabel1.ForeColor = System.Drawing.Color.Black;
			this.designTimeLabel1.Location = new System.Drawing.Point(12, 407);
			this.designTimeLabel1.Name = "designTimeLabel1";
			this.designTimeLabel1.Size = new System.Drawing.Size(39, 14);
			this.designTimeLabel1.TabIndex = 1034;
			// 
			// label_Filename
			// 
			this.label_Filename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label_Filename.AutoSize = true;
			this.label_Filename.Location = new System.Drawing.Point(14, 381);
			this.label_Filename.Name = "label_Filename";
			this.label_Filename.Size = new System.Drawing.Size(38, 13);
			this.label_Filename.TabIndex = 1;
			this.label_Filename.Text = "Name:";
			// 
			// textBox_Filenname
			// 
			this.textBox_Filenname.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox_Filenname.Location = new System.Drawing.Point(90, 379);
			this.textBox_Filenname.Name = "textBox_Filenname";
			this.textBox_Filenname.Size = new System.Drawing.Size(377, 20);
			this.textBox_Filenname.TabIndex = 2;
			this.textBox_Filenname.Value = "";
			this.textBox_Filenname.ValueChanged += new System.EventHandler(this.textBox_Filenname_ValueChanged);
			// 
			// comboTextBox_Extension
			// 
			this.comboTextBox_Extension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.comboTextBox_Extension.EmptyAllowed = false;
			this.comboTextBox_Extension.Index = -1;
			this.comboTextBox_Extension.Location = new System.Drawing.Point(90, 407);
			this.comboTextBox_Extension.Margin = new System.Windows.Forms.Padding(0);
			this.comboTextBox_Extension.Name = "comboTextBox_Extension";
			this.comboTextBox_Extension.Size = new System.Drawing.Size(377, 21);
			this.comboTextBox_Extension.TabIndex = 4;
			this.comboTextBox_Extension.ValueChanged += new System.EventHandler(this.comboTextBox_Extension_ValueChanged);
			// 
			// label_Extension
			// 
			this.label_Extension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label_Extension.AutoSize = true;
			this.label_Extension.Location = new System.Drawing.Point(14, 409);
			this.label_Extension.Name = "label_Extension";
			this.label_Extension.Size = new System.Drawing.Size(22, 13);
			this.label_Extension.TabIndex = 3;
			this.label_Extension.Text = "Ext";
			// 
			// FileFolderSelectionDialog
			// 
			this.ClientSize = new System.Drawing.Size(484, 461);
			this.Controls.Add(this.label_Extension);
			this.Controls.Add(this.comboTextBox_Extension);
			this.Controls.Add(this.xSplitContainer);
			this.Controls.Add(this.okCancel);
			this.Controls.Add(this.textBox_Filenname);
			this.Controls.Add(this.label_Filename);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(500, 500);
			this.Name = "FileFolderSelectionDialog";
			this.Text = "Folder Selection";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FolderSelectionDialog_FormClosing);
			this.Load += new System.EventHandler(this.FolderSelectionDialog_Load);
			this.Shown += new System.EventHandler(this.FolderSelectionDialog_Shown);
			this.SizeChanged += new System.EventHandler(this.xSplitContainer_Panel2_SizeChanged);
			this.autoDockPanel.ResumeLayout(false);
			this.xSplitContainer.Panel1.ResumeLayout(false);
			this.xSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.xSplitContainer)).EndInit();
			this.xSplitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	/// <summary>
	/// What a file or folder picker (FileFolderSelection and its kinds) asks for.
	/// </summary>
	public enum FileFolderUsageMode {
		/// <summary>
		/// Three kinds of request: opening a file, saving a file, or choosing a folder.
		/// </summary>
		OpenFile, SaveFile, FolderSelection
	}
}
