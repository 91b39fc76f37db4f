/*
 * Extension helpers over native volume mount point calls, used to read, remove or reassign a
 * volume's drive letter, or to find a free letter.
 */
using System.IO;
using System.Text;
using lannevik.x86;

namespace lannevik.IO
{
	public static class Volume 
	{
		const int MAX_PATH = 260;
		
		//To get volume name
		public static bool GetVolumeName(this string MountPoint,out string VolumeName)
		{
			VolumeName = null;
			StringBuilder sb = new StringBuilder(MAX_PATH);
			if(!Native.GetVolumeNameForVolumeMountPoint(MountPoint, sb, MAX_PATH))
				return false;
			VolumeName = sb.ToString();
			return true;
		}
		
		//To remove mounting point
		public static bool RemoveMountPoint(this string Letter)
		{
			if(Native.DeleteVolumeMountPoint(Letter))
				return true;
			return false;
		}
		
		//To Add Mounting point
		public static bool AddMountPoint(this string VolumeName,string MountPoint)
		{
			if(Native.SetVolumeMountPoint(MountPoint,VolumeName))
				return true;
			return false;
		}

		//To Change Drive letter
		public static bool ChangeDriveLetter(this string FromLetter,string ToLetter)
		{
			string VolumeName;
			if(!FromLetter.GetVolumeName(out VolumeName))
				return false;
			if(!FromLetter.RemoveMountPoint())
				return false;
			if(!VolumeName.AddMountPoint(ToLetter))
			{
				VolumeName.AddMountPoint(FromLetter);
				return false;
			}
			return true;
		}
		
		//To get free letter
		public static string GetFreeDriveLetter()
		{
			System.Collections.Generic.List<string> NotFreeDriveLetters = new System.Collections.Generic.List<string>();
			for (char Letter = 'C'; Letter <= 'Z'; Letter++)
				NotFreeDriveLetters.Add(Letter + ":\\");
			foreach(DriveInfo Drive in DriveInfo.GetDrives())
			{
				if(NotFreeDriveLetters.Contains(Drive.Name))
					NotFreeDriveLetters.Remove(Drive.Name);
			}
			return NotFreeDriveLetters[NotFreeDriveLetters.Count-1];
		}
	}
}
