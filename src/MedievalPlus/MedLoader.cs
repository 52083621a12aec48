/*
 * A BepInEx plugin that, once the game's services exist, reworks the loaded content in one pass
 * and then keeps one unit's unlock state in step with campaign progress. The Call coroutine waits
 * for the ServiceLocator and save service and initialises SLMALoader and UManager with the
 * Landfall content database. It then applies Harmony patches and hands every loaded unit blueprint
 * and GameObject to the matching UManager setters, revalidating what they changed. Afterwards it
 * refreshes workshop mod content and subscribes SceneLoaded, which on each scene load checks
 * whether a campaign level is beaten and sets the Subjugator unlock key accordingly.
 */
using UnityEngine;
using BepInEx;
using System.Collections;
using DM;
using UnityEngine.SceneManagement;
using HarmonyLib;
using Landfall.TABS;
using Landfall.TABS.UnitEditor;
using Landfall.TABS.Workshop;

namespace MedievalPlus
{
    [BepInPlugin("CaltaRia.MedievalPlus", "MedievalPlus", "1.0.1")]
    class Loader : BaseUnityPlugin
    {
        /// <summary>
        /// Only gates the per-object log lines in Call; the loading itself runs the same either
        /// way.
        /// </summary>
        public bool debug;

        //initial start
        private void Awake() => StartCoroutine("Call");

        // The Powerhouse
        private IEnumerator Call()
        {
            // Looks for Game
            yield return new WaitUntil(() => FindObjectOfType<ServiceLocator>() != null);
            // The save service is queried again in SceneLoaded, so it has to exist before that
            // handler is subscribed at the end of this coroutine.
            yield return new WaitUntil(() => ServiceLocator.GetService<ISaveLoaderService>() != null);
            yield return new WaitForSeconds(0.01f);

            Debug.Log("Loading MedievalPlus!");
            // GetInstance is called before anything reads SLMALoader.SDic or SLMATool.SLMADic,
            // both of which SceneLoaded uses later.
            SLMALoader.GetInstance();
            var LandfallContentDatabase = ContentDatabase.Instance().LandfallContentDatabase; 
            UManager.Init(LandfallContentDatabase);

            var harmony = new Harmony("MedievalPlus");
            // PatchAll applies every Harmony patch class in this assembly, and it runs before the
            // content pass below.
            harmony.PatchAll();
            // FindObjectsOfTypeAll also returns assets and inactive objects, not only those in the
            // open scene, so prefabs are included.
            UnitBlueprint[] blueprints = Resources.FindObjectsOfTypeAll<UnitBlueprint>();

            for (int i = 0; i < blueprints.Length; i++)
            {
                if (debug)
                    Debug.Log("Blueprint currently debugged : " + blueprints[i].Entity.Name);

                UManager.SetBlueprint(blueprints[i], LandfallContentDatabase);
                // Validate runs right after SetBlueprint so the blueprint is rechecked with its
                // new values.
                blueprints[i].Validate();
            }

           // The checks below are independent ifs, so an object with both a WeaponItem and a Unit,
           // for example, goes through both setters, in this order.
           GameObject[] generalObjects = Resources.FindObjectsOfTypeAll<GameObject>(); 
            for (int i = 0; i < generalObjects.Length; i++)
            {
                if (debug)
                    Debug.Log("Current Debugged Game Object : " + generalObjects[i].name);

                if (generalObjects[i].GetComponent<Explosion>())
                {
                    if (debug)
                        Debug.Log ("Currently editing Explosion : " + generalObjects[i].name);

                    UManager.SetExplosion(generalObjects[i]); 
                }
                if (generalObjects[i].GetComponent<WeaponItem>())
                {
                    if (debug)
                        Debug.Log ("Currently editing Weapon : " + generalObjects[i].name);
                    // Components missing on the object arrive as null, and all of them are looked
                    // up on the same object rather than its children.
                    UManager.SetWeapon(generalObjects[i], generalObjects[i].GetComponent<HoldingHandler.HandType>(), generalObjects[i].GetComponent<Team>(), generalObjects[i].GetComponent<Unit>(), generalObjects[i].GetComponent<MeleeWeapon>(), generalObjects[i].GetComponent<RangeWeapon>(), LandfallContentDatabase);
                    // The presence test is on the object itself, but Validate is called on the
                    // first match from GetComponentInChildren, which searches the object itself
                    // before its children.
                    if (generalObjects[i].GetComponent<MeleeWeapon>())
                    generalObjects[i].GetComponentInChildren<MeleeWeapon>().Validate();
                    if (generalObjects[i].GetComponent<RangeWeapon>())
                    generalObjects[i].GetComponentInChildren<RangeWeapon>().Validate();
                }
                if (generalObjects[i].GetComponent<ProjectileHit>())
                {
                    if (debug)
                        Debug.Log ("Currently editing Projectile : " + generalObjects[i].name);
                    UManager.SetProjectile(generalObjects[i], generalObjects[i].GetComponent<ProjectileHit>(), LandfallContentDatabase);
                }
                if (generalObjects[i].GetComponent<PlaySoundEffect>())
                {
                    if (debug)
                        Debug.Log ("Currently editing Effect : " + generalObjects[i].name);
                    UManager.SetEffects(generalObjects[i]);
                }
                if (generalObjects[i].GetComponent<Unit>())
                {
                    if (debug)
                        Debug.Log ("Currently editing Unit : " + generalObjects[i].name);
                    UManager.SetUnits(generalObjects[i].GetComponent<Unit>(), LandfallContentDatabase);
                }
                if (generalObjects[i].GetComponent<SpecialAbility>())
                {
                    if (debug)
                        Debug.Log ("Currently editing Movement : " + generalObjects[i].name);
                    UManager.SetCombatMove(generalObjects[i], generalObjects[i].GetComponent<DodgeMove>(), generalObjects[i].GetComponent<BlockMove>(), generalObjects[i].GetComponentInChildren<SpawnObject>(), generalObjects[i].GetComponent<Cost>(), generalObjects[i].GetComponent<Wings>(), generalObjects[i].GetComponent<ReaperWings>(), LandfallContentDatabase);
                }
                if (generalObjects[i].GetComponent<PropItem>())
                {
                    if (debug)
                        Debug.Log ("Currently editing Clothing : " + generalObjects[i].name);
                    UManager.SetClothes(generalObjects[i], generalObjects[i].GetComponent<CharacterItem>(), generalObjects[i].GetComponent<Renderer>(), generalObjects[i].GetComponent<MeshRenderer>(), generalObjects[i].GetComponent<SkinnedMeshRenderer>(), LandfallContentDatabase);
                }
                // Every GameObject passes through SetAllGameObject, whatever it matched above.
                UManager.SetAllGameObject(generalObjects[i], LandfallContentDatabase);
                if (generalObjects[i].GetComponentInChildren<PlaySoundEffect>())
                {
                    if (debug)
                        Debug.Log ("Current Validated Sound Effect : " + generalObjects[i].name);
                    // Sound effects are validated last, so changes from any setter above,
                    // including changes on children, are rechecked.
                    foreach (PlaySoundEffect soundEffect in generalObjects[i].GetComponentsInChildren<PlaySoundEffect>())
                    soundEffect.Validate();
                }
            }
            
            // QuickRefresh reloads workshop mod content only after the whole pass has finished.
            ServiceLocator.GetService<CustomContentLoaderModIO>().QuickRefresh(WorkshopContentType.Mod, null);
            Debug.Log("Successfully loaded MedievalPlus!");
            // The handler is subscribed only after loading, so the unlock check cannot run before
            // SLMALoader is set up, and scenes loaded earlier are not checked.
            SceneManager.sceneLoaded += SceneLoaded;
        }

