using System;
using System.Collections;

namespace Utilities
{
    /// <summary>
    /// Utility methods related to using/manipulating collections.
    /// </summary>
    /// <remarks>
    /// Please remember to comment any methods added to the class, to allow
    /// for easier use and to indicate what has been tested and what hasn't.
    /// </remarks>
    public class CollectionUtils {
        /// <summary>
        /// Checks if an object equal to the specified object can be found in
        /// the given array, using equals comparison.
        /// </summary>
        /// <param name="array">An array... :-)</param>
        /// <param name="obj">Object to find in array.</param>
        /// <returns>True if object found, otherwise false.</returns>
        public static bool ArrayContains(object[] array, object obj) {
            if (array == null)
                return false;

            for (int i  = 0; i < array.Length; i++) {
                if (array[i] == null) {
                    if (obj == null)
                        return true;
                }
                else if (obj != null && array[i].Equals(obj))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if two arrays are equal to each other, element to element.
        /// </summary>
        /// <remarks>
        /// This is somewhat similar to the Object.Equals() method, except for
        /// arrays of objects that don't override this method, since the latter
        /// does a reference comparison, but then again isn't this method more
        /// like a CollectionUtils.Equals() method?
        /// </remarks>
        /// <param name="array1">First array.</param>
        /// <param name="array2">Second array.</param>
        /// <returns>True if both element order and values were equal, otherwise false.</returns>
        public static bool AreEqual(object[] array1, object[] array2) {
            if (array1 == null != (array2 == null)
                || array1 != null && array1.Length != array2.Length)
                return false;

            if (array1 != null) {
                for (int i  = 0; i < array1.Length; i++) {
                    if (array1[i] == null != (array2[i] == null)
                        || array1[i] != null && !array1[i].Equals(array2[i]))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks if two lists are equal to each other.
        /// </summary>
        /// <param name="list1">First list.</param>
        /// <param name="list2">Second list.</param>
        /// <returns>True if both element order and values were equal, false otherwise.</returns>
        public static bool AreEqual(IList list1, IList list2) {
            if (list1 == null != (list2 == null)
                || list1 != null && list1.Count != list2.Count)
                return false;

            if (list1 != null) {
                for (int i  = 0; i < list1.Count; i++) {
                    if (list1[i] == null != (list2[i] == null)
                        || list1[i] != null && !list1[i].Equals(list2[i]))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Calculates a combined hashcode for an array of objects.
        /// </summary>
        /// <param name="array">Array of objects to get hashcode for.</param>
        /// <returns>Hashcode of array.</returns>
        public static int GetHashCode(object[] array) {
            int hashCode = 0;
            if (array != null) {
                for (int i = 0; i < array.Length; i++) {
                    if (array[i] != null) {
                        hashCode += array[i].GetHashCode();
                    }
                }
            }
            return hashCode;
        }

        /// <summary>
        /// Calculates a combined hashcode for a list of objects.
        /// </summary>
        /// <param name="list">List of objects to get hashcode for.</param>
        /// <returns>Hashcode of list.</returns>
        public static int GetHashCode(IList list) {
            int hashCode = 0;
            if (list != null) {
                foreach(object obj in list) {
                    if (obj != null) {
                        hashCode += obj.GetHashCode();
                    }
                }
            }
            return hashCode;
        }
    }
}
