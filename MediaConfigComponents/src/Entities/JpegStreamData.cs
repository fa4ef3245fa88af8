/*
 * Stream for video with codec "mjpeg", typed Mjpeg, which MediaFileData.ContainsCover looks for.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace MediaConfigComponents.Entities;

internal class JpegStreamData : MediaStreamData
{
    public JpegStreamData(int index, string codec, string bitRate, List<MediaTagData> tags, JToken info)
        : base(MediaType.Mjpeg, index, codec, bitRate, tags, info) {}
}
