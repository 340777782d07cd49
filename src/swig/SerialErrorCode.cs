/*
 * Authentication result codes; Registration gives codes without their own message one generic
 * message.
 */
namespace swig
{
    public enum SerialErrorCode
    {
        OK = 0,
        FailedToInitLib = 1,
        FailedToExecLib = 2,
        FailedToParseLib = 3,
        NotFound = 4,
        Locked = 5,
        FailedToSaveName = 6,
        FailedToSaveToken = 7,
    }
}
