/*
 * Evaluates a C# expression at run time by pasting it into a generated static method, compiling
 * that source in memory, and invoking the method. The constructor sets the compile options once.
 * Each Calculate call clears and refills one shared builder, so calls on the same instance must
 * not overlap.
 */
using System.CodeDom.Compiler;
using System.Linq;
using System.Text;
using Microsoft.CSharp;

namespace lannevik.Compiler
{
    public class Interpret
    {
        CompilerParameters param;
        CSharpCodeProvider provider=  new CSharpCodeProvider();
        string[] dlls = new string[]
                        {
                            "mscorlib.dll",
                            "System.Core.dll"
                        };
        string temporary_file = System.IO.Path.GetTempFileName() + ".dll";
        /// <summary>
        /// For example, Code "1+2" becomes a Run method whose body is "return (1+2);", and the
        /// result is typed dynamic.
        /// </summary>
        string pre_code = "using System; public class Calculator {   public static dynamic Run() {     return (";
        string post_code = ");   } }";
        StringBuilder code = new StringBuilder();

        public Interpret()
        {
            param = new CompilerParameters(dlls, temporary_file, false);
            param.GenerateInMemory = true;
            param.GenerateExecutable = false;
        }

        public object Calculate(string Code)
        {
            code.Clear();
            code.Append(pre_code);
            code.Append(Code);
            code.Append(post_code);

            CompilerResults results = provider.CompileAssemblyFromSource(param, new string[] { code.ToString() });

            // Any compile error returns null. A null result therefore cannot be told apart from an
            // expression that itself evaluates to null.
            if (results.Errors.Count > 0)
                return null;

            // Run is static and takes no arguments, so it is invoked with a null target and no
            // parameters.
            var returnVal = results.CompiledAssembly.GetTypes().First(t => t.Name == "Calculator").GetMethod("Run").Invoke(null,null);

            return returnVal;
        }
    }
}
