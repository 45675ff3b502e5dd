using System;

using CDaldarexInverseKinematicsFunction;

namespace CDaldarexDesignerFunction
{
    /// <summary>
    /// The designer's code table, one SDaldarexCode_t per index, reached by the editor through a
    /// GCHandle.
    /// </summary>
    public class CDaldarexDesignerHeader
    {
        public SDaldarexCode_t[] pSDaldarexCode;
    }
}
