/*
 * Runs one guess-the-number game at a time. It draws a secret string of digits under the shared
 * App.GameSetting, scores each guess as "xAyB" (A is a right digit in the right place, B is a
 * right digit elsewhere), and logs the guesses newest first. The first accepted guess starts a 100
 * ms DispatcherTimer whose ticks advance NowGameTime in tenths of a second and check the time and
 * guess limits. A win is detected in matchNumber, while a loss is detected only from a tick
 * through isGameOver; either one shows a message box and disables the guess button. Replay resets
 * all per-game state through GameIniSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Windows.Threading;

namespace Guess_Number
{
    public partial class MainPage : PhoneApplicationPage
    {

        /// <summary>
        /// 目前正確的、系統隨機產生的數字
        /// </summary>
        /// 
        private string RandomNumber;
        /// <summary>
        /// 紀錄上一次輸入的字
        /// </summary>
        private string pre_input;
        /// <summary>
        /// 記錄目前已經猜了幾次
        /// </summary>
        private int NowGuessCount ;
        /// <summary>
        /// 記錄目前已經過了幾次(+0.1秒)
        /// </summary>
        private int NowGameTime;
        /// <summary>
        /// 記錄遊戲是否已經結束(猜到或猜完或超過時間)
        /// </summary>
        private bool IsGameOver;
        /// <summary>
        /// 遊戲結束的時候，是贏了還輸了
        /// true->贏了
        /// false->輸了
        /// </summary>
        private bool IsWin;
        /// <summary>
        /// 亂數物件
        /// </summary>
        Random r;

        /// <summary>
        /// GameTimeStart creates a new timer on the first guess of each game; the field is null
        /// until then, which is why GameIniSetting checks it before stopping it.
        /// </summary>
        DispatcherTimer gameTimer;

        public MainPage()
        {
            InitializeComponent();

            AppIniSetting();
        }

        #region 遊戲初始化
        /// <summary>
        /// app層級的初始化
        /// </summary>
        private void AppIniSetting()
        {
            //亂數的種子使用系統時間，包含毫秒
            string seed = DateTime.Now.Millisecond.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Hour.ToString();
            // The seed joins the decimal digits of millisecond, second, minute and hour as text
            // rather than adding them: at 5:07:09.123 it is "123"+"9"+"7"+"5", which is 123975.
            r = new Random(Convert.ToInt32(seed));

            //遊戲相關設定
            GameIniSetting();

        }
        /// <summary>
        /// 一場遊戲的初始化
        /// </summary>
        private void GameIniSetting()
        {
            // Stopping the previous game's timer keeps its ticks from advancing or ending the new
            // game.
            if (gameTimer != null)
            {
                gameTimer.Stop();
            }
            IsGameOver = false;
            IsWin = false;
            pre_input = string.Empty;
            txt_inputNumber.Text = "請輸入";
            NowGameTime = 0;
            NowGuessCount = 0;

            GetRandomNumber();
            // Emptying LogStack also re-arms the timer, because btn_guess_Click starts the timer
            // whenever the log is empty.
            ClearLog();
            SetDisplay();

            btn_guess.IsEnabled = true;
        }

        private void SetDisplay()
        {
            txt_NumberLength.Text = "共" + App.GameSetting.NumberLength + "位數字";
            txt_guessTime.Text = "尚未開始";
            txt_guessCount.Text = "尚未嘗試";
        }

        /// <summary>
        /// 依照規則取得隨機數字
        /// </summary>
        private void GetRandomNumber()
        {
            RandomNumber = string.Empty;
            switch (App.GameSetting.playMode)
            {
                case GameMode.repeat:
                    // Each position is drawn independently from 0–9, so digits may repeat and the
                    // number may start with 0, as in "0474".
                    for (int i = 0; i < App.GameSetting.NumberLength; i++)
                    {
                        RandomNumber += r.Next(10).ToString();
                    }
                    break;
                case GameMode.onlyonce:
                    //利用長度10的陣列來模擬牌堆，利用隨機亂數來模擬洗牌
                    object[][] deck = new object[10][];

                    for (int i = 0; i < 10; i++)
                    {
                        deck[i] = new object[2];
                        deck[i][0] = Convert.ToString(i);
                        // Each digit 0–9 gets a random sort key from 0 to 999, and sorting by key
                        // shuffles the ten digits; OrderBy keeps tied keys in their original
                        // order.
                        deck[i][1] = r.Next(1000);
                    }
                    deck = deck.OrderBy(t => t[1]).ToArray();

                    // Taking the first NumberLength shuffled digits gives distinct digits, which
                    // needs NumberLength to be at most 10.
                    for (int i = 0; i < App.GameSetting.NumberLength; i++)
                    {
                        RandomNumber += deck[i][0].ToString();
                    }
                    break;
            }
        }

        #endregion

        #region 計算結果

        /// <summary>
        /// 判斷數字並傳回結果
        /// </summary>
        /// <param name="input">玩家輸入的數字</param>
        /// <returns>判斷後的結果</returns>
        private string matchNumber(string input)
        {
            // This assumes input is as long as RandomNumber; btn_guess_Click rejects other lengths
            // before calling here.
            string result = string.Empty;
            int A = 0;
            int B = 0;
            //已經算進 B 的輸入位置
            bool[] counted = new bool[input.Length];
            /*
             * 會有一種特殊情況:2A2B，也就是說這個數字相同，但都錯位
             * 例如正解答案為1234，而玩家輸入4231
             */
            for (int i = 0; i < RandomNumber.Length; i++)
            {
                if(RandomNumber[i] == input[i])
                {
                    A++;
                }
                else
                {
                    //B的計數，為一個簡單的分離式迴圈
                    //找出在正解答案中但不再相同位置上的字元
                    //已經對在位置上或已經算過的輸入字元不再算
                    for (int j = 0; j < input.Length; j++)
                    {
                        // An input position j counts toward B at most once, and only if it is not
                        // itself an A. For 1234 against 4231, i=0 finds '1' at j=3 and i=3 finds
                        // '4' at j=0, which gives 2A2B.
                        if(j != i && !counted[j] && RandomNumber[j] != input[j] && RandomNumber[i] == input[j])
                        {
                            B++;
                            counted[j] = true;
                            break;
                        }
                    }
                }
            }
            //如果全部都對了，就算做是贏
            if (A == RandomNumber.Length)
            {
                // A win ends the game here, and btn_guess_Click then stops the timer because
                // IsGameOver is set.
                IsWin = true;
                IsGameOver = true;
                showResult();
                btn_guess.IsEnabled = false;
            }
            result = A.ToString()+"A"+B.ToString()+"B";

            return result;
        }

        /// <summary>
        /// 判斷遊戲是否結束
        /// </summary>
        /// <returns></returns>
        private bool isGameOver()
        {
            bool result = false;
            // Both limits are read from App.GameSetting on every tick. A guess limit therefore
            // takes effect on the next tick, within 100 ms, and limits saved mid-game apply at
            // once.
            if (App.GameSetting.guessMode == GuessMode.limit && App.GameSetting.guessCount <= NowGuessCount)
            {
                result = true;
            }
            if (App.GameSetting.timeMode == TimeMode.limit && App.GameSetting.GameTime <= NowGameTime)
            {
                result = true;
            }
            // IsWin is still false on this path, so showResult reports a loss. A win has already
            // stopped the timer in btn_guess_Click before another tick can get here.
            if(result)
            {
                showResult();
                btn_guess.IsEnabled = false;
            }
            return result;
        }

        /// <summary>
        /// 判斷贏或輸
        /// </summary>
        private void showResult()
        {
            if (IsWin)
            {
                MessageBox.Show("遊戲結束，恭喜你贏了");
            }
            else
            {
                MessageBox.Show("遊戲結束，很遺憾你輸了");
            }
        }

        #endregion

        #region 倒計時控制
        /// <summary>
        /// 開始計時，與開啟Timer
        /// </summary>
        private void GameTimeStart()
        {
            gameTimer = new DispatcherTimer();
            // With a 100 ms interval NowGameTime counts tenths of a second, so a GameTime of 300
            // ends the game after 30 seconds.
            gameTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            gameTimer.Tick += new EventHandler(dt_Tick);
            gameTimer.Start();
        }
        
        /// <summary>
        /// 每0.1秒觸發事件
        /// 有三件事要作:
        /// 1. 增加時間 NowGameTime為0.1秒
        /// 2. 轉型成工整的 1:30:5 這種可讀形式
        /// 3. 檢查遊戲是否結束(Game Over)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dt_Tick(object sender, EventArgs e)
        {
            //增加時間 NowGameTime為0.1秒
            NowGameTime ++;
            //取得目前的時間
            int resttime = NowGameTime;
            //取得分鐘數
            int minSec = resttime / (10 * 60);

            // For NowGameTime 1234: 1234/600 gives 2 minutes, the 34 left give 3 seconds and 4
            // tenths, and the display shows "2:3:4" with no zero padding.
            resttime = resttime - (minSec * 10 * 60);
            //取得秒數
            int sec = resttime / (10);
            //取得剩餘時間 單位是十分之一秒
            resttime = resttime - (sec * 10);

            //轉換成可讀的方式
            int ms = resttime;

            txt_guessTime.Text = minSec.ToString() + ":" + sec.ToString() + ":" + ms.ToString();
            if (isGameOver())
            {
                GameTimeStop();
            }
        }

        /// <summary>
        /// 關閉Timer與計時
        /// </summary>
        private void GameTimeStop()
        {
            gameTimer.Stop();
        }

        #endregion

        #region Event Handler

        #region guess按鈕事件
        /// <summary>
        /// 猜數字後，按下guess按鈕時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_guess_Click(object sender, RoutedEventArgs e)
        {
            //輸入不符長度
            if (txt_inputNumber.Text.Length != RandomNumber.Length || txt_inputNumber.Text == "請輸入")
            {
                MessageBox.Show("輸入的長度不對!請重新確認");
                return;
            }
            //第一次猜測觸發計時，其他狀況都略過不處理
            if (LogStack.Children.Count == 0)
            {
                // The log is empty only before the first guess of a game, so the timer starts once
                // per game.
                GameTimeStart();
            }
            //猜數次數加1
            addGuessCount();

            //判斷你輸入的數字，並給予回饋
            string result = matchNumber(txt_inputNumber.Text);
            addLog(txt_inputNumber.Text, result);

            if (IsGameOver)
            {
                GameTimeStop();
            }

        }

        /// <summary>
        /// 猜數次數增加
        /// </summary>
        private void addGuessCount()
        {
            NowGuessCount++;
            txt_guessCount.Text = "已猜" + NowGuessCount +"次";
        }

        /// <summary>
        /// log新增
        /// </summary>
        /// <param name="input">玩家輸入的</param>
        /// <param name="result">回應的結果</param>
        private void addLog(string input, string result)
        {
            TextBlock txt = new TextBlock();
            txt.Text = input + "->" + result;
            // Inserting at index 0 puts the newest guess at the top of LogStack.
            LogStack.Children.Insert(0, txt);
        }
        /// <summary>
        /// 清空Log
        /// </summary>
        private void ClearLog()
        {
            LogStack.Children.Clear();
        }
        #endregion

        #region 輸入框事件處理
        /// <summary>
        /// 游標進入時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_inputNumber_GotFocus(object sender, RoutedEventArgs e)
        {
            // The placeholder text stands for an empty box, and btn_guess_Click also rejects it as
            // a guess.
            if (txt_inputNumber.Text == "請輸入")
            {
                txt_inputNumber.Text = string.Empty;
            }
        }
        /// <summary>
        /// 游標離開時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_inputNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            //輸入框為空值時，回復為"請輸入"
            if (string.IsNullOrEmpty(txt_inputNumber.Text))
            {
                txt_inputNumber.Text = "請輸入";
            }
        }
        /// <summary>
        /// 內容改變時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_inputNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            //超過長度了
            if (txt_inputNumber.Text.Length > RandomNumber?.Length)
            {
                // Setting the text back to pre_input undoes the keystroke that made it too long.
                // While RandomNumber is still null, the lifted comparison with ?. is false, so
                // nothing is reverted.
                MessageBox.Show("輸入超過長度，目前僅能輸入" + RandomNumber.Length + "位數字");
                txt_inputNumber.Text = pre_input;
            }
            switch (App.GameSetting.playMode)
            {
                //輸入的數字不能重覆
                case GameMode.onlyonce:
                    // The check is skipped while pre_input is empty, so the first character typed
                    // into an empty box is not checked; a single character cannot repeat anyway.
                    if (!string.IsNullOrEmpty(pre_input))
                    {
                        string check = txt_inputNumber.Text;
                        char[] data = check.ToArray();
                        // 1234567->7
                        if (check.Length > 1)
                        {
                            foreach (char ch in data)
                            {
                                // Only the last character is compared with the rest, which catches
                                // a digit typed at the end that repeats an earlier one. The
                                // foreach repeats that same test, and break leaves after the first
                                // hit.
                                IEnumerable<char> count = data.Where(c => c == data.Last());
                                if (count.Count() > 1)
                                {
                                    MessageBox.Show("一個數字只能輸入一次歐!");
                                    txt_inputNumber.Text = pre_input;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                //輸入的數字可以重覆
                case GameMode.repeat:
                    break;
            }
            
            // This is set after any revert, so the next keystroke is compared with the last
            // accepted text.
            pre_input = txt_inputNumber.Text;
        }
        #endregion

        #region AppBar按下事件
        private void ApplicationBarIconButton_Click_Setting(object sender,EventArgs e)
        {
            // SettingPage saves into App.GameSetting. The current secret number and its length
            // stay until Replay, but the limits apply from the next tick.
            NavigationService.Navigate(new Uri("/SettingPage.xaml", UriKind.Relative));
        }
        private void ApplicationBarIconButton_Click_Replay(object sender, EventArgs e)
        {
            // Replay discards the current game and draws a new number from the current
            // App.GameSetting.
            GameIniSetting();
        }
        #endregion

        #endregion

    }
}
