/*
 * Wraps one connection to a MongoDB server and database, with typed read, write, remove, count and
 * index calls, GridFS blob storage, XML backup and restore of a whole database, and database
 * copying. Most data calls take lock(this), try once, call Reconnect on any exception and try once
 * more, then turn a second failure into null, false, -1 or a status value. Reconnect and
 * SuspendModeChanged share the halted semaphore, so a reconnect waits while the machine is
 * suspended. Records are converted between .NET objects and BsonDocument by lannevik.Transform
 * helpers and matched by their UID or LUID field, and the stored _id is reused so that Save
 * replaces a document instead of inserting a new one. Connect also builds two LUID generators,
 * which keep their counters in the WorkingData collection through GetCurrentUid and PutCurrentUid.
 */
using lannevik.Types;

namespace lannevik.Database
{
	using SysIO = System.IO;

	/// <summary>
	/// Implements IDisposable: Dispose runs Close once, and the finalizer disconnects as well.
	/// </summary>
	public class Mongo2x : System.IDisposable
    {
		/// <summary>
		/// Record stored in WorkingData for one counter: UID, inherited from RecordBase, holds the
		/// counter name, such as LastSystemLUID, and LUID holds the counter's last value.
		/// </summary>
		public class LUIDCounter : RecordBase
		{
			public long LUID = default;
			public LUIDCounter()
			{
			}
		}

		/// <summary>
		/// Field names match those of a GridFS files document, so MongoToNet can fill this type
		/// directly in BlobList.
		/// </summary>
		public class BlobMeta
		{
			public string _id;
			public string filename;
			public long length;
			public long chunkSize;
			public string md5;
			public BlobMeta()
			{
			}
		}

		/// <summary>
		/// Both generators are built in Connect, and only when a database is selected; they read
		/// and write their values through GetCurrentUid and PutCurrentUid.
		/// </summary>
		private LUIDGenerator system_luid;
		private LUIDGenerator user_luid;
		/// <summary>
		/// Semaphore with a single slot. It is held for the whole of Reconnect and from a Suspend
		/// to the following Resume, so a reconnect cannot overlap a power transition.
		/// </summary>
		private System.Threading.Semaphore halted = new System.Threading.Semaphore(1, 1);

		/// <summary>
		/// Counter names; they become the UID of the LUIDCounter records in WorkingData.
		/// </summary>
		internal static readonly string LAST_SYSTEM_LUID = "LastSystemLUID";
		internal static readonly string LAST_USER_LUID = "LastUserLUID";

		private static readonly string WORKING_DATA_COLLECTION = "WorkingData";

		private static readonly string INTERNAL_UID_ID = "InternalUID";
		private static readonly string USER_UID_ID = "UserUID";
		/// <summary>
		/// Chunk size for CopyMove and the buffer size passed to each AsyncReadStream in
		/// RestoreRun.
		/// </summary>
		private const int BUFFERSIZE = 8192;

		private MongoDB.Driver.MongoClient client;
		private MongoDB.Driver.MongoServer server;
		private MongoDB.Driver.MongoDatabase database;

		/// <summary>
		/// Built by the five-argument constructor, or copied in by RestoreRun. Connect, Reconnect
		/// and the resume path reuse it.
		/// </summary>
		private string connection_str;
		/// <summary>
		/// The port the connection string was built with; RestoreRun copies it to its second
		/// instance.
		/// </summary>
		private int port;

		/// <summary>
		/// Reported through Connected; the data calls go ahead without reading it.
		/// </summary>
		private bool connected;

		/// <summary>
		/// Database that Connect selects; RestoreRun overwrites it with the name found in the
		/// backup file.
		/// </summary>
		public string DatabaseName;

		/// <summary>
		/// When the counter record does not exist, it is created with the starting value 10 and 10
		/// is returned. A read failure throws an exception.
		/// </summary>
		public long GetCurrentUid(string CounterName)
		{
			(lannevik.Universal.CommonStatus stat, LUIDCounter item) = GetOne<LUIDCounter>(WORKING_DATA_COLLECTION, CounterName);
			// GetOne<T> reports FINISHED_OK, NODATA or UNKNOWN_ERROR; only the last one reaches
			// the throw below.
			if(stat == lannevik.Universal.CommonStatus.FINISHED_OK)
			{
				return item.LUID;
			}
			else if(stat == lannevik.Universal.CommonStatus.NODATA)
			{
				PutCurrentUid(CounterName, 10);
				return 10;
			}
			throw new System.InvalidOperationException("Counter record could not be read: " + CounterName);
		}

		public void PutCurrentUid(string CounterName, long LUID)
		{
			// The counter name goes into UID. UpdateId then finds any earlier record for the same
			// counter and reuses its _id, so the record is replaced and no second record is added.
			var item = new LUIDCounter()
				{
					UID = CounterName,
					LUID = LUID
				};
			UpdateId(WORKING_DATA_COLLECTION, item);
		}

		/// <summary>
		/// Builds an EQUAL clause on the LUID field; CreateQuery turns it into {LUID: Id}.
		/// </summary>
		public static QueryItem EqualLUIDQuery(long Id)
		{
			return new QueryItem("LUID", Id, QueryCompareType.EQUAL);
		}


		/// <summary>
		/// AllowDuplicateNames lets two clauses on the same column, for example GR and LE, sit side
		/// by side in the query. Null clauses are skipped, and any exception is passed on to the
		/// caller.
		/// </summary>
		private MongoDB.Driver.IMongoQuery CreateQuery(params QueryItem[] WhereClauses)
		{
			var BsonDoc = new MongoDB.Driver.QueryDocument();
			BsonDoc.AllowDuplicateNames = true;

			try
			{
				MongoDB.Driver.QueryDocument DocResult;
				foreach (var par in WhereClauses)
				{
					if (par == null)
						continue;
					// Each clause adds exactly one element to the query document, named after its
					// column.
					switch (par.CompareType)
					{
						case QueryCompareType.EQUAL:
							BsonDoc.Add(par.ColumnName, MongoDB.Bson.BsonValue.Create(par.Value));
							break;
						case QueryCompareType.LIKE:
							// LIKE needs a string value: any other type fails the cast, and a null
							// value fails Replace. Each '/' is escaped, so a/b becomes a\/b, and
							// the result is used as a regular expression that matches anywhere in
							// the field.
							string s = ((string)par.Value).Replace("/", "\\/");
							DocResult = new MongoDB.Driver.QueryDocument("$regex", MongoDB.Bson.BsonValue.Create(s));
							BsonDoc.Add(par.ColumnName, DocResult);
							break;
						// LE maps to the strict $lt and LEQ to $lte; in the same way GR is $gt and
						// GREQ is $gte.
						case QueryCompareType.LE:
							DocResult = new MongoDB.Driver.QueryDocument("$lt", MongoDB.Bson.BsonValue.Create(par.Value));
							BsonDoc.Add(par.ColumnName, DocResult);
							break;
						case QueryCompareType.LEQ:
							DocResult = new MongoDB.Driver.QueryDocument("$lte", MongoDB.Bson.BsonValue.Create(par.Value));
							BsonDoc.Add(par.ColumnName, DocResult);
							break;
						case QueryCompareType.GR:
							DocResult = new MongoDB.Driver.QueryDocument("$gt", MongoDB.Bson.BsonValue.Create(par.Value));
							BsonDoc.Add(par.ColumnName, DocResult);
							break;
						case QueryCompareType.GREQ:
							DocResult = new MongoDB.Driver.QueryDocument("$gte", MongoDB.Bson.BsonValue.Create(par.Value));
							BsonDoc.Add(par.ColumnName, DocResult);
							break;
						// A compare type without a case adds nothing to the query.
						default:
							break;
					}
				}
			}
			catch(System.Exception)
			{
				throw;
			}

			return BsonDoc;
		}


		/// <summary>
		/// Returns the top-level field names of Doc in document order, with no values and no nested
		/// names.
		/// </summary>
		public static System.Collections.Generic.List<lannevik.Types.Text> ListDocumentElements(MongoDB.Bson.BsonDocument Doc)
		{
			var list = new System.Collections.Generic.List<lannevik.Types.Text>();
			foreach (MongoDB.Bson.BsonElement be in Doc.Elements)
			{
				list.Add(be.Name);
			}
			return list;
		}

		#region GET externals

		/// <summary>
		/// GetAll returns a lazy cursor, so the server is read only while it is enumerated here
		/// under the lock. Documents that fail conversion to T are skipped without notice. A
		/// failure of the cursor itself leads to the reconnect path below, and to null if that pass
		/// fails too.
		/// </summary>
		public System.Collections.Generic.List<T> GetAll<T>(string Collection)
		{
			System.Collections.Generic.IEnumerable<MongoDB.Bson.BsonDocument> it = GetAll(Collection);
			if(it == null) return null;

			lannevik.Transform.MongoToNet tr = new lannevik.Transform.MongoToNet();
			System.Collections.Generic.List<T> list;
			lock(this)
			{
				try
				{
					list = new System.Collections.Generic.List<T>();
					foreach(MongoDB.Bson.BsonDocument doc in it)
					{
						try
						{
							list.Add(tr.As<T>(doc));
						}
						catch(System.Exception)
						{
						}
					}
				}
				catch(System.Exception)
				{
					// The partial list is dropped, and the same cursor object is enumerated again
					// from the start after reconnecting.
					this.Reconnect();

					list = new System.Collections.Generic.List<T>();
					try
					{
						foreach(MongoDB.Bson.BsonDocument doc in it)
						{
							try
							{
								list.Add(tr.As<T>(doc));
							}
							catch(System.Exception)
							{
							}
						}
					}
					catch(System.Exception)
					{
						return null;
					}
				}
			}
			return list;
		}

