// Stand-in for the GameSparks SDK's requests, responses and messages (GameSparks.Api.*): a LogEventRequest
// is answered at once by the in-process server of LocalServer.cs; GSMessageHandler._AllMessages holds the
// game's handler of server messages.
using System;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    public class GSMessage : GSTypedResponse
    {
        public GSMessage(GSData data) : base(data) { }
    }

    public static class GSMessageHandler
    {
        public static Action<GSMessage> _AllMessages;
    }
}

namespace GameSparks.Api.Responses
{
    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data) : base(data) { }
    }
}

namespace GameSparks.Api.Requests
{
    using System.Collections.Generic;
    using GameSparks.Api.Responses;

    public class LogEventRequest
    {
        private string eventKey;
        private readonly GSData attributes = new GSData();

        public LogEventRequest SetEventKey(string key) { eventKey = key; return this; }
        public LogEventRequest SetEventAttribute(string key, long value) { attributes.BaseData[key] = value; return this; }
        public LogEventRequest SetEventAttribute(string key, string value) { attributes.BaseData[key] = value; return this; }

        public void Send(Action<LogEventResponse> callback)
        {
            // The server gets a copy, as it would get the request's JSON.
            var sent = new GSData((IDictionary<string, object>)GSJson.From(attributes.JSON));
            var response = new LogEventResponse(LocalServer.LogEvent(eventKey, sent));
            callback?.Invoke(response);
        }
    }
}
