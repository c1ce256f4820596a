// Stand-in for Mono.Android: activities, contexts, intents, bundles and the runtime attributes, plain; the lifecycle is driven by the device.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string[] DataPaths { get; set; }
        public bool AutoVerify { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    public class Activity : Context
    {
        public Window Window { get; } = new Window();
        public ScreenOrientation RequestedOrientation { get; set; }
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// Only sets IsFinishing here; Android also goes on to close and destroy the activity.
        /// </summary>
        public void Finish() => IsFinishing = true;

        /// <summary>
        /// Finishes only this activity, unlike Android, which also finishes the activities below it
        /// in the same task.
        /// </summary>
        public void FinishAffinity() => Finish();

        /// <summary>
        /// Always posts the action, unlike Android, which runs it at once when called on the UI
        /// thread.
        /// </summary>
        public void RunOnUiThread(Action action) => Emulator.MainLoop.Post(action);

        internal void Create(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void Start() => OnStart();
        internal void Resume() => OnResume();
        internal void Pause() => OnPause();
        internal void Stop() => OnStop();
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public int ThemeResId { get; private set; }

        public void SetTheme(int resId) => ThemeResId = resId;

        /// <summary>
        /// An unknown id throws InvalidOperationException from First here, where Android throws
        /// Resources.NotFoundException.
        /// </summary>
        public int GetColor(int id)
        {
            var assembly = GetType().Assembly;
            var name = assembly.GetTypes().Where(t => t.Name == "Color" && t.DeclaringType?.Name == "Resource")
                .SelectMany(t => t.GetFields()).First(f => f.IsLiteral && (int)f.GetRawConstantValue() == id).Name;
            var color = assembly.GetManifestResourceNames().Where(n => n.StartsWith("values/"))
                .SelectMany(n => XDocument.Load(assembly.GetManifestResourceStream(n)).Root.Elements("color"))
                .First(e => (string)e.Attribute("name") == name);
            return Graphics.Color.ParseColor(color.Value.Trim()).ToArgb();
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        public int DefaultColor { get; private set; }

        public static ColorStateList ValueOf(Graphics.Color color) => new ColorStateList { DefaultColor = color.ToArgb() };
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple,
        SingleTop,
        SingleTask,
        SingleInstance
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        O = 26,
        OMr1 = 27,
        P = 28
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at P here, whatever device the code runs on.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
