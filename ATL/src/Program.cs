using System;
using CrtImplementationDetails;

internal unsafe partial class Module1
{
    /// <summary>
    /// The host's part of the start: the module start-up (which sets up the atexit lists and runs
    /// the file-scope registrars), the application's InitInstance and ExitInstance, then the
    /// shut-down that runs the atexit lists. The exit code is ExitInstance's.
    /// </summary>
    internal static int Main()
    {
        int languageSupport = 0;
        var support = AllocGcHandleSlotPtr((LanguageSupport*)&languageSupport);
        InitializeNativeModule(support);

        var app = (CdrsMotionEditorApp*)OperatorNew(236u);
        InitInstance(app);
        int exitCode = ExitInstance(app);

        OnAppDomainUnload(null, EventArgs.Empty);
        ReleaseGcHandleSlot(support);
        return exitCode;
    }
}
