/*
 * Subtitle stream that takes its title and language from its tags. Unlike audio, tag names must
 * match exactly in lower case, so a "TITLE" tag is not picked up. Language falls back to
 * "Unknown", and the title-with-tags overload keeps the base behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MediaConfigComponents.Entities;

internal class SubtitleStreamData : MediaStreamData
{
    public string? Title { get; }
    public string Language { get; }

    public SubtitleStreamData(int index, string codec, string bitRate, List<MediaTagData> tags, JToken info) : base(MediaType.Subtitle, index, codec, bitRate, tags, info)
    {
        this.Title = null;
        var tag = tags.FirstOrDefault(t => t.Name == "title");
        if (tag is not null)
        {
            this.Title = tag.Value;
        }

        this.Language = "Unknown";
        tag = tags.FirstOrDefault(t => t.Name == "language");
        if (tag is not null)
        {
            this.Language = tag.Value;
        }
    }

    public override string GetTitle()
    {
        // With no title the name slot is left empty, as in "Stream #2: Subtitle  [eng] (subrip)".
        return $"Stream #{Index}: {Type} {(Title is not null ? Title : string.Empty)} [{Language}] ({Codec})";
    }
}
