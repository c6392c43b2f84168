namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// Update method
    /// </summary>
    public enum CurvyUpdateMethod
    {
        /// <summary>
        /// Explicit zero keeps this as default; later members count up from it.
        /// </summary>
        Update = 0,
        LateUpdate,
        FixedUpdate
    }
}
