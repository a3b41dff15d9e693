namespace Guess_Number
{
    /// <summary>
    /// 數字重覆還是不重覆
    /// onlyonce表示只能出現一次
    /// repeat表是重複
    /// </summary>
    public enum GameMode { onlyonce, repeat }
    /// <summary>
    /// 是否有限制時間
    /// </summary>
    public enum TimeMode { nolimit, limit }
    /// <summary>
    /// 是否有限制猜測次數
    /// </summary>
    public enum GuessMode { nolimit, limit }
}
