using lannevik.Generics;
using lannevik.Types;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Speech.Synthesis;

namespace lannevik.Media.Audio
{
    using Text = lannevik.Types.Text;
    /// <summary>
    /// Uses text to speech framework to speak a text
    /// </summary>
    public class TextToSpeech
    {
        /// <summary>
        /// Substitute certain words, phrases or abbreviations
        /// </summary>
        public class Substitute
        {
            /// <summary>
            /// The original term
            /// </summary>
            public string Find;

            /// <summary>
            /// It's substitude
            /// </summary>
            public string Replacement;

            /// <summary>
            /// Find is a regular expression
            /// </summary>
            public bool IsRegularExpression;
        }

        /// <summary>
        /// A list of Substitute classes
        /// </summary>
        public List<Substitute> Substitutes { get; set; }

        /// <summary>
        /// Ignore a dot, when one of this literals occurres before
        /// </summary>
        private static String[] ignore_dot_literals = new string[] {"Ms.","Mr.","Dr.","...", "usw.", "Mrs.", "etc."};

        private static readonly string VOICE_BRANCH = @"SOFTWARE\Microsoft\Speech\Voices\Tokens";
        private static readonly string ONE_CORE_BRANCH = @"SOFTWARE\Microsoft\Speech_OneCore\Voices\Tokens";

        /// <summary>
        /// Reads the registry for OneCore voices, and adds them to the current language library.
        /// Only available at ms windows.
        /// This is a necessary operation by the speech synthesizer does not read OneCore keys.
        /// </summary>
        public static void FixVoices()
        {
            Text Result = new Text();
            // Voice tokens found in the OneCore branch but missing from the classic branch are
            // copied into the classic branch. The names are compared without regard to case.
            // Writing under HKEY_LOCAL_MACHINE normally needs administrator rights.
            List<string> Branches = Sys.Registry.GetSubKeyNames(Sys.RegistryBranches.HKEY_LOCAL_MACHINE, ONE_CORE_BRANCH);
            List<string> Voices = Sys.Registry.GetSubKeyNames(Sys.RegistryBranches.HKEY_LOCAL_MACHINE, VOICE_BRANCH);
            for (int TCount = 0; TCount < Voices.Count; TCount++)
            {
                Voices[TCount] = Voices[TCount].ToLower();
            }
            foreach (string TBranch in Branches)
            {
                if (!Voices.Contains(TBranch.ToLower()))
                {
                    Sys.Registry.CopyKey(Sys.RegistryBranches.HKEY_LOCAL_MACHINE, ONE_CORE_BRANCH + "\\" + TBranch, Sys.RegistryBranches.HKEY_LOCAL_MACHINE, VOICE_BRANCH + "\\" + TBranch);
                }
            }

        }

