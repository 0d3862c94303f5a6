namespace MiveVex.Event
{
    /// <summary>Any listener of the typed EventManager; the element type of its listener lists.</summary>
    public interface EventListenerBase
    {
    }

    /// <summary>A listener of events of type T.</summary>
    public interface EventListener<T> : EventListenerBase
    {
        void OnEvent(T eventType);
    }
}
