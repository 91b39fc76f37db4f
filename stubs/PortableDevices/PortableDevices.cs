// Stand-in for the Windows Portable Devices (WPD/MTP) COM API, through which CameraCopier and the
// Devices tab of FileFolderSelectionList read cameras; COM is not there under Mono. Each sub-folder
// of the devices folder is one device named like the folder: the folder named by the environment
// variable PORTABLE_DEVICES, else "lannevik/PortableDevices" in the local application data folder.
// Device paths are "Device\sub\file" with backslashes.
using System;
using System.Collections.Generic;
using System.IO;

namespace lannevik.IO
{
	public static class PortableDevices
	{
		public static string Root
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("PORTABLE_DEVICES");
				if (string.IsNullOrEmpty(root))
					root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "lannevik", "PortableDevices");
				return root;
			}
		}

		/// <summary>
		/// The connected devices: one a sub-folder of Root.
		/// </summary>
		public static List<PortableDevice> List()
		{
			var devices = new List<PortableDevice>();
			if (System.IO.Directory.Exists(Root))
				foreach (string folder in System.IO.Directory.GetDirectories(Root))
					devices.Add(new PortableDevice(System.IO.Path.GetFileName(folder)));
			devices.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
			return devices;
		}

		/// <summary>
		/// Lists the folders and the files of Path ("\Device\sub"), whose first part names the device.
		/// </summary>
		public static void ListDirectoryItems(string Path, string Filter, out List<DirectoryItem> Directories, out List<DirectoryItem> Files)
		{
			string[] parts = Path.Trim('\\').Split(new[] { '\\' }, 2);
			var device = new PortableDevice(parts[0]);
			string sub = parts.Length > 1 ? parts[1] : "";
			Directories = device.ListDirectoryItems(sub, Filter, DirectoryItemTypes.Folder);
			Files = device.ListDirectoryItems(sub, Filter, DirectoryItemTypes.File);
		}
	}

	public class PortableDevice
	{
		public string Name { get; }

		public PortableDevice(string Name)
		{
			this.Name = Name;
		}

		string Local(string DevicePath)
		{
			string path = System.IO.Path.Combine(PortableDevices.Root, Name);
			foreach (string part in DevicePath.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
				path = System.IO.Path.Combine(path, part);
			return path;
		}

		/// <summary>
		/// The items of the folder Path on the device, of the asked types, sorted by name; Filter is
		/// a file name pattern ("*.jpg"), null for all.
		/// </summary>
		public List<DirectoryItem> ListDirectoryItems(string Path, string Filter, DirectoryItemTypes Types)
		{
			var items = new List<DirectoryItem>();
			var folder = new DirectoryInfo(Local(Path));
			if (!folder.Exists)
				return items;
			string sub = Path.Trim('\\');
			string device_path = sub.Length > 0 ? Name + "\\" + sub : Name;
			foreach (FileSystemInfo entry in folder.GetFileSystemInfos(string.IsNullOrEmpty(Filter) ? "*" : Filter))
			{
				bool is_folder = (entry.Attributes & FileAttributes.Directory) != 0;
				DirectoryItemTypes type = is_folder ? DirectoryItemTypes.Folder : DirectoryItemTypes.File;
				if ((Types & type) == 0)
					continue;
				var item = new DirectoryItem(device_path + "\\" + entry.Name, type);
				item.Size = is_folder ? 0 : ((FileInfo)entry).Length;
				items.Add(item);
			}
			items.Sort(DirectoryItem.NameComparer);
			return items;
		}

		public DeviceStream GetStream(string Path)
		{
			return new DeviceStream(System.IO.File.OpenRead(Local(Path)));
		}

		/// <summary>
		/// Ends the connection; the next call opens it again.
		/// </summary>
		public void Disconnect()
		{
		}
	}

	public class DeviceStream
	{
		readonly Stream stream;

		public DeviceStream(Stream Stream)
		{
			stream = Stream;
		}

		/// <summary>
		/// Reads up to Count bytes into Buffer; 0 at the end.
		/// </summary>
		public int Read(byte[] Buffer, int Count)
		{
			return stream.Read(Buffer, 0, Count);
		}

		public void Close()
		{
			stream.Close();
		}
	}
}
