// Stand-in for AutoCAD itself, as far as a plug-in sees it: a console program that opens one empty drawing, loads the
// plug-in dll named on its command line (Initialize of its IExtensionApplication, its [CommandMethod]s and
// [LispFunction]s), and then reads commands and their answers from standard input as AutoCAD's command line does,
// printing prompts and messages. It keeps the WinForms message loop running while it waits, so palettes and modeless
// dialogs can be used under a display, and answers the plug-in's user32 calls (stubs/WinApi) with the WinForms windows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace AcadHost
{
    public static class Program
    {
        public static readonly Dictionary<string, Action> commands = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        public static readonly Dictionary<string, MethodInfo> lispFunctions = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<Tuple<Type, Document>, object> commandObjects = new Dictionary<Tuple<Type, Document>, object>();
        static readonly List<IExtensionApplication> applications = new List<IExtensionApplication>();

        [STAThread]
        static int Main(string[] args)
        {
            Console.OutputEncoding = new System.Text.UTF8Encoding(false);
            CommandLine.Output = Console.Out;
            CommandLine.Echo = Console.IsInputRedirected;
            StartInput();
            // as AutoCAD does, an exception in a palette's or dialog's event handler is reported and the program goes on
            System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            System.Windows.Forms.Application.ThreadException += (sender, e) => CommandLine.Write("\n" + e.Exception + "\n");
            if (!Open(args)) return 1;
            Loop();
            foreach (var app in applications) Run(app.Terminate);
            return 0;
        }

        /// <summary>The command line: runs what is typed until the input's end, which quits, as closing AutoCAD does
        /// (what the last command queued is not run). A point typed here picks the object under it, as a click does.</summary>
        public static void Loop()
        {
            while (!CommandLine.AtEnd)
            {
                CommandLine.Write("\nCommand: ");
                string name = CommandLine.Read(false);
                var editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                if (name == null) { if (!CommandLine.AtEnd) editor.SetImpliedSelection(null); continue; } // ESC empties the pick-first set
                name = name.Trim();
                if (editor.TryParsePoint(name, out var picked)) { editor.PickFirst(picked); continue; } // a click: the object under it is picked first
                if (name.StartsWith("("))
                {
                    CallLisp(name);
                    continue;
                }
                name = name.TrimStart('_', '.', '-', '\'');
                if (name.Length == 0) continue;
                if (!commands.TryGetValue(name, out var command))
                {
                    CommandLine.Write("Unknown command \"" + name.ToUpperInvariant() + "\".\n");
                    continue;
                }
                Run(command);
            }
        }

        /// <summary>Opens the empty drawing, registers AutoCAD's own commands and loads the plug-in named first, if any.</summary>
        public static bool Open(string[] args)
        {
            WinApi.Register();
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Add("acad.dwt");
            Commands.Register(commands);
            return args.Length == 0 || Load(args[0]);
        }

        /// <summary>Standard input is read by a thread of its own; the command line waits for it while the WinForms loop runs.</summary>
        static void StartInput()
        {
            var typed = new AutoResetEvent(false);
            bool closed = false;
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    CommandLine.Type(line + "\n");
                    typed.Set();
                }
                closed = true;
                typed.Set();
            }) { IsBackground = true };
            reader.Start();
            bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"));
            CommandLine.Wait = () =>
            {
                if (closed) return false;
                if (windows) System.Windows.Forms.Application.DoEvents();
                typed.WaitOne(windows ? 20 : 1000);
                return true;
            };
        }

        public static void Run(Action command)
        {
            CommandLine.BeginCommand();
            try { command(); }
            catch (System.Exception e)
            {
                var inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                CommandLine.Write("\n" + inner + "\n");
            }
            finally { CommandLine.EndCommand(); }
        }

        /// <summary>Loads the plug-in: runs Initialize of each IExtensionApplication and registers its commands and Lisp functions.</summary>
        static bool Load(string path)
        {
            Assembly assembly;
            Type[] types;
            try
            {
                // Like AutoCAD, the plug-in's own folder serves the assemblies it references, whatever version they ask for.
                string folder = Path.GetDirectoryName(Path.GetFullPath(path));
                AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                {
                    string file = Path.Combine(folder, new AssemblyName(e.Name).Name + ".dll");
                    return File.Exists(file) ? Assembly.LoadFrom(file) : null;
                };
                assembly = Assembly.LoadFrom(Path.GetFullPath(path));
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                    foreach (var le in e.LoaderExceptions.Take(5)) Console.Error.WriteLine(le.Message);
                }
            }
            catch (System.Exception e)
            {
                Console.Error.WriteLine("Cannot load " + path + ": " + e.Message);
                return false;
            }
            foreach (var type in types)
            {
                MethodInfo[] methods;
                try { methods = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly); }
                catch (System.Exception) { continue; }
                foreach (var method in methods)
                {
                    foreach (var attribute in method.GetCustomAttributes<CommandMethodAttribute>())
                    {
                        var m = method;
                        commands[attribute.GlobalName] = () => m.Invoke(m.IsStatic ? null : CommandObject(m.DeclaringType), null);
                    }
                    foreach (var attribute in method.GetCustomAttributes<LispFunctionAttribute>()) lispFunctions[attribute.GlobalName] = method;
                }
            }
            foreach (var type in types.Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
            {
                var app = (IExtensionApplication)Activator.CreateInstance(type);
                applications.Add(app);
                Run(app.Initialize);
            }
            return true;
        }

        /// <summary>An instance command runs on one object of its class per document, as in AutoCAD.</summary>
        static object CommandObject(Type type)
        {
            var key = Tuple.Create(type, Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);
            if (!commandObjects.TryGetValue(key, out var o)) commandObjects[key] = o = Activator.CreateInstance(type, true);
            return o;
        }

        /// <summary>"(NAME arg ...)" calls a [LispFunction]; the expression goes on to the end of the line, or further until its parentheses close.</summary>
        static void CallLisp(string text)
        {
            while (text.Count(c => c == '(') > text.Count(c => c == ')'))
            {
                string more = CommandLine.Read(true);
                if (more == null) return;
                text += " " + more;
            }
            string name = System.Text.RegularExpressions.Regex.Match(text, @"^\(\s*([^\s()]+)").Groups[1].Value;
            if (!lispFunctions.TryGetValue(name, out var method))
            {
                CommandLine.Write("; error: no function definition: " + name.ToUpperInvariant() + "\n");
                return;
            }
            Run(() =>
            {
                var values = Lisp.Parse(text, out name);
                var target = method.IsStatic ? null : CommandObject(method.DeclaringType);
                object result = method.Invoke(target, new object[] { values });
                CommandLine.Write(Lisp.Format(result) + "\n");
            });
        }
    }
}
