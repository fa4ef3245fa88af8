/*
 * Parses one ffmpeg progress line of "key=value" pairs into time, speed, frame count and size.
 * Each field is parsed on its own, so a key missing from the line leaves only that field null.
 * Values may be attached to their key or separated from it by spaces, as ffmpeg pads numbers.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace MediaConfigComponents.Entities;

public class FfmpegProgressData
{
    /// <summary>
    /// Encoder time progress.
    /// </summary>
    public TimeSpan? Time { get; }
    /// <summary>
    /// Encode speed: 0.5 - slow; 1.0 - norm; 1.5 - fast.
    /// </summary>
    public string? Speed { get; }
    /// <summary>
    /// Encoded frames count. Skipping frame=, can be null.
    /// </summary>
    public int? Frame { get; }
    /// <summary>
    /// Encoded file's current size. Skipping size=, can be null.
    /// </summary>
    public (int? value, string? unit) Size { get; }

    public FfmpegProgressData(string data)
    {
        Time = ParseTime(data);
        Speed = ParseSpeed(data);
        Frame = ParseFrame(data);
        Size = ParseSize(data);
    }

    public FfmpegProgressData(TimeSpan time, string speed, int frame, (int? value, string? unit) size)
    {
        Time = time;
        Speed = speed;
        Frame = frame;
        Size = size;
    }

    TimeSpan? ParseTime(string source)
    {
        // The line needs a time of the form "00:00:04.00", which TimeSpan.Parse reads as hours,
        // minutes, seconds and fractional seconds.
        string pattern = @"time=(\d{2}:\d{2}:\d{2}.\d{2})";
        Match match = Regex.Match(source, pattern);
        if (match.Success)
        {
            return TimeSpan.Parse(match.Groups[1].Value);
        }

        return null;
    }

    string? ParseSpeed(string source)
    {
        return ParseAttribute(source, "speed");
    }

    int? ParseFrame(string source)
    {
        var value = ParseAttribute(source, "frame");
        return value is null
            ? null
            : ParseInt(value);
    }

    (int? value, string? unit) ParseSize(string source)
    {
        var value = ParseAttribute(source, "size");
        return value is null 
            ? (null, null)
            : (ExtractNumber(value), ExtractChars(value));
    }

    string? ParseAttribute(string source, string name)
    {
        // Only the first occurrence of the key is used, so "Lsize=" also satisfies a search for
        // "size=".
        var attributeIndex = source.IndexOf($"{name}=");
        if (attributeIndex == -1)
        {
            return null;
        }

        // A key that is the last token on the line gives its attached value, or null without one.
        var parts = source.Substring(attributeIndex).Split(' ');
        var value = parts[0].Trim();
        // For "speed=1.02x" the token is longer than "speed=", so "1.02x" is returned.
        if (value.Length > name.Length + 1)
        {
            return value.Substring(name.Length + 1);
        }

        // For "frame=  120" the first token is just "frame=", so the first non-empty later token,
        // "120", is returned.
        for (int i = 1; i < parts.Length; i++)
        {
            if (!string.IsNullOrEmpty(parts[i]))
            {
                return parts[i];
            }
        }

        return null;
    }

    int? ExtractNumber(string str)
    {
        // Digits, '.', '-' and whitespace are kept, so "1024kB" gives 1024. "1.5MB" keeps "1.5",
        // which int parsing rejects, giving null.
        var numericChars = str.ToArray().Where(c => IsNumeric(c));
        var digits = new string(numericChars.ToArray())
            .Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);

        if (digits != null)
        {
            return ParseInt(string.Join(string.Empty, digits));
        }

        return null;
    }

    string? ExtractChars(string str)
    {
        // The remaining characters form the unit, so "1024kB" gives "kB".
        var unitChars = str.ToArray().Where(c => !IsNumeric(c)); 
        var chars = new string(unitChars.ToArray())
            .Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);

        return string.Join(string.Empty, chars);
    }

    bool IsNumeric(char c)
    {
        return ((c >= '0' && c <= '9') || c == '.' || c == '-' || char.IsWhiteSpace(c));
    }

    public static int? ParseInt(string value)
    {
        // Negative or unparseable values give null rather than a number.
        return int.TryParse(value.Trim(), out int number) && number >= 0
            ? number
            : null;
    }
}
