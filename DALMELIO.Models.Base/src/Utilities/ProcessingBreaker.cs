/*
 * Counts nested pauses. Each PauseProcessing call returns a token that raises the count until it
 * is disposed, and Paused is true while the count is above zero. The optional process delegate
 * runs when disposing a token brings the count back to zero.
 */
using System;

namespace DALMELIO.Models.Base.Utilities
{
    public class ProcessingBreaker
    {
        private readonly Action _process;
        private int _count;

        public bool Paused => _count > 0;

        public IDisposable PauseProcessing() { return new Breaker(this); }

        public ProcessingBreaker() { }
        public ProcessingBreaker(Action process) { _process = process; }

        private class Breaker : IDisposable
        {
            private readonly ProcessingBreaker _breaker;
            public Breaker(ProcessingBreaker breaker)
            {
                _breaker = breaker;
                breaker._count++;
            }
            public void Dispose()
            {
                _breaker._count--;
                // Runs only when the count reaches zero, so disposing an inner token of a nested
                // pause does not trigger the delegate.
                if (!_breaker.Paused && _breaker._process != null)
                    _breaker._process();
            }
        }
    }
}
