/*
 * Plain data holders for a comparison run. They hold the two paths being compared and the settings
 * and counters a worker needs: include/exclude rules, scan path, result tree, log counter, and
 * file and byte progress. They also define the states a run can be in.
 */
using lannevik.IO;
using lannevik.Types;
using System.Collections.Generic;

namespace lannevik.FileComparing.Structure
{
    public class CompareProject
    {
        public string SourcePath;
        public string ComparePath;

    }
    class ThreadParameter
    {      
        public List<IncludeExcludeItem> in_exclude_dirs;
        public List<IncludeExcludeItem> in_exclude_files;
        public string path;
        public EnhancedDirectoryItem dirs = new EnhancedDirectoryItem();
        public Threads.ThreadSaveCounter log_index = new Threads.ThreadSaveCounter();
        public int files_total=0,
            files_done = 0;
        public long bytes_total = 0,
            bytes_done = 0,
            bytes_current_done = 0,
            bytes_current_total = 0;
        public double percent_done = 0;
    }
    enum WorkingStatus
    {
        Standby = 0,
        Running,
        Paused,
        Stopping
    }
}
