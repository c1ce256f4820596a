/*
 * Event data carrying a new volume value, set once at construction and read-only outside.
 */
using System;

namespace Ralrevel.Shared.Core.EventArguments
{
	public class VolumeChangedEventArgs : EventArgs
	{
		public float Volume { get; private set; }

		public VolumeChangedEventArgs(float volume)
		{
			this.Volume = volume;
		}
	}
}
