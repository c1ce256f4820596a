/*
 * Controls playback: play, optionally from a given position, pause and stop, with settable
 * position, duration and volume and a StatusChanged event.
 */
using System;

namespace Ralrevel.Shared.Core.Renderers.Video.Interface
{
	public interface IVideoPlayerController
	{
		TimeSpan Position { get; set; }
		VideoStatus Status { get; set; }
		TimeSpan Duration { get; set; }
		float Volume { get; set; }

		void Play();
		void Play(TimeSpan fromPosition);
		void Pause();
		void Stop();

		event EventHandler StatusChanged;
	}
}
