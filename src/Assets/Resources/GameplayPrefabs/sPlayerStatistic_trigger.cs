using System;
using System.Collections.Generic;
using UnityEngine;

namespace VELRALIA {
	/// <summary>
	/// Trigger for player statistic rows. Before an update it enforces house rules and
	/// increment-only. After an update it sets achievements, checks lore reveals and pushes changed
	/// values to the platform.
	/// </summary>
	public class sPlayerStatistic_trigger : sObjectTrigger
	{
		/// <summary>
		/// When true, CheckIncrementOnly lets values go down.
		/// </summary>
		static public bool OverrideIncrementOnly = false;
		/// <summary>
		/// When true, CheckHouseRules lets values change on an easier difficulty.
		/// </summary>
		static public bool OverrideIsEasierRestriction = false;

		#region Constructor

        // This is the entry point for the Trigger
		public sPlayerStatistic_trigger (Context pContext, List<sObject> pNewData = null, List<sObject> pOldData = null) :

			// parameters to super constructor
			base (

				// context
				pContext,

				// new data
				pNewData: pNewData,

				// old data
				pOldData: pOldData)
		{

			// on BEFORE UPDATE of Player Statistic
			// enforce incrementOnly feature
			// enforce HouseRules restrictions
			if (pContext == Context.BEFORE_UPDATE) {
				// House rules run first and may restore the old Value, so increment-only then sees
				// that restored value.
				CheckHouseRules ();
				CheckIncrementOnly ();
			}

			if (pContext == Context.AFTER_UPDATE) {
				// on AFTER UPDATE of Player Statistic
				// check if stat change increments any achievement statistics
				IncrementAchievementStats();

				// CheckReveal and SubmitChangedStats share the cached list of changed values.
				CheckReveal ();

				SubmitChangedStats ();
			}

		}

		#endregion

		#region Private Derived Data

		private List<sObject> _ChangedStatValues;
		/// <summary>
		/// Lazily builds the rows whose Value differs between new and old, matched by Id.
		/// Convert.ToInt32 maps null to 0, so a change from null to 0 counts as unchanged.
		/// </summary>
		private List<sObject> GetChangedStatValues ()
		{
			if (_ChangedStatValues == null) {
				_ChangedStatValues = new List<sObject> ();

				Dictionary<int, sObject> NewDataDict = new Dictionary<int, sObject> ();
				foreach (sObject obj in NewData)
					NewDataDict.Add (obj.Id.Value, obj);

				Dictionary<int, sObject> OldDataDict = new Dictionary<int, sObject> ();
				foreach (sObject obj in OldData)
					OldDataDict.Add (obj.Id.Value, obj);

				foreach (int objID in NewDataDict.Keys) {
					// get the value from the new and old versions of the object
					int newValue = System.Convert.ToInt32 (NewDataDict [objID].Get ("Value"));
					int oldValue = System.Convert.ToInt32 (OldDataDict [objID].Get ("Value"));

					// if the values are different
					if (newValue != oldValue)
						_ChangedStatValues.Add (NewDataDict [objID]);
				}
			}

			return _ChangedStatValues;
		}


		private Dictionary<string, sStatistic> _ParentStatistics;
		/// <summary>
		/// Loads statistic definitions from MAIN keyed by Name, with quotes doubled as in the IN
		/// list. A null result leaves the map empty, so no enforcement applies.
		/// </summary>
		private Dictionary<string, sStatistic> GetParentStatistics ()
		{
			if (_ParentStatistics == null) {
				_ParentStatistics = new Dictionary<string, sStatistic> ();

				// get objects tied to Name from data
				List<string> objectId = new List<string> ();
				foreach (sObject obj in NewData)
					objectId.Add (System.Convert.ToString (obj.Get ("Name")).Replace ("'", "''"));

				List<sStatistic> tmp_ParentStatistics = DML.Select<sStatistic> (DML.DBID.MAIN, new System.Collections.Generic.List<string> (new string [] { "Name", "HouseRulesEasyEnabled", "IsIncrementOnly" }), "WHERE Name IN ('" + string.Join ("','", objectId.ToArray ()) + "')");

				if (tmp_ParentStatistics != null) {
					foreach (sStatistic dbStatistic in tmp_ParentStatistics)
						_ParentStatistics.Add (dbStatistic.Name, dbStatistic);
				}
			}

			return _ParentStatistics;
		}
		#endregion

		#region Data Enforcement

