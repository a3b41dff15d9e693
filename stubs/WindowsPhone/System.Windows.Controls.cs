// 替身：Windows Phone 8 SDK 的 System.Windows.Controls，只有 Guess_Number 用到的型別與成員
using System.Collections.Generic;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        /// <summary>
        /// A plain flag that is not passed down to children; Phone.Tap checks it, while on Windows
        /// Phone the control itself ignores input.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = string.Empty;
    }

    public class TextBox : Control
    {
        string text = string.Empty;

        public event TextChangedEventHandler TextChanged;

        /// <summary>
        /// 內容改變時觸發 TextChanged
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                if (text == value)
                    return;
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class StackPanel : Panel
    {
    }

    public class Page : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
    }
}
