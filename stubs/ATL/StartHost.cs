// Stands in for ole32's CoInitialize and gdiplus's GdiplusStartup, keeping the COM and GDI+ state that CoUninitialize and GdiplusShutdown end.
using System.Collections.Generic;

internal partial class Module1
{
    internal static int ComInitializations;
    internal static uint GdiplusTokensGiven;
    internal static readonly HashSet<uint> GdiplusTokens = new();

    /// <summary>
    /// S_OK (0) for the first call on the host, S_FALSE (1) when COM was started already.
    /// </summary>
    internal static unsafe int CoInitialize(void* reserved) => ++ComInitializations == 1 ? 0 : 1;

    /// <summary>
    /// input is a GdiplusStartupInput whose first field is the version, which must be 1; otherwise
    /// no token is given and the status is UnsupportedGdiplusVersion (17).
    /// </summary>
    internal static unsafe int GdiplusStartup(uint* token, uint* input, void* output)
    {
        *token = 0;
        if (input[0] != 1)
            return 17;
        *token = ++GdiplusTokensGiven;
        GdiplusTokens.Add(*token);
        return 0;
    }
}
