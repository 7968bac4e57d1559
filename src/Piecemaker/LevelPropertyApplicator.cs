/*
 * Defines the abstract applicator interface and an attribute used to find applicator classes by
 * reflection. GetAvailable scans every loaded assembly for types tagged with the attribute, then
 * drops any type that another tagged type names as its ReplacesType. The result is cached in a
 * static field after the first call.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Piecemaker
{
    public abstract class LevelPropertyApplicator
    {
        /// <summary>
        /// Subclasses apply their properties to a shard target, a parent hull and a
        /// spawn-on-destruct prefab.
        /// </summary>
        public abstract void ApplyOnTarget(GameObject target, ApplyTargetType targetType, Mesh shardMesh, Mesh collisionMesh, Settings settings);
 
        public abstract void ApplyOnParentHull(GameObject hull, Settings settings);

        public abstract void ApplySpawnOnDestructPrefab(GameObject target, GameObject prefab);
    
        public abstract LevelPropertyApplicator Clone();
    }

    public class LevelPropertyApplicatorAttribute : NamedAttribute
    {
        private static System.Collections.Generic.KeyValuePair<LevelPropertyApplicatorAttribute, System.Type>[] availableAttributes;

        public LevelPropertyApplicatorAttribute()
        {
        }

        public LevelPropertyApplicatorAttribute(string name) : base(name)
        {
        }

        public bool IsDefault
        {
            get;
            set;
        }

        public System.Type ReplacesType
        {
            get;
            set;
        }

        public static System.Collections.Generic.KeyValuePair<LevelPropertyApplicatorAttribute, System.Type>[] GetAvailable()
        {
            if (availableAttributes == null)
            {
                availableAttributes = NamedAttribute.GetAvailable<LevelPropertyApplicatorAttribute>();

                // The filter reads the unfiltered array, because the assignment happens only after
                // ToArray: if B declares ReplacesType = typeof(A), A is removed and B stays.
                availableAttributes = availableAttributes.Where((pair) => !availableAttributes.Any((pair2) => pair2.Key.ReplacesType == pair.Value)).ToArray();
            }

            return availableAttributes;
        }
    }
}

public abstract class NamedAttribute : System.Attribute
{
    public NamedAttribute() { }

    public NamedAttribute(string name)
    {
        Name = name;
    }

    public string Name
    {
        get;
        set;
    }

    public static System.Collections.Generic.KeyValuePair<T, System.Type>[] GetAvailable<T>()
        where T : NamedAttribute
    {
        // Each pair holds the first matching attribute, inherited ones included, and the type
        // carrying it; types without one are skipped.
        return System.AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes(), (a, t) => new { a, t }).Select(a => new { a, attributes = a.t.GetCustomAttributes(typeof(T), true) }).Where(a => a.attributes != null && a.attributes.Length > 0).Select(a => new System.Collections.Generic.KeyValuePair<T, System.Type>(a.attributes.Cast<T>().FirstOrDefault(), a.a.t)).ToArray();
    }
}
