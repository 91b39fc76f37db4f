/*
 * A WinForms browser list for drives, network machines and shares, portable devices and a fixed
 * set of special folders, built on GiantSelectionList. Assigning Value clears the list and fills
 * it with the entries of that path for the current ListMode; below the root level a "<=" entry
 * comes first, and the getter turns the current folder and selected item back into a path.
 * Double-click or Enter on an entry goes to Back or Forward, and both navigate by assigning Value;
 * Forward records the entered name per folder in positions so Back can reselect it. After the
 * first focus, typed characters arriving through the parent form build a prefix in match_filter
 * that selects the first matching name.
 */
using lannevik.Basic.Colors;
using lannevik.Dialog;
using static lannevik.Dialog.xForm;
using lannevik.IO;
using lannevik.IO.Filesystem;
using lannevik.Media;
using lannevik.Properties;
using lannevik.Sys.Network;
using lannevik.Threads;
using lannevik.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static lannevik.Framework.Setting;

namespace lannevik.Actuator
{
	using Keyboard = lannevik.Keyboard.xKeys;
	using Text = lannevik.Types.Text;

	public class FileFolderSelectionList : GiantSelectionList, Interface.ValueInterface
	{
		/// <summary>
		/// Set on the first focus; guards the one-time subscription to the parent form's key events
		/// and the FirstTime root load.
		/// </summary>
		private bool initialized = false;
		/// <summary>
		/// Type-ahead prefix; it is cleared on focus, on Return, Up, Down and Escape, and after
		/// every Value assignment.
		/// </summary>
		private Text match_filter = "";
		private readonly Discover discover = new Discover();
		/// <summary>
		/// Folder currently listed; "\\" marks the root listing of the current mode. The setter
		/// replaces it and Forward extends it in place.
		/// </summary>
		private Text folder = new Text();
		/// <summary>
		/// Maps the folder string at the time of Forward to the item name entered from it; Back
		/// reselects that name only if its rebuilt path equals the stored key exactly.
		/// </summary>
		private readonly xDictionary<string, string> positions = new xDictionary<string, string>();
		/// <summary>
		/// Kept as the Tag of each cache item. Root entries use the same string for Path and Name,
		/// and the "&lt;=" entry has "&lt;=" in both.
		/// </summary>
		public class SelectionItem
		{
			public string Path;
			public Text Name;
			public UsageType UsageType;
			public SelectionItem(string Path, string Name, UsageType UsageType)
			{
				this.Path = Path;
				this.Name = Name;
				this.UsageType = UsageType;
			}

			/// <summary>
			/// Joins Path and Name with a backslash separator through the Text constructor.
			/// </summary>
			public string PathFilename => new Text(Path, '\\', Name);

			public bool IsFile => UsageType == UsageType.File;

			public bool IsDirectory => UsageType == UsageType.Directory;
		}

		[DefaultValue(ListModes.Local)]
		public ListModes ListMode { get; set; } = ListModes.Local;
		public FileFolderSelectionList() : base()
		{
			// Bitte lassen, analog NetworkList.
			this.Value = null;

			this.ColumnItems.Clear();

			SelectionListColumnItem col = new SelectionListColumnItem();
			col.Name = "UsageType";
			col.ShowItemsAsImage = true;
			col.UseLanguage = false;
			col.Text = "Type";
			col.Width = "32px";
			this.ColumnItems.Add(col);

			col = new SelectionListColumnItem();
			col.Name = "Name";
			col.UseLanguage = false;
			col.Text = "Name";
			this.ColumnItems.Add(col);

			// Index 1 is the Name column, the second one added above, so it takes the remaining
			// width.
			this.AutosizeColumn = 1;
			this.ColumnItems.Locked = true;

			// At design time the columns are still set up so the designer shows them, but no
			// images or handlers are attached.
			if (Designtime)
				return;

			this.Images = static_images;

			this.Locked = true;

			// DoubleClickedItem is the event this class declares itself and raises from
			// OnDoubleClickedItem, so mouse double-click and Enter both reach this handler.
			this.DoubleClickedItem += new SelectedItemEventHandler(FolderSelectionList_DoubleClickedItem);
			this.GotFocus += new EventHandler(FileFolderSelectionList_GotFocus);
			this.SelectionChanged += new EventHandler(FileFolderSelectionList_SelectionChanged);
		}

