/*
 * Immutable container entry built by FfmpegComponents.ParseContainers, holding its id, description
 * and whether it can be decoded or encoded.
 */
namespace MediaConfigComponents.Entities;

public class ContainerData
{
    public string Id { get; }
    public string Description { get; }
    public bool Decoding { get; }
    public bool Encoding { get; } 

    public ContainerData(string id, string description, bool decoding, bool encoding)
    {
        Id = id;
        Description = description;
        Decoding = decoding;
        Encoding = encoding;
    }
}
