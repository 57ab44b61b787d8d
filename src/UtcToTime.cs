/*
 * Builds readable duration strings from counts of minutes or seconds, using localised unit words,
 * and converts between DateTime and Unix seconds. TimeReverse combines the two: it turns a pair of
 * timestamps into an elapsed-seconds string and appends the localised word for "ago", or returns
 * the word for "now" when the gap is negative.
 */
using UnityEngine;
using System;


// Собирает строку, из времени
public class UtcToTime
{
    // Минуты
    public static string Minute(int value, bool _short = false)
    {
        string result = string.Empty;
        // Later branches overwrite earlier ones. For 90 the hour branch gives 1h 30m. For 1500 the
        // day branch gives days 1, hours (1500-1440)/60 = 1 and minutes 1500-25*60 = 0. Exactly
        // 1440 stays in the hour form as 24h 0m, and negative values take this first branch.
        if (value < 60)
        {
            result = value.ToString() + LocalizationManager.GetWord("m");
            return result;
        }
        if(value >= 60)
        {
            int hours = value / 60;
            int minutes = value - hours * 60;
            if(!_short)
            result = hours + LocalizationManager.GetWord("h") + " " + minutes + LocalizationManager.GetWord("m");
            else
            result = hours + LocalizationManager.GetWord("h");
        }
        if(value > 1440)
        {
            int days = value / 1440;
            int hours = (value- days*1440)/60;
            int minutes = value - (value / 60) * 60;
            if (!_short)
                result = days + LocalizationManager.GetWord("d") + " " + hours + LocalizationManager.GetWord("h") + " " + minutes + LocalizationManager.GetWord("m");
            else
                 result = days + LocalizationManager.GetWord("d") + " " + hours + LocalizationManager.GetWord("h");
        }
        return result;
    }
    // Секунды
    public static string Seconds(int _value, bool _short = false)
    {
        string result = string.Empty;
        // Trace for 3725: minute is 62, so the hour branch gives hours 1, minutes 2 and seconds 5,
        // which reads 1h 2m 5s. The day branch tests minutes, so it needs more than 86400 seconds;
        // a negative value only matches the first branch.
        int minute = _value / 60;
        if (_value < 60)  result = _value + LocalizationManager.GetWord("s");
        if (minute < 60 && _value >= 60)
        {
            int seconds = _value - (minute * 60);
            result = minute + LocalizationManager.GetWord("m") +" "+ seconds + LocalizationManager.GetWord("s");
        }
        if(minute >= 60)
        {
            int hours = minute / 60;
            int seconds = _value - (minute*60);
            int minutes = minute - (hours*60);
            if (!_short)
                result = hours + LocalizationManager.GetWord("h") + " " + minutes + LocalizationManager.GetWord("m")+" "+seconds+LocalizationManager.GetWord("s");
            else
                 result = hours + LocalizationManager.GetWord("h") + " " + minutes + LocalizationManager.GetWord("m");
        }
        if (minute > 1440)
        {
            int days = minute / 1440;
            int hours = (minute - days * 1440)/60;
            int minutes = minute - (minute / 60) * 60;
            int seconds = _value - (minute * 60);
            if (!_short)
                result = days + LocalizationManager.GetWord("d") + " " + hours + LocalizationManager.GetWord("h") + " " + minutes + LocalizationManager.GetWord("m")+ " " + seconds + LocalizationManager.GetWord("s");
            else
                result = days + LocalizationManager.GetWord("d") + " " + hours + LocalizationManager.GetWord("h");
        }
        
        return result;
    }



    // Конвертирует в timestamp
    public static double Timestamp(DateTime date)
    {
        DateTime minDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Math.Floor drops fractional seconds, so dates before 1970 round down to more negative
        // values.
        return Math.Floor((date.ToUniversalTime() - minDate).TotalSeconds);
    }
    // Конвертирует в дату
    public static DateTime ToDate(double timestamp)
    {
        // Returns a UTC DateTime, and any fraction of the timestamp is kept by AddSeconds.
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timestamp);
    }

    // Время убывает, от настоящего времени
    public static string TimeReverse(double _time, double currentTime)
    {
        string result = string.Empty;
        DateTime date = ToDate(_time);
        DateTime dateCt = ToDate(currentTime);
        // The elapsed time is currentTime minus _time, truncated to whole seconds; a _time in the
        // future gives a negative count, and the '-' in the formatted text switches the result to
        // the word for "now".
        TimeSpan time = dateCt.Subtract(date);
        result = Seconds((int)time.TotalSeconds,false);
        for(int i =0; i<result.Length;i++)
        {
            if (result[i] == '-') result = LocalizationManager.GetWord("Chat_now");
        }
        if (result == LocalizationManager.GetWord("Chat_now")) return LocalizationManager.GetWord("Chat_now");
        else
        return result + "   " + LocalizationManager.GetWord("Chat_ago");
    }           
}