		/// <summary>
		/// A document that fails conversion to TypeOf is not skipped here, unlike in
		/// GetAll&lt;T&gt;. It aborts the pass and counts as a failure, which triggers the
		/// reconnect and the second pass.
		/// </summary>
		public System.Collections.Generic.List<object> GetAllByType(string Collection, System.Type TypeOf)
		{
			System.Collections.Generic.IEnumerable<MongoDB.Bson.BsonDocument> it = GetAll(Collection);
			if(it == null) return null;

			lannevik.Transform.MongoToNet tr = new lannevik.Transform.MongoToNet();
			System.Collections.Generic.List<object> list;
			lock(this)
			{
				try
				{
					list = new System.Collections.Generic.List<object>();
					foreach(MongoDB.Bson.BsonDocument doc in it)
					{
						list.Add(tr.As(TypeOf, doc));
					}
				}
				catch(System.Exception)
				{
					this.Reconnect();

					list = new System.Collections.Generic.List<object>();
					try
					{
						foreach(MongoDB.Bson.BsonDocument doc in it)
						{
							list.Add(tr.As(TypeOf, doc));
						}
					}
					catch(System.Exception)
					{
						return null;
					}
				}
			}
			return list;
		}

		/// <summary>
		/// FindAllAs returns a lazy cursor, so documents are fetched only when the caller
		/// enumerates the result, outside this lock. Returns null if the retry after Reconnect also
		/// throws.
		/// </summary>
		public System.Collections.Generic.IEnumerable<MongoDB.Bson.BsonDocument> GetAll(string Collection)
		{
			lock (this)
			{
				System.Collections.Generic.IEnumerable<MongoDB.Bson.BsonDocument> it;
				try
				{
					it = GetCollection(Collection).FindAllAs<MongoDB.Bson.BsonDocument>();
				}
				catch(System.Exception)
				{
					this.Reconnect();
					try
					{
						it = GetCollection(Collection).FindAllAs<MongoDB.Bson.BsonDocument>();
					}
					catch(System.Exception)
					{
						return null;
					}
				}
				return it;
			}
		}

		/// <summary>
		/// Shortcut for a single EQUAL clause on Fieldname.
		/// </summary>
		public System.Collections.Generic.List<T> GetAll<T>(string Collection, string Fieldname, object Find)
		{
			return GetAll<T>(Collection, new QueryItem(Fieldname, Find, QueryCompareType.EQUAL));
		}

		public System.Collections.Generic.List<T> GetAll<T>(string Collection, params QueryItem[] WhereClauses)
		{
			return GetAll<T>(null, Collection, WhereClauses);
		}

		/// <summary>
		/// Passes a null clause array, which makes the full form use FindAllAs with no filter.
		/// </summary>
		public System.Collections.Generic.List<T> GetAll<T>(System.Func<T, bool> Callback, string Collection)
		{
			return GetAll<T>(Callback, Collection, (QueryItem[])null);
		}

		public System.Collections.Generic.List<T> GetAll<T>(System.Func<T, bool> Callback, string Collection, params QueryItem[] WhereClauses)
		{
			// The status is dropped, so after two failed attempts callers get an empty list and
			// not null.
			return GetAll<T>(Callback, Collection, null, SortOrder.None, WhereClauses).Value;
		}

		/// <summary>
		/// The query is attempted twice, with a reconnect after each failure; a successful attempt
		/// sets trials to -1 to end the loop. If both attempts fail, the result is NOT_CONNECTED with
		/// an empty list. The cursor is enumerated outside the lock, so the server is
		/// actually read at that point. The callback sees each item after it is added, and
		/// returning false stops the enumeration with that item included.
		/// </summary>
		public lannevik.Universal.Result<System.Collections.Generic.List<T>> GetAll<T>(
			System.Func<T, bool> Callback,
			string Collection,
			string[] SortByColumn,
			SortOrder SortOrder,
			params QueryItem[] WhereClauses)
		{
			int trials = 2;
			MongoDB.Driver.MongoCollection col;
			System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
			var tr = new lannevik.Transform.MongoToNet();
			System.Collections.Generic.IEnumerable<MongoDB.Bson.BsonDocument> it = null;

			lock (this)
			{
				while (trials > 0)
				{
					try
					{
						col = GetCollection(Collection);
						// Four query shapes: with or without a sort, and with or without where
						// clauses. A null WhereClauses means no filter. An empty array goes
						// through CreateQuery and yields an empty query, which also matches every
						// document.
						if(SortByColumn == null)
						{
							if(WhereClauses == null)
							{
								it = col.FindAllAs<MongoDB.Bson.BsonDocument>();
							}
							else
							{
								it = col.FindAs<MongoDB.Bson.BsonDocument>(CreateQuery(WhereClauses));
							}
						}
						else
						{
							MongoDB.Driver.MongoCursor<MongoDB.Bson.BsonDocument> cur;
							MongoDB.Driver.Builders.SortByBuilder sort;
							switch(SortOrder)
							{
								// Any SortOrder other than Descending, None included, sorts
								// ascending.
								default:
								case SortOrder.Ascending:
									sort = MongoDB.Driver.Builders.SortBy.Ascending(SortByColumn);
									break;
								case SortOrder.Descending:
									sort = MongoDB.Driver.Builders.SortBy.Descending(SortByColumn);
									break;
							}

							if(WhereClauses == null)
							{
								cur = col.FindAllAs<MongoDB.Bson.BsonDocument>();
								it = cur.SetSortOrder(sort);
							}
							else
							{
								cur = col.FindAs<MongoDB.Bson.BsonDocument>(CreateQuery(WhereClauses));
								it = cur.SetSortOrder(sort);
							}
						}
						trials = -1;

					}
					catch(System.Exception)
					{
						Reconnect();
						trials--;
					}
				}
			}

			if(it == null)
				return new lannevik.Universal.Result<System.Collections.Generic.List<T>>(list, lannevik.Universal.CommonStatus.NOT_CONNECTED);

			T t;
			// Conversion and read errors raised here are not caught and reach the caller, because
			// the retry loop above covered only the building of the cursor.
			foreach (MongoDB.Bson.BsonDocument doc in it)
			{
				t = tr.As<T>(doc);
				list.Add(t);
				if(Callback != null && !Callback(t))
					break;
			}

			return new lannevik.Universal.Result<System.Collections.Generic.List<T>>(list, lannevik.Universal.CommonStatus.FINISHED_OK);
		}

		/// <summary>
		/// Regular-expression match on Fieldname through the LIKE clause, unsorted and with no
		/// callback.
		/// </summary>
		public System.Collections.Generic.List<T> GetLike<T>(string Collection, string Fieldname, string Find)
		{
			return GetAll<T>(null, Collection, new QueryItem(Fieldname, Find, QueryCompareType.LIKE));
		}

		/// <summary>
		/// Looks the record up by its UID field, not by Mongo's _id.
		/// </summary>
		public (lannevik.Universal.CommonStatus r, T item) GetOne<T>(string Collection, string UID)
		{
			return GetOne<T>(Collection, new QueryItem("UID", UID, QueryCompareType.EQUAL));
		}

		/// <summary>
		/// Maps the lookup status: NOT_FOUND becomes NULLVALUE with null, and every other status
		/// becomes OK with the result of MongoToNet.Get on the document.
		/// </summary>
		public (lannevik.Universal.CommonStatus r, object obj) GetOne(string Collection, string Fieldname, object Find, System.Type TypeOf)
		{
			(lannevik.Universal.CommonStatus stat, MongoDB.Bson.BsonDocument doc) = GetOne(Collection, Fieldname, Find);

			if(stat == lannevik.Universal.CommonStatus.NOT_FOUND)
			{
				return (lannevik.Universal.CommonStatus.NULLVALUE, null);
			}
			return (lannevik.Universal.CommonStatus.OK, lannevik.Transform.MongoToNet.Get(TypeOf, doc));
		}

		public (lannevik.Universal.CommonStatus r, T item) GetOne<T>(string Collection, string Fieldname, object Find)
		{
			return GetOne<T>(Collection, new QueryItem(Fieldname, Find, QueryCompareType.EQUAL));
		}

		/// <summary>
		/// Builds the EQ query directly instead of through CreateQuery; BsonValue.Create wraps the
		/// value.
		/// </summary>
		public (lannevik.Universal.CommonStatus r, MongoDB.Bson.BsonDocument doc) GetOne(string Collection, string Fieldname, object Find)
		{
			MongoDB.Driver.IMongoQuery find;
			find = MongoDB.Driver.Builders.Query.EQ(Fieldname, MongoDB.Bson.BsonValue.Create(Find));

			return GetOne(Collection, find);
		}

