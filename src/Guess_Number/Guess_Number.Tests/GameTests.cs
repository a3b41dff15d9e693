/*
 * Drives the Guess_Number app through the Phone stub the way a player would. Each test deletes the
 * saved settings file EasyGuess.txt, builds a fresh App and Phone, and sends text commands. It
 * then checks controls found by their XAML name and the text written to screen. The secret is read
 * and overwritten by reflection on MainPage's private RandomNumber field, so each guess has a
 * known answer. Phone.Wait lets DispatcherTimer ticks run, so the game clock can be checked. Tests
 * share App.GameSetting, the settings file and Phone.Screen, which is why the assembly turns off
 * parallel runs.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using Guess_Number.app_code;
using Microsoft.Phone.Controls;
using Newtonsoft.Json.Linq;
using WindowsPhone;
using Xunit;

//App 一個行程只有一個，設定檔也共用，所以不平行執行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Guess_Number.Tests
{
    /// <summary>
    /// 每個測試都像玩家一樣：手機啟動 App，再點按與輸入
    /// </summary>
    public class GameTests : IDisposable
    {
        /// <summary>
        /// Looked up once for all tests; if MainPage has no such private instance field, GetField
        /// gives null and every use of Secret throws NullReferenceException.
        /// </summary>
        static readonly FieldInfo randomNumber = typeof(MainPage).GetField("RandomNumber", BindingFlags.NonPublic | BindingFlags.Instance);
        /// <summary>
        /// Collects everything printed during one test, MessageBox text included, so a Contains
        /// check searches the whole history and also matches a message from an earlier step.
        /// </summary>
        readonly StringWriter screen = new StringWriter();
        Phone phone;

        public GameTests()
        {
            // The Phone launches the app with no saved file, and
            // StartOpensMainPageWithTheSavedSettings expects a length of 4 in that case.
            DeleteSetting();
            phone = new Phone(new App(), screen);
        }

        public void Dispose()
        {
            DeleteSetting();
        }

        static void DeleteSetting()
        {
            IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication();
            if (file.FileExists("EasyGuess.txt"))
                file.DeleteFile("EasyGuess.txt");
        }

        string Text(string name)
        {
            object element = phone.Page.FindName(name);
            return element is TextBox box ? box.Text : ((TextBlock)element).Text;
        }

        bool GuessEnabled => ((Button)phone.Page.FindName("btn_guess")).IsEnabled;

        string[] Log => ((StackPanel)phone.Page.FindName("LogStack")).Children.Cast<TextBlock>().Select(t => t.Text).ToArray();

        string Secret
        {
            // Replay and 重玩 pick a new secret, so tests set this after them.
            get { return (string)randomNumber.GetValue(phone.Page); }
            set { randomNumber.SetValue(phone.Page, value); }
        }

        void Guess(string number)
        {
            // Tapping focuses the box, which clears the 請輸入 placeholder; clear drops earlier
            // input, and type adds one character at a time, so the app checks each one.
            phone.Do("tap txt_inputNumber");
            phone.Do("clear");
            phone.Do("type " + number);
            phone.Do("tap btn_guess");
        }

        /// <summary>
        /// 改設定後重玩，讓新的一局照設定進行
        /// </summary>
        void Replay(string numberLength, string gameMode, string guessCount, string gameTime)
        {
            App.GameSetting.SaveSetting(numberLength, gameMode, guessCount, gameTime);
            // Phone.Tap looks for a control with this name first and otherwise taps the
            // application bar button whose text matches.
            phone.Do("tap 重玩");
        }

        /// <summary>
        /// 遊戲結束：顯示訊息、Guess 停用、時鐘停止
        /// </summary>
        void AssertGameOver(string message)
        {
            Assert.Contains(message, screen.ToString());
            Assert.False(GuessEnabled);
            string time = Text("txt_guessTime");
            // The clock text is read before and after a 300 ms wait in which due timer ticks run;
            // equal text means it did not move.
            phone.Wait(TimeSpan.FromMilliseconds(300));
            Assert.Equal(time, Text("txt_guessTime"));
        }

        [Fact]
        public void StartOpensMainPageWithTheSavedSettings()
        {
            Assert.IsType<MainPage>(phone.Page);
            Assert.Equal(4, App.GameSetting.NumberLength);
            Assert.Equal("共4位數字", Text("txt_NumberLength"));
            Assert.Equal("尚未開始", Text("txt_guessTime"));
            Assert.Equal("尚未嘗試", Text("txt_guessCount"));
            Assert.Equal("請輸入", Text("txt_inputNumber"));

            //墓碑化後回到 App：新的行程只跑 Activated，不跑 Launching
            App.GameSetting = null;
            // With activated true only Activated is raised, so 共4位數字 shows that this path alone
            // restores the setting cleared above.
            phone = new Phone(new App(), screen, activated: true);
            Assert.Equal("共4位數字", Text("txt_NumberLength"));
        }

        [Fact]
        public void InputClearsThePlaceholderAndUndoesWhatBreaksTheRules()
        {
            phone.Do("tap txt_inputNumber");
            Assert.Equal(string.Empty, Text("txt_inputNumber"));
            // Tapping the button moves focus off the box, raising its LostFocus, and the empty box
            // gets its placeholder back.
            phone.Do("tap btn_guess");
            Assert.Equal("請輸入", Text("txt_inputNumber"));

            phone.Do("tap txt_inputNumber");
            phone.Do("type 12345");
            // Only the fifth character, which would exceed the length of 4, is undone; likewise
            // 121 below loses its repeated 1.
            Assert.Equal("1234", Text("txt_inputNumber"));
            Assert.Contains("輸入超過長度，目前僅能輸入4位數字", screen.ToString());

            phone.Do("clear");
            phone.Do("type 121");
            Assert.Equal("12", Text("txt_inputNumber"));
            Assert.Contains("一個數字只能輸入一次歐!", screen.ToString());
        }

        [Fact]
        public void RepeatedDigitsStayWhenRepeatsAreOn()
        {
            Replay("4", "Y", "N", "N");
            phone.Do("tap txt_inputNumber");
            phone.Do("type 1121");
            Assert.Equal("1121", Text("txt_inputNumber"));
            Assert.DoesNotContain("一個數字只能輸入一次歐!", screen.ToString());

            //已在對的位置上的數字不再算 B，每個猜的數字也只算一次
            Secret = "1123";
            // Against 1123, 3111 has one A at the second place; the 3 and one 1 are misplaced,
            // giving 2B, and the last 1 finds no unmatched 1 left.
            Guess("3111");
            Assert.Equal("3111->1A2B", Log[0]);
        }

        [Fact]
        public void GuessCountsAndLogsUntilTheGameIsWon()
        {
            Secret = "1234";
            phone.Do("tap btn_guess");
            // Neither the placeholder tap above nor this three-digit guess is counted or logged.
            Guess("123");
            Assert.Contains("輸入的長度不對!請重新確認", screen.ToString());
            Assert.Equal("尚未嘗試", Text("txt_guessCount"));
            Assert.Empty(Log);

            Guess("5612");
            Assert.Equal("已猜1次", Text("txt_guessCount"));
            // 5612 against 1234: nothing in place, 1 and 2 appear elsewhere, so 0A2B.
            Assert.Equal("5612->0A2B", Log[0]);
            phone.Wait(TimeSpan.FromMilliseconds(350));
            Assert.Matches(@"^0:0:[1-9]$", Text("txt_guessTime"));

            Guess("1234");
            Assert.Equal(new[] { "1234->4A0B", "5612->0A2B" }, Log);
            AssertGameOver("遊戲結束，恭喜你贏了");
        }

        [Fact]
        public void MatchCountsRightPlacesAsAAndMisplacedDigitsAsB()
        {
            Secret = "1234";
            Guess("4231");
            Guess("4321");
            Guess("5678");
            Guess("1235");
            // 4231 against 1234 has 2 and 3 in place and 4 and 1 misplaced, so 2A2B; the log lists
            // newest first.
            Assert.Equal(new[] { "1235->3A0B", "5678->0A0B", "4321->0A4B", "4231->2A2B" }, Log);
        }

        [Fact]
        public void ReachingTheGuessLimitLosesTheGame()
        {
            Replay("4", "N", "10", "N");
            Secret = "1234";
            for (int i = 0; i < 10; i++)
                Guess("5678");
            phone.Wait(TimeSpan.FromMilliseconds(250));
            AssertGameOver("遊戲結束，很遺憾你輸了");
        }

        [Fact]
        public void PassingTheTimeLimitLosesTheGame()
        {
            Replay("4", "N", "N", "3");
            Guess("5678");
            phone.Wait(TimeSpan.FromMilliseconds(700));
            AssertGameOver("遊戲結束，很遺憾你輸了");
            // The clock stops at the limit of 3 instead of running past it.
            Assert.Equal("0:0:3", Text("txt_guessTime"));
        }

        [Fact]
        public void ReplayStartsANewGameUnderTheCurrentSettings()
        {
            Secret = "1234";
            Guess("1234");
            Replay("5", "N", "N", "N");
            Assert.Equal("共5位數字", Text("txt_NumberLength"));
            Assert.Equal("尚未嘗試", Text("txt_guessCount"));
            Assert.Equal("尚未開始", Text("txt_guessTime"));
            Assert.Equal("請輸入", Text("txt_inputNumber"));
            Assert.Empty(Log);
            Assert.True(GuessEnabled);
            // The new secret follows the new length of 5, not the 4 of the game just won.
            Assert.Equal(5, Secret.Length);
        }

        [Fact]
        public void SecretNeverRepeatsADigitWhenRepeatsAreOff()
        {
            Replay("8", "N", "N", "N");
            for (int i = 0; i < 30; i++)
            {
                phone.Do("tap 重玩");
                Assert.Equal(8, Secret.Distinct().Count());
            }
        }

        [Fact]
        public void SettingsPageShowsTheSavedSettingsAndBackReturnsToTheGame()
        {
            // Saved without 重玩, so the running game still takes the four-digit guess below while
            // the settings page shows 6.
            new Setting().SaveSetting("6", "Y", "20", "600");
            Guess("1234");
            MainPage game = (MainPage)phone.Page;

            phone.Do("tap 設定");
            Assert.IsType<SettingPage>(phone.Page);
            // Index 2 of lb_NumberLength stands for 6 here, as index 4 gives 8 in
            // SavedSettingsTakeEffectAtOnceAndAtTheNextStart.
            Assert.Equal(new[] { 2, 1, 2, 2 }, new[] { "lb_NumberLength", "lb_GameMode", "lb_guessCount", "lb_GameTime" }.Select(name => ((ListPicker)phone.Page.FindName(name)).SelectedIndex));

            phone.Do("back");
            // Back pops the frame's back stack, so the same MainPage returns with its one log
            // entry.
            Assert.Same(game, phone.Page);
            Assert.Single(Log);
        }

        [Fact]
        public void SavedSettingsTakeEffectAtOnceAndAtTheNextStart()
        {
            phone.Do("tap 設定");
            phone.Do("pick lb_NumberLength 4");
            phone.Do("pick lb_GameMode 1");
            phone.Do("pick lb_guessCount 3");
            phone.Do("pick lb_GameTime 1");
            phone.Do("tap 儲存");
            Assert.Contains("設定儲存成功!", screen.ToString());
            phone.Do("back");
            //重玩之前，這一局仍照它的長度
            Secret = "1234";
            Guess("1234");
            Assert.Equal("1234->4A0B", Log[0]);
            phone.Do("tap 重玩");
            Assert.Equal("共8位數字", Text("txt_NumberLength"));

            using (var reader = new StreamReader(IsolatedStorageFile.GetUserStoreForApplication().OpenFile("EasyGuess.txt", FileMode.Open)))
                Assert.Equal("repeat", (string)JObject.Parse(reader.ReadToEnd())["playMode"]);

            // A new Phone without deleting the file launches again and reads the saved settings.
            phone = new Phone(new App(), screen);
            Assert.Equal("共8位數字", Text("txt_NumberLength"));
            Assert.Equal((GameMode.repeat, GuessMode.limit, 30, TimeMode.limit, 300), (App.GameSetting.playMode, App.GameSetting.guessMode, App.GameSetting.guessCount, App.GameSetting.timeMode, App.GameSetting.GameTime));
        }

        [Fact]
        public void SaveThenReadGivesBackEveryFieldWithNMeaningNoLimit()
        {
            new Setting().SaveSetting("7", "Y", "40", "3000");
            // The second save replaces the first, and N reads back as the nolimit modes with a
            // count and time of 0.
            new Setting().SaveSetting("5", "N", "N", "N");
            Setting setting = Setting.ReadFromLocal();
            Assert.Equal((5, GameMode.onlyonce, GuessMode.nolimit, 0, TimeMode.nolimit, 0), (setting.NumberLength, setting.playMode, setting.guessMode, setting.guessCount, setting.timeMode, setting.GameTime));
        }
    }
}
