// 替身：Windows Phone 8 SDK 的 System.Windows.Navigation，只有 Guess_Number 用到的型別與成員
using Microsoft.Phone.Controls;

namespace System.Windows.Navigation
{
    /// <summary>
    /// 頁面的導覽，交給所在的 frame
    /// </summary>
    public class NavigationService
    {
        readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            // Completes before returning, unlike Windows Phone, where navigation is asynchronous.
            return frame.Navigate(source);
        }

        public void GoBack()
        {
            frame.GoBack();
        }
    }

    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);
}
