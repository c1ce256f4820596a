// Stand-in for an Android device: loads the app beside it (or named as argument) with its dependencies and launches its main activity.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Threading;
using Activity = Android.App.Activity;
using Android.App;

namespace Emulator
{
    static class Program
    {
        static void Main(string[] args)
        {
            var path = Path.GetFullPath(args.Length > 0 ? args[0]
                : Directory.GetFiles(AppContext.BaseDirectory, "*.deps.json").Select(f => f.Substring(0, f.Length - ".deps.json".Length) + ".dll")
                    .Single(f => Path.GetFileName(f) != "Mono.Android.dll"));
            var resolver = new AssemblyDependencyResolver(path);
            AssemblyLoadContext.Default.Resolving += (context, name) => resolver.ResolveAssemblyToPath(name) is string file ? context.LoadFromAssemblyPath(file) : null;
            AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) => resolver.ResolveUnmanagedDllToPath(name) is string file ? NativeLibrary.Load(file) : IntPtr.Zero;
            var app = AssemblyLoadContext.Default.LoadFromAssemblyPath(path);
            // Android launches the activity marked as main launcher in its manifest; here that
            // activity is found by reflection, and Single throws unless exactly one type carries
            // MainLauncher true.
            var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            SynchronizationContext.SetSynchronizationContext(new MainLoopContext());
            MainLoop.WatchHttp();
            Trace.Listeners.Add(new TraceLines());
            Screen.Run((Activity)Activator.CreateInstance(launcher));
        }

        sealed class TraceLines : TraceListener
        {
            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                if (message.StartsWith("ANALYTICS ") || message.StartsWith("ERROR "))
                    Screen.Print(message);
            }
        }
    }
}
