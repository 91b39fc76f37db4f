/*
 * Keeps a list of text entries, each with an optional language id, a tag object and compare forms
 * of its texts, and offers lookup and search over them. Entries come in through Add, Init, the
 * Items setter or BuildSmartTextCollection. TranslateSecondaryValues fills each item's secondary
 * text from Language.Translate, so Find can match either text. Find with patterns does a
 * multi-token substring search, and Find with a first character steps round the list one hit per
 * call. Update keeps a newest-first history that is trimmed to Limit.
 */
using System;
using lannevik.Generics;
using System.Collections.Generic;
using System.Linq;
using lannevik.Framework;
using System.Windows.Forms;
using lannevik.Types;

namespace lannevik.Basic {
	using Text = lannevik.Types.Text;
	// -----------------------------------------------------
	//
	// -----------------------------------------------------
	public class SmartTextCollection: xList<SmartTextItem> {
		// -----------------------------------------------------
		// Property Limit: int
		// -----------------------------------------------------
		public int Limit {
			// Upper bound on the count, enforced only by Update, which trims from the end; Add,
			// Init and Insert do not check it.
			get; set;
		}

		// -----------------------------------------------------
		// Property Items: the entries as a linked list (a copy); setting it replaces them
		// -----------------------------------------------------
		public System.Collections.Generic.LinkedList<SmartTextItem> Items {
			// Builds a new linked list from the current entries, so changes made to the returned
			// list never reach the collection.
			get { return new System.Collections.Generic.LinkedList<SmartTextItem>(this); }
			// Assigning null simply empties the collection.
			set { Clear(); if (value != null) AddRange(value); }
		}

		// -----------------------------------------------------
		// Ctor
		// -----------------------------------------------------
		public SmartTextCollection() {
			// The default of 2^30 entries means trimming only comes into play once a smaller Limit
			// is set.
			Limit = 1073741824;
		}

		// -----------------------------------------------------
		// Init: ()
		// -----------------------------------------------------
		public void Init(string[] Values, string[] LanguageValues, object[] Tags) {
			// i is the shared position into the parallel arrays: LanguageValues[i] and Tags[i]
			// belong to Values[i], so both arrays need at least as many entries as Values.
			int i = 0;

			// Tags is checked once up front so neither loop indexes a null array; LanguageValues
			// is checked for each item instead.
			if (Tags != null) {
				foreach (string s in Values) {
					if (LanguageValues == null) {
						Add(s, null, Tags[i]);
					}
					else {
						Add(s, LanguageValues[i], Tags[i]);
					}

					// i advances even when Add skips a null value, which keeps the three arrays
					// aligned.
					i++;
				}
			}
			else {
				foreach (string s in Values) {
					if (LanguageValues == null) {
						Add(s, null, null);
					}
					else {
						Add(s, LanguageValues[i], null);
					}

					i++;
				}
			}
		}

		// -----------------------------------------------------
		// Init: ()
		// -----------------------------------------------------
		public void Init(List<string> Values, List<string> LanguageValues, List<object> Tags) {
			// Converts the lists to arrays and reuses the array overload; a null LanguageValues
			// list is passed on as null.
			if (LanguageValues == null) Init(Values.ToArray(), null, Tags.ToArray());
			else Init(Values.ToArray(), LanguageValues.ToArray(), Tags.ToArray());
		}

		private Form parent_form;

		// -----------------------------------------------------
		// Init: (Owner)
		// -----------------------------------------------------
		public void Init(Form Owner) {
			parent_form = Owner;
		}

		/// <summary>
		/// For each item with a LanguageId, builds a key from RootName and the id, with "." as the
		/// separator argument, and looks it up in Language.Translate. The result and its compare
		/// form become the item's secondary values, which Find also searches.
		/// </summary>
		public void TranslateSecondaryValues(string RootName) {
			Text t;

			// A single Text buffer is reused for every key, cleared before each one and disposed
			// once the loop ends.
			using (t = new Text()) {
				foreach (SmartTextItem item in this) {
					if (item.LanguageId.IsNotEmpty()) {
						t.Clear();
						t.Concat(".", RootName, item.LanguageId);
						item.SecondaryValue = Language.Translate[t.ToString()];

						item.SecondaryCompareValue = SmartTextItem.GetCompareValue(item.SecondaryValue);
					}
				}
			}

		}

