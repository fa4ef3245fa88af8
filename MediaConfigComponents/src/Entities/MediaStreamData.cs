/*
 * Base stream type, plus the factory that turns one probe JSON stream object into a typed
 * subclass. The subclass is chosen from codec_type: audio, video, subtitle, or data and
 * attachment, with mjpeg video split off as a picture stream. Every instance keeps its raw JSON in
 * Info so subclasses can read fields that were not copied into properties.
 */
using System;
using System.Collections.Generic;
using MediaConfigComponents.Components;
using Newtonsoft.Json.Linq;

namespace MediaConfigComponents.Entities;

public class MediaStreamData(MediaType type, int index, string codec, string bitRate, List<MediaTagData> tags, JToken info)
{
    public MediaType Type { get; } = type;
    public int Index { get; } = index;
    public string Codec { get; } = codec;
    public string BitRate { get; } = bitRate;
    public List<MediaTagData> Tags { get; } = tags;
    public JToken Info { get; } = info;

    public virtual string GetTitle()
    {
        // A stream without a bitrate leaves that slot empty, as in "Stream #3: DvdData bin_data ".
        return $"Stream #{Index}: {Type} {Codec} {BitRate}";
    }

    public virtual string GetTitle(List<MediaTagData> tags)
    {
        // The base type ignores the given tags and returns its own title.
        return this.GetTitle();
    }

    internal static MediaStreamData Deserialize(JToken stream)
    {
        // Both index and codec_type must be present. A missing codec_name becomes "" and a missing
        // bit_rate becomes null.
        var index = (int)stream["index"];
        var codecType = stream["codec_type"].ToString();
        var codec = stream["codec_name"] == null ? "" : stream["codec_name"].ToString();
        var bitRate = stream["bit_rate"] == null ? null : stream["bit_rate"].ToString();
        var tags = new List<MediaTagData>();
        if (stream["tags"] != null)
        {
            foreach (var property in ((JObject)stream["tags"]).Properties())
            {
                var name = property.Name;
                var value = property.Value.ToString();

                // Tag values are re-encoded, but tag names keep their original spelling.
                tags.Add(new MediaTagData(name, MediaFileComponents.Encode(value)));
            }
        }
        if (codecType == "audio")
        {
            // Audio streams must carry channels and sample_rate. A missing channel_layout gives
            // null.
            var channels = (int)stream["channels"];
            var channelLayout = stream["channel_layout"] == null ? null : stream["channel_layout"].ToString();
            var sampleRate = stream["sample_rate"].ToString();

            return new AudioStreamData(index, codec, bitRate, channels, channelLayout, tags, sampleRate, stream);
        }
        else if (codecType == "video")
        {
            // Video with codec "mjpeg" becomes a picture stream, and no width or height is read.
            if (codec == "mjpeg")
            {
                return new JpegStreamData(index, codec, bitRate, tags, stream);
            }
            else
            {
                // Width and height are required, while the string fields become null when absent.
                var width = (int)stream["width"];
                var height = (int)stream["height"];
                var aspectRatio = (string)stream["display_aspect_ratio"];
                var profile = (string)stream["profile"];
                var level = (string)stream["level"];
                var pixelFormat = (string)stream["pix_fmt"];

                return new VideoStreamData(index, codec, bitRate, tags, width, height, aspectRatio, profile, level, pixelFormat, stream);
            }
        }
        else if (codecType == "subtitle")
        {
            return new SubtitleStreamData(index, codec, bitRate, tags, stream);
        }
        else if (codecType == "data" || codecType == "attachment")
        {
            // An attachment, such as an embedded font, is kept as a data stream, as FFmpeg lists
            // its codecs among the data codecs.
            return new DvdStreamData(index, codec, bitRate, tags, stream);
        }
        else 
        {
            // Any other codec_type aborts the whole parse.
            throw new ApplicationException("Unkown media type");
        }
    }
}
