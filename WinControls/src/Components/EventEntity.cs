/*
 * Stores a scope id, an event id and arguments so the event can be fired later through
 * EventBroker. The constructor without a scope id targets the default scope 1, and each Fire call
 * raises the event again with the same arguments.
 */
namespace WinControls.Components
{
    public class EventEntity
    {
        public int ScopeId { get; private set; }
        public int EventId { get; private set; }
        public EventArgsBase Arguments { get; private set; }

        public EventEntity(int eventId, EventArgsBase arguments)
        {
            ScopeId = 0x0001;
            EventId = eventId;
            Arguments = arguments;
        }

        public EventEntity(int scopeId, int eventId, EventArgsBase arguments)
        {
            ScopeId = scopeId;
            EventId = eventId;
            Arguments = arguments;
        }

        public void Fire()
        {
            EventBroker.Fire(ScopeId, EventId, Arguments);
        }
    }
}
