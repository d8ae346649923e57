// Stand-in for Xamarin.Forms.Xaml (not served here): loads a page's embedded .xaml at run time onto its
// x:Class object: types of the default xmlns and of clr-namespace[;assembly=], property elements,
// content properties, attached properties, events, {Binding}, {StaticResource}, {x:Reference},
// x:Name/x:Key, Styles and DataTemplates.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            XamlLoader.Load(view, callingType);
            return view;
        }
    }

    sealed class XamlLoader
    {
        const string FormsNamespace = "http://xamarin.com/schemas/2014/forms";
        const string XamlNamespace = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly ConcurrentDictionary<Assembly, Dictionary<string, string>> Sources = new ConcurrentDictionary<Assembly, Dictionary<string, string>>();

        readonly object _root;
        readonly Assembly _localAssembly;

        XamlLoader(object root, Assembly localAssembly)
        {
            _root = root;
            _localAssembly = localAssembly;
        }

        /// <summary>
        /// Failures in this stub throw InvalidOperationException with German messages, whereas
        /// Xamarin.Forms reports XAML errors as XamlParseException carrying line information.
        /// </summary>
        public static void Load(object view, Type callingType)
        {
            if (!Sources.GetOrAdd(callingType.Assembly, ReadSources).TryGetValue(callingType.FullName, out var xaml))
                throw new InvalidOperationException("Keine XAML-Datei für " + callingType.FullName);
            var scope = new Dictionary<string, object>();
            if (view is Element element)
                element.NameScope = scope;
            new XamlLoader(view, callingType.Assembly).Fill(view, XDocument.Parse(xaml).Root, scope, new List<object>());
        }

        static Dictionary<string, string> ReadSources(Assembly assembly)
        {
            var sources = new Dictionary<string, string>();
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)))
            {
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                {
                    var text = reader.ReadToEnd();
                    var className = (string)XDocument.Parse(text).Root.Attribute(XName.Get("Class", XamlNamespace));
                    if (className != null)
                        sources[className] = text;
                }
            }
            return sources;
        }

        void Fill(object target, XElement node, Dictionary<string, object> scope, List<object> ancestors)
        {
            var chain = new List<object>(ancestors) { target };
            var name = node.Attribute(XName.Get("Name", XamlNamespace));
            if (name != null)
            {
                scope[name.Value] = target;
                if (target is Element element)
                    element.StyleId = name.Value;
            }
            // All attributes of a Style element are skipped here, so BasedOn, ApplyToDerivedTypes
            // and the like are never set; Xamarin.Forms applies them like any other property.
            foreach (var attribute in node.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.NamespaceName != XamlNamespace && !(target is Style)))
                SetAttribute(target, attribute, node, scope, chain);
            foreach (var child in node.Elements())
            {
                if (child.Name.LocalName.Contains("."))
                {
                    var propertyName = child.Name.LocalName.Substring(child.Name.LocalName.LastIndexOf('.') + 1);
                    foreach (var valueNode in child.Elements())
                        AddOrSet(target, propertyName, Create(valueNode, scope, chain), valueNode);
                }
                else if (target is ResourceDictionary dictionary)
                {
                    dictionary.Add(Key(child), Create(child, scope, chain));
                }
                else
                {
                    var content = target.GetType().GetCustomAttribute<ContentPropertyAttribute>(true)
                        ?? throw new InvalidOperationException(target.GetType().Name + " hat keine Inhaltseigenschaft");
                    AddOrSet(target, content.Name, Create(child, scope, chain), child);
                }
            }
        }

        static string Key(XElement node) => (string)node.Attribute(XName.Get("Key", XamlNamespace))
            ?? throw new InvalidOperationException("Ressource ohne x:Key: " + node.Name.LocalName);

        object Create(XElement node, Dictionary<string, object> scope, List<object> chain)
        {
            if (node.Name.NamespaceName == FormsNamespace && node.Name.LocalName == "DataTemplate")
                return Template(node.Elements().Single(), chain);
            if (node.Name.NamespaceName == FormsNamespace && node.Name.LocalName == "Setter")
                return Setter(node, chain);
            var type = ResolveType(node.Name);
            var instance = type == typeof(Style)
                ? new Style(ResolveType(TypeName((string)node.Attribute("TargetType"), node)))
                : Activator.CreateInstance(type);
            Fill(instance, node, scope, chain);
            return instance;
        }

        DataTemplate Template(XElement content, List<object> chain)
        {
            var captured = new List<object>(chain);
            return new DataTemplate(() =>
            {
                var scope = new Dictionary<string, object>();
                var instance = Create(content, scope, captured);
                if (instance is Element element)
                    element.NameScope = scope;
                return instance;
            });
        }

        /// <summary>
        /// Value is always converted as a plain literal, so a markup extension such as
        /// {StaticResource} in it, or a Setter.Value property element, is not handled, unlike
        /// Xamarin.Forms.
        /// </summary>
        static Setter Setter(XElement node, List<object> chain)
        {
            var style = chain.OfType<Style>().Last();
            var property = FindBindableProperty(style.TargetType, (string)node.Attribute("Property"))
                ?? throw new InvalidOperationException("Keine Eigenschaft " + (string)node.Attribute("Property") + " an " + style.TargetType.Name);
            return new Setter
            {
                Property = property,
                Value = TypeConversion.FromXamlLiteral((string)node.Attribute("Value"), property.ReturnType, property.PropertyName)
            };
        }

        void SetAttribute(object target, XAttribute attribute, XElement node, Dictionary<string, object> scope, List<object> chain)
        {
            var name = attribute.Name.LocalName;
            var text = attribute.Value;
            object value = text.StartsWith("{") && !text.StartsWith("{}") ? Markup(text, node, scope, chain) : null;
            if (name.Contains("."))
            {
                var dot = name.LastIndexOf('.');
                // The owner type is looked up only in the element's default namespace, whereas
                // Xamarin.Forms resolves a prefixed owner such as local:Type.Property through that
                // prefix.
                var owner = ResolveType(XName.Get(name.Substring(0, dot), node.GetDefaultNamespace().NamespaceName));
                var attached = FindBindableProperty(owner, name.Substring(dot + 1))
                    ?? throw new InvalidOperationException("Keine angefügte Eigenschaft " + name);
                ((BindableObject)target).SetValue(attached, value ?? TypeConversion.FromXamlLiteral(text, attached.ReturnType, attached.PropertyName));
                return;
            }
            var eventInfo = target.GetType().GetEvent(name);
            if (eventInfo != null)
            {
                var handler = _root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new InvalidOperationException("Keine Methode " + text + " in " + _root.GetType().Name);
                eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, _root, handler));
                return;
            }
            if (value != null)
                SetProperty(target, name, value);
            else
                SetLiteral(target, name, text);
        }

        static void SetLiteral(object target, string name, string text)
        {
            var bindable = FindBindableProperty(target.GetType(), name);
            if (bindable != null)
            {
                ((BindableObject)target).SetValue(bindable, TypeConversion.FromXamlLiteral(text, bindable.ReturnType, name));
                return;
            }
            var property = target.GetType().GetProperty(name) ?? throw new InvalidOperationException("Keine Eigenschaft " + name + " an " + target.GetType().Name);
            property.SetValue(target, TypeConversion.FromXamlLiteral(text, property.PropertyType, name));
        }

        static void SetProperty(object target, string name, object value)
        {
            var bindable = FindBindableProperty(target.GetType(), name);
            if (bindable != null && value is BindingBase binding)
                ((BindableObject)target).SetBinding(bindable, binding);
            else if (bindable != null)
                ((BindableObject)target).SetValue(bindable, value);
            else
                (target.GetType().GetProperty(name) ?? throw new InvalidOperationException("Keine Eigenschaft " + name + " an " + target.GetType().Name))
                    .SetValue(target, TypeConversion.ConvertTo(value, target.GetType().GetProperty(name).PropertyType));
        }

        // A property element or content: added to the collection the property holds, else set.
        static void AddOrSet(object target, string name, object value, XElement node)
        {
            var property = target.GetType().GetProperty(name) ?? throw new InvalidOperationException("Keine Eigenschaft " + name + " an " + target.GetType().Name);
            var current = property.GetValue(target);
            if (current is ResourceDictionary dictionary && !(value is ResourceDictionary))
                dictionary.Add(Key(node), value);
            else if (current is IList list && !(value is IList))
                list.Add(value);
            else
                SetProperty(target, name, value);
        }

        static BindableProperty FindBindableProperty(Type type, string name)
            => type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;

        static XName TypeName(string qualified, XElement context)
        {
            var colon = qualified.IndexOf(':');
            return colon < 0
                ? XName.Get(qualified, context.GetDefaultNamespace().NamespaceName)
                : XName.Get(qualified.Substring(colon + 1), context.GetNamespaceOfPrefix(qualified.Substring(0, colon)).NamespaceName);
        }

        Type ResolveType(XName name)
        {
            var ns = name.NamespaceName;
            if (ns == FormsNamespace)
                return typeof(Element).Assembly.GetType("Xamarin.Forms." + name.LocalName)
                    ?? throw new InvalidOperationException("Unbekannter Typ " + name.LocalName);
            if (!ns.StartsWith("clr-namespace:"))
                throw new InvalidOperationException("Unbekannter XML-Namensraum " + ns);
            var parts = ns.Substring("clr-namespace:".Length).Split(';');
            var assemblyPart = parts.FirstOrDefault(p => p.StartsWith("assembly="));
            var assembly = assemblyPart == null ? _localAssembly : Assembly.Load(new AssemblyName(assemblyPart.Substring("assembly=".Length)));
            return assembly.GetType(parts[0] + "." + name.LocalName)
                ?? throw new InvalidOperationException("Unbekannter Typ " + parts[0] + "." + name.LocalName);
        }

        // Markup extensions: {Binding ...}, {StaticResource k}, {x:StaticResource k}, {x:Reference n}.
        object Markup(string text, XElement node, Dictionary<string, object> scope, List<object> chain)
        {
            int position = 0;
            return Extension(text, ref position, node, scope, chain);
        }

        object Extension(string s, ref int i, XElement node, Dictionary<string, object> scope, List<object> chain)
        {
            i++; // '{'
            int start = i;
            while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != '}') i++;
            var extension = s.Substring(start, i - start);
            var positional = new List<object>();
            var named = new Dictionary<string, object>();
            while (i < s.Length)
            {
                while (char.IsWhiteSpace(s[i])) i++;
                if (s[i] == '}') { i++; break; }
                if (s[i] == ',') { i++; continue; }
                if (s[i] == '{')
                {
                    positional.Add(Extension(s, ref i, node, scope, chain));
                    continue;
                }
                var token = Token(s, ref i);
                if (i < s.Length && s[i] == '=')
                {
                    i++;
                    while (char.IsWhiteSpace(s[i])) i++;
                    named[token] = s[i] == '{' ? Extension(s, ref i, node, scope, chain) : Token(s, ref i);
                }
                else
                {
                    positional.Add(token);
                }
            }
            object argument(string key) => named.TryGetValue(key, out var v) ? v : positional.FirstOrDefault();
            // Only these four extension names are known here; Xamarin.Forms also handles
            // DynamicResource, x:Static, x:Type, x:Null, TemplateBinding, OnPlatform and others,
            // which this stub rejects by throwing.
            switch (extension)
            {
                case "Binding":
                    return new Binding((string)argument("Path") ?? ".",
                        named.TryGetValue("Mode", out var mode) ? (BindingMode)Enum.Parse(typeof(BindingMode), (string)mode) : BindingMode.Default,
                        named.TryGetValue("Converter", out var converter) ? (IValueConverter)converter : null,
                        named.TryGetValue("ConverterParameter", out var parameter) ? parameter : null,
                        named.TryGetValue("StringFormat", out var format) ? (string)format : null,
                        named.TryGetValue("Source", out var source) ? source : null);
                case "StaticResource":
                case "x:StaticResource":
                    return Resource((string)argument("Key"), chain);
                case "x:Reference":
                    var referenced = (string)argument("Name");
                    return scope.TryGetValue(referenced, out var found) ? found : throw new InvalidOperationException("x:Reference nicht gefunden: " + referenced);
                default:
                    throw new InvalidOperationException("Unbekannte Markuperweiterung " + extension);
            }
        }

        static string Token(string s, ref int i)
        {
            while (char.IsWhiteSpace(s[i])) i++;
            if (s[i] == '\'')
            {
                int end = s.IndexOf('\'', i + 1);
                var quoted = s.Substring(i + 1, end - i - 1);
                i = end + 1;
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                return quoted;
            }
            int start = i;
            while (i < s.Length && s[i] != ',' && s[i] != '=' && s[i] != '}') i++;
            return s.Substring(start, i - start).Trim();
        }

        // Resources are looked up from the element outwards through its XAML parents, then in the application.
        static object Resource(string key, List<object> chain)
        {
            for (int i = chain.Count - 1; i >= 0; i--)
            {
                var dictionary = chain[i] is VisualElement element && element.HasResources ? element.Resources
                    : chain[i] is Application application ? application.Resources
                    : chain[i] as ResourceDictionary;
                if (dictionary != null && dictionary.TryGetValue(key, out var value))
                    return value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var global))
                return global;
            throw new InvalidOperationException($"StaticResource not found for key {key}");
        }
    }
}
