using MediaConfigComponents.Entities;

namespace MediaConfig2.UiComponents
{
    public static class MediaConfigModel
    {
        /// <summary>
        /// The tags of latest that are new or whose value differs from the tag of that name in
        /// original.
        /// </summary>
        public static List<MediaTagData> GetDifference(List<MediaTagData> original, List<MediaTagData> latest)
        {
            return latest.Where(tag => !original.Any(o => o.Name == tag.Name && o.Value == tag.Value)).ToList();
        }
    }
}
