/*
 * Shared video player state: position, status, volume and source, plus activating or deactivating
 * the player page and signalling completion; source, state, page activation and completion each
 * have an event listeners can subscribe to.
 */
using System;

namespace Ralrevel.Shared.Core.Renderers.Video.Interface
{
	public interface IPlayerState
	{
		TimeSpan Position { get; set; }
		VideoStatus State { get; set; }
		float Volume { get; set; }
		string Source { get; set; }
		bool IsActive { get; }

		void ActivatePlayerPage();
		void DeactivatePlayerPage();
		void VideoCompleted();

		event EventHandler SourceChanged;
		event EventHandler StateChanged;
		event EventHandler PlayerPageActivated;
		event EventHandler PlayerPageDeactivated;
		event EventHandler OnVideoCompleted;
	}
}
