/*
 * Wraps one NDatabase object-database file. Connect opens the file, queries select stored objects
 * of a type whose named field equals a value, and Commit writes changes, then closes and reopens
 * the file. Every query and store method uses the db field, so Connect must run first, and after
 * Disconnect the field is null again. Update removes the first object matching a UID field and
 * then stores the item.
 */
using System;
using NDatabase.Api;
using NDatabase.Api.Query;
using System.Collections.Generic;
using System.Linq;

namespace lannevik.Database {
    public class NDB3x {
        private string path_filename;
        /// <summary>
        /// Null until Connect opens the file; Disconnect sets it back to null.
        /// </summary>
        private IOdb db = null;

        public NDB3x(string PathFilename){ path_filename = PathFilename; }

        public void Connect() {
            if (db == null) 
                db = NDatabase.OdbFactory.Open(path_filename);
            else NDatabase.OdbFactory.OpenLast();
        }

        public void Disconnect() {
            // Disposes the handle only if it is still open, then clears the field in every case so
            // that the next Connect opens the path again.
            if (db != null) if (!db.IsClosed()) db.Dispose();
            db = null;
        }

        public void Delete() {
            NDatabase.OdbFactory.Delete(path_filename);
        }

        public void Commit() {
            db.Commit();
            // Closing and reopening after the commit leaves db holding a live handle for the calls
            // that follow.
            Disconnect();
            Connect();
        }

        public T GetOne<T>(string Value) {
            // The single-string overloads look objects up by the field named "UID".
            return GetOne<T>("UID", Value);
        }

        public T GetOne<T>(string Fieldname, object Value) {
            IQuery q = db.Query<T>();
            q.Descend(Fieldname).Constrain(Value).Equal();
            IObjectSet<T> r = q.Execute<T>();
            // Takes the first object that passed the equality constraint; if several match, the
            // order of the result set picks the one returned.
            return r.GetFirst();
        }

        public List<T> GetAll<T>() {
            IQuery q = db.Query<T>();
            IObjectSet<T> r = q.Execute<T>();
            return r.ToList();
        }

        public List<T> GetAll<T>(string Fieldname, object Value) {
            IQuery q = db.Query<T>();
            q.Descend(Fieldname).Constrain(Value).Equal();
            IObjectSet<T> r = q.Execute<T>();
            return r.ToList();
        }

        /// <summary>
        /// Stores an item.
        /// </summary>
        /// <param name="Item">Item to be stored</param>
        /// <returns>Object-Id (OID)</returns>
        public long Store(object Item) {
            // The returned number is the ObjectId of the OID that Store hands back.
            return db.Store(Item).ObjectId;
        }

        public void Update<T>(object Item, string UID) {
            // Removes the first stored T whose UID field equals UID, then stores Item; when
            // nothing matches, this only adds Item.
            RemoveOne<T>(UID);
            Store(Item);
        }

        public int CountDocuments<T>() {
            IQuery q = db.Query<T>();
            // The count is cast to int before it is returned.
            return (int)q.Count();
        }

        public int CountDocuments<T>(string Fieldname, object Value) {
            IQuery q = db.Query<T>();
            q.Descend(Fieldname).Constrain(Value).Equal();
            return (int)q.Count();
        }

        public void RemoveOne<T>(string UID) {
            RemoveOne<T>("UID", UID);
        }

        public void RemoveOne<T>(string Fieldname, object Value) {
            IQuery q = db.Query<T>();
            q.Descend(Fieldname).Constrain(Value).Equal();
            IObjectSet<T> r = q.Execute<T>();
            // Deletes only the first match; with no match, the database is left unchanged.
            if (r.Count > 0) db.Delete(r.GetFirst());
        }
    }
}
