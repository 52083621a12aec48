// Stand-in for BepInEx: the plug-in base class and attribute, and the chainloader that finds the [BepInPlugin]
// classes in a plug-in's assembly and adds each to its manager GameObject.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.Name = Name;
            this.Version = Version;
        }

        public string Name { get; }
        public string Version { get; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static GameObject ManagerObject;

        public static void Start(Assembly pluginAssembly)
        {
            ManagerObject = new GameObject("BepInEx_Manager");
            foreach (Type type in pluginAssembly.GetTypes().Where(type => type.GetCustomAttribute<BepInPlugin>() != null))
            {
                BepInPlugin plugin = type.GetCustomAttribute<BepInPlugin>();
                Debug.Log("Loading [" + plugin.Name + " " + plugin.Version + "]");
                ManagerObject.AddComponent(type);
            }
        }
    }
}
