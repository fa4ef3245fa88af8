/*
 * Keeps one shared cache of container formats keyed by Id, built when Instance is first touched.
 * The constructor starts with an empty dictionary and asks MediaFileModel.GetContainers for data.
 * The success callback parses the returned text and swaps in a new dictionary, and the error
 * callback throws the reported exception again. Lookups made before that swap find nothing.
 */
using MediaConfigComponents.Components;
using MediaConfigComponents.Entities;

namespace MediaConfig2.UiComponents.Caches
{
    public class ContainersCache
    {
        public static ContainersCache Instance = new ContainersCache();

        private Dictionary<string, ContainerData> _containersById;

        private ContainersCache()
        {
            _containersById = new Dictionary<string, ContainerData>();
            Load();
        }

        public bool Contains(string containerId)
        {
            return _containersById.ContainsKey(containerId);
        }

        /// <summary>
        /// An unknown Id raises ApplicationException instead of returning null.
        /// </summary>
        public ContainerData Get(string containerId)
        {
            if (!Contains(containerId))
            {
                throw new ApplicationException($"Container {containerId} not found");
            }

            return _containersById[containerId];
        }

        /// <summary>
        /// Each call builds a fresh list from the current dictionary values.
        /// </summary>
        public List<ContainerData> Get()
        {
            return _containersById.Values.ToList();
        }

        private void Load()
        {
            MediaFileModel.GetContainers(OnContainersLoaded, OnError);
        }

        private void OnContainersLoaded(object? sender, ProcessResultData e)
        {
            if (e.Result == null)
            {
                throw new ApplicationException("Failed to load containers cache.");
            }

            var result = FfmpegComponents.ParseContainers(e.Result.ToString());
            // A repeated Id in the parsed output makes ToDictionary throw, and the old dictionary
            // stays.
            _containersById = result.ToDictionary(c => c.Id);
        }

        private void OnError(object? sender, ProcessErrorData e)
        {
            throw e.Exception;
        }
    }
}
