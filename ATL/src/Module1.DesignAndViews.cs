/*
 * Helpers for a robot-design editor built on MFC and Direct3D, working on structures through fixed
 * byte offsets. The design data block holds axis rows of 90 bytes from its start and design models
 * of 220 bytes from 23044, and each has its own count. The render window keeps the address of that
 * block at 236, an orbit camera at 188, and a 50-slot ring of saved camera states that
 * RefreshView, BackupViewState and RedoViewState share. The timeline windows turn frames into
 * pixels through a scroll offset and a pixels-per-frame width that zoom and scroll handlers keep
 * in step. The file also builds meshes, converts between quaternions and Euler angles, and holds
 * small iterator, string and container helpers.
 */
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Returns the row that pairs with a given axis row, or -1. The row's group number sets the
    /// partner group, and the row's distance from the first row of its own group picks which
    /// partner row is returned. Example: group 3 holds rows 4 and 5 and group 4 holds rows 7 and 8.
    /// Row 5 is offset 1, so the result is 8. The offset is a row distance and not a count of group
    /// members, so it matches the nth partner only when a group's rows sit next to each other.
    /// </summary>
    internal static unsafe int FindPairedAxisIndex(CDhfData* data, int index)
    {
        if (index < 0)
            return -1;

        // This count bounds both the index and the two scans below, so a row at or past it is
        // never paired.
        int rowCount = *(int*)((byte*)data + 79380);
        if (index >= rowCount)
            return -1;

        // The group number is the short at byte 88 of the row. A group of 0 or below has no
        // partner.
        int group = *(short*)((byte*)data + index * 90 + 88);
        if (group <= 0)
            return -1;

        int firstInGroup = -1;
        for (int i = 0; i < rowCount; i++)
        {
            // Rows are bounded by the count at 23040, while the loop runs to the count at 79380. A
            // row past the axes matches no group.
            DhfAxisInfo* axis = i < *(int*)((byte*)data + 23040) ? (DhfAxisInfo*)((byte*)data + i * 90) : null;
            if (axis != null && *(short*)((byte*)axis + 88) == group)
            {
                firstInGroup = i;
                break;
            }
        }
        if (firstInGroup < 0)
            return -1;

        int offset = index - firstInGroup;
        if (offset < 0)
            return -1;

        // Odd groups pair upward and even groups pair downward: 1 and 2 form a pair, as do 3 and
        // 4. Group 2 looks for group 1.
        int partnerGroup = group % 2 == 1 ? group + 1 : group - 1;

        // seen counts the partner rows passed so far, and the row at which it equals offset is the
        // answer.
        int seen = 0;
        for (int i = 0; i < rowCount; i++)
        {
            DhfAxisInfo* axis = i < *(int*)((byte*)data + 23040) ? (DhfAxisInfo*)((byte*)data + i * 90) : null;
            if (axis != null && *(short*)((byte*)axis + 88) == partnerGroup)
            {
                if (seen == offset)
                    return i;
                seen++;
            }
        }
        // The partner group has fewer rows than the offset needs, or has none at all.
        return -1;
    }

    /// <summary>
    /// Turns a model index into the index of the model whose id that model names. Only a negative
    /// index is refused here, so the caller keeps the index below the model count.
    /// </summary>
    internal static unsafe int ResolveMotorIndex(CDhfData* data, int index)
    {
        if (index < 0)
            return -1;

        // Models are 220 bytes apart from 23044, and each model's id is its first int.
        DhfDesignModel* model = (DhfDesignModel*)((byte*)data + index * 220 + 23044);
        int motorId = *(int*)model;
        // A negative id falls back to the int at byte 208 of the model, and that value must be
        // between 1 and 252. Example: an id of -1 with 5 at 208 looks up the model whose id is 5.
        // A fallback of 0 or of 253 gives -1.
        if (motorId < 0)
        {
            int fallbackId = *(int*)((byte*)model + 208);
            if (fallbackId <= 0 || fallbackId >= 253)
                return -1;
            motorId = fallbackId;
        }
        return FindMotorIndexById(data, motorId);
    }

    /// <summary>
    /// A linear scan over the model count at 79364. The lowest index wins when ids repeat, and -1
    /// means that no model has the id.
    /// </summary>
    internal static unsafe int FindMotorIndexById(CDhfData* data, int motorId)
    {
        int count = *(int*)((byte*)data + 79364);
        for (int i = 0; i < count; i++)
        {
            if (*(int*)((byte*)data + 23044 + i * 220) == motorId)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Solves for motor angles in place. Up to 256 starting angles go in with the target position,
    /// the designer entry for index is solved, and the same number of angles is written back over
    /// the input. The calls run in a fixed order: clear, set X, Y, Z and the motors, calculate,
    /// then read back. Reading before CalcCode would return values from the earlier solve.
    /// </summary>
    internal static unsafe void SolveInverseKinematics(CDhfData* data, int index, Vector3* pos, float* angle, int angleCount)
    {
        // The buffer handed to SetValue_Motor has 256 slots. Any angles beyond that are neither
        // sent nor overwritten.
        if (angleCount > 256)
            angleCount = 256;

        // Slots past angleCount stay 0, so the solver always receives a full set of 256 motor
        // values.
        float[] motorValues = new float[256];
        for (int i = 0; i < angleCount; i++)
            motorValues[i] = angle[i];

        // The designer object is reached through a GCHandle whose value is stored as a 32-bit int
        // at 79396.
        GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)data + 79396)));
        CDaldarexDesignerFunction.CDaldarexDesignerHeader designer = (CDaldarexDesignerFunction.CDaldarexDesignerHeader)handle.Target;

        // ClearAll resets this entry before the new target and motors are set. Without it, values
        // from an earlier solve could carry over.
        CDaldarexInverseKinematicsFunction.CDaldarexInverseKinematics.SetValue_ClearAll(ref designer.pSDaldarexCode[index]);
        CDaldarexInverseKinematicsFunction.CDaldarexInverseKinematics.SetValue_X(((float*)pos)[0]);
        CDaldarexInverseKinematicsFunction.CDaldarexInverseKinematics.SetValue_Y(((float*)pos)[1]);
        CDaldarexInverseKinematicsFunction.CDaldarexInverseKinematics.SetValue_Z(((float*)pos)[2]);
        CDaldarexInverseKinematicsFunction.CDaldarexInverseKinematics.SetValue_Motor(motorValues);
        CDaldarexInverseKinematicsFunction.CDaldarexInverseKinematics.CalcCode(ref designer.pSDaldarexCode[index]);

        for (int i = 0; i < angleCount; i++)
            angle[i] = CDaldarexInverseKinematicsFunction.CDaldarexInverseKinematics.GetValue_Motor(i);
    }

    /// <summary>
    /// Wraps an angle into one turn and then limits it to the axis range. The maximum is the float
    /// at byte 4 of the axis row and the minimum the float at byte 8. Example: 350 becomes 710 %
    /// 360 = 350, which is over 180, so the result is -10. C#'s % keeps the sign of the dividend,
    /// so an input below -360 stays negative: -700 gives -340 % 360 = -340, which is returned as it
    /// is.
    /// </summary>
    internal static unsafe float ClampAxisAngle(CDhfData* data, int axisId, float angle)
    {
        angle = (float)((angle + 360f) % 360.0);
        if (angle > 180f)
            angle -= 360f;

        // An axis id outside 0 to count-1, where the count is at 23040, skips the limits and only
        // wraps the angle.
        if (axisId >= 0 && axisId < *(int*)((byte*)data + 23040))
        {
            DhfAxisInfo* axis = (DhfAxisInfo*)((byte*)data + axisId * 90);
            float minimum = *(float*)((byte*)axis + 8);
            float maximum = *(float*)((byte*)axis + 4);
            if (angle < minimum)
                angle = minimum;
            else if (angle > maximum)
                angle = maximum;
        }
        return angle;
    }

    /// <summary>
    /// Writes cx to the first int and cy to the second, and returns the same pointer so the call
    /// can be chained.
    /// </summary>
    internal static unsafe CSize* SetSizeValues(CSize* size, int initCX, int initCY)
    {
        *(int*)size = initCX;
        *(int*)((byte*)size + 4) = initCY;
        return size;
    }

    /// <summary>
    /// Builds unit-sized sphere, box and cylinder meshes into the renderer slots at 2400, 2404 and
    /// 2408, then the line at 2412. The result is 1 whatever the D3DX calls return.
    /// </summary>
    internal static unsafe int CreatePrimitiveMeshes(CModelRenderer* renderer, IDirect3DDevice9* d3dDevice)
    {
        D3DXCreateSphere(d3dDevice, 1f, 10u, 10u, (ID3DXMesh**)((byte*)renderer + 2400), null);
        D3DXCreateBox(d3dDevice, 1f, 1f, 1f, (ID3DXMesh**)((byte*)renderer + 2404), null);
        D3DXCreateCylinder(d3dDevice, 1f, 1f, 1f, 16u, 1u, (ID3DXMesh**)((byte*)renderer + 2408), null);
        CreateLinkLine(renderer, d3dDevice);
        return 1;
    }

    /// <summary>
    /// The line that draws the links goes next to the three meshes, as CreateMarkerMeshes puts its
    /// line after its meshes.
    /// </summary>
    internal static unsafe void CreateLinkLine(CModelRenderer* renderer, IDirect3DDevice9* d3dDevice)
    {
        D3DXCreateLine(d3dDevice, (ID3DXLine**)((byte*)renderer + 2412));
    }

    /// <summary>
    /// The vector's begin pointer is at byte 12 and its end at 16, and each element is 392 bytes.
    /// Example: a span of 784 bytes holds 2 nodes.
    /// </summary>
    internal static unsafe uint GetNodeCount(std.NodeVector* nodes)
    {
        byte* first = *(byte**)((byte*)nodes + 12);
        byte* last = *(byte**)((byte*)nodes + 16);
        return (uint)((last - first) / 392);
    }

    /// <summary>
    /// A position at or past the node count goes to the CRT invalid-parameter handler before the
    /// address is formed.
    /// </summary>
    internal static unsafe RenderObject* GetNodeAt(std.NodeVector* nodes, uint position)
    {
        byte* first = *(byte**)((byte*)nodes + 12);
        byte* last = *(byte**)((byte*)nodes + 16);
        if (position >= (uint)((last - first) / 392))
            _invalid_parameter_noinfo();
        return (RenderObject*)(first + position * 392u);
    }

    /// <summary>
    /// Frees the block whose address is the handle's first word.
    /// </summary>
    internal static unsafe void FreeNodeHandle(std.NodeHandle* handle)
    {
        delete(*(void**)handle);
    }

    /// <summary>
    /// Only the node is freed. The container and count arguments are not read.
    /// </summary>
    internal static unsafe void DeallocateNode(std.ContainerTag* container, RenderObject* node, uint count)
    {
        delete(node);
    }

    /// <summary>
    /// Builds a cone (radius 0.5 at one end, 0 at the other, length 1, 32 slices), a sphere of
    /// radius 0.5 and a flat box of depth 0 into slots 148, 152 and 156, then a line into 160.
    /// </summary>
    internal static unsafe void CreateMarkerMeshes(CPosMplr* marker, IDirect3DDevice9* d3dDevice)
    {
        D3DXCreateCylinder(d3dDevice, 0.5f, 0f, 1f, 32u, 1u, (ID3DXMesh**)((byte*)marker + 148), null);
        D3DXCreateSphere(d3dDevice, 0.5f, 20u, 20u, (ID3DXMesh**)((byte*)marker + 152), null);
        D3DXCreateBox(d3dDevice, 1f, 1f, 0f, (ID3DXMesh**)((byte*)marker + 156), null);
        D3DXCreateLine(d3dDevice, (ID3DXLine**)((byte*)marker + 160));
    }

    /// <summary>
    /// Unlike ResolveMotorIndex, this checks the index against the model count at 79364 and returns
    /// null outside 0 to count-1.
    /// </summary>
    internal static unsafe DhfDesignModel* GetDesignModel(CDhfData* data, int index)
    {
        if (index >= 0 && index < *(int*)((byte*)data + 79364))
            return (DhfDesignModel*)((byte*)data + index * 220 + 23044);
        return null;
    }

    /// <summary>
    /// Pan is subtracted and tilt added, both in degrees, and the eye is then placed again. Neither
    /// angle is limited, so tilt can pass 90 degrees.
    /// </summary>
    internal static unsafe void RotateCamera(CCamera* camera, float pan, float tilt)
    {
        *(float*)((byte*)camera + 36) -= pan;
        *(float*)((byte*)camera + 40) += tilt;
        UpdateCameraEye(camera);
    }

    /// <summary>
    /// Puts the eye (floats at 0) on the sphere around the look-at point (floats at 12), at the
    /// distance at 44, turned by the pan at 36 about the vertical axis and raised by the tilt at 40,
    /// both in degrees. Pan 0 and tilt 0 put the eye straight out along +z from the look-at point.
    /// </summary>
    internal static unsafe void UpdateCameraEye(CCamera* camera)
    {
        float* c = (float*)camera;
        double pan = c[9] * Math.PI / 180.0;
        double tilt = c[10] * Math.PI / 180.0;
        double distance = c[11];
        // Example: pan 90, tilt 0, distance 100 and a look-at point at the origin give cos 0 × sin
        // 90 × 100, so the eye is at (100, 0, 0). A tilt of 90 gives (0, 100, 0).
        c[0] = (float)(c[3] + distance * Math.Cos(tilt) * Math.Sin(pan));
        c[1] = (float)(c[4] + distance * Math.Sin(tilt));
        c[2] = (float)(c[5] + distance * Math.Cos(tilt) * Math.Cos(pan));
    }

    /// <summary>
    /// The render window reports CWnd's runtime class.
    /// </summary>
    internal static unsafe CRuntimeClass* GetRenderRuntimeClass()
    {
        return CWnd_GetThisClass();
    }

    /// <summary>
    /// The window argument is not read. Every render window gets the single shared map.
    /// </summary>
    internal static unsafe AFX_MSGMAP* GetRenderMessageMap(CRenderWnd* window)
    {
        return RenderWndGetThisMessageMap();
    }

    /// <summary>
    /// Each class has one message map, a block made on first use and kept in the class's slot, so
    /// every call for a class returns the same map.
    /// </summary>
    internal static unsafe AFX_MSGMAP* GetClassMessageMap(ref nint slot)
    {
        // A zero slot means that no map has been made for the class. The 8-byte block is allocated
        // but not filled here.
        if (slot == 0)
            slot = (nint)OperatorNew(8u);
        return (AFX_MSGMAP*)slot;
    }

    /// <summary>
    /// Holds the render window's message map once GetClassMessageMap has made it. Zero until then.
    /// </summary>
    private static nint renderWndMessageMap;

    internal static unsafe AFX_MSGMAP* RenderWndGetThisMessageMap()
    {
        return GetClassMessageMap(ref renderWndMessageMap);
    }

    /// <summary>
    /// Creates the render child at x, y with size cx by cy under the parent, with the control id,
    /// and keeps its handle at 32. A style with WS_VISIBLE shows it at once. Its view starts from
    /// the camera as it is, which is also the first entry of the undo ring.
    /// </summary>
    internal static unsafe int CRenderWnd_Create(CRenderWnd* window, int x, int y, int cx, int cy, int style, CWnd* parent, uint id, uint unused1, uint unused2)
    {
        // The host window is created from the parent's handle at byte 32 and the id. The handle
        // must be stored before MoveWindow, ShowWindow and the refresh below, since all of them
        // reach the window through byte 32.
        const int WS_VISIBLE = 0x10000000;
        *(int*)((byte*)window + 32) = CreateHostWindow(*(int*)((byte*)parent + 32), (int)id);
        CWnd_MoveWindow((CWnd*)window, x, y, cx, cy, 1);
        if ((style & WS_VISIBLE) != 0)
            CWnd_ShowWindow((CWnd*)window, 5);
        // The ring is reset after the window exists because the refresh inside it repaints through
        // the stored handle. The function returns 1 in every case.
        ResetViewHistory(window);
        return 1;
    }

    /// <summary>
    /// The base OnDestroy runs first, and only then are the window's data references cleared.
    /// </summary>
    internal static unsafe void DestroyRenderWindow(CRenderWnd* window)
    {
        CWnd_OnDestroy((CWnd*)window);
        ReleaseRenderData(window);
    }

    /// <summary>
    /// After the window is gone, its undo ring is emptied and its selection and drag are dropped,
    /// so nothing refers to the design data any more.
    /// </summary>
    internal static unsafe void ReleaseRenderData(CRenderWnd* window)
    {
        // Zeroing 236 makes GetSelectedMotorId and GetSelectedMotorValue return -1 from then on.
        // The -1 values at 10220 and 10228 mean "nothing selected", and 10232 is the capture flag
        // that OnCaptureRelease reads.
        byte* w = (byte*)window;
        *(int*)(w + 10280) = 0;
        *(int*)(w + 10284) = 0;
        *(int*)(w + 10288) = 0;
        *(int*)(w + 10220) = -1;
        *(int*)(w + 10228) = -1;
        *(int*)(w + 10232) = 0;
        *(int*)(w + 236) = 0;
    }

    /// <summary>
    /// Takes 120 from the camera distance at byte 44 of the camera: 400 becomes 280. No lower bound
    /// is applied, so the distance can reach zero or go below it.
    /// </summary>
    internal static unsafe void ZoomOutCamera(CRenderWnd* window)
    {
        CCamera* camera = (CCamera*)((byte*)window + 188);
        *(float*)((byte*)camera + 44) = (float)(*(float*)((byte*)camera + 44) - 120.0);
        UpdateCameraEye(camera);
        InvalidateRect(*(HWND__**)((byte*)window + 32), null, 1);
    }

    /// <summary>
    /// Adds 120 to the distance, which moves the eye away from the look-at point along the same
    /// direction.
    /// </summary>
    internal static unsafe void ZoomInCamera(CRenderWnd* window)
    {
        CCamera* camera = (CCamera*)((byte*)window + 188);
        *(float*)((byte*)camera + 44) = (float)(*(float*)((byte*)camera + 44) + 120.0);
        UpdateCameraEye(camera);
        InvalidateRect(*(HWND__**)((byte*)window + 32), null, 1);
    }

    /// <summary>
    /// A negative wheel delta adds distance and any other delta, zero included, removes it. Default
    /// processing then runs in both cases.
    /// </summary>
    internal static unsafe int OnMouseWheelRender(CRenderWnd* window, uint nFlags, short zDelta, CPoint pt)
    {
        if (zDelta < 0)
            ZoomInCamera(window);
        else
            ZoomOutCamera(window);
        return CWnd_Default((CWnd*)window);
    }

    internal static unsafe void RequestRedraw(CRenderWnd* window)
    {
        InvalidateRect(*(HWND__**)((byte*)window + 32), null, 1);
        CWnd_Default((CWnd*)window);
    }

    /// <summary>
    /// Sets the window's enable flags from the ring and the selection. A flag value of 1 marks
    /// "nothing there".
    /// </summary>
    internal static unsafe void UpdateScrollState(CRenderWnd* window)
    {
        byte* w = (byte*)window;
        int head = *(int*)(w + 10284);
        int tail = *(int*)(w + 10288);
        // The entry count allows for a head that has wrapped past the tail. Example: head 2 and
        // tail 45 give 2 - 45 + 50 = 7.
        int count = head >= tail ? head - tail : head - tail + 50;
        // Example: count 3 at position 2 sets 7096 to 1, since 3 - 2 - 1 = 0 leaves no later
        // entry. 7100 is set to 0, since earlier entries exist.
        int position = *(int*)(w + 10280);

        *(int*)(w + 7096) = count - position - 1 > 0 ? 0 : 1;
        *(int*)(w + 7100) = position > 0 ? 0 : 1;

        *(int*)(w + 7136) = 1;
        // When the data pointer is null, GetSelectedMotorValue gives -1, and FindPairedAxisIndex
        // returns at its first check without reading the data.
        if (FindPairedAxisIndex(*(CDhfData**)(w + 236), GetSelectedMotorValue(window)) >= 0)
            *(int*)(w + 7136) = 0;
    }

    /// <summary>
    /// The order matters. The backup saves the camera first, the flags then see the ring with the
    /// new entry, the eye is recomputed, and finally the window repaints.
    /// </summary>
    internal static unsafe void RefreshView(CRenderWnd* window, int isBackup)
    {
        if (isBackup != 0)
            BackupViewState(window);
        UpdateScrollState(window);
        RecalcView(window);
        InvalidateRect(*(HWND__**)((byte*)window + 32), null, 1);
    }

    /// <summary>
    /// Backs the view state, the 48-byte camera at 188, up into the ring: 50 slots of 48 bytes
    /// from 10292, the oldest at the tail index 10288, the head index 10284 one past the newest,
    /// and the current entry's place from the tail at 10280. Entries past the current one are
    /// dropped first, as a new state ends the way forward, and a full ring drops its oldest entry.
    /// </summary>
    internal static unsafe void BackupViewState(CRenderWnd* window)
    {
        byte* w = (byte*)window;
        int head = *(int*)(w + 10284);
        int tail = *(int*)(w + 10288);
        int count = head >= tail ? head - tail : head - tail + 50;
        int position = *(int*)(w + 10280);
        // Example: tail 0, head 5 and position 2 give a count of 5. This is cut to 3 with head 3,
        // which drops the two entries after the current one.
        if (count > position + 1)
        {
            count = position + 1;
            head = (tail + count) % 50;
        }
        // One slot stays free, so that a full ring is not read as an empty one.
        if (count == 49)
        {
            // After cutting, a count of 49 drops the oldest entry. This keeps the ring at no more
            // than 49 entries.
            tail = (tail + 1) % 50;
            count--;
        }
        // The new entry goes at head, and position becomes its place from the tail. On an empty
        // ring it lands in slot 0 with position 0.
        Buffer.MemoryCopy(w + 188, w + 10292 + head * 48, 48, 48);
        *(int*)(w + 10284) = (head + 1) % 50;
        *(int*)(w + 10288) = tail;
        *(int*)(w + 10280) = count;
    }

    /// <summary>
    /// Steps one entry forward in the ring and puts that state back into the camera, then refreshes
    /// without a new backup.
    /// </summary>
    internal static unsafe void RedoViewState(CRenderWnd* window)
    {
        byte* w = (byte*)window;
        // Nothing here checks that a later entry exists. The 7096 flag from UpdateScrollState is 0
        // only when one does. Example: tail 48 and a new position of 2 read slot (48 + 2) % 50 =
        // 0.
        int position = *(int*)(w + 10280) + 1;
        *(int*)(w + 10280) = position;
        Buffer.MemoryCopy(w + 10292 + (*(int*)(w + 10288) + position) % 50 * 48, w + 188, 48, 48);
        // The refresh passes 0, so moving through the ring does not add an entry to it.
        RefreshView(window, 0);
    }

    /// <summary>
    /// The refresh recomputes the view from the camera.
    /// </summary>
    internal static unsafe void RecalcView(CRenderWnd* window)
    {
        UpdateCameraEye((CCamera*)((byte*)window + 188));
    }

    /// <summary>
    /// Starts the ring again from the view as it is now, its only entry.
    /// </summary>
    internal static unsafe void ResetViewHistory(CRenderWnd* window)
    {
        // With position, head and tail all at 0, the refresh below writes the current camera into
        // slot 0 and leaves position at 0.
        byte* w = (byte*)window;
        *(int*)(w + 10280) = 0;
        *(int*)(w + 10284) = 0;
        *(int*)(w + 10288) = 0;
        RefreshView(window, 1);
    }

    /// <summary>
    /// Clears the selection (the model index at 10220 and the motor at 10228) and refreshes.
    /// </summary>
    internal static unsafe void ClearRenderSelection(CRenderWnd* window)
    {
        *(int*)((byte*)window + 10220) = -1;
        *(int*)((byte*)window + 10228) = -1;
        // Passing 0 leaves the ring as it is, since the camera has not changed.
        RefreshView(window, 0);
    }

    internal static unsafe void OnCaptureRelease(CRenderWnd* window, uint nFlags, CPoint point)
    {
        // The flag at 10232 marks a held capture. A button release without one does not call
        // ReleaseCapture.
        if (*(int*)((byte*)window + 10232) != 0)
        {
            *(int*)((byte*)window + 10232) = 0;
            ReleaseCapture();
        }
        CWnd_Default((CWnd*)window);
    }

    /// <summary>
    /// Resolves the motor selection at 10228 to a model index. It returns -1 when no data is
    /// attached or nothing is selected.
    /// </summary>
    internal static unsafe int GetSelectedMotorId(CRenderWnd* window)
    {
        CDhfData* data = *(CDhfData**)((byte*)window + 236);
        if (data != null)
        {
            int selected = *(int*)((byte*)window + 10228);
            if (selected >= 0)
                return ResolveMotorIndex(data, selected);
        }
        return -1;
    }

    /// <summary>
    /// Resolves the model selection at 10220 and returns the id stored in that model's first int,
    /// not its index. UpdateScrollState passes this value to FindPairedAxisIndex as an axis row.
    /// </summary>
    internal static unsafe int GetSelectedMotorValue(CRenderWnd* window)
    {
        int result = -1;
        CDhfData* data = *(CDhfData**)((byte*)window + 236);
        if (data != null)
        {
            int modelIndex = ResolveMotorIndex(data, *(int*)((byte*)window + 10220));
            if (modelIndex >= 0)
                result = *(int*)GetDesignModel(data, modelIndex);
        }
        return result;
    }

    internal static unsafe int PreTranslateRenderMessage(CRenderWnd* window, tagMSG* pMsg)
    {
        const uint WM_USER = 0x0400;
        // Each message is first sent synchronously to the window whose handle is at 62932, as
        // WM_USER + 7 with the MSG address in lParam. It then goes through the base translation,
        // whose result is returned.
        SendMessageW(*(HWND__**)((byte*)window + 62932), WM_USER + 7, 0u, (int)pMsg);
        return CWnd_PreTranslateMessage((CWnd*)window, pMsg);
    }

    internal static unsafe void FreeContainerBuffer(std.ContainerBuffer* buffer)
    {
        delete(*(void**)buffer);
    }

    /// <summary>
    /// Allocates a 4-byte proxy, stores the buffer's address in it, and stores the proxy's address
    /// in the buffer's first word. If the allocation gives null, that first word becomes null.
    /// </summary>
    internal static unsafe std.ContainerBuffer* AllocateContainerBuffer(std.ContainerBuffer* buffer, std.AllocatorTag* allocator)
    {
        void* memory = OperatorNew(4u);
        std._Aux_cont* proxy = null;
        bool constructed = false;
        try
        {
            if (memory != null)
            {
                *(std.ContainerBuffer**)memory = buffer;
                proxy = (std._Aux_cont*)memory;
            }
            constructed = true;
        }
        finally
        {
            // constructed becomes true unless something between the allocation and that line
            // throws. Only in that case is the block freed, before the exception leaves the
            // function.
            if (!constructed)
                delete(memory, memory);
        }
        *(std._Aux_cont**)buffer = proxy;
        return buffer;
    }

    internal static unsafe HICON__* LoadCursorByName(CWinApp* app, char* lpszCursorName)
    {
        // A null instance handle loads one of the system's predefined cursors by name. The app
        // argument is not read.
        return LoadCursorW(null, lpszCursorName);
    }

    /// <summary>
    /// Reads the quaternion as x, y, z, w and writes three angles in degrees. Example: (0.7071, 0,
    /// 0, 0.7071) gives asin(2 × 0.5) = 90 for the first angle, and the two atan2 terms give 0, so
    /// the result is (90, 0, 0). Float rounding can push the asin argument just past 1, where
    /// Math.Asin returns NaN.
    /// </summary>
    internal static unsafe void quaternionToEuler(Vector3* euler, Vector4* quaternion)
    {
        float* q = (float*)quaternion;
        float qx = q[0];
        float qy = q[1];
        float qz = q[2];
        float qw = q[3];

        float ww = (float)((double)qw * qw);
        float xx = (float)((double)qx * qx);
        float yy = (float)((double)qy * qy);
        float zz = (float)((double)qz * qz);

        float first = (float)Math.Asin((float)(((double)qx * qw - (double)qz * qy) * 2.0));
        float second = (float)Math.Atan2((float)(((double)qz * qx + (double)qy * qw) * 2.0), (float)(zz - ((double)yy + xx) + ww));
        float third = (float)Math.Atan2((float)(((double)qy * qx + (double)qz * qw) * 2.0), (float)((double)yy - xx - zz + ww));

        float* e = (float*)euler;
        e[0] = (float)(first * 180.0 / (float)Math.PI);
        e[1] = (float)(second * 180.0 / (float)Math.PI);
        e[2] = (float)(third * 180.0 / (float)Math.PI);
    }

    /// <summary>
    /// Takes degrees and builds the quaternion from half-angle sines and cosines, written x, y, z,
    /// w. Example: (90, 0, 0) has sinX = cosX = 0.7071 and all the other sines at 0, giving
    /// (0.7071, 0, 0, 0.7071). This matches the result quaternionToEuler reads back as (90, 0, 0).
    /// </summary>
    internal static unsafe void eulerToQuaternion(Vector3* euler, Vector4* quaternion)
    {
        float* e = (float*)euler;
        float angleX = (float)(e[0] / 180.0 * (float)Math.PI);
        float angleY = (float)(e[1] / 180.0 * (float)Math.PI);
        float angleZ = (float)(e[2] / 180.0 * (float)Math.PI);

        float halfY = angleY * 0.5f;
        float halfX = angleX * 0.5f;
        float halfZ = angleZ * 0.5f;

        float sinY = (float)Math.Sin(halfY);
        float cosX = (float)Math.Cos(halfX);
        float sinZ = (float)Math.Sin(halfZ);
        float cosY = (float)Math.Cos(halfY);
        float sinX = (float)Math.Sin(halfX);
        float cosZ = (float)Math.Cos(halfZ);

        float* q = (float*)quaternion;
        q[0] = (float)((double)sinX * cosY * cosZ + (double)cosX * sinY * sinZ);
        q[1] = (float)((double)cosX * sinY * cosZ - (double)sinX * cosY * sinZ);
        q[2] = (float)((double)cosX * cosY * sinZ - (double)sinX * sinY * cosZ);
        q[3] = (float)((double)sinX * sinY * sinZ + (double)cosX * cosY * cosZ);
    }

    /// <summary>
    /// The first word of each reference is its container. A zero container, or two different
    /// containers, goes to the CRT invalid-parameter handler before the second words are compared.
    /// </summary>
    internal static unsafe bool IsEqualNodeRef(std.IteratorBase.NodeRef* node, std.IteratorBase.NodeRef* right)
    {
        int container = *(int*)node;
        if (container == 0 || container != *(int*)right)
            _invalid_parameter_noinfo();
        return *(int*)((byte*)node + 4) == *(int*)((byte*)right + 4);
    }

    /// <summary>
    /// Builds a pair in result from the list, with the list's first word at 0 and its int at byte
    /// 20 at 4, and returns result for chaining.
    /// </summary>
    internal static unsafe std.NodeList.NodeIteratorA* CopyNodePair(std.NodeList* list, std.NodeList.NodeIteratorA* result)
    {
        *(int*)((byte*)result + 4) = *(int*)((byte*)list + 20);
        *(int*)result = *(int*)list;
        return result;
    }

    internal static unsafe int CopyWideString(WideCharBuffer* destination, char* source)
    {
        // wcscpy_s is given 260 characters of room, terminator included, and returns its error
        // code, which is 0 on success.
        return wcscpy_s((char*)destination, 260u, source);
    }

    /// <summary>
    /// The timeline reports CWnd's runtime class, like the render window.
    /// </summary>
    internal static unsafe CRuntimeClass* GetTimeLineRuntimeClass()
    {
        return CWnd_GetThisClass();
    }

    internal static unsafe AFX_MSGMAP* GetTimeLineMessageMap(CTimeLineWnd* window)
    {
        return TimeLineWndGetThisMessageMap();
    }

    private static nint timeLineWndMessageMap;

    internal static unsafe AFX_MSGMAP* TimeLineWndGetThisMessageMap()
    {
        return GetClassMessageMap(ref timeLineWndMessageMap);
    }

    /// <summary>
    /// Only the base OnDestroy runs. No timeline fields are cleared.
    /// </summary>
    internal static unsafe void DestroyTimeLineWindow(CTimeLineWnd* window)
    {
        CWnd_OnDestroy((CWnd*)window);
    }

    internal static unsafe int FrameToScreenX(CTimeLineWnd* window, int frame)
    {
        byte* w = (byte*)window;
        int width = *(int*)(w + 92) - *(int*)(w + 84);
        // The client rect is at 84, with left at 84 and right at 92. The offset at 108 is the
        // pixel position of frame 0 measured from mid-width. Example: width 400, 10 pixels per
        // frame and offset 250 put frame 5 at 200 + 50 - 250 = 0.
        return width / 2 + *(int*)(w + 104) * frame - *(int*)(w + 108);
    }

    internal static unsafe int ScreenXToFrame(CTimeLineWnd* window, int pt)
    {
        byte* w = (byte*)window;
        int width = *(int*)(w + 92) - *(int*)(w + 84);
        // Inverse of FrameToScreenX: with the numbers above, x 0 gives (250 - 200 + 0) / 10 = 5.
        // Integer division truncates toward zero, so a negative sum rounds up toward 0 rather than
        // down.
        return (*(int*)(w + 108) - width / 2 + pt) / *(int*)(w + 104);
    }

    internal static unsafe int ScrollPosToOffset(CTimeLineWnd* window, int pos)
    {
        byte* w = (byte*)window;
        int width = *(int*)(w + 92) - *(int*)(w + 84);
        // Inverse of the SB_THUMBTRACK formula.
        return width / 2 - *(int*)(w + 108) + pos;
    }

    internal static unsafe int FrameCenterX(CTimeLineWnd* window, int frame)
    {
        byte* w = (byte*)window;
        int pixelsPerFrame = *(int*)(w + 104);
        int width = *(int*)(w + 92) - *(int*)(w + 84);
        // Adds half a frame to FrameToScreenX. Example: the frame 5 above sits at 0 + 5 = 5.
        return width / 2 + pixelsPerFrame * frame - *(int*)(w + 108) + pixelsPerFrame / 2;
    }

    internal static unsafe void OnHScrollTimeLine(CTimeLineWnd* window, uint nSBCode, uint nPos, CScrollBar* pScrollBar)
    {
        const uint SB_LINELEFT = 0;
        const uint SB_LINERIGHT = 1;
        const uint SB_PAGELEFT = 2;
        const uint SB_PAGERIGHT = 3;
        const uint SB_THUMBPOSITION = 4;
        const uint SB_THUMBTRACK = 5;

        byte* w = (byte*)window;
        int* offset = (int*)(w + 108);
        int pixelsPerFrame = *(int*)(w + 104);
        int left = *(int*)(w + 84);
        int right = *(int*)(w + 92);

        // A line step moves by one frame width and a page step by the client width. A thumb drag
        // sets the offset from the scroll position plus half the width. SB_THUMBPOSITION and any
        // other code leave the offset unchanged.
        switch (nSBCode)
        {
            case SB_LINELEFT:
                *offset -= pixelsPerFrame;
                break;
            case SB_LINERIGHT:
                *offset += pixelsPerFrame;
                break;
            case SB_PAGELEFT:
                *offset += left - right;
                break;
            case SB_PAGERIGHT:
                *offset += right - left;
                break;
            case SB_THUMBPOSITION:
                break;
            case SB_THUMBTRACK:
                *offset = (right - left) / 2 + (int)nPos;
                break;
        }
        // The clamp runs after every code, so no step can leave the offset below half the width.
        // The window then repaints and base handling follows.
        ClampScrollOffset(window);
        InvalidateRect(*(HWND__**)(w + 32), null, 1);
        CWnd_OnHScroll((CWnd*)window, nSBCode, nPos, pScrollBar);
    }

    internal static unsafe void OnSizeTimeLine(CTimeLineWnd* window, uint nType, int cx, int cy)
    {
        CWnd_Default((CWnd*)window);
        // The client rect is stored as (0, 0, cx, cy). The clamp follows because its lower bound
        // of half the width has changed.
        SetRect((tagRECT*)((byte*)window + 84), 0, 0, cx, cy);
        ClampScrollOffset(window);
    }

    /// <summary>
    /// Keeps the offset at 108 within the scroll range. The scroll position is the offset less half
    /// the width (see SB_THUMBTRACK), and it starts at 0, where frame 0 sits at the left edge.
    /// </summary>
    internal static unsafe void ClampScrollOffset(CTimeLineWnd* window)
    {
        byte* w = (byte*)window;
        int half = (*(int*)(w + 92) - *(int*)(w + 84)) / 2;
        // Example: width 400 and offset 150 raise the offset to 200, which puts frame 0 at x 0.
        if (*(int*)(w + 108) < half)
            *(int*)(w + 108) = half;
    }

    /// <summary>
    /// Updates the layout without repainting.
    /// </summary>
    internal static unsafe void UpdateTimeLineLayout(CTimeLineWnd* window)
    {
        ClampScrollOffset(window);
    }

    /// <summary>
    /// Scrolls back to the start and repaints.
    /// </summary>
    internal static unsafe void ScrollTimeLineToStart(CTimeLineWnd* window)
    {
        *(int*)((byte*)window + 108) = 0;
        // The clamp raises the 0 to half the width, so the start is the smallest offset allowed.
        ClampScrollOffset(window);
        InvalidateTimeLine(window);
    }

    internal static unsafe void InvalidateTimeLine(CTimeLineWnd* window)
    {
        InvalidateRect(*(HWND__**)((byte*)window + 32), null, 1);
    }

    /// <summary>
    /// Steps one frame back, as SB_LINELEFT does, and repaints.
    /// </summary>
    internal static unsafe void StepTimeLineBack(CTimeLineWnd* window)
    {
        *(int*)((byte*)window + 108) -= *(int*)((byte*)window + 104);
        // At the start, the clamp undoes the step, so stepping back does nothing there.
        ClampScrollOffset(window);
        InvalidateTimeLine(window);
    }

    /// <summary>
    /// Steps one frame forward, as SB_LINERIGHT does, and repaints.
    /// </summary>
    internal static unsafe void StepTimeLineForward(CTimeLineWnd* window)
    {
        *(int*)((byte*)window + 108) += *(int*)((byte*)window + 104);
        ClampScrollOffset(window);
        InvalidateTimeLine(window);
    }

    internal static unsafe int OnMouseWheelTimeLine(CTimeLineWnd* window, uint nFlags, short zDelta, CPoint pt)
    {
        // The wheel only gets default processing, so it does not scroll or zoom the timeline.
        return CWnd_Default((CWnd*)window);
    }

    internal static unsafe void OnLeftButtonUpTimeLine(CTimeLineWnd* window, uint nFlags, CPoint point)
    {
        // The drag ends before default processing.
        EndTimeLineDrag(window, nFlags, point);
        CWnd_Default((CWnd*)window);
    }

    /// <summary>
    /// The release ends a drag: while the drag flag at 112 is set, it is cleared and the capture
    /// released, as OnCancelDrag does.
    /// </summary>
    internal static unsafe void EndTimeLineDrag(CTimeLineWnd* window, uint nFlags, CPoint point)
    {
        if (*(int*)((byte*)window + 112) != 0)
        {
            *(int*)((byte*)window + 112) = 0;
            ReleaseCapture();
        }
        InvalidateTimeLine(window);
    }

    internal static unsafe int GetPixelsPerFrame(CTimeLineWnd* window, int zoomStep)
    {
        // Step 0 gives 7 pixels, step 1 gives 10 and step 2 gives 13. The window argument is not
        // read.
        return zoomStep * 3 + 7;
    }

    internal static unsafe int OnEraseBackgroundTimeLine(CTimeLineWnd* window, CDC* pDC)
    {
        // Returning nonzero reports the background as erased, so Windows does not clear it before
        // painting.
        return 1;
    }

    internal static unsafe int GetZoomFactor(CTimeLine2Wnd* window, int zoomStep)
    {
        // Gives 2 for every step.
        return 2;
    }

    /// <summary>
    /// Turns the zoom step at 100 into the pixels per frame at 104, through the frame width of the
    /// timeline's class: the first word of an MFC object is its vtable, which this program stands
    /// for with the class's message map, so a CTimeLine2Wnd takes GetZoomFactor and any other
    /// timeline GetPixelsPerFrame. The offset is scaled with it, so the frame at the center stays
    /// there, and the layout and the picture follow.
    /// </summary>
    internal static unsafe void ApplyTimeLineZoom(CTimeLineWnd* window)
    {
        byte* w = (byte*)window;
        int zoomStep = *(int*)(w + 100);
        // The window's first word is compared with the CTimeLine2Wnd message map to choose between
        // the two width functions.
        int pixelsPerFrame = *(int*)w == (int)TimeLine2WndGetThisMessageMap() ? GetZoomFactor((CTimeLine2Wnd*)window, zoomStep) : GetPixelsPerFrame(window, zoomStep);
        int old = *(int*)(w + 104);
        // Example: on a plain timeline, step 1 gives 10. With an old width of 7 and offset 350,
        // the offset becomes 350 × 10 / 7 = 500. When the old width is 0 the scaling is skipped,
        // since it would divide by zero.
        if (old != 0)
            *(int*)(w + 108) = *(int*)(w + 108) * pixelsPerFrame / old;
        *(int*)(w + 104) = pixelsPerFrame;
        ClampScrollOffset(window);
        InvalidateTimeLine(window);
    }

    /// <summary>
    /// Back to the first zoom step, scrolled to the start.
    /// </summary>
    internal static unsafe void ResetTimeLineZoom(CTimeLineWnd* window)
    {
        *(int*)((byte*)window + 100) = 0;
        *(int*)((byte*)window + 108) = 0;
        // With the offset already 0, the scaling keeps it at 0, and the clamp inside
        // ApplyTimeLineZoom then sets it to half the width.
        ApplyTimeLineZoom(window);
    }

    /// <summary>
    /// Only default processing runs, with no timeline update here.
    /// </summary>
    internal static unsafe void OnIdleUpdateTimeLine(CTimeLineWnd* window)
    {
        CWnd_Default((CWnd*)window);
    }

    internal static unsafe void OnLeftButtonDownTimeLine(CTimeLineWnd* window, uint nFlags, CPoint point)
    {
        CWnd_Default((CWnd*)window);
    }

    internal static unsafe AFX_MSGMAP* GetTimeLine2MessageMap(CTimeLine2Wnd* window)
    {
        return TimeLine2WndGetThisMessageMap();
    }

    private static nint timeLine2WndMessageMap;

    internal static unsafe AFX_MSGMAP* TimeLine2WndGetThisMessageMap()
    {
        return GetClassMessageMap(ref timeLine2WndMessageMap);
    }

    /// <summary>
    /// The timer id at 152 is killed only while a drag is active and it is nonzero, and then zeroed
    /// so the same timer is not killed twice. The window repaints whether or not a drag was active.
    /// </summary>
    internal static unsafe void OnCancelDrag(CTimeLine2Wnd* window, uint nFlags, CPoint point)
    {
        byte* w = (byte*)window;
        if (*(int*)(w + 112) != 0)
        {
            *(int*)(w + 112) = 0;
            ReleaseCapture();
            uint timerId = *(uint*)(w + 152);
            if (timerId != 0u)
            {
                KillTimer(*(HWND__**)(w + 32), timerId);
                *(int*)(w + 152) = 0;
            }
        }
        InvalidateRect(*(HWND__**)(w + 32), null, 1);
        CWnd_Default((CWnd*)window);
    }

    internal static unsafe void OnLeftButtonUpTimeLine2(CTimeLine2Wnd* window, uint nFlags, CPoint point)
    {
        // CTimeLine2Wnd uses the base timeline's button release, which ends the drag and repaints.
        OnLeftButtonUpTimeLineBase((CTimeLineWnd*)window, nFlags, point);
    }

    /// <summary>
    /// The base class's button-up handler.
    /// </summary>
    internal static unsafe void OnLeftButtonUpTimeLineBase(CTimeLineWnd* window, uint nFlags, CPoint point)
    {
        OnLeftButtonUpTimeLine(window, nFlags, point);
    }

    internal static unsafe bool IsEqualIteratorB(std.NodeList.NodeIteratorB* iterator, std.NodeList.NodeIteratorB* right)
    {
        // Applies the same container check as IsEqualNodeRef.
        int container = *(int*)iterator;
        if (container == 0 || container != *(int*)right)
            _invalid_parameter_noinfo();
        return *(int*)((byte*)iterator + 4) == *(int*)((byte*)right + 4);
    }

    /// <summary>
    /// The negation of IsEqualIteratorB, with the same container check first.
    /// </summary>
    internal static unsafe bool IsNotEqualIteratorB(std.NodeList.NodeIteratorB* iterator, std.NodeList.NodeIteratorB* right)
    {
        int container = *(int*)iterator;
        if (container == 0 || container != *(int*)right)
            _invalid_parameter_noinfo();
        return *(int*)((byte*)iterator + 4) != *(int*)((byte*)right + 4);
    }

    internal static unsafe void InsertRangeWithTag(std.NodeList* list, std.NodeList.NodeIteratorB position, std.NodeList.NodeIteratorB first, std.NodeList.NodeIteratorB last)
    {
        // The default forward_iterator_tag makes the call use the forward-iterator form of the
        // insert.
        std.forward_iterator_tag tag = default(std.forward_iterator_tag);
        NodeList_Insert(list, position, first, last, tag);
    }

    /// <summary>
    /// Swaps values so that left ≤ right and top ≤ bottom. Example: (10, 20, 0, 5) becomes (0, 5,
    /// 10, 20).
    /// </summary>
    internal static unsafe void NormalizeRect(CRect* rect)
    {
        int* r = (int*)rect;
        if (r[0] > r[2])
        {
            int left = r[0];
            r[0] = r[2];
            r[2] = left;
        }
        if (r[1] > r[3])
        {
            int top = r[1];
            r[1] = r[3];
            r[3] = top;
        }
    }

    internal static unsafe HICON__* LoadCursorFromResource(CWinApp* app, uint nIDResource)
    {
        const int RT_GROUP_CURSOR = 12;
        // The id is cut to 16 bits and used as a pointer, the integer-resource form that Win32
        // accepts in place of a name.
        char* resourceName = (char*)(ushort)nIDResource;
        // AfxFindResourceHandle finds the module that holds a cursor group with this id, and
        // LoadCursorW loads the cursor from it.
        return LoadCursorW(AfxFindResourceHandle(resourceName, (char*)RT_GROUP_CURSOR), resourceName);
    }

    internal static unsafe int DrawPolygon(CDC* dc, tagPOINT* lpPoints, int nCount)
    {
        // The device context handle is at byte 4 of the CDC. The result is Polygon's, nonzero on
        // success.
        return Polygon(*(HDC__**)((byte*)dc + 4), lpPoints, nCount);
    }

    /// <summary>
    /// Integer midpoints truncate: (0, 0, 5, 5) gives (2, 2).
    /// </summary>
    internal static unsafe CPoint* GetRectCenter(CRect* rect, CPoint* center)
    {
        int* r = (int*)rect;
        *(int*)center = (r[2] + r[0]) / 2;
        *(int*)((byte*)center + 4) = (r[3] + r[1]) / 2;
        return center;
    }

    /// <summary>
    /// The button reports CButton's runtime class.
    /// </summary>
    internal static unsafe CRuntimeClass* GetButtonRuntimeClass()
    {
        return CButton_GetThisClass();
    }

    internal static unsafe AFX_MSGMAP* GetButtonMessageMap(CHButton* button)
    {
        return HButtonGetThisMessageMap();
    }

    private static nint hButtonMessageMap;

    internal static unsafe AFX_MSGMAP* HButtonGetThisMessageMap()
    {
        return GetClassMessageMap(ref hButtonMessageMap);
    }

    /// <summary>
    /// The int at 120 is set to 1 on press, and the button is redrawn without erasing its
    /// background.
    /// </summary>
    internal static unsafe void OnLeftButtonDownButton(CHButton* button, uint nFlags, CPoint point)
    {
        *(int*)((byte*)button + 120) = 1;
        InvalidateRect(*(HWND__**)((byte*)button + 32), null, 0);
        CWnd_Default((CWnd*)button);
    }

    /// <summary>
    /// Clears the press flag set by OnLeftButtonDownButton and redraws the same way.
    /// </summary>
    internal static unsafe void OnLeftButtonUpButton(CHButton* button)
    {
        *(int*)((byte*)button + 120) = 0;
        InvalidateRect(*(HWND__**)((byte*)button + 32), null, 0);
        CWnd_Default((CWnd*)button);
    }

    internal static unsafe int OnEraseBackgroundButton(CHButton* button, CDC* pDC)
    {
        return 1;
    }

    /// <summary>
    /// Acts only when the int at 104 is 1. It then flips 108 (any nonzero value becomes 0) and
    /// sends WM_COMMAND to the parent. wParam holds the control id with a notification code of 0 in
    /// the high word, and lParam is 0. The message is sent synchronously, so the parent sees the
    /// new state at 108.
    /// </summary>
    internal static unsafe void ToggleButtonState(CHButton* button, uint nFlags, CPoint point)
    {
        const uint WM_COMMAND = 0x0111;
        if (*(int*)((byte*)button + 104) == 1)
        {
            *(int*)((byte*)button + 108) = *(int*)((byte*)button + 108) == 0 ? 1 : 0;
            CWnd* parent = CWnd_FromHandle(GetParent(*(HWND__**)((byte*)button + 32)));
            uint controlId = (ushort)CWnd_GetDlgCtrlID((CWnd*)button);
            SendMessageW(*(HWND__**)((byte*)parent + 32), WM_COMMAND, controlId, 0);
        }
        CWnd_Default((CWnd*)button);
    }
}