		public void Back()
		{
			Text path = folder.Clone();
			switch (ListMode)
			{
				case ListModes.Local:
				{
					// "C:\" has length 3, so a drive root or anything shorter returns to the drive
					// list "\\".
					if (path.Length > 3)
					{
						path.Truncate("\\", lannevik.Types.Text.Order.Last, lannevik.Types.Text.Order.Last, true);
						path.Truncate("\\", lannevik.Types.Text.Order.Last, lannevik.Types.Text.Order.Last, true);
						path.Append("\\");
						Value = path.ToString();
					}
					else
						Value = "\\";
					break;
				}
				case ListModes.Network:
				{
					// In Network mode only the trailing backslash is optional; the second
					// truncation removes the last path segment.
					if (path.Length > 2)
					{
						if (path.EndsWith("\\", true))
							path.Truncate("\\", lannevik.Types.Text.Order.Last, lannevik.Types.Text.Order.Last, true);
						path.Truncate("\\", lannevik.Types.Text.Order.Last, lannevik.Types.Text.Order.Last, false);
						path.Append("\\");
						Value = path.ToString();
					}
					else
						Value = "\\";
					break;
				}
				case ListModes.Devices:
				{
					if (path.Length > 2)
					{
						path.Truncate("\\", lannevik.Types.Text.Order.Last, lannevik.Types.Text.Order.Last, true);
						path.Truncate("\\", lannevik.Types.Text.Order.Last, lannevik.Types.Text.Order.Last, false);
						path.Append("\\");
						Value = path.ToString();
					}
					else
						Value = "\\";
					break;
				}
				// The special folder list has no parent, so there is no navigation, no selection
				// restore and no ValueChanged.
				case ListModes.Special:
					return;
			}

			// Assigning Value has already rebuilt the list, so the stored name is searched among
			// the new entries through Comparer.
			if (positions.Keys.Contains((string)path))
			{
				List<int> found = this.FindIndecesEqual<SelectionItem, string>(Comparer, positions[(string)path]);
				if (found.Count > 0)
					this.Selected = found[0];
			}

			this.Focus();

			// Raised directly, so the Designtime and eve guard in OnValueChanged does not apply
			// here.
			ValueChanged?.Invoke(this, new EventArgs());
		}

		private void FileFolderSelectionList_GotFocus(object sender, EventArgs e)
		{
			if (Designtime)
				return;

			match_filter.Clear();

			if (initialized)
			{
				if (this.Selected < 0)
					this.Selected = 0;
				return;
			}

			initialized = true;

			// Key events are taken from the parent form, so both handlers check Focused before
			// acting.
			Interaction.GetParentXForm(this).CmdKeyPressed += FileFolderSelectionList_CmdKeyPressed;
			Interaction.GetParentXForm(this).KeyPress += FileFolderSelectionList_KeyPress;

			Runner.Action(FirstTime);
		}

		private void FirstTime()
		{
			// The getter returns "" when nothing is selected, so an empty list, like a value of
			// drive-root length such as "C:\", falls back to the root listing of the current mode.
			if (((string)GenericInvoker.GetInvoke<object>(this, "Value")).Length <= 3)
				GenericInvoker.SetInvoke<object>(this, "Value", "\\");

			// Focus is marshalled through Invoke because the surrounding reads and writes of Value
			// go through GenericInvoker instead of direct property access.
			this.Invoke((Func<bool>)Focus);

			if (this.Selected < 0)
				this.Selected = 0;
		}

		private void OnLoad(EventArgs e)
		{
			if (Designtime)
			{
				this.Controls.Add(new DesignTimeLabel("FileFolderSelectionList"));
				return;
			}
		}




