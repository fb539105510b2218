// Part of the stand-in for Unosquare.FFplayDotNet (see MediaElement.cs).
using System;

namespace Unosquare.FFplayDotNet.Core
{
    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(TimeSpan position)
        {
            Position = position;
        }

        public TimeSpan Position { get; }
    }
}
