namespace seltaLia
{
    /// <summary>
    /// Compatibility level of a section ($REP_VERSION right of its context: 0, 1 or 2).
    /// </summary>
    public enum CompatibilityLevelE
    {
        /// <summary>
        /// Declaration order gives the values 0, 1 and 2 that the summary lists.
        /// </summary>
        eVersion8,
        eVersion8WithWarning,
        eVersion7
    }
}
