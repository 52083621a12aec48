using System.Linq;
using FunctionMedPlus;
using Landfall.TABS;
using UnityEngine;
using Xunit;
using static LoadTests;
using static MedievalPlus.UManager;
using static SLMACore.LLogic;

[Collection("game")]
public class ContentTests
{
    public ContentTests(LoadedGame game)
    {
    }

    static GameObject Pool(string name) => SLMA.UPool.MyPool.GetObject(name);
    static UnitBlueprint Unit(string name) => (UnitBlueprint)SLMATool.SLMADic[name];
    static Mesh BundleMesh(string name) => Utility.LoadBundleGameObject(name).GetComponent<MeshFilter>().mesh;

    [Fact]
    public void BlueprintsGetTheirCostBaseVoicesWeaponsPropsAndMoves()
    {
        Assert.Equal(new[] { 500, 1200, 1750, 3000 }, new[] { "Pavise Crossbowman", "Winged Hussar", "Hunter Knight", "Subjugator" }.Select(name => Unit(name).cost));
        UnitBlueprint pavise = Unit("Pavise Crossbowman");
        Assert.Same(Pool("PaviseCrossbowman_Base"), pavise.UnitBase);
        Assert.Equal(("Reinassance Attack Vocals/Musket", 0.7f, 120f), (pavise.VocalRef, pavise.VoicePitch, pavise.health));
        Assert.Same(Pool("PaviseCrossbow"), pavise.RightWeapon);
        Assert.Null(pavise.LeftWeapon);
        Assert.Equal(11, pavise.m_propData.Length);
        Assert.Equal(new[] { false, true, false }, pavise.m_propData[1].m_isTeamColor);
        Assert.Same(Pool("Move_Pavise"), pavise.objectsToSpawnAsChildren.Single());
        UnitBlueprint hussar = Unit("Winged Hussar");
        Assert.Same(Unit("Winged Hussar Rider"), hussar.Riders.Single());
        Assert.Equal((500f, 0.25f, 15f), (hussar.health, hussar.turnSpeed, hussar.massMultiplier));
        Assert.Same(Pool("WingedHussarLance"), Unit("Winged Hussar Rider").RightWeapon);
        UnitBlueprint hunter = Unit("Hunter Knight");
        Assert.Equal(("Footsteps/Big", 950f), (hunter.footRef, hunter.health));
        Assert.True(hunter.RightWeapon == Pool("GunAxe") && hunter.LeftWeapon == Pool("GunAxe"));
        Assert.Same(Pool("HunterKnight_Helmet"), hunter.m_props.Last());
        UnitBlueprint subjugator = Unit("Subjugator");
        Assert.Equal(("Halloween Death Vocals/Reaper", 900f, false), (subjugator.DeathRef, subjugator.health, subjugator.scaleWeapons));
        Assert.Contains(Pool("Move_DeterminantLaugh"), subjugator.objectsToSpawnAsChildren);
    }

    [Fact]
    public void WeaponsAreBuiltFromTheGamesOwn()
    {
        GameObject gunAxe = Pool("GunAxe");
        Assert.Equal(Vector3.one * 0.8f, gunAxe.transform.localScale);
        Assert.Equal(4, gunAxe.GetComponent<MeshRenderer>().materials.Length);
        RangeWeapon crossbow = Pool("PaviseCrossbow").GetComponent<RangeWeapon>();
        Assert.Equal((400f * 1.5f, 120f * 1.2f, 0.1f), (crossbow.force, crossbow.maxRange, crossbow.delayPerSpawn));
        Assert.Equal((10, 7f), (crossbow.numberOfObjects, crossbow.internalCooldown));
        Assert.Same(Game("projectiles", "P_CrossbowRepeating"), crossbow.ObjectToSpawn);
        GameObject lance = Pool("WingedHussarLance");
        Assert.Equal(8f, lance.GetComponent<MeleeWeaponStick>().time);
        Assert.Equal(3f, lance.GetComponentInChildren<StickPosition>().radius);
        Assert.Equal(320f, lance.GetComponentInChildren<CollisionWeapon>().damage);
        Holdable holdable = lance.GetComponent<Holdable>();
        Assert.Same(Game("weapons", "Jousting_Lance").GetComponent<Holdable>().hr, holdable.hr);
        Assert.True(holdable.rig == lance.GetComponent<Rigidbody>() && holdable.rig.isKinematic);
        Assert.Same(BundleMesh("HussarLance"), lance.GetComponentsInChildren<MeshFilter>().Single(filter => filter.gameObject.name.Contains("LOD")).mesh);
        GameObject shield = Pool("SubjugatorTitanShield");
        Assert.Same(Pool("Eff_Bleeding").GetComponent<UnitEffectBase>(), shield.GetComponent<MeleeWeaponAddEffect>().EffectPrefab);
        Assert.Same(Game("explosions", "E_ExplosionSamuraiGiant"), shield.GetComponentInChildren<MeleeWeaponSpawn>().objectToSpawn);
        Assert.All(shield.GetComponentsInChildren<BoxCollider>(), box => Assert.NotNull(box.GetComponent<ProjLifesteal>()));
        GameObject sword = Pool("SubjugatorSword");
        Assert.Equal(new[] { 420f, 420f }, sword.GetComponentsInChildren<CollisionWeapon>().Select(weapon => weapon.damage));
        Assert.True(sword.GetComponent<MeleeWeaponStick>().hardStick);
    }

