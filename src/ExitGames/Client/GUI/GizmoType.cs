namespace ExitGames.Client.GUI
{
    /// <summary>
    /// Enumeration of types, usable for Gizmos.
    /// </summary>
    public enum GizmoType
    {
        /// <summary>
        /// A wire sphere.
        /// </summary>
        WireSphere,

        /// <summary>
        /// A sphere.
        /// </summary>
        Sphere,

        /// <summary>
        /// A wire cube.
        /// </summary>
        WireCube,
        
        /// <summary>
        /// A cube.
        /// </summary>
        Cube
    }
}