		// Where two special folders are one folder (on Unix the documents folder is the home folder),
		// the later name is kept.
		private static readonly xDictionary<string, string> special_pathes = new xDictionary<string, string>
		{
			[SpecialPathes.UserPath] = "UserPath",
			[SpecialPathes.UserDesktopPath] = "UserDesktopPath",
			[SpecialPathes.CommonDesktopPath] = "CommonDesktopPath",
			[SpecialPathes.DocumentsPath] = "DocumentsPath",
			[SpecialPathes.DownloadPath] = "DownloadPath",
			[SpecialPathes.PicturePath] = "PicturePath",
			[SpecialPathes.MusikPath] = "MusikPath",
			[SpecialPathes.VideoPath] = "VideoPath",
			[SpecialPathes.UserProfileAppDataPath] = "UserProfileAppDataPath"
		};

		/// <summary>
		/// Inverted copies made once for the icons that have an invertation_mark variant; File and
		/// Directory have none.
		/// </summary>
		private static System.Drawing.Image folder_up_invers = Picture.Invert(Resources.folder_up_lannevik);
		private static System.Drawing.Image prompt_lannevik_invers = Picture.Invert(Resources.prompt_lannevik);
		/// <summary>
		/// Keys are the type names shown in the UsageType image column; the "&lt;=" entry has
		/// UsageType.Indifferent and therefore gets the folder-up icon.
		/// </summary>
		private static xDictionary<string, System.Drawing.Image> static_images = new xDictionary<string, System.Drawing.Image>
		{
			  {"Indifferent"                            ,  Resources.folder_up_lannevik}
			, {"Indifferent" + SelectionList.invertation_mark,   folder_up_invers}
			, {"File"                                   ,  Resources.page_white}
			, {"Directory"                              ,  Resources.folder}
			, {"Exe"                                    ,  Resources.prompt_lannevik}
			, {"Exe" + SelectionList.invertation_mark   ,  prompt_lannevik_invers}
			, {"Com"                                    ,  Resources.prompt_lannevik}
			, {"Com" + SelectionList.invertation_mark   ,  prompt_lannevik_invers}
			, {"Screensaver"                            ,  Resources.prompt_lannevik}
			, {"Screensaver" + SelectionList.invertation_mark ,  prompt_lannevik_invers}
			, {"Bat"                                    ,  Resources.prompt_lannevik}
			, {"Bat" + SelectionList.invertation_mark   ,  prompt_lannevik_invers}
			, {"Cmd"                                    ,  Resources.prompt_lannevik}
			, {"Cmd" + SelectionList.invertation_mark   ,  prompt_lannevik_invers}
		};

		private void FileFolderSelectionList_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (Designtime)
				return;

			if (Focused == false)
				return;