    [Fact]
    public void CombatMovesAreBuiltFromTheGamesOwn()
    {
        GameObject pavise = Pool("Move_Pavise");
        Assert.All(pavise.GetComponentsInChildren<SphereCollider>(), sphere => Assert.False(sphere.enabled));
        Assert.All(pavise.GetComponentsInChildren<SphereCollider>(), sphere => Assert.Equal(new Vector3(3f, 5f, 0.3f), sphere.GetComponent<BoxCollider>().size));
        Assert.All(pavise.GetComponentsInChildren<MeshFilter>(), filter => Assert.Same(BundleMesh("PaviseShield"), filter.mesh));
        Assert.Empty(pavise.GetComponentsInChildren<ParticleSystem>());
        GameObject slash = Pool("Move_QuickSlash");
        Assert.Equal(SpinToWinBehaviour.SpinDirection.Backwards, slash.GetComponent<SpinToWinBehaviour>().spinDir);
        Assert.False(slash.GetComponentInChildren<PlayLoopWhenObjectActive>().gameObject.activeSelf);
        Assert.Same(Pool("E_SubjugationDeath"), Pool("Move_SubjugationDeath").GetComponent<SpawnObject>().objectToSpawn);
        Assert.Same(Pool("Eff_AttackBuff"), Pool("Move_DeterminantLaugh").GetComponent<SubjugationMoveset>().effectObject);
        GameObject aura = Pool("Move_SuspenseAura");
        Material fog = aura.GetComponentInChildren<ParticleSystemRenderer>().material;
        Assert.Equal((new Color(0f, 0f, 0f, 0.15f), 3000), (fog.color, fog.renderQueue));
        Assert.Equal(new Color(1f, 1f, 1f), ((Material)SLMALoader.SDic["materials"]["M_Fog"]).color);
        Assert.Equal(80f, aura.GetComponentInChildren<ParticleEmmisionRateChanger>().rate);
        Assert.Equal(-1.5f, aura.GetComponent<ForceParticleChanger>().yvalue);
        GameObject parry = Pool("Move_BrutalParry");
        Assert.Equal((0f, 600f), (parry.GetComponent<Riposte>().secondsTilAttack, parry.GetComponent<Parry>().parryPower));
    }

