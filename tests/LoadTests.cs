/*
 * Checks, against the game that the "game" collection fixture loads for these tests, that the
 * plug-in waits for the game before loading and logs each edit. It also checks that the Medieval
 * faction is secret and lists its units in a fixed order, and that pooled copies are distinct
 * while the game's own prefabs keep their values.
 */
using System.Linq;
using Landfall.TABS;
using UnityEngine;
using Xunit;
using static SLMACore.LLogic;

[Collection("game")]
public class LoadTests
{
    readonly LoadedGame game;

    public LoadTests(LoadedGame game)
    {
        this.game = game;
    }

    [Fact]
    public void LoadWaitsForTheGameThenLogsEachEdit()
    {
        // Both snapshots are taken before Game.Boot, so neither may show that loading has started.
        Assert.DoesNotContain("Loading MedievalPlus!", game.LogWithoutServiceLocator);
        Assert.DoesNotContain("Loading MedievalPlus!", game.LogWithoutSaveLoader);
        string log = game.Output.ToString();
        int loading = log.IndexOf("Loading MedievalPlus!");
        // IndexOf gives -1 when text is missing, so this fails if either message is absent or if
        // success was logged before loading.
        Assert.InRange(loading, 0, log.IndexOf("Successfully loaded MedievalPlus!"));
        Assert.Contains("Blueprint currently debugged : Subjugator", log);
        Assert.Contains("Currently editing Weapon : GunAxe", log);
        Assert.Contains("Currently editing Clothing : Subjugator_Helmet", log);
    }

    [Fact]
    public void MedievalIsSecretAndHoldsTheNewUnitsAtTheirPlaces()
    {
        Faction medieval = (Faction)SLMALoader.SDic["factions"]["Medieval"];
        Assert.True(medieval.m_isSecret && medieval.m_lockSecrets);
        string[] roster = { "Bard", "Squire", "Archer", "Healer", "Pavise Crossbowman", "Knight", "Catapult", "Winged Hussar", "King", "Hunter Knight", "Subjugator" };
        // Equal compares the sequences element by element, so each unit must sit at exactly this
        // position.
        Assert.Equal(roster, medieval.Units.Select(unit => unit.Entity.Name));
        // Index 9 is "Hunter Knight" in the roster above.
        Assert.Same(SLMALoader.SDic["sprites"]["Flintlock1"], medieval.Units[9].Entity.SpriteIcon);
        Assert.Contains(SLMATool.SLMADic["Winged Hussar Rider"], ((Faction)SLMALoader.SDic["factions"]["Subunits"]).Units);
    }

    [Fact]
    public void PoolKeepsItsOwnCopiesAndTheOriginalsKeepTheirValues()
    {
        string[] pooled = { "PaviseCrossbow", "WingedHussarLance", "GunAxe", "SubjugatorTitanShield", "SubjugatorSword", "Move_Pavise", "Move_SubjugationDeath",
            "Move_DeterminantLaugh", "Move_QuickSlash", "Move_SuspenseAura", "Move_BrutalParry", "PaviseCrossbowman_Base", "WingedHussar_Base", "HussarHorse_Base",
            "HunterKnight_Base", "Subjugator_Base", "HunterKnight_Helmet", "LeperKing_Mask", "Subjugator_ShoulderCover", "Subjugator_Helmet", "Eff_AttackBuff", "Eff_Bleeding", "E_SubjugationDeath" };
        Assert.Equal(pooled, pooled.Select(name => SLMA.UPool.MyPool.GetObject(name).name));
        // A distinct count equal to the name count means no two names resolve to the same pooled
        // object.
        Assert.Equal(pooled.Length, pooled.Select(SLMA.UPool.MyPool.GetObject).Distinct().Count());
        // From here on, entries in the game's own dictionaries must still hold their unedited
        // values.
        Assert.Equal(80f, Game("weapons", "Crossbow").GetComponent<RangeWeapon>().force);
        Assert.False(Game("weapons", "Halberd").GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(Vector3.one, Game("bases", "Humanoid").transform.localScale);
        Assert.NotNull(Game("clothes", "Misc_Mask001").GetComponent<TeamColor>());
        Assert.Equal(2f, Game("effects", "E_Enrage").GetComponent<DamageOverTimeEffect>().damageMultiplier);
        // GetComponentsInChildren includes the root, so the forces of the root and its child
        // explosion are compared in hierarchy order.
        Assert.Equal(new[] { 200f, 50f }, Game("explosions", "E_FireWork").GetComponentsInChildren<Explosion>().Select(explosion => explosion.force));
        Assert.Equal(500f, Game("explosions", "E_ExplosionSamuraiGiant").GetComponent<Explosion>().force);
    }

    /// <summary>
    /// The cast throws if the entry is not a GameObject.
    /// </summary>
    internal static GameObject Game(string category, string name) => (GameObject)SLMALoader.SDic[category][name];
}
