/*
 * Small MonoBehaviours apply inspector-set numbers to the object's transform or to the first
 * ParticleSystem in its children, mostly once in Start. Two classes add combat behaviour for a
 * unit. SubjugationMoveset waits for the battle state, then on a random timer spawns an effect on
 * the unit's torso, starts its damage over time, plays a clip and shakes the screen. ProjLifesteal
 * runs when a projectile hits its surface: it flips the projectile's team and, on a coin flip,
 * bounces the projectile back and feeds part of its damage to the owning unit.
 */
using System;
using UnityEngine;
using MedievalPlus;
using Landfall.TABS;

namespace FunctionMedPlus
{
    public class ChangeLRotationXYZ : MonoBehaviour
    {
        public float xscale;
        public float yscale;
        public float zscale;

        public void Start()
        {
            // Despite their names, the three fields are Euler angles in degrees, so 0, 90, 0 turns
            // the object a quarter turn about its local Y axis.
            this.gameObject.transform.localRotation = Quaternion.Euler(xscale, yscale, zscale);
        }
    }

    public class ChangePositionVector : MonoBehaviour
    {
        public float xscale;
        public float yscale;
        public float zscale;

        public void Start()
        {
            // The position is relative to the parent and is set only once, so later movement by
            // other code is not undone.
            this.gameObject.transform.localPosition = new Vector3(xscale, yscale, zscale);
        }
    }

    public class ForceScaleChange : MonoBehaviour 
    {
        public Vector3 scale;
        public void Update()
        {
          // Because this is reapplied every frame, the scale stays pinned to this value and
          // overrides other scale changes made to this object.
          this.gameObject.transform.localScale = scale;
        } 

    }

    public class ParticleShapeBoxChanger : MonoBehaviour
    {
        public float xvalue;
        public float zvalue;
        public float yvalue;
        ParticleSystem.ShapeModule shape;

        public void Start()
        {
            // Particle modules are handles onto the live system, so assigning box through this
            // copy reshapes the emitter. The fields are passed as x, y, z regardless of their
            // declared order.
            shape = this.GetComponentInChildren<ParticleSystem>().shape;
            shape.box = new Vector3(xvalue, yvalue, zvalue);
         }
       
    }

    public class ParticleEmmisionRateChanger : MonoBehaviour
    {
        ParticleSystem.EmissionModule emission;
        ParticleSystem.MinMaxCurve minMaxCurve;
        public float rate = 10f;
        public ParticleSystem particleSystem;

        public void Start()
        {
            particleSystem = this.GetComponentInChildren<ParticleSystem>();
            emission = particleSystem.emission;
            // MinMaxCurve is a plain struct, so the constant is changed on a local copy and
            // written back to rateOverTime. The emitter then emits rate particles per second, 10
            // by default.
            minMaxCurve = emission.rateOverTime;
            minMaxCurve.constant = rate;
            emission.rateOverTime = minMaxCurve;

        }
        
    }
   
    public class ForceParticleChanger : MonoBehaviour
    {
        public float xvalue;
        public float zvalue;
        public float yvalue;

            public void Start()
        {
            var force = this.GetComponentInChildren<ParticleSystem>().forceOverLifetime;
             // Each float converts to a constant MinMaxCurve, so the force stays the same for a
             // particle's whole life.
             force.x = xvalue;
             force.y = yvalue;
             force.z = zvalue;
            }
    }

    public class SubjugationMoveset : Landfall.TABS.GameState.GameStateListener
    {
        AudioSource audioSource;
        public float volume = 3;
        public string audioName = "laughsfx";
        public GameObject effectObject;
        Unit unit;
        float counter = 0;
        bool onBattle = false;
        float spawnCounter = 0;
        float cooldown = 0f;

        public void Start()
        {
            unit = transform.root.GetComponentInChildren<Unit>();
            audioSource = unit.gameObject.GetComponentInChildren<Head>().gameObject.AddComponent<AudioSource>();
            SetRandomTimeRange();
            // Starting the counter halfway makes the first effect come after half the first
            // interval: a cooldown of 10 fires after 5 seconds of battle.
            counter = cooldown / 2;
        }

