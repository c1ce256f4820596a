// Stand-in for Xamarin.Forms: Animation (Commit runs every step to its end value at once), Easing and IAnimatable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Xamarin.Forms
{
    public interface IAnimatable
    {
        void BatchBegin();

        void BatchCommit();
    }

    public partial class VisualElement : IAnimatable
    {
        public void BatchBegin()
        {
        }

        public void BatchCommit()
        {
        }
    }

    public class Animation : IEnumerable
    {
        readonly Action<double> _callback;
        readonly double _end;
        readonly Action _finished;
        readonly List<Animation> _children = new List<Animation>();

        public Animation()
        {
        }

        /// <summary>
        /// The start value and the easing are ignored, so the callback only ever sees the end
        /// value.
        /// </summary>
        public Animation(Action<double> callback, double start = 0, double end = 1, Easing easing = null, Action finished = null)
        {
            _callback = callback;
            _end = end;
            _finished = finished;
        }

        /// <summary>
        /// The beginAt and finishAt arguments are ignored; Xamarin.Forms uses them to place the
        /// child within the parent's timeline.
        /// </summary>
        public void Add(double beginAt, double finishAt, Animation animation) => _children.Add(animation);

        /// <summary>
        /// The owner, name, rate, length, easing and repeat arguments are ignored here, and
        /// finished always receives 1 and false.
        /// </summary>
        public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null,
            Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            RunToEnd();
            Finish();
            finished?.Invoke(1, false);
        }

        void RunToEnd()
        {
            _callback?.Invoke(_end);
            foreach (var child in _children)
                child.RunToEnd();
        }

        void Finish()
        {
            foreach (var child in _children)
                child.Finish();
            _finished?.Invoke();
        }

        public IEnumerator GetEnumerator() => _children.GetEnumerator();
    }

    [TypeConverter(typeof(EasingTypeConverter))]
    public class Easing
    {
        readonly Func<double, double> _easingFunc;

        public Easing(Func<double, double> easingFunc)
        {
            _easingFunc = easingFunc ?? throw new ArgumentNullException(nameof(easingFunc));
        }

        public static readonly Easing Linear = new Easing(x => x);
        public static readonly Easing SinIn = new Easing(x => 1 - Math.Cos(x * Math.PI / 2));
        public static readonly Easing SinOut = new Easing(x => Math.Sin(x * Math.PI / 2));
        public static readonly Easing SinInOut = new Easing(x => -Math.Cos(Math.PI * x) / 2 + 0.5);
        public static readonly Easing CubicIn = new Easing(x => x * x * x);
        public static readonly Easing CubicOut = new Easing(x => Math.Pow(x - 1, 3) + 1);
        public static readonly Easing CubicInOut = new Easing(x => x < 0.5 ? Math.Pow(x * 2, 3) / 2 : (Math.Pow((x - 1) * 2, 3) + 2) / 2);

        public double Ease(double v) => _easingFunc(v);

        public static implicit operator Easing(Func<double, double> func) => new Easing(func);
    }

    public class EasingTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var name = value?.Trim() ?? string.Empty;
            name = name.StartsWith("Easing.") ? name.Substring(7) : name;
            var field = typeof(Easing).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            return field?.GetValue(null) ?? throw new InvalidOperationException($"Cannot convert \"{value}\" into {typeof(Easing)}");
        }
    }
}
