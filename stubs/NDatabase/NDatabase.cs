// Stand-in for the NDatabase 3.x object database API (OdbFactory, IOdb, IQuery, IObjectSet<T>, OID) that
// lannevik.Database.NDB3x calls; NDatabase is not served. Each file name names one store inside this
// process holding the stored objects while the process runs: storing the same object again keeps its
// OID, queries compare one field or property for equality. Only the members NDB3x calls are here.
using System;
using System.Collections.Generic;
using System.Linq;
using NDatabase.Api;

namespace NDatabase
{
	/// <summary>
	/// Commit does nothing in this stub, since no store is ever written to its file; in NDatabase,
	/// Commit writes the open transaction's changes to the database file.
	/// </summary>
	public static class OdbFactory
	{
		private static readonly Dictionary<string, Odb> stores = new Dictionary<string, Odb>();
		private static string last;

		public static IOdb Open(string fileName)
		{
			lock (stores)
			{
				Odb odb;
				if (!stores.TryGetValue(fileName, out odb))
				{
					odb = new Odb();
					stores.Add(fileName, odb);
				}
				odb.closed = false;
				last = fileName;
				return odb;
			}
		}

		public static IOdb OpenLast()
		{
			return Open(last);
		}

		public static void Delete(string fileName)
		{
			lock (stores)
			{
				stores.Remove(fileName);
			}
			System.IO.File.Delete(fileName);
		}
	}

	internal class Odb : IOdb
	{
		internal readonly Dictionary<object, long> objects = new Dictionary<object, long>(new IdentityComparer());
		internal bool closed;
		private long next_oid = 1;

		public bool IsClosed()
		{
			return closed;
		}

		public void Dispose()
		{
			closed = true;
		}

		public void Commit()
		{
		}

		public OID Store(object plainObject)
		{
			lock (objects)
			{
				long oid;
				if (!objects.TryGetValue(plainObject, out oid))
				{
					oid = next_oid++;
					objects.Add(plainObject, oid);
				}
				return new OID(oid);
			}
		}

		public void Delete(object plainObject)
		{
			lock (objects)
			{
				objects.Remove(plainObject);
			}
		}

		public Api.Query.IQuery Query<T>()
		{
			lock (objects)
			{
				return new Api.Query.Query(objects.OrderBy(o => o.Value).Select(o => o.Key).OfType<T>().Cast<object>().ToList());
			}
		}

		private class IdentityComparer : IEqualityComparer<object>
		{
			public new bool Equals(object x, object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(object obj)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
			}
		}
	}
}

namespace NDatabase.Api
{
	public interface IOdb : IDisposable
	{
		bool IsClosed();
		void Commit();
		OID Store(object plainObject);
		void Delete(object plainObject);
		Query.IQuery Query<T>();
	}

	public class OID
	{
		public OID(long objectId)
		{
			ObjectId = objectId;
		}

		public long ObjectId { get; private set; }
	}

	public interface IObjectSet<T> : IEnumerable<T>
	{
		int Count { get; }
		T GetFirst();
	}

	internal class ObjectSet<T> : List<T>, IObjectSet<T>
	{
		public ObjectSet(IEnumerable<T> items) : base(items)
		{
		}

		public T GetFirst()
		{
			return Count > 0 ? this[0] : default(T);
		}
	}
}

namespace NDatabase.Api.Query
{
	public interface IConstraint
	{
		IConstraint Equal();
	}

	public interface IQuery
	{
		IQuery Descend(string attributeName);
		IConstraint Constrain(object value);
		IObjectSet<T> Execute<T>();
		long Count();
	}

	/// <summary>
	/// Objects of the queried type, in storing order, filtered by the constraints given.
	/// </summary>
	internal class Query : IQuery, IConstraint
	{
		private readonly List<object> candidates;
		private readonly List<KeyValuePair<string, object>> equals = new List<KeyValuePair<string, object>>();
		private string attribute;

		internal Query(List<object> candidates)
		{
			this.candidates = candidates;
		}

		public IQuery Descend(string attributeName)
		{
			attribute = attributeName;
			return this;
		}

		public IConstraint Constrain(object value)
		{
			equals.Add(new KeyValuePair<string, object>(attribute, value));
			return this;
		}

		public IConstraint Equal()
		{
			return this;
		}

		public IObjectSet<T> Execute<T>()
		{
			return new ObjectSet<T>(candidates.Where(Matches).Cast<T>());
		}

		public long Count()
		{
			return candidates.Count(Matches);
		}

		private bool Matches(object item)
		{
			foreach (KeyValuePair<string, object> constraint in equals)
			{
				Type type = item.GetType();
				System.Reflection.FieldInfo field = type.GetField(constraint.Key);
				System.Reflection.PropertyInfo property = type.GetProperty(constraint.Key);
				object value = field != null ? field.GetValue(item) : property != null ? property.GetValue(item, null) : null;
				if (!Equals(value, constraint.Value))
					return false;
			}
			return true;
		}
	}
}