		/// <summary>
		/// Conversion to T happens inside the try, so a conversion error is handled like a
		/// connection error: Reconnect runs, the lookup repeats, and a second failure returns
		/// UNKNOWN_ERROR. The statuses here are NODATA, FINISHED_OK and UNKNOWN_ERROR, not the
		/// OK/NOT_CONNECTED set of the document overload.
		/// </summary>
		public (lannevik.Universal.CommonStatus r, T item) GetOne<T>(string Collection, params QueryItem[] WhereClauses)
		{
			MongoDB.Bson.BsonDocument doc;
			MongoDB.Driver.IMongoQuery find;

			find = CreateQuery(WhereClauses);
			lock (this) {
				try
				{
					doc = GetCollection(Collection).FindOneAs<MongoDB.Bson.BsonDocument>(find);

					if (doc == null) return (lannevik.Universal.CommonStatus.NODATA, default(T));
					return (lannevik.Universal.CommonStatus.FINISHED_OK, lannevik.Transform.MongoToNet.Get<T>(doc));
				}
				catch (System.Exception)
				{
					this.Reconnect();
					try
					{
						doc = GetCollection(Collection).FindOneAs<MongoDB.Bson.BsonDocument>(find);

						if (doc == null) return (lannevik.Universal.CommonStatus.NODATA, default(T));
						return (lannevik.Universal.CommonStatus.FINISHED_OK, lannevik.Transform.MongoToNet.Get<T>(doc));
					}
					catch(System.Exception)
					{
						return (lannevik.Universal.CommonStatus.UNKNOWN_ERROR, default(T));
					}

				}
			}
		}

		/// <summary>
		/// Returns NOT_CONNECTED when both attempts throw, NODATA when nothing matched, and
		/// otherwise OK with the first matching document.
		/// </summary>
		public (lannevik.Universal.CommonStatus r, MongoDB.Bson.BsonDocument doc) GetOne(string Collection, MongoDB.Driver.IMongoQuery find)
		{
			MongoDB.Bson.BsonDocument doc;
			lock (this)
			{
				try
				{
					doc = GetCollection(Collection).FindOneAs<MongoDB.Bson.BsonDocument>(find);
				}
				catch (System.Exception)
				{
					this.Reconnect();

					try
					{
						doc = GetCollection(Collection).FindOneAs<MongoDB.Bson.BsonDocument>(find);
					}
					catch(System.Exception)
					{
						return (lannevik.Universal.CommonStatus.NOT_CONNECTED, null);
					}
				}
			}

			if(doc == null)
				return (lannevik.Universal.CommonStatus.NODATA, null);

			return (lannevik.Universal.CommonStatus.OK, doc);
		}
		#endregion


		#region REMOVE externals
		/// <summary>
		/// Forwards to the non-generic Clear.
		/// </summary>
		public bool Clear<T>(string Collection)
		{
			return Clear(Collection);
		}

