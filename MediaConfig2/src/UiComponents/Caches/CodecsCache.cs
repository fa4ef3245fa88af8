/*
 * Keeps one shared cache of codec descriptions keyed by Id. The cache is filled when Instance is
 * first created. Load passes two callbacks to MediaFileModel.GetCodecs. On success the result text
 * is parsed and replaces the dictionary; on failure the exception is thrown again. Until
 * OnCodecsLoaded runs, lookups see the empty dictionary.
 */
using MediaConfigComponents.Components;
using MediaConfigComponents.Entities;

namespace MediaConfig2.UiComponents.Caches
{
    public class CodecsCache
    {
        public static CodecsCache Instance = new CodecsCache();

        private Dictionary<string, CodecData> _codecsById;

        private CodecsCache()
        {
            _codecsById = new Dictionary<string, CodecData>();
            Load();
        }

        public bool Contains(string codecId)
        {
            return _codecsById.ContainsKey(codecId);
        }

        /// <summary>
        /// Throws ApplicationException for an unknown Id, so check Contains first when a miss is
        /// expected.
        /// </summary>
        public CodecData Get(string codecId)
        {
            if (!Contains(codecId))
            {
                throw new ApplicationException($"Codec {codecId} not found");
            }

            return _codecsById[codecId];
        }

        /// <summary>
        /// Returns a new list on each call; adding to it does not change the cache.
        /// </summary>
        public List<CodecData> Get()
        {
            return _codecsById.Values.ToList();
        }

        private void Load()
        {
            MediaFileModel.GetCodecs(OnCodecsLoaded, OnError);
        }

        private void OnCodecsLoaded(object? sender, ProcessResultData e)
        {
            if (e.Result == null)
            {
                throw new ApplicationException("Failed to load codecs cache.");
            }

            var result = FfmpegComponents.ParseCodecs(e.Result.ToString());
            // ToDictionary throws if two parsed codecs share an Id.
            _codecsById = result.ToDictionary(c => c.Id);
        }

        private void OnError(object? sender, ProcessErrorData e)
        {
            throw e.Exception;
        }
    }
}
