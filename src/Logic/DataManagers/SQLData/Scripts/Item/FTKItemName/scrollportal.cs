using System.Collections.Generic;
using GridEditor;
using UnityEngine;

namespace FTKItemName
{
	// Takes the hero through a magic portal to a land hex picked within a radius set by the hero's intelligence.
	public class scrollportal : FTKPickHexItem
	{
		readonly List<HexLand> m_InRange = new List<HexLand>();

		public scrollportal() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return Mathf.Max(1, FTKUtil.RoundToInt(_cow.m_CharacterStats.GetSkillValue(FTK_weaponStats2.SkillType.fortitude, false) * 10f));
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);
			m_InRange.Clear();
			_cow.m_HexLand.GetRange(GetValue(_cow), HexLand.SelectType.Land, m_InRange);
			InventoryClose();
			Movement.Instance.StartPickHex(Movement.HexPickingMode.Walkable, this);
			uiStaticMessageHud.Instance.ShowStaticMessage(FTKHub.Localized<Google2u.TextItems>("STR_" + m_ItemID), "Esc to cancel");
		}

		public override bool PickHexHasRadius()
		{
			return true;
		}

		public override bool PickHexValidCallback(HexLand _hl)
		{
			return m_InRange.Contains(_hl) && _hl.m_POI == null;
		}

		public override bool PickHexCallBack(HexLand _hl)
		{
			CharacterOverworld cow = m_Cow;
			PickHexFinishedHud();
			UsingFinished(true, false, false);
			m_InRange.Clear();
			cow.PortalMoveTo(_hl);
			return true;
		}
	}
}
