/*
 * Scene-graph and reflection helpers. The GameObject and Transform extensions walk a hierarchy
 * with an explicit stack instead of recursion. GetBoundsRecursive merges renderer bounds over
 * active objects, and GetChildren flattens every descendant. GetComponentsInChildren builds on
 * GetChildren and picks one component per descendant. DKTool reads and writes public fields or
 * properties by name through reflection with exact type matching, and it works out the next time a
 * given clock time occurs. The list-returning helpers give back null rather than an empty array
 * when nothing is found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;

namespace DKExtention
{
	public static class DonkeyExtention {

		/// <summary>
        /// Get the bounds of the specified game object and all it's children
        /// </summary>
        public static Bounds GetBoundsRecursive(this GameObject go, bool keepCenter = false)
        {
            // activeSelf checks only this object's own flag, not its parents. An inactive root
            // logs an error and yields a zero-size bounds at the origin.
            if (!go.activeSelf)
            {
                Debug.LogError("Can't calculate bounds from deactivated GameObject.");
                return new Bounds();
            }

            Bounds bounds = new Bounds();

            Stack<Transform> stack = new Stack<Transform>();

            stack.Push(go.transform);

            // Depth-first walk. When an inactive transform is popped, its whole subtree is skipped
            // because its children are never pushed.
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!t.gameObject.activeSelf)
                    continue;

                Renderer render = t.GetComponent<Renderer>();

                if (render != null)
                {
                    // A default Bounds marks that no renderer has been found yet. The first
                    // renderer seeds a zero-size box at its own center, so the origin is not
                    // pulled into the result, and each renderer is then merged through its two
                    // corners. With no renderer at all, the default box is returned.
                    if (bounds == new Bounds())
                    {
                        bounds = render.bounds;
                        bounds = new Bounds(bounds.center, Vector3.zero);
                    }
                    bounds.Encapsulate(render.bounds.max);
                    bounds.Encapsulate(render.bounds.min);
                }

                for (int i = 0; i < t.childCount; i++)
                {
                    stack.Push(t.GetChild(i));
                }
            }

            // Mirrors the center through the object's position: position (1,0,0) and center
            // (3,0,0) give a center of (-1,0,0).
            if (keepCenter)
            {
                bounds.center = go.transform.position - (bounds.center - go.transform.position);
            }

            return bounds;
        }

        /// <summary>
        /// Remove components with specified type
        /// </summary>
        public static void RemoveComponents<T>(this GameObject go) where T : Component
        {
            // Unity defers Object.Destroy until the end of the current frame, so the components
            // still exist for the rest of this frame.
            T[] comp = go.GetComponents<T>();

            if (comp == null)
                return;

            for (int i = 0; i < comp.Length; i++)
            {
                UnityEngine.Object.Destroy(comp[i]);
            }
        }

        /// <summary>
        /// Get all children of transform in this hierarchy excepted itself
        /// </summary>
        public static Transform[] GetChildren(this Transform tf) {
            List<Transform> children = new List<Transform>();

            Stack<Transform> stack = new Stack<Transform>();

            stack.Push(tf);

            // Every descendant is collected, but never tf itself. Each node's children are added
            // in index order, but the stack pops the last pushed child first, so deeper levels are
            // explored starting from the last child.
            while (stack.Count > 0) {
                Transform t = stack.Pop();
                for (int i = 0; i < t.childCount; i++) {
                    Transform child = t.GetChild(i);
                    children.Add(child);
                    stack.Push(child);
                }
            }
            
            // Returns null, not an empty array, for a transform with no children, so callers must
            // check.
            return children.Count > 0 ? children.ToArray() : null;
        }

        /// <summary>
        /// Get componnets in children of gameobject exclude itself. Not work when a child has more than one component with specified type
        /// </summary>
        public static T[] GetComponentsInChildren<T>(this GameObject go) where T: Component {
            Transform[] children = go.transform.GetChildren();
            
            if (children == null)
                return null;
            
            List<T> result = new List<T>();
            for (int i = 0; i < children.Length; i++) {
                // GetComponent returns only the first matching component, so a descendant holding
                // several of T contributes one.
                T comp = children[i].GetComponent<T>();
                
                if (comp == null)
                    continue;
                
                result.Add(comp);
            }
            
            // Null both when there are no descendants and when none of them carries a T.
            return result.Count > 0 ? result.ToArray() : null;
        }

        
	}

    public static class DKTool
    {
        /// <summary>
        /// Get the value of propName in type T casting from the target object. It could be either name that define variable or property.
        /// </summary>
        public static bool GetMemberValue<T>(object target, string propName, out T val)
        {
            // GetField and GetProperty with only a name find public members, instance or static.
            // Fields are tried before properties. The member's type must equal T exactly, so
            // reading an int field as long, or a derived type as its base, returns false.
            FieldInfo field = target.GetType().GetField(propName);
            if (field != null && field.FieldType == typeof(T))
            {
                val = (T)field.GetValue(target);
                return true;
            }

            PropertyInfo prop = target.GetType().GetProperty(propName);
            if (prop != null && prop.PropertyType == typeof(T))
            {
                val = (T)prop.GetValue(target, null);
                return true;
            }
            
            // On failure, val is default(T) and nothing is read from the target.
            val = default(T);
            return false;
        }

        /// <summary>
        /// Set the value T of the propName to the target object. It could be either name that define variable or property.
        /// </summary>
        public static bool SetMemberValue<T>(object target, string propName, T val)
        {
            // Uses the same lookup rules as GetMemberValue. A false result means the target was
            // left unchanged.
            FieldInfo field = target.GetType().GetField(propName);
            if (field != null && field.FieldType == typeof(T))
            {
                field.SetValue(target, val);
                return true;
            }

            PropertyInfo prop = target.GetType().GetProperty(propName);
            if (prop != null && prop.PropertyType == typeof(T))
            {
                prop.SetValue(target, val, null);
                return true;
            }

            return false;
        }

        #region 다음 시간 계산하기
        /// <summary>
        /// Returns today at hour:min:sec if that moment is still ahead, otherwise the same clock
        /// time tomorrow. At 14:00, asking for 09:00 gives tomorrow 09:00 and asking for 18:00
        /// gives today. An exact match (zero ticks) also rolls over to tomorrow. Out-of-range
        /// arguments make the DateTime constructor throw.
        /// </summary>
        public static System.DateTime GetNextTime(int hour, int min, int sec)
        {
            System.DateTime now = System.DateTime.Now;

            System.DateTime time = System.DateTime.Now.AddDays(1);

            System.DateTime basedTime = new System.DateTime(now.Year
                                                            , now.Month
                                                            , now.Day
                                                            , hour
                                                            , min
                                                            , sec);

            System.DateTime nextTime = new System.DateTime(time.Year
                                                           , time.Month
                                                           , time.Day
                                                           , hour
                                                           , min
                                                           , sec);
            
            return (basedTime - now).Ticks > 0 ? basedTime : nextTime;
        }
        #endregion
    }
}
