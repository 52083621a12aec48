// Stand-in for Totally Accurate Battle Simulator (Landfall.TABS and its namespaces, DM): the game's types that the
// plug-in reaches, each the plainest that lets the code's result be seen, and Game.Boot, which loads the game's
// content from TABS.content and puts its ServiceLocator with the game's services in the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Landfall.TABS.GameMode;
using Landfall.TABS.GameState;
using Landfall.TABS.UnitEditor;
using Landfall.TABS.Workshop;

namespace Landfall.TABS
{
    public static class Game
    {
        public static void Boot()
        {
            AssetBundle.LoadFromStream(typeof(Game).Assembly.GetManifestResourceStream("TABS.content"));
            foreach (UnitBlueprint unit in Resources.FindObjectsOfTypeAll<UnitBlueprint>())
                unit.Entity.Name = unit.name;
            new GameObject("ServiceLocator").AddComponent<ServiceLocator>().services.AddRange(new object[] { new SaveLoaderService(), new CustomContentLoaderModIO(), new SoundPlayer() });
        }
    }

    public class ServiceLocator : MonoBehaviour
    {
        public List<object> services = new List<object>();

        public static T GetService<T>() => FindObjectOfType<ServiceLocator>() is ServiceLocator locator ? locator.services.OfType<T>().FirstOrDefault() : default;
    }

    public interface ISaveLoaderService
    {
        bool HasBeatenLevel(int levelGUID, int campaignGUID);
    }

    // The player's save: the levels won, none at start.
    public class SaveLoaderService : ISaveLoaderService
    {
        readonly HashSet<(int, int)> beaten = new HashSet<(int, int)>();

        public void CompleteLevel(int levelGUID, int campaignGUID) => beaten.Add((levelGUID, campaignGUID));
        public bool HasBeatenLevel(int levelGUID, int campaignGUID) => beaten.Contains((levelGUID, campaignGUID));
    }

    public class SoundPlayer
    {
        public void PlaySoundEffect(string soundRef, float volume, Vector3 position) => Debug.Log("Sound: " + soundRef);
    }

    public class DatabaseEntity
    {
        static int lastGUID;
        public string Name;
        public int GUID = ++lastGUID;
        public string UnlockKey = "";
        public Sprite SpriteIcon;

        public void SetUnlockKey(string key) => UnlockKey = key;
    }

    public class UnitBlueprint : ScriptableObject
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public int cost;
        public float health = 100f;
        public GameObject UnitBase;
        public string VocalRef, DeathRef, footRef;
        public float VoicePitch = 1f;
        public float maxSizeRandom = 1.1f, minSizeRandom = 0.9f, sizeMultiplier = 1f, balanceMultiplier = 1f, damageMultiplier = 1f;
        public float turnSpeed = 1f, massMultiplier = 1f, movementSpeedMuiltiplier = 1f, stepMultiplier = 1f;
        public bool removeCloseRangeMiss, holdinigWithTwoHands, scaleWeapons = true;
        public GameObject RightWeapon, LeftWeapon;
        public GameObject[] m_props, objectsToSpawnAsChildren;
        public PropItemData[] m_propData;
        public UnitBlueprint[] Riders;

