/*
 * Describes one table-of-contents entry: title, file name, nesting level, topic id and subchapter
 * number. The constructor starts the list of child entries empty, so callers can add nested
 * entries right away.
 */
using System.Collections.Generic;
using lannevik.Text;
using System.Windows;

namespace lannevik.Edit
{
    public class DirectoryEntry
    {
        public string title;
        public string filename;
        public int level;
        public string topicid;
        public string subchapter_number;
        
        public List<DirectoryEntry> SubDirectoryItems;

        public DirectoryEntry(string Title, string Filename, string Link, int Level, string SubChapterNumber, string TopicId)
        {
            this.title = Title;
            this.filename = Filename;
            this.level = Level;
            this.subchapter_number = SubChapterNumber;
            this.topicid = TopicId;

            this.SubDirectoryItems = new List<DirectoryEntry>();
        }
    }
}
