/*
 * Photon RPC handlers and helpers for a networked overworld character. A FIFO queue makes incoming
 * move RPCs play one at a time. Helper classes glide detached gear back onto a revived combat
 * avatar and then reparent it. Backpack methods keep character modifiers and inventory events in
 * step with the contents. Dungeon RPCs for skill slots, chests, doors, traps and party heal or
 * rest run visual steps on every client, while item use and slot rolls are limited to the owner in
 * the branches that check IsOwner.
 */
using GridEditor;
using Photon;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using UnityEngine;

public partial class CharacterOverworld : FTKNetworkNonMC
{
    public enum InstantiationDataCOW
    {
        /// <summary>
        /// Members after TurnIndex count up from 1, so PhotonID is 2, ArmorOverride is 14 and COUNT
        /// is 15, one more than the last slot.
        /// </summary>
        TurnIndex = 1,
        PhotonID,
        PlayerName,
        PlayerClass,
        BigHexIndex,
        SmallHexIndex,
        MainColor,
        SkinColor,
        HairColor,
        OnlyLocalChar,
        SkinType,
        HelmetOverride,
        BackpackOverride,
        ArmorOverride,
        COUNT
    }

    public enum ContainerID
    {
        LeftHand = 0,
        RightHand = 1,
        Head = 2,
        Body = 3,
        Foot = 4,
        Trinkets = 5
    }
    /// <summary>
    /// Holds the full argument list of MoveToRPCActual so that a move received while another is
    /// playing can be replayed later unchanged.
    /// </summary>
    private class MoveRPCToParam
    {
        public int _destBigIndex;
        public int _destSmallIndex;
        public int _moveCount;
        public int _pathLength;
        public MovementMode _moveMode;
        public int _nextDestBigIndex;
        public int _nextDestSmallIndex;
        public string _encounter;
        public bool _decActionPoint;
    }

    /// <summary>
    /// Plays move RPCs in the order they arrive, one at a time; m_MoveCoroutineRunning marks that a
    /// move started by this queue has not yet reported back through Next.
    /// </summary>
    private class MoveRPCQueue
    {
        List<MoveRPCToParam> m_Queue;
        bool m_MoveCoroutineRunning;

        public MoveRPCQueue()
        {
            m_Queue = new List<MoveRPCToParam>();
        }
        public void Add(CharacterOverworld _cow, MoveRPCToParam _p)
        {
            // A move starts at once only when nothing is waiting and nothing is playing. If three
            // moves arrive while the first walk runs, the second and third wait here and start in
            // arrival order.
            if (m_Queue.Count == 0 && m_MoveCoroutineRunning == false)
            {
                m_MoveCoroutineRunning = true;
                _cow.MoveToRPCActual(_p._destBigIndex,
                                    _p._destSmallIndex,
                                    _p._moveCount,
                                    _p._pathLength,
                                    _p._moveMode,
                                    _p._nextDestBigIndex,
                                    _p._nextDestSmallIndex,
                                    _p._encounter,
                                    _p._decActionPoint);
            }
            else
            {
                m_Queue.Add(_p);
            }
        }

        /// <summary>
        /// Must be called once each time a started move finishes, or the queue stays marked busy
        /// and later moves wait forever. The owner is told about every finished walk, even when
        /// nothing is waiting.
        /// </summary>
        public void Next(CharacterOverworld _cow)
        {
            m_MoveCoroutineRunning = false;
            _cow.RPCOwner("ClientWalkFinishedRPC", null);
            if (m_Queue.Count == 0)
            {
                return;
            }

            MoveRPCToParam _p = m_Queue[0];
            m_Queue.RemoveAt(0);
            // The flag is set again before the next move starts, so an Add arriving during that
            // move joins the queue behind it.
            m_MoveCoroutineRunning = true;

            _cow.MoveToRPCActual(_p._destBigIndex,
            _p._destSmallIndex,
            _p._moveCount,
            _p._pathLength,
            _p._moveMode,
            _p._nextDestBigIndex,
            _p._nextDestSmallIndex,
            _p._encounter,
            _p._decActionPoint);
        }
    }

    public enum InputControlMode
    {
        NoInput,
        MyTurn,
        OffTurn,
        OffTurnMouseOnly
    }

    public enum OverworldSize
    {
        Normal,
        Half,
        Tiny,
    }

