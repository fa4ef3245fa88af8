/*
 * Summary of one media file, built from its path, typed streams and format and tag lists. The
 * constructor derives the container name from the file extension, the duration from a "duration"
 * format tag and the title from a "title" tag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;

namespace MediaConfigComponents.Entities;

public class MediaFileData
{
    public string? Title { get; }
    public string? Path { get; }
    public string Container{ get; }
    public TimeSpan? Duration { get; }
    public int? Size { get; }
    public List<MediaStreamData> Streams { get; }
    public List<MediaTagData> Format { get; }
    public List<MediaTagData> Tags { get; }
    public JToken Info { get; }

    public MediaFileData(string? path, List<MediaStreamData> streams, List<MediaTagData> format, List<MediaTagData> tags, JToken info)
    {
        Path = path;
        Streams = streams;
        Format = format;
        Tags = tags;
        Info = info;

        // A null path, or one without an extension, gives an empty container name.
        var extension = System.IO.Path.GetExtension(path) ?? "";
        if (extension.StartsWith(".") && extension.Length > 1)
        {
            // The leading dot is dropped, so "movie.mkv" gives "MKV".
            extension = extension.Substring(1);
        }

        Container = extension.ToUpper();

        foreach (var formatTag in format)
        {
            // A plain seconds value such as "5.3" is taken as seconds, any other value in TimeSpan
            // form as it is; with repeated tags the last match wins.
            if (formatTag.Name.ToLower() == "duration" && double.TryParse(formatTag.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            {
                Duration = TimeSpan.FromSeconds(seconds);
            }
            else if (formatTag.Name.ToLower() == "duration" && TimeSpan.TryParse(formatTag.Value, out var duration))
            {
                Duration = duration;
            }
        }

        foreach (var tag in tags)
        {
            // Tag names are matched case-insensitively, and the last "title" tag wins.
            if (tag.Name.ToLower() == "title")
            {
                Title = tag.Value;
            }
        }
    }

    /// <summary>
    /// Returns true as soon as any stream has the Mjpeg type.
    /// </summary>
    public bool ContainsCover()
    {
        foreach (var stream in Streams)
        {
            if (stream.Type == MediaType.Mjpeg)
            {
                return true;
            }
        }

        return false;
    }
}
