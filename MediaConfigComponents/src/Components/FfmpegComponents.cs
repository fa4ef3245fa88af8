/*
 * Builds pieces of ffmpeg command-line arguments and parses ffmpeg's text listings of formats and
 * codecs into ContainerData and CodecData entries. Each argument builder returns text that starts
 * with a space, so callers can join the pieces directly. Both parsers split the output into lines
 * and skip header rows up to a separator line. They then read each later row as flag letters, an
 * id and a description, and throw when no separator line is found.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MediaConfigComponents.Entities;

namespace MediaConfigComponents.Components;

public class FfmpegComponents
{
    /// <summary>
    /// Adds one map per stream in list order: streams with indexes 0 and 2 give " -map 0:0 -map
    /// 0:2". An empty list gives an empty string.
    /// </summary>
    public static string GenerateStreamSelector(List<MediaStreamData> streams)
    {
        string selector = string.Empty;
        foreach (var stream in streams)
        {
            selector += GenerateStreamSelector(stream.Index);
        }

        return selector;
    }

    public static string GenerateStreamSelector(int streamIndex) 
    {
        // "0:N" selects stream N of the first input.
        return $" -map 0:{streamIndex}";
    }

    /// <summary>
    /// For "ac3" a fixed 640k audio bitrate is appended. Any other format is passed through after a
    /// space, so "aac" gives " aac".
    /// </summary>
    public static string GenerateConvertion(string format)
    {
        string selector = string.Empty;
        if (format == "ac3")
        {
            selector += " ac3 -b:a 640k";
        }
        else
        {
            selector += $" {format}";
        }

        return selector;
    }

    public static List<ContainerData> ParseContainers(string str)
    {
        // Splitting on CRLF, CR and LF lets output from any platform parse the same way.
        var lines = Regex.Split(str, "\r\n|\r|\n");
        var separatorLine = 0;
        // Only the first line containing " --" counts as the separator. If no line contains it,
        // the method throws.
        while (!lines[separatorLine].Contains(" --"))
        {
            separatorLine++;
            if (separatorLine == lines.Length)
            {
                throw new ApplicationException("Failed to read containers data.");
            }
        }

        var result = new List<ContainerData>();
        for (var i = separatorLine + 1; i < lines.Length; i++)
        {
            var line = lines[i];
            if (!String.IsNullOrEmpty(line))
            {
                // The flags take the first three characters, and the name starts at the fifth. For
                // " DE matroska   Matroska" the flags are "DE" and the rest is "matroska
                // Matroska". A non-empty row shorter than four characters throws here.
                var index = 3;
                var flags = line.Substring(0, index).Trim();
                // The added space ends the name of a row that has no description (" D  libcdio"),
                // which then gets an empty one.
                line = line.Substring(index + 1).Trim() + " ";

                index = line.IndexOf(' ');
                var container = line.Substring(0, index).Trim();
                line = line.Substring(index + 1).Trim();

                var description = line.Trim();

                // D and E count wherever they appear among the flags.
                var decoding = ParseContainerDecoding(flags);
                var encoding = ParseContainerEncoding(flags);

                result.Add(new ContainerData(container, description, decoding, encoding));
            }
        }

        return result;
    }

    static bool ParseContainerDecoding(string flags)
    {
        return flags.Contains('D');
    }

    static bool ParseContainerEncoding(string flags)
    {
        return flags.Contains('E');
    }

    public static List<CodecData> ParseCodecs(string str)
    {
        var lines = Regex.Split(str, "\r\n|\r|\n");
        var separatorLine = 0;
        // The codec separator must match " -------" exactly, spaces included.
        while (lines[separatorLine] != " -------")
        {
            separatorLine++;
            if (separatorLine == lines.Length)
            {
                throw new ApplicationException("Failed to read codecs data.");
            }
        }

        var result = new List<CodecData>();
        for (var i = separatorLine + 1; i < lines.Length; i++)
        {
            // Rows are trimmed, so the flags are the first token. For "DEV.L. h264 H.264 video"
            // the codec is "h264". A row whose codec has no description after it throws at the
            // second IndexOf.
            var line = lines[i].Trim();
            if (!String.IsNullOrEmpty(line))
            {
                var index = line.IndexOf(' ');
                var flags = line.Substring(0, index).Trim();
                line = line.Substring(index + 1).Trim();

                index = line.IndexOf(' ');
                var codec = line.Substring(0, index).Trim();
                line = line.Substring(index + 1).Trim();

                var description = line.Trim();

                var type = ParseCodecType(flags);
                var decoding = ParseCodecDecoding(flags);
                var encoding = ParseCodecEncoding(flags);

                result.Add(new CodecData(type, codec, description, decoding, encoding));
            }
        }

        return result;
    }

    static MediaType ParseCodecType(string flags)
    {
        // The third flag character gives the media type. Any letter other than V, A or S maps to
        // Mjpeg. Flags shorter than three characters throw.
        var str = flags.Substring(2, 1);
        if (str == "V")
        {
            return MediaType.Video;
        }
        if (str == "A")
        {
            return MediaType.Audio;
        }
        if (str == "S")
        {
            return MediaType.Subtitle;
        }
        else
        {
            return MediaType.Mjpeg;
        }
    }

    static bool ParseCodecDecoding(string flags)
    {
        // Codec flags are positional: 'D' at position 0 means decoding and 'E' at position 1 means
        // encoding.
        return flags.Substring(0, 1) == "D";
    }

    static bool ParseCodecEncoding(string flags)
    {
        return flags.Substring(1, 1) == "E";
    }
}
