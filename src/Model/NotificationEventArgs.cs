/*
 * Carries a notification's title and message as event data for handlers.
 */
using System;

namespace ALLEVEX.Model
{
    public class NotificationEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
