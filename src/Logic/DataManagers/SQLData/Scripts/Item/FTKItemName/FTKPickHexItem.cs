namespace FTKItemName
{
	// An item used on a hex the hero picks on the map (Movement.StartPickHex).
	public class FTKPickHexItem : ConsumableBase, Movement.IPickHexClient
	{
		public FTKPickHexItem() : base()
		{
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return CanUseOverworld(_cow);
		}

		public virtual bool PickHexCallBack(HexLand _hl)
		{
			PickHexFinishedHud();
			UsingFinished(true, false, false);
			return true;
		}

		public virtual void PickHexCancelCallback()
		{
			PickHexFinishedHud();
			UsingFinished(false, false, false);
		}

		public virtual bool PickHexValidCallback(HexLand _hl)
		{
			return _hl != null;
		}

		public virtual bool PickHexHasRadius()
		{
			return false;
		}

		public virtual int EffectRadius()
		{
			return 0;
		}

		// takes down the "pick a hex" message
		public void PickHexFinishedHud()
		{
			if (uiStaticMessageHud.Instance)
				uiStaticMessageHud.Instance.DisableStaticMessage();
			if (m_Cow && m_Cow.m_UIPlayMainHud)
				m_Cow.m_UIPlayMainHud.UpdateHud();
		}
	}
}
