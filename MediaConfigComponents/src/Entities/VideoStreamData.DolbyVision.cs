using System.Linq;
using Newtonsoft.Json.Linq;

namespace MediaConfigComponents.Entities;

public partial class VideoStreamData
{
    /// <summary>
    /// Dolby Vision when the probe's side data lists a "DOVI configuration record".
    /// </summary>
    public bool IsDv()
    {
        return GetDvConfiguration() is not null;
    }

    /// <summary>
    /// The record's dv_profile; null when there is no record or the value is not a number.
    /// </summary>
    public int? GetDvProfile()
    {
        var profile = GetDvConfiguration()?["dv_profile"];
        return profile is null ? null : ParseInt(profile.ToString());
    }

    JToken? GetDvConfiguration()
    {
        return (Info["side_data_list"] as JArray)?
            .FirstOrDefault(sideData => (string?)sideData["side_data_type"] == "DOVI configuration record");
    }
}
