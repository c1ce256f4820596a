// Stand-in for Xamarin.Forms.Xaml: the markup extension contracts and {Binding}, {StaticResource}, {x:Reference} and {x:Static}.
using System;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IXamlTypeResolver
    {
        Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null);
    }

    public interface IReferenceProvider
    {
        object FindByName(string name);
    }

    [ContentProperty(nameof(Path))]
    public sealed class BindingExtension : IMarkupExtension<BindingBase>
    {
        public string Path { get; set; } = Binding.SelfPath;
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public string StringFormat { get; set; }
        public object Source { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
            => new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source) { TargetNullValue = TargetNullValue, FallbackValue = FallbackValue };

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    [ContentProperty(nameof(Key))]
    public sealed class StaticResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // This stub needs the service provider to be its XamlLoader, so any other provider
            // fails the cast.
            var loader = (XamlLoader)serviceProvider;
            if (loader.TryGetResource(Key, out var value))
                return value;
            throw loader.Error($"StaticResource not found for key {Key}");
        }
    }

    [ContentProperty(nameof(Name))]
    public sealed class ReferenceExtension : IMarkupExtension
    {
        public string Name { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
            => ((IReferenceProvider)serviceProvider.GetService(typeof(IReferenceProvider))).FindByName(Name)
               ?? throw ((XamlLoader)serviceProvider).Error($"Can not find the object referenced by `{Name}`");
    }

    [ContentProperty(nameof(Member))]
    public sealed class StaticExtension : IMarkupExtension
    {
        public string Member { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var dot = Member.LastIndexOf('.');
            // A Member without a dot, or one that names no public static field or property, fails
            // here with a plain runtime exception, whereas Xamarin.Forms throws
            // XamlParseException.
            var type = ((IXamlTypeResolver)serviceProvider.GetService(typeof(IXamlTypeResolver))).Resolve(Member.Substring(0, dot), serviceProvider);
            var name = Member.Substring(dot + 1);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            var field = type.GetField(name, flags);
            return field != null ? field.GetValue(null) : type.GetProperty(name, flags).GetValue(null);
        }
    }
}
