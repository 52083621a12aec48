using System.IO;
using System.Text;
using FunctionMedPlus;
using Landfall.TABS;
using Landfall.TABS.GameState;
using Landfall.TABS.UnitEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static MedievalPlus.UManager;
using static SLMACore.LLogic;

[Collection("game")]
public class AfterLoadTests
{
    readonly LoadedGame game;

    public AfterLoadTests(LoadedGame game)
    {
        this.game = game;
    }

    [Fact]
    public void SubjugatorUnlocksOnTheSceneLoadAfterTheLevelIsBeaten()
    {
        DatabaseEntity subjugator = ((UnitBlueprint)SLMATool.SLMADic["Subjugator"]).Entity;
        SceneManager.LoadScene("Battle");
        Assert.Equal("MEDIEVAL++_SUBJUGATOR", subjugator.UnlockKey);
        var level = (TABSCampaignLevelAsset)SLMALoader.SDic["campaignlevels"]["CAMPAIGN_LEVEL_VIKING_LVL10_BIG_BRAWL"];
        var campaign = (TABSCampaignAsset)SLMALoader.SDic["campaigns"]["CAMPAIGN_03_THE_CHALLENGE"];
        ((SaveLoaderService)ServiceLocator.GetService<ISaveLoaderService>()).CompleteLevel(level.Entity.GUID, campaign.Entity.GUID);
        Assert.Equal("MEDIEVAL++_SUBJUGATOR", subjugator.UnlockKey);
        SceneManager.LoadScene("Battle");
        Assert.Equal("", subjugator.UnlockKey);
    }

    [Fact]
    public void SubjugatorLaughsOnlyInBattleWhileAlive()
    {
        GameObject unit = Object.Instantiate(SLMA.UPool.MyPool.GetObject("Subjugator_Base"));
        Object.Instantiate(SLMA.UPool.MyPool.GetObject("Move_DeterminantLaugh"), unit.transform);
        ScreenShake shake = new GameObject("Camera").AddComponent<ScreenShake>();
        GameStateManager.EnterPlacementState();
        Engine.RunFrames(700);
        Assert.Null(unit.GetComponentInChildren<DamageOverTimeEffect>());
        Assert.False(unit.GetComponentInChildren<Head>().GetComponent<AudioSource>().isPlaying);
        GameStateManager.EnterBattleState();
        for (int frame = 0; frame < 650 && unit.GetComponentInChildren<DamageOverTimeEffect>() == null; frame++)
            Engine.RunFrames(1);
        DamageOverTimeEffect effect = unit.GetComponentInChildren<DamageOverTimeEffect>();
        Assert.Same(unit.GetComponent<DataHandler>().torso, effect.transform.parent);
        Assert.Contains("Effect: Eff_AttackBuff(Clone)", game.Output.ToString());
        Assert.True(unit.GetComponentInChildren<Head>().GetComponent<AudioSource>().isPlaying);
        Assert.Equal(Vector3.zero, shake.velocity);
        Engine.RunFrames(1);
        Assert.NotEqual(Vector3.zero, shake.velocity);
        unit.GetComponent<DataHandler>().Dead = true;
        Engine.RunFrames(700);
        Assert.Single(unit.GetComponentsInChildren<DamageOverTimeEffect>());
    }

    [Fact]
    public void TitanShieldTurnsProjectilesAndHalfTheTimeStealsTheirLife()
    {
        GameObject unit = Object.Instantiate(SLMA.UPool.MyPool.GetObject("Subjugator_Base"));
        ProjLifesteal lifesteal = Object.Instantiate(SLMA.UPool.MyPool.GetObject("SubjugatorTitanShield"), unit.transform).GetComponentInChildren<ProjLifesteal>();
        Engine.RunFrames(1);
        DataHandler data = unit.GetComponent<DataHandler>();
        int bounces = 0, passes = 0;
        for (int shot = 0; shot < 40; shot++)
        {
            GameObject projectile = Object.Instantiate((GameObject)SLMALoader.SDic["projectiles"]["P_CrossbowRepeating"]);
            projectile.GetComponent<MoveTransform>().velocity = new Vector3(0f, 0f, 10f);
            (float maxHealth, float health) = (data.maxHealth, data.health);
            Assert.True(lifesteal.DoEffect(new HitData(), projectile));
            Assert.Equal(Team.Blue, projectile.GetComponent<TeamHolder>().team);
            bool bounced = projectile.GetComponent<MoveTransform>().velocity.z == -5f;
            Assert.Equal(bounced, projectile.GetComponent<ProjectileHit>().canHitOrgUnit);
            Assert.Equal(bounced ? 2 : 0, projectile.GetComponent<RaycastTrail>().ignoredFrames);
            Assert.Equal(bounced ? (maxHealth + 30f, health + 15f) : (maxHealth, health), (data.maxHealth, data.health));
            if (bounced)
                bounces++;
            else
                passes++;
        }
        Assert.True(bounces > 0 && passes > 0);
        Assert.Contains("Sound: Moves/WallShield_Slam", game.Output.ToString());
        lifesteal.enabled = false;
        GameObject missed = Object.Instantiate((GameObject)SLMALoader.SDic["projectiles"]["P_CrossbowRepeating"]);
        Assert.False(lifesteal.DoEffect(new HitData(), missed));
        Assert.Equal(Team.Red, missed.GetComponent<TeamHolder>().team);
    }