			var c = char.ToLower(e.KeyChar);
			// Return, newline and Escape (27) never enter the prefix; Return and Escape are
			// handled in FileFolderSelectionList_CmdKeyPressed.
			if ((c != '\r') && (c != '\n') && (c != 27))
			{
				if (char.IsLetterOrDigit(c) || char.IsWhiteSpace(c) || char.IsPunctuation(c))
				{
					match_filter.AppendChar(c);
	
					int i = 0;
					// Scans in list order and selects the first name matching prefix plus "*":
					// typing "d" then "o" tests "do*". Without a match the selection stays and the
					// prefix keeps growing.
					foreach (GiantSelectionListItemCacheItem SI in data_cache)
					{
						if ((SI.Tag as SelectionItem).Name.MatchesPlaceholder((string)match_filter + "*", false))
						{
							this.Selected = i;
							this.EnsureVisible(i);
							break;
						}
						i++;
					}
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Only unmodified keys are handled, and only while this list has focus.
		/// </summary>
		private void FileFolderSelectionList_CmdKeyPressed(object sender, CmdKeyEventArgs e)
		{
			if (Designtime)
				return;

			if (((e.KeyData & Keyboard.Modifiers) == 0) && this.Focused)
			{
				switch (e.KeyData)
				{
					// Navigation keys end the type-ahead but stay unhandled, so the list still
					// moves or opens the item.
					case Keyboard.Return:
					case Keyboard.Up:
					case Keyboard.Down:
						match_filter.Clear();
						e.Handled = false;
						break;
					// Escape is consumed only when it clears a non-empty prefix; otherwise it
					// passes on unhandled.
					case Keyboard.Escape:
					{
						if (match_filter.Length > 0)
						{
							match_filter.Clear();
							e.Handled = true;
						}
						break;
					}
				}
			}
		}

		public int Add(SelectionListColumnItem item)
		{
			return 0;
		}

		/// <summary>
		/// Culture-sensitive, case-sensitive comparison of the item name; Back uses it to find the
		/// name stored in positions.
		/// </summary>
		private int Comparer(SelectionItem SI, string Value)
		{
			return string.Compare((string)SI.Name, Value);
		}

		private void FolderSelectionList_DoubleClickedItem(object sender, SelectedItemEventArgs e)
		{
			if (Designtime)
				return;

			var si = this.SelectedItem<SelectionItem>();
			if (si == null)
				return;

			// special
			if (si.Name == "<=")
			{
				// The "<=" entry only ever leads up; in Special mode it is ignored.
				if (ListMode != ListModes.Special)
					this.Back();
			}
			else
			{
				if (ListMode != ListModes.Special)
					this.Forward(si);
				else
					SpecialPathSelected?.Invoke(this, new EventArgs());
			}
		}

		public event EventHandler SpecialPathSelected;

		/// <summary>
		/// Raised when an item is opened: double-clicked, or Enter pressed on it.
		/// </summary>
		public event SelectedItemEventHandler DoubleClickedItem;

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			OnDoubleClickedItem();
		}

		/// <summary>
		/// The base runs first, so Enter opens the item only if the base left it unhandled.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Return && !e.Handled)
			{
				e.Handled = true;
				OnDoubleClickedItem();
			}
		}

		private void OnDoubleClickedItem()
		{
			// Nothing is raised while no row is selected.
			if (this.Selected >= 0)
				DoubleClickedItem?.Invoke(this, new SelectedItemEventArgs(this.Selected, this.SelectedItem<SelectionItem>(), null));
		}

		private void FileFolderSelectionList_SelectionChanged(object sender, EventArgs e)
		{
			OnValueChanged(e);
		}

