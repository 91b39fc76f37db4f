/*
 * Wraps a caller's C# snippet as the body of a static method Calculator.Run that returns dynamic,
 * compiles it with CodeDOM and invokes it through reflection. The constructor sets the compiler
 * parameters once. Each Run call rebuilds the source in the shared code buffer, so one instance
 * should not run scripts concurrently. PatchUsing lifts using directives out of the snippet and
 * places them ahead of the class, since C# does not allow them inside a method body.
 */
using lannevik.Basic;
using lannevik.Framework;
using lannevik.IO;
using lannevik.Types;
using Microsoft.CSharp;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace lannevik.Compiler
{
    using Text = lannevik.Types.Text;
    /// <summary>
    /// Compiles a snippet as the body of a static method returning dynamic, then runs it. Every
    /// lannevik DLL in the working directory is referenced so scripts can use the library types.
    /// </summary>
    public class Scripting
    {
        private CompilerParameters param;
        private CSharpCodeProvider provider = new CSharpCodeProvider();
        /// <summary>
        /// Base assemblies for the compiler; the constructor adds every file matching
        /// *lannevik*.dll in the working directory.
        /// </summary>
        private string[] dlls = new string[] { "mscorlib.dll", "System.Core.dll", "System.Windows.dll", "System.Windows.Forms.dll" };
        private string temporary_file = System.IO.Path.GetTempFileName() + ".dll";
        private string usings = @"using System; 
using lannevik;
using lannevik.Types;
using lannevik.Basic;
";
        private string pre_code = "public class Calculator {   public static dynamic Run() { ";
        private string post_code = "  } }";
        private Text code = new Text();

        public Scripting()
        {
            var dlls_ = dlls.ToList();
            foreach (var item in Directory.ListDirectoryItems(SpecialPathes.CurrentWorkingPath, "*lannevik*.dll", DirectoryItemTypes.File).Item2)
                dlls_.Add(item.PathFilename);

            param = new CompilerParameters(dlls_.ToArray(), temporary_file, false);
            param.GenerateInMemory = true;
            param.GenerateExecutable = false;
        }

        public object Run(string Code)
        {
            // Removes the output of an earlier compile at the same path before compiling again.
            File.Delete(temporary_file);

            code.Clear();
            code.Append(usings);
            // Example: "using System.IO;\r\nreturn 1 + 2;" splits into the directive "using
            // System.IO;" and the body "return 1 + 2;", which lands inside Run and yields 3. The
            // wrapper method returns dynamic, so the snippet must return a value on every path.
            var (u, c) = PatchUsing((Text)Code);
            Code = (string)c;

            code.Append(u);
            code.Append(pre_code);
            code.Append(Code);
            code.Append(post_code);

            var results = provider.CompileAssemblyFromSource(param, code.ToString());
            if (results.Errors.Count > 0)
            {
                Text log;
                var method = MethodBase.GetCurrentMethod().Name;
                Logger.Write(Sys.Log.MsgLogLevel.Error, method, "Scripting Error(s) ===============");
                Logger.Write(Sys.Log.MsgLogLevel.Error, method, "Code ---------------------\r\n" + code);
                foreach (CompilerError error in results.Errors)
                {
                    log = new Text();
                    // Each error is logged as line→column: text, with line numbers counted in the
                    // assembled source, fixed usings included.
                    log.Append(error.Line, "→", error.Column, ": ", error.ErrorText);
                    Logger.Write(Sys.Log.MsgLogLevel.Error, method, log);
                }
                // A failed compile returns null, the same value a script that returns null yields.
                return null;
            }

            Type calculator = results.CompiledAssembly.GetTypes().First(t => t.Name == "Calculator");
            dynamic result = null;
            try
            {
                result = calculator.GetMethod("Run").Invoke(null, null);
            }
            catch (Exception x)
            {
                var method = MethodBase.GetCurrentMethod().Name;
                Logger.Write(Sys.Log.MsgLogLevel.Error, method, x.Message);
                // Reflection's Invoke wraps an exception thrown by the script in a
                // TargetInvocationException, so the script's own message is in InnerException.
                Logger.Write(Sys.Log.MsgLogLevel.Error, method, x.InnerException.Message);
                result = null;
            }
            return result;
        }

        private (Text Usings, Text Code) PatchUsing(Text Script)
        {
            var usings = new Text();
            var code = new Text();
            foreach (var line in Script.Split("\r\n"))
            {
                int b = 0;
                // Each "using " found is either stepped over when a "(" follows, so a using
                // statement stays in the body, or cut out up to its semicolon and collected on a
                // line of its own.
                while ((b = line.IndexOf("using ", b)) != -1)
                {
                    if (line.ToString().Substring(b + 6).TrimStart().StartsWith("("))
                    {
                        b += 6;
                        continue;
                    }
                    var e = line.IndexOf(";", b);
                    if (e < 0)
                        e = line.Length;
                    usings.Append(line.Subtext(b, e - b + 1), "\r\n");
                    line.Remove(b, e - b + 1);
                }
                code.Append(line, "\r\n");
            }
            return (usings, code);
        }
    }
}
