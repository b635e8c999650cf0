/*
 * Event data that names an index and the kind of change made to it; both values are set once, in
 * the constructor, through private setters.
 */
using System;

namespace ObvaTor.Core.Services.IndexManager {
    public class IndexesChangedEventArgs : EventArgs {
        public string IndexName {
            get;
            private set;
        }

        public IndexChangeType ChangeType {
            get;
            private set;
        }

        public IndexesChangedEventArgs(string indexName, IndexChangeType changeType) {
            this.IndexName = indexName;
            this.ChangeType = changeType;
        }
    }
}
