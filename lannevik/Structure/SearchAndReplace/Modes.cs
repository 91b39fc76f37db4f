namespace lannevik.Structure.SearchAndReplace {
	/// <summary> What a search-and-replace call does </summary>
	public enum Modes {
		Search,
		Replace,
		ReplaceAll
	}

	/// <summary> Where a search starts; the names are those of the dialog's radio buttons </summary>
	public enum StartPointTypes {
		Top,
		CurrentPosition,
		Selection
	}

	/// <summary> What a match must cover </summary>
	public enum MatchTypes {
		WholeWord
	}
}