        //function to determine if you beat something
        public void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            // Both lookups index and cast directly, so a missing key or an entry of another type
            // throws here.
            TABSCampaignLevelAsset levelAsset = (TABSCampaignLevelAsset)SLMALoader.SDic["campaignlevels"]["CAMPAIGN_LEVEL_VIKING_LVL10_BIG_BRAWL"];
            TABSCampaignAsset campAsset = (TABSCampaignAsset)SLMALoader.SDic["campaigns"]["CAMPAIGN_03_THE_CHALLENGE"];
            // Progress is read fresh on every scene load, so beating the level takes effect at the
            // next scene change.
            bool Won = ServiceLocator.GetService<ISaveLoaderService>().HasBeatenLevel(levelAsset.Entity.GUID, campAsset.Entity.GUID);

            // Either branch writes the Subjugator blueprint's unlock key: a win sets it to an
            // empty string, otherwise it is set to MEDIEVAL++_SUBJUGATOR. The key therefore
            // follows the save state in both directions.
            if (Won)
            {
                ((UnitBlueprint)SLMATool.SLMADic["Subjugator"]).Entity.SetUnlockKey("");

                return;
            }

            ((UnitBlueprint)SLMATool.SLMADic["Subjugator"]).Entity.SetUnlockKey("MEDIEVAL++_SUBJUGATOR");
            return;
        }
    }
}
