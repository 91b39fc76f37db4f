/*
 * Small contracts that controls implement to expose a count, a typed value with change
 * notification, extra strings, tree or checklist item data, border style and read-only state,
 * text, and a language repaint hook. Split3Container uses StyleInterface to pass its border style
 * on to its panels.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;


namespace lannevik.Interface
{
	public interface CountInterface {
		int Count { get; }
	}

	public interface ValueInterface {
		object Value { get; set; }
		Type ValueType { get; }
		event EventHandler ValueChanged;
	}

	public interface AdditionalStringsInterface {
		List<String> Strings { get; }
	}

	public interface TreeNodeItemInterface {
		Image Image { get; }
		string ToString();
    }

	public interface CheckedListInterface {
		bool Checked { get; set; }
		string ToString();
	}

	public interface StyleInterface {
		BorderStyle BorderStyle { get; set; }
		bool ReadOnly { get; set; }
	}

	public interface TextInterface {
		string Text { get; set; }
		event EventHandler TextChanged;
	}

	public interface LanguageInterface {
		void LanguagePaint(string Handle);
	}
}
