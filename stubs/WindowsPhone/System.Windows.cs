// 替身：Windows Phone 8 SDK 的 System.Windows，只有 Guess_Number 用到的型別與成員
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public UIElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            Current = this;
        }

        internal void OnUnhandledException(Exception ex)
        {
            UnhandledException?.Invoke(this, new ApplicationUnhandledExceptionEventArgs(ex));
        }

        /// <summary>
        /// 讀取內嵌的 xaml，依元素名稱建出元素樹，接到 component 上
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            // Elements are built by matching tag names to types in this stub and setting
            // attributes by reflection, so an unknown type or property throws where the Windows
            // Phone XAML parser would accept it.
            XDocument xaml = Resource(component.GetType().Assembly, path.Substring(path.IndexOf(";component/") + ";component/".Length));
            Build(component, xaml.Root, component);
        }

        /// <summary>
        /// 取得內嵌的 xaml 或 manifest，找不到時傳回 null
        /// </summary>
        internal static XDocument Resource(Assembly assembly, string name)
        {
            var stream = assembly.GetManifestResourceStream(name);
            return stream == null ? null : XDocument.Load(stream);
        }

        static object Build(object target, XElement element, object component)
        {
            Type type = target.GetType();
            foreach (XAttribute a in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != x + "Class"))
            {
                EventInfo evt = type.GetEvent(a.Name.LocalName);
                if (a.Name == x + "Name")
                {
                    ((FrameworkElement)target).Name = a.Value;
                    ((FrameworkElement)component).names[a.Value] = target;
                }
                else if (evt != null)
                    evt.AddEventHandler(target, Delegate.CreateDelegate(evt.EventHandlerType, component, a.Value));
                else
                {
                    PropertyInfo p = type.GetProperty(a.Name.LocalName) ?? throw new InvalidOperationException(type.Name + " 沒有 " + a.Name.LocalName);
                    p.SetValue(target, p.PropertyType == typeof(Uri) ? new Uri(a.Value, UriKind.Relative) : Convert.ChangeType(a.Value, p.PropertyType, CultureInfo.InvariantCulture));
                }
            }
            foreach (XElement child in element.Elements())
            {
                //屬性元素，例如 PhoneApplicationPage.ApplicationBar
                string[] name = child.Name.LocalName.Split('.');
                if (name.Length == 2)
                    foreach (XElement value in child.Elements())
                        Add(target, type.GetProperty(name[1]), Create(value, component));
                else
                    Add(target, new[] { "Children", "Items", "Buttons", "Content" }.Select(type.GetProperty).First(p => p != null), Create(child, component));
            }
            return target;
        }

        static object Create(XElement element, object component)
        {
            Type type = typeof(Application).Assembly.GetTypes().First(t => t.Name == element.Name.LocalName);
            return Build(Activator.CreateInstance(type), element, component);
        }

        static void Add(object target, PropertyInfo property, object value)
        {
            if (property.GetValue(target) is IList list)
                list.Add(value);
            else
                property.SetValue(target, value);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex)
        {
            ExceptionObject = ex;
        }

        public Exception ExceptionObject { get; }
    }

    public class UIElement
    {
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public string Name { get; set; }
        public object DataContext { get; set; }
        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;

        public object FindName(string name)
        {
            // Only the component that LoadComponent filled knows any names, unlike Windows Phone,
            // where FindName on any element searches its whole name scope.
            return names.TryGetValue(name, out object element) ? element : null;
        }

        internal void OnFocus(bool got)
        {
            (got ? GotFocus : LostFocus)?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public static class MessageBox
    {
        /// <summary>
        /// 手機上的對話框，這裡印在畫面上
        /// </summary>
        public static void Show(string messageBoxText)
        {
            // Prints and returns at once with no result, unlike Windows Phone, whose Show blocks
            // until dismissed and returns a MessageBoxResult.
            WindowsPhone.Phone.Screen.WriteLine("【" + messageBoxText + "】");
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Ink
{
    /// <summary>
    /// 頁面只 using 這個命名空間
    /// </summary>
    public class Stroke
    {
    }
}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// 頁面只 using 這個命名空間
    /// </summary>
    public class Storyboard
    {
    }
}
