/*
 * Compares two directory trees file by file. Both trees are listed on their own threads,
 * directories are paired by name, then the files in each pair are paired by name and judged by
 * size and MD5 checksum. StartWorker stores both roots with their include/exclude lists and starts
 * Worker on a new thread. Worker runs the reads, the pairing in Compare and CompareFileList, and
 * the per-file check in CompareFile, then sets CommonStatus and raises DoneCallback. The public
 * CommonStatus field is read by every loop and passed by reference to the listing and hashing
 * calls, so changing it pauses or ends the run. Progress goes to a LogList, where lines are
 * appended or rewritten in place, to an optional FileComparerLog, and to two Tickers that refresh
 * the reading lines and the byte progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using lannevik.Types;
using lannevik.Universal;
using lannevik.Sys;
using lannevik.Framework;
using lannevik.Actuator;
using lannevik.Threads;
using lannevik.IO;
using lannevik.Crypt;
using lannevik.Generics.Sort;
using lannevik.Generics;
using lannevik.Sys.Log;

namespace lannevik.FileComparing
{
    using Text = lannevik.Types.Text;
    /// <summary>
    /// One instance drives one run at a time. Worker resets the counters and clears the log list
    /// when it starts, and StartWorker replaces both thread parameters on each call.
    /// </summary>
    public class FileComparer
    {
        /// <summary>
        /// Read by CompareFile and at the end of Worker. When false, each pair's Compare message is
        /// appended as a new line; when true, it rewrites the line at compare_log_index.
        /// </summary>
        private bool ListErrorsOnly { get; set; } = false;

        /// <summary>
        /// Each read increments log_counter, so every use gives a new log entry number: with
        /// log_counter at 0, the next read returns 1.
        /// </summary>
        private int LogCounter
        {
            get
            {
                log_counter++;
                return log_counter;
            }
        }

        /// <summary>
        /// Shared control flag. WorkRunning lets the loops proceed, WorkPausing makes them wait in
        /// 200 ms sleeps, and any other value ends them; it is also passed by reference into the
        /// listing and hashing calls.
        /// </summary>
        public CommonStatus CommonStatus;

        /// <summary>
        /// Write-only from outside. When set, it receives byte progress from the compare ticker and
        /// a final 100/100 from Worker.
        /// </summary>
        public ProgressBeam ProgressBar { private get; set; }

        private Thread worker = null;
        private Thread source_thread = null;
        private Thread compare_thread = null;
        public bool UseMultiThreading { get; set; } = true;
        /// <summary>
        /// Created by Worker with two permits, or one when UseMultiThreading is false. ReadTree and
        /// CompareFileThread each hold a permit while they work, so with one permit the two tree
        /// reads, and later the two hashes, run one after the other.
        /// </summary>
        private Semaphore sema_mutithreading = null;
        /// <summary>
        /// Per-side state filled by StartWorker and ReadTree: the root path, the filter lists, the
        /// listed tree, its totals and the running byte counts that the tickers read.
        /// </summary>
        private Structure.ThreadParameter source_data = null;
        private Structure.ThreadParameter compare_data = null;
        private Ticker read_ticker = null;
        private Ticker compare_ticker = null;
        private LogList log_list = null;
        private int log_counter = 0;
        /// <summary>
        /// Index of the log line that the current compare messages rewrite; it stays -1 until
        /// LogNewLine first appends a line.
        /// </summary>
        private ThreadSaveCounter compare_log_index = new ThreadSaveCounter(-1);
        /// <summary>
        /// True only while CompareFile waits for the two hashes. The compare ticker checks it under
        /// its lock before rewriting the line with hash progress.
        /// </summary>
        private ThreadSaveBool is_comparing = new ThreadSaveBool();
        /// <summary>
        /// The Compare message of the current pair; the compare ticker appends size and percent to
        /// its text.
        /// </summary>
        private UserLogData compare_uld = null;
        /// <summary>
        /// Tells LogNewLine whether to append a new line (true) or rewrite the one at
        /// compare_log_index (false). The warning and error paths set it true after logging, so the
        /// next message appends, unless CompareFile resets the flag first.
        /// </summary>
        private ThreadSaveBool new_line_needed = new ThreadSaveBool();
        private Fifo<UserLogData> uld_list = new Fifo<UserLogData>();
        /// <summary>
        /// Scratch text that both ticker handlers use to build the line they write.
        /// </summary>
        private Text txt = "";
        /// <summary>
        /// Each hashed or size-checked file pair adds 2 to one of these counters, one per side.
        /// Each missing directory, missing file or case mismatch adds 1 to the error counter.
        /// </summary>
        private ThreadSaveCounter counter_done_without_error = new ThreadSaveCounter();
        private ThreadSaveCounter counter_done_with_errors = new ThreadSaveCounter();
        private ThreadSaveCounter counter_total_objects = new ThreadSaveCounter();
        /// <summary>
        /// Set by LogNewLine when a warning is logged. Worker uses it only when the error counter
        /// is 0.
        /// </summary>
        private bool warnings_exist = false;

        /// <summary>
        /// These stay null until IncludeExcludeSettings is assigned. CheckPattern returns Nothing
        /// in that case.
        /// </summary>
        private List<IncludeExcludeItem> source_in_exclude_dirs = null;
        private List<IncludeExcludeItem> source_in_exclude_files = null;
        private List<IncludeExcludeItem> compare_in_exclude_dirs = null;
        private List<IncludeExcludeItem> compare_in_exclude_files = null;

        /// <summary>
        /// Rebuilds all four lists from scratch on every assignment. Each item goes to the source
        /// list for its type (directory or file), and some also go to the compare list for that
        /// type.
        /// </summary>
        public List<IncludeExcludeItem> IncludeExcludeSettings
        {
            set
            {
                source_in_exclude_dirs = new List<IncludeExcludeItem>();
                source_in_exclude_files = new List<IncludeExcludeItem>();
                compare_in_exclude_dirs = new List<IncludeExcludeItem>();
                compare_in_exclude_files = new List<IncludeExcludeItem>();
                foreach (IncludeExcludeItem item in value)
                {
                    IncludeExcludeItem new_item = new IncludeExcludeItem(item);
                    if (new_item.Type == IncludeExcludeType.Directory)
                        source_in_exclude_dirs.Add(new_item);
                    else
                        source_in_exclude_files.Add(new_item);

                    // Only Exclude and ExlcudeCompare items filter the compare tree. Example: an
                    // Exclude directory item lands in both source_in_exclude_dirs and
                    // compare_in_exclude_dirs, while a directory item of any other mode lands only
                    // in the source list.
                    if (new_item.Mode == IncludeExcludeMode.ExlcudeCompare || new_item.Mode == IncludeExcludeMode.Exclude)
                        if (new_item.Type == IncludeExcludeType.Directory)
                            compare_in_exclude_dirs.Add(new_item);
                        else
                            compare_in_exclude_files.Add(new_item);
                }
            }
        }

        public bool IncludeJunctions { get; set; }
        public bool IncludeHardlinks { get; set; }

        public FileComparerLog FileComparerLog { get; set; }

        /// <summary>
        /// The LogList is kept for the life of the object and is cleared at the start of every
        /// Worker run.
        /// </summary>
        public FileComparer(LogList LogList)
        {
            log_list = LogList;
        }

        /// <summary>
        /// Call this after IncludeExcludeSettings. The thread parameters take the list references
        /// current at this moment, and a later assignment builds new lists that this run does not
        /// see.
        /// </summary>
        public void StartWorker(string SourcePath, string ComparePath)
        {
            source_data = new Structure.ThreadParameter();
            source_data.in_exclude_dirs = source_in_exclude_dirs;
            source_data.in_exclude_files = source_in_exclude_files;
            // TrimEnd plus one backslash gives exactly one trailing separator: both D:\x and
            // D:\x\\ become D:\x\.
            source_data.path = SourcePath.TrimEnd('\\') + @"\";
            compare_data = new Structure.ThreadParameter();
            compare_data.in_exclude_dirs = compare_in_exclude_dirs;
            compare_data.in_exclude_files = compare_in_exclude_files;
            compare_data.path = ComparePath.TrimEnd('\\') + @"\";

            worker = new Thread(Worker);
            worker.Name = "Worker";
            worker.Start();
        }

        /// <summary>
        /// Runs the whole job in a fixed order. It resets the counters and the log, reads both
        /// trees while the read ticker refreshes their lines, then computes totals. Next it
        /// compares under the compare ticker, then reports 100% and the final status. Called
        /// directly, it blocks the caller until done.
        /// </summary>
        public void Worker()
        {
            // This entry takes its number before log_counter is reset, so the Start line below
            // gets number 1.
            if (FileComparerLog != null)
                FileComparerLog.Write(new UserLogData(LogCounter, MsgLogLevel.Information, Language.Translate["FileComparing.MsgComparing"], nameof(Worker)));
            log_counter = 0;
            counter_done_without_error.Value = 0;
            counter_total_objects.Value = 0;
            counter_done_with_errors.Value = 0;
            new_line_needed.Value = true;
            log_list.Clear();
            UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Information, "Start", "System");
            log_list.Add(uld);

            if (UseMultiThreading == true)
                sema_mutithreading = new Semaphore(2, 2);
            else
                sema_mutithreading = new Semaphore(1, 1);

            source_thread = new Thread(ReadTree);
            source_thread.Name = "SourceTree";
            source_thread.Start(source_data);
            compare_thread = new Thread(ReadTree);
            compare_thread.Name = "CompareTree";
            compare_thread.Start(compare_data);

            read_ticker = new Ticker(ReadTickerEventHandler, log_list, "FileComparer-ReadTicker");
            read_ticker.Start();

            // Both reads must finish before totals are taken, because Compare walks the complete
            // sorted lists.
            source_thread.Join();
            compare_thread.Join();

            // Stopped after the joins so the reading lines get no more refreshes. ReadTree has
            // already written their final text.
            read_ticker.Stop(0);

            source_data.files_total = source_data.dirs.Count;
            source_data.bytes_total = source_data.dirs.Bytes;
            compare_data.files_total = compare_data.dirs.Count;
            compare_data.bytes_total = compare_data.dirs.Bytes;

            // The totals count files, not directories. Each entry of dirs.SubItems is treated as a
            // directory whose SubItems are its files, so a directory with 3 files on each side
            // adds 6.
            counter_total_objects.Value = 0;
            foreach (EnhancedDirectoryItem item in source_data.dirs.SubItems)
                counter_total_objects.Add(item.SubItems.Count);
            foreach (EnhancedDirectoryItem item in compare_data.dirs.SubItems)
                counter_total_objects.Add(item.SubItems.Count);

            compare_ticker = new Ticker(CompareTickerEventHandler, log_list, "FileComparer-CompareTicker");
            compare_ticker.Start();

            Compare();

            compare_ticker.Stop();
            // Reports completion even if the loops ended early, so listeners always see 100 at the
            // end.
            ProgressCallback?.Invoke(counter_done_without_error, counter_done_with_errors, counter_total_objects, 100);
            if (ProgressBar != null)
                GenericInvoker.GenericActionInvoker<long, long>(ProgressBar, nameof(ProgressBar.SetValue), 100, 100);

            // A close requested during the run (CloseForm) is kept for DoneCallback.
            CommonStatus requested = CommonStatus;
            // Any error gives WorkCompletedWithError. Without errors, a logged warning gives
            // WorkCompletedWithWarnings; otherwise the result is WorkCompleted. The same result is
            // copied to FileComparerLog.CompletingStatus when a log is set.
            if (counter_done_with_errors == 0)
            {
                if (warnings_exist)
                {
                    CommonStatus = CommonStatus.WorkCompletedWithWarnings;
                    if (FileComparerLog != null)
                        FileComparerLog.CompletingStatus = MsgLogResult.CompletedWithWarnings;
                }
                else
                {
                    CommonStatus = CommonStatus.WorkCompleted;
                    if (FileComparerLog != null)
                        FileComparerLog.CompletingStatus = MsgLogResult.CompletedSuccessfully;
                }
            }
            else
            {
                CommonStatus = CommonStatus.WorkCompletedWithError;
                if (FileComparerLog != null)
                    FileComparerLog.CompletingStatus = MsgLogResult.CompletedWithError;
            }

            uld = new UserLogData(LogCounter, MsgLogLevel.Information, Language.Translate["FileComparing.MsgDone"], "System");
            // With ListErrorsOnly false, the Done message appends a new line; otherwise it
            // rewrites the line at compare_log_index.
            new_line_needed.Value =  !ListErrorsOnly;
            LogNewLine(uld);
            if (requested == CommonStatus.CloseForm)
                CommonStatus = requested;
            if (DoneCallback != null)
                DoneCallback();
        }

        /// <summary>
        /// Thread body for one side. It holds a semaphore permit while listing and keeps a log line
        /// whose index in data.log_index lets the read ticker refresh it. It then sorts the list,
        /// writes the final count line and releases the permit.
        /// </summary>
        private void ReadTree(object Params)
        {
            sema_mutithreading.WaitOne();
            Structure.ThreadParameter data = Params as Structure.ThreadParameter;
            UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Information, Language.Translate["FileComparing.MsgReadingPath"] + data.path, "ReadTree");
            data.log_index.Value = log_list.Add(uld);
            if (FileComparerLog != null)
                FileComparerLog.Write(uld);
            // CommonStatus is passed by reference, so the listing sees status changes made while
            // it runs.
            data.dirs.FlatListDirectoryItems(data.path, ref CommonStatus, IncludeJunctions, IncludeHardlinks, data.in_exclude_dirs, data.in_exclude_files);
            // Sorted because Compare pairs the two lists with a merge walk that needs both in
            // order.
            QuickSort.SortTyped<EnhancedDirectoryItem>(data.dirs.SubItems, DirectoryItem.PathFilenameComparer);

            // The index is copied before being set to -1. From then on the read ticker skips this
            // side, so it cannot overwrite the final line written below.
            int log_index = data.log_index;
            data.log_index.Value = -1;
            Text txt = Language.Translate["FileComparing.MsgReadedPath"] + data.dirs.Count.PadLeftInteger() + " " + Language.Translate["FileComparing.MsgReadingObjects"] + " / " + data.dirs.Bytes.PadLeftInteger() + Language.Translate["FileComparing.MsgBytesFrom"] + data.path;
            uld = new UserLogData(0, MsgLogLevel.Information, txt, "ReadTree");
            log_list.Update(log_index, uld);
            if (FileComparerLog != null)
                FileComparerLog.Write(uld);
            sema_mutithreading.Release();
        }

        /// <summary>
        /// Called by read_ticker while the trees are read. For each side with an active line (index
        /// not -1), it rewrites that line with the objects and bytes found so far. The check and
        /// the update run under the counter's lock, so both use one index value; update failures
        /// are ignored.
        /// </summary>
        private void ReadTickerEventHandler(object Obj, TickerEventArgs e)
        {
            source_data.log_index.Lock();
            if (source_data.log_index.UnsafeValue != -1)
            {
                // OK, we can read Tree
                txt = Language.Translate["FileComparing.MsgReadingPath"] + source_data.dirs.Count.PadLeftInteger() + " " + Language.Translate["FileComparing.MsgReadingObjects"] + " / " + source_data.dirs.Bytes.PadLeftInteger() + Language.Translate["FileComparing.MsgBytesFrom"] + source_data.path;
                UserLogData uld = new UserLogData(0, MsgLogLevel.Information, txt.ToString(), nameof(ReadTree));
                try
                {
                    log_list.Update(source_data.log_index, uld);
                }
                catch (Exception ex)
                {

                }
            }
            source_data.log_index.Release();

            compare_data.log_index.Lock();
            if (compare_data.log_index.UnsafeValue != -1)
            {
                // OK, we can read Tree
                txt = Language.Translate["FileComparing.MsgReadingPath"] + compare_data.dirs.Count.PadLeftInteger() + " " + Language.Translate["FileComparing.MsgReadingObjects"] + " / " + compare_data.dirs.Bytes.PadLeftInteger() + Language.Translate["FileComparing.MsgBytesFrom"] + compare_data.path;
                UserLogData uld = new UserLogData(0, MsgLogLevel.Information, txt.ToString(), nameof(ReadTree));
                try
                {
                    log_list.Update(compare_data.log_index, uld);
                }
                catch (Exception ex)
                {

                }
            }
            compare_data.log_index.Release();
        }

        /// <summary>
        /// Merge walk over the two sorted directory lists, ending early when CommonStatus leaves
        /// WorkRunning and WorkPausing. Example: source [a, b, d] and compare [a, c, d]. First a is
        /// paired, then b is missing in compare (i moves on), then c is missing in source (j moves
        /// on), and finally d is paired.
        /// </summary>
        private void Compare()
        {
            int i = 0;
            int j = 0;

            List<EnhancedDirectoryItem> source_list = source_data.dirs.SubItems;
            List<EnhancedDirectoryItem> compare_list = compare_data.dirs.SubItems;
            while ((CommonStatus == CommonStatus.WorkRunning || CommonStatus == CommonStatus.WorkPausing) && (i < source_list.Count || j < compare_list.Count))
            {
                // Pausing spins here, so no new directory is started until the status changes.
                while (CommonStatus == CommonStatus.WorkPausing)
                    Thread.Sleep(200);

                // Once one list is used up, every remaining entry of the other side is missing.
                // Its bytes count as done so progress still reaches the total, and it counts as
                // one error.
                if (i < source_list.Count && j >= compare_list.Count)
                {
                    source_data.bytes_done += source_list[i].Bytes;
                    counter_done_with_errors++;
                    UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Warning, Language.Translate["FileComparing.MsgMissingComparePath"] + source_list[i].PathFilename, "Compare");
                    LogNewLine(uld);
                    new_line_needed.Value = true;
                    i++;
                    continue;
                }

                if (i >= source_list.Count && j < compare_list.Count)
                {
                    compare_data.bytes_done += compare_list[j].Bytes;
                    counter_done_with_errors++;
                    UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Warning, Language.Translate["FileComparing.MsgMissingSourcePath"] + compare_list[j].PathFilename, "Compare");
                    LogNewLine(uld);
                    new_line_needed.Value = true;
                    j++;
                    continue;
                }

                // Names are compared in lower case, so Docs and docs pair up. A pair whose exact
                // names differ is logged as a case mismatch and counted as one error, but its
                // files are still compared.
                int compare = source_list[i].PureName.ToLower().CompareTo(compare_list[j].PureName.ToLower());
                if (compare == 0)
                {
                    if (source_list[i].PureName != compare_list[j].PureName)
                    {
                        counter_done_with_errors++;
                        UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Warning, Language.Translate["FileComparing.MsgCassensitiveMismatch"] + source_list[i].PathFilename, "Compare");
                        LogNewLine(uld);
                        new_line_needed.Value = true;
                    }
                    CompareFileList(source_list[i].SubItems, compare_list[j].SubItems);
                    i++;
                    j++;
                }
                else
                {
                    if (compare < 0)
                    {
                        source_data.bytes_done += source_list[i].Bytes;
                        counter_done_with_errors++;
                        UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Warning, Language.Translate["FileComparing.MsgMissingComparePath"] + source_list[i].PathFilename, "Compare");
                        LogNewLine(uld);
                        i++;
                        new_line_needed.Value = true;
                        continue;
                    }
                    else if (compare > 0)
                    {
                        compare_data.bytes_done += compare_list[j].Bytes;
                        counter_done_with_errors++;
                        UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Warning, Language.Translate["FileComparing.MsgMissingSourcePath"] + compare_list[j].PathFilename, "Compare");
                        LogNewLine(uld);
                        j++;
                        new_line_needed.Value = true;
                        continue;
                    }
                }
            } // End Loop
        }

        /// <summary>
        /// Returns the mode of the last source directory pattern that matches Dir, because later
        /// matches overwrite result. FullCompare patterns are matched against the lower-case pure
        /// name wrapped in backslashes, for example \docs\; other patterns are matched against the
        /// lower-case Name.
        /// </summary>
        private IncludeExcludeMode CheckPattern(EnhancedDirectoryItem Dir)
        {
            if (source_in_exclude_dirs == null)
                return IncludeExcludeMode.Nothing;

            IncludeExcludeMode result = IncludeExcludeMode.Nothing;
            string cmp_path = new Text(@"\" + Dir.PureName.ToLower() + @"\");
            string cmp_file = Dir.Name.ToLower();
            foreach (IncludeExcludeItem item in source_in_exclude_dirs)
            {
                if (item.FullCompare == true)
                {
                    if (Text.MatchesPlaceholder(cmp_path, item.Pattern, false) == true)
                        result = item.Mode;
                }
                else
                {
                    if (Text.MatchesPlaceholder(cmp_file, item.Pattern, false) == true)
                        result = item.Mode;
                }
            }
            return result;
        }

        /// <summary>
        /// Same merge walk as Compare, one level down. Matched files go to CompareFile, and
        /// unmatched ones are reported as missing, with their Size added to that side's bytes_done.
        /// </summary>
        private void CompareFileList(List<EnhancedDirectoryItem> SourceList, List<EnhancedDirectoryItem> CompareList)
        {
            int i = 0;
            int j = 0;

            // Sorting is in place, so the directories' own SubItems lists are reordered.
            QuickSort.SortTyped<EnhancedDirectoryItem>(SourceList, DirectoryItem.NameComparerCaseInsensitive);
            QuickSort.SortTyped<EnhancedDirectoryItem>(CompareList, DirectoryItem.NameComparerCaseInsensitive);
            while ((CommonStatus == CommonStatus.WorkRunning || CommonStatus == CommonStatus.WorkPausing) && (i < SourceList.Count || j < CompareList.Count))
            {
                while (CommonStatus == CommonStatus.WorkPausing)
                    Thread.Sleep(200);

                if (i < SourceList.Count && j >= CompareList.Count)
                {
                    EnhancedDirectoryItem s_dir_item = SourceList[i];
                    source_data.bytes_done += s_dir_item.Size;
                    counter_done_with_errors++;
                    UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Warning, Language.Translate["FileComparing.MsgMissingCompareFile"] + s_dir_item.PathFilename, "Compare");
                    LogNewLine(uld);
                    new_line_needed.Value = true;
                    i++;
                    continue;
                }

                if (i >= SourceList.Count && j < CompareList.Count)
                {
                    EnhancedDirectoryItem c_dir_item = CompareList[j];
                    compare_data.bytes_done += c_dir_item.Size;
                    counter_done_with_errors++;
                    UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Warning, Language.Translate["FileComparing.MsgMissingSourceFile"] + c_dir_item.PathFilename, "Compare");
                    LogNewLine(uld);
                    j++;
                    new_line_needed.Value = true;
                    continue;
                }

                EnhancedDirectoryItem s_item = SourceList[i];
                EnhancedDirectoryItem c_item = CompareList[j];
                // Text.ToLower works in place, so the names are lowered as string copies.
                string source_name = ((string)s_item.Name).ToLower();
                string compare_name = ((string)c_item.Name).ToLower();
                // The walk relies on this order agreeing with NameComparerCaseInsensitive used in
                // the sort; if they differ, a present file can be reported as missing.
                int compare = Text.Compare(source_name, compare_name);
                if (compare == 0)
                {
                    if (s_item.Name != c_item.Name)
                    {
                        counter_done_with_errors++;
                        UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Warning, Language.Translate["FileComparing.MsgCassensitiveMismatch"] + s_item.PathFilename, "Compare");
                        LogNewLine(uld);
                        new_line_needed.Value = true;
                    }
                    CompareFile(s_item, c_item);
                    i++;
                    j++;
                }
                else
                {
                    if (compare < 0)
                    {
                        source_data.bytes_done += SourceList[i].Size;
                        counter_done_with_errors++;
                        UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Warning, Language.Translate["FileComparing.MsgMissingCompareFile"] + s_item.PathFilename, "Compare");
                        LogNewLine(uld);
                        i++;
                        new_line_needed.Value = true;
                        continue;
                    }
                    else if (compare > 0)
                    {
                        compare_data.bytes_done += CompareList[j].Size;
                        counter_done_with_errors++;
                        UserLogData uld = new UserLogData(LogCounter, MsgLogLevel.Warning, Language.Translate["FileComparing.MsgMissingSourceFile"] + c_item.PathFilename, "Compare");
                        LogNewLine(uld);
                        j++;
                        new_line_needed.Value = true;
                        continue;
                    }
                }
            } // End Loop
        }

        /// <summary>
        /// Judges one pair. Unequal sizes fail at once without reading either file. Otherwise both
        /// files are hashed on separate runs, and the pair counts as 2 successes when the MD5
        /// arrays are equal. It counts as 2 errors on a mismatch or when a hash could not be read.
        /// </summary>
        private void CompareFile(EnhancedDirectoryItem SourceData, EnhancedDirectoryItem CompareData)
        {
            new_line_needed.Value = !ListErrorsOnly;
            // Kept in compare_uld so the compare ticker can append hash progress to this line.
            compare_uld = new UserLogData(LogCounter, MsgLogLevel.Debug, Language.Translate["FileComparing.MsgCompare"] + SourceData.PathFilename, "Compare");
            LogNewLine(compare_uld);

            // The size check comes first, so differing files are never read; both sizes still go
            // into bytes_done to keep progress moving.
            if (SourceData.Size != CompareData.Size)
            {
                counter_done_with_errors.Add(2);
                UserLogData uld = new UserLogData(compare_log_index, MsgLogLevel.Error, Language.Translate["FileComparing.MsgErrSizeMismatch"] + SourceData.PathFilename, "Compare");
                log_list.Update(compare_log_index, uld);
                source_data.bytes_done += SourceData.Size;
                compare_data.bytes_done += CompareData.Size;
                new_line_needed.Value = true;
                return;
            }
            // Set before the runs start so the ticker shows hash percent only while hashing is
            // under way.
            is_comparing.Value = true;
            try
            {
                // Each run hashes one file and takes its own semaphore permit. Waiting on both
                // guarantees both checksums are final before they are read below.
                Run source_run = new RunAction<EnhancedDirectoryItem, ContinueProgressDelegate>(CompareFileThread, SourceData, new ContinueProgressDelegate(SourceProgressCallback));
                RunAction<EnhancedDirectoryItem, ContinueProgressDelegate> compare_run = new RunAction<EnhancedDirectoryItem, ContinueProgressDelegate>(CompareFileThread, CompareData, new ContinueProgressDelegate(CompareProgressCallback));
                source_run.Wait();
                compare_run.Wait();
            }
            catch (Exception ex)
            {
            }
            is_comparing.Value = false;
            // A pause during the hashing waits here, so the pair is still reported.
            while (CommonStatus == CommonStatus.WorkPausing)
                Thread.Sleep(200);

            // If the run was stopped or closed during hashing, the pair is left uncounted and its
            // bytes are not added.
            if (CommonStatus != CommonStatus.WorkRunning)
                return;
            // Current-file bytes are zeroed before the sizes are added to bytes_done, so the
            // ticker does not count this file twice.
            source_data.bytes_current_done = 0;
            compare_data.bytes_current_done = 0;

            // A null checksum is what CompareFileThread leaves when hashing threw, so it is
            // reported as access denied.
            if (SourceData.MD5Checksum == null)
            {
                counter_done_with_errors.Add(2);
                UserLogData uld = new UserLogData(0, MsgLogLevel.Error, Language.Translate["FileComparing.MsgErrAccessDenied"] + SourceData.PathFilename, "Compare");
                log_list.Update(compare_log_index, uld);
                if (FileComparerLog != null)
                    FileComparerLog.Write(uld);

                source_data.bytes_done += SourceData.Size;
                new_line_needed.Value = true;
                return;
            }

            if (CompareData.MD5Checksum == null)
            {
                counter_done_with_errors.Add(2);
                UserLogData uld = new UserLogData(0, MsgLogLevel.Error, Language.Translate["FileComparing.MsgErrAccessDenied"] + CompareData.PathFilename, "Compare");
                log_list.Update(compare_log_index, uld);
                if (FileComparerLog != null)
                    FileComparerLog.Write(uld);

                compare_data.bytes_done += CompareData.Size;
                new_line_needed.Value = true;
                return;
            }

            source_data.bytes_done += SourceData.Size;
            compare_data.bytes_done += CompareData.Size;

            // Equal sizes and equal MD5 arrays are the only success case.
            if (ArrayHandler.CompareByteArray(SourceData.MD5Checksum, CompareData.MD5Checksum))
            {
                counter_done_without_error.Add(2);
                UserLogData uld = new UserLogData(0, MsgLogLevel.Success, Language.Translate["FileComparing.MsgCompare"] + SourceData.PathFilename + " Ok", "Compare");
                log_list.Update(compare_log_index, uld);
                if (FileComparerLog != null)
                    FileComparerLog.Write(uld);
                // Leaves the Ok line open for rewriting: the next LogNewLine call replaces it
                // instead of appending, unless the flag is set true first.
                new_line_needed.Value = false;
            }
            else
            {
                counter_done_with_errors.Add(2);
                UserLogData uld = new UserLogData(0, MsgLogLevel.Error, Language.Translate["FileComparing.MsgErrCompareFailed"] + SourceData.PathFilename, "Compare");
                log_list.Update(compare_log_index, uld);
                if (FileComparerLog != null)
                    FileComparerLog.Write(uld);
                new_line_needed.Value = true;
                return;
            }
        }

        /// <summary>
        /// Run body for one file. The permit is released in finally so a failing hash cannot block
        /// the other side. An exception leaves MD5Checksum null for CompareFile to report.
        /// </summary>
        private void CompareFileThread(EnhancedDirectoryItem enhancedDirectoryItem, ContinueProgressDelegate ProgressCallback)
        {
            sema_mutithreading.WaitOne();
            try
            {
                enhancedDirectoryItem.MD5Checksum = Checksum.MD5ArrayFromFile(enhancedDirectoryItem.PathFilename, ref CommonStatus, ProgressCallback, IO.Coding.UTF8);
            }
            catch (Exception)
            {
                enhancedDirectoryItem.MD5Checksum = null;
            }
            finally
            {
                sema_mutithreading.Release();
            }
        }

        /// <summary>
        /// Stores the running hash progress for the compare ticker. It returns true only while the
        /// status is WorkRunning, and that value goes back to the hashing call as its continue
        /// flag.
        /// </summary>
        private bool SourceProgressCallback(double Percent, long Done, long Total)
        {
            source_data.bytes_current_done = Done;
            source_data.bytes_current_total = Total;
            source_data.percent_done = Percent;
            return CommonStatus == CommonStatus.WorkRunning;
        }

        /// <summary>
        /// Unlike the source callback, this leaves bytes_current_total alone. The ticker shows the
        /// source file's size, which equals this one because size mismatches return before hashing.
        /// </summary>
        private bool CompareProgressCallback(double Percent, long Done, long Total)
        {
            compare_data.bytes_current_done = Done;
            compare_data.percent_done = Percent;
            return CommonStatus == CommonStatus.WorkRunning;
        }

        /// <summary>
        /// Computes overall byte progress as finished bytes plus the current file's bytes on both
        /// sides, over both totals. Example: totals 600 and 400 with 250 bytes done give 25%. The
        /// result goes to ProgressCallback and ProgressBar, and failures in either are ignored.
        /// </summary>
        private void CompareTickerEventHandler(object Obj, TickerEventArgs e)
        {
            long done;
            long total;
            double percent;

            try
            {
                done = source_data.bytes_done + source_data.bytes_current_done + compare_data.bytes_done + compare_data.bytes_current_done;
                total = source_data.bytes_total + compare_data.bytes_total;
                percent = done * 100d / total;
            }
            catch(Exception ex)
            {
                return;
            }

            try
            {
                ProgressCallback?.Invoke(counter_done_without_error, counter_done_with_errors, counter_total_objects, percent);
            }
            catch (Exception ex)
            {

            }

            try
            {
                ProgressBar?.SetValue(done, total);
            }
            catch (Exception ex)
            {
            }

            is_comparing.Lock();
            try
            {
                if (is_comparing == true && compare_uld != null)
                {
                    // Shows the mean of both hash percentages. Example: source at 40% and compare
                    // at 60% give 50.
                    percent = (source_data.percent_done + compare_data.percent_done) / 2; ;
                    txt = compare_uld.MsgText + " [" + source_data.bytes_current_total.PadLeftInteger() + " / " + percent.ToString("#0,0") + "%]";
                    UserLogData uld = new UserLogData(0, MsgLogLevel.Debug, txt, "Compare");

                    log_list.Update(compare_log_index, uld);
                }
            }
            catch (Exception ex)
            {
            }
            is_comparing.Release();
        }

        /// <summary>
        /// Single path for compare-phase messages. It appends a new line or rewrites the current
        /// one depending on new_line_needed, copies each message to FileComparerLog, and records
        /// whether any warning was seen.
        /// </summary>
        private void LogNewLine(UserLogData ULD)
        {
            if (ULD.MsgLogLevel == MsgLogLevel.Warning)
                warnings_exist = true;
            if (new_line_needed == true)
            {
                compare_log_index.Value = log_list.Add(ULD);
                new_line_needed.Value = false;
            }
            else
                log_list.Update(compare_log_index, ULD);
            if (FileComparerLog != null)
                FileComparerLog.Write(ULD);
        }

        /// <summary>
        /// Arguments are objects without errors, objects with errors, total objects and overall
        /// percent. Raised by the compare ticker and once with 100 at the end of Worker.
        /// </summary>
        public delegate void ProgressCallbackDelegate(long ObjDoneWithoutErrors, long ObjectsErrors, long ObjectsTotal, double Percent);
        public event ProgressCallbackDelegate ProgressCallback;

        /// <summary>
        /// Raised at the end of Worker, after CommonStatus holds the final result.
        /// </summary>
        public event Action DoneCallback;
        /// <summary>
        /// Raises DoneCallback from outside the run; nothing happens when no handler is attached.
        /// </summary>
        public void OnDoneCallback(EventArgs e)
        {
            DoneCallback?.Invoke();
        }
    }
}