    [Fact]
    public void TransformAndParticleHelpersApplyTheirValues()
    {
        GameObject go = new GameObject("Helpers");
        GameObject particles = new GameObject("Particles");
        particles.transform.SetParent(go.transform);
        ParticleSystem system = particles.AddComponent<ParticleSystem>();
        ChangeLRotationXYZ rotation = go.AddComponent<ChangeLRotationXYZ>();
        (rotation.xscale, rotation.yscale) = (270f, 180f);
        go.AddComponent<ChangePositionVector>().yscale = -0.05f;
        go.AddComponent<ForceScaleChange>().scale = Vector3.one * 1.5f;
        ParticleShapeBoxChanger box = go.AddComponent<ParticleShapeBoxChanger>();
        (box.xvalue, box.yvalue, box.zvalue) = (20f, 10f, 5f);
        go.AddComponent<ParticleEmmisionRateChanger>().rate = 80f;
        go.AddComponent<ForceParticleChanger>().yvalue = -1.5f;
        Engine.RunFrames(1);
        Assert.Equal(Quaternion.Euler(270f, 180f, 0f), go.transform.localRotation);
        Assert.Equal(new Vector3(0f, -0.05f, 0f), go.transform.localPosition);
        go.transform.localScale = Vector3.one;
        Engine.RunFrames(1);
        Assert.Equal(Vector3.one * 1.5f, go.transform.localScale);
        Assert.Equal(new Vector3(20f, 10f, 5f), system.shape.box);
        Assert.Equal(80f, system.emission.rateOverTime.constant);
        Assert.Equal((0f, -1.5f, 0f), (system.forceOverLifetime.x.constant, system.forceOverLifetime.y.constant, system.forceOverLifetime.z.constant));
    }

    [Fact]
    public void BundleHelpersGiveTheBundlesAssets()
    {
        Assert.NotNull(Utility.LoadBundleGameObject("GunAxe").GetComponent<WeaponItem>());
        Assert.Same(bundle.LoadAsset("laughsfx"), Utility.LoadBundleAudioClip("laughsfx"));
        AssetBundle loaded = bundle;
        bundle = AssetBundle.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes("Icon: Texture2D(width=64,height=32)\nSteel: Material\nRider: RuntimeAnimatorController")));
        try
        {
            Sprite sprite = Utility.LoadBundleTextureToSprite("Icon");
            Assert.Equal((FilterMode.Point, new Rect(0f, 0f, 64f, 32f), new Vector2(0.5f, 0.5f)), (sprite.texture.filterMode, sprite.rect, sprite.pivot));
            Assert.Equal("Steel", Utility.LoadBundleMaterial("Steel").name);
            Assert.Equal("Rider", Utility.LoadBundleController("Rider").name);
        }
        finally
        {
            bundle = loaded;
        }
    }

    [Fact]
    public void PrimitiveHelperSharesOneMeshWhenNoColliderIsWanted()
    {
        Assert.NotNull(Utility.PrimitiveHelper.CreatePrimitive(PrimitiveType.Cube, true).GetComponent<BoxCollider>());
        GameObject first = Utility.PrimitiveHelper.CreatePrimitive(PrimitiveType.Sphere, false);
        GameObject second = Utility.PrimitiveHelper.CreatePrimitive(PrimitiveType.Sphere, false);
        Assert.Equal("Sphere", first.name);
        Assert.Null(first.GetComponent<Collider>());
        Assert.NotNull(first.GetComponent<MeshRenderer>());
        Assert.Same(first.GetComponent<MeshFilter>().sharedMesh, second.GetComponent<MeshFilter>().sharedMesh);
    }
}