		// This method evaluates if the statistic is incrementOnly
		public void CheckIncrementOnly ()
		{

			// check that we've already populated the list of parent statistics
			GetParentStatistics ();

			// The old row is found through OldMap by Id, while CheckHouseRules pairs rows by
			// index. A value that fails to convert leaves the row untouched. Example on an
			// increment-only stat: old 10 and new 7 stores 10, while new 12 is kept.
			foreach (sObject newObj in NewData) {
				string statName = System.Convert.ToString (newObj.Get ("Name"));

				// find the base statistic this object refers to
				if (GetParentStatistics ().ContainsKey (statName) == true) {
					sStatistic parentStatistic = GetParentStatistics () [statName];

					// if the parentStatistic is incrementOnly, check that the new value is higher than the old one
					if (parentStatistic.IsIncrementOnly) {

						// get the new value
						int? newValue = Converters.ConvertToInt (newObj.Get ("Value"));

						// load the old object
						int? oldValue = Converters.ConvertToInt (OldMap [newObj.Id.Value].Get ("Value"));

						// if there is an old and new value
						if (newValue != null && oldValue != null &&
							// check that the old value is lower than the new value
							newValue < oldValue &&
							// and local user is told statistic is incrementOnly
							!OverrideIncrementOnly
							)
							// set the new value back to the old value.
							newObj.Set ("Value", oldValue);
					}
				}
			}
		}

		/// <summary>
		/// Reverts any Value change on a statistic without HouseRulesEasyEnabled while playing on
		/// an easier difficulty. NewData[i] is paired with OldData[i] by position.
		/// </summary>
		public void CheckHouseRules ()
		{
			// check that we've already populated the list of parent statistics
			GetParentStatistics ();

			// check for house rules active
			if (!OverrideIsEasierRestriction) {

				// iterate through each object being updated
				for (int i = 0; i < NewData.Count; i++) {
					// create a local variable for code readability
					sObject newObj = NewData [i];
					sObject oldObj = OldData [i];

					// find the base statistic this object refers to
					sStatistic statistic = !_ParentStatistics.ContainsKey (System.Convert.ToString (newObj.Get ("Name"))) ? null : _ParentStatistics [System.Convert.ToString (newObj.Get ("Name"))];

					// if we found the parent object and the related parent statistic is disallowed when house rules apply
					if (statistic != null && !statistic.HouseRulesEasyEnabled) {
						// if the system is actively running (could be preloading data without user permission)
						bool isApplicationPlaying = UnityEngine.Application.isPlaying && GameFlow.Instance.IsDifficultyEasier ();

						// protect code from null values
						int newValue = newObj.Get ("Value") == null ? 0 : (int)newObj.Get ("Value");
						// Null compares as 0, so null to 0 is not reverted. A non-null Value must
						// be a boxed int for the cast.
						int oldValue = oldObj.Get ("Value") == null ? 0 : (int)oldObj.Get ("Value");

						// if house rules are not allowed, then revert to old value
						if (isApplicationPlaying && newValue != oldValue)
							NewData [i].Set ("Value", oldObj.Get ("Value"));
					}
				}
			}
		}

        #endregion

        #region Upon AFTER UPDATE Effects
        /// <summary>
        /// Sets player achievements to achieved when a stat in NewData reaches the achievement's
        /// TriggerStatisticValue; they are never cleared here. A threshold of 0 or null never
        /// triggers. For example, with threshold 50, a new value of 50 or more sets IsAchieved.
        /// </summary>
        private void IncrementAchievementStats() 
		{
			// find the set of achievements we can even increment from
			List<sAchievement> relatedAchievements = DML.Select<sAchievement>(DML.DBID.MAIN, null, " WHERE TriggerStatistic NOT NULL");

			// if there are some achievements that can be incremented
			if (relatedAchievements != null) {
				List<string> relatedAchievementName = new List<string>();
				Dictionary<string, List<sAchievement>> triggerAchievementList = new Dictionary<string,  List<sAchievement>>();

				// map the stat to a list of achievements it is on
				foreach (sAchievement achievement in relatedAchievements)
				{
					// create dictionary value if it doesn't exist
					if (!triggerAchievementList.ContainsKey (achievement.TriggerStatistic)) {
						triggerAchievementList [achievement.TriggerStatistic] = new List<sAchievement> ();
					}

					// add the achievement name to the list
					relatedAchievementName.Add ((achievement.Name ?? string.Empty).Replace ("'", "''"));

					// add the entire achievement object to the dictionary
					triggerAchievementList [achievement.TriggerStatistic].Add (achievement);
				}

				// Get Player Achievements for All Related Achievements
				List<sPlayerAchievement> playerAchievements = DML.Select<sPlayerAchievement>(DML.DBID.USER_PLAYER, null, " WHERE Name IN ('" + string.Join ("','", relatedAchievementName.ToArray ()) + "')");
					
				Dictionary<string, sPlayerAchievement> playerAchievementDict = new Dictionary<string, sPlayerAchievement> ();
				foreach(sPlayerAchievement playerAchievement in playerAchievements)
				{
					// Add throws if two player achievement rows share a Name.
					playerAchievementDict.Add (playerAchievement.Name, playerAchievement);
				}

				// list for any achievements we've changed
				List<sObject> changedAchievements = new List<sObject>();

				// iterate through each statistic that has been affected by the change
				foreach (sObject newObj in NewData) {
					string statName = System.Convert.ToString (newObj.Get ("Name"));
					int newStatValue = System.Convert.ToInt32 (newObj.Get ("Value"));

					if (triggerAchievementList.ContainsKey (statName)) {
						// find all achievements that can be triggered off of the statistic
						List<sAchievement> triggeredAchievements = triggerAchievementList [statName];

						// iterate through the achievements
						foreach (sAchievement triggeredAchievement in triggeredAchievements) {

							// verify a trigger value is set
							if (triggeredAchievement.TriggerStatisticValue != 0 && triggeredAchievement.TriggerStatisticValue != null) {
								// if the new value meets or is greater the achievement
								if (triggeredAchievement.TriggerStatisticValue != null && 
									newStatValue >= (int)triggeredAchievement.TriggerStatisticValue)
								{
									// Every triggering achievement needs a player row, or this
									// indexer throws. Rows already achieved are set and saved
									// again.
									playerAchievementDict [triggeredAchievement.Name].IsAchieved = true;

									// add it to be saved to the database
									changedAchievements.Add (playerAchievementDict [triggeredAchievement.Name]);
								}
							}
						}

						// save any individual changes to the database
						if (changedAchievements.Count > 0) {
							DML.Update (DML.DBID.USER_PLAYER, changedAchievements);
						}
					}
				}

			}
        }