		// -----------------------------------------------------
		// Contains: (Value): bool
		// -----------------------------------------------------
		public bool Contains(string Value) {

			// Compares against the raw Value using ordinal, case-sensitive string equality, not
			// against the compare form.
			foreach (SmartTextItem item in this) {
				if (item.Value == Value) return true;
			}
			return false;
		}

		// -----------------------------------------------------
		// Insert: (item)
		// -----------------------------------------------------
		public void Insert(SmartTextItem item) {
			// Puts the item at the front, the same position Update uses for the newest entry.
			Insert(0, item);
		}

		// -----------------------------------------------------
		// ToStringArray: ()
		// -----------------------------------------------------
		public string[] ToStringArray() {
			int i;
			// The values are copied in list order, one slot per entry.
			string[] arr = new string[Count];

			i = 0;
			foreach (SmartTextItem item in this) {
				arr[i] = item.Value;
				i++;
			}
			return arr;
		}


		// -----------------------------------------------------
		// Update: (Value)
		// -----------------------------------------------------
		public void Update(string Value, object Tag) {
			// Empty values are ignored, so they never enter the history.
			if (Value.IsEmpty()) return;
			// Unlike Add, this does not trim the value and sets no LanguageId.
			SmartTextItem item = new SmartTextItem(Value, null, Tag);
			// Remove receives a newly built item, so whether an earlier entry with the same text
			// is dropped depends on how SmartTextItem compares items. When it is dropped, the text
			// moves to the front instead of appearing twice.
			Remove(item);
			Insert(0, item);

			// Trims from the end, where the oldest entries sit. With Limit 3 and three entries,
			// inserting a fourth removes the last one and leaves three.
			while (Count > Limit) {
				RemoveAt(Count - 1);
			}
		}

		// -----------------------------------------------------
		// Add: - <T>:
		// -----------------------------------------------------
		// Ex.  List<Recipe> recipes = new List<Recipe>();
		// Ex.  Textcollection.Add("Name", recipes);
		// -----------------------------------------------------
		public void Add<T>(string Fieldname, List<T> Tags) {
			string s;

			foreach (T tag in Tags) {
				// Reads the member named Fieldname from each tag and casts it to string; the tag
				// object itself becomes the item's Tag.
				s = (string)Fields.GetFieldValue(tag, Fieldname);
				Add(s, null, tag);
			}
		}

		// -----------------------------------------------------
		// Add: - (Value, LanguageId, Tag):
		// -----------------------------------------------------
		public void Add(string Value, string LanguageId, object Tag) {
			// Null values are skipped without error. Other values are trimmed before they are
			// stored, so the stored Value can differ from the input.
			if (Value == null) return;

			// -----------------------------------------------------
			// add new item
			// -----------------------------------------------------
			SmartTextItem item = new SmartTextItem(Value.Trim(), LanguageId, Tag);
			Add(item);
		}

		// -----------------------------------------------------
		// Find: (Pattern array)
		// -----------------------------------------------------
		// ..
		// .. find multiple filters
		// ..  tokenize into array patternlist
		// ..  convert to uppercase
		// .. loop string collection
		// ..  validate all patterns inside. Select all entries where all patterns match
		// .. return []
		// -----------------------------------------------------
		public SmartTextCollection Find(string[] PatternList) {
			int i, j;
			string[] up_patternlist;
			string workstr;
			List<string> matches;
			Text tx = new Text();

			j = -1;

			matches =  new List<string>();
			SmartTextCollection result = new SmartTextCollection();

			// Patterns are trimmed, have umlauts and ß spelled out, and are upper-cased. For
			// example, " Müller " becomes "MUELLER".
			up_patternlist = new string[PatternList.Length];

			// -----------------------------------------------------
			// convert all patterns to uppercase
			// -----------------------------------------------------
			i = 0;
			for (i = 0; i < PatternList.Length; i++) {
				workstr = PatternList[i].Trim();
				workstr = workstr.Replace("ß", "ss");
				workstr = workstr.Replace("ä", "ae");
				workstr = workstr.Replace("ö", "oe");
				workstr = workstr.Replace("ü", "ue");
				workstr = workstr.Replace("Ä", "Ae");
				workstr = workstr.Replace("Ö", "Oe");
				workstr = workstr.Replace("Ü", "Ue");
				up_patternlist[i] = workstr.ToUpper();
			}

			// -----------------------------------------------------
			// loop tokens
			// -----------------------------------------------------
			i = -1;
			// An item matches when every pattern is a substring of its CompareValue or, failing
			// that, of its SecondaryCompareValue, and different patterns may hit different texts.
			// With patterns "MUE" and "TON", an item whose primary text holds "MUELLER" and whose
			// secondary text holds "TONNE" matches.
			foreach (SmartTextItem item in this) {
				i = 0;
				for (i = 0; i < up_patternlist.Length; i++) {
					// j is reset for every pattern so that a hit on an earlier pattern cannot
					// carry over to a later one.
					j = -1;
					if (item.CompareValue != null) {
						j = item.CompareValue.IndexOf(up_patternlist[i]);
					}

					// The secondary text is searched only when the primary text gave no hit.
					if (j < 0 && item.SecondaryCompareValue.IsNotEmpty()) {
						j = item.SecondaryCompareValue.IndexOf(up_patternlist[i]);
					}

					// one filter didn't match? -> next item
					if (j < 0) break;
				}

				// we have a match so far
				if (j >= 0) {
					// A matching item is added to the result, and the search stops after 10
					// matches, so at most 10 items come back in list order. An empty pattern list
					// leaves j at -1, so nothing matches.
					tx.Clear();
					tx.Concat(" - ", item.Value, item.SecondaryValue);
					matches.Add(tx.ToString());
					result.Add(item);
					if (matches.Count >= 10) break;
				}
			}

			tx.Dispose();

			return result;
		}

