/*
 * Runs subclass work on a thread-pool task and sends the result or exception to callbacks. While
 * the work runs, the subclass calls HandleEvent to report progress events. These go through
 * Progress<T>, which captures the synchronization context current when Execute creates it. When
 * Execute is called on the UI thread, the event, result and error handlers all run on that thread.
 */
namespace MediaConfig2.UiComponents
{
    using System;
    using System.Threading.Tasks;

    public abstract class UiThreadBase
    {
        public delegate void OnEventHandler(int eventType, object data);
        public delegate void OnResultHandler(object result);
        public delegate void OnErrorHandler(Exception exp);

        private OnEventHandler _eventHandler;
        private Progress<CustomProgressData> _progress;

        /// <summary>
        /// Being async void, this cannot be awaited, and its exceptions reach only errorHandler.
        /// Each call replaces _eventHandler and _progress, so overlapping runs on one instance send
        /// events to the latest handler.
        /// </summary>
        public async void Execute(
            OnEventHandler eventHandler,
            OnResultHandler resultHandler,
            OnErrorHandler errorHandler)
        {
            _eventHandler = eventHandler;

            _progress = new Progress<CustomProgressData>();
            _progress.ProgressChanged += OnProgressChanged;

            try
            {
                object result = await DoWorkAsync();
                resultHandler?.Invoke(result);
            }
            catch (Exception ex)
            {
                errorHandler?.Invoke(ex);
            }
        }

        /// <summary>
        /// Needs Execute to have run first; otherwise _progress is null and this throws.
        /// </summary>
        protected void HandleEvent(int eventType, object data)
        {
            ((IProgress<CustomProgressData>)_progress).Report(new CustomProgressData(eventType, data));
        }

        protected abstract object OnExecute();

        /// <summary>
        /// Task.Run moves OnExecute off the calling thread, so long work does not block the UI.
        /// </summary>
        private Task<object> DoWorkAsync()
        {
            return Task.Run(() =>
            {
                return OnExecute();
            });
        }

        private void OnProgressChanged(object? sender, CustomProgressData data)
        {
            _eventHandler?.Invoke(data.EventType, data.Data);
        }

        /// <summary>
        /// Carries one event's type and data from the worker thread to OnProgressChanged.
        /// </summary>
        private class CustomProgressData
        {
            public int EventType { get; private set; }
            public object Data { get; private set; }

            public CustomProgressData(int eventType, object data)
            {
                EventType = eventType;
                Data = data;
            }
        }
    }
}
