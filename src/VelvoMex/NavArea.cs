/*
 * Holds NavMesh area name constants and turns area names into a combined area mask.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

namespace VelvoMex
{ 
    public static class NavArea
    {
        private static List<string> navAreaNameList;

        public const string WALKABLE = "Walkable";
        public const string NOT_WALKABLE = "Not Walkable";
        public const string JUMP = "Jump";
        public const string MONSTER_WALKABLE = "MonsterWalkable";

        public static string[] navAreaNames
        {
            get
            {
                // Returns a new array on each call, listing the three names added in the static
                // constructor.
                return navAreaNameList.ToArray();
            }
        }

        static NavArea()
        {
            navAreaNameList = new List<string>();
            navAreaNameList.Add(WALKABLE);
            navAreaNameList.Add(NOT_WALKABLE);
            navAreaNameList.Add(JUMP);
        }

        public static int GetMask(params string[] areaNames)
        {
            int ret = 0;
            // ORs together the IndexToFlag value of each name's area index; with no names the mask
            // is 0.
            foreach (var name in areaNames)
            {
                ret |= NavMesh.GetAreaFromName(name).IndexToFlag();
            }
            return ret;
        }
    }
}
