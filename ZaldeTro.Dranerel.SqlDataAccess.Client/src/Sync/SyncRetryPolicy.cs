/*
 * Computes when a failed operation should be retried: the delay doubles with each attempt from a
 * base, is capped at a maximum, and gets a random number of extra whole seconds. The constructor
 * rejects a non-positive base, a cap below the base and negative jitter.
 */
using System;

namespace ZaldeTro.Dranerel.SqlDataAccess.Client.Sync
{
    public class SyncRetryPolicy
    {
        private readonly int _baseDelaySeconds;
        private readonly int _maxDelaySeconds;
        private readonly int _jitterSeconds;
        private readonly Random _random;

        public SyncRetryPolicy(int baseDelaySeconds = 2, int maxDelaySeconds = 900, int jitterSeconds = 3)
        {
            if (baseDelaySeconds <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(baseDelaySeconds));
            }

            if (maxDelaySeconds < baseDelaySeconds)
            {
                throw new ArgumentOutOfRangeException(nameof(maxDelaySeconds));
            }

            if (jitterSeconds < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(jitterSeconds));
            }

            _baseDelaySeconds = baseDelaySeconds;
            _maxDelaySeconds = maxDelaySeconds;
            _jitterSeconds = jitterSeconds;
            _random = new Random();
        }

        public DateTime ComputeNextAttempt(int attemptCount, DateTime? from = null)
        {
            if (attemptCount < 0)
            {
                // A negative attempt count is treated as the first attempt, giving the base delay.
                attemptCount = 0;
            }

            // Base 2 and attempt 3 give 2 × 2³ = 16 seconds, while attempt 9 gives 1024 and is
            // capped at 900. Math.Min runs on the double before the int cast, so very large
            // attempt counts still land on the cap.
            var exponential = (int)Math.Min(_baseDelaySeconds * Math.Pow(2, attemptCount), _maxDelaySeconds);
            // Random.Next excludes its upper bound, so adding 1 makes the default jitter range 0
            // to 3 seconds inclusive.
            var jitter = _jitterSeconds == 0 ? 0 : _random.Next(0, _jitterSeconds + 1);
            // Without from, the delay is counted from the local clock's current time.
            var next = from ?? DateTime.Now;
            return next.AddSeconds(exponential + jitter);
        }
    }
}
