using System;
using System.Text;

namespace lannevik.x86
{
	/// <summary>
	/// Managed stand-ins for the few Windows API calls the library used. Nothing here calls into
	/// native code, so it runs the same under Mono on Linux.
	/// </summary>
	public static partial class Native
	{
		/// <summary>
		/// Fills Time with the current local date and time, to the second.
		/// </summary>
		public static void GetLocalTime(ref NativeSystemTime Time)
		{
			Time = new NativeSystemTime(DateTime.Now);
		}

		// Unshifted and shifted characters of the OEM keys 0xBA..0xC0 and 0xDB..0xDE (US layout).
		private const string oem1 = ";=,-./`";
		private const string oem1Shift = ":+<_>?~";
		private const string oem2 = "[\\]'";
		private const string oem2Shift = "{|}\"";

		/// <summary>
		/// Translates a virtual key code (only its low byte counts) into the character it types, for a
		/// US keyboard layout. KeyState holds one byte per virtual key as in Windows: bit 0x80 =
		/// pressed, bit 0x01 = toggled; Shift, Caps Lock and Control are honoured. ScanCode and Flags
		/// are ignored. Buffer is cleared and receives the character.
		/// </summary>
		/// <returns>Number of characters written: 1, or 0 when the key types nothing.</returns>
		public static int ToUnicode(uint VirtualKey, uint ScanCode, byte[] KeyState, StringBuilder Buffer, int BufferSize, uint Flags)
		{
			int vk = (int)(VirtualKey & 0xFF);
			bool shift = IsDown(KeyState, 0x10) || IsDown(KeyState, 0xA0) || IsDown(KeyState, 0xA1);
			bool control = IsDown(KeyState, 0x11) || IsDown(KeyState, 0xA2) || IsDown(KeyState, 0xA3);
			bool capsLock = KeyState != null && KeyState.Length > 0x14 && (KeyState[0x14] & 0x01) != 0;
			char c = (char)0;

			if (vk >= 0x41 && vk <= 0x5A)
			{
				// Letters: Control gives the control character (Ctrl+A = 1), otherwise the case
				// follows Shift, inverted by Caps Lock.
				if (control) c = (char)(vk - 0x40);
				else c = (shift != capsLock) ? (char)vk : (char)(vk + 0x20);
			}
			else if (vk >= 0x30 && vk <= 0x39)
				c = shift ? ")!@#$%^&*("[vk - 0x30] : (char)vk;
			else if (vk >= 0x60 && vk <= 0x69)
				c = (char)('0' + vk - 0x60);
			else if (vk >= 0xBA && vk <= 0xC0)
				c = shift ? oem1Shift[vk - 0xBA] : oem1[vk - 0xBA];
			else if (vk >= 0xDB && vk <= 0xDE)
				c = shift ? oem2Shift[vk - 0xDB] : oem2[vk - 0xDB];
			else
			{
				switch (vk)
				{
					case 0x08: c = '\b'; break;
					case 0x09: c = '\t'; break;
					case 0x0D: c = '\r'; break;
					case 0x1B: c = (char)0x1B; break;
					case 0x20: c = ' '; break;
					case 0x6A: c = '*'; break;
					case 0x6B: c = '+'; break;
					case 0x6D: c = '-'; break;
					case 0x6E: c = '.'; break;
					case 0x6F: c = '/'; break;
					case 0xE2: c = shift ? '|' : '\\'; break;
				}
			}

			if (Buffer != null) Buffer.Length = 0;
			if (c == 0 || Buffer == null || BufferSize < 1)
				return 0;
			Buffer.Append(c);
			return 1;
		}

		private static bool IsDown(byte[] KeyState, int VirtualKey)
		{
			return KeyState != null && KeyState.Length > VirtualKey && (KeyState[VirtualKey] & 0x80) != 0;
		}
	}
}