        public void Update()
        {
            // onBattle is set only by OnEnterBattleState and nothing in this class clears it, so
            // the timer runs from the first battle until the unit dies.
            if(onBattle && !unit.data.Dead)
            {
                counter += Time.deltaTime;

                // The pitch follows the time scale so the clip slows down and speeds up with the
                // game.
                audioSource.pitch = Time.timeScale;

                if(audioSource.isPlaying && audioSource.time == 0)
                {
                    spawnCounter += Time.deltaTime;
                    if(ScreenShake.Instance)
                    {
                        float shakeForceX = UnityEngine.Random.Range(-2f, 2f);
                        float shakeForceY = UnityEngine.Random.Range(-2f, 2f);
                        float shakeForceZ = UnityEngine.Random.Range(-2f, 2f);
                        // Each axis is a random value in -2..2 times 20 times the frame time; at
                        // 60 fps that is at most about 0.67 per axis per frame.
                        ScreenShake.Instance.AddForce(new Vector3(shakeForceX, shakeForceY, shakeForceZ) * 20f * Time.deltaTime, transform.position);
                    }
                }

                if(counter >= cooldown)
                {
                    counter = 0;
                    SetRandomTimeRange();

                    // The effect is spawned at the main rig but parented to the torso so it
                    // follows the body. The prefab needs a DamageOverTimeEffect in its children,
                    // or the next line throws.
                    var effect = Instantiate(effectObject, unit.data.mainRig.position, Quaternion.identity, unit.data.torso);
                    effect.GetComponentInChildren<DamageOverTimeEffect>().DoEffect();
                    audioSource.PlayOneShot(UManager.Utility.LoadBundleAudioClip(audioName), volume);
                }
            }
        }

        public void SetRandomTimeRange()
        {
            // Random.Range on floats includes both ends, so each interval lies between 6 and 13
            // seconds.
            cooldown = UnityEngine.Random.Range(6f, 13f);
        }
        protected override void Awake()
        {
            base.Awake();
        }
        public override void OnEnterBattleState()
        {
          onBattle = true;
        }

        public override void OnEnterPlacementState()
        {
        }
    }

    public class ProjLifesteal : ProjectileSurfaceEffect
    {
        public Unit unit;

        /// <summary>
        /// Returns false only when this component is disabled; every enabled hit returns true,
        /// whether or not the bounce happens.
        /// </summary>
        public override bool DoEffect(HitData hit, GameObject projectile)
        {
            if(!enabled)
                return false;

            MoveTransform moveTransform = projectile.GetComponent<MoveTransform>();
            TeamHolder teamHolder = projectile.GetComponent<TeamHolder>();
            ProjectileHit projectileHit = projectile.GetComponent<ProjectileHit>();
            RaycastTrail trail = projectile.GetComponent<RaycastTrail>();

            // The team switch happens on every hit, before the coin flip, so even projectiles that
            // are not bounced change sides.
            if(teamHolder)
                teamHolder.SwitchTeam();

            // Integer Range excludes the upper bound, so this picks 0 or 1, a 50% chance.
            if(UnityEngine.Random.Range(0, 2) == 0)
            {
                ServiceLocator.GetService<SoundPlayer>().PlaySoundEffect("Moves/WallShield_Slam", 2, projectile.transform.position);
                // This reverses and halves the velocity: 40 forward becomes 20 backward.
                moveTransform.velocity *= -0.5f;

                if(projectileHit)
                {
                    projectileHit.canHitOrgUnit = true;
                if(unit)
                    {
                        // With 40 damage, maximum health rises by 20 and the health handler
                        // receives -10, a quarter of the damage.
                        float healAmount = projectileHit.damage * 0.5f;
                        unit.data.maxHealth += healAmount;
                        unit.data.healthHandler.TakeDamage(-healAmount * 0.5f, unit.data.mainRig.position, unit, DamageType.Magic);
                    }
                }

                if(trail)
                    trail.ignoredFrames = 2;
            }
            return true;
        }
        public void Start()
        {
           // Finds the first Unit under this object's root, the owner whose health values are
           // changed on a bounce.
           unit = transform.root.gameObject.GetComponentInChildren<Unit>();
        }
    }
}