namespace ATL
{
    /// <summary>
    /// CStringW is one 4-byte word. AssignFrom builds the target by construction from the source,
    /// so the target is treated as holding no string yet, while Release destroys one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    internal struct CStringW
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void AssignFrom(CStringW* target, CStringW* source)
        {
            Module1.CStringW_Construct(target, source);
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Release(CStringW* handle)
        {
            Module1.CStringW_Destruct(handle);
        }
    }
}

namespace std
{
    /// <summary>
    /// These tag-like types carry no data, so their assignment helpers copy nothing.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    internal struct IteratorBaseA
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void AssignIteratorA(IteratorBaseA* target, IteratorBaseA* source)
        {
        }
    }

    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    internal struct IteratorBaseB
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void AssignIteratorB(IteratorBaseB* target, IteratorBaseB* source)
        {
        }
    }
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
[System.Runtime.CompilerServices.NativeCppClass]
[Microsoft.VisualC.DebugInfoInPDB]
[Microsoft.VisualC.MiscellaneousBits(64)]
internal partial struct _bstr_t
{
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void AssignBstr(_bstr_t* target, _bstr_t* source)
    {
        // Both handles now share the same data, so the reference count at byte 8 is raised to
        // match. The data the target held before is released first.
        Data_t* data = *(Data_t**)source;
        // When target and source are the same handle, releasing first could free the data read
        // above before it is stored back.
        if (target != source)
            ReleaseBstr(target);
        *(Data_t**)target = data;
        if (data != null)
        {
            Module1.InterlockedIncrement((int*)((byte*)data + 8));
        }
    }

