// Stand-in for WMPLib, the COM library of Windows Media Player (wmp.dll) that lannevik.Media.Audio's
// WindowsMediaPlayer and MediaPlayer drive; COM is not there under Mono. It gives no sound: setting URL
// opens the file and reads its length (WAV from its header, MP3 by walking its frames) and starts it
// (autoStart, as the player does); while playing, the position runs on the clock at the set rate and
// playing stops at the end. Only the members the library calls are here.
using System;
using System.Diagnostics;
using System.IO;

namespace WMPLib
{
	public enum WMPPlayState
	{
		wmppsUndefined, wmppsStopped, wmppsPaused, wmppsPlaying, wmppsScanForward, wmppsScanReverse,
		wmppsBuffering, wmppsWaiting, wmppsMediaEnded, wmppsTransitioning, wmppsReady, wmppsReconnecting
	}

	public interface IWMPMedia
	{
		double duration { get; }
		string name { get; }
		string sourceURL { get; }
	}

	public interface IWMPControls
	{
		void play();
		void pause();
		void stop();
		double currentPosition { get; set; }
	}

	public interface IWMPSettings
	{
		double rate { get; set; }
		int volume { get; set; }
	}

	public class WindowsMediaPlayer : IWMPControls, IWMPSettings
	{
		class Media : IWMPMedia
		{
			public double duration { get; set; }
			public string name { get { return Path.GetFileNameWithoutExtension(sourceURL); } }
			public string sourceURL { get; set; }
		}

		Media media;
		WMPPlayState state = WMPPlayState.wmppsUndefined;
		double position;
		double play_rate = 1;
		int play_volume = 50;
		readonly Stopwatch clock = new Stopwatch();

		public string URL
		{
			get { return media == null ? "" : media.sourceURL; }
			set
			{
				stop();
				media = null;
				state = WMPPlayState.wmppsUndefined;
				if (string.IsNullOrEmpty(value))
					return;
				media = new Media { sourceURL = value, duration = ReadDuration(value) };
				state = WMPPlayState.wmppsReady;
				play();
			}
		}

		public IWMPControls controls { get { return this; } }
		public IWMPSettings settings { get { return this; } }
		public IWMPMedia currentMedia { get { return media; } }

		public WMPPlayState playState
		{
			get
			{
				Update();
				return state;
			}
		}

		public void play()
		{
			if (media == null)
				return;
			Update();
			if (state != WMPPlayState.wmppsPlaying)
			{
				state = WMPPlayState.wmppsPlaying;
				clock.Restart();
			}
		}

		public void pause()
		{
			Update();
			if (state != WMPPlayState.wmppsPlaying)
				return;
			position = Position();
			clock.Reset();
			state = WMPPlayState.wmppsPaused;
		}

		public void stop()
		{
			if (media == null)
				return;
			clock.Reset();
			position = 0;
			state = WMPPlayState.wmppsStopped;
		}

		public double currentPosition
		{
			get
			{
				Update();
				return media == null ? 0 : Position();
			}
			set
			{
				if (media == null)
					return;
				position = Math.Max(0, Math.Min(value, media.duration));
				if (clock.IsRunning)
					clock.Restart();
			}
		}

		public double rate
		{
			get { return play_rate; }
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException(nameof(rate));
				position = Position();
				if (clock.IsRunning)
					clock.Restart();
				play_rate = value;
			}
		}

		public int volume
		{
			get { return play_volume; }
			set { play_volume = Math.Max(0, Math.Min(100, value)); }
		}

		double Position()
		{
			double at = position + clock.Elapsed.TotalSeconds * play_rate;
			return media == null ? 0 : Math.Min(at, media.duration);
		}

		// Playing ends at the end of the media: the player is stopped and back at the start.
		void Update()
		{
			if (state == WMPPlayState.wmppsPlaying && Position() >= media.duration)
				stop();
		}

		static double ReadDuration(string PathFilename)
		{
			try
			{
				byte[] data = File.ReadAllBytes(PathFilename);
				if (data.Length > 12 && data[0] == 'R' && data[1] == 'I' && data[2] == 'F' && data[3] == 'F')
					return WavSeconds(data);
				return Mp3Seconds(data);
			}
			catch (Exception)
			{
				return 0;
			}
		}

		static double WavSeconds(byte[] Data)
		{
			int byte_rate = 0;
			for (int i = 12; i + 8 <= Data.Length; )
			{
				string id = System.Text.Encoding.ASCII.GetString(Data, i, 4);
				int size = BitConverter.ToInt32(Data, i + 4);
				if (id == "fmt ")
					byte_rate = BitConverter.ToInt32(Data, i + 16);
				else if (id == "data" && byte_rate > 0)
					return (double)Math.Min(size, Data.Length - i - 8) / byte_rate;
				i += 8 + size + (size & 1);
			}
			return 0;
		}

		// kbit/s by bitrate index: MPEG-1 layers I, II, III, then MPEG-2/2.5 layer I and layers II/III.
		static readonly int[][] bitrates =
		{
			new[] { 0, 32, 64, 96, 128, 160, 192, 224, 256, 288, 320, 352, 384, 416, 448 },
			new[] { 0, 32, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 384 },
			new[] { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 },
			new[] { 0, 32, 48, 56, 64, 80, 96, 112, 128, 144, 160, 176, 192, 224, 256 },
			new[] { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 }
		};

		static double Mp3Seconds(byte[] Data)
		{
			int i = 0;
			if (Data.Length > 10 && Data[0] == 'I' && Data[1] == 'D' && Data[2] == '3')
				i = 10 + (Data[6] << 21 | Data[7] << 14 | Data[8] << 7 | Data[9]);
			double seconds = 0;
			while (i + 4 <= Data.Length)
			{
				int version = (Data[i + 1] >> 3) & 3, layer = (Data[i + 1] >> 1) & 3;
				int bitrate_index = Data[i + 2] >> 4, rate_index = (Data[i + 2] >> 2) & 3;
				if (Data[i] != 0xFF || (Data[i + 1] & 0xE0) != 0xE0 || version == 1 || layer == 0
					|| bitrate_index == 0 || bitrate_index == 15 || rate_index == 3)
				{
					i++;
					continue;
				}
				bool mpeg1 = version == 3;
				int sample_rate = new[] { 44100, 48000, 32000 }[rate_index] >> (mpeg1 ? 0 : version == 2 ? 1 : 2);
				int kbps = bitrates[mpeg1 ? 3 - layer : layer == 3 ? 3 : 4][bitrate_index];
				int padding = (Data[i + 2] >> 1) & 1;
				int samples = layer == 3 ? 384 : layer == 2 || mpeg1 ? 1152 : 576;
				int length = layer == 3 ? (12000 * kbps / sample_rate + padding) * 4 : samples / 8 * 1000 * kbps / sample_rate + padding;
				seconds += (double)samples / sample_rate;
				i += Math.Max(length, 4);
			}
			return seconds;
		}
	}
}
