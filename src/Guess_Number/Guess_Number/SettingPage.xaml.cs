/*
 * Lets the player choose number length, digit mode, guess limit and time limit through four
 * ListPickers. DataBind preselects each picker from the values stored in the file, mapping each
 * known value to a fixed index; a value outside a list leaves that picker's selection unchanged.
 * The app-bar button passes each selected item's DataContext text to App.GameSetting.SaveSetting,
 * which updates the shared setting and rewrites the stored file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Guess_Number.app_code;

namespace Guess_Number
{
    public partial class SettingPage : PhoneApplicationPage
    {
        public SettingPage()
        {
            InitializeComponent();
            DataBind();
        }

        private void DataBind()
        {
            Setting setting = Setting.ReadFromLocal();
            switch (setting.NumberLength)
            {
                case 4:
                    lb_NumberLength.SelectedIndex = 0;
                    break;
                case 5:
                    lb_NumberLength.SelectedIndex = 1;
                    break;
                case 6:
                    lb_NumberLength.SelectedIndex = 2;
                    break;
                case 7:
                    lb_NumberLength.SelectedIndex = 3;
                    break;
                case 8:
                    lb_NumberLength.SelectedIndex = 4;
                    break;
            }

            switch (setting.playMode)
            {
                case GameMode.onlyonce:
                    lb_GameMode.SelectedIndex = 0;
                    break;
                case GameMode.repeat:
                    lb_GameMode.SelectedIndex = 1;
                    break;
            }

            // A guess count of 0 means no limit and selects the first item.
            switch (setting.guessCount)
            {
                case 0:
                    lb_guessCount.SelectedIndex = 0;
                    break;
                case 10:
                    lb_guessCount.SelectedIndex = 1;
                    break;
                case 20:
                    lb_guessCount.SelectedIndex = 2;
                    break;
                case 30:
                    lb_guessCount.SelectedIndex = 3;
                    break;
                case 40:
                    lb_guessCount.SelectedIndex = 4;
                    break;
            }

            // GameTime is counted in tenths of a second, as MainPage's timer counts it, so 300 is
            // 30 seconds and 3000 is 5 minutes.
            switch (setting.GameTime)
            {
                case 0:
                    lb_GameTime.SelectedIndex = 0;
                    break;
                case 300:
                    lb_GameTime.SelectedIndex = 1;
                    break;
                case 600:
                    lb_GameTime.SelectedIndex = 2;
                    break;
                case 1200:
                    lb_GameTime.SelectedIndex = 3;
                    break;
                case 3000:
                    lb_GameTime.SelectedIndex = 4;
                    break;
            }
        }

        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            // SaveSetting treats "Y" for gameMode as repeat and "N" for guessCount or GameTime as
            // no limit, and parses any other count or time as an integer.
            string NumberLength = ((ListPickerItem)lb_NumberLength.SelectedItem).DataContext.ToString();
            string gameMode = ((ListPickerItem)lb_GameMode.SelectedItem).DataContext.ToString();
            string guessCount = ((ListPickerItem)lb_guessCount.SelectedItem).DataContext.ToString();
            string GameTime = ((ListPickerItem)lb_GameTime.SelectedItem).DataContext.ToString();
            // Updating the shared App.GameSetting instead of a new object lets MainPage pick up
            // the new limits on its next timer tick.
            App.GameSetting.SaveSetting(NumberLength, gameMode, guessCount, GameTime);
            MessageBox.Show("設定儲存成功!");
        }
    }
}
