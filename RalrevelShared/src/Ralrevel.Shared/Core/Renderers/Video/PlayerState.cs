/*
 * Holds shared video playback state and announces changes through events. State and Source raise
 * StateChanged or SourceChanged only when the new value differs. Position and Volume are plain
 * properties with no notification. IsActive changes only through ActivatePlayerPage and
 * DeactivatePlayerPage.
 */
using System;
using Ralrevel.Shared.Core.Renderers.Video.Interface;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Renderers.Video
{
    public class PlayerState : IPlayerState
    {
        public event EventHandler SourceChanged;
        public event EventHandler StateChanged;
        public event EventHandler PlayerPageActivated;
        public event EventHandler PlayerPageDeactivated;
        public event EventHandler OnVideoCompleted;

        public TimeSpan Position { get; set; }

        private VideoStatus _state;
        public VideoStatus State
        {
            get => _state;
            set
            {
                // Assigning the same status again is ignored, so subscribers are not notified
                // twice.
                if (_state == value)
                {
                    return;
                }
                _state = value;
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public float Volume { get; set; }

        private string _source;
        public string Source
        {
            get => _source;
            set
            {
                if (_source == value)
                {
                    return;
                }
                _source = value;
                SourceChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsActive { get; private set; }

        /// <summary>
        /// Raises PlayerPageActivated on every call, even when the page is already active.
        /// </summary>
        public void ActivatePlayerPage()
        {
            IsActive = true;
            PlayerPageActivated?.Invoke(this, EventArgs.Empty);
        }

        public void DeactivatePlayerPage()
        {
            // Unlike activation, a repeated deactivation is skipped and raises no event.
            if (!IsActive)
            {
                return;
            }
            
            IsActive = false;
            PlayerPageDeactivated?.Invoke(this, EventArgs.Empty);
        }

        public void VideoCompleted()
        {
            OnVideoCompleted?.Invoke(this, EventArgs.Empty);
        }
    }
}
