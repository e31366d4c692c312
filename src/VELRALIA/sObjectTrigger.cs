/*
 * Base for code that runs around a change to a batch of records; a Context value tells it which of
 * six before or after steps it is in. A subclass receives the new and old record lists through the
 * constructor. It can look records up by Id through NewMap and OldMap, each built once on first
 * read and then cached. Each map exists only in the contexts where that side of the data applies,
 * and is null otherwise.
 */
using System.Collections.Generic;

namespace VELRALIA
{
    public abstract class sObjectTrigger
    {
        protected sObjectTrigger.Context TriggerContext;
        protected List<sObject> NewData;
        protected List<sObject> OldData;
        private Dictionary<int, sObject> _NewMap;
        private Dictionary<int, sObject> _OldMap;
        public sObjectTrigger(sObjectTrigger.Context pContext, List<sObject> pNewData = null, List<sObject> pOldData = null)
        {
            this.TriggerContext = pContext;
            this.NewData = pNewData;
            this.OldData = pOldData;
        }

        protected Dictionary<int, sObject> NewMap
        {
            get
            {
                // Built on first read, so later changes to NewData are not seen. BEFORE_INSERT is
                // excluded and gets null. Elsewhere NewData must be non-null and every Id must
                // have a value, or Value throws; a repeated Id keeps the last record.
                if(_NewMap == null)
                {
                    if(TriggerContext == Context.BEFORE_UPDATE || TriggerContext == Context.AFTER_INSERT || TriggerContext == Context.AFTER_UPDATE)
                    {
                        _NewMap = new Dictionary<int, sObject>();
                        foreach(sObject obj in NewData)
                        {
                            _NewMap[obj.Id.Value] = obj;
                        }

                    }
                }

                return _NewMap;
            }
        }

        protected Dictionary<int, sObject> OldMap
        {
            get
            {
                if(_OldMap == null)
                {
                    // Old data applies only to updates and deletes, so both insert contexts get
                    // null.
                    if(TriggerContext == Context.BEFORE_UPDATE || TriggerContext == Context.AFTER_UPDATE || TriggerContext == Context.BEFORE_DELETE || TriggerContext == Context.AFTER_DELETE)
                    {
                        _OldMap = new Dictionary<int, sObject>();
                        foreach(sObject obj in OldData)
                        {
                            _OldMap[obj.Id.Value] = obj;
                        }

                    }
                }

                return _OldMap;
            }
        }

        public enum Context
        {
            BEFORE_INSERT = 0,
            AFTER_INSERT = 1,
            BEFORE_UPDATE = 2,
            AFTER_UPDATE = 3,
            BEFORE_DELETE = 4,
            AFTER_DELETE = 5
        }
    }
}
