// Stands in for ole32/oleaut32 (COM shutdown; CoInitialize is in StartHost.cs, BSTR strings, VARIANT clearing) and shell32's
// DragAcceptFiles.
internal partial class Module1
{
    internal static void CoUninitialize()
    {
        if (ComInitializations > 0)
            ComInitializations--;
    }

    // A BSTR: a 4-byte byte length, then the characters and a terminating null.
    internal static unsafe char* SysAllocString(char* source)
    {
        if (source == null)
            return null;
        int length = 0;
        while (source[length] != 0)
            length++;
        byte* block = (byte*)OperatorNew((uint)(4 + 2 * length + 2));
        if (block == null)
            return null;
        *(int*)block = 2 * length;
        char* text = (char*)(block + 4);
        for (int i = 0; i < length; i++)
            text[i] = source[i];
        return text;
    }

    internal static unsafe void SysFreeString(char* text)
    {
        if (text != null)
            OperatorDelete((byte*)text - 4);
    }

    // VT_BSTR (8) frees its string; every variant ends VT_EMPTY.
    internal static unsafe int VariantClear(tagVARIANT* variant)
    {
        if (*(ushort*)variant == 8)
            SysFreeString((char*)*(uint*)((nint)variant + 8));
        *(ushort*)variant = 0;
        return 0;
    }

    internal static readonly System.Collections.Generic.HashSet<int> DropTargets = new();

    internal static void DragAcceptFiles(int hWnd, int accept)
    {
        if (accept != 0)
            DropTargets.Add(hWnd);
        else
            DropTargets.Remove(hWnd);
    }
}