    /// <summary>
    /// The vector versions are computed once, when the type initializes, from the float values
    /// (SCALE_TINY_VEC is 0.35 on each axis). Later changes to the floats do not update them.
    /// </summary>
    public static float SCALE_INVISIBLE = 0.001f;
    public static float SCALE_TINY = 0.35f;
    public static Vector3 SCALE_INVISIBLE_VEC = Vector3.one * SCALE_INVISIBLE;
    public static Vector3 SCALE_TINY_VEC = Vector3.one * SCALE_TINY;


    /// <summary>
    /// Normal is 0 by default, which makes the values 0 to 3.
    /// </summary>
    public enum ResurrectionType
    {
        Normal,
        Town = 1,
        Sanctum = 2,
        Combat = 3
    }

    public enum RemoteInfoText
    {
        None,
        Town,
        Shop,
        Inn,
        Service,
        GetQuest,   //5
        Combat,
        Chat,
        OptionMenu,
        Location    //9
    }


    private enum MoveType
    {
        LandMove,
        MoveBoat,
        BoatToBoat,
        EnterBoat,
        LeaveBoat,
        MoveAirShip,
        AirShipToAirShip,
        AirShipToAirDock,
        AirDockToAirShip,
        AirDockToAirDock
    }

    /// <summary>
    /// Sorts hits nearest first by distance. Both arguments must hold a value, because reading
    /// .Value on an empty nullable throws.
    /// </summary>
    private static int CompareHitDistance(RaycastHit? x, RaycastHit? y)
    {
        return x.Value.distance.CompareTo(y.Value.distance);
    }

    public class BoatBeforeEncounter
    {
        public bool m_WasOnBoat = false;
        public HexLandID m_WasBoatHex;
        public Vector3 m_StartLook;
    }

    private enum EncounterFinishAnim
    {
        None,
        FinishMovement,
        SnapDeath,
        Scatter
    }

    public enum MovementMode
    {
        Normal,
        Attack,
        AttackFinish,
        Sneak,
        SpotSneak,
        Retreat
    }

    /// <summary>
    /// Records where a detached piece of gear was in world space, glides it toward a target
    /// transform, and then parents it there.
    /// </summary>
    private class CombatReviveDetached
    {
        public Vector3 m_Pos;
        public Quaternion m_Rot;
        public Transform m_Parent;
        public Rigidbody m_RigidBody;
        public Transform m_Object;
        public bool m_IsBackpack;

        /// <summary>
        /// Only the start pose is captured here. The target parent's pose is read again on every
        /// Lerp, so the gear follows the hand even while the avatar moves.
        /// </summary>
        public CombatReviveDetached(Component _m, Transform _finalParent, bool _backpack = false)
        {
            m_Pos = _m.transform.position;
            m_Rot = _m.transform.rotation;

            m_RigidBody = _m.GetComponent<Rigidbody>();
            m_Object = _m.transform;
            m_Parent = _finalParent;
            m_IsBackpack = _backpack;
        }

        /// <summary>
        /// An alpha of 0 gives the captured pose and 1 gives the parent's current pose. Unity's
        /// Vector3.Lerp and Quaternion.Lerp clamp alpha to the range 0 to 1.
        /// </summary>
        public void Lerp(float _alpha)
        {
            m_Object.position = Vector3.Lerp(m_Pos, m_Parent.position, _alpha);

            Quaternion to = m_Parent.rotation;

            // The backpack's extra Euler(-90, 90, 0) is applied in the parent's frame. This
            // matches the local rotation that Done sets, so the piece does not jump when it is
            // reparented.
            if (m_IsBackpack == true)
                to = to * Quaternion.Euler(-90, 90, 0);

            m_Object.rotation = Quaternion.Lerp(m_Rot, to, _alpha);
        }

