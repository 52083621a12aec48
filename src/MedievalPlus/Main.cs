/*
 * Adds a secret variant of the Medieval faction with four new units and one rider subunit, all
 * built from copies of base-game assets plus meshes from an embedded asset bundle. Init loads the
 * bundle into the shared static field, creates the units, and registers renamed copies of weapons,
 * moves, unit bases, clothes, effects and an explosion in SLMA's object pool under new names. Each
 * Set* method receives one object at a time and changes it only when it is one of those pool
 * entries (or, for spawned units, has the same name), so Init has to run first. SetBlueprint fills
 * in unit stats, outfits and move lists. The other methods then reshape the copied prefabs and
 * spawned bodies, linking effects, explosions and moves to each other through pool lookups.
 */
global using System;
global using System.Collections.Generic;
global using static MedievalPlus.UManager;
global using static SLMACore.LLogic;
using System.Reflection;
using UnityEngine;
using BepInEx;
using Landfall.TABS;
using DM;
using Landfall.TABS.GameMode;
using static FunctionMedPlus.EController;
using System.Linq;
using SLMACore;
using FunctionMedPlus;

namespace MedievalPlus;

/// <summary>
/// Holds the shared state (the bundle and the heading string) and one customization method per
/// asset category. Every method is static, so pool lookups and the loaded bundle are global to the
/// plugin.
/// </summary>
public static class UManager
{
    /// <summary>
    /// Init and SetBlueprint assign divider lines and section titles to this field so that the
    /// assignments work as headings in the code. Each assignment replaces the previous value.
    /// </summary>
    public static string comment;
    /// <summary>
    /// Set by LoadBundle from the assembly's embedded resource. Every Utility loader calls
    /// LoadAsset on it, so calling any of them before LoadBundle has run fails with a null
    /// reference.
    /// </summary>
    public static AssetBundle bundle;

    /// <summary>
    /// Must finish before any Set* method runs, because those methods compare their argument with
    /// pool entries that are added here. The steps inside follow a fixed order: bundle, faction
    /// flags, units, then pool objects.
    /// </summary>
    public static void Init(LandfallContentDatabase db)
    {
        // Loaded first because the GunAxe pool entry below is created from a bundle asset through
        // Utility.LoadBundleGameObject, and that call reads the static bundle field.
        LoadBundle("medievalplusbundle");

        // One base-game sprite that is reused as the icon argument for most pool entries and for
        // the rider subunit.
        Sprite Icon128Swordsman = (Sprite)SLMALoader.SDic["sprites"]["Icons_128x128_Swordsman2"];

        comment = "----------------------------------------------------------------------------------------------------------------------------";
        comment = "Customizing Faction";
        comment = "----------------------------------------------------------------------------------------------------------------------------";

        // The existing Medieval faction is edited in place rather than copied, so the flags below
        // and the units added to it apply to that same base-game faction object.
        Faction MedievalPlus = (Faction)SLMALoader.SDic["factions"]["Medieval"];
        // These private faction fields are addressed by their string names through SLMA's field
        // setter. Renaming either field in the game's Faction class would break these two calls.
        SLMA.s.SetField<Faction>(MedievalPlus, "m_isSecret", true);
        SLMA.s.SetField<Faction>(MedievalPlus, "m_lockSecrets", true);

        comment = "----------------------------------------------------------------------------------------------------------------------------";
        comment = "Custom Units";
        comment = "----------------------------------------------------------------------------------------------------------------------------";

        comment = "--------- Medieval++ ----------";

        // Each unit is created with only a name and an icon and is attached to the faction with
        // its own integer argument (4, 7, 9, 10). Everything else about the unit is filled in
        // later by SetBlueprint, which looks it up by this exact name string.
        SLMATool.AddUnitToFaction(SLMATool.CreateUnit("Pavise Crossbowman", null, null, (Sprite)SLMALoader.SDic["sprites"]["Icons_repeatingcrossbow_1"]), MedievalPlus, 4);
        SLMATool.AddUnitToFaction(SLMATool.CreateUnit("Winged Hussar", null, null, (Sprite)SLMALoader.SDic["sprites"]["Icons_128x128_MountedKnight"]), MedievalPlus, 7);
        SLMATool.AddUnitToFaction(SLMATool.CreateUnit("Hunter Knight", null, null, (Sprite)SLMALoader.SDic["sprites"]["Flintlock1"]), MedievalPlus, 9);
        SLMATool.AddUnitToFaction(SLMATool.CreateUnit("Subjugator", null, null, (Sprite)SLMALoader.SDic["sprites"]["Icons_128x128_Swordsman"]), MedievalPlus, 10);

        comment = "--------- Subunits ----------";

        // The rider is created in the Subunits faction and is not added to the Medieval faction.
        // SetBlueprint later fetches it through SLMATool.SLMADic by this name and places it in the
        // Winged Hussar's Riders field, so the two name strings must stay identical.
        SLMATool.CreateUnit("Winged Hussar Rider", null, (Faction)SLMALoader.SDic["factions"]["Subunits"], Icon128Swordsman);

        comment = "----------------------------------------------------------------------------------------------------------------------------";
        comment = "Custom Weapons";
        comment = "----------------------------------------------------------------------------------------------------------------------------";

        // Each AddObject copies a base-game prefab into the pool under a new name. Later methods
        // identify these copies only by that name through GetObject, so renaming an entry here
        // means updating every GetObject call that uses it.
        SLMA.UPool.MyPool.AddObject("PaviseCrossbow", (GameObject)SLMALoader.SDic["weapons"]["Crossbow"], true, HideFlags.DontSave, Icon128Swordsman, 5234123, false);
        SLMA.UPool.MyPool.AddObject("WingedHussarLance", (GameObject)SLMALoader.SDic["weapons"]["Halberd"], true, HideFlags.DontSave, Icon128Swordsman, 64532423, false);
        // Unlike the other weapons, GunAxe is created from a bundle asset instead of a base-game
        // weapon, which is why LoadBundle has to run earlier in Init.
        SLMA.UPool.MyPool.AddObject("GunAxe", Utility.LoadBundleGameObject("GunAxe"), true, HideFlags.DontSave, null, 766546345, Icon128Swordsman);
        SLMA.UPool.MyPool.AddObject("SubjugatorTitanShield", (GameObject)SLMALoader.SDic["weapons"]["Maceshield"], true, HideFlags.DontSave, Icon128Swordsman, 5342342, false);
        SLMA.UPool.MyPool.AddObject("SubjugatorSword", (GameObject)SLMALoader.SDic["weapons"]["FlamingSword"], true, HideFlags.DontSave, Icon128Swordsman, 4563543, false);

        comment = "----------------------------------------------------------------------------------------------------------------------------";
        comment = "Custom Abilities";
        comment = "----------------------------------------------------------------------------------------------------------------------------";

        // Move entries are copies of existing base-game abilities. SetCombatMove later rewrites
        // their components, for example turning the Mechanic_Tank copy into a carried pavise
        // shield.
        SLMA.UPool.MyPool.AddObject("Move_Pavise", (GameObject)SLMALoader.SDic["moves"]["Mechanic_Tank"], true, HideFlags.DontSave, Icon128Swordsman, 42343212, false);
        SLMA.UPool.MyPool.AddObject("Move_SubjugationDeath", (GameObject)SLMALoader.SDic["moves"]["Move_ReaperDeath"], true, HideFlags.DontSave, Icon128Swordsman, 5234312, false);
        SLMA.UPool.MyPool.AddObject("Move_DeterminantLaugh", (GameObject)SLMALoader.SDic["moves"]["Head_up"], true, HideFlags.DontSave, Icon128Swordsman, 64535234, false);
        SLMA.UPool.MyPool.AddObject("Move_QuickSlash", (GameObject)SLMALoader.SDic["moves"]["SpinSlashKhopesh"], true, HideFlags.DontSave, Icon128Swordsman, 64523423, false);
        SLMA.UPool.MyPool.AddObject("Move_SuspenseAura", (GameObject)SLMALoader.SDic["moves"]["Fog"], true, HideFlags.DontSave, Icon128Swordsman, 6234323, false);
        SLMA.UPool.MyPool.AddObject("Move_BrutalParry", (GameObject)SLMALoader.SDic["moves"]["SwordArtParry"], true, HideFlags.DontSave, Icon128Swordsman, 35242343, false);

        comment = "----------------------------------------------------------------------------------------------------------------------------";
        comment = "Custom Unit Bases";
        comment = "----------------------------------------------------------------------------------------------------------------------------";

        // Unit bases are separate copies for each unit, so SetUnits can tell the units apart by
        // the base object's name and rescale them one by one without touching the shared Humanoid,
        // Horse or Stiffy bases.
        SLMA.UPool.MyPool.AddObject("PaviseCrossbowman_Base", (GameObject)SLMALoader.SDic["bases"]["Humanoid"], true, HideFlags.DontSave, Icon128Swordsman, 7453232, false);
        SLMA.UPool.MyPool.AddObject("WingedHussar_Base", (GameObject)SLMALoader.SDic["bases"]["Humanoid"], true, HideFlags.DontSave, Icon128Swordsman, 23423432, false);
        SLMA.UPool.MyPool.AddObject("HussarHorse_Base", (GameObject)SLMALoader.SDic["bases"]["Horse"], true, HideFlags.DontSave, Icon128Swordsman, 67243232, false);
        SLMA.UPool.MyPool.AddObject("HunterKnight_Base", (GameObject)SLMALoader.SDic["bases"]["Humanoid"], true, HideFlags.DontSave, Icon128Swordsman, 74564534, false);
        // The Subjugator is built on the Stiffy base. Its armature sits at Mesh/Armature, whereas
        // the Humanoid-based Hunter Knight's armature sits under Rigidbodies, and SetUnits walks
        // these two paths accordingly.
        SLMA.UPool.MyPool.AddObject("Subjugator_Base", (GameObject)SLMALoader.SDic["bases"]["Stiffy"], true, HideFlags.DontSave, Icon128Swordsman, 52422340, false);

        comment = "----------------------------------------------------------------------------------------------------------------------------";
        comment = "Custom Clothing";
        comment = "----------------------------------------------------------------------------------------------------------------------------";

        // Three of the clothing entries are copies of the same mask prefab. Each one gets a
        // different bundle mesh and materials in SetClothes, which tells them apart by reference.
        SLMA.UPool.MyPool.AddObject("HunterKnight_Helmet", (GameObject)SLMALoader.SDic["clothes"]["Misc_Mask001"], true, HideFlags.DontSave, Icon128Swordsman, 34243333, false);
        SLMA.UPool.MyPool.AddObject("LeperKing_Mask", (GameObject)SLMALoader.SDic["clothes"]["Misc_Mask001"], true, HideFlags.DontSave, Icon128Swordsman, 64573423, false);
        SLMA.UPool.MyPool.AddObject("Subjugator_ShoulderCover", (GameObject)SLMALoader.SDic["clothes"]["Ancient_ShoulderPad001"], true, HideFlags.DontSave, Icon128Swordsman, 523432213, false);
        SLMA.UPool.MyPool.AddObject("Subjugator_Helmet", (GameObject)SLMALoader.SDic["clothes"]["Misc_Mask001"], true, HideFlags.DontSave, Icon128Swordsman, 64535344, false);

        comment = "----------------------------------------------------------------------------------------------------------------------------";
        comment = "Custom Projectiles";
        comment = "----------------------------------------------------------------------------------------------------------------------------";

        comment = "----------------------------------------------------------------------------------------------------------------------------";
        comment = "Custom Effect";
        comment = "----------------------------------------------------------------------------------------------------------------------------";

        // The effect and explosion entries pass null for the icon and 0 for the number, unlike
        // every entry above them.
        SLMA.UPool.MyPool.AddObject("Eff_AttackBuff", (GameObject)SLMALoader.SDic["effects"]["E_Enrage"], true, HideFlags.DontSave, null, 0, false);
        // Eff_Bleeding is later handed to the Subjugator's sword and shield as their on-hit effect
        // in SetWeapon. SetEffects gives it the tint copied from the base E_Enrage effect.
        SLMA.UPool.MyPool.AddObject("Eff_Bleeding", (GameObject)SLMALoader.SDic["effects"]["E_Blowdart"], true, HideFlags.DontSave, null, 0, false);

        comment = "----------------------------------------------------------------------------------------------------------------------------";
        comment = "Custom Explosions";
        comment = "----------------------------------------------------------------------------------------------------------------------------";

        // This explosion copy is customized in SetExplosion and is spawned by the
        // Move_SubjugationDeath move, which SetCombatMove points at it.
        SLMA.UPool.MyPool.AddObject("E_SubjugationDeath", (GameObject)SLMALoader.SDic["explosions"]["E_FireWork"], true, HideFlags.DontSave, null, 0, false);
    }

