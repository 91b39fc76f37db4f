// Stand-in for System.Speech.Synthesis, the Windows speech synthesizer, which Mono lacks at run time;
// lannevik.Media.Audio.TextToSpeech speaks through it. It speaks through Debian's espeak-ng where that is
// installed: the installed voices are those `espeak-ng --voices` lists (none without it), the prompts
// are spoken one after another, each text by an espeak-ng process fed on its standard input with the
// voice, volume and rate set; Pause and Resume stop and continue that process. Only the members
// TextToSpeech calls are here.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.Speech.Synthesis
{
	public enum SynthesizerState { Ready, Speaking, Paused }

	public enum VoiceGender { NotSet, Male, Female, Neutral }

	public class VoiceInfo
	{
		/// <summary>espeak-ng's voice file, for example "gmw/de"</summary>
		internal string Id;
		public string Name { get; internal set; }
		public VoiceGender Gender { get; internal set; }
		public CultureInfo Culture { get; internal set; }
	}

	public class InstalledVoice
	{
		public VoiceInfo VoiceInfo { get; internal set; }
		public bool Enabled { get; set; } = true;
	}

	public class PromptBuilder
	{
		internal readonly List<KeyValuePair<CultureInfo, string>> Parts = new List<KeyValuePair<CultureInfo, string>>();
		readonly Stack<CultureInfo> cultures = new Stack<CultureInfo>();

		public void StartVoice(CultureInfo culture) { cultures.Push(culture); }

		public void StartVoice(VoiceInfo voice) { cultures.Push(voice?.Culture); }

		public void EndVoice() { cultures.Pop(); }

		public void AppendText(string textToSpeak)
		{
			Parts.Add(new KeyValuePair<CultureInfo, string>(cultures.Count > 0 ? cultures.Peek() : null, textToSpeak));
		}
	}

	public sealed class SpeechSynthesizer : IDisposable
	{
		const string engine = "espeak-ng";
		const int SIGCONT = 18, SIGSTOP = 19;

		[DllImport("libc", SetLastError = true)]
		static extern int kill(int pid, int sig);

		static ReadOnlyCollection<InstalledVoice> voices;

		readonly object sync = new object();
		readonly Queue<PromptBuilder> queue = new Queue<PromptBuilder>();
		Thread worker;
		Process speaking;
		bool paused, cancelled;
		int volume = 100, rate;
		VoiceInfo voice;
		VoiceGender gender;

		public SynthesizerState State
		{
			get { lock (sync) return paused ? SynthesizerState.Paused : worker != null ? SynthesizerState.Speaking : SynthesizerState.Ready; }
		}

		public int Volume
		{
			get { return volume; }
			set
			{
				if (value < 0 || value > 100) throw new ArgumentOutOfRangeException(nameof(Volume));
				volume = value;
			}
		}

		public int Rate
		{
			get { return rate; }
			set
			{
				if (value < -10 || value > 10) throw new ArgumentOutOfRangeException(nameof(Rate));
				rate = value;
			}
		}

		public VoiceInfo Voice { get { return voice; } }

		public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
		{
			if (voices == null)
				voices = ListVoices();
			return voices;
		}

		// Lines of `espeak-ng --voices`: Pty, Language, Age/Gender, VoiceName, File, other languages.
		static ReadOnlyCollection<InstalledVoice> ListVoices()
		{
			var list = new List<InstalledVoice>();
			try
			{
				var info = new ProcessStartInfo(engine, "--voices") { UseShellExecute = false, RedirectStandardOutput = true };
				using (Process p = Process.Start(info))
				{
					string[] lines = p.StandardOutput.ReadToEnd().Split('\n');
					p.WaitForExit();
					foreach (string line in lines.Skip(1))
					{
						string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
						if (f.Length < 5) continue;
						CultureInfo culture;
						try { culture = new CultureInfo(f[1]); } catch (Exception) { culture = CultureInfo.InvariantCulture; }
						var vi = new VoiceInfo { Id = f[4], Name = f[3], Culture = culture, Gender = f[2].EndsWith("F") ? VoiceGender.Female : VoiceGender.Male };
						// MBROLA voices speak only where the MBROLA voice data is installed.
						list.Add(new InstalledVoice { VoiceInfo = vi, Enabled = !vi.Id.StartsWith("mb/") || IO.Directory.Exists("/usr/share/mbrola/" + vi.Id.Substring(6)) });
					}
				}
			}
			catch (Exception)
			{
				// espeak-ng is not installed: no voice.
			}
			return list.AsReadOnly();
		}

		public void SelectVoice(string name)
		{
			InstalledVoice found = GetInstalledVoices().FirstOrDefault(v => v.VoiceInfo.Name == name);
			if (found == null || !found.Enabled)
				throw new ArgumentException("No enabled voice of this name is installed: " + name, nameof(name));
			voice = found.VoiceInfo;
		}

		public void SelectVoiceByHints(VoiceGender gender)
		{
			this.gender = gender;
			InstalledVoice found = GetInstalledVoices().FirstOrDefault(v => v.Enabled && v.VoiceInfo.Gender == gender);
			if (found != null)
				voice = found.VoiceInfo;
		}

		// The selected voice, unless the text asks for another language: then a voice of that language,
		// of the hinted gender where there is one.
		VoiceInfo VoiceFor(CultureInfo culture)
		{
			if (culture == null || (voice != null && voice.Culture.TwoLetterISOLanguageName == culture.TwoLetterISOLanguageName))
				return voice;
			var fitting = GetInstalledVoices().Where(v => v.Enabled && v.VoiceInfo.Culture.TwoLetterISOLanguageName == culture.TwoLetterISOLanguageName).ToList();
			InstalledVoice found = fitting.FirstOrDefault(v => v.VoiceInfo.Gender == gender) ?? fitting.FirstOrDefault();
			return found == null ? voice : found.VoiceInfo;
		}

		public void SpeakAsync(PromptBuilder promptBuilder)
		{
			lock (sync)
			{
				queue.Enqueue(promptBuilder);
				if (worker == null)
				{
					worker = new Thread(Speak) { IsBackground = true };
					worker.Start();
				}
			}
		}

		void Speak()
		{
			while (true)
			{
				PromptBuilder prompt;
				lock (sync)
				{
					if (queue.Count == 0)
					{
						worker = null;
						return;
					}
					prompt = queue.Dequeue();
				}
				foreach (var part in prompt.Parts)
				{
					lock (sync)
					{
						while (paused) Monitor.Wait(sync);
						if (cancelled) break;
					}
					SpeakText(part.Value, VoiceFor(part.Key));
				}
				lock (sync) cancelled = false;
			}
		}

		void SpeakText(string text, VoiceInfo voice)
		{
			// SAPI's rates -10..10 run from a third to three times the normal speed.
			int words_per_minute = (int)(175 * Math.Pow(3, rate / 10.0));
			string args = (voice == null ? "" : "-v " + voice.Id + " ") + "-a " + volume + " -s " + words_per_minute + " -b 1 --stdin";
			try
			{
				var info = new ProcessStartInfo(engine, args) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardError = true };
				Process p;
				lock (sync)
				{
					if (cancelled) return;
					p = speaking = Process.Start(info);
				}
				p.ErrorDataReceived += (s, e) => { };
				p.BeginErrorReadLine();
				byte[] bytes = Text.Encoding.UTF8.GetBytes(text);
				p.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
				p.StandardInput.Close();
				p.WaitForExit();
				lock (sync) speaking = null;
				p.Dispose();
			}
			catch (Exception)
			{
				// espeak-ng is not installed or was stopped: nothing is spoken.
				lock (sync) speaking = null;
			}
		}

		public void Pause()
		{
			lock (sync)
			{
				paused = true;
				if (speaking != null) kill(speaking.Id, SIGSTOP);
			}
		}

		public void Resume()
		{
			lock (sync)
			{
				paused = false;
				if (speaking != null) kill(speaking.Id, SIGCONT);
				Monitor.PulseAll(sync);
			}
		}

		public void SpeakAsyncCancelAll()
		{
			lock (sync)
			{
				queue.Clear();
				if (worker == null) return;
				cancelled = true;
				try
				{
					speaking?.Kill();
				}
				catch (Exception)
				{
					// it has just ended
				}
			}
		}

		public void Dispose()
		{
			SpeakAsyncCancelAll();
		}
	}
}
