/*
 * Paces retries: after Start, Next grants an attempt once 10 seconds have passed since the last
 * one, at most five times.
 */
namespace LANRIVEX.Task
{
    using UnityEngine;

    internal class Retry
    {
        private bool retry;
        private int retryCount;
        private const byte RETRY_INTERVAL = 10;
        private const byte RETRY_MAX = 5;
        private float startTime;

        /// <summary>
        /// If started at t=3, Next first returns true at t=13 and then every 10 seconds up to t=53,
        /// then false until Start resets the count.
        /// </summary>
        public bool Next()
        {
            if ((Time.time - this.startTime) < RETRY_INTERVAL)
            {
                return false;
            }
            if (this.retryCount >= RETRY_MAX)
            {
                return false;
            }
            this.retryCount++;
            this.startTime = Time.time;
            return true;
        }

        public void Start()
        {
            this.retry = true;
            this.retryCount = 0;
            this.startTime = Time.time;
        }

        public void Stop()
        {
            this.retry = false;
        }

        public bool Enabled
        {
            get
            {
                return this.retry;
            }
        }
    }
}
