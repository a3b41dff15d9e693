// 替身：Windows Phone 8 SDK 與 Toolkit 的 Microsoft.Phone.Controls，只有 Guess_Number 用到的型別與成員
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public ApplicationBar ApplicationBar { get; set; }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        /// <summary>
        /// 最後建立的 frame，手機由它開啟起始頁
        /// </summary>
        internal static PhoneApplicationFrame Last;
        readonly Stack<object> backStack = new Stack<object>();
        readonly NavigationService service;

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public PhoneApplicationFrame()
        {
            service = new NavigationService(this);
            Last = this;
        }

        internal bool CanGoBack => backStack.Count > 0;

        /// <summary>
        /// 建立 xaml 的 x:Class 所指的頁面，離開的頁面留在返回堆疊
        /// </summary>
        public bool Navigate(Uri source)
        {
            Assembly assembly = Application.Current.GetType().Assembly;
            XDocument xaml = Application.Resource(assembly, source.OriginalString.TrimStart('/'));
            if (xaml == null)
            {
                // Raised only when no embedded XAML has that name, with empty event args, unlike
                // Windows Phone, whose NavigationFailedEventArgs carry the Uri and Exception.
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return false;
            }
            string pageClass = xaml.Root.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml")).Value;
            object page = Activator.CreateInstance(assembly.GetType(pageClass));
            if (Content != null)
                backStack.Push(Content);
            Show((Page)page);
            return true;
        }

        public void GoBack()
        {
            Show((Page)backStack.Pop());
        }

        void Show(Page page)
        {
            page.NavigationService = service;
            Content = page;
            Navigated?.Invoke(this, new NavigationEventArgs());
        }
    }

    public class ListPicker : Control
    {
        public object Header { get; set; }
        public List<object> Items { get; } = new List<object>();
        public int SelectedIndex { get; set; }
        public object SelectedItem => SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : null;
    }

    public class ListPickerItem : ContentControl
    {
    }
}
