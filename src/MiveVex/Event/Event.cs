/*
 * A publish/subscribe hub keyed by event type. Listeners register under the exact struct type they
 * handle, in a static dictionary. TriggerEvent passes the event value to the OnEvent method of
 * every listener stored under typeof(Event). EventRegister adds extension methods so a listener
 * can subscribe or unsubscribe itself. A trigger reaches only listeners added before it, and a
 * trigger for a type with no listeners does nothing.
 */
namespace MiveVex.Event
{
    using MiveVex.Achievement;

    public struct AchievementEvent
    {
        public AchievementGameEventType eventType;
        public float achievementAmount;
        public AchievementTypes achievementType;

        /// <summary>
        /// The third parameter defaults to AddProgress, so callers that pass only a game event type
        /// and an amount get a progress event.
        /// </summary>
        public AchievementEvent(
            AchievementGameEventType type,
            float amount,
            AchievementTypes at = AchievementTypes.AddProgress)
        {
            this.eventType = type;
            this.achievementAmount = amount;
            this.achievementType = at;
        }
    }


    public struct AchievementDisplayEvent
    {
        public SnowRunAchievement achievement;

        public AchievementDisplayEvent(SnowRunAchievement a)
        {
            this.achievement = a;
        }
    }


    public static class EventManager
    {
        /// <summary>
        /// Maps each event struct type to its listeners. A key exists only while its list is
        /// non-empty, because RemoveListener deletes a list once its last listener leaves.
        /// </summary>
        private static System.Collections.Generic.Dictionary<System.Type,
                System.Collections.Generic.List<EventListenerBase>
            > _subscribersList;


        static EventManager()
        {
            _subscribersList =
                new System.Collections.Generic.Dictionary<System.Type,
                    System.Collections.Generic.List<EventListenerBase>>();
        }


        public static void AddListener<Event>(EventListener<Event> listener) where Event : struct
        {
            System.Type eventType = typeof(Event);


            if (!_subscribersList.ContainsKey(eventType))
            {
                _subscribersList[eventType] = new System.Collections.Generic.List<EventListenerBase>();
            }


            // A listener already in the list is not added again, so one trigger calls it at most
            // once.
            if (!SubscriptionExists(eventType, listener))
            {
                _subscribersList[eventType].Add(listener);
            }
        }

        public static void RemoveListener<EventType>(EventListener<EventType> listener) where EventType : struct
        {
            System.Type eventType = typeof(EventType);


            if (!_subscribersList.ContainsKey(eventType))
            {
                return;
            }


            var subscriberList = _subscribersList[eventType];


            // The list is changed inside this foreach, which is only allowed because the method
            // returns right after Remove. Continuing the loop after a removal would make the
            // enumerator throw.
            foreach (EventListenerBase subscriber in subscriberList)
            {
                if (subscriber == listener)
                {
                    subscriberList.Remove(subscriber);


                    if (subscriberList.Count == 0)
                    {
                        _subscribersList.Remove(eventType);
                    }


                    return;
                }
            }
        }

        public static void TriggerEvent<Event>(Event newEvent) where Event : struct
        {
            System.Collections.Generic.List<EventListenerBase> list;
            // Listeners are stored as EventListenerBase. The foreach below casts each one back to
            // EventListener<Event>, which holds because AddListener<Event> files listeners only
            // under typeof(Event).
            if (!_subscribersList.TryGetValue(typeof(Event), out list)) return;


            // A copy of the list is enumerated, so a listener may add or remove listeners for the
            // same type during OnEvent without changing the collection being enumerated.
            foreach (EventListener<Event> listener in list.ToArray())
            {
                listener.OnEvent(newEvent);
            }
        }

        /// <summary>
        /// A linear scan comparing with ==. It returns false when the type has no list yet.
        /// </summary>
        static bool SubscriptionExists(System.Type type, EventListenerBase receiver)
        {
            System.Collections.Generic.List<EventListenerBase> receivers;


            if (!_subscribersList.TryGetValue(type, out receivers)) return false;


            bool exists = false;


            foreach (EventListenerBase subscriber in receivers)
            {
                if (subscriber == receiver)
                {
                    exists = true;


                    break;
                }
            }


            return exists;
        }
    }

    public static class EventRegister
    {
        public delegate void Delegate<T>(T eventType);


        /// <summary>
        /// As an extension method, a listener can call this.EventStartListening&lt;T&gt;() on
        /// itself, and the generic argument picks the dictionary key.
        /// </summary>
        public static void EventStartListening<EventType>(this EventListener<EventType> caller)
            where EventType : struct
        {
            EventManager.AddListener<EventType>(caller);
        }


        public static void EventStopListening<EventType>(this EventListener<EventType> caller)
            where EventType : struct
        {
            EventManager.RemoveListener<EventType>(caller);
        }
    }
}
