// Example host standing in for AutoCAD: opens an empty drawing, loads the plug-in assembly given
// first, calls Initialize on its extension application and runs the command named second, as the
// host does when the command is typed. Usage: ExampleHost <plug-in.dll> <command>
using System;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace ExampleHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Add(
                new Document("Drawing1.dwg", new Database(true, false) { Filename = "Drawing1.dwg" }));
            Assembly plugin = Assembly.LoadFrom(args[0]);
            // The host takes the classes a plug-in declares; one that declares none is scanned.
            Type[] types = plugin.GetCustomAttributes<ExtensionApplicationAttribute>().Select(a => a.Type)
                .Concat(plugin.GetCustomAttributes<CommandClassAttribute>().Select(a => a.Type)).ToArray();
            if (types.Length == 0)
                try { types = plugin.GetTypes(); }
                // Types that need WPF, which this machine lacks, are left out.
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            types = types.Where(Loads).ToArray();
            foreach (Type t in types.Where(t => typeof(IExtensionApplication).IsAssignableFrom(t)))
            {
                Console.WriteLine("Initialize " + t.FullName);
                ((IExtensionApplication)Activator.CreateInstance(t)).Initialize();
            }
            MethodInfo command = types.SelectMany(t => t.GetMethods())
                .FirstOrDefault(m => m.GetCustomAttributes<CommandMethodAttribute>().Any(a => a.GlobalName.TrimStart('_', '.').Equals(args[1], StringComparison.OrdinalIgnoreCase)));
            if (command == null)
            {
                Console.WriteLine("Unknown command " + args[1]);
                return 1;
            }
            Console.WriteLine("Command " + args[1]);
            try { command.Invoke(command.IsStatic ? null : Activator.CreateInstance(command.DeclaringType), null); }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Cannot run here: " + e.InnerException.Message);
                return 1;
            }
            Autodesk.AutoCAD.ApplicationServices.Core.Application.RaiseIdle();
            Console.WriteLine(doc.Editor.Output);
            foreach (string alert in Autodesk.AutoCAD.ApplicationServices.Core.Application.Alerts) Console.WriteLine(alert);
            return 0;
        }

        private static bool Loads(Type t)
        {
            try { t.GetMethods(); typeof(IExtensionApplication).IsAssignableFrom(t); return true; }
            catch (TypeLoadException e) { Console.WriteLine("Cannot load here: " + e.Message); return false; }
        }
    }
}
