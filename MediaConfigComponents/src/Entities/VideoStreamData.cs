using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace MediaConfigComponents.Entities;

public partial class VideoStreamData : MediaStreamData
{
    /// <summary>
    /// Width and height are required when the stream is built. Aspect ratio, profile, level and
    /// pixel format hold whatever the probe gave, and may be null.
    /// </summary>
    public int Width { get; }
    public int Height { get; }
    public string AspectRatio { get; }
    public string? Profile { get; internal set; }
    public string? Level { get; internal set; }
    public string? PixelFormat { get; internal set; }

    public VideoStreamData(int index, string codec, string bitRate, List<MediaTagData> tags, int width, int height,
        string aspectRatio, string profile, string level, string pixelFormat, JToken info)
        : base(MediaType.Video, index, codec, bitRate, tags, info)
    {
        Width = width;
        Height = height;
        AspectRatio = aspectRatio;
        Profile = profile;
        Level = level;
        PixelFormat = pixelFormat;
    }

    public override string GetTitle()
    {
        // For example "Stream #0: Video (hevc Main 10 L153, yuv420p10le, 3840x2160), HDR". The
        // SDR, HDR and Dolby Vision labels are checked independently, so more than one may be
        // appended.
        string title = $"Stream #{Index}: {Type} ({Codec} {Profile} L{Level}, {PixelFormat}, {Width}x{Height})";
        if (this.IsSdr())
        {
            title += ", SDR";
        }

        if (this.IsHdr())
        {
            title += ", HDR";
        }

        if (this.IsDv())
        {
            title += ", Dolby Vision";
            var dvProfile = this.GetDvProfile();
            if (dvProfile.HasValue)
            {
                title += $" (profile {dvProfile})";
            }
        }

        return title;
    }

    /// <summary>
    /// SDR is reported only when color_primaries is exactly "bt709". Missing colour data gives
    /// false.
    /// </summary>
    public bool IsSdr()
    {
        if (Info["color_primaries"] is not null)
        {
            var primaries = Info["color_primaries"].ToString();
            if (primaries == "bt709")
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// HDR is reported for BT.2020 primaries or for a PQ ("smpte2084") or HLG ("arib-std-b67")
    /// transfer, whichever is found first.
    /// </summary>
    public bool IsHdr()
    {
        if (Info["color_primaries"] is not null)
        {
            var primaries = Info["color_primaries"].ToString();
            if (primaries == "bt2020")
            {
                return true;
            }
        }

        if (Info["color_transfer"] is not null)
        {
            var transfer = Info["color_transfer"].ToString();
            if (transfer == "smpte2084" || transfer == "arib-std-b67")
            {
                return true;
            }
        }

        return false;
    }

    static int? ParseInt(string value)
    {
        return int.TryParse(value.Trim(), out int number) && number >= 0
            ? number
            : null;
    }
}
