/*
 * Holds the game options shared through App.GameSetting and stores them in the isolated-storage
 * file EasyGuess.txt as one JSON line whose values are all strings. ReadFromLocal starts from the
 * defaults (length 4, distinct digits, no limits) and replaces them with the parsed file when the
 * file exists. SaveSetting takes the settings page's string choices, updates the fields in place
 * and overwrites the file. The JObject constructor reads back NumberLength, playMode, GameTime and
 * guessCount and derives the two limit modes from the last two, so the saved timeMode and
 * guessMode keys are not read.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using Newtonsoft.Json.Linq;

namespace Guess_Number.app_code
{
    public class Setting
    {
        public int NumberLength;
        public GameMode playMode;
        public GuessMode guessMode;
        public TimeMode timeMode;
        public int GameTime;
        public int guessCount;

        public Setting()
        {
            NumberLength = 4;
            playMode = GameMode.onlyonce;
            timeMode = TimeMode.nolimit;
            GameTime = 0;
            guessMode = GuessMode.nolimit;
            guessCount = 0;
        }

        /// <summary>
        /// A value outside the matched cases leaves its field at the C# default: 0, or the first
        /// enum member, onlyonce or nolimit. The "0" that SaveSetting writes for no time limit
        /// falls there and still gives nolimit with GameTime 0.
        /// </summary>
        public Setting(JObject obj)
        {
            // The JObject indexer returns null for a missing key, so a file without one of these
            // keys throws here.
            NumberLength = Convert.ToInt32(obj["NumberLength"].ToString());
            switch (obj["playMode"].ToString())
            {
                case "onlyonce":
                    playMode = GameMode.onlyonce;
                    break;

                case "repeat":
                    playMode = GameMode.repeat;
                    break;
            }

            switch (obj["GameTime"].ToString())
            {
                case "N":
                    timeMode = TimeMode.nolimit;
                    GameTime = 0;
                    break;
                case "300":
                    timeMode = TimeMode.limit;
                    GameTime = 300;
                    break;
                case "600":
                    timeMode = TimeMode.limit;
                    GameTime = 600;
                    break;
                case "1200":
                    timeMode = TimeMode.limit;
                    GameTime = 1200;
                    break;
                case "3000":
                    timeMode = TimeMode.limit;
                    GameTime = 3000;
                    break;
            }

            switch (obj["guessCount"].ToString())
            {
                case "0":
                    guessMode = GuessMode.nolimit;
                    guessCount = 0;
                    break;
                case "10":
                    guessMode = GuessMode.limit;
                    guessCount = 10;
                    break;
                case "20":
                    guessMode = GuessMode.limit;
                    guessCount = 20;
                    break;
                case "30":
                    guessMode = GuessMode.limit;
                    guessCount = 30;
                    break;
                case "40":
                    guessMode = GuessMode.limit;
                    guessCount = 40;
                    break;
            }
        }

        /// <summary>
        /// 從本地讀取紀錄檔
        /// </summary>
        /// <returns></returns>
        public static Setting ReadFromLocal()
        {
            Setting setting = new Setting();

            IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication();
            if (file.FileExists("EasyGuess.txt"))
            {
                IsolatedStorageFileStream stream = file.OpenFile("EasyGuess.txt", FileMode.Open, FileAccess.Read);
                using (StreamReader reader = new StreamReader(stream))
                {
                    string txt = string.Empty;
                    // Each non-empty line is parsed in turn, so the last one wins. Reading stops
                    // at the first empty line or at end of file, where ReadLine returns null.
                    do
                    {
                        txt = reader.ReadLine();
                        if (!string.IsNullOrEmpty(txt))
                        {
                            setting = new Setting(JObject.Parse(txt));
                        }
                    } while (!string.IsNullOrEmpty(txt));
                }
            }

            return setting;
        }
        /// <summary>
        /// 將設定結果存檔
        /// </summary>
        /// <param name="NumberLength"></param>
        /// <param name="gameMode"></param>
        /// <param name="guessCount"></param>
        /// <param name="GameTime">若為N則為不限制，否則設定遊戲時間 </param>
        public void SaveSetting(string NumberLength, string gameMode , string guessCount, string GameTime)
        {
            this.NumberLength = Convert.ToInt32(NumberLength);
            // Any gameMode other than "Y" selects distinct digits.
            if (gameMode == "Y")
                playMode = GameMode.repeat;
            else
                playMode = GameMode.onlyonce;

            if (guessCount != "N")
            {
                guessMode = GuessMode.limit;
                this.guessCount = Convert.ToInt32(guessCount);
            }
            else
            {
                guessMode = GuessMode.nolimit;
                this.guessCount = 0;
            }

            if(GameTime =="N")
            {
                timeMode = TimeMode.nolimit;
                this.GameTime = 0;
            }
            else
            {
                timeMode = TimeMode.limit;
                this.GameTime = Convert.ToInt32(GameTime);
            }

            IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication();
            IsolatedStorageFileStream stream;
            if (file.FileExists("EasyGuess.txt"))
            {
                // FileMode.Create truncates the existing file, so the new JSON replaces the old
                // line completely.
                stream = file.OpenFile("EasyGuess.txt", FileMode.Create, FileAccess.Write);
            }
            else
            {
                stream = new IsolatedStorageFileStream("EasyGuess.txt", FileMode.CreateNew, FileAccess.Write, file);
            }

            using (StreamWriter writer = new StreamWriter(stream))
            {
                string json = string.Empty;
                json += "{";
                // Every value is written as a quoted string, matching the ToString comparisons in
                // the JObject constructor. The defaults give
                // {"NumberLength":"4","playMode":"onlyonce","timeMode":"nolimit","GameTime":"0","guessMode":"nolimit","guessCount":"0"}.
                json += "\""+"NumberLength"+"\"" + ":" + "\"" + this.NumberLength.ToString() +"\"";
                json += "," + "\"" + "playMode" + "\"" + ":" + "\""+ playMode.ToString() + "\"";
                json += "," + "\"" + "timeMode" + "\"" + ":" + "\""+ timeMode.ToString() + "\"";
                json += "," + "\"" + "GameTime" + "\"" + ":" + "\"" + this.GameTime.ToString() + "\"";
                json += "," + "\"" + "guessMode" + "\"" + ":" + "\"" + guessMode.ToString() + "\"";
                json += "," + "\"" + "guessCount" + "\"" + ":" + "\"" + this.guessCount.ToString() + "\"";
                json += "}";
                writer.Write(json);
                writer.Close();
            }
        }
    }
}
