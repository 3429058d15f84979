/*
 * Declares a notification contract: setup, sending with optional time, sound and tag, receiving,
 * and a received event.
 */
using System;

namespace ALLEVEX.Model {
    public interface INotificationManager
    {
        event EventHandler NotificationReceived;
        void Initialize();
        void SendNotification(string title, string message, DateTime? notifyTime = null, string sound = null, string tag = null);
        void ReceiveNotification(string title, string message);
    }
}
