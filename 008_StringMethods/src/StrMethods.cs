/*
 * Converts strings to byte arrays and back at one byte per character, and copies byte arrays.
 * Every method catches all exceptions and returns whatever it had built when the exception
 * occurred. The dispose methods follow the standard pattern, which here calls an empty cleanup
 * method.
 */
using System;
using System.Runtime.InteropServices;

namespace StringMethods {
    public class StrMethods : IDisposable {
        public StrMethods() {
        }
        /// <returns>void</returns>
        void DisposeManaged() {
        }
        public static byte[] StringTocharArray(string aStr, byte[] acharArray) {
            try {
                // A buffer that is too short is zeroed and then filled until the index runs past
                // its end. For example, "hello" into 3 bytes gives 'h','e','l', and the swallowed
                // exception ends the loop.
                if (acharArray.Length < aStr.Length) {
                    System.Array.Clear(acharArray, 0, acharArray.Length);
                }

                for (int count = 0; count < aStr.Length; count++) {
                    // The cast keeps only the low 8 bits of each char, so U+0100 becomes 0.
                    acharArray[count] = (byte)aStr[count];
                }
            } catch (Exception) {
            }

            return acharArray;
        }
        public static byte[] StringTocharArray(string aStr) {
            byte[] acharArray = null;

            try {
                // A null string throws here, so null is returned.
                acharArray = new byte[aStr.Length];

                for (int count = 0; count < aStr.Length; count++) {
                    acharArray[count] = (byte)aStr[count];
                }
            } catch (Exception) {
            }

            return acharArray;
        }
        public static string charArrayToString(byte[] acharArray, string aStr) {
            try {
                // The incoming aStr is always discarded, so a null array yields "".
                aStr = "";

                for (int count = 0; count < acharArray.Length; count++) {
                    aStr = aStr + ((char)acharArray[count]);
                }
            } catch (Exception) {
            }

            return aStr;
        }
        public static string charArrayToString(byte[] acharArray) {
            string aStr = null;

            try {
                aStr = "";

                for (int count = 0; count < acharArray.Length; count++) {
                    // Each byte widens to a char from 0 to 255.
                    aStr = aStr + ((char)acharArray[count]);
                }
            } catch (Exception) {
            }

            return aStr;
        }
        public static byte[] CopycharArray(byte[] acharArray) {
            byte[] tempcharArray = null;

            try {
                // A null source throws here and yields null.
                tempcharArray = new byte[acharArray.Length];

                for (int count = 0; count < acharArray.Length; count++) {
                    tempcharArray[count] = acharArray[count];
                }
            } catch (Exception) {
            }

            return tempcharArray;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                DisposeManaged();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