		/// <summary>
		/// Removes every document but keeps the collection and its indexes. It runs without the
		/// lock and without a retry, and returns false on any exception.
		/// </summary>
		public bool Clear(string Collection)
		{
			try
			{
				var col = this.database.GetCollection(Collection);
				if(col != null)
					col.RemoveAll();
				return true;
			}
			catch(System.Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Each UID remover deletes every document whose UID field equals the value, not only the
		/// first one.
		/// </summary>
		public bool RemoveId<T>(string Collection, string UID)
		{
			return Remove<T>(Collection, new QueryItem("UID", UID, QueryCompareType.EQUAL));
		}

		public bool RemoveId(string Collection, string UID)
		{
			return Remove(Collection, new QueryItem("UID", UID, QueryCompareType.EQUAL));
		}

		public bool Remove(string Collection, string UID)
		{
			return RemoveId(Collection, UID);
		}

		/// <summary>
		/// Takes the UID from the record itself.
		/// </summary>
		public bool RemoveId<T>(string Collection, T Data) where T :RecordBase
		{
			return Remove<T>(Collection, new QueryItem("UID", Data.UID, QueryCompareType.EQUAL));
		}

		/// <summary>
		/// new ObjectId(ID) expects a 24-digit hex string and throws, before any database call,
		/// when ID is not one.
		/// </summary>
		public bool RemoveMongoId<T>(string Collection, string ID)
		{
			return RemoveEqual<T>(Collection, "_id", new MongoDB.Bson.ObjectId(ID));
		}

		public bool RemoveEqual<T>(string Collection, string Fieldname, object Find)
		{
			return RemoveEqual(Collection, Fieldname, Find);
		}

		public bool RemoveEqual(string Collection, string Fieldname, object Find)
		{
			// A null Find or an empty Fieldname is only logged as a critical error; the remove
			// still goes ahead with the query built from them.
			if (Find == null)
			{
				lannevik.Framework.Logger.Write(lannevik.Sys.Log.MsgLogLevel.CRITERR, "Mongo2x", "RemoveEqual: Findmust NOT be NULL!");
			}
			if(Fieldname.IsEmpty())
			{
				lannevik.Framework.Logger.Write(lannevik.Sys.Log.MsgLogLevel.CRITERR, "Mongo2x", "RemoveEqual: Fieldnamemust NOT be NULL!");
			}

			MongoDB.Driver.IMongoQuery find;
			find = MongoDB.Driver.Builders.Query.EQ(Fieldname, MongoDB.Bson.BsonValue.Create(Find));

			return Remove(Collection, find);
		}

		/// <summary>
		/// Builds the filter with CreateQuery and hands it to the private remover that retries.
		/// </summary>
		public bool Remove<T>(string Collection, params QueryItem[] WhereClauses)
		{
			MongoDB.Driver.IMongoQuery find;
			find = CreateQuery(WhereClauses);

			return Remove(Collection, find);
		}

		private bool Remove(string Collection, params QueryItem[] WhereClauses)
		{
			return Remove(Collection, CreateQuery(WhereClauses));
		}

		/// <summary>
		/// Returns true whenever the remove call completes, including when no document matched. The
		/// server response is written to the log at MSG level.
		/// </summary>
		private bool Remove(string Collection, MongoDB.Driver.IMongoQuery Query)
		{
			lock (this) {
				MongoDB.Driver.WriteConcernResult result;
				try
				{
					result = database.GetCollection(Collection).Remove(Query);
					lannevik.Framework.Logger.Write(lannevik.Sys.Log.MsgLogLevel.MSG, "Remove", "::::" + result.Response.ToString());
				}
				catch (System.Exception)
				{
					this.Reconnect();

					try
					{
						result = database.GetCollection(Collection).Remove(Query);
						lannevik.Framework.Logger.Write(lannevik.Sys.Log.MsgLogLevel.MSG, "Remove", "::::" + result.Response.ToString());
					}
					catch(System.Exception)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Deletes every document whose field matches the regular expression built by the LIKE case
		/// of CreateQuery.
		/// </summary>
		public bool RemoveLike(string Collection, string Fieldname, string Find)
		{
			var Query = CreateQuery(new QueryItem(Fieldname, Find, QueryCompareType.LIKE));
			return Remove(Collection, Query);
		}
		#endregion

		#region UPDATE externals

		/// <summary>
		/// Without an _id, Save would insert a new document. So the first document matching
		/// WhereClauses lends its _id, and Save replaces that document instead. When nothing
		/// matches, Doc keeps no _id and is inserted. The lookup and the save are two separately
		/// locked steps.
		/// </summary>
		public bool UpdateDoc(string Collection, MongoDB.Bson.BsonDocument Doc, params QueryItem[] WhereClauses)
		{
			var find = CreateQuery(WhereClauses);
			if (!Doc.Contains("_id"))
			{
				(lannevik.Universal.CommonStatus stat, MongoDB.Bson.BsonDocument item) = GetOne(Collection, find);
				if (stat == lannevik.Universal.CommonStatus.NOT_FOUND) return false;
				if (item != null)
				{
					Doc["_id"] = item["_id"];
				}
			}

			lock (this)
			{
				try
				{
					GetCollection(Collection).Save<MongoDB.Bson.BsonDocument>(Doc);
				}
				catch(System.Exception)
				{
					this.Reconnect();
					try
					{
						GetCollection(Collection).Save<MongoDB.Bson.BsonDocument>(Doc);
					}
					catch(System.Exception)
					{
						return false;
					}
				}
				return true;
			}
		}

		private bool UpdateLUId<T>(string Collection, MongoDB.Bson.BsonDocument Doc, long LUID,
									params QueryItem[] WhereClauses)
		{

			// The LUID field is forced to the given value, so the saved document matches the LUID
			// query that found its _id. For example, LUID 42 queries {LUID: 42}, and the first
			// such document is replaced.
			Doc["LUID"] = LUID;

			return UpdateDoc(Collection, Doc, WhereClauses);
		}

		public bool UpdateLUId<T>(string Collection, T Item) where T : LUIDRecordBase
		{
			return UpdateLUId<T>(Collection, lannevik.Transform.NetToMongo.Get(Item), Item.LUID, EqualLUIDQuery(Item.LUID));
		}

		/// <summary>
		/// Uses the LUID argument both for the stored field and for the lookup, whatever LUID the
		/// item itself carries.
		/// </summary>
		public bool UpdateLUId<T>(string Collection, T Item, long LUID)
		{
			return UpdateLUId<T>(Collection, lannevik.Transform.NetToMongo.Get(Item), LUID, EqualLUIDQuery(LUID));
		}

		/// <summary>
		/// Keys the update by the record's own UID.
		/// </summary>
		public bool UpdateId<T>(string Collection, T Item) where T:RecordBase
		{
			return UpdateDoc(Collection, lannevik.Transform.NetToMongo.Get(Item), Item.UID);
		}

		/// <summary>
		/// Forwards to the non-generic overload below.
		/// </summary>
		public bool UpdateId<T>(string Collection, object Item, string UID)
		{
			return UpdateId(Collection, Item, UID);
		}

		public bool UpdateId(string Collection, object Item, string UID)
		{
			return UpdateDoc(Collection, lannevik.Transform.NetToMongo.Get(Item), UID);
		}

		public bool Update(string Collection, object Item, string UID)
		{
			return UpdateId(Collection, Item, UID);
		}


		/// <summary>
		/// Doc's UID field is set to the UID argument before the lookup, overwriting any value the
		/// converted item had. An existing document with that UID supplies its _id, so Save
		/// replaces it. Only a lookup status of UNKNOWN_ERROR stops the update here.
		/// </summary>
		private bool UpdateDoc(string Collection, MongoDB.Bson.BsonDocument Doc, string UID)
		{
			Doc["UID"] = UID;
			if (!Doc.Contains("_id"))
			{
				(lannevik.Universal.CommonStatus stat, MongoDB.Bson.BsonDocument item) = GetOne(Collection, "UID", UID);
				if (stat == lannevik.Universal.CommonStatus.UNKNOWN_ERROR)
				{
					return false;
				}
				if (item != null)
				{
					Doc["_id"] = item["_id"];
				}
			}

			lock (this)
			{
				try
				{
					GetCollection(Collection).Save<MongoDB.Bson.BsonDocument>(Doc);
				}
				catch(System.Exception)
				{
					this.Reconnect();
					try
					{
						GetCollection(Collection).Save<MongoDB.Bson.BsonDocument>(Doc);
					}
					catch(System.Exception)
					{
						return false;
					}
				}
				return true;
			}
		}
		#endregion


		#region dialogs for Backup and Restore
		/// <summary>
		/// File type choices for the restore dialog: first a combined entry holding GZip and XML,
		/// then each type on its own.
		/// </summary>
		private static readonly lannevik.IO.Filesystem.ExtensionSet ExtSetMongoXML = new lannevik.IO.Filesystem.ExtensionSet("XML", "xml", false, true, true);
		private static readonly lannevik.IO.Filesystem.ExtensionSet ExtSetMongoGZIP = new lannevik.IO.Filesystem.ExtensionSet("GZip", "gzip", false, true, true);
		private static readonly lannevik.IO.Filesystem.ExtensionSet ExtSetMongoAll = new lannevik.IO.Filesystem.ExtensionSet("Alle", new lannevik.IO.Filesystem.ExtensionSet[] { ExtSetMongoGZIP, ExtSetMongoXML });
		public static readonly lannevik.IO.Filesystem.ExtensionSets ExtSetsMongo = new lannevik.IO.Filesystem.ExtensionSets(new lannevik.IO.Filesystem.ExtensionSet[] { ExtSetMongoAll, ExtSetMongoXML, ExtSetMongoGZIP });

		/// <summary>
		/// Option keys under which the last backup and restore paths are saved. Both hold the same
		/// text, so the two dialogs share one remembered path.
		/// </summary>
		private static readonly string RECENTUSED_MONGO_BACKUPFILE = "RecentUsedMongoBackupFile";
		private static readonly string RECENTUSED_MONGO_RESTOREFILE = "RecentUsedMongoBackupFile";

		/// <summary>
		/// Raised by BackupCompleted and RestoreCompleted with null event arguments, just before
		/// the log window closes.
		/// </summary>
		public event System.EventHandler InConclusion;
		public void BackupCompleted(object sender, lannevik.Dialog.Logging Log)
		{
			if (InConclusion != null) InConclusion(sender, null);
			Log.Close();
		}

		/// <summary>
		/// Shows the backup dialog, starting from the remembered path or from the Backup folder for
		/// this database, and returns null if the dialog is not confirmed. The chosen path is saved
		/// for next time, and the optional log window is shown. BackupMongoRun then runs through
		/// Threads.Runner with the dialog's compression, encryption and key settings.
		/// </summary>
		public lannevik.Threads.Run<bool> BackupMongo(System.Windows.Forms.Form Owner,
										System.EventHandler<lannevik.Dialog.Logging> BackupCompleted,
										lannevik.Dialog.Logging Log = null)
		{
			var file = new lannevik.Dialog.BackupDialog();
			file.CompressionAllowed = true;
			file.EncryptionAllowed = true;

			file.Filename = this.database.Name;
			file.Extension = "xml";
			file.PathFilename = lannevik.Framework.Persistence.ApplicationOptions.Load(RECENTUSED_MONGO_BACKUPFILE, lannevik.IO.SpecialPathes.DocumentsLannevikAppNamePath + @"\Backup" + @"\" + this.database.Name);
			if (System.Windows.Forms.DialogResult.OK != file.ShowDialog(Owner))
				return null;
			lannevik.Framework.Persistence.ApplicationOptions.Save(RECENTUSED_MONGO_BACKUPFILE, file.PathFilename);

			if (Log != null)
			{
				// The handler attached is the one passed in as a parameter, which hides the
				// BackupCompleted method of the same name.
				Log.ClickedOk += BackupCompleted;
				Log.OkCancelStyle = lannevik.Actuator.OkClickStyles.Ok;
				Log.DetailsEnabled = lannevik.Actuator.OkClickStyles.None;
				Log.ShowDialog(Owner);
			}
			return lannevik.Threads.Runner.Func(BackupMongoRun, Log, file.PathFilename, file.Compress, file.Encrypt, file.Keycode);
		}

		/// <summary>
		/// Converts one document to an XML node with the given converter and writes it through the
		/// composer, as the backup loop does inline.
		/// </summary>
		public void ComposeNodeX(lannevik.Transform.MongoToXml MongoToXml, lannevik.Xml.XmlComposer Composer, MongoDB.Bson.BsonDocument Doc)
		{
			var node = MongoToXml.As(Doc);
			Composer.ComposeNode(node);
		}

		/// <summary>
		/// Writes the selected database as one XML document. It holds a root element named
		/// &lt;database&gt;_BSON2XML_by_lannevik, a Collections node listing name|count pairs, and
		/// one element per collection with its converted documents. RestoreRun reads this layout
		/// back in the same order. Any exception is logged and yields false.
		/// </summary>
		public bool BackupMongoRun(lannevik.Dialog.Logging Log, string TargetPathFilename, bool Compressed, bool Encrypted, string Keycode)
		{
			bool ret;
			int j;
			long currendoc, allcount, doccount, deltadoc;
			string backupfile;
			System.Collections.Generic.List<string> collections;
			lannevik.Types.Text text = new lannevik.Types.Text();

			var MongoToXml = new lannevik.Transform.MongoToXml();

			backupfile = TargetPathFilename;

			if (Log != null) Log.Log("Database.MsgOpenFile");
			lannevik.Framework.Logger.Write(lannevik.Sys.Log.MsgLogLevel.DEBUG, "Backup: ", lannevik.Framework.Language.Translate["Database.MsgOpenFile"]);

			// Create one composer
			lannevik.Xml.XmlComposer composer = null;
			try
			{
				// Streams are stacked so that a write passes through the last AsyncWriteStream,
				// then compression, then encryption, then the file. Data is therefore compressed
				// before it is encrypted, and RestoreRun builds the mirror-image chain.
				SysIO.Stream writer = lannevik.IO.File.OpenWriteOnly(backupfile, false, false);
				if (Encrypted)
				{
					writer = new lannevik.IO.AsyncWriteStream(writer, 128, false);
					writer = new lannevik.IO.EncryptStream(writer, Keycode);
				}
				if (Compressed)
				{
					writer = new lannevik.IO.AsyncWriteStream(writer, 128, false);
					writer = new lannevik.IO.CompressStream(writer);
				}
				writer = new lannevik.IO.AsyncWriteStream(writer, 128, true);
				composer = new lannevik.Xml.XmlComposer(new SysIO.StreamWriter(writer));
				var RootName = this.DatabaseName + "_BSON2XML_by_lannevik";

				if (Log != null) Log.Log("Database.MsgGetCollections");
				lannevik.Framework.Logger.Write(lannevik.Sys.Log.MsgLogLevel.DEBUG, "Backup: ", lannevik.Framework.Language.Translate["Database.MsgGetCollections"]);
				collections = this.ListCollections();
				var DB = this.server.GetDatabase(this.DatabaseName);

				if (Log != null) Log.Log("Database.MsgCollectionsCount", collections.Count.ToString());
				lannevik.Framework.Logger.Write(lannevik.Sys.Log.MsgLogLevel.DEBUG, "Backup: ", lannevik.Framework.Language.Translate["Database.MsgCollectionsCount"] + collections.Count.ToString());
				string collectionsinfo = "";

				// calculate all doc counts
				allcount = 0;
				var openingnode = new lannevik.Xml.XmlNode(RootName, null);
				composer.ComposeOpening(openingnode);
				// First pass: counts each collection to build the Collections text and the
				// progress total. For example, A with 3 documents and B with 0 add the entries A|3
				// and B|0, and allcount 3 plus the GridFS file count.
				for (j = 0; j < collections.Count; j++)
				{
					doccount = this.CountDocuments(collections[j]);
					allcount += doccount;
					collectionsinfo += ";" + collections[j] + "|" + doccount.ToString();
				}
				// GridFS file documents are added to the total used for the percentages.
				allcount += BlobCount();

				if (Log != null) Log.Log("Database.MsgDocumenstCount", allcount.ToString("###,###,###,###,###,##0"));
				lannevik.Framework.Logger.Write(lannevik.Sys.Log.MsgLogLevel.DEBUG, "Backup: ", lannevik.Framework.Language.Translate["Database.MsgDocumenstCount"] + allcount.ToString("###,###,###,###,###,##0"));

				collectionsinfo = collectionsinfo.Subtext(1);
				var xnode = new lannevik.Xml.XmlNode("Collections", collectionsinfo);
				composer.ComposeNode(xnode);

				// now save all nodes
				currendoc = 0;
				deltadoc = 0;
				for (j = 0; j < collections.Count; j++)
				{
					// calculate doccount for progress
					doccount = this.CountDocuments(collections[j]);

					if (Log != null) Log.Log("Database.MsgWorkingOnCollection", collections[j] + " [" + doccount.ToString("###,###,###,###,###,##0") + "]");
					lannevik.Framework.Logger.Write(lannevik.Sys.Log.MsgLogLevel.DEBUG, "Backup: ", lannevik.Framework.Language.Translate["Database.MsgWorkingOnCollection"] + collections[j] + " [" + doccount.ToString("###,###,###,###,###,##0") + "]");

					var collnode = new lannevik.Xml.XmlNode(collections[j], doccount.ToString());
					composer.ComposeOpening(collnode);


					long currentCollDoc = 0;
					// GetAll returns a lazy cursor. A null result makes this foreach throw, and
					// the catch below then reports a failed backup.
					foreach (MongoDB.Bson.BsonDocument doc in GetAll(collections[j]))
					{
						xnode = MongoToXml.As(doc);
						composer.ComposeNode(xnode);
						currendoc++;
						deltadoc++;
						currentCollDoc++;
						// Progress is reported after each run of 101 documents (deltadoc > 100) as
						// an integer percentage: 2525 of 5000 documents gives 50.
						if (Log != null && allcount > 0 && deltadoc > 100)
						{
							text.Clear();
							text.AppendString( (currendoc * 100 / allcount).ToString(), "% total - ", collections[j], " [", currentCollDoc.ToString("###,###,###,###,###,##0"), " / ", doccount.ToString("###,###,###,###,###,##0"), "] ");
							Log.Status(text.ToString());
							Log.Progress(currendoc * 100 / allcount);
							deltadoc = 0;
						}
					}

					composer.ComposeClosing(collnode);

					if (Log != null)
						Log.Status("");
				}

				if (Log != null)
				{
					Log.Status("");
					// After the last collection, reports the total as complete.
					Log.Progress(allcount, allcount);
				}

				composer.ComposeClosing(openingnode);
				ret = true;
			}
			catch (System.Exception ex)
			{
				lannevik.Framework.Logger.WriteExeption("Backup", ex);
				ret = false;
			}
			finally
			{
				// Runs on success and on failure; it is skipped only when opening the file threw
				// before the composer existed.
				if (composer != null)
					composer.Close();
			}

			if (Log != null)
			{
				Log.Progress(100);
				Log.DetailsEnabled = lannevik.Actuator.OkClickStyles.OkCancel;
			}

			if (ret)
			{
				if (Log != null)
				{
					Log.Log("Database.MsgReady");
					Log.StatusTranslate("Database.MsgReady", null);
				}
				lannevik.Framework.Logger.Write(lannevik.Sys.Log.MsgLogLevel.DEBUG, "Backup: ", lannevik.Framework.Language.Translate["Database.MsgReady"]);
			}
			else
			{
				if (Log != null)
				{
					Log.Log("Database.MsgBackupFailed");
					Log.StatusTranslate("Database.MsgBackupFailed", null);
				}
				lannevik.Framework.Logger.Write(lannevik.Sys.Log.MsgLogLevel.DEBUG, "Backup: ", lannevik.Framework.Language.Translate["Database.MsgBackupFailed"]);
			}
			text.Dispose();

			return ret;
		}

		/// <summary>
		/// Worker of BackupAndRestore.Backup: writes the backup the dialog described and keeps the
		/// outcome in Data.status.
		/// </summary>
		public void Backup(lannevik.Structure.BackupData Data, lannevik.Dialog.Logging Log)
		{
			// Path and Filename are joined without a separator, so Path must already end with one.
			Data.status = BackupMongoRun(Log, Data.Path + Data.Filename, Data.IsCompressed, Data.IsCrypted, Data.Keycode);
		}

		/// <summary>
		/// Counts the documents in the GridFS files collection, one per stored file. Like the other
		/// blob calls, it takes no lock and has no reconnect retry.
		/// </summary>
		public long BlobCount()
		{
			MongoDB.Driver.MongoCollection<MongoDB.Bson.BsonDocument> coll = this.database.GridFS.Files;
			var cursor = coll.FindAllAs<MongoDB.Bson.BsonDocument>();
			return cursor.Count();
		}

		/// <summary>
		/// Maps each GridFS files document onto BlobMeta and returns them in cursor order.
		/// </summary>
		public System.Collections.Generic.List<BlobMeta> BlobList()
		{
			BlobMeta meta;
			var list = new System.Collections.Generic.List<BlobMeta>();
			MongoDB.Driver.MongoCollection<MongoDB.Bson.BsonDocument> coll = this.database.GridFS.Files;
			var cursor = coll.FindAllAs<MongoDB.Bson.BsonDocument>();
			foreach (MongoDB.Bson.BsonDocument item in cursor)
			{
				meta = lannevik.Transform.MongoToNet.Get<BlobMeta>(item);
				list.Add(meta);
			}
			return list;
		}

		/// <summary>
		/// True when at least one GridFS file has exactly this filename.
		/// </summary>
		public bool BlobExists(string UsedName)
		{
			MongoDB.Driver.MongoCollection<MongoDB.Bson.BsonDocument> coll = this.database.GridFS.Files;
			MongoDB.Driver.IMongoQuery query = MongoDB.Driver.Builders.Query.EQ("filename", MongoDB.Bson.BsonValue.Create(UsedName));
			var cursor = coll.FindAs<MongoDB.Bson.BsonDocument>(query);
			return (cursor.Count() != 0);
		}

		/// <summary>
		/// Deletes every entry in the files collection whose filename equals UsedName.
		/// </summary>
		public void BlobRemove(string UsedName)
		{
			MongoDB.Driver.MongoCollection<MongoDB.Bson.BsonDocument> coll = this.database.GridFS.Files;
			MongoDB.Driver.IMongoQuery query = MongoDB.Driver.Builders.Query.EQ("filename", MongoDB.Bson.BsonValue.Create(UsedName));
			coll.Remove(query);
		}

		/// <summary>
		/// Writes the whole array; a null Value throws on Value.Length before anything is removed.
		/// </summary>
		public bool BlobUpdate(string UsedName, byte[] Value)
		{
			return BlobUpdate(UsedName, Value, 0, Value.Length);
		}

		/// <summary>
		/// The old blob is removed first, so if the write then fails the name has no content left.
		/// Returns false whenever opening, writing or closing the GridFS stream throws.
		/// </summary>
		public bool BlobUpdate(string UsedName, byte[] Value, int Offset, int Length)
		{
			this.BlobRemove(UsedName);

			System.IO.Stream str;
			bool ret = false;
			MongoDB.Driver.GridFS.MongoGridFS gridFS = database.GridFS;
			try
			{
				str = gridFS.OpenWrite(UsedName);
				str.Write(Value, Offset, Length);
				str.Close();
				ret = true;
			}
			catch (System.Exception)
			{
			}
			return ret;
		}

		/// <summary>
		/// Reads the whole file with a single Read into an array sized from the stream length; the
		/// int casts limit it to that range. Returns null on any exception.
		/// </summary>
		public byte[] BlobGetOne(string UsedName)
		{
			byte[] result;

			MongoDB.Driver.GridFS.MongoGridFSStream str = null;
			MongoDB.Driver.GridFS.MongoGridFS gridFS = database.GridFS;

			result = null;
			try
			{
				str = gridFS.OpenRead(UsedName);
				result = new byte[str.Length];
				str.Read(result, 0, (int)str.Length);
				str.Close();
			}
			catch (System.Exception)
			{
				return null;
			}
			return result;
		}
		
		/// <summary>
		/// Returns the GridFS stream itself; the caller owns it and must close it.
		/// </summary>
		public SysIO.Stream OpenRead(string UsedName)
		{
			return this.database.GridFS.OpenRead(UsedName);
		}

		/// <summary>
		/// Returns a writable GridFS stream; the caller must close it to complete the file.
		/// </summary>
		public SysIO.Stream OpenWrite(string UsedName)
		{
			return this.database.GridFS.OpenWrite(UsedName);
		}

		/// <summary>
		/// Copies in BUFFERSIZE chunks until Read returns 0, then closes Writer before Reader. For
		/// example, a 20000-byte source is read as 8192, 8192 and 3616 bytes. Returns false on any
		/// exception.
		/// </summary>
		private bool CopyMove(SysIO.Stream Reader, SysIO.Stream Writer)
		{
			byte[] buffer = new byte[BUFFERSIZE];
			try
			{
				int count;
				while ((count = Reader.Read(buffer, 0, BUFFERSIZE)) > 0)
				{
					Writer.Write(buffer, 0, count);
				}
				Writer.Close();
				Reader.Close();
				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Removes any blob of that name first, so a failed upload leaves none behind. An error
		/// opening either stream gives false.
		/// </summary>
		public bool BlobUpload(string PathFilename, string UsedName)
		{
			BlobRemove(UsedName);

			try
			{
				SysIO.Stream source = lannevik.IO.File.OpenRead(PathFilename);
				SysIO.Stream target = this.OpenWrite(UsedName);
				return CopyMove(source, target);
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Copies the GridFS file named UsedName to PathFilename through CopyMove; any failure
		/// gives false.
		/// </summary>
		public bool BlobDownload(string UsedName, string PathFilename)
		{
			try
			{
				SysIO.Stream source = this.OpenRead(UsedName);
				SysIO.Stream target = lannevik.IO.File.OpenWriteOnly(PathFilename, true, false);
				return CopyMove(source, target);
			}
			catch (System.Exception)
			{
				return false;
			}
		}
		#endregion
		//------------------------------------------------------------------------
		//	Constructors
		//------------------------------------------------------------------------

		public Mongo2x()
		{
		}


		public Mongo2x(string Databasename) : this(null, 0, Databasename, null, null)
		{
		}

		/// <summary>
		/// The driver database object; null until a database name has been selected.
		/// </summary>
		public MongoDB.Driver.MongoDatabase Database { get { return this.database; } }

		public Mongo2x(string ServerNameOrIP, int Port, string DBName, string UserName, string UserPwd)
		{
			port = 27017;
			if (Port != 0)
				port = Port;

			if(lannevik.Types.StringExtensions.IsEmpty(ServerNameOrIP) || ServerNameOrIP.ToLower() == "localhost")
			{
				ServerNameOrIP = "127.0.0.1";
			}

			this.connection_str = "mongodb://";
			if (UserPwd.IsNotEmpty() && UserName.IsNotEmpty())
			{
				this.connection_str = this.connection_str + UserName + ":" + UserPwd + "@";
			}
			this.connection_str = this.connection_str + lannevik.Sys.Network.Discover.GetIp4Address(ServerNameOrIP).ToString() + ":" + port.ToString();
			this.DatabaseName = DBName;

			Connect();
		}

		//------------------------------------------------------------------------
		//	Destructor
		//------------------------------------------------------------------------
		~Mongo2x()
		{
			// Disconnect ignores its own errors, so a never-connected instance does not throw
			// here.
			Disconnect();
		}

		private bool disposing = false;
		public void Dispose()
		{
			// The flag makes every Dispose after the first do nothing.
			if (disposing) return;
			disposing = true;
			Close();
		}

		//------------------------------------------------------------------------
		//	Connect, Disconnect	& Reconnect
		//------------------------------------------------------------------------
		public bool Connected
		{
			get
			{
				// Reflects the last Connect, Reconnect or power-mode change; it is not a live
				// check.
				return connected;
			}
		}

		/// <summary>
		/// Builds a fresh client and server object from connection_str each time. A database is
		/// selected only when DatabaseName is non-empty, and the LUID generators are built only
		/// when a database exists. If any step throws, returns false with connected false.
		/// </summary>
		public bool Connect()
		{
			try
			{
				client = new MongoDB.Driver.MongoClient(connection_str);
				server = client.GetServer();
				server.Connect();

				if (DatabaseName.IsNotEmpty())
				{
					this.database = server.GetDatabase(DatabaseName);
				}

				connected = true;
				if(database != null)
				{
					this.system_luid = new LUIDGenerator(LAST_SYSTEM_LUID, this.GetCurrentUid, this.PutCurrentUid);
					this.user_luid = new LUIDGenerator(LAST_USER_LUID, this.GetCurrentUid, this.PutCurrentUid);
				}
			}
			catch (System.Exception)
			{
				connected = false;
			}
			return connected;
		}

		/// <summary>
		/// Errors while disconnecting, including a null server, are ignored; only client is
		/// cleared, and the server and database objects stay.
		/// </summary>
		public void Disconnect()
		{
			try
			{
				server.Disconnect();
			}
			catch (System.Exception)
			{
			}
			client = null;
			connected = false;

			return;
		}

		/// <summary>
		/// Called from inside lock(this) by the data calls. It holds halted throughout, so it waits
		/// while a suspend is in progress. It discards the old client, waits one second, and builds
		/// a new client and server from connection_str.
		/// </summary>
		private void Reconnect()
		{
			halted.WaitOne();

			connected = false;
			try
			{
				client = null;
				server.Disconnect();
			}
			catch (System.Exception)
			{
			}
			System.Threading.Thread.Sleep(1000);
			client = new MongoDB.Driver.MongoClient(connection_str);
			try
			{
				server = client.GetServer();
				server.Connect();
				connected = true;
			}
			catch (System.Exception)
			{
				connected = false;
			}

			halted.Release();
		}

		/// <summary>
		/// Suspend takes halted and keeps it until Resume releases it, and Reconnect blocks in
		/// between. Resume must follow a Suspend: the semaphore has one slot, and a Release without
		/// a held slot throws SemaphoreFullException. Other power modes are ignored.
		/// </summary>
		public void SuspendModeChanged(Microsoft.Win32.PowerModes Mode)
		{
			switch (Mode)
			{
				case Microsoft.Win32.PowerModes.Suspend:
					connected = false;
					halted.WaitOne();
					try
					{
						server.Disconnect();
					}
					catch (System.Exception)
					{

					}
					client = null;
					break;
				case Microsoft.Win32.PowerModes.Resume:
					client = new MongoDB.Driver.MongoClient(connection_str);
					try
					{
						server = client.GetServer();
						server.Connect();
						connected = true;
					}
					catch (System.Exception)
					{
						connected = false;
					}
					halted.Release();
					break;
			}
		}

		//------------------------------------------------------------------------
		//   CompactDatabase
		//------------------------------------------------------------------------
		public void CompactDatabase()
		{
		}

		public bool Open()
		{
			// Same as Connect; returns whether connecting succeeded.
			return Connect();
		}

		public void Close()
		{
			Disconnect();
		}

		/// <summary>
		/// With no database selected this throws NullReferenceException. The callers' catch blocks
		/// handle that like a connection failure: Reconnect, retry, then their failure value.
		/// </summary>
		private MongoDB.Driver.MongoCollection GetCollection(string CollectionName)
		{
			return this.database.GetCollection(CollectionName);
		}

		//------------------------------------------------------------------------
		//	Externals: Store
		//------------------------------------------------------------------------
		public bool Store<T>(string Collection, object Item)
		{
			return Store(Collection, Item);
		}

		public bool Store(string Collection, object Item)
		{
			// Converts the object with NetToMongo and saves it. A document with an _id replaces
			// the stored one with that _id; one without is inserted.
			return StoreDoc(Collection, lannevik.Transform.NetToMongo.Get(Item));
		}

		/// <summary>
		/// Returns true once either attempt saves, and false only if the retry also throws.
		/// </summary>
		public bool StoreDoc(string Collection, MongoDB.Bson.BsonDocument doc)
		{
			lock (this)
			{
				try
				{
					GetCollection(Collection).Save<MongoDB.Bson.BsonDocument>(doc);
				}
				catch (System.Exception)
				{
					Reconnect();
					try
					{
						GetCollection(Collection).Save<MongoDB.Bson.BsonDocument>(doc);
					}
					catch (System.Exception)
					{
						return false;
					}
				}
			}

			return true;
		}
		//------------------------------------------------------------------------
		//	Externals: Count
		//------------------------------------------------------------------------
		public int CountDocuments<T>(string Collection)
		{
			return CountDocuments(Collection);
		}

		/// <summary>
		/// The count is cast from long to int. -1 means both attempts failed, which callers that
		/// add counts together must allow for.
		/// </summary>
		public int CountDocuments(string Collection)
		{
			lock (this)
			{
				try
				{
					return (int)GetCollection(Collection).Count();
				}
				catch (System.Exception)
				{
					this.Reconnect();

					try
					{
						return (int)GetCollection(Collection).Count();
					}
					catch (System.Exception)
					{
						return -1;
					}
				}
			}
		}

		public int CountEqual(string Collection, string Fieldname, object Find)
		{
			MongoDB.Driver.IMongoQuery query;
			// Counts documents whose field equals the value exactly.
			query = MongoDB.Driver.Builders.Query.EQ(Fieldname, MongoDB.Bson.BsonValue.Create(Find));
			return CountDocuments(Collection, query);
		}

		public int CountDocuments(string Collection, string Fieldname, object Find)
		{
			return CountEqual(Collection, Fieldname, Find);
		}
	
		public int CountDocuments<T>(string Collection, params QueryItem[] WhereClauses)
		{	
			// Builds the filter with CreateQuery, so null clauses are skipped, and an empty or
			// all-null array counts every document.
			return CountDocuments(Collection, CreateQuery(WhereClauses));
		}

		public int CountDocuments(string Collection, MongoDB.Driver.IMongoQuery Query)
		{
			lock (this)
			{
				try
				{
					return (int)GetCollection(Collection).Count(Query);
				}
				catch (System.Exception)
				{
					this.Reconnect();
					try
					{
						return (int)GetCollection(Collection).Count(Query);
					}
					catch (System.Exception)
					{
						return -1;
					}
				}
			}
		}

		public int CountLike(string Collection, string Fieldname, string Find)
		{
			MongoDB.Driver.IMongoQuery query;
			// Escapes '/' the same way as the LIKE case of CreateQuery, then counts documents
			// whose field matches the expression.
			MongoDB.Bson.BsonRegularExpression exp = new MongoDB.Bson.BsonRegularExpression(Find.Replace("/", "\\/"));
			query = MongoDB.Driver.Builders.Query.Matches(Fieldname, exp);
			return CountDocuments(Collection, query);
		}

		/// <summary>
		/// Returns the server's Ok flag, or false if the retry after Reconnect also throws.
		/// </summary>
		public bool RenameCollection(string Collection, string NewCollectionName)
		{
			lock (this) {
				try
				{
					var result = this.database.RenameCollection(Collection, NewCollectionName);
					return result.Ok;
				}
				catch (System.Exception)
				{
					this.Reconnect();
					try
					{
						var result = this.database.RenameCollection(Collection, NewCollectionName);
						return result.Ok;
					}
					catch(System.Exception)
					{
						return false;
					}
				}
			}
		}

		/// <summary>
		/// Returns the server's Ok flag, or false if the retry after Reconnect also throws.
		/// </summary>
		public bool DropCollection(string Collection)
		{
			lock (this)
			{
				try
				{
					var result = this.database.DropCollection(Collection);
					return result.Ok;
				}
				catch (System.Exception)
				{
					this.Reconnect();
					try
					{
						var result = this.database.DropCollection(Collection);
						return result.Ok;
					}
					catch (System.Exception)
					{
						return false;
					}
				}
			}
		}

		/// <summary>
		/// Returns true unless the retry after Reconnect throws.
		/// </summary>
		public bool DropDatabase()
		{
			lock (this)
			{
				try
				{
					this.database.Drop();
				}
				catch (System.Exception)
				{
					this.Reconnect();
					try
					{
						this.database.Drop();
					}
					catch (System.Exception)
					{
						return false;
					}
				}

			}
			return true;
		}

		/// <summary>
		/// Every database name on the server, or null after a failed retry.
		/// </summary>
		public System.Collections.Generic.List<string> ListDatabases()
		{
			lock (this)
			{
				System.Collections.Generic.List<string> result;
				try
				{
					result = new System.Collections.Generic.List<string>();
					foreach (string db in this.server.GetDatabaseNames())
					{
						result.Add(db);
					}
				}
				catch (System.Exception)
				{
					this.Reconnect();
					try
					{
						result = new System.Collections.Generic.List<string>();
						foreach (string db in this.server.GetDatabaseNames())
						{
							result.Add(db);
						}
					}
					catch (System.Exception)
					{
						return null;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Skips any name containing "system." anywhere, such as system.indexes; returns null after
		/// a failed retry. Backup, restore and CopyDB use it to decide which collections to
		/// process.
		/// </summary>
		public System.Collections.Generic.List<string> ListCollections()
		{

			lock (this)
			{
				System.Collections.Generic.List<string> result;
				try
				{
					result = new System.Collections.Generic.List<string>();
					foreach (string c in this.database.GetCollectionNames())
					{
						if (c.IndexOf("system.") == -1)
							result.Add(c);
					}
				}
				catch (System.Exception)
				{
					this.Reconnect();
					try
					{
						result = new System.Collections.Generic.List<string>();
						foreach (string c in this.database.GetCollectionNames())
						{
							if (c.IndexOf("system.") == -1)
								result.Add(c);
						}
					}
					catch (System.Exception)
					{
						return null;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Retries once without reconnecting; false when both attempts throw.
		/// </summary>
		public bool CheckIndex(string CollectionName, string FieldName)
		{
			lock (this)
			{
				try
				{
					return GetCollection(CollectionName).IndexExists(FieldName);
				}
				catch (System.Exception)
				{
					try
					{
						return GetCollection(CollectionName).IndexExists(FieldName);
					}
					catch (System.Exception)
					{
						return  false;
					}
				}
			}
		}

		public bool CreateIndex<T>(string Collection, string FieldName)
		{
			return CreateIndex(Collection, FieldName);
		}

		/// <summary>
		/// Skips creation when CheckIndex already finds an index. Otherwise builds an ascending
		/// index on the field and returns the server's Ok flag.
		/// </summary>
		public bool CreateIndex(string Collection, string FieldName)
		{
			if (CheckIndex(Collection, FieldName))
			{
				return true;
			}
			lock (this)
			{
				try
				{
					return GetCollection(Collection).CreateIndex(FieldName).Ok;
				}
				catch (System.Exception)
				{
					this.Reconnect();
					try
					{
						return GetCollection(Collection).CreateIndex(FieldName).Ok;
					}
					catch(System.Exception)
					{
						return false;
					}
				}
			}
		}

		/// <summary>
		/// Builds a text index with keys {Fieldname: "text"}. Returns true when either EnsureIndex
		/// attempt completes, or when CheckIndex already reports an index.
		/// </summary>
		public bool CreateTextIndex(string Collection, string Fieldname)
		{
			if (CheckIndex(Collection, Fieldname))
			{
				return true;
			}

			lock (this)
			{
				try
				{
					MongoDB.Driver.IndexKeysDocument keys = new MongoDB.Driver.IndexKeysDocument();
					keys.Add(Fieldname, "text");
					database.GetCollection(Collection).EnsureIndex(keys);
				}
				catch (System.Exception)
				{
					this.Reconnect();
					try
					{
						MongoDB.Driver.IndexKeysDocument keys = new MongoDB.Driver.IndexKeysDocument();
						keys.Add(Fieldname, "text");
						database.GetCollection(Collection).EnsureIndex(keys);
					}
					catch(System.Exception)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Records the name even when not connected, for a later Connect to use. With a server
		/// present, a non-empty name switches the database at once; an empty one keeps the current
		/// database.
		/// </summary>
		public void ChangeDatabase(string _database_name)
		{
			this.DatabaseName = _database_name;
			if (this.server == null) return;

			if (this.DatabaseName != "")
			{
				this.database = this.server.GetDatabase(this.DatabaseName);
			}
		}

		/// <summary>
		/// Returns 0 when the field is missing or its value cannot be cast to int, so a 0 does not
		/// prove the field holds 0.
		/// </summary>
		public static int TryGetInt(MongoDB.Bson.BsonDocument doc, string _name)
		{
			var result = 0;
			try
			{
				result = (int)doc[_name];
			}
			catch (System.Exception)
			{
			}

			return result;
		}

		/// <summary>
		/// Copies every non-system collection from Source to Target, document by document with
		/// Save. Documents keep their _id and replace any target document with the same _id. The
		/// total is counted first for progress. An error from CreateCollection, for example on an
		/// existing collection, is ignored. Any other error stops the copy with false and leaves
		/// what was already copied. Neither instance's lock is taken.
		/// </summary>
		public static bool CopyDB(Mongo2x Source, Mongo2x Target, lannevik.Dialog.ProgressDialog  Progress)
		{
			int all = 0;
			int current = 0;
			int delta = 0;
			if (Progress != null) Progress.SetProgress(0, 100);

			var list = Source.ListCollections();

			foreach (string collection in list)
			{
				// CountDocuments returns -1 for a collection it cannot count, which lowers this
				// total.
				all += Source.CountDocuments(collection);
			}
			try
			{
				foreach (string collection in list)
				{
					if (Progress != null) Progress.Title = collection;
					try
					{
						Target.database.CreateCollection(collection);
					}
					catch (System.Exception)
					{
					}
					var tar = Target.GetCollection(collection);
					foreach (MongoDB.Bson.BsonDocument doc in Source.GetCollection(collection).FindAllAs<MongoDB.Bson.BsonDocument>())
					{
						tar.Save<MongoDB.Bson.BsonDocument>(doc);
						current++;
						delta++;
						if (delta >= 1000)
						{
							delta = 0;
							if (Progress != null) Progress.SetProgress(current, all);
						}
						if (Progress != null) Progress.SetProgress(current, all);
					}
				}
			}
			catch (System.Exception)
			{
				return false;
			}
			if (Progress != null) Progress.SetProgress(current, all);

			return true;
		}

		private void RestoreCompleted(object sender, lannevik.Dialog.Logging Log)
		{
			if (InConclusion != null) InConclusion(sender,null);
			Log.Close();
		}

		/// <summary>
		/// Shows the restore dialog, starting at the remembered path or, when none is stored, at
		/// the database name. After confirmation the path is saved. When RequestPermission is given
		/// and returns false, a fail sound and an attention dialog follow and null is returned.
		/// Otherwise the log is shown and RestoreRun starts through Threads.Runner.
		/// </summary>
		public lannevik.Threads.Run<bool> RestoreMongo(	System.Windows.Forms.Form Owner, 
										System.EventHandler<lannevik.Dialog.Logging> RestoreCompleted,
										System.Func<bool> RequestPermission = null,										
										lannevik.Dialog.Logging Log = null)
		{
			// this.database.Name is read to build the default path, so a database must be selected
			// before calling.
			string filename = lannevik.Framework.Persistence.ApplicationOptions.Load(RECENTUSED_MONGO_RESTOREFILE, lannevik.IO.SpecialPathes.DocumentsLannevikAppNamePath + @"\Backup" + @"\" + this.database.Name);

			var file = new lannevik.Dialog.RestoreDialog();

			file.DecompressionAllowed = true;
			file.DecryptionAllowed = true;
			file.Extensions = ExtSetsMongo;

			if (filename.IsNotEmpty()) file.PathFilename = filename;
			else if (database != null) file.PathFilename = database.Name;
			if (System.Windows.Forms.DialogResult.OK != file.ShowDialog(Owner))
				return null;

			lannevik.Framework.Persistence.ApplicationOptions.Save(RECENTUSED_MONGO_RESTOREFILE, file.PathFilename);
			if(RequestPermission!=null)
			{
				if (!RequestPermission())
				{
					lannevik.Media.Audio.Sound.Fail();
					lannevik.Dialog.InfoDialog.ShowDialog(Owner, "ServiceMessages", "Attention", "ServicePrepareFailed", null, lannevik.Dialog.InfoDialog.ImageIds.Attention, null);
					return null;
				}
			}

			if (Log != null)
			{
				// The handler attached is the one passed in as a parameter, which hides the
				// private RestoreCompleted method.
				Log.ClickedOk += RestoreCompleted;
				Log.OkCancelStyle = lannevik.Actuator.OkClickStyles.Ok;
				Log.DetailsEnabled = lannevik.Actuator.OkClickStyles.None;
				Log.ShowDialog(Owner);
			}
			return lannevik.Threads.Runner.Func(RestoreRun, Log, file.PathFilename, file.Decompress, file.Decrypt, file.Keycode);
		}

		/// <summary>
		/// Worker of BackupAndRestore.Restore: restores the file the dialog chose and keeps the
		/// outcome in Data.status.
		/// </summary>
		public void Restore(lannevik.Structure.RestoreData Data, lannevik.Dialog.Logging Log)
		{
			// PathFilename is used as one full path here, unlike Backup, which joins Path and
			// Filename.
			Data.status = RestoreRun(Log, Data.PathFilename, Data.IsCompressed, Data.IsCrypted, Data.Keycode);
		}

		/// <summary>
		/// Reads a file written by BackupMongoRun and rebuilds the database named in its root
		/// element. Every existing non-system collection of that database is dropped, then each
		/// collection in the Collections list is refilled from the file in batches. Any exception
		/// after the file is opened sets the result to false. Errors opening the file happen before
		/// the try and reach the caller.
		/// </summary>
		public bool RestoreRun(lannevik.Dialog.Logging Log, string SourcePathFilename, bool Decompress, bool Dencrypt, string Keycode)
		{
			bool ret;
			int i, workcount;
			long j, count, counttotal;

			System.Collections.Generic.List<string> collections;
			string[] counts;
			ret = true;

			Mongo2x srv = null;
			MongoDB.Driver.MongoCollection tarcol;
			MongoDB.Bson.BsonDocument doc;
			lannevik.Xml.XmlNode node;
			System.Collections.Generic.List<MongoDB.Bson.BsonDocument> maxelements;

			var XmlToMongo = new lannevik.Transform.XmlToMongo();

			if (Log != null) Log.Log("Database.MsgInitialize");



			// Mirror image of the backup chain: bytes are decrypted first, then decompressed,
			// before the parser sees them.
			System.IO.Stream reader = lannevik.IO.File.OpenRead(SourcePathFilename);
			if (Dencrypt)
			{
				reader = new lannevik.IO.AsyncReadStream(reader, 128, BUFFERSIZE);
				reader = new lannevik.IO.DecryptStream(reader, Keycode);
			}
			if (Decompress)
			{
				reader = new lannevik.IO.AsyncReadStream(reader, 128, BUFFERSIZE);
				reader = new lannevik.IO.DecompressStream(reader);
			}
			reader = new lannevik.IO.AsyncReadStream(reader, 128, BUFFERSIZE);

			var parser = new lannevik.Xml.XmlParser(new lannevik.IO.LineReader(reader, '\0', true), lannevik.Xml.XmlParserMode.FullXml);
			try
			{
				if (Log != null) Log.Log("Database.MsgRestoringData");

				var RootNode = parser.ParseOpening();
				this.DatabaseName = RootNode.Name;
				// The root node is named "<db>_BSON2XML_by_lannevik", so the text left of
				// "_BSON2XML" is the database name. For "Shop_BSON2XML_by_lannevik", i is 4 and the
				// name becomes "Shop".
				i = this.DatabaseName.IndexOf("_BSON2XML");
				this.DatabaseName = this.DatabaseName.Lefttext(i);
				// The restore runs on a separate connection to the same server with the name from
				// the file, not on this instance's connection. DatabaseName on this instance is
				// overwritten as a side effect.
				srv = new Mongo2x();
				srv.connection_str = this.connection_str;
				srv.port = this.port;
				srv.DatabaseName = this.DatabaseName;
				srv.Connect();

				collections = srv.ListCollections();
				i = this.DatabaseName.Length + 1;

				try
				{
					if (Log != null) Log.Log("Database.MsgRemoveCollections");

					// A failure while dropping marks the restore as failed but does not stop it. A
					// null collection list throws in this foreach and lands in the same catch.
					foreach (string collection in collections)
					{
						if (Log != null) Log.StatusTranslate("Database.MsgRemoveCollection", collection);

						srv.DropCollection(collection);

						if (Log != null) Log.Log("Database.MsgCollectionRemoved", collection);
					}
				}
				catch (System.Exception)
				{
					ret = false;
				}

				//prepare to restore
				RootNode = parser.ParseNode();
				// The Collections node value is name|count pairs separated by ';'. SplitOnce
				// leaves the name in counts[i] and the count in c: for A|3;B|0 the loop leaves the
				// names A and B and a counttotal of 3.
				counts = RootNode.Value.Split(';');
				counttotal = 0;
				for (i = 0; i < counts.Length; i++)
				{
					counts[i] = counts[i].SplitOnce("|", true, out string c);
					if (c.IsNotEmpty())
						counttotal += lannevik.Transform.TransformString.StringToInt64(c);
				}
				count = 0;
				maxelements = new System.Collections.Generic.List<MongoDB.Bson.BsonDocument>();

				// Collections are restored in the order of that list, and each one expects its own
				// opening element next in the file. The opening element's name is not compared
				// with the list entry.
				foreach (string acollection in counts)
				{
					if (Log != null) Log.Log("Database.MsgRestoringCollection", acollection);

					// The trimmed value of the opening element is the document count written at
					// backup time, and exactly that many nodes are read as documents.
					workcount = lannevik.Transform.TransformString.StringToInt32(parser.ParseOpening().ValueTrimmed);
					tarcol = srv.GetCollection(acollection);
					for (j = 0; j < workcount; j++)
					{
						node = parser.ParseNode();
						doc = XmlToMongo.As(node);
						maxelements.Add(doc);

						// Documents are inserted 1000 at a time, with the remainder after the
						// loop, so 2500 documents go in as 1000, 1000 and 500. InsertBatch inserts
						// rather than saves, which relies on the collections having been dropped
						// above.
						if(maxelements.Count == 1000)
						{
							tarcol.InsertBatch(maxelements);
							maxelements.Clear();
						}

						count++;
						if (Log != null)
						{
							var t = acollection + " [" + j.ToString() + "] " + node.Name;
							if (counttotal > 0)
							{
								// Integer percentage over all documents in the file; it is skipped
								// when counttotal is 0, which avoids a division by zero.
								Log.Progress((count*100/counttotal));
								t = (count * 100 / counttotal).ToString() + " % total - " + t;
							}
							Log.Status(t);
						}
					}

					if(maxelements.Count > 0)
					{
						tarcol.InsertBatch(maxelements);
						maxelements.Clear();
					}

					parser.ParseClosing();
					if (Log != null)
					{
						// After the loop j equals workcount, so the logged number is the count
						// from the file.
						Log.Log("Database.DocumentsRestored", j.ToString());
						Log.Status("");
					}
				}

				parser.ParseClosing();
			}
			catch (System.Exception)
			{
				ret = false;
			}
			finally
			{
				if (parser != null) parser.Close();
				// The second connection is closed whatever the outcome; this instance keeps its
				// own connection.
				if(srv!=null)srv.Disconnect(); 
			}

			if (Log != null)
			{
				Log.Progress(100);
				Log.DetailsEnabled = lannevik.Actuator.OkClickStyles.OkCancel;
				if (!ret)
				{
					Log.Log("Database.MsgRestoreFailed");
					Log.StatusTranslate("Database.MsgRestoreFailed", null);
					Log.DetailsEnabled = lannevik.Actuator.OkClickStyles.OkCancel;				
					// On failure an attention dialog is also shown, with no owner window.
					lannevik.Dialog.InfoDialog.ShowDialog(null, "Database" ,"MsgError", "MsgRestoreFailed", null, lannevik.Dialog.InfoDialog.ImageIds.Attention, null);
				}
				else
				{
					Log.Log("MsgReady");
					Log.StatusTranslate("MsgReady", null);
				}
			}
			return ret;
		}

	}
}
