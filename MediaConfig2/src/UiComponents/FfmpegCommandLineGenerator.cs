/*
 * Builds the FFmpeg argument string that copies or re-encodes the selected streams of one media
 * file into a target path and applies edited tags. For each selected stream, codec and tag options
 * are addressed by its output index, while encoding data and metadata edits are looked up by its
 * source index. Tag values are escaped for double quotes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using MediaConfig2.Controls.Grids;
using MediaConfigComponents.Components;
using MediaConfigComponents.Entities;

namespace MediaConfig2.UiComponents
{
    public class FfmpegCommandLineGenerator
    {
        private MediaFileData _mediaFileData;

        public FfmpegCommandLineGenerator(MediaFileData mediaFileData)
        {
            this._mediaFileData = mediaFileData;
        }
        /// <summary>
        /// Tag edits keyed -1 apply to the whole file; e.g. a selected stream with Index 2 and
        /// NewIndex 0 and no encoding entry yields " -c:0 copy". The result starts with -y, so an
        /// existing target file is overwritten.
        /// </summary>
        public string Generate(string targetPath, List<StreamsSelectorGrid.GridData> streamsData,
            Dictionary<int, List<MetadataGrid.EditedMediaTagData>> changedMetadataByStreamIndex, string advancedArgs,
            Dictionary<int, string> encodingData, string container)
        {
            var selectedStreams = streamsData.Where(s => s.Selected).ToList();
            var streamOneLine =
                FfmpegComponents.GenerateStreamSelector(selectedStreams.Select(s => (MediaStreamData)s).ToList());

            foreach (var stream in selectedStreams)
            {
                streamOneLine += $" -c:{stream.NewIndex}";
                if (encodingData.ContainsKey(stream.Index))
                {
                    streamOneLine +=
                        FfmpegComponents.GenerateConvertion(encodingData[stream.Index]);
                }
                else
                {
                    streamOneLine += $" copy";
                }

                // Edits are looked up by the stream's source index, but GenerateMetadata writes
                // them under its output index.
                if (changedMetadataByStreamIndex.ContainsKey(stream.Index))
                {
                    streamOneLine += GenerateMetadata(stream.NewIndex, stream.Index, changedMetadataByStreamIndex[stream.Index]);
                }

                if (stream.NewTags.Count > 0)
                {
                    // Each pair takes its own option; FFmpeg reads a second pair as an output file.
                    foreach (var tag in stream.NewTags)
                    {
                        streamOneLine += $" -metadata:s:{stream.NewIndex} {tag.Name}=\"{EscapeValue(tag.Value)}\"";
                    }
                }
            }

            // Key -1 holds file-level tags, written with a plain -metadata option and checked
            // against the file's own tags.
            if (changedMetadataByStreamIndex.ContainsKey(-1))
            {
                streamOneLine += GenerateMetadata(null, null, changedMetadataByStreamIndex[-1]);
            }

            return $"-y -i \"{_mediaFileData.Path}\" {streamOneLine} {advancedArgs} \"{targetPath}\"";
        }

        /// <summary>
        /// Unchanged names get their new value, and deleted tags get an empty value, which removes
        /// them in FFmpeg. A renamed tag first blanks its old name, only if that name exists in the
        /// source, and then sets the new one.
        /// </summary>
        private string GenerateMetadata(int? streamIndex, int? sourceIndex, List<MetadataGrid.EditedMediaTagData> editedMediaTagDatas)
        {
            string streamOneLine = "";

            if (editedMediaTagDatas.Count == 0)
            {
                return "";
            }

            string metadataId = "-metadata";
            if (streamIndex != null)
            {
                metadataId = $"-metadata:s:{streamIndex}";
            }

            foreach (var mediaTagData in editedMediaTagDatas)
            {
                if (!mediaTagData.Deleted)
                {
                    if (mediaTagData.OriginalName == mediaTagData.Name)
                    {
                        streamOneLine += $" {metadataId} {mediaTagData.Name}=\"{EscapeValue(mediaTagData.Value)}\"";
                    }
                    else
                    {
                        if (MetadataExists(sourceIndex, mediaTagData.OriginalName))
                        {
                            streamOneLine += $" {metadataId} {mediaTagData.OriginalName}=\"\"";
                        }

                        streamOneLine += $" {metadataId} {mediaTagData.Name}=\"{EscapeValue(mediaTagData.Value)}\"";
                    }
                }
                else
                {
                    streamOneLine += $" {metadataId} {mediaTagData.OriginalName}=\"\"";
                }
            }

            return streamOneLine;
        }

        /// <summary>
        /// Null or empty values come back unchanged. Backslashes before a quote are doubled and the
        /// quote escaped, so a\"b becomes a\\\"b. Trailing backslashes are doubled so they cannot
        /// escape the closing quote the caller appends.
        /// </summary>
        private static string EscapeValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var escaped = Regex.Replace(value, @"(\\*)""", m => m.Groups[1].Value + m.Groups[1].Value + "\\\"");
            return Regex.Replace(escaped, @"(\\+)$", m => m.Groups[1].Value + m.Groups[1].Value);
        }

        /// <summary>
        /// A null index searches the file-level tags; otherwise it searches the tags of the source
        /// stream whose Index matches.
        /// </summary>
        private bool MetadataExists(int? streamIndex, string name)
        {
            MediaTagData mediaTags = null;
            if (streamIndex == null)
            {
                mediaTags = _mediaFileData.Tags.FirstOrDefault(t => t.Name == name);
            }
            else
            {
                mediaTags = _mediaFileData.Streams.FirstOrDefault(s => s.Index == streamIndex.Value).Tags
                    .FirstOrDefault(t => t.Name == name);
            }

            return mediaTags != null;
        }
    }
}
