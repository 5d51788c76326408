namespace ProjectX
{
    public enum ButtonType
    {
        A,
        B,
        FORWARD,
        BACKWARD
    }
    /// <summary>
    /// Interface for controllable mechanics
    /// </summary>
    public interface IControllable
    {
        /// <summary>
        /// The Gamepad is passed in on every call; the interface holds no reference to it.
        /// </summary>
        void HandleInput(Gamepad Input);
    }
}
