// 替身：手機本身。啟動 App、開啟 manifest 的起始頁，在主控台上顯示畫面並接受點按與按鍵
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    public class Phone
    {
        /// <summary>
        /// 手機的畫面，MessageBox 也印在這裡
        /// </summary>
        internal static TextWriter Screen = Console.Out;
        readonly Application app;
        readonly PhoneApplicationFrame frame;
        UIElement focus;

        /// <summary>
        /// 點下 App 的磚：Launching，然後開啟 WMAppManifest.xml 的 DefaultTask 頁面
        /// activated 時是墓碑化後回到 App：新的行程只有 Activated
        /// </summary>
        public Phone(Application app, TextWriter screen, bool activated = false)
        {
            Screen = screen;
            DispatcherTimer.Running.Clear();
            this.app = app;
            frame = PhoneApplicationFrame.Last;
            if (activated)
                PhoneApplicationService.Current.OnActivated();
            else
                PhoneApplicationService.Current.OnLaunching();
            var task = Application.Resource(app.GetType().Assembly, "WMAppManifest.xml").Descendants().First(e => e.Name.LocalName == "DefaultTask");
            frame.Navigate(new Uri("/" + task.Attribute("NavigationPage").Value, UriKind.Relative));
            Print();
        }

        public PhoneApplicationPage Page => (PhoneApplicationPage)frame.Content;

        /// <summary>
        /// 由 App.xaml 產生的 Main 呼叫：一行一個指令，直到返回離開或輸入結束
        /// </summary>
        public static void Run(Application app)
        {
            var phone = new Phone(app, Console.Out);
            do
            {
                Task<string> line = Task.Run(Console.In.ReadLine);
                phone.Idle(line);
                if (!phone.Do(line.Result))
                    return;
            } while (true);
        }

        /// <summary>
        /// 等待一段時間，期間 Timer 照常觸發
        /// </summary>
        public void Wait(TimeSpan span)
        {
            Idle(Task.Delay(span));
        }

        void Idle(Task until)
        {
            while (!until.Wait(DispatcherTimer.UntilNext()))
                DispatcherTimer.TickDue();
        }

        /// <summary>
        /// 執行一個指令並印出畫面；App 結束時傳回 false
        /// </summary>
        public bool Do(string command)
        {
            //輸入結束時，和在第一頁按返回一樣離開
            if (command == null)
                return Close();
            string[] words = command.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1] : string.Empty;
            TextBox box = focus is TextBox b && Page.FindName(b.Name) == b ? b : null;
            try
            {
                switch (words[0])
                {
                    case "tap":
                        Tap(arg);
                        break;
                    case "type":
                        foreach (char ch in arg)
                            if (box != null)
                                box.Text += ch;
                        break;
                    case "clear":
                        if (box != null)
                            box.Text = string.Empty;
                        break;
                    case "pick":
                        string[] pick = arg.Split(' ');
                        ((ListPicker)Page.FindName(pick[0])).SelectedIndex = int.Parse(pick[1]);
                        break;
                    case "back":
                        if (!frame.CanGoBack)
                            return Close();
                        frame.GoBack();
                        break;
                    default:
                        Screen.WriteLine("指令：tap 名稱或按鈕文字、type 文字、clear、pick 名稱 序號、back");
                        return true;
                }
            }
            catch (Exception ex)
            {
                app.OnUnhandledException(ex);
                // Rethrown whatever the handlers do; on Windows Phone a handler can set Handled to
                // keep the app running, but these event args have no Handled.
                throw;
            }
            Print();
            return true;
        }

        void Tap(string name)
        {
            if (Page.FindName(name) is Control control)
            {
                if (!control.IsEnabled)
                    return;
                if (focus != control)
                {
                    (focus as FrameworkElement)?.OnFocus(false);
                    focus = control;
                    control.OnFocus(true);
                }
                (control as Button)?.OnClick();
            }
            else
                Page.ApplicationBar?.Buttons.FirstOrDefault(b => b.Text == name)?.OnClick();
        }

        bool Close()
        {
            PhoneApplicationService.Current.OnClosing();
            return false;
        }

        void Print()
        {
            Show(app.RootVisual);
        }

        static void Show(object element)
        {
            switch (element)
            {
                case PhoneApplicationPage page:
                    Screen.WriteLine("==== " + page.GetType().Name + " ====");
                    Show(page.Content);
                    if (page.ApplicationBar != null)
                        Screen.WriteLine(string.Concat(page.ApplicationBar.Buttons.Select(b => "〔" + b.Text + "〕")));
                    break;
                case TextBlock text:
                    Screen.WriteLine(text.Text);
                    break;
                case TextBox box:
                    Screen.WriteLine("[" + box.Text + "]");
                    break;
                case Button button:
                    Screen.WriteLine("(" + button.Content + ")" + (button.IsEnabled ? string.Empty : " 停用"));
                    break;
                case ListPicker picker:
                    Screen.WriteLine(picker.Header + "：" + (picker.SelectedItem as ContentControl)?.Content);
                    break;
                case Panel panel:
                    foreach (UIElement child in panel.Children)
                        Show(child);
                    break;
                case ContentControl control:
                    Show(control.Content);
                    break;
            }
        }
    }
}
