/*
 * Drag permission comes from a static checker delegate, which must be set before CanDrag.
 */
using UnityEngine;

namespace ixteria {
    public class IslandDragBehaviour {
        public delegate bool CheckerDelegate();
        public static CheckerDelegate checker;

        public static bool CanDrag() {
            return checker();
        }
    }
}
