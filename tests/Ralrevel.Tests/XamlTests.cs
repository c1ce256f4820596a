/*
 * Opens every embedded XAML resource of the app assembly with the settings pointed at the shared
 * server. It creates the App once and looks up each file's x:Class type. The App itself is reused
 * while other types are instantiated through Open. For each one, it checks that named fields are
 * set and that resource DataTemplates build content. It also checks that BindingContext has the
 * view model type given as the base type's generic argument. A counter confirms that every XAML
 * resource was processed.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Ralrevel.Droid.Services;
using Ralrevel.Shared;
using Ralrevel.Shared.Core.ViewModel.Interface;
using Ralrevel.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace Ralrevel.Tests
{
    [Collection("Server")]
    public class XamlTests
    {
        /// <summary>
        /// The XAML 2009 namespace, used for the x:Class and x:Name attributes.
        /// </summary>
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public XamlTests(ServerFixture fixture)
        {
            // Runs for each test, so the environment points at this server before the App builds
            // its container.
            fixture.Server.Configure();
        }

        [Fact]
        public void EveryPageAndControl_OpensFromItsXaml_WithNamesResourcesAndViewModel()
        {
            // Application.Current is static, so the App is created only when no App instance
            // exists yet.
            if (!(Application.Current is App))
                new App(new AndroidBootstrap());
            var assembly = typeof(App).Assembly;
            var opened = 0;
            foreach (var resource in assembly.GetManifestResourceNames().Where(r => r.EndsWith(".xaml")))
            {
                XDocument xaml;
                using (var stream = assembly.GetManifestResourceStream(resource))
                    xaml = XDocument.Load(stream);
                var type = assembly.GetType((string)xaml.Root.Attribute(X + "Class"));
                // The App's own XAML is checked against the existing Application.Current rather
                // than a second instance.
                var instance = type == typeof(App) ? Application.Current : Open(type);
                // Names under VisualState, VisualStateGroup or any DataTemplate are skipped. Only
                // the remaining names must be fields set on the instance.
                foreach (var name in xaml.Descendants().Where(e => e.Attribute(X + "Name") != null && e.Name.LocalName != "VisualState"
                             && e.Name.LocalName != "VisualStateGroup" && !e.Ancestors().Any(a => a.Name.LocalName == "DataTemplate"))
                         .Select(e => (string)e.Attribute(X + "Name")))
                {
                    Assert.True(type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(instance) != null, $"{type.Name}.{name} not set");
                }
                if (instance is VisualElement element)
                {
                    foreach (var template in element.Resources.Values.OfType<DataTemplate>().Where(t => !(t is DataTemplateSelector)))
                        Assert.NotNull(template.CreateContent());
                    // For a base type such as SomeBase<LoginViewModel>, this gives LoginViewModel.
                    // A non-generic base gives null, so IsAssignableFrom is false and the check is
                    // skipped.
                    var viewModelType = type.BaseType.IsGenericType ? type.BaseType.GetGenericArguments()[0] : null;
                    if (typeof(IViewModel).IsAssignableFrom(viewModelType))
                        Assert.IsType(viewModelType, element.BindingContext);
                }
                opened++;
            }
            // Guards against the loop skipping any XAML resource.
            Assert.Equal(assembly.GetManifestResourceNames().Count(r => r.EndsWith(".xaml")), opened);
        }

        private static object Open(Type type)
        {
            // Types exposing a static Instance property are used through it rather than
            // constructed.
            var instance = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            if (instance != null)
                return instance;
            var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length).First();
            // Takes the constructor with the fewest parameters and passes the string "token" for
            // each one. Invoke throws if a parameter cannot take a string.
            return constructor.Invoke(constructor.GetParameters().Select(p => (object)"token").ToArray());
        }
    }
}
