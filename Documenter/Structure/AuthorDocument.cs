/*
 * Holds master data about the author and the document as public fields. DocumentUUID and
 * DoucumentIdentifier start with fixed values. The empty constructor leaves every other field at
 * its type default.
 */
using lannevik.Universal;
using lannevik.Types;
using Images = Documenter.Properties.Resources;
using lannevik.Structure;

namespace Documenter.Structure
{
	/// <summary>
	/// Stammdaten des Autors und Dokuments.
	/// </summary>
	public class AuthorDocument
	{
		public string AuthorName;
		public string DocumentTitle;
		public Date ReleaseDate;
		public string Street;
		public string City;
		public string Zip;
		public string DocumentLanguage;

		public string DocumentUUID = "68FABE2A-D51C-4BEA-4611-B35EDA2F2E18";
		public string DoucumentIdentifier = "LANNEVIK";
		public PrePostFix PrePostFixOutputFilename;

		public AuthorDocument()
		{
		}
	}
}