        /// <summary>
        /// Call this after the last Lerp. Once it is parented, the object is made kinematic so
        /// physics stops moving it, then it is snapped to the parent's origin.
        /// </summary>
        public void Done()
        {
            m_Object.transform.parent = m_Parent;
            if (m_RigidBody)
                m_RigidBody.isKinematic = true;

            m_Object.transform.localPosition = Vector3.zero;
            if (m_IsBackpack == true)
                m_Object.transform.localRotation = Quaternion.Euler(-90, 90, 0);
            else
                m_Object.transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Moves the weapon, the optional shield and the backpack of one dummy together, using the same
    /// alpha and the same finish step.
    /// </summary>
    private class CombatReviveLerp
    {
        CharacterEventListener avatar;
        CharacterDummy m_Dummy;

        CombatReviveDetached m_Weapon;
        CombatReviveDetached m_Shield;
        CombatReviveDetached m_Backpack;

        public CombatReviveLerp(CharacterDummy _dummy)
        {
            m_Dummy = _dummy;
            avatar = _dummy.m_EventListener;

            m_Weapon = new CombatReviveDetached(avatar.m_Weapon, avatar.GetWeaponHandTransform(), false);
            // With no shield, m_Shield stays null, and both Lerp and Done skip it.
            if (avatar.m_Shield)
                m_Shield = new CombatReviveDetached(avatar.m_Shield, avatar.GetShieldHandTransform(), false);
            m_Backpack = new CombatReviveDetached(avatar.m_Backpack, avatar.m_TargetChest, false);
        }

        /// <summary>
        /// Every piece is moved by the same alpha. The return value is always 0.
        /// </summary>
        public int Lerp(float _alpha)
        {
            m_Weapon.Lerp(_alpha);

            if (m_Shield != null)
                m_Shield.Lerp(_alpha);

            m_Backpack.Lerp(_alpha);

            return 0;
        }

        public int Done()
        {
            m_Weapon.Done();

            if (m_Shield != null)
                m_Shield.Done();

            m_Backpack.Done();

            return 0;
        }
    }

    public delegate void EncounterFinishedFunc();

    /// <summary>
    /// Adds one unit of the item on every client that receives the call. It applies a modifier if
    /// the item is equipped from the backpack, raises the inventory event on the owner only, and
    /// can show a "+name" popup.
    /// </summary>
    [PunRPC]
    public void AddItemToBackpackRPC(FTK_itembase.ID _item, bool _hud)
    {
        m_PlayerInventory.m_ContainerBackpack.Add(_item, 1);

        m_UIPlayMainHud.RepopQuickItems();
        // The items table is checked first. The weapons table is checked whenever that first test
        // fails, including when the item is listed but is not equipped from the backpack.
        if (FTK_itemsDB.GetDB().IsContain(_item) == true && FTK_itemsDB.GetDB().GetEntry(_item).m_BackpackEquip == true)
        {
            AddOrRemoveCharacterModifier(_item, true);
        }
        else if (FTK_weaponStats2DB.GetDB().IsContain(_item) == true && FTK_weaponStats2DB.GetDB().GetEntry(_item).m_BackpackEquip == true)
        {
            AddOrRemoveCharacterModifier(_item, true);
        }

        if (IsOwner == true)
        {
            FTKHub.Instance.m_CallEventsByName.Invoke("oncowinvadd", null);
        }

        // No popup is shown for unarmed or None. The name comes from the items table, or from the
        // weapons table if the items table has no entry.
        if (_hud == true && _item != FTK_itembase.ID.unarmed && _item != FTK_itembase.ID.None)
        {
            FTK_itembase _tobase = FTK_itemsDB.GetDB().GetEntry(_item); //item
            if (_tobase == null)
                _tobase = FTK_weaponStats2DB.GetDB().GetEntry(_item);
            if (_tobase != null)
            {
                string _altstring = "+" + _tobase.GetLocalizedName();

                // With the overworld camera on, the text shows over this character. Otherwise it
                // shows over the combat dummy, and with neither, nothing is shown.
                if (OverworldCamera.Instance.m_Camera.enabled == true)
                {
                    SpawnHudTextRPC(_altstring, string.Empty);
                }
                else if (m_CurrentDummy)
                {
                    m_CurrentDummy.SpawnHudTextRPC(_altstring, string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
                }
            }
        }
    }

    /// <summary>
    /// Calls RemoveItem _count times but removes the backpack modifier only once. A count of 0 or
    /// less removes no items but still removes the modifier.
    /// </summary>
    public void RemoveItemFromBackpack(FTK_itembase.ID _item, int _count = 1)
    {
        for (int i = 0; i < _count; i++)
            RemoveItem(PlayerInventory.ContainerID.Backpack, _item);

        if (FTK_itemsDB.GetDB().IsContain(_item) == true && FTK_itemsDB.GetDB().GetEntry(_item).m_BackpackEquip == true)
        {
            AddOrRemoveCharacterModifier(_item, false);
        }
        else if (FTK_weaponStats2DB.GetDB().IsContain(_item) == true && FTK_weaponStats2DB.GetDB().GetEntry(_item).m_BackpackEquip == true)
        {
            AddOrRemoveCharacterModifier(_item, false);
        }

        if (IsOwner == true)
        {
            FTKHub.Instance.m_CallEventsByName.Invoke("oncowinvremove", null);
        }


    }

    /// <summary>
    /// Goes through the items table and then the weapons table and adds each entry marked
    /// droppable; entries that are not droppable are skipped. The quick items and the event are
    /// refreshed once at the end, not after each item.
    /// </summary>
    public void AddAllItemsToBackpack()
    {
        FTK_itemsDB _itemdb = TableManager.Instance.Get<FTK_itemsDB>();
        FTK_weaponStats2DB _weaponDb = TableManager.Instance.Get<FTK_weaponStats2DB>();


        int _cunt = 0;
        for (_cunt = 0; _cunt < _itemdb.GetCount(); ++_cunt)
        {
            string _itemId = _itemdb.GetID(_cunt);
            FTK_itembase _item = _itemdb.GetEntryByStringID(_itemId);

            if (_item.m_Dropable == true)
            {
                FTK_itembase.ID _addItemId = FTK_itembase.GetEnum(_itemId);

                AddItemToBackpack(_addItemId, false);
            }
        }


        for (int _weaponCount = 0; _weaponCount < _weaponDb.GetCount(); ++_weaponCount)
        {
            string _itemId = _weaponDb.GetID(_weaponCount);
            FTK_itembase _item = _weaponDb.GetEntryByStringID(_itemId);

            if (_item.m_Dropable == true)
            {
                FTK_itembase.ID _addItemId = FTK_itembase.GetEnum(_itemId);

                AddItemToBackpack(_addItemId, false);

            }

            _cunt++;
        }

        m_UIPlayMainHud.RepopQuickItems();
        if (IsOwner == true)
        {
            FTKHub.Instance.m_CallEventsByName.Invoke("oncowinvremove", null);
        }
    }


    #region slots
    /// <summary>
    /// Chooses a skill test from the slot name; an unknown name does nothing. The door or trap
    /// supplies a slot output ID, and that table row gives the skill to test and the slot count.
    /// </summary>
    [PunRPC]
    public void StartDungeonSlots(string _slot)
    {
        if (_slot == "DoorBash")
        {

            DungeonDoor _bashDoor = FTKHub.Instance.GetDioramaDungeon().m_DoorToBash.GetComponent<DungeonDoor>();

            FTK_slotOutput.ID _resultCat = _bashDoor.GetDoorBashOutput(this);

            FTK_slotOutput _driverDB = FTK_slotOutputDB.GetDB().GetEntry(_resultCat);

            // DoorBash and TrapProceed compute the test on every client that receives the call,
            // while TrapDisarm and MiniEncounter compute it on the owner only.
            FTKUI.Instance.m_PlayerSlots.ComputeSkillTestResults(this, _driverDB.m_TestSkill, SlotSystemBase.SlotType.doorbash, _driverDB.m_SlotAmount);
        }
        else if (_slot == "TrapProceed")
        {
            FTK_slotOutput.ID _resultCat = FTKHub.Instance.GetDioramaDungeon().m_ActiveTrap.GetProceedOutput(this);
            FTK_slotOutput _driverDB = FTK_slotOutputDB.GetDB().GetEntry(_resultCat);

            FTKUI.Instance.m_PlayerSlots.ComputeSkillTestResults(this, _driverDB.m_TestSkill, SlotSystemBase.SlotType.trapproceed, _driverDB.m_SlotAmount);//trapproceed
        }
        else if (_slot == "TrapDisarm")
        {
            // The animation plays on every client, but the test below runs only on the owner.
            m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.ItemUse); // show for everyone
            if (IsOwner == true)
            {
                FTK_slotOutput.ID _resultCat = FTKHub.Instance.GetDioramaDungeon().m_ActiveTrap.GetDisarmOutput(this);
                FTK_slotOutput _driverDB = FTK_slotOutputDB.GetDB().GetEntry(_resultCat);
                FTKUI.Instance.m_PlayerSlots.ComputeSkillTestResults(this, _driverDB.m_TestSkill, SlotSystemBase.SlotType.trapdisarm, _driverDB.m_SlotAmount);
            }
        }
        else if (_slot == "MiniEncounter")
        {
            m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.ItemUse); // show for everyone
            if (IsOwner == true)
            {
                // The character must be on a hex whose POI is a MiniHexDungeon, or the "as" cast
                // yields null and the next line throws.
                MiniHexDungeon _minidungeon = m_HexLand.m_POI as MiniHexDungeon;
                FTK_dungeonMiniEncounter _encounterRow = FTK_dungeonMiniEncounterDB.GetDB().GetEntry(_minidungeon.m_CurrentDungeonMiniEncounter);
                FTK_slotOutput _resultcat = FTK_slotOutputDB.GetDB().GetEntry(_encounterRow.m_SlotRoll);
                FTKUI.Instance.m_PlayerSlots.ComputeSkillTestResults(this, _resultcat.m_TestSkill, SlotSystemBase.SlotType.dungeonminiencounter, _resultcat.m_SlotAmount);
            }
        }
    }
    #endregion

