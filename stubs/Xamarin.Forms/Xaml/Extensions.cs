// Stand-in for Xamarin.Forms.Xaml: LoadFromXaml (finds the embedded .xaml by x:Class), XamlCompilation and XamlParseException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions
    {
        Skip = 1,
        Compile = 2
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
            XamlCompilationOptions = xamlCompilationOptions;
        }

        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, IXmlLineInfo xmlInfo, Exception innerException = null) : base(message, innerException)
        {
            XmlInfo = xmlInfo;
        }

        public IXmlLineInfo XmlInfo { get; }
    }

    public static class Extensions
    {
        static readonly Dictionary<Assembly, Dictionary<string, KeyValuePair<string, XDocument>>> Documents = new Dictionary<Assembly, Dictionary<string, KeyValuePair<string, XDocument>>>();

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var xaml = Find(callingType);
            XamlLoader.Load(view, xaml.Value.Root, xaml.Key);
            return view;
        }

        static KeyValuePair<string, XDocument> Find(Type type)
        {
            lock (Documents)
            {
                if (!Documents.TryGetValue(type.Assembly, out var byClass))
                {
                    Documents[type.Assembly] = byClass = new Dictionary<string, KeyValuePair<string, XDocument>>();
                    // The XAML is found by scanning the embedded .xaml resources for a matching
                    // x:Class, unlike Xamarin.Forms, which looks it up through XamlResourceId
                    // attributes.
                    foreach (var name in type.Assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)))
                    {
                        using (var stream = type.Assembly.GetManifestResourceStream(name))
                        {
                            var document = XDocument.Load(stream, LoadOptions.SetLineInfo);
                            var className = (string)document.Root.Attribute(XamlLoader.X + "Class");
                            if (className != null)
                                byClass[className] = new KeyValuePair<string, XDocument>(name, document);
                        }
                    }
                }
                if (byClass.TryGetValue(type.FullName, out var xaml))
                    return xaml;
                throw new XamlParseException($"No embedded XAML resource with x:Class=\"{type.FullName}\" in {type.Assembly.GetName().Name}", null);
            }
        }
    }
}
