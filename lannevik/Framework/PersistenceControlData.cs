/*
 * Two public data holders: PersistenceControlData keeps a list of PersistenceControlDataSet
 * entries, each of which carries only a Length.
 */
using System.Collections.Generic;

namespace lannevik.Framework
{
    //+++++++++++++++++++++++
    //+ PersistenceControlData +
    //+++++++++++++++++++++++
    public class PersistenceControlData
    {
        /// <summary>
        /// The list is created with the object, so it is not null after construction.
        /// </summary>
        public List<PersistenceControlDataSet> ControlDataSets = new List<PersistenceControlDataSet>();
        public PersistenceControlData() { }
    }
    //+++++++++++++++++++++++++++
    //+ PersistenceControlDataSet +
    //+++++++++++++++++++++++++++
    public class PersistenceControlDataSet
    {
        public int Length;
        public PersistenceControlDataSet() { }
    }
}