    #region Identify
    /// <summary>
    /// The owner uses up an identify scroll from the backpack, and every client plays the animation
    /// and reveals the chest in the current section.
    /// </summary>
    [PunRPC]
    public void IdentifyChest()
    {
        if (IsOwner == true)
        {
            FTKItemName.FTKItem _item = FTKItemName.FTKItem.Get(FTK_itembase.ID.scrollidentify);
            _item.OnUse(this, m_PlayerInventory.m_ContainerBackpack.m_ID);
        }

        m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.ItemUse);

        if (DungeonScroller.Instance.m_SectionCurrent.m_EncounterProps is EncounterChest)
        {
            EncounterChest _encounterChest = DungeonScroller.Instance.m_SectionCurrent.m_EncounterProps as EncounterChest;
            _encounterChest.IdentifyChest(DungeonScroller.Instance.m_EncounterType);
        }
        else
        {
            Debug.LogError("NO CHEST, CHECK CODE");
        }
    }
    #endregion

    #region encounter block
    [PunRPC]
    public void EncounterOpen()
    {
        GameLogic.Instance.m_DungeonScroller.EncounterOpen(m_FTKPlayerID);
    }

    /// <summary>
    /// A success opens the door and passes on whether it was bashed. A failure has the door damage
    /// this character's current dummy.
    /// </summary>
    [PunRPC]
    public void DoorOpen(bool _success, bool _isBash)
    {
        if (_success == true)
        {
            DioramaDungeon _dungeon = FTKHub.Instance.m_ActiveDiorama as DioramaDungeon;
            _dungeon.m_DoorToBash.DoorOpen(this, _isBash);
        }
        else
        {
            DioramaDungeon _dungeon = FTKHub.Instance.m_ActiveDiorama as DioramaDungeon;
            _dungeon.m_DoorToBash.GetComponent<DungeonDoor>().DamagePlayer(m_CurrentDummy);
        }
    }

