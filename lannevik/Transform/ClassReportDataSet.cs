/*
 * Holds one node of a type report, with a name, type text, generic arguments, values and child
 * nodes, and flattens the whole tree into rows or text. GetAsTable walks the tree depth first and
 * makes one three-column row per node, indenting each level four more spaces. GetAsText joins
 * those rows into lines.
 */
using System.Collections.Generic;
using System;
using lannevik.Generics;
using lannevik.Framework;
using lannevik.Types;

namespace lannevik.Transform {
	using Text = lannevik.Types.Text;

	public class ClassReportDataSet {
		public string Name;
		public string Type;
		public string GenericType  = "";
		public string UnderlyingType = "";

		public List<string> Values = new List<string>();
		public List<ClassReportDataSet> SubSet = new List<ClassReportDataSet>();
		/// <summary>
		/// Generic types keep their open definition as Type and list their arguments,
		/// comma-separated, in GenericType. Types with an element type, such as arrays, pointers or
		/// by-ref types, leave Type unset.
		/// </summary>
		public ClassReportDataSet(Type Type) {
			if (Type.HasElementType == false) {
				if (Type.IsGenericType) {
					this.Type = Type.GetGenericTypeDefinition().ToString();
					Text w;
					
					w = new Text();
					foreach (Type type in Type.GetGenericArguments()) {
						w.Concat(", ", type.ToString());
					}
					GenericType = w.ToString();
					w.Dispose();
					return;
				}

				this.Type = Type.ToString();
			}
		}

		private List<string[]> GetAsTable(ClassReportDataSet Set, string Tab) {
			List<string[]> result = new List<string[]>();

			string[] item = new string[3];

			item[0] = Tab + Set.Name;

			item[1] = Language.Translate["SystemTypes." + Set.Type];
			// A translation that begins with '~' is treated as missing, and the raw type name is
			// shown instead.
			if (item[1][0] == '~') {
				item[1] = Set.Type;
			}

			if (Set.GenericType.IsNotEmpty()) {
				item[1] = item[1] + " <" + Set.GenericType + ">";
			}

			item[2] = "";
			if (Set.Values.Count != 0) {
				Text w;

				w = new Text();
				foreach (string s in Set.Values) {
					w.Concat(", ", s);
				}
				w.AppendString("]");
				item[2] = "[" + w;
				w.Dispose();
			}

			result.Add(item);
			foreach (ClassReportDataSet s in Set.SubSet) {
				result.AddRange(GetAsTable(s, Tab + "    "));
			}

			return result;
		}

		public List<string[]> GetAsTable() {
			return GetAsTable(this, "");
		}

		public string GetAsText() {
			Text F;
			using (F = new Text()) {
				foreach (string[] item in GetAsTable()) {
					F.AppendString(item[0], " => ", item[1], " ", item[2], "\r\n");
				}
				return F.ToString();
			}
		}
	}
}
