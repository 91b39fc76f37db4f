/*
 * Each new instance replaces a static slot shared per type T, and Me casts that object back to T.
 */
namespace lannevik.Basic {
	public class IsMe<T> {
		internal static object me;
		public IsMe() {
			me = this;
		}

		public static T Me {
			get {
				return (T)me;

			}
			set {
				me = value;
			}
		}
	}
}
