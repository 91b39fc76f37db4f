/*
 * Wraps the listed xList<T> operations so that each runs while holding the list's own monitor,
 * letting several threads change the list one call at a time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using lannevik.Types;
using lannevik.Generics;

namespace lannevik.Universal {
    public class ThreadSaveList<T> : xList<T> {
        /// <summary>
        /// These members hide the base ones rather than override them, so the lock applies only
        /// when the call is made through a ThreadSaveList&lt;T&gt; reference; calls through an
        /// xList&lt;T&gt; reference, and any member not redeclared here, run without it.
        /// </summary>
        public new void Update(T Item) {
            // Because the lock is on the instance itself, outside code can hold the same lock
            // around several calls.
            lock (this) {
                base.Update(Item);
            }
        }
        public new void Insert(int Index, T Item) {
            lock (this) {
                base.Insert(Index, Item);
            }
        }
        public new void Add(T Item) {
            lock (this) {
                base.Add(Item);
            }
        }
        public new void Remove(T Item) {
            lock (this) {
                base.Remove(Item);
            }
        }
        public new void RemoveAt(int Index) {
            lock (this) {
                base.RemoveAt(Index);
            }
        }
        public new void RemoveRange(int Index, int Count) {
            lock (this) {
                base.RemoveRange(Index, Count);
            }
        }
        public new void RemoveAll(Predicate<T> Match) {
            lock (this) {
                base.RemoveAll(Match);
            }
        }
        public new void Clear() {
            lock (this) {
                base.Clear();
            }
        }
        public new bool Contains(T Item) {
            lock (this) {
                return base.Contains(Item);
            }
        }
        public new T this[int Index] {
            get {
                lock (this) {
                    return base[Index];
                }
            }
            set{
                lock(this){
                    base[Index] = value;
                }
            }
        }
    }
}
