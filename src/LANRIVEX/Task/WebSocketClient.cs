/*
 * Wraps a BestHTTP WebSocket for one chat connection. Connect replaces any old socket and wires
 * its events. On open, the retry stops and onJoinChannel is called, while incoming text goes
 * straight to onWebSocketMessage. An error closes the socket and starts Retry, and OnLateUpdate
 * then reconnects to the saved URI and channel whenever Retry allows it. Send drops a message
 * unless the socket is open and more than a second has passed since the last send.
 */
namespace LANRIVEX.Task
{
    using BestHTTP.WebSocket;
    using System;
    using UnityEngine;

    public class WebSocketClient
    {
        private DateTime lastSendTime;
        private OnJoinChannelDelegate onJoinChannel;
        private OnWebSocketMessageDelegate onWebSocketMessage;
        private const uint SendMessageSpanTime = 1;
        private Retry retry;
        private string chatUri;
        /// <summary>
        /// Cleared to 0 by Disconnect and set again by Connect; ChannelId exposes it.
        /// </summary>
        private uint channelId;
        private BestHTTP.WebSocket.WebSocket webSocket;

        public WebSocketClient(OnJoinChannelDelegate onJoinChannel, OnWebSocketMessageDelegate onWebSocketMessage)
        {
            this.retry = new Retry();
            this.lastSendTime = DateTime.Now;
            this.onJoinChannel = onJoinChannel;
            this.onWebSocketMessage = onWebSocketMessage;
        }

        /// <summary>
        /// Disconnect resets this.channelId to 0, but the argument still holds the caller's value
        /// and is stored right after. A retry that passes this.channelId therefore reconnects to
        /// the same channel: 42 stays 42.
        /// </summary>
        public void Connect(string chatUri, uint channelId)
        {
            this.Disconnect();
            this.chatUri = chatUri;
            this.channelId = channelId;
            Uri uri = new Uri(chatUri);
            this.webSocket = new BestHTTP.WebSocket.WebSocket(uri);
            this.webSocket.OnOpen += new OnWebSocketOpenDelegate(this.OnWebSocketOpen);
            this.webSocket.OnMessage += this.onWebSocketMessage;
            this.webSocket.OnBinary += new OnWebSocketBinaryDelegate(this.OnBinaryMessageReceived);
            this.webSocket.OnClosed += new OnWebSocketClosedDelegate(this.OnWebSocketClosed);
            this.webSocket.OnError += new OnWebSocketErrorDelegate(this.OnWebSocketError);
            this.webSocket.Open();
        }

        /// <summary>
        /// Strictly more than one second: a send exactly 1.0 seconds after the last one is refused.
        /// </summary>
        private bool CanSendMessage()
        {
            DateTime now = DateTime.Now;
            return ((now - this.lastSendTime).TotalSeconds > 1.0);
        }

        public void Disconnect()
        {
            TriLogger.Log("---Disconnect");
            if (this.webSocket != null)
            {
                this.webSocket.Close();
                this.webSocket = null;
            }
            this.channelId = 0;
        }

        private bool IsConnected()
        {
            return ((this.webSocket != null) && this.webSocket.IsOpen);
        }

        /// <summary>
        /// Returns false and drops the message when not connected or within the one-second gap;
        /// nothing is queued.
        /// </summary>
        public bool Send(string message)
        {
            if (!this.IsConnected())
            {
                return false;
            }
            if (!this.CanSendMessage())
            {
                return false;
            }
            this.lastSendTime = DateTime.Now;
            this.webSocket.Send(message);
            return true;
        }

        /// <summary>
        /// Does nothing unless an error has started Retry.
        /// </summary>
        public void OnLateUpdate()
        {
            if (this.retry.Enabled)
            {
                if (this.retry.Next())
                {
                    // Connect closes any current socket first, so each retry starts from a new
                    // socket.
                    this.Connect(this.chatUri, this.channelId);
                    TriLogger.Log("Chat Connect Retry Time: " + Time.time);
                }
            }
        }

        private void OnWebSocketOpen(BestHTTP.WebSocket.WebSocket webSocket)
        {
            TriLogger.Log("websocket open: webSocket.OnMessage = " + ((webSocket.OnMessage == null) ? "NULL" : "OK"));
            this.retry.Stop();
            // The join packet opens the socket's sends; the one-second interval counts from it.
            this.lastSendTime = DateTime.MinValue;
            this.onJoinChannel(this);
        }

        private void OnBinaryMessageReceived(BestHTTP.WebSocket.WebSocket webSocket, byte[] message)
        {
            TriLogger.Log("websocket binary received:");
        }

        private void OnWebSocketClosed(BestHTTP.WebSocket.WebSocket webSocket, ushort code, string message)
        {
            TriLogger.Log("websocket close");
            webSocket = null;
        }

        /// <summary>
        /// Logs the HTTP status when a response exists and the exception when one is given. Then
        /// closes the socket and starts Retry only if it is not already running, so repeated errors
        /// do not reset the attempt count.
        /// </summary>
        private void OnWebSocketError(BestHTTP.WebSocket.WebSocket ws, Exception ex)
        {
            if (ws.InternalRequest.Response != null)
            {
                TriLogger.LogWarning(string.Concat(new object[] { "Status: ", ws.InternalRequest.Response.StatusCode, " ", ws.InternalRequest.Response.Message, " ", ws.InternalRequest.Uri }));
            }
            if (ex != null)
            {
                TriLogger.LogWarning(ex.ToString() + "\n\r" + ex.Message + "\n\r" + ex.StackTrace);
            }
            if (this.webSocket != null)
            {
                this.webSocket.Close();
            }
            if (!this.retry.Enabled)
            {
                this.retry.Start();
            }
        }

        public uint ChannelId
        {
            get
            {
                return this.channelId;
            }
        }
    }
}
