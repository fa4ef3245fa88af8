/*
 * A single process-wide registry routes events to combined callback delegates, keyed by a scope id
 * and an event id together. The static Subscribe, Unsubscribe and Fire methods forward to the
 * instance methods, and their overloads without a scope use scope 1, the default. GenerateScopeId
 * hands out further scope ids, so the same event id fired in separate scopes reaches only that
 * scope's subscribers.
 */
using System;
using System.Collections.Generic;

namespace WinControls.Components
{
    public sealed class EventBroker
    {
        /// <summary>
        /// Used as the dictionary key; as a struct it compares equal when both the scope id and the
        /// event id match.
        /// </summary>
        public struct EventKey
        {
            public readonly int EventScopeId;
            public readonly int EventId;

            public EventKey(int eventScopeId, int eventId)
            {
                EventScopeId = eventScopeId;
                EventId = eventId;
            }
        }

        /// <summary>
        /// Application-wide event ids, fired on the default scope.
        /// </summary>
        public enum Events
        {
            ProcessExecution = 1,
            ProcessExecutionCompleted = 2,
            FFmpegVersionRetrievedEvent = 3,
            MediaFileLoadedEvent = 4,
            /// <summary>
            /// Shares the numeric value of UiFormEvents.CloseForm, so subscribers to either name
            /// under the same scope receive the same fires.
            /// </summary>
            CloseFormEvent = (int)UiFormEvents.CloseForm
        }

        private static readonly EventBroker _instance = new EventBroker();

        private readonly Dictionary<EventKey, Action<EventArgsBase>> _callbacks;

        /// <summary>
        /// Holds the last id handed out by GenerateScopeId. The constructor, run by the static
        /// instance initializer, sets it to 1, so the first generated scope is 2 and does not
        /// collide with the default scope.
        /// </summary>
        private static int _scopeId;

        public static EventBroker Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Private constructor prevents instance creation
        /// </summary>
        private EventBroker()
        {
            _callbacks = new Dictionary<EventKey, Action<EventArgsBase>>();
            _scopeId = 0x0001;
        }

        public void _Subscribe(int scopeId, int eventId, Action<EventArgsBase> action)
        {
            var key = new EventKey(scopeId, eventId);

            // Subscribing the same action twice adds it twice to the multicast delegate, so one
            // Fire calls it twice.
            if (_callbacks.ContainsKey(key))
                _callbacks[key] += action;
            else
                _callbacks.Add(key, action);
        }

        public void _Unsubscribe(int scopeId, int eventId, Action<EventArgsBase> action)
        {
            var key = new EventKey(scopeId, eventId);

            if (_callbacks.ContainsKey(key))
            {
                _callbacks[key] -= action;
                // Removing the last handler leaves a null delegate; the key is dropped so that
                // Fire finds no entry instead of invoking null.
                if (_callbacks[key] == null)
                    _callbacks.Remove(key);
            }
        }

        public void _Fire(int scopeId, int eventId, EventArgsBase args)
        {
            var key = new EventKey(scopeId, eventId);

            // Handlers run synchronously in subscription order on the caller's thread; firing a
            // key with no subscribers does nothing.
            if (_callbacks.ContainsKey(key))
                _callbacks[key](args);
        }

        public static int GenerateScopeId()
        {
            _scopeId++;
            return _scopeId;
        }

        public static void Subscribe(int eventId, Action<EventArgsBase> action)
        {
            Instance._Subscribe(0x0001, eventId, action);
        }

        public static void Subscribe(int scopeId, int eventId, Action<EventArgsBase> action)
        {
            Instance._Subscribe(scopeId, eventId, action);
        }

        public static void Unsubscribe(int eventId, Action<EventArgsBase> action)
        {
            Instance._Unsubscribe(0x0001, eventId, action);
        }

        public static void Unsubscribe(int scopeId, int eventId, Action<EventArgsBase> action)
        {
            Instance._Unsubscribe(scopeId, eventId, action);
        }

        public static void Fire(int eventId, EventArgsBase args)
        {
            Fire(0x0001, eventId, args);
        }

        public static void Fire(int scopeId, int eventId, EventArgsBase args)
        {
            Instance._Fire(scopeId, eventId, args);
        }
    }
}
