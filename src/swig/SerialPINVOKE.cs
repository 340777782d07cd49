/*
 * Declares the native Serial library's export that takes two strings and returns an int.
 */
using System.Runtime.InteropServices;

namespace swig
{
    internal class SerialPINVOKE
    {
        [DllImport("Serial", EntryPoint = "CSharp_AuthWithSerialFromTool")]
        public static extern int AuthWithSerialFromTool(string jarg1, string jarg2);
    }
}
