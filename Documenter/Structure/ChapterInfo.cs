using lannevik.Universal;
using Images = Documenter.Properties.Resources;
using lannevik.Generic.Structure;
using System;
using System.ComponentModel;
using lannevik.Edit.Structure;
using lannevik.Edit;
using lannevik.Types;
using System.Runtime.InteropServices;
using lannevik.Types.Formats;
using lannevik.Structure;

namespace Documenter.Structure
{
	/// <summary>
	/// Nummerierung der Kapitel
	/// </summary>
	public class ChapterInfo
	{
		/// <summary>
		/// Eine Kapitelnummer besteht aus der eigenen Nummer und der Kette der Eltern, etwa 2.3.1.
		/// </summary>
		public ChapterTypes ChapterType;
		public ChapterInfo ParentChapterInfo;
		public string Filename;
		/// <summary>
		/// Path ist statisch und gilt für alle Kapitel gemeinsam.
		/// </summary>
		public static string Path;
		public int ChapterLevel, IndentLevel;
		private int chapter_number, image_counter, figure_counter, table_counter;
		public ChapterItemCounterReferences References;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="Type"></param>
		/// <param name="Parent"></param>
		/// <param name="ChapterNumber"></param>
		public ChapterInfo(ChapterTypes Type, ChapterInfo Parent, int ChapterNumber)
		{
			ChapterType = Type;
			chapter_number = ChapterNumber;
			// Unterkapitel erben den Dateinamen des Elternkapitels.
			if (Parent != null)
			{
				this.ParentChapterInfo = Parent;
				this.Filename = Parent.Filename;
			}
		}

		/// <summary>
		/// Liest die Kapitelnummer.
		/// </summary>
		public string ChapterNumber
		{
			get
			{
				// Das Wurzelkapitel heißt immer "0", ohne die Eltern zu betrachten.
				if (ChapterType == ChapterTypes.RootChapter)
					return "0";
				Text Result = new Text();
				ChapterInfo current = this;
				Result.Append(chapter_number);
				// Die Nummern der Eltern werden vorangestellt: eigene 1, Eltern 3 und 2 ergeben
				// 2.3.1.
				while (current.ParentChapterInfo != null)
				{
					current = current.ParentChapterInfo;
					Result.Prepend(current.chapter_number, '.');
				}
				return Result;
			}
		}

		/// <summary>
		/// Erzeugt das erste Hauptkapitel.
		/// </summary>
		/// <returns></returns>
		public static ChapterInfo FirstMainChapter()
		{
			return new ChapterInfo(ChapterTypes.MainChapter, null, 1);
		}

		/// <summary>
		/// Erzeugt das nächste Hauptkapitel.
		/// </summary>
		public ChapterInfo NextMainChapter
		{
			get
			{
				// Ein Hauptkapitel hat keine Eltern, seine Ebenen bleiben 0 und der Dateiname wird
				// nicht übernommen.
				return new ChapterInfo(ChapterTypes.MainChapter, null, this.chapter_number + 1);
			}
		}

		/// <summary>
		/// Erzeugt das nächste Unterkapitel.
		/// </summary>
		public ChapterInfo NextSubChapter
		{
			get
			{
				// Ein Geschwisterkapitel behält Eltern und Ebene, nur die Nummer steigt um eins.
				return new ChapterInfo(ChapterTypes.SubChapter, this.ParentChapterInfo, this.chapter_number + 1) { ChapterLevel = this.ChapterLevel, IndentLevel = this.IndentLevel };
			}
		}

		/// <summary>
		/// Erzeugt das nächste Unterkapitel bis zu höchsten möglichen Ebene
		/// </summary>
		public ChapterInfo NextLevel
		{
			get
			{
				// Ein Kind beginnt bei 1; ChapterLevel und IndentLevel liegen danach eine Ebene
				// unter denen der Eltern.
				ChapterInfo Child = new ChapterInfo(ChapterTypes.SubChapter, this, 1) { ChapterLevel = this.ChapterLevel, IndentLevel = this.IndentLevel };
				Child.ChapterLevel++;
				Child.IndentLevel++;
				return Child;
			}
		}

		/// <summary>
		/// Liest das Hauptkapitel.
		/// </summary>
		public ChapterInfo MainChapter
		{
			get
			{
				ChapterInfo current = this;
				while (current.ParentChapterInfo != null)
					current = current.ParentChapterInfo;
				return current;
			}
		}

		/// <summary>
		/// Erzeugt vernternten Pfad mit Dateinamen.
		/// </summary>
		public string PathFilename
		{
			get
			{
				return Path + Filename;
			}
		}

		/// <summary>
		/// Zugriff des Präfix für Nummerierung.
		/// </summary>
		public string Prefix
		{
			get
			{
				return ChapterNumber + "_";
			}
		}

		/// <summary>
		/// Zugriff auf den Zähler oder gegebenenfalls auf das Hauptkapitel.
		/// </summary>
		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(typeof(int), "0")]
		public int ImageCounter
		{
			// Bei References gleich MainMenu zählt das Hauptkapitel für alle Unterkapitel gemeinsam,
			// sonst zählt jedes Kapitel für sich.
			get => References == ChapterItemCounterReferences.MainMenu ? MainChapter.image_counter : image_counter;
			set
			{
				// Der eigene Zähler wird immer mitgeschrieben, auch bei gemeinsamer Zählung.
				if (References == ChapterItemCounterReferences.MainMenu)
					MainChapter.image_counter = value;
				image_counter = value;
			}
		}

		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(typeof(int), "0")]
		public int FigureCounter
		{
			get => References == ChapterItemCounterReferences.MainMenu ? MainChapter.figure_counter : figure_counter;
			set
			{
				if (References == ChapterItemCounterReferences.MainMenu)
					MainChapter.figure_counter = value;
				figure_counter = value;
			}
		}

		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[DefaultValue(typeof(int), "0")]
		public int TableCounter
		{
			get => References == ChapterItemCounterReferences.MainMenu ? MainChapter.table_counter : table_counter;
			set
			{
				if (References == ChapterItemCounterReferences.MainMenu)
					MainChapter.table_counter = value;
				table_counter = value;
			}
		}

		/// <summary>
		/// Ermittelt Bildnummer
		/// </summary>
		public string ImageNumber
		{
			get
			{
				// Beispiel: Bei gemeinsamer Zählung ergibt das dritte Bild in 2.4 die Nummer 2.3,
				// sonst 2.4.3.
				return (References == ChapterItemCounterReferences.MainMenu) ? MainChapter.ChapterNumber + "." + ImageCounter : ChapterNumber + "." + ImageCounter;
			}
		}

		/// <summary>
		/// Ermittelt Figurennummer
		/// </summary>
		public string FigureNumber
		{
			get
			{
				return (References == ChapterItemCounterReferences.MainMenu) ? MainChapter.ChapterNumber + "." + FigureCounter : ChapterNumber + "." + FigureCounter;
			}
		}

		/// <summary>
		/// Ermittelt Tabellennummer
		/// </summary>
		public string TableNumber
		{
			get
			{
				return (References == ChapterItemCounterReferences.MainMenu) ? MainChapter.ChapterNumber + "." + TableCounter : ChapterNumber + "." + TableCounter;
			}
		}

		/// <summary>
		/// Liefert eine lesbare Version.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return ChapterNumber;
		}
	}
}
