/*
 * Scans folder trees into EnhancedDirectoryItem nodes and creates a log for each run.
 * FlatListDirectoryItems walks the tree breadth-first and filters files and folders through
 * ordered include/exclude rules and reparse-point flags. Its result has two levels: one entry per
 * visited folder, holding the files kept from that folder. RecursiveListDirectoryItems builds a
 * nested tree instead. Count and Bytes sum over whichever shape was built, and CurrentReadedPath
 * shows the folder being read while a listing runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using lannevik.FileComparing.Structure;
using lannevik.Interface;
using lannevik.IO;
using lannevik.Generics;
using lannevik.Generics.Sort;
using lannevik.Sys;
using lannevik.Sys.Log;
using lannevik.Threads;
using lannevik.Types;
using lannevik.Universal;

namespace lannevik.FileComparing
{
    using Text = lannevik.Types.Text;
    /// <summary>
    /// The log name joins a timestamp, the process id and NameExtension, so two processes started
    /// at the same timestamp still get different names. The log is opened at the given level at
    /// once and begins with the Extended object written under "PairSetting".
    /// </summary>
    public class FileComparerLog : UserLog
    {
        public FileComparerLog(MsgLogLevel MsgLogLevel, Object Extended, string NameExtension, int OutDatedDays) 
            : base(TimeStamp.Now+ @"_" + Processes.CurrentProcessId + @"_" + NameExtension, OutDatedDays)
        {          
            this.Open(MsgLogLevel);
            this.WriteExtended("PairSetting", Extended);
        }
    }

    public class EnhancedDirectoryItem : DirectoryItem
    {
        /// <summary>
        /// Stays null here; nothing in this class computes it.
        /// </summary>
        public byte[] MD5Checksum = null;
        /// <summary>
        /// The scan root that PureName strips from folder paths; it is set only on the folder
        /// entries built by FlatListDirectoryItems.
        /// </summary>
        public Text RootPath = null;
        public List<EnhancedDirectoryItem> SubItems = new List<EnhancedDirectoryItem>();
        /// <summary>
        /// Marks the node as a folder so it can serve as the container for a listing.
        /// </summary>
        public EnhancedDirectoryItem()
        {
            this.ItemType = DirectoryItemTypes.HasSubfolders;
        }      
        public EnhancedDirectoryItem(DirectoryItem Item)
        {
            Fields.CopyPublicValues(Item, this);
        }

        /// <summary>
        /// Builds a nested tree: each subfolder becomes a child whose SubItems are filled by
        /// recursion, and the progress path is cleared afterwards.
        /// </summary>
        public void RecursiveListDirectoryItems(string Path)
        {
            this.RecursiveListDirectoryItems(Path, this);
            this.CurrentReadedPath = "";
        }
        private void RecursiveListDirectoryItems(string Path, EnhancedDirectoryItem Root)
        {
            // Starts from an empty list, so calling this again replaces an earlier listing instead
            // of adding to it.
            this.SubItems = new List<EnhancedDirectoryItem>();
            EnhancedDirectoryItem _newRoot;
            this.Path = Path;
            Root.CurrentReadedPath = Path;
            foreach (DirectoryItem _directory_item in lannevik.IO.Directory.ListDirectoryItems(Path, @"*", DirectoryItemTypes.HasSubfolders | DirectoryItemTypes.HasFiles).Item2)
            {
                _newRoot = new EnhancedDirectoryItem(_directory_item);
                if (_newRoot.ItemType == DirectoryItemTypes.HasSubfolders)
                {
                    // The child path is the parent path plus the name plus a backslash, so folder
                    // paths in this tree end with a separator.
                    _newRoot.RecursiveListDirectoryItems(_newRoot.Path + _newRoot.Name + @"\");
                }
                lock (this)
                {
                    this.SubItems.Add(_newRoot);
                }
            }
            // Each level is sorted by name only after all of its children have been added.
            Generics.Sort.QuickSort.SortTyped
                (SubItems, DirectoryItem.NameComparer, false);
        }
        /// <summary>
        /// Root is reset to an empty list on every call. A null rule list is treated as empty,
        /// which keeps every item. The walk checks Status after each folder, so another thread can
        /// pause or stop it.
        /// </summary>
        public void FlatListDirectoryItems(string Path, ref CommonStatus Status, bool IncludeJunctions,bool IncludeHardlinks, List<IncludeExcludeItem> IncludeExcludeDirs, List<IncludeExcludeItem> IncludeExcludeFiles)
        {
            #region setup
            this.SubItems = new List<EnhancedDirectoryItem>();
            this.Path = Path;
            if(IncludeExcludeDirs==null)
            {
                IncludeExcludeDirs = new List<IncludeExcludeItem>();
            }
            if(IncludeExcludeFiles==null)
            {
                IncludeExcludeFiles = new List<IncludeExcludeItem>();
            }
            IncludeExcludeMode _mode;
            int _index;
            List<DirectoryItem> 
                _delveInto;
            EnhancedDirectoryItem 
                _root,
                _file;
            Text _matcher = new Text();
            #endregion
            // Used as a queue: the for loop reads Count again on each pass, so folders appended
            // during the walk are visited later, in breadth-first order. For example, if the start
            // folder holds A and B, indexes 1 and 2 visit A and B before any subfolder of A.
            _delveInto = new List<DirectoryItem>();
            _delveInto.Add(new DirectoryItem(Path, DirectoryItemTypes.HasSubfolders));
            for (_index=0; _index < _delveInto.Count; _index++)
            {
                _root = new EnhancedDirectoryItem(_delveInto[_index]);
                // PureName needs this to work out paths relative to the scan root.
                _root.RootPath = Path;
                this.CurrentReadedPath = _delveInto[_index].Path + @"\" + _delveInto[_index].Name;
                foreach (DirectoryItem _directory_item in lannevik.IO.Directory.ListDirectoryItems(CurrentReadedPath, @"*", DirectoryItemTypes.HasSubfolders | DirectoryItemTypes.HasFiles))
                {
                    if (_directory_item.ItemType == DirectoryItemTypes.HasFiles)
                    {                        
                        // Files that are reparse points are skipped unless IncludeHardlinks is
                        // set.
                        if((_directory_item.Attributes & FileAttributes.ReparsePoint)==0 | IncludeHardlinks)
                        {
                            _file = new EnhancedDirectoryItem(_directory_item);
                            _matcher.Clear();
                            // Full-path patterns match against the lowercased full path, as for
                            // folders, while the other branch matches the bare name.
                            _matcher.Append(_file.PathFilename);
                            _matcher.ToLower();
                            // The mode starts at Include. Each rule in order gets its match result
                            // and the mode so far, and the file is kept only if the final mode is
                            // Include.
                            _mode = IncludeExcludeMode.Include;
                            foreach (IncludeExcludeItem _patt_item in IncludeExcludeFiles)
                            {                                
                                if (_patt_item.FullCompare)
                                {
                                    _mode = _patt_item.Result(_matcher.MatchesPlaceholder(_patt_item.Pattern, true), _mode);
                                }
                                else
                                {
                                    // Name-only rules test the bare file name, with the case flag
                                    // passed as false.
                                    _mode = _patt_item.Result(_file.Name.MatchesPlaceholder(_patt_item.Pattern, false), _mode);
                                }
                            }
                            if (_mode == IncludeExcludeMode.Include)
                            {
                                lock (this)
                                {
                                    _root.SubItems.Add(_file);
                                }
                            }
                        }                       
                    }
                    else
                    {
                        // Folders that are reparse points are skipped unless IncludeJunctions is
                        // set. A folder that is rejected is never queued, so its whole subtree is
                        // left out.
                        if ((_directory_item.Attributes & FileAttributes.ReparsePoint) == 0 | IncludeJunctions)
                        {
                            _matcher.Clear();
                            _matcher.Append(_directory_item.PathFilename);
                            _matcher.ToLower();
                            _mode = IncludeExcludeMode.Include;
                            foreach (IncludeExcludeItem _patt_item in IncludeExcludeDirs)
                            {
                                if (_patt_item.FullCompare)
                                {
                                    _mode = _patt_item.Result(_matcher.MatchesPlaceholder(_patt_item.Pattern, true), _mode);
                                }
                                else
                                {
                                    _mode = _patt_item.Result(_directory_item.Name.MatchesPlaceholder(_patt_item.Pattern, false), _mode);
                                }
                            }
                            if (_mode == IncludeExcludeMode.Include)
                            {
                                lock (this)
                                {
                                    _delveInto.Add(_directory_item);
                                }
                            }
                        }
                        
                    }
                }
                // A folder entry is added only after its files are listed, so readers never see a
                // half-filled entry. Folders with no kept files are added as well.
                lock(this)
                {
                    SubItems.Add(_root);
                }
                // While Status is StartInactive the walk sleeps in 200 ms steps. Any status other
                // than Running then ends the walk after the current folder.
                while(Status == CommonStatus.StartInactive)
                {
                    Thread.Sleep(200);
                }
                if(Status != CommonStatus.Running)
                {
                    break;
                }
            }
            // Only the folder entries are sorted by name here; the files inside each entry stay in
            // listing order.
            Generics.Sort.QuickSort.SortTyped
                (SubItems, DirectoryItem.NameComparer, false);
            CurrentReadedPath = "";
        }       
        /// <summary>
        /// For a file this is the result of splitting Name on '.'. For a folder it is the path with
        /// the RootPath prefix removed, so it needs RootPath to be set.
        /// </summary>
        public Text PureName => ItemType==DirectoryItemTypes.HasFiles?Name.Split('.',false):base.PathFilename.Subtext(RootPath.Length);
        
        /// <summary>
        /// Counts all descendants but not the node itself. Example: a flat listing with two folders
        /// holding 3 and 1 files gives 2 + 3 + 1 = 6.
        /// </summary>
        public int Count
        {
            get
            {
                int _count;
                lock(this)
                {
                    _count = SubItems.Count;
                    foreach (EnhancedDirectoryItem item in this.SubItems)
                    {
                        _count += item.Count;
                    }
                }
                return _count;
            }
        }
        /// <summary>
        /// The node's own Size plus the Bytes of every descendant, summed recursively under each
        /// node's lock.
        /// </summary>
        public long Bytes
        {
            get
            {
                long _count;
                lock(this)
                {
                    _count = base.Size;
                    foreach (EnhancedDirectoryItem item in this.SubItems)
                    {
                        _count += item.Bytes;
                    }
                }
                return _count;
            }
        }
        /// <summary>
        /// The folder currently being read; it is reset to an empty string when a listing finishes.
        /// </summary>
        public string CurrentReadedPath { get; private set; }
    }
}
