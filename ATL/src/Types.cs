// The motion editor's own classes and data blocks. Their fields are read and written through
// byte offsets, so each is declared only as a type name.
global using ATL;
global using std;

internal struct CBootloader { }
internal struct CCalibrationDlg { }
internal struct CCamera { }
internal struct CConfigDlg { }
internal struct CDhfData { }
internal struct CDownloadDlg { }
internal struct Cdrs3dDlg { }
internal struct Cdrs3DWnd { }
internal struct CdrsConfigDlg { }
internal struct CdrsControlDlg { }
internal struct CdrsControlMenu { }
internal struct CdrsEdit { }
internal struct CdrsEmoticonDlg { }
internal struct CdrsLedSoundWnd { }
internal struct CdrsMenu { }
internal struct CdrsMotionEditorApp { }
internal struct CdrsMotionEditorDlg { }
internal struct CdrsProgress2Dlg { }
internal struct CdrsProgressDlg { }
internal struct CdrsServoWnd { }
internal struct CdrsTool { }
internal struct CdrsVideoDlg { }
internal struct CEmoticonWnd { }
internal struct CEmtColorBtn { }
internal struct CHButton { }
internal struct CirQueue { }
internal struct CMenuBtn { }
internal struct CModelRenderer { }
internal struct CMotorTorqueDlg { }
internal struct CNumericEdit { }
internal struct CPosMplr { }
internal struct CRenderWnd { }
internal struct CRgbWnd { }
internal struct CServoLedWnd { }
internal struct CServoMotorWnd { }
internal struct CSkinDialog { }
internal struct CSkinGlobal { }
internal struct CTimeLine2Wnd { }
internal struct CTimeLineWnd { }
internal struct CToolBtn { }
internal struct DhfAxisInfo { }
internal struct DhfDesignModel { }
internal struct EmoticonData { }
internal struct LedData { }
internal struct RenderObject { }
internal struct Vector3 { }
internal struct Vector4 { }

internal partial class Module1
{
    // The bootloader's write position, the word address and the byte offset in the page: the
    // static locals of WriteBufferedByte and of WriteBufferedByteShort.
    internal static uint PageOffset, WordAddress;
    internal static ushort PageOffsetShort, WordAddressShort;
}
