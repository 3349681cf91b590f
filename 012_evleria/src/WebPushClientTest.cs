/*
 * Sends one fixed message, "payload", to a subscription whose endpoint, keys and VAPID values are
 * written into the method. If the push service refuses it, the HTTP status is printed.
 */
using System;
using WebPush;

namespace evleria
{
    class WebPushClientTest
    {
        public void SendNotificationTest()
        {
            string endpoint = @"https://fcm.googleapis.com/fcm/send/<registration-token>";
            string p256dh = @"<p256dh-key>";
            string auth = @"<auth-secret>";
            
            string subject = @"mailto:example@example.com";
            string publicKey = @"<vapid-public-key>";
            string privateKey = @"<vapid-private-key>";

    
            PushSubscription pushSubscription = new PushSubscription(endpoint, p256dh, auth);
            VapidDetails vapidDetails = new VapidDetails(subject, publicKey ,privateKey);

            var client = new WebPushClient();
            try
            {
                // VapidDetails is passed directly here, while Notifier places it in an options
                // dictionary with a TTL; errors other than WebPushException are not caught.
                client.SendNotification(pushSubscription, "payload", vapidDetails);
            }
            catch (WebPushException webPushException)
            {
                Console.WriteLine("Http STATUS code" + webPushException.StatusCode);
            }
        }
    }
}
