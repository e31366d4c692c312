/*
 * In-memory game log made of one static entry plus a list of entries with a size limit. The newest
 * entry in the list is the active one and receives events. Adding an entry completes the one
 * before it, numbers the new one one higher, and drops the oldest entry when the list is over its
 * limit. Only the list is written to JSON through Json.NET, without completion flags or timing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FTKLog
{
	public class GameLogger
	{	
		#region Member Data
		/// <summary>
		/// Built once in the constructor. It is kept outside m_Log, so it is never trimmed and
		/// SerializeLogInfo leaves it out.
		/// </summary>
		GameLogEntryBase m_StaticLog;
		List<GameLogEntryBase> m_Log = new List<GameLogEntryBase>();
		GameLogEntryBase m_ActiveLogEntry;
		/// <summary>
		/// Zero means no limit.
		/// </summary>
		readonly uint m_MaxLogEntries;
		#endregion
		
		#region Constructor

		public GameLogger( uint _maxLogEntries )
		{
			m_StaticLog = new StaticLogEntry(LogGroup.Combat);
			m_MaxLogEntries = _maxLogEntries;
		}

		#endregion
		
		#region Public API
		public void AddToStaticLog( string _event )
		{
            m_StaticLog.AddLogEntryEvent(_event);
		}

		/// <summary>
		/// Example: if the active entry is #4, the new one becomes #5, and the first entry ever is
		/// #0. Numbers keep rising as old entries drop; with a limit of 3, five entries leave #2,
		/// #3 and #4.
		/// </summary>
		public void AddNewLogEntry( GameLogEntryBase _new )
		{
			// Try Complete the active log entry
			CompleteActiveLogEntry();
			
			// Set the log index
			_new.m_LogIndex = (ActiveLogEntry != null ? ActiveLogEntry.m_LogIndex + 1 : 0);
			
			// This is now the Active Log Entry - assume it will be completed later
			m_Log.Add(_new);
			m_ActiveLogEntry = _new;
			
			// size management
			if( m_MaxLogEntries > 0 && m_Log.Count > m_MaxLogEntries )
			{
				// One removal is enough, because each call adds exactly one entry.
				m_Log.RemoveAt(0);	
			}
		}

		/// <summary>
		/// Events are dropped silently while there is no active entry.
		/// </summary>
		public void AddEventToActiveLogEntry( string _event )
		{
			if( ActiveLogEntry != null )
			{
				ActiveLogEntry.AddLogEntryEvent(_event);
			}
		}
		
		/// <summary>
		/// Completing an entry twice only writes a log message and leaves its timing unchanged.
		/// </summary>
		private void CompleteActiveLogEntry()
		{
			if( ActiveLogEntry == null )
			{
				return; // no active log entry
			}
			else if( ActiveLogEntry.Complete )
			{
				// already completed...
				UnityEngine.Debug.Log("Attempting to complete log entry #" + ActiveLogEntry.m_LogIndex + ", but it has already been completed!");
				return;	
			}
			else
			{
				ActiveLogEntry.CompleteLogEntry();	
			}
		}
		#endregion

		#region Debug Methods
		public GameLogEntryBase ActiveLogEntry
		{
			get
			{
				return m_ActiveLogEntry;	
			}	
		}

		public void PrintLogToOutput()
		{
			UnityEngine.Debug.Log("STATIC LOG");
			foreach( string logEvent in m_StaticLog.m_LogEntryEvents )
			{
				UnityEngine.Debug.Log(logEvent);
			}

			// print out log
			foreach( GameLogEntryBase logEntry in m_Log )
			{
				UnityEngine.Debug.Log("LOG #" + logEntry.m_LogIndex);	
				// print entries
				foreach( string logEvent in logEntry.m_LogEntryEvents )
				{
					UnityEngine.Debug.Log(logEvent);
				}
			}
		}

		#endregion

		#region Serialization

		public string SerializeLogInfo()
		{
			// JsonIgnore leaves out Complete and the timing fields, and Json.NET skips the private
			// m_Complete by default.
			string log = JsonConvert.SerializeObject( m_Log );	
			return log;
		}

		#endregion
	}

	public abstract class GameLogEntryBase
	{
		#region Member Data
		public string m_LogGroup;
		public int m_LogIndex;
		
		public List<string> m_LogEntryEvents = new List<string>();
		
		// Internal
		private bool m_Complete = false;
		#endregion

		#region Constructor
		public GameLogEntryBase( LogGroup _group )
		{
			// The group is stored as its enum name, so the JSON carries readable text.
			m_LogGroup = _group.ToString();	
		}

		#endregion

		#region Properties
		
		[JsonIgnore]
		public bool Complete
		{
			get { return m_Complete; }	
		}
		#endregion

		#region Virtual Overrides

		public void AddLogEntryEvent( string _event )
		{
			m_LogEntryEvents.Add(_event);	
		}

		public virtual void CompleteLogEntry()
		{
			m_Complete = true;	
		}

		#endregion
	}
	

	public sealed class StaticLogEntry : GameLogEntryBase
	{
		public StaticLogEntry( LogGroup _group ) : base(_group)
		{
		}
		
		#region Virtual Overrides
		public override void CompleteLogEntry()
		{
			// do nothing
			base.CompleteLogEntry();
		}
		#endregion
	}

	/// <summary>
	/// Measures wall-clock time from when the entry is built until it is completed.
	/// </summary>
	public sealed class CombatActionLogEntry : GameLogEntryBase
	{
		#region Memberdata
		[JsonIgnore]
		public DateTime m_Started;
		
		[JsonIgnore]
		public TimeSpan m_TotalTime = new TimeSpan();
		#endregion


		public CombatActionLogEntry( LogGroup _group ) : base(_group)
		{
			m_Started = DateTime.Now;	
		}

		#region Virtual Overrides
		public override void CompleteLogEntry()
		{
			base.CompleteLogEntry();
			// Elapsed time since construction; an entry completed ten seconds after it was built
			// holds 00:00:10.
			m_TotalTime = DateTime.Now.Subtract(m_Started);

		}
		#endregion
	}
}
