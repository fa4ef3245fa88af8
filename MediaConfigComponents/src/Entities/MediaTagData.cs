/*
 * Immutable name and value pair used for both tags and format properties.
 */
namespace MediaConfigComponents.Entities;

public class MediaTagData(string name, string value)
{
    public string Name { get;  } = name;
    public string Value { get;  } = value;
}
