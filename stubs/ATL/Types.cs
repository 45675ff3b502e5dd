// Stands in for the types of the host (MFC/ATL, Win32, GDI+, D3DX, MSXML, the C runtime and its
// STL) that the motion editor names: names only, as the code reaches their fields by offset.
using System.Runtime.InteropServices;

/// <summary>
/// Empty structs give the host's types names for pointers and signatures, and nothing here reads or
/// checks their contents.
/// </summary>
internal struct AFX_MSGMAP { }
internal struct CArchive { }
internal struct CBitmap { }
internal struct CBrush { }
internal struct CComboBox { }
internal struct CDataExchange { }
internal struct CDC { }
internal struct CDialog { }
internal struct CDllIsolationWrapperBase { }
internal struct CDumpContext { }
internal struct CEdit { }
internal struct CFont { }
internal struct CGdiObject { }
internal struct CListBox { }
internal struct CObject { }
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CPoint { }
internal struct CRect { }
internal struct CRuntimeClass { }
internal struct CScrollBar { }
internal struct CSize { }
internal struct CWinApp { }
internal struct CWinAppEx { }
internal struct CWnd { }
internal struct D3DXMATRIX { }
internal struct HBITMAP__ { }
internal struct HBRUSH__ { }
internal struct HDC__ { }
internal struct HICON__ { }
internal struct HINSTANCE__ { }
internal struct HWND__ { }
internal struct ID3DXLine { }
internal struct ID3DXMesh { }
internal struct IDirect3DDevice9 { }
internal struct tagCREATESTRUCTW { }
internal struct tagHELPINFO { }
internal struct tagMSG { }
internal struct tagPOINT { }
internal struct tagRECT { }
internal struct tagVARIANT { }
internal struct ThisModule { }
internal struct _variant_t { }
internal struct XmlDocumentPtr { }
internal struct XmlHttpRequestPtr { }
internal struct XmlNodeListPtr { }
internal struct XmlNodePtr { }
internal struct SocketHandleRef { }
internal struct PinnedHandle { }
internal struct PinnedHandleAlt { }
internal struct DesignerHeaderHandle { }
internal struct VectorProxy { }
internal struct VectorProxyConst { }
internal struct VectorPair { }
internal struct WideCharBuffer { }
internal struct ListHolder { }
internal struct IteratorBase { }
internal struct IteratorBaseIter { }
internal struct NodeHolder { }
internal struct RawBlock { }
internal struct BufferA { }
internal struct BufferB { }
internal struct BufferC { }
internal struct BufferD { }
internal struct SetNodeAllocator { }
internal struct MapNodeAllocator { }
internal struct ListNodeAllocator { }
internal struct ListNodeHolder { internal struct _Node { } }
internal struct MapTree { internal struct _Node { } }
internal struct SetTree { internal struct _Node { } }

namespace ATL
{
    internal struct SimpleString { }
}

namespace CrtImplementationDetails
{
    internal struct LanguageSupport { }
    internal struct gcroot { }
    internal struct Progress { internal enum State { None, Started, Finished } }
    internal enum __enative_startup_state { __uninitialized, __initializing, __initialized }
}

namespace MSXML2
{
    internal struct IXMLDOMDocument { }
    internal struct IXMLDOMNode { }
    internal struct IXMLDOMNodeList { }
    internal struct IXMLHTTPRequest { }
}

namespace Gdiplus
{
    /// <summary>
    /// Only the first three Status codes are declared here, with the same values 0, 1 and 2 as
    /// GDI+, which defines many more after InvalidParameter.
    /// </summary>
    internal enum Status { Ok, GenericError, InvalidParameter }
    internal struct Brush { }
    internal struct Font { }
    internal struct FontFamily { }
    internal struct Graphics { }
    internal struct Pen { }
    internal struct RectF { }
    internal struct StringFormat { }
    internal struct GpBrush { }
    internal struct GpFont { }
    internal struct GpFontFamily { }
    internal struct GpGraphics { }
    internal struct GpStringFormat { }
}

namespace std
{
    internal struct _Aux_cont { }
    internal struct ContainerBuffer { }
    internal struct NodeHandle { }
    internal struct NodeVector { }
    internal struct forward_iterator_tag { }
    internal struct logic_error { }
    internal struct basic_string { }
    internal struct eg { internal struct _Node { } }
    internal struct IteratorBase { internal struct NodeRef { } }
    internal struct NodeList
    {
        internal struct NodeIteratorA { }
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        internal struct NodeIteratorB { }
    }
}

internal partial struct _bstr_t
{
    internal struct Data_t { }
}
