/*
 * Caches one GameObject per tag from a fixed list so later lookups can skip a scene search.
 * StoreTaggedObjects fills the shared static cache, and FindGameObjectWithTag reads it, falling
 * back to a live search for uncached tags.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ixteria
{
    public class TaggedGameObjects
    {
        /// <summary>
        /// Static, so it is shared by all callers; keys are tag names.
        /// </summary>
        static Dictionary<string, GameObject> _objects = new Dictionary<string,GameObject>();

        public static void StoreTaggedObjects()
        {
            string[] allTag = {
                //defalt
                "Untagged",
                "Respawn",
                "Finish",
                "EditorOnly",
                "MainCamera",
                "Player",
                "GameController",
                // ad hoc
                "UIRoot",
                "building",
                "stealSceneObj",
                "attackSceneObj",
                "mainSceneObj",
                "launch",
                "navigation",
                "playerInfoObj",
                "huntSceneObj",
                 "tripGameObj",
				"mainCity",
				"JPush",
				"relationTag",
				"chatPanel",
				"shopPanel",
				"steal3dParent",
				"tripGame",
				"bottomNav",
				"FlatUI",
				"IslandUI",
				"HomeSpace",
				"UI",
                "GuideMask",
                "GuideUI",
            };

            foreach (string tag in allTag)
            {
                GameObject obj = GameObject.FindGameObjectWithTag(tag);

                // A tag with no object found in the scene is skipped and left uncached.
                if (obj != null)
                {
                    // Add throws on a key already present, so a second StoreTaggedObjects call
                    // fails at the first tag cached before.
                    _objects.Add(tag, obj);
                }
            }
        }

        public static GameObject FindGameObjectWithTag (string tag)
        {
            GameObject o = null;

            if (!_objects.TryGetValue(tag, out o))
            {
                // The fallback result is not stored, so each miss repeats the scene search.
                o = GameObject.FindGameObjectWithTag(tag);
            }

            return o;
        }
    }
}
