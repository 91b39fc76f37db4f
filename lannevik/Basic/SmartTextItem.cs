/*
 * Holds a display text together with a search-friendly form of it. GetCompareValue turns German
 * umlauts and ß into two-letter forms and upper-cases the result, so "Größe" becomes "GROESSE".
 * The constructor and DefineSecondaryValue keep each compare value in step with its source text.
 * Equality is delegated to Fields.CompareStructureByValue, and the hash combines Value and
 * CompareValue.
 */
namespace lannevik.Basic {
	using System;
	using lannevik.Crypt;
	using lannevik.Generics;
	using lannevik.Types;

	/// <summary> Structure for smarter list handling </summary>
	public class SmartTextItem {
		public string Value;
		public string CompareValue;
		public object Tag;

		// Additional references...
		public string LanguageId;
		public string SecondaryValue;
		public string SecondaryCompareValue;

		/// <summary>
		/// Leaves every field null, CompareValue included, until the fields are set directly.
		/// </summary>
		public SmartTextItem() {

		}

		public SmartTextItem(string Value, string LanguageId, object Tag) {
			this.Tag = Tag;
			this.Value = Value;
			this.LanguageId = LanguageId;
			CompareValue = GetCompareValue(Value);
		}


		public void DefineSecondaryValue(string Value) {
			SecondaryValue = Value;
			SecondaryCompareValue = GetCompareValue(SecondaryValue);
		}

		public override bool Equals(object Right) {
			return Fields.CompareStructureByValue(this, Right);
		}

		public static bool operator ==(SmartTextItem Left, SmartTextItem Right) {
			return Fields.CompareStructureByValue(Left, Right);
		}

		public static bool operator !=(SmartTextItem Left, SmartTextItem Right) {
			return !Fields.CompareStructureByValue(Left, Right);
		}

		/// <summary> Hash of value and compare value... </summary>
		public override int GetHashCode() {
			// The "." separator keeps pairs like ("ab","c") and ("a","bc") from producing the same
			// string.
			return Hashes.GetHashCode(Value + "." + CompareValue);
		}

		/// <summary>
		/// For null Text, the first Replace throws, the catch swallows it, and null is returned.
		/// </summary>
		public static string GetCompareValue(string Text) {
			var result = Text;
			try {
				result = result.Replace("ß", "ss");
				result = result.Replace("ä", "ae");
				result = result.Replace("ö", "oe");
				result = result.Replace("ü", "ue");
				result = result.Replace("Ä", "Ae");
				result = result.Replace("Ö", "Oe");
				result = result.Replace("Ü", "Ue");
				// ToUpper uses the current culture, so the result can differ between locales.
				result = result.ToUpper();
			} catch (Exception) {
				// ignore...
			}

			return result;
		}
	}
}
