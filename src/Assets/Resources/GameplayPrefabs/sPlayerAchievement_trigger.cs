namespace VELRALIA
{
	/// <summary>
	/// Trigger for player achievement rows. Before an update it can veto newly set IsAchieved
	/// flags. After an update it bumps linked statistics and pushes changed rows to the platform.
	/// </summary>
	public class sPlayerAchievement_trigger : sObjectTrigger
	{
		/// <summary>
		/// When true, CheckHouseRules does nothing, so achievements can be set even on an easier
		/// difficulty.
		/// </summary>
		static public bool OverrideIsEasierRestriction = false;

		#region Constructor

		public sPlayerAchievement_trigger (Context pContext, System.Collections.Generic.List<sObject> pNewData = null, System.Collections.Generic.List<sObject> pOldData = null) :

			// parameters to super constructor
			base (

				// context
				pContext,

				// new data
				pNewData: pNewData,

				// old data
				pOldData: pOldData)
		{

			// Runs before the write, so an IsAchieved reset made here is what gets stored.
			if (TriggerContext == Context.BEFORE_UPDATE)
				// enforce House Rules
				CheckHouseRules ();
                
			// Statistics are incremented before the platform push, and both read the same cached
			// list of newly achieved rows.
			if (TriggerContext == Context.AFTER_UPDATE) {
				// increment statistics tied to newly achieved achievements
				IncrementOnAchievementStatistic ();

				// send achievements to platform
				SendToPlatform ();
			}

		}

		#endregion

		#region Private Derived Data

		private System.Collections.Generic.List<sObject> _AchievedAchievements;
		/// <summary>
		/// Lazily builds the rows whose IsAchieved went from false to true. Rows are matched by Id,
		/// so NewData and OldData must hold the same Ids, and Dictionary.Add throws if an Id
		/// repeats. The result is cached for this trigger's lifetime, so later edits to NewData are
		/// not seen.
		/// </summary>
		private System.Collections.Generic.List<sObject> GetAchievedAchievements ()
		{
			if (_AchievedAchievements == null) {
				_AchievedAchievements = new System.Collections.Generic.List<sObject> ();
                
				System.Collections.Generic.Dictionary<int, sObject> NewDataDict = new System.Collections.Generic.Dictionary<int, sObject> ();
				foreach (sObject obj in NewData)
					NewDataDict.Add (obj.Id.Value, obj);

				System.Collections.Generic.Dictionary<int, sObject> OldDataDict = new System.Collections.Generic.Dictionary<int, sObject> ();
				foreach (sObject obj in OldData)
					OldDataDict.Add (obj.Id.Value, obj);

				foreach (int objID in NewDataDict.Keys) {
					// get the is completed status from the new version of the object
					bool isCompleted_New = System.Convert.ToBoolean (NewDataDict [objID].Get ("IsAchieved"));

					// get the is completed status from the old version of the object
					bool isCompleted_Old = System.Convert.ToBoolean (OldDataDict [objID].Get ("IsAchieved"));

					// if the new item has been marked complete, but the old version hasn't, add it to the list
					if (isCompleted_New && !isCompleted_Old)
						_AchievedAchievements.Add (NewDataDict [objID]);
					
				}
			}

			return _AchievedAchievements;
		}

		private System.Collections.Generic.List<sObject> _UnAchievedAchievements;
		/// <summary>
		/// Mirror of GetAchievedAchievements for rows going from true to false. These rows are also
		/// sent to the platform.
		/// </summary>
		private System.Collections.Generic.List<sObject> GetUnAchievedAchievements ()
		{
			if (_UnAchievedAchievements == null) {
				_UnAchievedAchievements = new System.Collections.Generic.List<sObject> ();

				System.Collections.Generic.Dictionary<int, sObject> NewDataDict = new System.Collections.Generic.Dictionary<int, sObject> ();
				foreach (sObject obj in NewData)
					NewDataDict.Add (obj.Id.Value, obj);

				System.Collections.Generic.Dictionary<int, sObject> OldDataDict = new System.Collections.Generic.Dictionary<int, sObject> ();
				foreach (sObject obj in OldData)
					OldDataDict.Add (obj.Id.Value, obj);

				foreach (int objID in NewDataDict.Keys) {
					// get the is completed status from the new version of the object
					bool isCompleted_New = System.Convert.ToBoolean (NewDataDict [objID].Get ("IsAchieved"));

					// get the is completed status from the old version of the object
					bool isCompleted_Old = System.Convert.ToBoolean (OldDataDict [objID].Get ("IsAchieved"));

					// if the new item is no longer complete, but the old version is, add it to the list
					if (!isCompleted_New && isCompleted_Old)
						_UnAchievedAchievements.Add (NewDataDict [objID]);
				}
			}

			return _UnAchievedAchievements;
		}


		private System.Collections.Generic.Dictionary<string, sAchievement> _ParentAchievements;
		/// <summary>
		/// Lazily loads the sAchievement definitions named by NewData, keyed by Name. Single quotes
		/// are doubled so each name fits inside the quoted IN list, e.g. names a and b'c give WHERE
		/// Name IN ('a','b''c'). Names with no definition in MAIN are simply absent from the map.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, sAchievement> GetParentAchievements ()
		{
			if (_ParentAchievements == null) {
				_ParentAchievements = new System.Collections.Generic.Dictionary<string, sAchievement> ();

				// get objects tied to Name from data
				System.Collections.Generic.List<string> objectId = new System.Collections.Generic.List<string> ();
				foreach (sObject obj in NewData)
					objectId.Add (System.Convert.ToString (obj.Get ("Name")).Replace ("'", "''"));

				System.Collections.Generic.List<sAchievement> tmp_ParentAchievements = DML.Select<sAchievement> (DML.DBID.MAIN, new System.Collections.Generic.List<string> (new string [] { "Name", "HouseRulesEasyEnabled","OnAchievementStatistic" }), "WHERE Name IN ('" + string.Join ("','", objectId.ToArray ()) + "')");

				// Add throws if two definitions share a Name.
				foreach (sAchievement dbAchievement in tmp_ParentAchievements)
					_ParentAchievements.Add (dbAchievement.Name, dbAchievement);
                
			}

			return _ParentAchievements;
		}
        
		#endregion

		#region Upon BEFORE UPDATE Actions

		/// <summary>
		/// Reverts IsAchieved to false for achievements newly achieved on an easier difficulty,
		/// unless the definition has HouseRulesEasyEnabled. NewData[i] is paired with OldData[i] by
		/// position, so both lists must be in the same order.
		/// </summary>
		public void CheckHouseRules ()
		{
			// check for house rules active
			if (!OverrideIsEasierRestriction) {
                
				// check that we've already populated the list of parent statistics
				GetParentAchievements ();
                
				// iterate through each object being updated
				for (int i = 0; i < NewData.Count; i++) {
					// create a local variable for code readability
					sObject newObj = NewData [i];
					sObject oldObj = OldData [i];

					// find the base achievement this object refers to
					sAchievement achievement = !_ParentAchievements.ContainsKey (System.Convert.ToString (newObj.Get ("Name"))) ? null : _ParentAchievements [System.Convert.ToString (newObj.Get ("Name"))];

					// if we found the parent object
					if (achievement != null) {
						// if the system is actively running (could be preloading data without user permission)
						bool isApplicationPlaying = UnityEngine.Application.isPlaying && GameFlow.Instance.IsDifficultyEasier ();

						// if we're actively checking and the related parent statistic is disallowed when house rules apply
						if (isApplicationPlaying && !achievement.HouseRulesEasyEnabled && // if house rules are not allowed, then revert to old value
							// check for "Was Completed/Achieved"
							(bool)newObj.Get ("IsAchieved") == true && (bool)oldObj.Get ("IsAchieved") != true)
							NewData [i].Set ("IsAchieved", false);

					}
				}
			}

		}
        #endregion
        


        #region Incrementing Statistics

        /// <summary>
        /// Counts newly achieved achievements per OnAchievementStatistic and adds each count to the
        /// matching player statistic in one update. For example, two achievements naming stat X
        /// achieved together raise X by 2. A null or empty statistic name is skipped.
        /// </summary>
        private void IncrementOnAchievementStatistic() 
		{
   			System.Collections.Generic.Dictionary<string, int> StatToIncrement = new System.Collections.Generic.Dictionary<string, int>();
            
			foreach (sObject obj in GetAchievedAchievements()) {
				string achievementName = (string)obj.Get ("Name");

				if (GetParentAchievements().ContainsKey(achievementName) == true) {
					sAchievement parentAchievement = GetParentAchievements()[achievementName];

					if (parentAchievement.OnAchievementStatistic != null && parentAchievement.OnAchievementStatistic != string.Empty)
					{
						if(StatToIncrement.ContainsKey(parentAchievement.OnAchievementStatistic) == false)
						{
							StatToIncrement[parentAchievement.OnAchievementStatistic] = 0;
						}

						StatToIncrement[parentAchievement.OnAchievementStatistic] = StatToIncrement[parentAchievement.OnAchievementStatistic] + 1;
					}
				}
			}
            
			// Update each statistic we want to increment
			if (StatToIncrement.Keys.Count > 0)
			{
				// convert keys to an array
				string[] keys = new string[StatToIncrement.Keys.Count];
				StatToIncrement.Keys.CopyTo(keys,0);
				for (int k = 0; k < keys.Length; k++)
					keys[k] = keys[k].Replace("'", "''");


				// Only statistics that already have a player row are updated; no row is created
				// for a missing name.
				System.Collections.Generic.List<sPlayerStatistic> affectedStats = DML.Select<sPlayerStatistic>(
					DML.DBID.USER_PLAYER, 
					new System.Collections.Generic.List<string> (new string [] { "Id", "Name", "Value" }),
					"WHERE Name IN ('" + string.Join("','", keys) + "')"
				);


				System.Collections.Generic.List<sObject> updatedStats = new System.Collections.Generic.List<sObject>();
				// update each stat value with the value for it to be incremented
				foreach (sPlayerStatistic objStat in affectedStats) {
					// The stored Name comes back unescaped, so it matches the unescaped dictionary
					// key.
					objStat.Value = objStat.Value + StatToIncrement[objStat.Name];

					// add it to the lists to be updated
					updatedStats.Add (objStat);
				}

				// save data
				DML.Update (DML.DBID.USER_PLAYER, updatedStats);

			}
        }
        #endregion

        #region Submit to Platform

        /// <summary>
        /// Sends both newly achieved and newly un-achieved rows, each copied from its field
        /// dictionary. StorePlatform is called even when the list is empty.
        /// </summary>
        private void SendToPlatform()
		{
            // create list of player achievements to push to platform
			System.Collections.Generic.List<sPlayerAchievement> platformAchievements = new System.Collections.Generic.List<sPlayerAchievement> ();

			foreach (sObject obj in GetAchievedAchievements ()) {
				// create a player achievement platform object
				sPlayerAchievement platAchv = new sPlayerAchievement (obj.ToDictionary ());

				platformAchievements.Add (platAchv);
			}

			foreach (sObject obj in GetUnAchievedAchievements ()) {
				// create a player achievement platform object
				sPlayerAchievement platAchv = new sPlayerAchievement (obj.ToDictionary ());

				platformAchievements.Add (platAchv);

			}


			StatsAchievements.StatsAchievements.StorePlatform (platformAchievements);


		}
		#endregion
	}
}
