namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    using System;

    /// <summary>
    /// Defines an optional control class factory in the assembly.
    /// </summary>
    /// <remarks>
    /// If this is not defined, and a single control class is in the assembly, it is assumed that is the one to use.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class StructEditorAssemblyAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StructEditorAssemblyAttribute"/> class.
        /// </summary>
        public StructEditorAssemblyAttribute()
        {
        }
    }
}
