using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// * Base of the app events: each event fills _params and sends it to Facebook and to the team chat.
    /// </summary>
    public class AppEventBase
    {
        /// <summary>
        /// Incoming webhook of the team chat. Null or empty sends nothing; the host sets it.
        /// </summary>
        public static string JANDI_WEBHOOK_URL = null;

        private const string JANDI_CONNECT_COLOR = "#FAC11B";

        private static readonly HttpClient _httpClient = new HttpClient();

        private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
        };

        protected Dictionary<string, object> _params = new Dictionary<string, object>();

        public AppEventBase()
        {

        }

        /// <summary>
        /// Posts the event as one message: the name and value in the body, one connect info per
        /// parameter. Fire and forget: a failed post is only logged.
        /// </summary>
        protected void SendAppEventToJandi(string eventName, float valueToSum, Dictionary<string, object> parameters)
        {
            if (string.IsNullOrEmpty(JANDI_WEBHOOK_URL))
            {
                return;
            }

            try
            {
                JandiAppEvent jandiEvent = new JandiAppEvent();

                jandiEvent.body = eventName + " : " + valueToSum.ToString(CultureInfo.InvariantCulture);

                jandiEvent.connectColor = JANDI_CONNECT_COLOR;

                jandiEvent.connectInfo = new List<JandiConnectInfo>();

                if (parameters != null)
                {
                    foreach (KeyValuePair<string, object> param in parameters)
                    {
                        jandiEvent.connectInfo.Add(new JandiConnectInfo(param.Key, param.Value));
                    }
                }

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, JANDI_WEBHOOK_URL);
                request.Headers.Add("Accept", "application/vnd.tosslab.jandi-v2+json");
                request.Content = new StringContent(JsonSerializer.Serialize(jandiEvent, _jsonOptions), Encoding.UTF8, "application/json");

                _httpClient.SendAsync(request).ContinueWith(task =>
                {
                    if (task.IsFaulted)
                        Debug.LogWarning("Jandi post failed : " + task.Exception.GetBaseException().Message);
                    else if (!task.Result.IsSuccessStatusCode)
                        Debug.LogWarning("Jandi post failed : " + (int)task.Result.StatusCode);
                });
            }
            catch (Exception e)
            {
                Debug.LogWarning("Jandi post failed : " + e.Message);
            }
        }
    }
}
