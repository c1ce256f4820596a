/*
 * Playback status of a video: stopped, playing or paused.
 */
namespace Ralrevel.Shared.Core.Renderers.Video
{
	public enum VideoStatus
	{
		Stopped,
		Playing,
		Paused
	}
}
