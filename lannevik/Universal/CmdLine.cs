/*
 * Parses the process command line into typed arguments: dash or slash flags, options that take the
 * next argument as their value, name:value switches and plain positional parameters. Options that
 * take a value must be registered with DefineOption before Parse, because Parse checks that list
 * as it walks the arguments. Results are kept in parse order and read back with GetOption by name,
 * GetParameter by position, or the indexer for the raw strings.
 */
using System;
using System.Collections.Generic;
using lannevik.Types;

namespace lannevik.Universal
{
	using Text = lannevik.Types.Text;
    public class CmdLine
    {
        /// <summary>
        /// Each Argument that Parse produces carries exactly one of these values; nothing in this
        /// class combines them.
        /// </summary>
        [Flags]
        public enum ArgumentType
        {
            Flag = 0x0001,
            Switch = 0x0002,
            OptionWithParameter = 0x0004,
            Parameter = 0x0080
        }

        public class DefinedOptions
        {
            public ArgumentType ArgumentType;
            public string Identifier;
        }

        public class Argument
        {
            public ArgumentType ArgumentType;
            public string Identifier;
            public string Value;
        }

        /// <summary>
        /// Raw strings from Environment.GetCommandLineArgs, where index 0 is the program itself.
        /// The field stays null until Parse runs, so the indexer throws before then.
        /// </summary>
        private string[] plain_args;
        List<Argument> args = new List<Argument>();
        List<DefinedOptions> defined_options = new List<DefinedOptions>();

        public CmdLine()
        {
        }

        /// <summary>
        /// Skips index 0 and classifies each argument in turn. args is never cleared, so a second
        /// call appends duplicates.
        /// </summary>
        public void Parse()
        {
            plain_args = Environment.GetCommandLineArgs();
            Text arg = new Text();

            for (int i = 1; i < plain_args.Length; i++)
            {
                arg.Clear();
                arg.Append(plain_args[i]);

                var c = arg[0];
                switch (c)
                {
                    case '-':
                    case '/':
                        try
                        {
                            Argument cmd = new Argument();
                            cmd.ArgumentType = ArgumentType.Flag;
                            // Lowercases the text after the leading character, so "-Verbose" and
                            // "/verbose" both become "verbose".
                            cmd.Identifier = arg.Subtext(1).ToLower();
                            if (CheckDefinedOption(cmd))
                            {
                                // A defined option takes the next argument as its value, whatever
                                // ArgumentType it was defined with. If no argument follows, the
                                // indexing throws after i has already advanced; the catch drops
                                // the option and the same text falls through to the switch and
                                // parameter checks.
                                i++;
                                cmd.Value = plain_args[i];
                                cmd.ArgumentType = ArgumentType.OptionWithParameter;
                            }
                            args.Add(cmd);
                            continue;
                        }
                        catch (Exception) { }
                        break;
                }

                int pos = arg.IndexOfChar(':',':');
                // Needs the separator after index 0 with at least two characters following it:
                // "mode:ab" passes, while "mode:a" becomes a parameter.
                if ((pos >= 0) && (pos != 0) && (pos < arg.Length - 2))
                {
                    // When the found character is ':', position 1 is rejected, so a drive path
                    // like "C:\temp" stays a parameter.
                    if ((pos != 1) || (arg[pos] != ':'))
                    {
                        try
                        {
                            Argument cmd = new Argument();
                            cmd.ArgumentType = ArgumentType.Switch;
                            // Splits at the found separator; the lowercased first piece names the
                            // switch and the second piece is its value.
                            var tmp = arg.Split(arg[pos], true, true, 1, '\0');
                            cmd.Identifier = tmp[0].ToLower();
                            cmd.Value = tmp[1];
                            args.Add(cmd);
                            continue;
                        }
                        catch (Exception) { }
                    }
                }

                try
                {
                    Argument cmd = new Argument();
                    cmd.ArgumentType = ArgumentType.Parameter;
                    // Parameters get no Identifier, only the raw text as Value.
                    cmd.Value = arg;
                    args.Add(cmd);
                }
                catch (Exception)
                { }
            }
        }

        private bool CheckDefinedOption(Argument Cmd)
        {
            // Uses a case-sensitive string comparison. Parsed identifiers are already lowercased,
            // so a definition matches only if its text is lowercase.
            foreach (var def in defined_options)
            {
                if (Cmd.Identifier == def.Identifier)
                    return true;
            }
            return false;
        }

        public void DefineOption(ArgumentType Type, object Identifier)
        {
            DefinedOptions def = new DefinedOptions();
            def.ArgumentType = Type;
            def.Identifier = new Text(Identifier);
            defined_options.Add(def);
        }

        /// <summary>
        /// Returns the first flag, option or switch whose Identifier equals Name exactly, wrapped
        /// in a successful Result, or a failed Result when none matches. Stored identifiers are
        /// lowercase, so Name must be too.
        /// </summary>
        public Result<Argument> GetOption(string Name)
        {
            foreach (var cmd in args)
            {
                try
                {
                    if ((cmd.ArgumentType != ArgumentType.Parameter) && (cmd.Identifier == Name))
                        return new Result<Argument>(cmd, true);
                }
                catch (Exception) { }
            }

            return new Result<Argument>(false);
        }

        public string this[int Index]
        {
            get { return plain_args[Index]; }
        }

        /// <summary>
        /// Index is zero-based over parameters only: for "a -x b" with x undefined, index 1 returns
        /// b. Returns null when there are fewer parameters.
        /// </summary>
        public Argument GetParameter(int Index)
        {
            foreach (var cmd in args)
            {
                if (cmd.ArgumentType == ArgumentType.Parameter)
                {
                    Index--;
                    if (Index < 0)
                        return cmd;
                }
            }

            return null;
        }
    }
}
