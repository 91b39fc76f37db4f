// Stand-in for the legacy MongoDB C# driver API (MongoClient.GetServer, MongoServer, MongoDatabase,
// MongoCollection, MongoCursor, QueryDocument, IndexKeysDocument, Builders.Query/SortBy, GridFS) that
// lannevik.Database.Mongo2x calls; the served MongoDB.Driver packages no longer have it, and there is no
// MongoDB server here. Every server address ("host:port") names one store inside this process that keeps
// its databases, collections and documents in memory while the process runs. The Bson types come from
// MongoDB.Bson. Only the members Mongo2x calls are here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace MongoDB.Driver
{
	public interface IMongoQuery
	{
	}

	public class QueryDocument : BsonDocument, IMongoQuery
	{
		public QueryDocument()
		{
		}

		public QueryDocument(string name, BsonValue value) : base(name, value)
		{
		}
	}

	public class IndexKeysDocument : BsonDocument
	{
	}

	public class CommandResult
	{
		public CommandResult(bool ok)
		{
			Ok = ok;
		}

		public bool Ok { get; private set; }
	}

	public class WriteConcernResult
	{
		public WriteConcernResult(long documentsAffected)
		{
			Response = new BsonDocument { { "ok", 1 }, { "n", documentsAffected } };
		}

		public BsonDocument Response { get; private set; }
		public bool Ok { get { return Response["ok"] == 1; } }
	}

	public class MongoClient
	{
		private readonly string address;

		/// <summary>
		/// "mongodb://[user:password@]host[:port]": the store is chosen by host and port.
		/// </summary>
		public MongoClient(string connectionString)
		{
			string host = connectionString.Substring(connectionString.IndexOf("//", StringComparison.Ordinal) + 2);
			host = host.Substring(host.LastIndexOf('@') + 1);
			address = host.Contains(":") ? host : host + ":27017";
		}

		public MongoServer GetServer()
		{
			return MongoServer.Get(address);
		}
	}

	public class MongoServer
	{
		private static readonly Dictionary<string, MongoServer> servers = new Dictionary<string, MongoServer>();
		private readonly Dictionary<string, MongoDatabase> databases = new Dictionary<string, MongoDatabase>();

		internal static MongoServer Get(string address)
		{
			lock (servers)
			{
				MongoServer server;
				if (!servers.TryGetValue(address, out server))
				{
					server = new MongoServer();
					servers.Add(address, server);
				}
				return server;
			}
		}

		/// <summary>
		/// Connect and Disconnect do nothing in this stub, while the real MongoServer opens and
		/// closes connections to a server.
		/// </summary>
		public void Connect()
		{
		}

		public void Disconnect()
		{
		}

		public MongoDatabase GetDatabase(string databaseName)
		{
			lock (databases)
			{
				MongoDatabase database;
				if (!databases.TryGetValue(databaseName, out database))
				{
					database = new MongoDatabase(databaseName);
					databases.Add(databaseName, database);
				}
				return database;
			}
		}

		/// <summary>
		/// As on a server, a database is listed once it holds a collection.
		/// </summary>
		public IEnumerable<string> GetDatabaseNames()
		{
			lock (databases)
			{
				return databases.Values.Where(d => d.GetCollectionNames().Any()).Select(d => d.Name).OrderBy(n => n, StringComparer.Ordinal).ToList();
			}
		}
	}

	public class MongoDatabase
	{
		private readonly Dictionary<string, MongoCollection<BsonDocument>> collections = new Dictionary<string, MongoCollection<BsonDocument>>();

		internal MongoDatabase(string name)
		{
			Name = name;
			GridFS = new GridFS.MongoGridFS(this);
		}

		public string Name { get; private set; }
		public GridFS.MongoGridFS GridFS { get; private set; }

		public MongoCollection<BsonDocument> GetCollection(string collectionName)
		{
			lock (collections)
			{
				MongoCollection<BsonDocument> collection;
				if (!collections.TryGetValue(collectionName, out collection))
				{
					collection = new MongoCollection<BsonDocument>(collectionName);
					collections.Add(collectionName, collection);
				}
				return collection;
			}
		}

		/// <summary>
		/// A collection exists once something was written to it or it was created.
		/// </summary>
		public IEnumerable<string> GetCollectionNames()
		{
			lock (collections)
			{
				return collections.Values.Where(c => c.exists).Select(c => c.Name).OrderBy(n => n, StringComparer.Ordinal).ToList();
			}
		}

		public CommandResult CreateCollection(string collectionName)
		{
			MongoCollection<BsonDocument> collection = GetCollection(collectionName);
			lock (collection.documents)
			{
				if (collection.exists)
					throw new InvalidOperationException("collection already exists: " + collectionName);
				collection.exists = true;
			}
			return new CommandResult(true);
		}

		public CommandResult DropCollection(string collectionName)
		{
			lock (collections)
			{
				MongoCollection<BsonDocument> collection;
				bool existed = collections.TryGetValue(collectionName, out collection) && collection.exists;
				collections.Remove(collectionName);
				return new CommandResult(existed);
			}
		}

		public CommandResult RenameCollection(string oldCollectionName, string newCollectionName)
		{
			lock (collections)
			{
				MongoCollection<BsonDocument> collection, target;
				// Rename and batch-insert failures throw InvalidOperationException in this stub,
				// while the real driver reports them through its own Mongo exception types, so
				// code that catches those types will not catch these.
				if (!collections.TryGetValue(oldCollectionName, out collection) || !collection.exists)
					throw new InvalidOperationException("source namespace does not exist: " + oldCollectionName);
				if (collections.TryGetValue(newCollectionName, out target) && target.exists)
					throw new InvalidOperationException("target namespace exists: " + newCollectionName);
				collections.Remove(oldCollectionName);
				collection.Name = newCollectionName;
				collections[newCollectionName] = collection;
				return new CommandResult(true);
			}
		}

		public void Drop()
		{
			lock (collections)
			{
				collections.Clear();
			}
		}
	}

	public abstract class MongoCollection
	{
		internal readonly List<BsonDocument> documents = new List<BsonDocument>();
		internal readonly HashSet<string> indexes = new HashSet<string>();
		internal bool exists;

		protected MongoCollection(string name)
		{
			Name = name;
		}

		public string Name { get; internal set; }

		public MongoCursor<TDocument> FindAllAs<TDocument>()
		{
			return new MongoCursor<TDocument>(this, null);
		}

		public MongoCursor<TDocument> FindAs<TDocument>(IMongoQuery query)
		{
			return new MongoCursor<TDocument>(this, (BsonDocument)query);
		}

		public TDocument FindOneAs<TDocument>(IMongoQuery query)
		{
			return FindAs<TDocument>(query).FirstOrDefault();
		}

		public long Count()
		{
			lock (documents)
			{
				return documents.Count;
			}
		}

		public long Count(IMongoQuery query)
		{
			return FindAs<BsonDocument>(query).Count();
		}

		/// <summary>
		/// Inserts, or replaces the document with the same _id. A document without _id gets a new
		/// ObjectId as its first element, as the driver does.
		/// </summary>
		public WriteConcernResult Save<TDocument>(TDocument document)
		{
			BsonDocument doc = (document as BsonDocument) ?? document.ToBsonDocument();
			if (!doc.Contains("_id"))
				doc.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
			lock (documents)
			{
				exists = true;
				int index = documents.FindIndex(d => QueryMatch.Equal(d["_id"], doc["_id"]));
				if (index < 0)
					documents.Add((BsonDocument)doc.DeepClone());
				else
					documents[index] = (BsonDocument)doc.DeepClone();
			}
			return new WriteConcernResult(1);
		}

		public void InsertBatch(IEnumerable<BsonDocument> batch)
		{
			lock (documents)
			{
				exists = true;
				foreach (BsonDocument doc in batch)
				{
					if (!doc.Contains("_id"))
						doc.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
					if (documents.Any(d => QueryMatch.Equal(d["_id"], doc["_id"])))
						throw new InvalidOperationException("duplicate key: _id " + doc["_id"]);
					documents.Add((BsonDocument)doc.DeepClone());
				}
			}
		}

		public WriteConcernResult Remove(IMongoQuery query)
		{
			lock (documents)
			{
				return new WriteConcernResult(documents.RemoveAll(d => QueryMatch.Matches(d, (BsonDocument)query)));
			}
		}

		public WriteConcernResult RemoveAll()
		{
			return Remove(null);
		}

		public bool IndexExists(params string[] keyNames)
		{
			lock (documents)
			{
				return indexes.Contains(string.Join(",", keyNames));
			}
		}

		public WriteConcernResult CreateIndex(params string[] keyNames)
		{
			lock (documents)
			{
				exists = true;
				// Only the key names are recorded here; unlike a real index, the entry has no
				// effect on queries or sort order.
				indexes.Add(string.Join(",", keyNames));
			}
			return new WriteConcernResult(0);
		}

		public WriteConcernResult EnsureIndex(IndexKeysDocument keys)
		{
			return CreateIndex(keys.Names.ToArray());
		}

		internal List<BsonDocument> Find(BsonDocument query)
		{
			lock (documents)
			{
				return documents.Where(d => QueryMatch.Matches(d, query)).Select(d => (BsonDocument)d.DeepClone()).ToList();
			}
		}
	}

	public class MongoCollection<TDefaultDocument> : MongoCollection
	{
		internal MongoCollection(string name) : base(name)
		{
		}
	}

	/// <summary>
	/// Read when enumerated or counted, as a server cursor is; yields copies of the stored documents.
	/// </summary>
	public class MongoCursor<TDocument> : IEnumerable<TDocument>
	{
		private readonly MongoCollection collection;
		private readonly BsonDocument query;
		private Builders.SortByBuilder sort;

		internal MongoCursor(MongoCollection collection, BsonDocument query)
		{
			this.collection = collection;
			this.query = query;
		}

		public MongoCursor<TDocument> SetSortOrder(Builders.SortByBuilder sortBy)
		{
			sort = sortBy;
			return this;
		}

		public long Count()
		{
			return collection.Find(query).Count;
		}

		public IEnumerator<TDocument> GetEnumerator()
		{
			IEnumerable<BsonDocument> found = collection.Find(query);
			if (sort != null)
				found = found.OrderBy(d => d, sort);
			foreach (BsonDocument doc in found)
				yield return doc is TDocument ? (TDocument)(object)doc : BsonSerializer.Deserialize<TDocument>(doc);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// Query evaluation: each element of a query document must hold for the document. A value is an
	/// equality, a regular expression, or a document of operators ($regex, $lt, $lte, $gt, $gte).
	/// Dotted names reach into embedded documents; numbers compare with numbers of any width.
	/// </summary>
	internal static class QueryMatch
	{
		internal static bool Matches(BsonDocument doc, BsonDocument query)
		{
			if (query == null)
				return true;
			foreach (BsonElement clause in query.Elements)
			{
				if (!MatchesClause(Lookup(doc, clause.Name), clause.Value))
					return false;
			}
			return true;
		}

		internal static BsonValue Lookup(BsonDocument doc, string path)
		{
			BsonValue value = doc;
			foreach (string name in path.Split('.'))
			{
				if (!value.IsBsonDocument || !value.AsBsonDocument.TryGetValue(name, out value))
					return null;
			}
			return value;
		}

		private static bool MatchesClause(BsonValue value, BsonValue condition)
		{
			if (condition.IsBsonRegularExpression)
				return value != null && value.IsString && condition.AsBsonRegularExpression.ToRegex().IsMatch(value.AsString);
			if (condition.IsBsonDocument && condition.AsBsonDocument.ElementCount > 0 && condition.AsBsonDocument.GetElement(0).Name.StartsWith("$"))
			{
				foreach (BsonElement op in condition.AsBsonDocument.Elements)
				{
					if (!MatchesOperator(value, op.Name, op.Value))
						return false;
				}
				return true;
			}
			if (value == null)
				return condition.IsBsonNull;
			// An array value never equals a scalar condition in this stub, while a real server
			// also matches a document whose array contains that value.
			return Equal(value, condition);
		}

		private static bool MatchesOperator(BsonValue value, string op, BsonValue operand)
		{
			if (op == "$regex")
			{
				Regex regex = operand.IsBsonRegularExpression ? operand.AsBsonRegularExpression.ToRegex() : new Regex(operand.AsString);
				return value != null && value.IsString && regex.IsMatch(value.AsString);
			}
			if (value == null || !Comparable(value, operand))
				return false;
			int c = value.CompareTo(operand);
			switch (op)
			{
				case "$lt": return c < 0;
				case "$lte": return c <= 0;
				case "$gt": return c > 0;
				case "$gte": return c >= 0;
				// Operators other than $regex, $lt, $lte, $gt and $gte, such as $in or $ne, throw
				// NotSupportedException in this stub; a real server evaluates them.
				default: throw new NotSupportedException("query operator " + op);
			}
		}

		private static bool Comparable(BsonValue left, BsonValue right)
		{
			return left.IsNumeric && right.IsNumeric || left.BsonType == right.BsonType;
		}

		internal static bool Equal(BsonValue left, BsonValue right)
		{
			return Comparable(left, right) && left.CompareTo(right) == 0;
		}
	}
}

namespace MongoDB.Driver.Builders
{
	public static class Query
	{
		public static IMongoQuery EQ(string name, BsonValue value)
		{
			return new QueryDocument(name, value);
		}

		public static IMongoQuery Matches(string name, BsonRegularExpression regex)
		{
			return new QueryDocument(name, regex);
		}
	}

	public static class SortBy
	{
		public static SortByBuilder Ascending(params string[] keys)
		{
			return new SortByBuilder(keys, 1);
		}

		public static SortByBuilder Descending(params string[] keys)
		{
			return new SortByBuilder(keys, -1);
		}
	}

	/// <summary>
	/// Orders documents by the listed fields; a missing field sorts as null, before other values.
	/// </summary>
	public class SortByBuilder : IComparer<BsonDocument>
	{
		private readonly string[] keys;
		private readonly int direction;

		internal SortByBuilder(string[] keys, int direction)
		{
			this.keys = keys;
			this.direction = direction;
		}

		public int Compare(BsonDocument x, BsonDocument y)
		{
			foreach (string key in keys)
			{
				int c = (QueryMatch.Lookup(x, key) ?? BsonNull.Value).CompareTo(QueryMatch.Lookup(y, key) ?? BsonNull.Value);
				if (c != 0)
					return c * direction;
			}
			return 0;
		}
	}
}

namespace MongoDB.Driver.GridFS
{
	/// <summary>
	/// Files are kept as on a server: one document per file in "fs.files", the content in documents
	/// of "fs.chunks". A name written twice gives two files; reading takes the newest.
	/// </summary>
	public class MongoGridFS
	{
		internal const int ChunkSize = 262144;
		private readonly MongoDatabase database;

		internal MongoGridFS(MongoDatabase database)
		{
			this.database = database;
		}

		public MongoCollection<BsonDocument> Files { get { return database.GetCollection("fs.files"); } }
		public MongoCollection<BsonDocument> Chunks { get { return database.GetCollection("fs.chunks"); } }

		public MongoGridFSStream OpenWrite(string remoteFileName)
		{
			return new MongoGridFSStream(this, remoteFileName, new System.IO.MemoryStream(), true);
		}

		public MongoGridFSStream OpenRead(string remoteFileName)
		{
			BsonDocument file = Files.FindAs<BsonDocument>(Builders.Query.EQ("filename", remoteFileName))
				.SetSortOrder(Builders.SortBy.Descending("uploadDate")).FirstOrDefault();
			if (file == null)
				throw new System.IO.FileNotFoundException("GridFS file not found", remoteFileName);
			var content = new System.IO.MemoryStream();
			foreach (BsonDocument chunk in Chunks.FindAs<BsonDocument>(Builders.Query.EQ("files_id", file["_id"])).SetSortOrder(Builders.SortBy.Ascending("n")))
			{
				byte[] data = chunk["data"].AsByteArray;
				content.Write(data, 0, data.Length);
			}
			content.Position = 0;
			return new MongoGridFSStream(this, remoteFileName, content, false);
		}

		internal void Store(string remoteFileName, byte[] content)
		{
			ObjectId id = ObjectId.GenerateNewId();
			for (int n = 0; n * ChunkSize < content.Length || n == 0; n++)
			{
				byte[] data = content.Skip(n * ChunkSize).Take(ChunkSize).ToArray();
				Chunks.Save(new BsonDocument { { "files_id", id }, { "n", n }, { "data", new BsonBinaryData(data) } });
			}
			string md5;
			using (var hash = System.Security.Cryptography.MD5.Create())
				md5 = BitConverter.ToString(hash.ComputeHash(content)).Replace("-", "").ToLowerInvariant();
			Files.Save(new BsonDocument { { "_id", id }, { "filename", remoteFileName }, { "length", (long)content.Length },
				{ "chunkSize", ChunkSize }, { "uploadDate", DateTime.UtcNow }, { "md5", md5 } });
		}
	}

	/// <summary>
	/// A read stream holds the file's content; a write stream collects it and stores the file when
	/// closed.
	/// </summary>
	public class MongoGridFSStream : System.IO.Stream
	{
		private readonly MongoGridFS gridFS;
		private readonly string name;
		private readonly System.IO.MemoryStream content;
		private bool writing;

		internal MongoGridFSStream(MongoGridFS gridFS, string name, System.IO.MemoryStream content, bool writing)
		{
			this.gridFS = gridFS;
			this.name = name;
			this.content = content;
			this.writing = writing;
		}

		public override bool CanRead { get { return !writing; } }
		public override bool CanSeek { get { return true; } }
		public override bool CanWrite { get { return writing; } }
		public override long Length { get { return content.Length; } }
		public override long Position { get { return content.Position; } set { content.Position = value; } }

		public override int Read(byte[] buffer, int offset, int count)
		{
			return content.Read(buffer, offset, count);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			content.Write(buffer, offset, count);
		}

		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			return content.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			content.SetLength(value);
		}

		public override void Flush()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && writing)
			{
				writing = false;
				gridFS.Store(name, content.ToArray());
			}
			base.Dispose(disposing);
		}
	}
}