    /// <summary>
    /// The pointer is set to null after the data is released, so a second call does nothing.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe void ReleaseBstr(_bstr_t* bstr)
    {
        Data_t* data = *(Data_t**)bstr;
        if (data != null)
        {
            Module1.ReleaseBstrData(data);
            *(Data_t**)bstr = null;
        }
    }
}

namespace std
{
    /// <summary>
    /// The allocator and traits tags hold no data, so their assignments do nothing.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    internal struct AllocatorTag
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void AssignAllocatorTag(AllocatorTag* target, AllocatorTag* source)
        {
        }
    }

    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    internal struct TraitsTag
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void AssignTraitsTag(TraitsTag* target, TraitsTag* source)
        {
        }
    }
}

namespace Gdiplus
{
    /// <summary>
    /// A point is two 4-byte ints, x then y, and both are copied.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    internal struct Point
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void AssignPoint(Point* target, Point* source)
        {
            *(int*)target = *(int*)source;
            *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
        }
    }
}

namespace std
{
    /// <summary>
    /// The pair and container tags hold no data, so their assignments do nothing.
    /// </summary>
    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    internal struct PairTag
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void AssignPairTag(PairTag* target, PairTag* source)
        {
        }
    }

    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    internal struct ContainerTag
    {
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void AssignContainerTag(ContainerTag* target, ContainerTag* source)
        {
        }
    }
}
