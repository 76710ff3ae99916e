/*
 * Semaphore contract: Acquire, optionally bounded by a TimeSpan timeout, paired with Release.
 */
using System;

namespace UserPlugsBase.IPC
{
    public interface ISemaphore
    {
        void Acquire();

        void Acquire(TimeSpan timeout);

        void Release();
    }
}
