// Stands in for D3DX9's mesh and line makers: each hands out a handle and draws nothing.
internal partial class Module1
{
    /// <summary>
    /// Writes a bare host handle where D3DX writes a real mesh or line interface; the sizes are
    /// ignored.
    /// </summary>
    static unsafe int NewD3dxObject(void* slot)
    {
        *(int*)slot = NewHostHandle();
        return 0;
    }

    internal static unsafe int D3DXCreateSphere(IDirect3DDevice9* device, float radius, uint slices, uint stacks, ID3DXMesh** mesh, void* adjacency) => NewD3dxObject(mesh);

    internal static unsafe int D3DXCreateBox(IDirect3DDevice9* device, float width, float height, float depth, ID3DXMesh** mesh, void* adjacency) => NewD3dxObject(mesh);

    internal static unsafe int D3DXCreateCylinder(IDirect3DDevice9* device, float radius1, float radius2, float length, uint slices, uint stacks, ID3DXMesh** mesh, void* adjacency) => NewD3dxObject(mesh);

    internal static unsafe int D3DXCreateLine(IDirect3DDevice9* device, ID3DXLine** line) => NewD3dxObject(line);
}