        public void Validate()
        {
        }
    }

    public class PropItemData
    {
        public int[] m_colors;
        public bool[] m_isTeamColor;
        public Vector3 m_positionOffset, m_scale;
    }

    public class Faction : ScriptableObject
    {
        public UnitBlueprint[] Units = new UnitBlueprint[0];
        public bool m_isSecret, m_lockSecrets;
    }

    public enum Team { Red, Blue }

    public enum DamageType { Magic }

    public class CharacterItem : MonoBehaviour
    {
        public DatabaseEntity Entity = new DatabaseEntity();
    }

    public class WeaponItem : CharacterItem
    {
    }

    public class PropItem : CharacterItem
    {
    }

    public class SpecialAbility : CharacterItem
    {
    }

    public class HoldingHandler : MonoBehaviour
    {
        public enum HandType { Left, Right }
    }

    public class Weapon : MonoBehaviour
    {
        public enum PossessionAimingMode { FaceCameraWhenMouseOverUnit }
        public enum WeaponTargetType { None }
        public float internalCooldown = 1f, maxRange = 5f;
        public string SoundRef;
        public PossessionAimingMode possessionAimingMode;
        public WeaponTargetType m_weaponTargetType;
        public bool useTargetingWhenPossessed = true;

        public void Validate()
        {
        }
    }

    public class MeleeWeapon : Weapon
    {
        public float curveForce = 1f, yTargetOffset, directionContiniousLerp = 1f, requiredPowerToParry = 1f;
        public bool canDealDamageOutSideOfSwing, setDirectionContinious, setDirectionContiniousDuringWindup;
        public Vector3 swingDirection;
    }

    public class RangeWeapon : Weapon
    {
        public enum SpawnRotation { None }
        public bool useSpawnDelayForEveryShot, reTargetPerShot;
        public float delayPerSpawn, torsoRecoil = 1f, shootRecoil = 1f, force = 1f, spawnDelay;
        public int maxProjectilesPerFrane = 1, numberOfObjects = 1;
        public GameObject ObjectToSpawn;
    }

    public class HoldableData
    {
        public Vector3 relativePosition, forwardRotation, upRotation;
        public bool setRotation, snapConnect;
        public float extraGrabDistance;
    }

    public class PidData
    {
        public float holdingForceMultiplier = 1f, holdingTorqueMultiplier = 1f;
    }

    public class HoldingRotation
    {
    }

    public class HolderData
    {
    }

    public class Holdable : MonoBehaviour
    {
        public Rigidbody rig;
        public HoldableData holdableData = new HoldableData();
        public PidData pidData = new PidData();
        public HoldingRotation hr = new HoldingRotation();
        public HolderData holderData = new HolderData();
        public bool ignoreDissarm;
    }

    public class HoldingAnimation : MonoBehaviour
    {
        public float delay;
        public bool animateRotation, animatePosition;
        public HoldableData animationHoldingData = new HoldableData();
    }

    public class ForceAnimation
    {
        public float animationDelay, rigAnimationForce = 1f;
        public bool invertForceIfLeft, setDirectionContinious;
        public RangeWeapon.SpawnRotation animationDirection;
        public AnimationCurve rigAnimationCurve;
    }

    public class WeaponForceAnimation : MonoBehaviour
    {
        public float upwardsModifier;
        public ForceAnimation[] animations = { new ForceAnimation() };
    }

    public class CollisionWeapon : MonoBehaviour
    {
        public float damage = 10f, onImpactForce = 1f, impactMultiplier = 1f, screenShakeMultiplier = 1f;
        public bool ignoreTeamMates, hitFasterAfterDealDamage;
    }

    public class CollisionSound : MonoBehaviour
    {
        public string SoundEffectRef;
    }

    public class MeleeWeaponStick : MonoBehaviour
    {
        public bool hardStick, walkBackwardsWhenStuck;
        public float time = 1f;
    }

    public class StickPosition : MonoBehaviour
    {
        public float radius = 1f;
        public bool lockRotation;
    }

    public class ForcePoint : MonoBehaviour
    {
    }

    public class MeleeWeaponSpawn : MonoBehaviour
    {
        public enum Pos { HitPosition }
        public GameObject objectToSpawn;
        public Pos pos;
    }

    public class MeleeWeaponAddEffect : MonoBehaviour
    {
        public UnitEffectBase EffectPrefab;
    }

    public class AddObjectEffect : MonoBehaviour
    {
        public UnitEffectBase EffectPrefab;
    }

    public class TeamColor : MonoBehaviour
    {
        public int materialID;
        public Material redMaterial, blueMaterial;
    }

    public class SetTeamColorOnStart : MonoBehaviour
    {
    }

    public class SetParent : MonoBehaviour
    {
    }

    public class PhysicsFollowBodyPart : MonoBehaviour
    {
        public float angularForce = 1f;
        public bool useCenterOfMass;
    }

    public class SpinToWinBehaviour : MonoBehaviour
    {
        public enum SpinDirection { Forward, Backwards }
        public float spinForce = 1f, timeToReachFullSpin = 1f;
        public SpinDirection spinDir;
    }

    public class PlayLoopWhenObjectActive : MonoBehaviour
    {
    }

    public class Riposte : MonoBehaviour
    {
        public float secondsTilAttack = 0.5f;
    }

    public class Parry : MonoBehaviour
    {
        public float force = 1f, parryPower = 1f;
        public string soundRef;
    }

    public class SpawnObject : MonoBehaviour
    {
        public GameObject objectToSpawn;
    }

    public class DodgeMove : MonoBehaviour
    {
    }

    public class BlockMove : MonoBehaviour
    {
    }

    public class Cost : MonoBehaviour
    {
    }

    public class Wings : MonoBehaviour
    {
    }

    public class ReaperWings : MonoBehaviour
    {
    }

    public class PlaySoundEffect : MonoBehaviour
    {
        public string SoundRef;

        public void Validate()
        {
        }
    }

    public class Explosion : MonoBehaviour
    {
        public enum ForceDirection { Explosion }
        public float radius = 1f, damage, force, stopAttacksFor;
        public bool ignoreTeamMates, forceOnlyOncePerRig = true;
        public ForceDirection forceDirection;
    }

    public class AddScreensShake : MonoBehaviour
    {
        public enum ShakeDirection { Pull }
        public float amount;
        public ShakeDirection shakeDirection;
    }

    public class UnitEffectBase : MonoBehaviour
    {
    }

    public class UnitColorInstance
    {
        public bool acceptWhenDead;
        public string colorName;
        public Color color;
    }

    public class DamageOverTimeEffect : UnitEffectBase
    {
        public float damageMultiplier = 1f;
        public UnitColorInstance color = new UnitColorInstance();

        public void DoEffect() => Debug.Log("Effect: " + gameObject.name);
    }

    public class SetAttackSpeed : MonoBehaviour
    {
        public float attackSpeedMultiplier = 1f;
    }

    public class UnitDontTakeDamageForSeconds : MonoBehaviour
    {
    }

    public class Unit : MonoBehaviour
    {
        public float fleesWithinThisManyMeters, targetingPriorityMultiplier = 1f;

        public DataHandler data => GetComponent<DataHandler>();
    }

    public class DataHandler : MonoBehaviour
    {
        public bool Dead;
        public float maxHealth = 100f, health = 100f;
        public Rigidbody mainRig;
        public Transform torso;

        public HealthHandler healthHandler => GetComponent<HealthHandler>();
    }

    public class HealthHandler : MonoBehaviour
    {
        public void TakeDamage(float damage, Vector3 direction, Unit damager, DamageType damageType) => GetComponent<DataHandler>().health -= damage;
    }

    public class Head : MonoBehaviour
    {
    }

    public class RigidbodyHolder : MonoBehaviour
    {
        public bool randomizeRigidbodySizes = true;
    }

    public class EyeSpawner : MonoBehaviour
    {
        public bool randomizeEyes = true;
    }

    public class MountPos : MonoBehaviour
    {
        public enum MountType { Torso }
        public bool neverLetGo, removeArmColliders, killVehicleIfRiderDies, killRiderIfVehicleDies = true;
        public float jointStrength = 1f, angularJointStrength = 1f;
        public MountType mountType;
    }

    public class ScreenShake : MonoBehaviour
    {
        public static ScreenShake Instance;
        public Vector3 velocity;

        void Awake() => Instance = this;

        public void AddForce(Vector3 force, Vector3 position) => velocity += force;
    }

    public class HitData
    {
    }

    public abstract class ProjectileSurfaceEffect : MonoBehaviour
    {
        public abstract bool DoEffect(HitData hit, GameObject projectile);
    }

    public class ProjectileHit : MonoBehaviour
    {
        public float damage = 50f;
        public bool canHitOrgUnit;
    }

    public class MoveTransform : MonoBehaviour
    {
        public Vector3 velocity;
    }

    public class TeamHolder : MonoBehaviour
    {
        public Team team;

        public void SwitchTeam() => team = team == Team.Red ? Team.Blue : Team.Red;
    }

    public class RaycastTrail : MonoBehaviour
    {
        public int ignoredFrames;
    }
}