    /// <summary>
    /// There are three outcomes. Destroy makes the owner use the wax item and starts the trap's
    /// destroy sequence. A plain disarm only disarms the trap. A failure sets the trap off on this
    /// player's dummy, found by m_FTKPlayerID.
    /// </summary>
    [PunRPC]
    public void DisarmTrap(bool _success, bool _isDestroy)
    {
        if (_success == true)
        {
            if (_isDestroy == true)
            {//trap destroy
                if (IsOwner == true)
                {
                    if (HasInventoryItem(FTK_itembase.ID.conGolfwaxit) == true)
                    {
                        FTKItemName.FTKItem _itemwax = FTKItemName.FTKItem.Get(FTK_itembase.ID.conGolfwaxit);
                        _itemwax.OnUse(this, m_PlayerInventory.m_ContainerBackpack.m_ID);
                        _itemwax.UsingFinished(true);
                    }
                    else
                    {
                        Debug.LogError("DisarmTrap Error");
                    }
                }

                if (DungeonScroller.Instance.m_SectionCurrent.m_ActiveTrap)
                {
                    // The destroy sequence runs as a coroutine on this component, on each client
                    // that receives the call.
                    StartCoroutine(DungeonScroller.Instance.m_SectionCurrent.m_ActiveTrap.DestroyTrapSequence());
                }
                else
                    Debug.LogError("NO TRAP, CHECK CODE");
            }
            else
            {//trap is not destroyed, just disarmed
                DioramaDungeon _dungeon = FTKHub.Instance.m_ActiveDiorama as DioramaDungeon;
                _dungeon.m_ActiveTrap.DisarmTrap();
            }
        }
        else
        {
            CharacterDummy _player = EncounterSession.Instance.m_Dummies[m_FTKPlayerID];
            DioramaDungeon _dungeon = FTKHub.Instance.m_ActiveDiorama as DioramaDungeon;
            _dungeon.m_ActiveTrap.Activate(_player, true);
        }
    }


    /// <summary>
    /// Only the owning client runs the heal, so a call sent to every client heals the party once.
    /// </summary>
    [PunRPC]
    public void PartyHeal()
    {
        if (IsOwner == true)
        {
            DoPartyHeal();
        }
    }

    /// <summary>
    /// Like PartyHeal, only the owning client acts, so the rest happens once.
    /// </summary>
    [PunRPC]
    public void PartyRest()
    {
        if (IsOwner == true)
        {
            DoPartyRest();
        }
    }
    #endregion
}
