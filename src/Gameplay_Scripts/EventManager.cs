using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
    /// Extend this class to easily define and call events within your database/game. 
    /// </summary>
    public class FTKEventManager
    {
        /// <summary>
        /// Constructor for initializing event manager with defined eventNames in eventNames and populating _dCallEventsByName with a delegate for raising events. 
        /// </summary>
        /// <param name="_eventNames">All valid events that will be defined for this database</param>
        /// <param name="_dCallEventsByName">An out variable that is populated with a delegate for calling events on this database, that can be passed onto classes that need access to this functionality.</param>
        public FTKEventManager(List<string> _eventNames, out DCallEventsByName _dCallEventsByName)
        {
            // The private CallEventsByName is only reachable through this delegate, so only the
            // holder of the out value can raise events.
            _dCallEventsByName = CallEventsByName;

            foreach ( string eventName in _eventNames )
            {
                // Names are upper-cased here and on every lookup, so matching ignores case. A
                // duplicate name in the list throws. The value stays null until the first
                // registration.
                m_Events.Add( eventName.ToUpper(), null ); // pre-define only events that are deemed valid
            }
        }

        int m_eventId = -1; // won't ever have a negative ID so initialise to -1.
        Dictionary<string, Dictionary<int, Action<EventPayload>>> m_Events = new Dictionary<string, Dictionary<int, Action<EventPayload>>>();

        public delegate void DCallEventsByName(string _eventName, System.Object _parameters); // delegate definition for calling events

        public class EventPayload
        {
            public object m_parameters;

            public EventPayload(int _eventId)
            {
                m_EventId = _eventId;
            }

            public int m_EventId
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Register a new event so when its called for this database, so the supplied _event function will be called. This event must be defined as a valid event in the constructor of this database.
        /// </summary>
        /// <param name="_eventName">Valid event that will be called for this database when its raised.</param>
        /// <param name="_event">Function to call when the _eventName is raised.</param>
        /// <returns>Returns Id of the event being registered. This is needed for unregistering the event.</returns>
        public int RegisterEvent(string _eventName, Action< EventPayload > _event)
        {
            string uppercaseEventName = _eventName.ToUpper();

            // An unknown name is rejected before the null-handler check.
            if ( m_Events.ContainsKey(uppercaseEventName) == false )
            {
                throw new Exception("[FTKEventManager.RegisterEvent] The supplied eventName: " + uppercaseEventName + " is not a valid event");
            }

            if (_event == null)
            {
                throw new Exception("[FTKEventManager.RegisterEvent] The supplied event cannot be null");
            }

            if (m_Events[uppercaseEventName] == null)
            {
                m_Events[uppercaseEventName] = new Dictionary<int, Action<EventPayload>>();
            }

            // The id is incremented before use, so the first id returned is 0 and no id is ever
            // reused.
            m_eventId++; // bump event Id so we always have an up to date unique Id.
            m_Events[uppercaseEventName].Add(m_eventId, _event);

            return m_eventId;
        }

        /// <summary>
        /// Unregisters the supplied event, so that it is no longer called for this database for the eventId being raised.
        /// </summary>
        /// <param name="_eventId">Event id that was returned from RegisterEvent function when the event was registered.</param>
        public void UnregisterEventById(int _eventId)
        {
            // Ids are unique across all event names, so every name has to be searched. An unknown
            // id is a silent no-op.
            string eventNameWithId = null;

            foreach (string eventName in m_Events.Keys)
            {
                if (m_Events[eventName] != null && m_Events[eventName].ContainsKey(_eventId))
                {
                    eventNameWithId = eventName; // save the eventName that has the event Id we are deleting
                    break;
                }
            }

            if (eventNameWithId != null)
            {
                m_Events[ eventNameWithId ].Remove( _eventId );
            }
        }

        /// <summary>
        /// Call an event with all registered functions
        /// </summary>
        /// <param name="_eventName">Valid event name</param>
        /// <param name="_parameters">Object that holds parameters for functions that listen to this event. Functions that listen to this event, must reference a class that has been defined in a cs file.</param>
        void CallEventsByName( string _eventName, System.Object _parameters)
        {
            string uppercaseEventName = _eventName.ToUpper();

            // Handlers are copied first because a handler may register or unregister while
            // running, and the loop below removes destroyed targets. Either change would break
            // enumeration of the live dictionary.
            Dictionary<int, Action<EventPayload>> events = new Dictionary<int, Action<EventPayload>>();

            // An unknown name, or one with no registrations, calls nothing and raises no error.
            if ( m_Events.ContainsKey( uppercaseEventName ) && m_Events[uppercaseEventName] != null )
            {
                foreach ( int eventId in m_Events[uppercaseEventName].Keys)
                {
                    events.Add( eventId, m_Events[uppercaseEventName][eventId] );
                }
            }

            foreach (int eventId in events.Keys)
            {
                Action<EventPayload> _e = events[ eventId ];

                System.Object target = _e.Target;

                bool destroyed = false;

                // A destroyed UnityEngine.Object still exists as a C# reference, but its
                // overloaded Equals reports it as null. Static handlers have a null Target and are
                // not Unity objects, so they are always called.
                if ( target is UnityEngine.Object && target.Equals(null) )
                {
                    destroyed = true;
                }

                if ( destroyed )
                {
                    Debug.Log("[FTKEventManager.CallEventsByName] WARNING: Encountered a null target in event: " + _eventName + " with Id: " + eventId + ". Ignoring and unregistering" );
                    // Destroyed targets are removed here, so each one is skipped and logged only
                    // once.
                    UnregisterEventById( eventId );
                    continue;
                }

                // Each handler gets its own payload carrying its own id, so it can unregister
                // itself. The parameters object is shared by all handlers.
                EventPayload e = new EventPayload(eventId);
                e.m_parameters = _parameters;

                _e(e);
            }
        }

         // event call overload to just call with nothing
        void CallEventsByName( string _eventName )
        {
            // The DCallEventsByName delegate does not expose this overload. Handlers see
            // m_parameters as null.
            CallEventsByName( _eventName, null );
        }
    }