    /// <summary>
    /// Runs once for each blueprint and matches on unit.Entity.Name, so only the five names created
    /// in Init are changed. Any other unit passes through every if test untouched.
    /// </summary>
    public static void SetBlueprint(UnitBlueprint unit, LandfallContentDatabase db)
    {

        comment = "------------------------------------------";
        comment = "Medieval+";
        comment = "------------------------------------------";

        if (unit.Entity.Name == "Pavise Crossbowman")
        {
            // Sets the unit's cost through the SLMA helper. The values rise across the roster:
            // 500, 1200, 1750 and 3000.
            SLMATool.UnitCost(unit, 500);
            // The pool copy of the base is assigned here, not the base-game Humanoid. This is what
            // lets SetUnits recognise spawned Pavise Crossbowmen by their base name.
            unit.UnitBase = SLMA.UPool.MyPool.GetObject("PaviseCrossbowman_Base");
            // The vocal, death and pitch fields are set by their string names through SLMA's
            // setter. The sound paths are lookup keys that must match the game's own strings
            // character for character.
            SLMA.s.SetField<UnitBlueprint>(unit, "VocalRef", "Reinassance Attack Vocals/Musket");
            SLMA.s.SetField<UnitBlueprint>(unit, "DeathRef", "Reinassance Death Vocals/Musket");
            SLMA.s.SetField<UnitBlueprint>(unit, "VoicePitch", 0.7f);
            // With maxSizeRandom and minSizeRandom both set to 1 and sizeMultiplier set to 1,
            // every unit of this type spawns at the same size. SetUnits then applies its own fixed
            // scale on top.
            unit.health = 120f;
            unit.maxSizeRandom = 1;
            unit.minSizeRandom = 1;
            unit.sizeMultiplier = 1;
            unit.balanceMultiplier = 100f;
            unit.removeCloseRangeMiss = true;
            unit.damageMultiplier = 1.2f;
            // A two-handed hold fits the crossbow, which SetWeapon enlarges and re-anchors. The
            // left hand is left empty on the next lines.
            unit.holdinigWithTwoHands = true;
            unit.RightWeapon = SLMA.UPool.MyPool.GetObject("PaviseCrossbow");
            unit.LeftWeapon = null;
            // The 11 clothing props here are matched by the 11 PropItemData entries built below.
            unit.m_props = new GameObject[] {
                (GameObject)SLMALoader.SDic["clothes"]["Ancient_Arrowtube001"],
                (GameObject)SLMALoader.SDic["clothes"]["asia_chukonu_quiver001"],
                (GameObject)SLMALoader.SDic["clothes"]["Medieval_Archer_Belt"],
                (GameObject)SLMALoader.SDic["clothes"]["Ancient_Shirt001"],
                (GameObject)SLMALoader.SDic["clothes"]["evil_firewhip_pants001"],
                (GameObject)SLMALoader.SDic["clothes"]["Farmer_Belt001"],
                (GameObject)SLMALoader.SDic["clothes"]["evil_cleric_gloves001"],
                (GameObject)SLMALoader.SDic["clothes"]["legacy_pharao_Upperwristband001"],
                (GameObject)SLMALoader.SDic["clothes"]["ottomanian_scarf001"],
                (GameObject)SLMALoader.SDic["clothes"]["legacy_flagbearer_hat002"],
                (GameObject)SLMALoader.SDic["clothes"]["MCHelmet002"],
            };
            // In each PropItemData entry, m_colors and m_isTeamColor are the same length, giving
            // one team-color flag for each color slot. Position offsets are zero and scales are
            // one, so the props keep their default placement.
            PropItemData[] d = new PropItemData[11];
            d[0] = new PropItemData { m_colors = new int[3] { 53, 53, 53 }, m_isTeamColor = new bool[3] { false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[1] = new PropItemData { m_colors = new int[3] { 51, 0, 53 }, m_isTeamColor = new bool[3] { false, true, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[2] = new PropItemData { m_colors = new int[6] { 74, 53, 53, 0, 51, 53 }, m_isTeamColor = new bool[6] { false, false, false, true, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[3] = new PropItemData { m_colors = new int[2] { 0, 52 }, m_isTeamColor = new bool[2] { true, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[4] = new PropItemData { m_colors = new int[2] { 51, 75 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[5] = new PropItemData { m_colors = new int[2] { 0, 75 }, m_isTeamColor = new bool[2] { true, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[6] = new PropItemData { m_colors = new int[3] { 52, 0, 0 }, m_isTeamColor = new bool[3] { false, true, true }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[7] = new PropItemData { m_colors = new int[1] { 76 }, m_isTeamColor = new bool[1] { false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[8] = new PropItemData { m_colors = new int[1] { 0 }, m_isTeamColor = new bool[1] { true }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[9] = new PropItemData { m_colors = new int[3] { 76, 6, 76 }, m_isTeamColor = new bool[3] { false, true, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[10] = new PropItemData { m_colors = new int[3] { 76, 76, 76 }, m_isTeamColor = new bool[3] { false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            // The whole array replaces any prop data the blueprint had before.
            unit.m_propData = d;
            // Gives the unit the pavise shield move as a spawned child. SetCombatMove turns that
            // copy into a flat box-collider shield with a bundle mesh.
            unit.objectsToSpawnAsChildren = new GameObject[] { SLMA.UPool.MyPool.GetObject("Move_Pavise") };
        }

        // The rider is configured apart from its horse. The Winged Hussar branch only points at
        // this blueprint through the Riders field.
        if (unit.Entity.Name == "Winged Hussar Rider")
        {
            unit.health = 250f;
            unit.UnitBase = SLMA.UPool.MyPool.GetObject("WingedHussar_Base");
            SLMA.s.SetField<UnitBlueprint>(unit, "VocalRef", "Reinassance Attack Vocals/Jouster");
            SLMA.s.SetField<UnitBlueprint>(unit, "DeathRef", "Reinassance Death Vocals/Jouster");
            SLMA.s.SetField<UnitBlueprint>(unit, "VoicePitch", 0.7f);
            unit.maxSizeRandom = 1;
            unit.minSizeRandom = 1;
            unit.sizeMultiplier = 1;
            unit.holdinigWithTwoHands = false;
            unit.RightWeapon = SLMA.UPool.MyPool.GetObject("WingedHussarLance");
            // The left-hand shield is a base-game weapon taken straight from the loader
            // dictionary, not a pool copy, so SetWeapon does not alter it.
            unit.LeftWeapon = (GameObject)SLMALoader.SDic["weapons"]["Aztec_Shield_02"];
            // Eleven props, matched by the eleven data entries below. Some color slots use -1, and
            // those slots are passed to the game as they are.
            unit.m_props = new GameObject[] {
                (GameObject)SLMALoader.SDic["clothes"]["wingedhussar_helmet001"],
                (GameObject)SLMALoader.SDic["clothes"]["wingedhussar_armor001"],
                (GameObject)SLMALoader.SDic["clothes"]["Western_shoes002"],
                (GameObject)SLMALoader.SDic["clothes"]["good_glaive_pants001"],
                (GameObject)SLMALoader.SDic["clothes"]["Medieval_Shirt002"],
                (GameObject)SLMALoader.SDic["clothes"]["good_skirt001"],
                (GameObject)SLMALoader.SDic["clothes"]["Western_gloves001"],
                (GameObject)SLMALoader.SDic["clothes"]["Asia_ShoulderPad001"],
                (GameObject)SLMALoader.SDic["clothes"]["Crusader_Knight_ShoulderPad"],
                (GameObject)SLMALoader.SDic["clothes"]["western_beard007"],
                (GameObject)SLMALoader.SDic["clothes"]["evil_cleric_gloves001"],
            };

            PropItemData[] d = new PropItemData[11];
            d[0] = new PropItemData { m_colors = new int[2] { 67, 76 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[1] = new PropItemData { m_colors = new int[6] { 68, 76, 52, -1, 76, 67 }, m_isTeamColor = new bool[6] { false, false, false, false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[2] = new PropItemData { m_colors = new int[1] { -1 }, m_isTeamColor = new bool[1] { false }, m_positionOffset = new Vector3(0f, 0.0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[3] = new PropItemData { m_colors = new int[2] { 53, -1 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[4] = new PropItemData { m_colors = new int[1] { 53 }, m_isTeamColor = new bool[1] { false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[5] = new PropItemData { m_colors = new int[3] { 53, 76, 0 }, m_isTeamColor = new bool[3] { false, false, true }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[6] = new PropItemData { m_colors = new int[1] { 76 }, m_isTeamColor = new bool[1] { false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[7] = new PropItemData { m_colors = new int[3] { 51, 67, 76 }, m_isTeamColor = new bool[3] { false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[8] = new PropItemData { m_colors = new int[2] { 67, -1 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[9] = new PropItemData { m_colors = new int[1] { 49 }, m_isTeamColor = new bool[1] { false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[10] = new PropItemData { m_colors = new int[3] { 76, 76, 76 }, m_isTeamColor = new bool[3] { false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            unit.m_propData = d;
        }

        // The purchasable Winged Hussar is the horse. It uses the horse base and carries the rider
        // blueprint defined above.
        if (unit.Entity.Name == "Winged Hussar")
        {
            SLMATool.UnitCost(unit, 1200);
            // Because the horse base is a pool copy, SetUnits can configure its MountPos behaviour
            // so that it dies along with its rider.
            unit.UnitBase = SLMA.UPool.MyPool.GetObject("HussarHorse_Base");
            SLMA.s.SetField<UnitBlueprint>(unit, "VocalRef", "Reinassance Attack Vocals/Jouster");
            SLMA.s.SetField<UnitBlueprint>(unit, "DeathRef", "Reinassance Death Vocals/Jouster");
            SLMA.s.SetField<UnitBlueprint>(unit, "VoicePitch", 0.7f);
            unit.health = 500f;
            // This is a relative change: the blueprint's existing turn speed is multiplied by
            // 0.25, so a value of 4 would become 1.
            unit.turnSpeed *= 0.25f;
            unit.maxSizeRandom = 1;
            unit.minSizeRandom = 1;
            unit.sizeMultiplier = 1;
            // A mass multiplier of 15 and a movement multiplier of 3.5 set up the heavy cavalry
            // charge, together with the CavalryCharge move given further down.
            unit.massMultiplier = 15f;
            unit.movementSpeedMuiltiplier = 3.5f;
            unit.damageMultiplier = 1.2f;
            unit.m_props = new GameObject[] {
                (GameObject)SLMALoader.SDic["clothes"]["Crusader_Horse_Armor_Head"],
                (GameObject)SLMALoader.SDic["clothes"]["Crusader_Horse_Armor_Neck"],
                (GameObject)SLMALoader.SDic["clothes"]["Crusader_Horse_Brittle"],
                (GameObject)SLMALoader.SDic["clothes"]["Horse_Mane_Pinto"],
                (GameObject)SLMALoader.SDic["clothes"]["Horse_saddleblanket001"],
             };
            // Five data entries, one for each of the five horse props listed just above.
            unit.m_propData = new PropItemData[5]
            {
                new PropItemData {m_colors = new int[3]{ 76, 67, 1}, m_isTeamColor = new bool[3]{false,false,true}, m_positionOffset = new Vector3(0f, 0.0f, 0f), m_scale = new Vector3(1f, 1f, 1f)},
                new PropItemData {m_colors = new int[3]{ -1, 72, 67}, m_isTeamColor = new bool[3]{false,false,false}, m_positionOffset = new Vector3(0f, 0.0f, 0f), m_scale = new Vector3(1f, 1f, 1f)},
                new PropItemData {m_colors = new int[1]{ 47}, m_isTeamColor = new bool[1]{false}, m_positionOffset = new Vector3(0f, 0.0f, 0f), m_scale = new Vector3(1f, 1f, 1f)},
                new PropItemData {m_colors = new int[1]{ 0}, m_isTeamColor = new bool[1]{true}, m_positionOffset = new Vector3(0f, 0.0f, 0f), m_scale = new Vector3(1f, 1f, 1f)},
                new PropItemData {m_colors = new int[2]{ 76, 67}, m_isTeamColor = new bool[2]{false,false}, m_positionOffset = new Vector3(0f, 0.0f, 0f), m_scale = new Vector3(1f, 1f, 1f)},
            };
            // These moves are base-game objects used directly from the loader dictionary, so
            // SetCombatMove does not touch them.
            unit.objectsToSpawnAsChildren = new GameObject[] { (GameObject)SLMALoader.SDic["moves"]["Small_Hover"], (GameObject)SLMALoader.SDic["moves"]["CavalryCharge"], (GameObject)SLMALoader.SDic["moves"]["Move_SpeedExplosions_Cavalry"] };
            // The rider is read from SLMATool.SLMADic by name. It has to exist there already, and
            // Init creates it before any blueprint is set.
            SLMA.s.SetField<UnitBlueprint>(unit, "Riders", new UnitBlueprint[] { (UnitBlueprint)SLMATool.SLMADic["Winged Hussar Rider"] });
        }

        // The Hunter Knight holds a GunAxe in each hand. Both hands share the same pool entry,
        // which SetWeapon matches by reference.
        if (unit.Entity.Name == "Hunter Knight")
        {
            SLMATool.UnitCost(unit, 1750);
            unit.UnitBase = SLMA.UPool.MyPool.GetObject("HunterKnight_Base");
            SLMA.s.SetField<UnitBlueprint>(unit, "VocalRef", "Medieval Attack Vocals/Knight");
            SLMA.s.SetField<UnitBlueprint>(unit, "DeathRef", "Medieval Death Vocals/Knight");
            // The footstep reference uses the same string-field setter as the vocals, giving this
            // unit heavy footsteps.
            SLMA.s.SetField<UnitBlueprint>(unit, "footRef", "Footsteps/Big");
            SLMA.s.SetField<UnitBlueprint>(unit, "VoicePitch", 0.75f);
            unit.health = 950f;
            unit.maxSizeRandom = 1;
            unit.minSizeRandom = 1;
            unit.sizeMultiplier = 1;
            unit.massMultiplier = 10;
            unit.stepMultiplier = 2;
            unit.movementSpeedMuiltiplier = 2;
            unit.RightWeapon = SLMA.UPool.MyPool.GetObject("GunAxe");
            unit.LeftWeapon = SLMA.UPool.MyPool.GetObject("GunAxe");
            // Fifteen props; the last one is the pool helmet that SetClothes reshapes with a
            // bundle mesh.
            unit.m_props = new GameObject[] {
                (GameObject)SLMALoader.SDic["clothes"]["SkeletonMask002"],
                (GameObject)SLMALoader.SDic["clothes"]["MummySuit001"],
                (GameObject)SLMALoader.SDic["clothes"]["Pirate_Belt007"],
                (GameObject)SLMALoader.SDic["clothes"]["western_ammobelt001"],
                (GameObject)SLMALoader.SDic["clothes"]["Evil_DarkKingTorso002"],
                (GameObject)SLMALoader.SDic["clothes"]["Crusader_Knight_Boots"],
                (GameObject)SLMALoader.SDic["clothes"]["Medieval_ThighArmor002"],
                (GameObject)SLMALoader.SDic["clothes"]["Crusader_Knight_KneeArmor"],
                (GameObject)SLMALoader.SDic["clothes"]["Crusader_KneeArmor001"],
                (GameObject)SLMALoader.SDic["clothes"]["Medieval_ElbowArmor_Both"],
                (GameObject)SLMALoader.SDic["clothes"]["Asia_WristArmor003"],
                (GameObject)SLMALoader.SDic["clothes"]["Medieval_HandGuard001"],
                (GameObject)SLMALoader.SDic["clothes"]["Medieval_Cape002"],
                (GameObject)SLMALoader.SDic["clothes"]["Crusader_Knight_ShoulderPad"],
                SLMA.UPool.MyPool.GetObject("HunterKnight_Helmet"),
            };
            // This array holds 14 entries, while 15 props are listed above.
            PropItemData[] d = new PropItemData[14];
            d[0] = new PropItemData { m_colors = new int[2] { 49, 49 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[1] = new PropItemData { m_colors = new int[1] { 46 }, m_isTeamColor = new bool[1] { false }, m_positionOffset = new Vector3(0f, 0.0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[2] = new PropItemData { m_colors = new int[3] { 53, 56, 49 }, m_isTeamColor = new bool[3] { false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[3] = new PropItemData { m_colors = new int[2] { 53, 73 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0.0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[4] = new PropItemData { m_colors = new int[5] { 73, 76, 75, 47, 0 }, m_isTeamColor = new bool[5] { false, false, false, false, true }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[5] = new PropItemData { m_colors = new int[4] { 0, 73, 76, 53 }, m_isTeamColor = new bool[4] { true, false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[6] = new PropItemData { m_colors = new int[3] { 76, 53, 73 }, m_isTeamColor = new bool[3] { false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[7] = new PropItemData { m_colors = new int[3] { 53, 76, 73 }, m_isTeamColor = new bool[3] { false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[8] = new PropItemData { m_colors = new int[2] { 53, 76 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[9] = new PropItemData { m_colors = new int[8] { 0, 53, 73, 76, 0, 53, 73, 76 }, m_isTeamColor = new bool[8] { true, false, false, false, true, false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[10] = new PropItemData { m_colors = new int[3] { 53, 76, 73 }, m_isTeamColor = new bool[3] { false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[11] = new PropItemData { m_colors = new int[2] { 73, 53 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[12] = new PropItemData { m_colors = new int[2] { 0, 73 }, m_isTeamColor = new bool[2] { true, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[13] = new PropItemData { m_colors = new int[2] { 76, 63 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            unit.m_propData = d;
            // The twelve moves all come directly from the loader dictionary, so the knight gets
            // the base-game behaviours unchanged.
            unit.objectsToSpawnAsChildren = new GameObject[] { (GameObject)SLMALoader.SDic["moves"]["Small_Hover"], (GameObject)SLMALoader.SDic["moves"]["SwordArtParry"], (GameObject)SLMALoader.SDic["moves"]["SwordArtParry_Piratequeen"], (GameObject)SLMALoader.SDic["moves"]["Taekwondo_Damage_L"], (GameObject)SLMALoader.SDic["moves"]["Taekwondo_Damage_R"], (GameObject)SLMALoader.SDic["moves"]["Kick"], (GameObject)SLMALoader.SDic["moves"]["Head_up"], (GameObject)SLMALoader.SDic["moves"]["Shogun_Dodge"], (GameObject)SLMALoader.SDic["moves"]["Boxer_Dodge"], (GameObject)SLMALoader.SDic["moves"]["Dodge"], (GameObject)SLMALoader.SDic["moves"]["Lay_Down"], (GameObject)SLMALoader.SDic["moves"]["BombsAway"] };
        }

        // The Subjugator combines the pool sword and shield, two pool clothing items and five pool
        // moves. All of these are customized in the methods below.
        if (unit.Entity.Name == "Subjugator")
        {
            SLMATool.UnitCost(unit, 3000);
            unit.UnitBase = SLMA.UPool.MyPool.GetObject("Subjugator_Base");
            SLMA.s.SetField<UnitBlueprint>(unit, "VocalRef", "Halloween Attack Vocals/Reaper");
            SLMA.s.SetField<UnitBlueprint>(unit, "DeathRef", "Halloween Death Vocals/Reaper");
            SLMA.s.SetField<UnitBlueprint>(unit, "footRef", "Footsteps/IceGiant");
            SLMA.s.SetField<UnitBlueprint>(unit, "VoicePitch", 0.7f);
            unit.health = 900f;
            unit.maxSizeRandom = 1;
            unit.minSizeRandom = 1;
            unit.sizeMultiplier = 1;
            // A mass multiplier of 40 together with SetUnits' threefold body scale makes this the
            // heaviest unit defined here.
            unit.massMultiplier = 40;
            // With scaleWeapons false, the threefold body scale from SetUnits is not applied to
            // the weapons. SetWeapon sets the sword and shield sizes directly instead.
            unit.scaleWeapons = false;
            unit.movementSpeedMuiltiplier = 1.8f;
            unit.RightWeapon = SLMA.UPool.MyPool.GetObject("SubjugatorSword");
            unit.LeftWeapon = SLMA.UPool.MyPool.GetObject("SubjugatorTitanShield");
            // Twelve props, the last two coming from the pool. The data array below has 10
            // entries.
            unit.m_props = new GameObject[]
            {
                (GameObject)SLMALoader.SDic["clothes"]["Evil_DarkKingTransformedBracer001"],
                (GameObject)SLMALoader.SDic["clothes"]["Crusader_ChestArmor001"],
                (GameObject)SLMALoader.SDic["clothes"]["evil_axeswap_shoes001"],
                (GameObject)SLMALoader.SDic["clothes"]["Good_TimeninjaPTchestarmor001"],
                (GameObject)SLMALoader.SDic["clothes"]["western_gloves003"],
                (GameObject)SLMALoader.SDic["clothes"]["Medieval_CalfArmor002"],
                (GameObject)SLMALoader.SDic["clothes"]["legacy_flagbearer_pants002"],
                (GameObject)SLMALoader.SDic["clothes"]["Ancient_Skirt001"],
                (GameObject)SLMALoader.SDic["clothes"]["Crusader_Knight_ThighArmor"],
                (GameObject)SLMALoader.SDic["clothes"]["Medieval_ShoulderPad003"],
                SLMA.UPool.MyPool.GetObject("Subjugator_Helmet"),
                SLMA.UPool.MyPool.GetObject("Subjugator_ShoulderCover"),
            };
            PropItemData[] d = new PropItemData[10];
            d[0] = new PropItemData { m_colors = new int[2] { 76, 76 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[1] = new PropItemData { m_colors = new int[6] { 76, 47, 46, 49, 49, 76 }, m_isTeamColor = new bool[6] { false, false, false, false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[2] = new PropItemData { m_colors = new int[2] { 76, 76 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[3] = new PropItemData { m_colors = new int[3] { 49, 76, 76 }, m_isTeamColor = new bool[3] { false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[4] = new PropItemData { m_colors = new int[2] { 76, 49 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[5] = new PropItemData { m_colors = new int[2] { 49, 76 }, m_isTeamColor = new bool[2] { false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[6] = new PropItemData { m_colors = new int[1] { 48 }, m_isTeamColor = new bool[1] { false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[7] = new PropItemData { m_colors = new int[3] { 0, 47, 49 }, m_isTeamColor = new bool[3] { true, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[8] = new PropItemData { m_colors = new int[3] { 76, 49, 48 }, m_isTeamColor = new bool[3] { false, false, false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            d[9] = new PropItemData { m_colors = new int[1] { 49 }, m_isTeamColor = new bool[1] { false }, m_positionOffset = new Vector3(0f, 0f, 0f), m_scale = new Vector3(1f, 1f, 1f) };
            unit.m_propData = d;
            // Four of these moves come from the pool: QuickSlash, SubjugationDeath,
            // DeterminantLaugh and SuspenseAura. BrutalParry is also a pool entry. Small_Hover is
            // base-game.
            unit.objectsToSpawnAsChildren = new GameObject[] { (GameObject)SLMALoader.SDic["moves"]["Small_Hover"], SLMA.UPool.MyPool.GetObject("Move_QuickSlash"), SLMA.UPool.MyPool.GetObject("Move_SubjugationDeath"), SLMA.UPool.MyPool.GetObject("Move_DeterminantLaugh"), SLMA.UPool.MyPool.GetObject("Move_SuspenseAura"), SLMA.UPool.MyPool.GetObject("Move_BrutalParry") };
        }
    }

    /// <summary>
    /// Each effect prefab is matched by reference against the two pool effects. Any other effect is
    /// left unchanged.
    /// </summary>
    public static void SetEffects(GameObject effect)
    {
        // Eff_AttackBuff is applied by the SubjugationMoveset component that SetCombatMove adds to
        // Move_DeterminantLaugh.
        if (effect == SLMA.UPool.MyPool.GetObject("Eff_AttackBuff"))
        {
            effect.GetComponentInChildren<SetAttackSpeed>().attackSpeedMultiplier = 10f;
            // The DamageOverTimeEffect gets a negative multiplier of -5 and a red,
            // half-transparent colour entry named Attack-Buff that stays in place even after the
            // unit dies.
            effect.GetComponentInChildren<DamageOverTimeEffect>().damageMultiplier = -5f;
            effect.GetComponentInChildren<DamageOverTimeEffect>().color = new UnitColorInstance() { acceptWhenDead = true, colorName = "Attack-Buff", color = new Color(0.6f, 0f, 0f, 0.5f) };
            // Removes the E_Enrage particle systems, the dodge move and the damage-immunity
            // component from the copy, so only the attack speed and tint changes above are kept.
            foreach (ParticleSystem particle in effect.GetComponentsInChildren<ParticleSystem>()) UnityEngine.Object.Destroy(particle);
            UnityEngine.Object.Destroy(effect.GetComponentInChildren<DodgeMove>());
            UnityEngine.Object.Destroy(effect.GetComponentInChildren<UnitDontTakeDamageForSeconds>());
            foreach (var particle in effect.GetComponentsInChildren<ParticleSystem>())
            {
                particle.startSize = 2f;
                particle.startColor = Color.black;
            }
        }
        // The bleeding copy takes its colour object from the base-game E_Enrage prefab, not from
        // the Attack-Buff colour set above.
        if (effect == SLMA.UPool.MyPool.GetObject("Eff_Bleeding")) effect.GetComponentInChildren<DamageOverTimeEffect>().color = ((GameObject)SLMALoader.SDic["effects"]["E_Enrage"]).GetComponentInChildren<DamageOverTimeEffect>().color;
    }

    /// <summary>
    /// Only the Subjugator's death explosion is matched. It is reached through
    /// Move_SubjugationDeath's SpawnObject, which SetCombatMove sets.
    /// </summary>
    public static void SetExplosion(GameObject explosion)
    {
        if (explosion == SLMA.UPool.MyPool.GetObject("E_SubjugationDeath"))
        {
            // Enlarges the whole explosion object four times. The particle and Explosion values
            // below are set on its children.
            explosion.transform.localScale = Vector3.one * 4f;
            explosion.GetComponentInChildren<Explosion>().radius = 1f;
            explosion.GetComponentInChildren<Explosion>().damage = 40f;
            explosion.GetComponentInChildren<Explosion>().force = 100f;
            explosion.GetComponentInChildren<Explosion>().ignoreTeamMates = true;
            explosion.GetComponentInChildren<Explosion>().forceDirection = Explosion.ForceDirection.Explosion;
            explosion.GetComponentInChildren<AddScreensShake>().amount = 100f;
            explosion.GetComponentInChildren<AddScreensShake>().shakeDirection = AddScreensShake.ShakeDirection.Pull;
            // Plays a base-game hammer explosion sound through the PlaySoundEffect component, in
            // place of the fireworks sound.
            explosion.GetComponentInChildren<PlaySoundEffect>().SoundRef = "Effects/HammerExplosion";
            foreach (var ps in explosion.GetComponentsInChildren<ParticleSystem>())
            {
                ps.startSize = 1f;
                ps.startSpeed = 10f;
                ps.startLifetime = 0.8f;
                ps.gravityModifier = 0.5f;
            }
            foreach (var renderer in explosion.GetComponentsInChildren<ParticleSystemRenderer>())
            {
                // Both the particle material and the trail material are switched to the dark ember
                // material, so trails match the particles.
                renderer.material = (Material)SLMALoader.SDic["materials"]["EmberBrighter_Dark"];
                renderer.trailMaterial = (Material)SLMALoader.SDic["materials"]["EmberBrighter_Dark"];
            }
            // This loop runs after the single-component settings above and covers every Explosion
            // in the hierarchy, including that first one. Its radius 80, force 630 and damage 0.3
            // are therefore the values that remain.
            foreach (Explosion exp in explosion.GetComponentsInChildren<Explosion>())
            {
                exp.forceDirection = Explosion.ForceDirection.Explosion;
                exp.forceOnlyOncePerRig = false;
                exp.stopAttacksFor = 1f;
                exp.force = 630f;
                exp.radius = 80f;
                exp.damage = 0.3f;
                exp.ignoreTeamMates = true;
            }
        }
    }

    /// <summary>
    /// Receives spawned units and matches them by GameObject name against the pool base copies.
    /// This is why each unit type in Init gets its own base entry.
    /// </summary>
    public static void SetUnits(Landfall.TABS.Unit unit, LandfallContentDatabase db)
    {
        // GetObject is called again for each test. The base's name is compared, not the object
        // itself.
        if (unit.gameObject.name == SLMA.UPool.MyPool.GetObject("HunterKnight_Base").name)
        {
            // On the Humanoid base the armature sits under Rigidbodies/Mesh/Armature. FindChild
            // returns null when a child is missing, which would make the lines below throw.
            Transform armature = unit.gameObject.transform.FindChild("Rigidbodies").transform.FindChild("Mesh").transform.FindChild("Armature").transform;

            // The overall scale multiplies with each bone scale. A neck bone at 0.8 inside a unit
            // scaled 1.3 ends up at 1.04 of the default, giving a broad body with slimmer limbs.
            unit.gameObject.transform.localScale *= 1.3f;
            // Size and eye randomization are turned off, so every Hunter Knight keeps exactly the
            // proportions set here.
            unit.gameObject.GetComponentInChildren<RigidbodyHolder>().randomizeRigidbodySizes = false;
            unit.gameObject.GetComponentInChildren<EyeSpawner>().randomizeEyes = false;
            // Limb bones are narrowed to 0.8 on two axes. The torso, elbows and knees keep 1 on
            // their long axis, so length is kept while thickness drops.
            armature.FindChild("M_Neck").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Hip").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Torso").transform.localScale = new Vector3(0.8f, 1f, 0.8f);
            armature.FindChild("M_Arm_Left").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Arm_Right").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Elbow_Left").transform.localScale = new Vector3(1f, 0.8f, 0.8f);
            armature.FindChild("M_Elbow_Right").transform.localScale = new Vector3(1f, 0.8f, 0.8f);
            armature.FindChild("M_Leg_Left").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Leg_Right").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Knee_Left").transform.localScale = new Vector3(0.8f, 1f, 0.8f);
            armature.FindChild("M_Knee_Right").transform.localScale = new Vector3(0.8f, 1f, 0.8f);
        }

        // A light 1.1 scale for the crossbowman, with the same size and eye randomization turned
        // off.
        if (unit.gameObject.name == SLMA.UPool.MyPool.GetObject("PaviseCrossbowman_Base").name)
        {
            unit.gameObject.transform.localScale *= 1.1f;
            unit.gameObject.GetComponentInChildren<RigidbodyHolder>().randomizeRigidbodySizes = false;
            unit.gameObject.GetComponentInChildren<EyeSpawner>().randomizeEyes = false;
        }

        if (unit.gameObject.name == SLMA.UPool.MyPool.GetObject("WingedHussar_Base").name)
        {
            unit.gameObject.transform.localScale *= 1.2f;
            unit.gameObject.GetComponentInChildren<RigidbodyHolder>().randomizeRigidbodySizes = false;
            unit.gameObject.GetComponentInChildren<EyeSpawner>().randomizeEyes = false;
        }

        // The horse base configures the mount link with its rider. Joint strengths are raised by a
        // fifth relative to their copied values.
        if (unit.gameObject.name == SLMA.UPool.MyPool.GetObject("HussarHorse_Base").name)
        {
            unit.gameObject.transform.localScale *= 1.05f;
            unit.fleesWithinThisManyMeters = 1.5f;
            unit.targetingPriorityMultiplier = 2f;
            // neverLetGo and a torso mount keep the rider attached during the charge.
            unit.gameObject.GetComponentInChildren<MountPos>().neverLetGo = true;
            unit.gameObject.GetComponentInChildren<MountPos>().jointStrength *= 1.2f;
            unit.gameObject.GetComponentInChildren<MountPos>().removeArmColliders = true;
            unit.gameObject.GetComponentInChildren<MountPos>().angularJointStrength *= 1.2f;
            // If the rider dies, the horse is killed. If the horse dies, the rider is not killed.
            unit.gameObject.GetComponentInChildren<MountPos>().killVehicleIfRiderDies = true;
            unit.gameObject.GetComponentInChildren<MountPos>().killRiderIfVehicleDies = false;
            unit.gameObject.GetComponentInChildren<MountPos>().mountType = MountPos.MountType.Torso;
            unit.gameObject.GetComponentInChildren<RigidbodyHolder>().randomizeRigidbodySizes = false;
            unit.gameObject.GetComponentInChildren<EyeSpawner>().randomizeEyes = false;
        }

        // On the Stiffy base the armature sits directly at Mesh/Armature, without the Rigidbodies
        // level used for the Hunter Knight.
        if (unit.gameObject.name == SLMA.UPool.MyPool.GetObject("Subjugator_Base").name)
        {
            Transform armature = unit.gameObject.transform.FindChild("Mesh").transform.FindChild("Armature").transform;

            // A threefold scale with 0.8 bones gives limbs 2.4 times the default width. The
            // torso's long axis, left at 1, reaches 3 times its default.
            unit.gameObject.transform.localScale *= 3f;
            unit.targetingPriorityMultiplier = 5f;
            unit.gameObject.GetComponentInChildren<RigidbodyHolder>().randomizeRigidbodySizes = false;
            armature.FindChild("M_Neck").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Hip").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Torso").transform.localScale = new Vector3(0.8f, 1f, 0.8f);
            armature.FindChild("M_Arm_Left").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Arm_Right").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Elbow_Left").transform.localScale = new Vector3(1f, 0.8f, 0.8f);
            armature.FindChild("M_Elbow_Right").transform.localScale = new Vector3(1f, 0.8f, 0.8f);
            armature.FindChild("M_Leg_Left").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Leg_Right").transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            armature.FindChild("M_Knee_Left").transform.localScale = new Vector3(0.8f, 1f, 0.8f);
            armature.FindChild("M_Knee_Right").transform.localScale = new Vector3(0.8f, 1f, 0.8f);
            // Every material slot on every renderer is replaced by a new black copy of Axemetal.
            // The slot count stays the same: a renderer with three slots gets three black
            // materials.
            foreach (Renderer renderer in unit.gameObject.GetComponentsInChildren<Renderer>())
            {
                List<Material> materials = new List<Material>();
                foreach (Material material in renderer.materials) materials.Add(new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = Color.black });
                renderer.materials = materials.ToArray<Material>();
            }
            // The eye spawner is removed instead of having its randomization turned off, so this
            // unit spawns without its eyes.
            UnityEngine.Object.Destroy(unit.gameObject.GetComponentInChildren<EyeSpawner>());
        }

    }

    /// <summary>
    /// Matches each weapon by reference against the pool copies. Each branch uses only the
    /// component argument it needs: range for the crossbow, melee for the lance, shield and sword.
    /// </summary>
    public static void SetWeapon(GameObject weapon, HoldingHandler.HandType hand, Landfall.TABS.Team team, Landfall.TABS.Unit unit, MeleeWeapon melee, RangeWeapon range, LandfallContentDatabase db)
    {
        // Both of the Hunter Knight's hands hold this same pool entry, so this branch runs for
        // either hand.
        if (weapon == SLMA.UPool.MyPool.GetObject("GunAxe"))
        {
            weapon.transform.localScale *= 0.8f;
            // Each MeshRenderer receives a new four-slot array: three tints of Axemetal followed
            // by the base-game wood material.
            foreach (var mesh in weapon.GetComponentsInChildren<MeshRenderer>()) mesh.materials = new Material[] { new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0.1f, 0.1f, 0.1f) }, new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0.65f, 0.65f, 0.65f) }, new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0.3f, 0.3f, 0.3f) }, (Material)SLMALoader.SDic["materials"]["M_Ancient_Wood001"]};
        }

        // The Crossbow copy keeps its body, but its range behaviour is replaced by the Barrett's
        // copied settings and the overrides that follow.
        if (weapon == SLMA.UPool.MyPool.GetObject("PaviseCrossbow"))
        {
            weapon.transform.localScale *= 1.3f;
            // The deep copy from the Barrett must come before the assignments below, otherwise it
            // would overwrite them. The multiplied fields below (recoil, force, range) scale the
            // Barrett's copied values.
            SLMA.s.DeepCopyOf<RangeWeapon>(range, ((GameObject)SLMALoader.SDic["weapons"]["Barrett"]).gameObject.GetComponentInChildren<RangeWeapon>());
            // Targeting is turned off and retargeting happens for each shot, together with the
            // per-shot spawn delay.
            range.possessionAimingMode = Weapon.PossessionAimingMode.FaceCameraWhenMouseOverUnit;
            range.m_weaponTargetType = Weapon.WeaponTargetType.None;
            range.useTargetingWhenPossessed = false;
            range.useSpawnDelayForEveryShot = true;
            range.reTargetPerShot = true;
            // A long 7-second internal cooldown between volleys, with a 0.1-second delay between
            // projectiles inside a volley.
            range.internalCooldown = 7f;
            range.delayPerSpawn = 0.1f;
            // Both recoils are cut to a fifth of the Barrett's values, so a copied recoil of 10
            // becomes 2.
            range.torsoRecoil *= 0.2f;
            range.shootRecoil *= 0.2f;
            range.maxProjectilesPerFrane = 1;
            // Each volley releases 10 projectiles, at most one per frame. The projectile is the
            // base-game repeating crossbow bolt set below.
            range.numberOfObjects = 10;
            range.force *= 1.5f;
            range.maxRange *= 1.2f;
            range.spawnDelay = 0f;
            range.SoundRef = "Projectiles/Ballista";
            // Fires the base-game repeating-crossbow projectile in place of the Barrett's bullet.
            range.ObjectToSpawn = (GameObject)SLMALoader.SDic["projectiles"]["P_CrossbowRepeating"];
            // High drag and a fixed inertia tensor of 12 on every axis damp the enlarged
            // crossbow's swinging in the hands.
            weapon.GetComponentInChildren<Rigidbody>().drag = 10f;
            weapon.GetComponentInChildren<Rigidbody>().angularDrag = 10f;
            weapon.GetComponentInChildren<Rigidbody>().inertiaTensor = Vector3.one * 12f;
            weapon.GetComponentInChildren<HoldingAnimation>().delay = 0.05f;
            weapon.GetComponentInChildren<HoldingAnimation>().animateRotation = true;
            weapon.GetComponentInChildren<HoldingAnimation>().animatePosition = true;
            // These values set the holding pose through HoldingAnimation: the position offset,
            // zero rotations and a looser grab without snapping.
            weapon.GetComponentInChildren<HoldingAnimation>().animationHoldingData.relativePosition = new Vector3(4.75f, -0.5f, -6f);
            weapon.GetComponentInChildren<HoldingAnimation>().animationHoldingData.forwardRotation = Vector3.zero;
            weapon.GetComponentInChildren<HoldingAnimation>().animationHoldingData.upRotation = Vector3.zero;
            weapon.GetComponentInChildren<HoldingAnimation>().animationHoldingData.setRotation = true;
            weapon.GetComponentInChildren<HoldingAnimation>().animationHoldingData.extraGrabDistance = 2f;
            weapon.GetComponentInChildren<HoldingAnimation>().animationHoldingData.snapConnect = false;
        }

        // The lance is a Halberd copy. Its body is swapped for the bundle mesh, and stick and
        // holding behaviour are taken from base-game spear and jousting-lance prefabs.
        if (weapon == SLMA.UPool.MyPool.GetObject("WingedHussarLance"))
        {
            // Setting the scale outright, instead of multiplying it, stretches the weapon to three
            // times its length along y.
            weapon.transform.localScale = new Vector3(1f, 3f, 1f);
            melee.maxRange = 25f;
            melee.curveForce *= 2f;
            melee.yTargetOffset = -3f;
            melee.internalCooldown = 1f;
            melee.directionContiniousLerp = 5f;
            melee.canDealDamageOutSideOfSwing = true;
            melee.setDirectionContiniousDuringWindup = true;
            melee.swingDirection = new Vector3(0f, -2.5f, 2f);
            // New MeshWeaponStick and StickPosition components are added first and then filled by
            // deep copy from Spear_Vlad's components. StickPosition goes on the object that holds
            // the ForcePoint.
            SLMA.s.DeepCopyOf<MeleeWeaponStick>(weapon.AddComponent<MeleeWeaponStick>(), ((GameObject)SLMALoader.SDic["weapons"]["Spear_Vlad"]).GetComponentInChildren<MeleeWeaponStick>());
            // This assumes the copied weapon has a ForcePoint in its children.
            // GetComponentInChildren returns null when none is found, and the AddComponent call
            // would then throw.
            SLMA.s.DeepCopyOf<StickPosition>(weapon.GetComponentInChildren<ForcePoint>().gameObject.AddComponent<StickPosition>(), ((GameObject)SLMALoader.SDic["weapons"]["Spear_Vlad"]).GetComponentInChildren<StickPosition>());
            weapon.GetComponentInChildren<Rigidbody>().angularDrag = 10f;
            weapon.GetComponentInChildren<CollisionWeapon>().damage = 320f;
            weapon.GetComponentInChildren<CollisionWeapon>().onImpactForce *= 1.5f;
            weapon.GetComponentInChildren<CollisionWeapon>().ignoreTeamMates = true;
            weapon.GetComponentInChildren<CollisionWeapon>().impactMultiplier *= 1.3f;
            // The rigidbody is made kinematic and the grip snaps into place, with holding force
            // and torque multipliers of 80 keeping it aimed during the charge.
            weapon.GetComponentInChildren<Holdable>().rig.isKinematic = true;
            weapon.GetComponentInChildren<Holdable>().holdableData.snapConnect = true;
            weapon.GetComponentInChildren<Holdable>().pidData.holdingForceMultiplier = 80f;
            weapon.GetComponentInChildren<Holdable>().pidData.holdingTorqueMultiplier = 80f;
            weapon.GetComponentInChildren<Holdable>().holdableData.relativePosition = Vector3.right * 0.2f + Vector3.forward * 0.5f;
            // The hr and holderData objects are assigned from the Jousting_Lance prefab itself,
            // not copied, so both weapons refer to the same objects.
            weapon.GetComponentInChildren<Holdable>().hr = ((GameObject)SLMALoader.SDic["weapons"]["Jousting_Lance"]).GetComponentInChildren<Holdable>().hr;
            weapon.GetComponentInChildren<Holdable>().holderData = ((GameObject)SLMALoader.SDic["weapons"]["Jousting_Lance"]).GetComponentInChildren<Holdable>().holderData;
            weapon.GetComponentInChildren<WeaponForceAnimation>().upwardsModifier = -20f;
            // Only the first force animation is changed. An empty animations array would throw
            // here.
            weapon.GetComponentInChildren<WeaponForceAnimation>().animations[0].animationDelay = 5f;
            weapon.GetComponentInChildren<WeaponForceAnimation>().animations[0].invertForceIfLeft = true;
            weapon.GetComponentInChildren<WeaponForceAnimation>().animations[0].rigAnimationForce *= 10f;
            weapon.GetComponentInChildren<WeaponForceAnimation>().animations[0].setDirectionContinious = true;
            weapon.GetComponentInChildren<WeaponForceAnimation>().animations[0].animationDirection = RangeWeapon.SpawnRotation.None;
            // AnimationCurve.Constant gives a flat value of 20 over the time range 0 to 1.
            weapon.GetComponentInChildren<WeaponForceAnimation>().animations[0].rigAnimationCurve = AnimationCurve.Constant(0f, 1f, 20f);
            // Only child objects whose names contain LOD get the replacement mesh, scale and
            // offset.
            foreach (var meshF in weapon.GetComponentsInChildren<MeshFilter>()) if (meshF.gameObject.name.Contains("LOD"))
                {
                    // Negative values on all three axes flip the mesh on every axis while also
                    // resizing it.
                    meshF.gameObject.transform.localScale = new Vector3(-5f, -3f, -5f);
                    meshF.gameObject.AddComponent<ChangePositionVector>().yscale = 0.4f;
                    // The bundle asset is loaded each time this loop runs, and only its first
                    // MeshFilter's mesh is used.
                    meshF.mesh = Utility.LoadBundleGameObject("HussarLance").GetComponentInChildren<MeshFilter>().mesh;
                }
            // One array of two materials, wood and a dark Axemetal copy, is given to every
            // MeshRenderer of the lance.
            Material[] mats = new Material[] { (Material)SLMALoader.SDic["materials"]["M_Ancient_Wood001"], new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0.3f, 0.3f, 0.3f) } };
            foreach (var mesh in weapon.GetComponentsInChildren<MeshRenderer>()) mesh.materials = mats;
        }

        // The shield is a Maceshield copy turned into a heavy striking shield. It applies the
        // bleeding effect, spawns an explosion on hit and gets the bundle TitanShield mesh.
        if (weapon == SLMA.UPool.MyPool.GetObject("SubjugatorTitanShield"))
        {
            // The transform is set to 1.5, and the added ForceScaleChange also holds a scale of
            // 1.5.
            weapon.transform.localScale = Vector3.one * 1.5f;
            melee.SoundRef = "Ancient Hits/Shield";
            melee.curveForce *= 2.4f;
            melee.internalCooldown = 2f;
            melee.setDirectionContinious = true;
            melee.directionContiniousLerp *= 1.1f;
            melee.setDirectionContiniousDuringWindup = true;
            // SetTeamColorOnStart is added next to the TeamColor components that are added to the
            // LOD meshes below.
            weapon.AddComponent<ForceScaleChange>().scale = Vector3.one * 1.5f;
            weapon.AddComponent<SetTeamColorOnStart>();
            // The effect prefab is the UnitEffectBase found on the pool Eff_Bleeding object, which
            // SetEffects tints with the enrage colour.
            weapon.AddComponent<MeleeWeaponAddEffect>().EffectPrefab = SLMA.UPool.MyPool.GetObject("Eff_Bleeding").GetComponentInChildren<UnitEffectBase>();
            weapon.GetComponentInChildren<Rigidbody>().mass = 10f;
            weapon.GetComponentInChildren<CollisionWeapon>().damage = 250f;
            weapon.GetComponentInChildren<CollisionWeapon>().onImpactForce *= 1.5f;
            weapon.GetComponentInChildren<CollisionWeapon>().impactMultiplier *= 1.8f;
            weapon.GetComponentInChildren<CollisionWeapon>().hitFasterAfterDealDamage = true;
            weapon.GetComponentInChildren<CollisionSound>().SoundEffectRef = "Ancient Hits/Shield";
            Material[] mats = new Material[] { new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0.12f, 0.12f, 0.12f) }, (Material)SLMALoader.SDic["materials"]["M_Ancient_Wood001"], new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0.22f, 0.22f, 0.22f) } };
            // Each LOD child gets the bundle shield mesh, a uniform -40 scale (flipping every
            // axis), a position offset, a 90-degree x rotation offset and a new TeamColor with red
            // and blue materials.
            foreach (var meshF in weapon.GetComponentsInChildren<MeshFilter>()) if (meshF.gameObject.name.Contains("LOD"))
                {
                    // A uniform negative scale of -40 flips the mesh on all axes, which may be
                    // meant to fit the bundle mesh to the source prefab's LOD size.
                    meshF.gameObject.transform.localScale = Vector3.one * -40f;
                    meshF.gameObject.AddComponent<ChangePositionVector>().yscale = 0.6f;
                    meshF.gameObject.AddComponent<ChangeLRotationXYZ>().xscale = 90f;
                    meshF.mesh = Utility.LoadBundleGameObject("TitanShield").GetComponentInChildren<MeshFilter>().mesh;

                    // The TeamColor added here uses materialID 1 and copies of the base-game red
                    // and blue team materials.
                    TeamColor teamColor = meshF.gameObject.AddComponent<TeamColor>();
                    teamColor.materialID = 1;
                    teamColor.redMaterial = new Material((Material)SLMALoader.SDic["materials"]["1 M_Tabs_Red"]);
                    teamColor.blueMaterial = new Material((Material)SLMALoader.SDic["materials"]["1 M_Tabs_Blue"]);

                }
            // The three-slot array built earlier is applied after the LOD loop, to every
            // MeshRenderer in the weapon.
            foreach (var mesh in weapon.GetComponentsInChildren<MeshRenderer>()) mesh.materials = mats;
            // Every CollisionWeapon object gets its own MeleeWeaponSpawn that creates the
            // base-game giant samurai explosion at the hit position.
            foreach (var collider in weapon.GetComponentsInChildren<CollisionWeapon>())
            {
                MeleeWeaponSpawn spawn = collider.gameObject.AddComponent<MeleeWeaponSpawn>();
                spawn.objectToSpawn = (GameObject)SLMALoader.SDic["explosions"]["E_ExplosionSamuraiGiant"];
                spawn.pos = MeleeWeaponSpawn.Pos.HitPosition;
            }
            // Every object that has a BoxCollider also gets a ProjLifesteal component.
            foreach (var box in weapon.GetComponentsInChildren<BoxCollider>()) box.gameObject.AddComponent<ProjLifesteal>();
        }

        // The sword is a FlamingSword copy with the bundle SubjugatorSword mesh, hard sticking, an
        // explosion on hit, bleeding on hit and smoky transparent particles.
        if (weapon == SLMA.UPool.MyPool.GetObject("SubjugatorSword"))
        {
            weapon.transform.localScale *= 1.5f;
            melee.curveForce *= 1.4f;
            melee.internalCooldown = 2f;
            // requiredPowerToParry is raised to 100. Move_BrutalParry's parry power is multiplied
            // by 300 in SetCombatMove.
            melee.requiredPowerToParry = 100f;
            melee.SoundRef = "Effects/ExplosionIceGiant";
            // The stick component is built by hand with a hard stick, a time of 40 and walking
            // backwards while stuck, instead of being copied from another weapon.
            MeleeWeaponStick stick = weapon.AddComponent<MeleeWeaponStick>();
            stick.hardStick = true;
            stick.time = 40f;
            stick.walkBackwardsWhenStuck = true;
            // Like the lance, the sword needs a ForcePoint child to host the StickPosition.
            StickPosition stickPos = weapon.GetComponentInChildren<ForcePoint>().gameObject.AddComponent<StickPosition>();
            stickPos.radius = 10f;
            stickPos.lockRotation = true;
            // Here the spawn component sits on the weapon root, whereas on the shield it is placed
            // on each collision object.
            MeleeWeaponSpawn spawn = weapon.AddComponent<MeleeWeaponSpawn>();
            spawn.objectToSpawn = (GameObject)SLMALoader.SDic["explosions"]["E_ExplosionSamuraiGiant"];
            spawn.pos = MeleeWeaponSpawn.Pos.HitPosition;
            weapon.GetComponentInChildren<Rigidbody>().mass = 10f;
            weapon.GetComponentInChildren<Holdable>().ignoreDissarm = true;
            weapon.GetComponentInChildren<CollisionSound>().SoundEffectRef = "Effects/TombStoneImpact";
            // Both AddObjectEffect and MeleeWeaponAddEffect already exist on the copied
            // FlamingSword, and both are switched to the pool bleeding effect.
            weapon.GetComponentInChildren<AddObjectEffect>().EffectPrefab = SLMA.UPool.MyPool.GetObject("Eff_Bleeding").GetComponentInChildren<UnitEffectBase>();
            weapon.GetComponentInChildren<MeleeWeaponAddEffect>().EffectPrefab = SLMA.UPool.MyPool.GetObject("Eff_Bleeding").GetComponentInChildren<UnitEffectBase>();
            // Every CollisionWeapon on the sword gets damage 420. Impact force and multiplier are
            // raised by 60 percent of their copied values, and screen shake is doubled.
            CollisionWeapon[] cWeapon = weapon.GetComponentsInChildren<CollisionWeapon>();
            for (int i = 0; i < cWeapon.Length; i++)
            {
                cWeapon[i].damage = 420f;
                cWeapon[i].onImpactForce *= 1.6f;
                cWeapon[i].impactMultiplier *= 1.6f;
                cWeapon[i].screenShakeMultiplier *= 2f;
                cWeapon[i].hitFasterAfterDealDamage = true;
            }
            // Four new material instances, mostly pure black with one dark grey, are placed in
            // slot order for every MeshRenderer.
            Material[] mats = new Material[] { new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0f, 0f, 0f) }, new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0.2f, 0.2f, 0.2f) }, new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0f, 0f, 0f) }, new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0f, 0f, 0f) } };
            // The LOD children get a -1000 uniform scale and the bundle sword mesh, plus two
            // TeamColor components for material slots 2 and 3.
            foreach (var meshF in weapon.GetComponentsInChildren<MeshFilter>()) if (meshF.gameObject.name.Contains("LOD"))
                {
                    // A uniform factor of -1000 flips the mesh on all axes. The large size is
                    // applied together with the y offset of 5 from ChangePositionVector.
                    meshF.gameObject.transform.localScale = Vector3.one * -1000f;
                    meshF.gameObject.AddComponent<ChangePositionVector>().yscale = 5f;
                    meshF.mesh = Utility.LoadBundleGameObject("SubjugatorSword").GetComponentInChildren<MeshFilter>().mesh;
                    TeamColor teamColor = meshF.gameObject.AddComponent<TeamColor>();
                    teamColor.materialID = 2;
                    teamColor.redMaterial = new Material((Material)SLMALoader.SDic["materials"]["Glow_Red"]);
                    teamColor.blueMaterial = new Material((Material)SLMALoader.SDic["materials"]["Glow_Blue"]);
                    // A second TeamColor on the same object handles slot 3 with the team cloth
                    // materials, while the first handles slot 2 with the glow materials.
                    TeamColor team2 = meshF.gameObject.AddComponent<TeamColor>();
                    team2.materialID = 3;
                    team2.redMaterial = new Material((Material)SLMALoader.SDic["materials"]["1 M_Tabs_Red"]);
                    team2.blueMaterial = new Material((Material)SLMALoader.SDic["materials"]["1 M_Tabs_Blue"]);
                }
            foreach (var mesh in weapon.GetComponentsInChildren<MeshRenderer>()) mesh.materials = mats;
            // Particles rise slightly (negative gravity) and start black, giving smoke in place of
            // the copied flames.
            foreach (var particle in weapon.GetComponentsInChildren<ParticleSystem>())
            {
                particle.gravityModifier = -0.1f;
                particle.startColor = Color.black;
            }
            // A new Axemetal copy is switched to Standard-shader transparent mode so the black
            // particles at alpha 0.5 are drawn half see-through.
            Material materialT = new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]);
            materialT.color = new Color(0f, 0f, 0f, 0.5f);
            // Changing the shader discards nothing from the keyword and blend setup, because that
            // setup is applied after this line.
            materialT.shader = Shader.Find("Standard");
            materialT.SetOverrideTag("RenderType", "Transparent");
            // Mode 3 is the Standard shader's Transparent mode. Blend factors 5 and 10 are
            // SrcAlpha and OneMinusSrcAlpha in Unity's BlendMode enum.
            materialT.SetFloat("_Mode", 3f);
            materialT.SetInt("_SrcBlend", 5);
            materialT.SetInt("_DstBlend", 10);
            materialT.EnableKeyword("_ALPHABLEND_ON");
            // Queue 3000 is Unity's Transparent render queue, so these particles draw after opaque
            // geometry.
            materialT.renderQueue = 3000;
            foreach (var meshP in weapon.GetComponentsInChildren<ParticleSystemRenderer>()) meshP.material = materialT;
        }
    }

    public static void SetProjectile(GameObject proj, ProjectileHit projhit, LandfallContentDatabase db)
    {

    }

    /// <summary>
    /// Matches each move prefab by reference against the five pool move copies. The other
    /// parameters are not read in these branches.
    /// </summary>
    public static void SetCombatMove(GameObject move, DodgeMove dodge, BlockMove block, SpawnObject spawn, Landfall.TABS.Cost cost, Wings wings, ReaperWings reaper, LandfallContentDatabase db)
    {
        // The tank mechanic copy becomes a flat carried shield. Its sphere colliders are replaced
        // by thin boxes and its mesh by the bundle PaviseShield.
        if (move == SLMA.UPool.MyPool.GetObject("Move_Pavise"))
        {
            // Each sphere's object gets a 3 by 5 by 0.3 box collider, and the sphere is disabled
            // rather than destroyed, leaving a wall-shaped collider in its place.
            SphereCollider[] colliders = move.GetComponentsInChildren<SphereCollider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(3f, 5f, 0.3f);
                colliders[i].enabled = false;
            }
            // Team colouring is set up on start, and every existing TeamColor is pointed at slot 3
            // with the base-game team materials.
            move.AddComponent<SetTeamColorOnStart>();
            move.GetComponentInChildren<PhysicsFollowBodyPart>().angularForce *= 4f;
            move.GetComponentInChildren<PhysicsFollowBodyPart>().useCenterOfMass = true;
            // Slot 3 is the fourth material in the array assigned below, where
            // M_Medieval_TeamColor sits before the team materials take over.
            foreach (TeamColor color in move.GetComponentsInChildren<TeamColor>())
            {
                color.materialID = 3;
                color.redMaterial = (Material)SLMALoader.SDic["materials"]["1 M_Tabs_Red"];
                color.blueMaterial = (Material)SLMALoader.SDic["materials"]["1 M_Tabs_Blue"];
            }
            // Each mesh child is scaled by 4 and rotated by 270 on x and 180 on y through
            // ChangeLRotationXYZ before it receives the bundle mesh.
            foreach (var mesh in move.GetComponentsInChildren<MeshFilter>())
            {
                mesh.gameObject.transform.localScale = Vector3.one * 4f;
                mesh.gameObject.AddComponent<ChangeLRotationXYZ>().xscale = 270f;
                // GetComponentInChildren checks the object itself first, so this reaches the
                // ChangeLRotationXYZ just added, as long as the object had none before.
                mesh.gameObject.GetComponentInChildren<ChangeLRotationXYZ>().yscale = 180f;
                mesh.mesh = Utility.LoadBundleGameObject("PaviseShield").GetComponentInChildren<MeshFilter>().mesh;
            }
            // Four shared base-game materials are used directly, not copied, so any later change
            // to them would also affect every other user of those materials.
            foreach (var mesh in move.GetComponentsInChildren<MeshRenderer>()) mesh.materials = new Material[] { (Material)SLMALoader.SDic["materials"]["Axemetal"], (Material)SLMALoader.SDic["materials"]["Mirror"], (Material)SLMALoader.SDic["materials"]["M_Pipe_Wood001"], (Material)SLMALoader.SDic["materials"]["M_Medieval_TeamColor"] };
            // The SetParent components and particle systems of the tank mechanic are removed.
            // Destroy takes effect at the end of the frame.
            foreach (var setParent in move.GetComponentsInChildren<SetParent>()) UnityEngine.Object.Destroy(setParent);
            foreach (var part in move.GetComponentsInChildren<ParticleSystem>()) UnityEngine.Object.Destroy(part);
        }
        // The spin move copy gets a different sound, thirty times the spin force, a full spin
        // after 0.1 seconds and a backwards spin direction.
        if (move == SLMA.UPool.MyPool.GetObject("Move_QuickSlash"))
        {
            move.GetComponentInChildren<PlaySoundEffect>().SoundRef = "Effects/MagicMissileSmite";
            move.GetComponentInChildren<SpinToWinBehaviour>().spinForce *= 30f;
            move.GetComponentInChildren<SpinToWinBehaviour>().timeToReachFullSpin = 0.1f;
            move.GetComponentInChildren<SpinToWinBehaviour>().spinDir = SpinToWinBehaviour.SpinDirection.Backwards;
            // The whole child object that holds the loop player is deactivated, which also
            // switches off anything else on that object.
            move.GetComponentInChildren<PlayLoopWhenObjectActive>().gameObject.SetActive(false);
        }
        // Links the death move to the pool explosion that SetExplosion customizes.
        if (move == SLMA.UPool.MyPool.GetObject("Move_SubjugationDeath")) move.GetComponentInChildren<SpawnObject>().objectToSpawn = SLMA.UPool.MyPool.GetObject("E_SubjugationDeath");
        // Adds the component that applies Eff_AttackBuff. SetEffects sets that effect's
        // attack-speed multiplier to 10.
        if (move == SLMA.UPool.MyPool.GetObject("Move_DeterminantLaugh")) move.AddComponent<SubjugationMoveset>().effectObject = SLMA.UPool.MyPool.GetObject("Eff_AttackBuff");
        // The fog copy becomes a large dark aura: a translucent black material, a 20-unit box
        // emitter, a slight downward force and bigger, longer-lived particles.
        if (move == SLMA.UPool.MyPool.GetObject("Move_SuspenseAura"))
        {
            // The new Standard material is filled by deep copy from the existing particle
            // material, and then only its colour is changed, to black at alpha 0.15.
            Material materialT = new Material(Shader.Find("Standard"));
            Color colorT = new Color(0f, 0f, 0f, 0.15f);
            SLMA.s.DeepCopyOf<Material>(materialT, move.GetComponentInChildren<ParticleSystemRenderer>().material);
            materialT.color = colorT;
            // The changer components are added to the move root and then read back with
            // GetComponentInChildren, which finds them on the root first.
            move.AddComponent<ParticleShapeBoxChanger>().xvalue = 20f;
            move.GetComponentInChildren<ParticleShapeBoxChanger>().yvalue = 20f;
            move.GetComponentInChildren<ParticleShapeBoxChanger>().zvalue = 20f;
            move.AddComponent<ForceParticleChanger>().xvalue = 0f;
            move.GetComponentInChildren<ForceParticleChanger>().yvalue = -1.5f;
            move.GetComponentInChildren<ForceParticleChanger>().zvalue = 0f;
            // Every particle system gets the same settings and its own emission-rate changer set
            // to 80, with at most 600 particles alive.
            foreach (var pps in move.GetComponentsInChildren<ParticleSystem>())
            {
                pps.startColor = colorT;
                pps.startSize = 5f;
                pps.startLifetime = 4f;
                pps.maxParticles = 600;
                pps.gravityModifier = 0f;
                pps.gameObject.AddComponent<ParticleEmmisionRateChanger>().rate = 80f;
            }
            move.GetComponentInChildren<ParticleSystemRenderer>().material = materialT;
        }
        // The parry copy attacks back with no delay and a parry power 300 times its copied value,
        // so a copied value of 2 becomes 600.
        if (move == SLMA.UPool.MyPool.GetObject("Move_BrutalParry"))
        {
            move.GetComponentInChildren<Riposte>().secondsTilAttack = 0f;
            move.GetComponentInChildren<Parry>().force *= 1.2f;
            move.GetComponentInChildren<Parry>().parryPower *= 300f;
            move.GetComponentInChildren<Parry>().soundRef = "Asia Hits/Katana";
            foreach (var ps in move.GetComponentsInChildren<ParticleSystem>())
            {
                ps.startSize = 4f;
                ps.startSpeed = 1f;
                ps.startLifetime = 2f;
                ps.gravityModifier = 0f;
            }
        }
    }
    /// <summary>
    /// Matches clothing prefabs by reference against the four pool clothing copies. Each branch
    /// swaps in a bundle mesh, materials and position or rotation offsets.
    /// </summary>
    public static void SetClothes(GameObject cloth, CharacterItem ci, Renderer render, MeshRenderer mesh, SkinnedMeshRenderer skinnedMesh, LandfallContentDatabase db)
    {
        // Used as the last prop of the Hunter Knight. It gets team colouring on start and the
        // bundle helmet mesh.
        if (cloth == SLMA.UPool.MyPool.GetObject("HunterKnight_Helmet"))
        {
            cloth.AddComponent<SetTeamColorOnStart>();
            var meshFilters = cloth.GetComponentsInChildren<MeshFilter>();
            for (int i = 0; i < meshFilters.Length; i++)
            {
                // ChangePositionVector offsets place the new mesh slightly lower and further
                // forward on the head.
                meshFilters[i].gameObject.AddComponent<ChangePositionVector>().yscale = -0.01f;
                meshFilters[i].gameObject.GetComponentInChildren<ChangePositionVector>().zscale = 0.02f;
                meshFilters[i].mesh = Utility.LoadBundleGameObject("HunterKnightHelmet").gameObject.GetComponentInChildren<MeshFilter>().mesh;
            }
            // Each MeshRenderer gets three slots: a shared base-game black material and two new
            // Axemetal tints.
            foreach (var meshRenderer in cloth.GetComponentsInChildren<MeshRenderer>()) meshRenderer.materials = new Material[] { (Material)SLMALoader.SDic["materials"]["CompleteBlack"],new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0.45f, 0.45f, 0.45f) }, new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0.1f, 0.1f, 0.1f) } };
            // Every existing TeamColor is moved to slot 0, which means the black slot is
            // recoloured to the team colour.
            var teams = cloth.GetComponentsInChildren<TeamColor>();
            for (int i = 0; i < teams.Length; i++)
            {
                teams[i].materialID = 0;
                teams[i].redMaterial = new Material((Material)SLMALoader.SDic["materials"]["0 M_Tabs_Red"]);
                teams[i].blueMaterial = new Material((Material)SLMALoader.SDic["materials"]["0 M_Tabs_Blue"]);
            }
        }

        // Rescales the mask copy by 8, rotates it, and removes its team colouring so it stays
        // grey.
        if (cloth == SLMA.UPool.MyPool.GetObject("LeperKing_Mask"))
        {
            var meshFilters = cloth.GetComponentsInChildren<MeshFilter>();
            for (int i = 0; i < meshFilters.Length; i++)
            {
                meshFilters[i].gameObject.transform.localScale *= 8f;
                meshFilters[i].gameObject.AddComponent<ChangeLRotationXYZ>().xscale = 270f;
                meshFilters[i].gameObject.GetComponentInChildren<ChangeLRotationXYZ>().yscale = 270f;
                meshFilters[i].gameObject.AddComponent<ChangePositionVector>().yscale = -0.11f;
                meshFilters[i].gameObject.GetComponentInChildren<ChangePositionVector>().zscale = 0.05f;
                meshFilters[i].mesh = Utility.LoadBundleGameObject("LeperKingFaceMask").gameObject.GetComponentInChildren<MeshFilter>().mesh;
            }
            foreach (var meshRenderer in cloth.GetComponentsInChildren<MeshRenderer>()) meshRenderer.materials = new Material[] { new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0.35f, 0.35f, 0.35f) } };
            // Removing every TeamColor leaves the single grey material unaffected by the team.
            foreach (var team in cloth.GetComponentsInChildren<TeamColor>()) UnityEngine.Object.Destroy(team);
        }

        // The Subjugator's shoulder cover has its team colouring removed before it gets one dark
        // material and the bundle mesh.
        if (cloth == SLMA.UPool.MyPool.GetObject("Subjugator_ShoulderCover"))
        {
            foreach (var team in cloth.GetComponentsInChildren<TeamColor>()) UnityEngine.Object.Destroy(team);
            foreach (var meshRenderer in cloth.GetComponentsInChildren<MeshRenderer>()) meshRenderer.materials = new Material[] { new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]) { color = new Color(0.1f, 0.1f, 0.1f) } };
            var meshFilters = cloth.GetComponentsInChildren<MeshFilter>();
            for (int i = 0; i < meshFilters.Length; i++)
            {
                meshFilters[i].gameObject.transform.localScale *= 1.2f;
                meshFilters[i].gameObject.AddComponent<ChangeLRotationXYZ>().yscale = 90f;
                meshFilters[i].mesh = Utility.LoadBundleGameObject("ShoulderCover").gameObject.GetComponentInChildren<MeshFilter>().mesh;
            }
        }
        // The Subjugator's helmet uses halved mesh scale and glow team materials in slot 1, the
        // CompleteBlack slot of the array assigned below.
        if (cloth == SLMA.UPool.MyPool.GetObject("Subjugator_Helmet"))
        {
            cloth.AddComponent<SetTeamColorOnStart>();
            var meshFilters = cloth.GetComponentsInChildren<MeshFilter>();
            for (int i = 0; i < meshFilters.Length; i++)
            {
                meshFilters[i].gameObject.transform.localScale *= 0.5f;
                // The rotation component is added with its default values, so this call sets no
                // angles here.
                meshFilters[i].gameObject.AddComponent<ChangeLRotationXYZ>();
                meshFilters[i].gameObject.AddComponent<ChangePositionVector>().yscale = -0.05f;
                meshFilters[i].gameObject.GetComponentInChildren<ChangePositionVector>().zscale = 0.05f;
                meshFilters[i].mesh = Utility.LoadBundleGameObject("SubjugatorHelmet").gameObject.GetComponentInChildren<MeshFilter>().mesh;
            }
            // Slot 1, the shared CompleteBlack material, is the one the TeamColor loop below
            // points at with glow materials.
            foreach (var meshRenderer in cloth.GetComponentsInChildren<MeshRenderer>()) meshRenderer.materials = new Material[] { new Material((Material)SLMALoader.SDic["materials"]["Axemetal"]){color = new Color(0.1f, 0.1f, 0.1f)}, (Material)SLMALoader.SDic["materials"]["CompleteBlack"] };
            var teams = cloth.GetComponentsInChildren<TeamColor>();
            for (int i = 0; i < teams.Length; i++)
            {
                teams[i].materialID = 1;
                teams[i].redMaterial = new Material((Material)SLMALoader.SDic["materials"]["Glow_Red"]);
                teams[i].blueMaterial = new Material((Material)SLMALoader.SDic["materials"]["Glow_Blue"]);
            }
        }
    }

    public static void SetAllGameObject(GameObject all, LandfallContentDatabase db)
    {

    }

    /// <summary>
    /// Reads an embedded resource from this assembly by its exact manifest name and keeps the
    /// resulting bundle in the static field.
    /// </summary>
    public static void LoadBundle(string assetBundleName)
    {
        // The using block closes the resource stream once the bundle has been loaded from it.
        using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(assetBundleName))
        {
            // Each call replaces the stored bundle, so only the most recent bundle stays reachable
            // through the Utility loaders.
            bundle = AssetBundle.LoadFromStream(stream);
        }
    }

    /// <summary>
    /// Static loaders that cast bundle assets to their expected types. A name that is not found
    /// gives null, and an asset of the wrong type causes an invalid cast exception.
    /// </summary>
    public class Utility : MonoBehaviour
    {
        /// <summary>
        /// Builds a sprite that covers the whole texture, with its pivot at the centre and point
        /// filtering. A missing name fails at the filterMode line.
        /// </summary>
        public static Sprite LoadBundleTextureToSprite(string name)
        {
            Texture2D bundleTexture = (Texture2D)bundle.LoadAsset(name);
            // The filter mode is set on the loaded texture asset itself, so every other user of
            // that texture also gets point filtering.
            bundleTexture.filterMode = FilterMode.Point;
            return Sprite.Create(bundleTexture, new Rect(0f, 0f, bundleTexture.width, bundleTexture.height), new Vector2(0.5f, 0.5f));
        }
        /// <summary>
        /// Used throughout this class to fetch the source prefabs whose first MeshFilter mesh
        /// replaces the meshes on the copied weapons, moves and clothes.
        /// </summary>
        public static GameObject LoadBundleGameObject(string name)
        {
            return (GameObject)bundle.LoadAsset(name);
        }

        public static AudioClip LoadBundleAudioClip(string name)
        {
            return (AudioClip)bundle.LoadAsset(name);
        }

        public static Material LoadBundleMaterial(string name)
        {
            return (Material)bundle.LoadAsset(name);
        }

        public static RuntimeAnimatorController LoadBundleController(string name)
        {
            return (RuntimeAnimatorController)bundle.LoadAsset(name);
        }
        /// <summary>
        /// Creates primitive GameObjects, optionally without a collider, and caches one mesh for
        /// each primitive type in a static dictionary.
        /// </summary>
        public static class PrimitiveHelper
        {
            /// <summary>
            /// Fills lazily: each primitive type's mesh is captured the first time it is requested
            /// and reused for every later call.
            /// </summary>
            private static Dictionary<PrimitiveType, Mesh> primitiveMeshes = new Dictionary<PrimitiveType, Mesh>();

            /// <summary>
            /// With a collider this defers to Unity's own primitive creation. Without one it builds
            /// a bare object that has only a mesh filter and renderer.
            /// </summary>
            public static GameObject CreatePrimitive(PrimitiveType type, bool withCollider)
            {
                if (withCollider) return GameObject.CreatePrimitive(type);

                // The object is named after the enum value, and its renderer is added without any
                // material assigned.
                GameObject gameObject = new GameObject(type.ToString());
                gameObject.AddComponent<MeshFilter>().sharedMesh = GetPrimitiveMesh(type);
                gameObject.AddComponent<MeshRenderer>();
                return gameObject;
            }

            public static Mesh GetPrimitiveMesh(PrimitiveType type)
            {
                // A cache miss creates and stores the mesh, and the indexer then reads it back.
                // Repeat calls for the same type reuse the stored mesh.
                if (!primitiveMeshes.ContainsKey(type))
                    CreatePrimitiveMesh(type);
                return primitiveMeshes[type];
            }

            /// <summary>
            /// Creates a temporary primitive only to borrow its shared mesh, then destroys that
            /// temporary object while the mesh stays in the cache.
            /// </summary>
            private static Mesh CreatePrimitiveMesh(PrimitiveType type)
            {
                GameObject gameObject = GameObject.CreatePrimitive(type);
                Mesh mesh = gameObject.GetComponent<MeshFilter>().sharedMesh;
                // Destroy runs at the end of the frame, so the temporary primitive, with its
                // collider, remains in the scene until then.
                GameObject.Destroy(gameObject);
                primitiveMeshes[type] = mesh;
                return mesh;
            }
        }
    }
}