    [Fact]
    public void UnitBasesAreScaledAndTheSubjugatorIsBlack()
    {
        string[] bases = { "HunterKnight_Base", "PaviseCrossbowman_Base", "WingedHussar_Base", "HussarHorse_Base", "Subjugator_Base" };
        Assert.Equal(new[] { 1.3f, 1.1f, 1.2f, 1.05f, 3f }.Select(scale => Vector3.one * scale), bases.Select(name => Pool(name).transform.localScale));
        Transform armature = Pool("HunterKnight_Base").transform.FindChild("Rigidbodies").FindChild("Mesh").FindChild("Armature");
        Assert.Equal(new Vector3(0.8f, 1f, 0.8f), armature.FindChild("M_Torso").localScale);
        Assert.False(Pool("HunterKnight_Base").GetComponent<EyeSpawner>().randomizeEyes);
        MountPos mount = Pool("HussarHorse_Base").GetComponentInChildren<MountPos>();
        Assert.True(mount.neverLetGo && mount.killVehicleIfRiderDies && !mount.killRiderIfVehicleDies);
        GameObject subjugator = Pool("Subjugator_Base");
        Assert.Equal(new Vector3(1f, 0.8f, 0.8f), subjugator.transform.FindChild("Mesh").FindChild("Armature").FindChild("M_Elbow_Left").localScale);
        Assert.All(subjugator.GetComponentsInChildren<Renderer>().SelectMany(renderer => renderer.materials), material => Assert.Equal(Color.black, material.color));
        Assert.Null(subjugator.GetComponent<EyeSpawner>());
    }

    [Fact]
    public void ClothesGetBundleMeshesMaterialsAndTeamColours()
    {
        GameObject helmet = Pool("HunterKnight_Helmet");
        Assert.Same(BundleMesh("HunterKnightHelmet"), helmet.GetComponent<MeshFilter>().mesh);
        Assert.Equal((-0.01f, 0.02f), (helmet.GetComponent<ChangePositionVector>().yscale, helmet.GetComponent<ChangePositionVector>().zscale));
        Assert.Equal(3, helmet.GetComponent<MeshRenderer>().materials.Length);
        Assert.Equal("0 M_Tabs_Red", helmet.GetComponent<TeamColor>().redMaterial.name);
        GameObject mask = Pool("LeperKing_Mask");
        Assert.Same(BundleMesh("LeperKingFaceMask"), mask.GetComponent<MeshFilter>().mesh);
        Assert.Equal(Vector3.one * 8f, mask.transform.localScale);
        Assert.Null(mask.GetComponent<TeamColor>());
        GameObject shoulder = Pool("Subjugator_ShoulderCover");
        Assert.Same(BundleMesh("ShoulderCover"), shoulder.GetComponent<MeshFilter>().mesh);
        Assert.Equal(90f, shoulder.GetComponent<ChangeLRotationXYZ>().yscale);
        Assert.Null(shoulder.GetComponent<TeamColor>());
        GameObject subjugatorHelmet = Pool("Subjugator_Helmet");
        Assert.Same(BundleMesh("SubjugatorHelmet"), subjugatorHelmet.GetComponent<MeshFilter>().mesh);
        Assert.Equal((1, "Glow_Blue"), (subjugatorHelmet.GetComponent<TeamColor>().materialID, subjugatorHelmet.GetComponent<TeamColor>().blueMaterial.name));
    }

    [Fact]
    public void EffectsAndTheDeathExplosionAreBuiltFromTheGamesOwn()
    {
        GameObject buff = Pool("Eff_AttackBuff");
        DamageOverTimeEffect damage = buff.GetComponent<DamageOverTimeEffect>();
        Assert.Equal((10f, -5f, "Attack-Buff"), (buff.GetComponent<SetAttackSpeed>().attackSpeedMultiplier, damage.damageMultiplier, damage.color.colorName));
        Assert.Empty(buff.GetComponentsInChildren<ParticleSystem>());
        Assert.Null(buff.GetComponent<DodgeMove>());
        Assert.Null(buff.GetComponent<UnitDontTakeDamageForSeconds>());
        Assert.Same(Game("effects", "E_Enrage").GetComponent<DamageOverTimeEffect>().color, Pool("Eff_Bleeding").GetComponent<DamageOverTimeEffect>().color);
        Explosion[] explosions = Pool("E_SubjugationDeath").GetComponentsInChildren<Explosion>();
        Assert.Equal(2, explosions.Length);
        Assert.All(explosions, explosion => Assert.Equal((630f, 80f, 0.3f), (explosion.force, explosion.radius, explosion.damage)));
        AddScreensShake shake = Pool("E_SubjugationDeath").GetComponent<AddScreensShake>();
        Assert.Equal(100f, shake.amount);
        shake.amount = 5f;
        SetExplosion(Game("explosions", "E_FireWork"));
        float amountAfterAnotherExplosion = shake.amount;
        shake.amount = 100f;
        Assert.Equal(5f, amountAfterAnotherExplosion);
    }
}
