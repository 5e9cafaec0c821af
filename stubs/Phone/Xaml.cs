/*
 * Stand-in for the phone: how Silverlight reads a component's XAML. The served Portable.Xaml reads
 * the embedded file onto the component; the names it gives go into one name scope per file, which
 * FindName and the storyboards search. Also {StaticResource} and the text forms of a few values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Portable.Xaml;
using Portable.Xaml.Markup;

namespace System.Windows
{
    internal static class Xaml
    {
        static readonly XamlSchemaContext Context = new XamlSchemaContext();

        class NameScope : Dictionary<string, object>, INameScope
        {
            public object FindName(string name)
            {
                object found;
                return TryGetValue(name, out found) ? found : null;
            }

            public void RegisterName(string name, object scopedElement)
            {
                this[name] = scopedElement;
            }

            public void UnregisterName(string name)
            {
                Remove(name);
            }
        }

        /// <summary>Reads "/Assembly;component/Name.xaml" onto the component.</summary>
        internal static void Load(object component, string uri)
        {
            string[] parts = uri.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == parts[0])
                ?? Assembly.Load(parts[0]);
            NameScope scope = new NameScope();
            using (Stream stream = assembly.GetManifestResourceStream(parts[1]))
            using (XamlXmlReader reader = new XamlXmlReader(stream, Context))
            {
                XamlObjectWriterSettings settings = new XamlObjectWriterSettings
                {
                    RootObjectInstance = component,
                    ExternalNameScope = scope,
                    RegisterNamesOnExternalNamescope = true
                };
                XamlServices.Transform(reader, new XamlObjectWriter(Context, settings), false);
            }
            foreach (DependencyObject named in scope.Values.OfType<DependencyObject>().Where(d => d.Scope == null))
                named.Scope = scope;
            DependencyObject root = component as DependencyObject;
            if (root != null)
                root.Scope = scope;
        }
    }

    /// <summary>{StaticResource Key}: the XAML root's resources first, then the application's.</summary>
    public class StaticResourceExtension : MarkupExtension
    {
        public StaticResourceExtension(object resourceKey)
        {
            ResourceKey = resourceKey;
        }

        [ConstructorArgument("resourceKey")]
        public object ResourceKey { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            IRootObjectProvider root = (IRootObjectProvider)serviceProvider.GetService(typeof(IRootObjectProvider));
            FrameworkElement element = root == null ? null : root.RootObject as FrameworkElement;
            object value;
            if (element != null && element.Resources.TryGetValue(ResourceKey, out value))
                return value;
            return Application.Current.Resources[ResourceKey];
        }
    }

    /// <summary>Reads a value of T from its XAML text with T's own Parse.</summary>
    public class TextConverter<T> : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            MethodInfo parse = typeof(T).GetMethod("Parse", BindingFlags.Static | BindingFlags.NonPublic);
            return parse.Invoke(null, new[] { value });
        }
    }
}