        /// <summary>
        /// Lists the installed and enabled voices on the system 
        /// </summary>
        /// <returns>List of voices</returns>
        public static List<string> ListVoices()
        {
            List<string> Result = new List<string>();
            using (SpeechSynthesizer Syn = new SpeechSynthesizer())
            {
                foreach (InstalledVoice Voice in Syn.GetInstalledVoices())
                {
                    if (Voice.Enabled)
                    {
                        Result.Add(Voice.VoiceInfo.Name);
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Guessing the very first voice
        /// </summary>
        /// <returns>First voice</returns>
        public static string FirstVoice()
        {
            try
            {
                List<string> Result = new List<string>();
                using (SpeechSynthesizer Syn = new SpeechSynthesizer())
                {
                    foreach (InstalledVoice Voice in Syn.GetInstalledVoices())
                    {
                        if (Voice.Enabled)
                        {
                            // The first enabled voice is returned, in the order GetInstalledVoices
                            // gives. If there is no enabled voice, or an exception occurs, the
                            // result is an empty string.
                            return Voice.VoiceInfo.Name;
                        }
                    }
                }
            }
            catch (Exception) { }
            return "";
        }

        /// <summary>
        /// Current state of the speech synthesizer
        /// </summary>
        public SynthesizerState State { get { return synthesizer.State; } }

        private SpeechSynthesizer synthesizer = new SpeechSynthesizer();

        private string preferred_voice = null;
        private VoiceGender preferred_gender = VoiceGender.NotSet;

        /// <summary>
        /// Preferred voice gender beginning by next speakings.
        /// The default is what ever is set.
        /// Response of VoiceGender.NotSet are ignored.
        /// </summary>
        public VoiceGender PreferredGender 
        { 
            get { return preferred_gender; }
            set {
                preferred_gender = value;
                // Setting a gender clears any chosen voice name, so the gender hint is the one
                // that takes effect.
                preferred_voice = null;
                SetVoice();
            }
        }

        /// <summary>
        /// Preferred voice actually used by next speakings.
        /// Set voices will conquer set gender settings.
        /// If voiceis not available, preferred gender or system default are used.
        /// </summary>
        public string PreferredVoice 
        {
            get { return preferred_voice; }
            set { preferred_voice = value; SetVoice(); }
        }
        
        /// <summary>
        /// Current valume (of the speaker)
        /// </summary>
        public int Volume
        {
            get
            {
                try
                {
                    return synthesizer.Volume;
                }
                catch (Exception)
                {
                    return 100;
                }
            }
            set
            {
                try
                {
                    synthesizer.Volume = value;
                }
                catch (Exception) { }
            }
        }


        /// <summary>
        /// Curreent speaking rate, statting with next speakings
        /// </summary>
        public int Rate 
        { 
            get {
                try
                {
                    return synthesizer.Rate;

                } catch (Exception)
                {
                    return 0;
                }
            }     
            
            set {
                // The rate is clamped to the -10 to 10 range that SpeechSynthesizer accepts.
                if (value > 10) { value = 10; }
                if (value < -10) { value = -10; }
                try {
                    synthesizer.Rate = value;
                } catch (Exception) { }
            }
        }

        private bool IsIgnoreDot(Text Text, int Pos)
        {
            Text Word = new Text();
            foreach (string Check in ignore_dot_literals)
            {
                // The loop stops at the first literal that is too long to fit before Pos, so the
                // literals after it are never tested.
                if (Check.Length >= Pos + 1) { return false; }
                // The text before Pos is read again only when the length changes, so literals of
                // the same length reuse the same piece of text.
                if (Word.Length != Check.Length)
                {
                    Word = Text.Subtext(Pos - Check.Length + 1, Check.Length).ToLower();
                }
                if (Word == Check.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        private List<string> PrepareText(Text Text)
        {
            if (Substitutes != null) {
                foreach (Substitute Subst in Substitutes)
                {
                    if (Subst.IsRegularExpression)
                    {
                        Text = Text.ReplaceRegular(Subst.Find, Subst.Replacement);
                    } else
                    {
                        // The result of ReplaceAll is not assigned here. The replacement therefore
                        // only takes effect if ReplaceAll changes Text in place.
                        Text.ReplaceAll((lannevik.Types.Text)Subst.Find, (lannevik.Types.Text)Subst.Replacement);
                    }
                }
            }
            List<string> Pieces = new List<string>();
            Text Buffer = new Text();
            for (int TChar = 0; TChar < Text.Length; TChar++)
            {
                char TestChar = Text[TChar];
                if (ArrayAdapter.Contains(Literals.CloseSpeechSigns, TestChar) || ArrayAdapter.Contains(Literals.NeutralSpeechSigns, TestChar))
                {
                    // A closing or neutral speech sign that is followed by a comma does not end a
                    // piece.
                    if (!(TChar < Text.Length-1 && Text[TChar+1] == ','))
                    {
                        //Assume: is a dot, while one precedes;
                        if (TChar > 0 && !(ArrayAdapter.Contains(Literals.StoppChars, Text[TChar - 1])))
                        {
                            // A dot is added before the closing sign so the synthesizer pauses
                            // there, unless a stop character already comes just before it.
                            Buffer.Append('.');
                        }
                        Buffer.Append(TestChar);
                        // Empty pieces can also be added, for example when an opening sign appears
                        // right at the start.
                        Buffer.Append(".");
                        Pieces.Add(Buffer);
                        Buffer.Clear();
                    }
                    else if (ArrayAdapter.Contains(Literals.StoppChars, TestChar) && !IsIgnoreDot(Text, TChar))
                    {
                        Buffer.Append(TestChar);
                        Pieces.Add(Buffer);
                        Buffer.Clear();
                        
                    } else
                    {
                        Buffer.Append(TestChar);
                    }
                } 
                else if (ArrayAdapter.Contains(Literals.OpenSpeechSigns, TestChar) || ArrayAdapter.Contains(Literals.NeutralSpeechSigns, TestChar))
                {
                    // An opening sign closes the piece built so far and becomes the first
                    // character of the next piece.
                    Pieces.Add(Buffer);
                    Buffer.Clear();
                    Buffer.Append(TestChar);
                } 
                else if (ArrayAdapter.Contains(Literals.StoppChars, TestChar) && !IsIgnoreDot(Text, TChar))
                {
                    Buffer.Append(TestChar);
                    Pieces.Add(Buffer);
                    Buffer.Clear();
                } else if (TestChar == '\u2014')
                {
                    // An em dash is spoken as a semicolon, which gives a short pause.
                    Buffer.Append(';');
                } else
                {
                    Buffer.Append(TestChar);
                }
            }
            if (Buffer.Length > 0)
            {
                Pieces.Add(Buffer);
            }
            return Pieces;
        }

        /// <summary>
        /// Constructor sets volume and rate to system default
        /// </summary>
        public TextToSpeech()
        {
            synthesizer.Volume = 100;
            // A new instance always starts at full volume and rate 2, whatever the system settings
            // are.
            synthesizer.Rate = 2;
            SetVoice();
        }

        private void SetVoice()
        {
            Stopp();
            // The gender hint is applied first. A matching enabled voice name then overrides it,
            // and if no name matches, the selection by gender is kept.
            synthesizer.SelectVoiceByHints(PreferredGender);
            System.Collections.ObjectModel.ReadOnlyCollection<InstalledVoice> Voices = synthesizer.GetInstalledVoices();
            if (PreferredVoice != null)
            {
                foreach (InstalledVoice Temp in Voices)
                {
                    if (Temp.Enabled && Temp.VoiceInfo.Name == PreferredVoice)
                    {
                        synthesizer.SelectVoice(Temp.VoiceInfo.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Speaks "Hello!" using default voice and language settings
        /// </summary>
        public void Hello()
        {
            Say("Hello!");
        }

        /// <summary>
        /// Speaks text in the background
        /// </summary>
        /// <param name="Text">Text to speak</param>
        public void SayAsync(params string[] Text)
        {
            Say(Text);
        }

        /// <summary>
        /// Speaks text in the foreground
        /// </summary>
        /// <param name="Text">Text to speak</param>
        public void Say(params string[] Text)
        {
            PromptBuilder prompt = new PromptBuilder();
            // A chosen voice speaks the prompt; without one it is spoken with the de-DE culture.
            if (PreferredVoice != null) prompt.StartVoice(synthesizer.Voice);
            else prompt.StartVoice(new CultureInfo("de-DE"));
            foreach (string Str in Text)
            {
                foreach (string Piece in PrepareText((lannevik.Types.Text)Str))
                {
                    prompt.AppendText(Piece);
                }
            }
            prompt.EndVoice();
            // Say also returns at once without waiting for the speech to finish, the same as
            // SayAsync.
            synthesizer.SpeakAsync(prompt);
        }

        /// <summary>
        /// Pauses speaking immediately, may be resumed
        /// </summary>
        public void Pause()
        {
            synthesizer.Pause();
        }

        /// <summary>
        /// Resumes speaking
        /// </summary>
        public void Resume()
        {
            synthesizer.Resume();
        }

        /// <summary>
        /// Stops speaking (Stopped ending)
        /// </summary>
        public void Stopp()
        {
            synthesizer.SpeakAsyncCancelAll();
        }

        /// <summary>
        /// Create a speach object and speaks a test
        /// </summary>
        /// <param name="Text">Text to speak</param>
        public static void SayIt(params string[] Text)
        {
            // A new synthesizer is created on each call, and nothing here disposes it.
            TextToSpeech Speech = new TextToSpeech();
            Speech.SayAsync(Text);
        }
    }
}
