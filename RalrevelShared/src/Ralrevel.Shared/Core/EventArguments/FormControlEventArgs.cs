/*
 * Event data for form controls: an edit mode fixed at construction and a settable target.
 */
using System;
using Ralrevel.Shared.Core.DTO;

namespace Ralrevel.Shared.Core.EventArguments
{
    public class FormControlEventArgs : EventArgs
    {
        public EditModeEnum Mode { get; private set; }

        public object Target { get; set; }

        public FormControlEventArgs(EditModeEnum mode)
        {
            Mode = mode;
        }
    }
}
