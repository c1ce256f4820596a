// Stand-in for Xamarin.Forms: Device (through the platform's IPlatformServices), DependencyService, MessagingCenter and the platform's assembly attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Internals
{
    public interface IPlatformServices
    {
        string RuntimePlatform { get; }

        void BeginInvokeOnMainThread(Action action);

        void StartTimer(TimeSpan interval, Func<bool> callback);

        void OpenUriAction(Uri uri);
    }
}

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string Android = "Android";
        public const string iOS = "iOS";

        static readonly HashSet<Timer> Timers = new HashSet<Timer>();

        public static IPlatformServices PlatformServices { get; set; }

        /// <summary>
        /// With no PlatformServices set, this stub gives null here, runs BeginInvokeOnMainThread
        /// actions on the calling thread, runs StartTimer on a thread-pool timer and ignores
        /// OpenUri; Xamarin.Forms instead throws until Forms.Init has set the services.
        /// </summary>
        public static string RuntimePlatform => PlatformServices?.RuntimePlatform;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (PlatformServices != null)
                PlatformServices.BeginInvokeOnMainThread(action);
            else
                action();
        }

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            if (PlatformServices != null)
            {
                PlatformServices.StartTimer(interval, callback);
                return;
            }
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (callback())
                    return;
                lock (Timers)
                    Timers.Remove(timer);
                timer.Dispose();
            });
            lock (Timers)
                Timers.Add(timer);
            timer.Change(interval, interval);
        }

        public static void OpenUri(Uri uri) => PlatformServices?.OpenUriAction(uri);
    }

    public static class DependencyService
    {
        /// <summary>
        /// Only types registered through these methods are found, and each implementation type gets
        /// one shared instance; Xamarin.Forms also finds types named by assembly-level Dependency
        /// attributes.
        /// </summary>
        static readonly List<(Type Service, Type Implementation)> Registrations = new List<(Type, Type)>();
        static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static void Register<T>() where T : class => Register<T, T>();

        public static void Register<TInterface, TImpl>() where TInterface : class where TImpl : class, TInterface
        {
            lock (Registrations)
                Registrations.Add((typeof(TInterface), typeof(TImpl)));
        }

        public static T Get<T>() where T : class
        {
            lock (Registrations)
            {
                var type = Registrations.Where(r => r.Service == typeof(T)).Select(r => r.Implementation).LastOrDefault()
                    ?? Registrations.Select(r => r.Implementation).LastOrDefault(typeof(T).IsAssignableFrom);
                if (type == null)
                    return null;
                if (!Instances.TryGetValue(type, out var instance))
                    Instances[type] = instance = Activator.CreateInstance(type, true);
                return (T)instance;
            }
        }
    }

    public static class MessagingCenter
    {
        sealed class Subscription
        {
            public object Subscriber;
            public string Message;
            public Type Sender;
            public Type Args;
            public object Source;
            public Action<object, object> Callback;
        }

        /// <summary>
        /// Subscribers are held by strong references here, so a subscriber that never unsubscribes
        /// stays reachable; Xamarin.Forms holds them weakly.
        /// </summary>
        static readonly List<Subscription> Subscriptions = new List<Subscription>();

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
            => Send(sender, message, typeof(TSender), typeof(TArgs), args);

        public static void Send<TSender>(TSender sender, string message) where TSender : class
            => Send(sender, message, typeof(TSender), null, null);

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
            => Subscribe(subscriber, message, typeof(TSender), typeof(TArgs), source, (s, a) => callback((TSender)s, (TArgs)a));

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
            => Subscribe(subscriber, message, typeof(TSender), null, source, (s, a) => callback((TSender)s));

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
            => Unsubscribe(subscriber, message, typeof(TSender), typeof(TArgs));

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
            => Unsubscribe(subscriber, message, typeof(TSender), null);

        static void Subscribe(object subscriber, string message, Type sender, Type args, object source, Action<object, object> callback)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            lock (Subscriptions)
                Subscriptions.Add(new Subscription { Subscriber = subscriber, Message = message, Sender = sender, Args = args, Source = source, Callback = callback });
        }

        static void Unsubscribe(object subscriber, string message, Type sender, Type args)
        {
            lock (Subscriptions)
                Subscriptions.RemoveAll(s => s.Subscriber == subscriber && s.Message == message && s.Sender == sender && s.Args == args);
        }

        static void Send(object sender, string message, Type senderType, Type argsType, object args)
        {
            List<Subscription> matches;
            lock (Subscriptions)
                matches = Subscriptions.Where(s => s.Message == message && s.Sender == senderType && s.Args == argsType && (s.Source == null || s.Source == sender)).ToList();
            foreach (var subscription in matches)
            {
                lock (Subscriptions)
                {
                    if (!Subscriptions.Contains(subscription))
                        continue;
                }
                subscription.Callback(sender, args);
            }
        }
    }

    public abstract class HandlerAttribute : Attribute
    {
        protected HandlerAttribute(Type handler, Type target, Type[] supportedVisuals = null)
        {
            HandlerType = handler;
            TargetType = target;
            SupportedVisuals = supportedVisuals ?? Type.EmptyTypes;
        }

        public Type HandlerType { get; }
        public Type TargetType { get; }
        public Type[] SupportedVisuals { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }

        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportEffectAttribute : Attribute
    {
        public ExportEffectAttribute(Type effectType, string uniqueName)
        {
            Type = effectType;
            Id = uniqueName;
        }

        public Type Type { get; }
        public string Id { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResolutionGroupNameAttribute : Attribute
    {
        public ResolutionGroupNameAttribute(string name)
        {
            ShortName = name;
        }

        public string ShortName { get; }
    }
}
