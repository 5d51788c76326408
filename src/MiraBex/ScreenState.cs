/*
 * Names the four stages of a screen's show and hide transitions.
 */
using Microsoft.Xna.Framework.Input;

namespace MiraBex
{
    public enum ScreenState { TransitionOn, Active, TransitionOff, Hidden, }
}