		/// <summary>
		/// Calls SetNewLore once if any statistic whose RevealStat is a changed stat saw that stat
		/// cross its StatValue upward. For example, with StatValue 5, old 4 and new 6 reveals, but
		/// old 5 and new 9 does not.
		/// </summary>
		private void CheckReveal()
		{
			// stats changed
			Dictionary<string, sObject> thingToUpdate = new Dictionary<string, sObject>();

			foreach (sObject obj in GetChangedStatValues()) {
				// Add throws if two changed rows share a Name.
				thingToUpdate.Add (System.Convert.ToString (obj.Get ("Name")), obj);
			}


			// If we have some changed stats, then check if it might reveal something
			if (thingToUpdate.Keys.Count > 0) {
				// convert keys to an array
				string[] keys = new string[thingToUpdate.Keys.Count];
				thingToUpdate.Keys.CopyTo(keys,0);
				for (int k = 0; k < keys.Length; k++)
					keys[k] = keys[k].Replace("'", "''");

				// get the reveals tied to those statistics
				List<sStatistic> tmp_Reveals = DML.Select<sStatistic> (DML.DBID.MAIN, null, "WHERE RevealStat IN ('" + string.Join ("','", keys) + "')");

				if (tmp_Reveals != null) {

					bool doReveal = false;

					foreach (sStatistic stat in tmp_Reveals) {
						if (thingToUpdate.ContainsKey (stat.RevealStat)) {
							int thingToUpdateId = (int)thingToUpdate [stat.RevealStat].Id;

							int NewValue = Converters.ConvertToInt (thingToUpdate [stat.RevealStat].Get ("Value")).GetValueOrDefault ();
							int OldValue = Converters.ConvertToInt (OldMap [thingToUpdateId].Get ("Value")).GetValueOrDefault ();

							if (stat.StatValue != null && NewValue >= (int)stat.StatValue &&
								stat.StatValue != null && OldValue < (int)stat.StatValue)
								doReveal = true;
						}
					}

					if (doReveal) {
						// Show Lore if not done so already
						try {
							// Any exception from SetNewLore is swallowed, so it never escapes the
							// trigger.
							GameLogic.Instance.SetNewLore ();
						} catch (System.Exception) {
						}
					}

				}
			}
		}

		/// <summary>
		/// Copies each changed row into an sPlayerStatistic and sends them. This runs even when
		/// nothing changed.
		/// </summary>
		private void SubmitChangedStats()
		{
			// create list of player statistics to push to platform
			List<sPlayerStatistic> platformStats = new List<sPlayerStatistic>();

			// those same changed statistics
			foreach (sObject obj in GetChangedStatValues()) {

				// create a player statistic platform object
				sPlayerStatistic platStat = new sPlayerStatistic(obj.ToDictionary());

				platformStats.Add (platStat);
			}

			StatsAchievements.StatsAchievements.StorePlatform (platformStats);
		}
		#endregion

	}
}
