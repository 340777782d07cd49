/*
 * Stand-in for the native Serial library (libSerial.so), the maker's client for its licence
 * server, which can't be had here. It exports only the entry point that src/swig/SerialPINVOKE.cs
 * imports, and it always refuses: every serial and name gives 4 (SerialErrorCode.NotFound), and
 * no file is written. Build: cc -shared -fPIC -o stubs/libSerial.so stubs/Serial.c
 */
int CSharp_AuthWithSerialFromTool(const char *serial, const char *name)
{
    (void)serial;
    (void)name;
    return 4;
}
