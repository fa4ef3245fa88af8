/*
 * Audio stream that records channel count, channel layout and sample rate. It also takes language
 * and title from its tags, matching tag names case-insensitively with the first match winning.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MediaConfigComponents.Entities;

internal class AudioStreamData : MediaStreamData
{
    public int Channels { get; }
    public string ChannelLayout { get;}
    public string Language { get; }
    public string SampleRate { get; }
    public string? Title { get; }

    public AudioStreamData(int index, string codec, string bitRate, int channels, string channelLayout, List<MediaTagData> tags, string sampleRate, JToken info)
        : base(MediaType.Audio, index, codec, bitRate, tags, info)
    {
        this.Channels = channels;
        this.ChannelLayout = channelLayout;
        
        // Language falls back to "Unknown" when no language tag exists.
        this.Language = "Unknown";
        var tag = tags.FirstOrDefault(t => t.Name.ToLower() == "language");
        if (tag is not null)
        {
            this.Language = tag.Value;
        }

        this.Title = null;
        tag = tags.FirstOrDefault(t => t.Name.ToLower() == "title");
        if (tag is not null)
        {
            this.Title = tag.Value;
        }

        this.SampleRate = sampleRate;
    }

    public override string GetTitle()
    {
        // With no title the name slot is left empty, giving for example "Stream #1: Audio  [eng]
        // (aac, 48000, stereo, 128000)".
        return $"Stream #{Index}: {Type} {(this.Title is not null ? this.Title : string.Empty)} [{Language}] ({Codec}, {SampleRate}, {ChannelLayout}, {BitRate})";
    }

    /// <summary>
    /// Language and title are taken from the given tags rather than the stored ones, using the same
    /// rules and fallback. Codec, rate, layout and bitrate still come from this stream.
    /// </summary>
    public override string GetTitle(List<MediaTagData> tags)
    {
        var language = "Unknown";
        var tag = tags.FirstOrDefault(t => t.Name.ToLower() == "language");
        if (tag is not null)
        {
            language = tag.Value;
        }

        string? title = null;
        tag = tags.FirstOrDefault(t => t.Name.ToLower() == "title");
        if (tag is not null)
        {
            title = tag.Value;
        }

        return $"Stream #{Index}: {Type} {(title is not null ? title : string.Empty)} [{language}] ({Codec}, {SampleRate}, {ChannelLayout}, {BitRate})";
    }
}
