using System.Collections.Generic;

namespace lannevik.Keyboard
{
	/// <summary>
	/// The hotkey assignments in force (e.g. loaded from Persistence.HotkeySettings).
	/// </summary>
	public static class HotkeysActive
	{
		public static List<HotkeyMethodAssignment> List = new List<HotkeyMethodAssignment>();

		/// <summary>
		/// The assignment bound to this key combination; null for none or xKeys.None.
		/// </summary>
		public static HotkeyMethodAssignment Find(xKeys KeyData)
		{
			if (KeyData == xKeys.None)
				return null;
			return List.Find(h => h.KeyData == KeyData);
		}

		/// <summary>
		/// The assignment of the method of this name, null if it has none.
		/// </summary>
		public static HotkeyMethodAssignment Find(string MethodName)
		{
			return List.Find(h => h.MethodName == MethodName);
		}
	}

	/// <summary>
	/// The methods hotkeys can run, by name.
	/// </summary>
	public static class HotkeyMethodHandler
	{
		internal static readonly Dictionary<string, HotkeyMethodHolder> method_list = new Dictionary<string, HotkeyMethodHolder>();

		/// <summary>
		/// Runs the method registered under MethodName; false if there is none.
		/// </summary>
		public static bool ExecuteHandler(xKeys Modifiers, string MethodName)
		{
			HotkeyMethodHolder holder;
			if (MethodName == null || !method_list.TryGetValue(MethodName, out holder))
				return false;
			holder.Invoke(new HotkeyHandlerEventArgs());
			return true;
		}
	}
}