		// -----------------------------------------------------
		// Find: (FirstChar, Start ref): []
		// -----------------------------------------------------
		public List<string> Find(string FirstChar, ref int Start) {
			int i, j;
			List<string> result = new List<string>();

			// Searches in a circle, first from Start to the end and then from 0 up to Start. It
			// returns the Value of the first item whose CompareValue begins with FirstChar[0] as a
			// one-element list, or an empty list when none does. Start is set just past the hit so
			// the next call continues from there.
			j = Start;

			// A Start at or past the end wraps to 0. Example with 5 items, matches at 1 and 4, and
			// Start 3: the first call returns item 4 and sets Start to 5, and the next call wraps
			// around, returns item 1 and sets Start to 2.
			if (j >= Count) j = 0;

			SmartTextItem[] arr = ToArray();

			for (i = j; i < Count; i++) {
				// Empty compare values are skipped before their first character is read; FirstChar
				// is compared against the compare form, not against the raw Value.
				if (arr[i].CompareValue.Length != 0 && arr[i].CompareValue[0] == FirstChar[0]) {
					Start = i + 1;
					result.Add(arr[i].Value);
					return result;
				}
			}

			for (i = 0; i < j; i++) {
				if (arr[i].CompareValue.Length != 0 && arr[i].CompareValue[0] == FirstChar[0]) {
					Start = i + 1;
					result.Add(arr[i].Value);
					return result;
				}
			}

			return result;
		}

		// -----------------------------------------------------
		// Find: (Maxitems): [] list of up to Maxitems items
		// -----------------------------------------------------
		public List<string> Find(int MaxItemsToFind) {
			int i, j;
			List<string> result =  new List<string>();

			i = 0;
			// j is taken from GenericMajorMinor.Minor over the requested maximum and Count, and
			// the loop stops once j values have been collected from the front.
			j = GenericMajorMinor.Minor<int>(MaxItemsToFind, Count);

			foreach (SmartTextItem item in this) {
				result.Add(item.Value);
				i++;
				if (i == j) break;
			}
			return result;
		}

		// -----------------------------------------------------
		// GetTag: (Text): object
		// -----------------------------------------------------
		public object GetTag(string Text) {
			foreach (SmartTextItem item in this) {
				// Text is compared exactly against each CompareValue, so the caller passes text in
				// compare form. The Tag of the first match is returned, or null when nothing
				// matches.
				if (item.CompareValue == Text) return item.Tag;
			}
			return null;
		}

		/// <summary>
		/// Each element's ToString() becomes the text, the member named LanguageIdFieldName (read
		/// through Fields.GetFieldValue) becomes its LanguageId, and the element itself becomes the
		/// Tag. A null member value leaves the LanguageId null.
		/// </summary>
		public static SmartTextCollection BuildSmartTextCollection<T>(List<T> List, string LanguageIdFieldName) {
			object o;
			string lang;
			SmartTextCollection result = new SmartTextCollection();
			foreach (T item in List) {
				o = Fields.GetFieldValue(item, LanguageIdFieldName);
				lang = null;
				if (o != null) {
					lang = o.ToString();
				}

				result.Add(item.ToString(), lang, item);
			}

			return result;
		}
	}
}
