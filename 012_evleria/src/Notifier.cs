/*
 * Sends one Web Push message to a browser subscription given as JSON, signing it with the VAPID
 * key pair supplied at construction. Send reports success as a bool and does not throw. Through
 * its out parameters it tells the caller whether the subscription is gone and why a send failed.
 * The origin of the last subscription handled is kept for EndPoint.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;

using WebPush;
using Newtonsoft.Json;

namespace evleria
{
    class Notifier
    {
        /// <summary>
        /// Reflects the most recent Send whose JSON parsed; it stays "" before the first call and
        /// is not reset by a later failure.
        /// </summary>
        public string EndPoint { get { return _endPoint; } }

        private string _pubilcKey;
        private string _privateKey;
        private string _endPoint = "";

        /// <summary>
        /// Seconds the push service may hold an undelivered message: 7 × 24 × 60 × 60 = 604800, one
        /// week.
        /// </summary>
        const int DefaultTTL = 7 * 24 * 60 * 60;

        public Notifier(string pubilcKey, string privateKey)
        {
            _pubilcKey = pubilcKey;
            _privateKey = privateKey;
        }

        public bool Send(string subscription, string sendData, out bool invalidSubscription, out string errorMsg)
        {
            bool retVal = false;
            invalidSubscription = false;
            errorMsg = "";

            try
            {
                // 구독 정보를 받아 온다.
                Subscription sub = JsonConvert.DeserializeObject<Subscription>(subscription);
                _endPoint = sub.endpoint.Substring(0, sub.endpoint.IndexOf('/', 8));

                WebPush.PushSubscription pushSubscription = new WebPush.PushSubscription(sub.endpoint, sub.keys.p256dh, sub.keys.auth);
                VapidDetails vapidDetails = new VapidDetails("mailto:help@webpush.example", _pubilcKey, _privateKey);

                var options = new Dictionary<string, object>();
                options["vapidDetails"] = vapidDetails;
                options["TTL"] = DefaultTTL;

                var client = new WebPushClient();
                client.SendNotification(pushSubscription, sendData, options);

                retVal = true;
            }
            catch (WebPush.WebPushException webPushException)
            {
                // 구독 없음(NotFound) or 구독 취소(Gone) 일 경우 구독 정보를 제거한다.
                if (webPushException.StatusCode == System.Net.HttpStatusCode.NotFound ||
                    webPushException.StatusCode == System.Net.HttpStatusCode.Gone)
                {
                    invalidSubscription = true;
                }
                // Example result: "410 - " followed by the exception message, so the numeric
                // status is readable without the enum name.
                errorMsg = string.Format("{0} - {1}", (int)webPushException.StatusCode, webPushException.Message);
                retVal = false;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Source + ": " + ex.Message;
                retVal = false;
            }
            return retVal;
        }
    }
}