namespace Landfall.TABS.GameState
{
    public abstract class GameStateListener : MonoBehaviour
    {
        protected virtual void Awake() => GameStateManager.listeners.Add(this);

        public abstract void OnEnterBattleState();
        public abstract void OnEnterPlacementState();
    }

    public static class GameStateManager
    {
        internal static readonly List<GameStateListener> listeners = new List<GameStateListener>();

        public static void EnterBattleState() => listeners.Where(listener => listener).ToList().ForEach(listener => listener.OnEnterBattleState());
        public static void EnterPlacementState() => listeners.Where(listener => listener).ToList().ForEach(listener => listener.OnEnterPlacementState());
    }
}

namespace Landfall.TABS.GameMode
{
    public class LandfallContentDatabase
    {
    }
}

namespace Landfall.TABS.UnitEditor
{
    public class TABSCampaignAsset : ScriptableObject
    {
        public DatabaseEntity Entity = new DatabaseEntity();
    }

    public class TABSCampaignLevelAsset : ScriptableObject
    {
        public DatabaseEntity Entity = new DatabaseEntity();
    }
}

namespace Landfall.TABS.Workshop
{
    public enum WorkshopContentType { Mod }

    public class CustomContentLoaderModIO
    {
        public void QuickRefresh(WorkshopContentType contentType, Action onRefreshed)
        {
            Debug.Log("Refreshed " + contentType + " content");
            onRefreshed?.Invoke();
        }
    }
}

namespace DM
{
    public class ContentDatabase
    {
        static readonly ContentDatabase instance = new ContentDatabase();
        public LandfallContentDatabase LandfallContentDatabase = new LandfallContentDatabase();

        public static ContentDatabase Instance() => instance;
    }
}
