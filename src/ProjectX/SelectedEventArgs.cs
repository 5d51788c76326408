/*
 * Event data carrying a single name string, set through the constructor and exposed as a public
 * field.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using MiraBex;
namespace ProjectX
{
    public class SelectedEventArgs : EventArgs
    {
        public string Name;
        public SelectedEventArgs(string name)
        {
            Name = name;
        }
    }
}
