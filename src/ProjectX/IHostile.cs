namespace ProjectX
{
    interface IHostile
    {
        /// <summary>
        /// Checks if the target is detected
        /// </summary>
        /// <returns>True if target is detected</returns>
        bool TargetDetected();


        /// <summary>
        /// Returns the distance between the mechanic and the target
        /// </summary>
        int DistanceFromTarget();


        /// <summary>
        /// This is the entity that TargetDetected and DistanceFromTarget refer to.
        /// </summary>
        BaseEntity Target { get; }
    }
}
