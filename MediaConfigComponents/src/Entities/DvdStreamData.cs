using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace MediaConfigComponents.Entities;

/// <summary>
/// Stream whose codec_type is "data" or "attachment"; it adds nothing to the base class.
/// </summary>
internal class DvdStreamData : MediaStreamData
{
    public DvdStreamData(int index, string codec, string bitRate, List<MediaTagData> tags, JToken info)
        : base(MediaType.DvdData, index, codec, bitRate, tags, info) {}
}