		[Category("Action")]
		public event EventHandler ValueChanged;
		private void OnValueChanged(EventArgs e)
		{
			// Selection changes are reported as value changes, except at design time or while eve
			// is positive.
			if ((Designtime == true) || (eve > 0))
				return;

			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		/// <summary>
		/// Values are bit-like and Standard (7) is Local, Network and Special together; the
		/// switches here test for equality, so Standard, All and History take default branches or
		/// none.
		/// </summary>
		public enum ListModes
		{
			Local = 1,
			Network = 2,
			Special = 4,
			Devices = 8,
			Standard = 7,
			/// <summary>
			/// Recently used folders; the dialog has no tab of its own for them.
			/// </summary>
			History = 16,
			All = 0xFFFF,
			PortableDevices = Devices, Drives = Local, SpecialFolders = Special,
		}

		public Type ValueType => typeof(string);

		[DefaultValue(FileFolderSelectionDisplayModes.FoldersOnly)]
		public FileFolderSelectionDisplayModes Mode { get; set; }

		private ExtensionSet extension_set = null;
		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public ExtensionSet Extension
		{
			// Assigning the getter's result back to Value rebuilds the listing through the new
			// filter; this is skipped while the control is hidden.
			set
			{
				extension_set = value;
				if (this.Visible == false)
					return;
				this.Value = this.Value;
			}
		}

		private void Forward(SelectionItem SI)
		{
			// Files are never entered, nor any type above Indifferent in the UsageType enum; "<="
			// never gets here because the double-click handler sends it to Back.
			if ((SI.UsageType > UsageType.Indifferent) || (SI.UsageType == UsageType.File))
				return;

			// Stored under the folder being left, so Back into this folder can reselect the name.
			positions.Update(folder, SI.Name);

			// The root marker is dropped so the first entered name starts a new path.
			if (folder == "\\")
				folder.Clear();

			switch (ListMode)
			{
				case ListModes.Network:
				{
					if (folder.EndsWith("\\", true) == false)
						folder.Append("\\");
					folder.Append(SI.Name, '\\');
					Value = folder;
					break;
				}
				case ListModes.Devices:
				{
					// Devices mode adds no backslash of its own before the name.
					folder.Append(SI.Name, '\\');
					Value = folder;
					break;
				}
				default:
				{
					if (folder.EndsWith("\\", true) == false)
						folder.Append("\\");
					folder.Append(SI.Name, '\\');
					Value = folder;
					break;
				}
			}

			this.Focus();

			ValueChanged?.Invoke(this, new EventArgs());
		}

		[DefaultValue("")]
		public dynamic Value
		{
			// Gives "" at design time or with no selection; with "<=" selected it gives only the
			// current folder.
			get
			{
				if (Designtime == true)
					return "";
				var si = this.SelectedItem<SelectionItem>();
				if (si == null)
					return "";

				Text value;
				// Leading backslashes are trimmed and, in Network and Devices, exactly two are put
				// back, so "\server" and "\\server" both give "\\server".
				value = folder.Clone().TrimStart('\\');
				switch (ListMode)
				{
					case ListModes.Network:
					{
						if (si.Path != "<=")
						{
							if (!value.EndsWith("\\", true))
								value.Append('\\');

							// Directories get the name and a closing backslash; files count only
							// in FilesActive mode, otherwise the folder alone is returned.
							if (si.UsageType == UsageType.Directory)
								value.Append(si.Name, "\\");
							else
								if (Mode == FileFolderSelectionDisplayModes.FilesActive)
									value.Append(si.Name);
						}
						return value.Prepend("\\\\");
					}
					case ListModes.Local:
					{
						if (si.Path != "<=")
						{
							// As for Network: a folder set without its closing backslash gets one
							// before the item name.
							if (!value.EndsWith("\\", true))
								value.Append('\\');

							if (si.UsageType == UsageType.Directory)
								value.Append(si.Name, "\\");
							else
								if (Mode == FileFolderSelectionDisplayModes.FilesActive)
									value.Append(si.Name);
						}
						return value.ToString();
					}
					case ListModes.Special:
						// Special entries carry the real path in Path and a display name in Name.
						return new Text(si.Path);

					case ListModes.Devices:
					default:
					{
						if (si.Path != "<=")
						{
							if (si.UsageType == UsageType.Directory)
								value.Append(si.Name, "\\");
							else
								if (Mode == FileFolderSelectionDisplayModes.FilesActive)
									value.Append(si.Name);
						}
						return value.Prepend("\\\\");
					}
				}
			}
			set
			{
				if (Designtime == true || (value == null))
					return;

				// Null and empty assignments leave the list and folder unchanged.
				if (value == "")
					return;

				// Enabled follows the result of the wait cursor call and is restored in finally,
				// even on an early return or an exception.
				Enabled = !(Feedback.WaitCursor(true));

				Text old_name = null;

				// The list mode follows the shape of the value: a leading backslash means Network,
				// a drive letter and colon mean Local. Any other value, and the root marker "\\" of
				// every mode, keeps the current mode.
				if (((Text)value).StartsWith("\\", true) && ((Text)value).Length > 1)
					ListMode = ListModes.Network;
				else
				if (((Text)value).Length >= 2 && ((Text)value)[1] == ':')
					ListMode = ListModes.Local;

				try
				{
					this.Clear();

					// The "\\" and "." cases are string constants, so they match only string
					// values; a Text value such as the one Forward assigns always reaches default.
					switch ((object)value)
					{
						case "\\":
							folder = value;

							switch (ListMode)
							{
								// Root listing of the mode's top-level entries; other ListMode
								// values list nothing here.
								case ListModes.Devices:
								{
									foreach (var dev in lannevik.IO.PortableDevices.List())
									{
										var S = new SelectionItem(dev.Name, dev.Name, UsageType.Directory);
										Add(S);
									}
									break;
								}
								case ListModes.Network:
								{
									foreach (var machine in discover.ListMachines())
									{
										var S = new SelectionItem(machine, machine, UsageType.Directory);
										Add(S);
									}
									break;
								}
								case ListModes.Local:
								{
									foreach (var drive in lannevik.Sys.Drives.GetDrives())
									{
										Add(new SelectionItem(drive, drive, UsageType.Directory));
									}
									break;
								}
								// Special entries go in as one batch; they differ from the other
								// roots only in Path and Name.
								case ListModes.Special:
								{
									var special_items = new List<GiantSelectionListItemCacheItem>();
									foreach (var entry in special_pathes)
									{
										var S = new SelectionItem(entry.Key, entry.Value, UsageType.Directory);
										special_items.Add(new GiantSelectionListItemCacheItem(S, Color.Empty, Color.Empty, FontStyle.Regular));
									}
									this.Add(special_items);
									break;
								}
							}
							break;
						case ".":
							// Only folder changes; the list stays empty after Clear, and finally
							// still runs.
							folder = SpecialPathes.DocumentsLannevikAppNamePath;
							return;
						default:
							folder = value;

							// switch text end if its a file
							if (this.Mode == FileFolderSelectionDisplayModes.FilesActive)
							{
								// An existing file is split at its last backslash: its name is
								// kept in old_name for reselection, and its folder, with one
								// closing backslash, becomes the listing.
								if (File.FileExists(value))
								{
									old_name = folder.Split('\\', false, true, lannevik.Types.Text.Order.Last);
									folder = folder.Split('\\', false, true, lannevik.Types.Text.Order.Last, lannevik.Types.Text.Order.First);
									folder.TrimEnd('\\');
									folder.AppendChar('\\');
								}
								else if (!Directory.PathExists(value))
								{
									// A path that is neither a file nor a folder falls back to the
									// root listing; both that nested assignment's finally and this
									// one's run.
									Value = "\\";
									return;
								}
							}

							var items_to_add = new List<GiantSelectionListItemCacheItem>();
							List<DirectoryItem> all;
							// Directory listings give subfolders in all and the remaining entries
							// in others; others stays empty for the share and Special listings.
							List<DirectoryItem> others = new List<DirectoryItem>();

							switch (ListMode)
							{
								case ListModes.Devices:
								{
									var S = new SelectionItem("<=", "<=", UsageType.Indifferent);
									items_to_add.Add(new GiantSelectionListItemCacheItem(S, Color.Empty, Color.Empty, FontStyle.Regular));
									{
										PortableDevices.ListDirectoryItems((string)folder, "*", out all, out others);
										foreach (var di in all)
										{
											S = new SelectionItem(di.Path, di.Name, UsageType.Directory);
											items_to_add.Add(new GiantSelectionListItemCacheItem(S, Color.Empty, Color.Empty, FontStyle.Regular));

										}
									}
									break;
								}
								case ListModes.Network:
								{
									// With a single backslash, as in "\server", first and last
									// index agree and the machine's shares are listed; deeper
									// paths list directories.
									if (folder.LastIndex("\\") == folder.IndexOf("\\"))
									{
										var machines = Shares.ListShares((string)folder);
										foreach (var machine in machines)
										{
											// The share level gets no "<=" entry.
											var S = new SelectionItem(folder + machine, machine, UsageType.Directory);
											items_to_add.Add(new GiantSelectionListItemCacheItem(S, Color.Empty, Color.Empty, FontStyle.Regular));
										}
									}
									else
									{
										var S = new SelectionItem("<=", "<=", UsageType.Indifferent);
										items_to_add.Add(new GiantSelectionListItemCacheItem(S, Color.Empty, Color.Empty, FontStyle.Regular));
										{
											(_, all, others) = Directory.ListDirectoryItems((string)folder, "*");
											foreach (var di in all)
											{
												S = new SelectionItem(di.Path, di.Name, UsageType.Directory);
												items_to_add.Add(new GiantSelectionListItemCacheItem(S, Color.Empty, Color.Empty, FontStyle.Regular));
											}
										}
									}
									break;
								}
								case ListModes.Local:
								{
									var S = new SelectionItem("<=", "<=", UsageType.Indifferent);
									items_to_add.Add(new GiantSelectionListItemCacheItem(S, Color.Empty, Color.Empty, FontStyle.Regular));
									{
										(_, all, others) = Directory.ListDirectoryItems((string)folder, "*");
										foreach (var di in all)
										{
											S = new SelectionItem(di.Path, di.Name, UsageType.Directory);
											items_to_add.Add(new GiantSelectionListItemCacheItem(S, Color.Empty, Color.Empty, FontStyle.Regular));
										}
									}
									break;
								}
								case ListModes.Special:
								{
									break;
								}
							}

							// files
							if (Mode == FileFolderSelectionDisplayModes.FilesInactive)
							{
								// Files follow the folders: in FilesInactive mode they are drawn
								// in the inactive text color, in FilesActive mode with the
								// highlight color, and in other modes they are left out.
								foreach (var di in others)
								{
									var S = new SelectionItem(di.Path, di.Name, di.UsageType);
									items_to_add.Add(new GiantSelectionListItemCacheItem(S, ColorsConst.InactiveTextColor, Color.Empty, FontStyle.Regular));
								}
							}
							else
								if (Mode == FileFolderSelectionDisplayModes.FilesActive)
								{
									foreach (var di in others)
									{
										var S = new SelectionItem(di.Path, di.Name, di.UsageType);
										items_to_add.Add(new GiantSelectionListItemCacheItem(S, ColorsConst.HighlightBackColor, Color.Empty, FontStyle.Regular));
									}
								}


							// Only FilesActive listings are filtered; "<=" and directory-type
							// entries are never removed.
							if ((Mode == FileFolderSelectionDisplayModes.FilesActive) && (extension_set != null))
							{
								Text compare_string = ".";
								for (int i=0;i<items_to_add.Count;i++)
								{
									var S = items_to_add[i].Tag as SelectionItem;
									if ((S.UsageType != UsageType.Indifferent) && ((S.UsageType & UsageType.Indifferent) != UsageType.Directory))
									{
										bool found = false;
										foreach (string extension in extension_set.ExtensionNoJoker)
										{
											if (extension == "*")
											{
												found = true;
												break;
											}
											// Length 1 cuts the reused buffer back to "." before
											// each extension, so "txt" is tested as ".txt":
											// "a.txt" is kept and "b.doc" removed unless "*" is in
											// the set.
											compare_string.Length = 1;
											compare_string.Append(extension);
											if (S.Name.EndsWith(compare_string, false))
											{
												found = true;
												break;
											}
										}

										if (found == false)
										{
											// After RemoveAt the next item moves to index i, so i
											// is stepped back to test it too.
											items_to_add.RemoveAt(i);
											i--;
										}
									}
								}
							}

							this.Add(items_to_add);

							break;
					}
				}
				finally
				{
					// With no old_name the first row is selected; otherwise the index of the row
					// whose name equals old_name.
					match_filter.Clear();
					int selected_new = 0;
					if (((Text)old_name).IsEmpty() == false)
					{
						foreach (GiantSelectionListItemCacheItem SI in data_cache)
						{
							var X = SI.Tag as SelectionItem;
							if ((Text)X.Name == old_name)
							{
								break;
							}
							selected_new++;
						}
					}
					this.Selected = selected_new;
					// The setter also runs through GenericInvoker from FirstTime, so Focus is
					// marshalled when needed.
					if (this.InvokeRequired)
						this.Invoke((Func<bool>)Focus);
					else
						this.Focus();
					Enabled = !Feedback.WaitCursor(false);
				}
			}
		}
	}
}
