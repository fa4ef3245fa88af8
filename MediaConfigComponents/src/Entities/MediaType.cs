/*
 * Kind of a stream, chosen by MediaStreamData.Deserialize from codec_type.
 */
namespace MediaConfigComponents.Entities;

public enum MediaType
{
    Audio,
    Video,
    Subtitle,
    DvdData,
    Mjpeg
}
