/*
 * Immutable codec entry built by FfmpegComponents.ParseCodecs, holding its media type, id,
 * description and decode/encode ability.
 */
namespace MediaConfigComponents.Entities;

public class CodecData(MediaType type, string id, string description, bool decoding, bool encoding)
{
    public MediaType Type { get; } = type;
    public string Id { get; } = id;
    public string Description { get; } = description;
    public bool Decoding { get; } = decoding;
    public bool Encoding { get; } = encoding;
}
