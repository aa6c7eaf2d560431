namespace TELDEDOR.HostTools.ConfigApp.Controls
{
    /// <summary>
    /// Special values of layers.
    /// </summary>
    public enum LayerIndex : int
    {
        /// <summary>
        /// Default layer.
        /// The value should be identical to the definition of <c>agg_default_layer_c</c> in firmware.
        /// </summary>
        Defaults = 0x00,

        /// <summary>
        /// Minimum layer.
        /// </summary>
        Minimum = 0x01,

        /// <summary>
        /// Maximum layer.
        /// The value should be identical to the definition of <c>agg_max_layer_c</c> in firmware.
        /// </summary>
        Maximum = 0x0F,

        /// <summary>
        /// All drivers.
        /// Actually this is not an agg layer; use this value to invoke PSGetValueForAllLayers.
        /// </summary>
        AllCombined = 0x10,

        /// <summary>
        /// This value should be an invalid value of agg layer or layer mask.
        /// This value is used to check whether the caller has invoke AggLayerInit.
        /// </summary>
        Invalid = 0xFFFF,
    };
}
