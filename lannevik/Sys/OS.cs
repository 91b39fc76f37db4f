using System;
using System.IO;
using Microsoft.Win32;

namespace lannevik.Sys
{
	/// <summary>
	/// Identification of the operating system installation and of the machine, used for hardware
	/// fingerprints. Read from the registry on Windows and from system files on Linux; no native
	/// calls.
	/// </summary>
	public static class OS
	{
		/// <summary>
		/// Serial number of the operating system installation: the Windows product id (the value WMI
		/// reports as the OS serial number), on Linux the machine id of /etc/machine-id.
		/// </summary>
		/// <exception cref="PlatformNotSupportedException">No serial number can be read.</exception>
		public static string GetSerialNo()
		{
			string serial;
			if (IsWindows)
				serial = ReadLocalMachine(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductId");
			else
				serial = ReadFirstLine("/etc/machine-id") ?? ReadFirstLine("/var/lib/dbus/machine-id");
			if (string.IsNullOrEmpty(serial))
				throw new PlatformNotSupportedException("The operating system serial number cannot be read.");
			return serial;
		}

		/// <summary>
		/// Stock keeping unit of the computer as set by its maker (from the BIOS/DMI data). Many
		/// machines have none; then the result is "".
		/// </summary>
		public static string GetSystemSKU()
		{
			string sku;
			if (IsWindows)
				sku = ReadLocalMachine(@"HARDWARE\DESCRIPTION\System\BIOS", "SystemSKU");
			else
				sku = ReadFirstLine("/sys/class/dmi/id/product_sku");
			return sku ?? "";
		}

		/// <summary>
		/// Identity of this operating system installation: its serial number (see GetSerialNo), ""
		/// when none can be read.
		/// </summary>
		public static string UID
		{
			get
			{
				try { return GetSerialNo(); }
				catch (PlatformNotSupportedException) { return ""; }
			}
		}

		/// <summary>
		/// Name and version of the operating system, for example "Unix 6.1.0.0" or
		/// "Microsoft Windows NT 10.0.19045.0".
		/// </summary>
		public static string OSname
		{
			get { return Environment.OSVersion.VersionString; }
		}

		private static bool IsWindows
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		/// <summary>
		/// A value under HKEY_LOCAL_MACHINE as text, from the 64 bit view where there is one; null when
		/// missing.
		/// </summary>
		private static string ReadLocalMachine(string KeyPath, string ValueName)
		{
			RegistryView view = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Default;
			using (RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
			using (RegistryKey key = root.OpenSubKey(KeyPath))
			{
				object value = key == null ? null : key.GetValue(ValueName);
				return value == null ? null : value.ToString().Trim();
			}
		}

		/// <summary>
		/// The first line of a text file, trimmed; null when the file is missing, unreadable or empty.
		/// </summary>
		private static string ReadFirstLine(string Path)
		{
			try
			{
				if (!File.Exists(Path))
					return null;
				using (StreamReader reader = new StreamReader(Path))
				{
					string line = reader.ReadLine();
					line = line == null ? null : line.Trim();
					return string.IsNullOrEmpty(line) ? null : line;
				}
			}
			catch (IOException) { return null; }
			catch (UnauthorizedAccessException) { return null; }
		}
	}
}
