/*
 * Forwards serial and name to SerialPINVOKE and casts its integer result to SerialErrorCode.
 */
namespace swig
{
    public class Serial
    {
        public static SerialErrorCode AuthWithSerialFromTool(string serial, string name)
        {
            SerialErrorCode ret = (SerialErrorCode)SerialPINVOKE.AuthWithSerialFromTool(serial, name);
            return ret;
        }
    }
}
