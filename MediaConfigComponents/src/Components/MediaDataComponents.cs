/*
 * Reads probe JSON holding a "format" object and a "streams" array, and turns it into lists of
 * MediaTagData and typed stream objects. Some methods pass tag text through
 * MediaFileComponents.Encode and others keep it raw, as noted on each method.
 */
using System.Collections.Generic;
using MediaConfigComponents.Entities;
using Newtonsoft.Json.Linq;

namespace MediaConfigComponents.Components;

public static class MediaDataComponents
{
    /// <summary>
    /// Only the "tags" object inside "format" is read, and its values are re-encoded while its
    /// names stay as given. The data must contain a "format" object, or Properties() fails on null.
    /// </summary>
    public static List<MediaTagData> GetRootMediaTags(JToken data)
    {
        var result = new List<MediaTagData>();
        var format = data["format"];

        foreach (var property in ((JObject)format).Properties())
        {
            var name = property.Name;
            var value = property.Value.ToString();

            if (name == "tags")
            {
                foreach (var tagProperty in ((JObject)property.Value).Properties())
                {
                    var tagName = tagProperty.Name;
                    var tagValue = tagProperty.Value.ToString();

                    result.Add(new MediaTagData(tagName, MediaFileComponents.Encode(tagValue)));
                }
            }
        }

        return result;
    }

    public static List<MediaTagData> GetStreamMediaTags(JToken data)
    {
        var result = new List<MediaTagData>();
        // A stream without tags gives no tags.
        var tags = data["tags"] as JObject ?? new JObject();
        foreach (var property in tags.Properties())
        {
            // Both tag names and tag values are re-encoded here, unlike the root tags.
            var name = MediaFileComponents.Encode(property.Name);
            var value = MediaFileComponents.Encode(property.Value.ToString());
            result.Add(new MediaTagData(name, value));
        }

        return result;
    }

    /// <summary>
    /// Every top-level format property becomes a raw, unencoded tag, so a nested "tags" object
    /// appears as its JSON text. MediaFileData later reads "duration" from this list.
    /// </summary>
    public static List<MediaTagData> GetFormatData(JToken data)
    {
        var result = new List<MediaTagData>();
        var format = data["format"] as JObject;
        foreach (var property in format.Properties())
        {
            var name = property.Name;
            var value = property.Value.ToString();
            result.Add(new MediaTagData(name, value));
        }

        return result;
    }

    /// <summary>
    /// Builds each entry of the probe's "streams" array into its typed stream.
    /// </summary>
    public static List<MediaStreamData> GetStreams(JToken data)
    {
        var result = new List<MediaStreamData>();
        // Streams keep their JSON order. An unrecognised codec_type throws inside Deserialize and
        // aborts the whole list.
        foreach (var stream in data["streams"])
        {
            result.Add(MediaStreamData.Deserialize(stream));
        }

        return result;
    }
}
