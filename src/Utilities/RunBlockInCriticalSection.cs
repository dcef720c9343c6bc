using System;


namespace Vector.Utilities
{
    /// <summary>
    /// This class provides a way to (temporarily) lock whatever object is being protected.
    /// </summary>
    /// <example>
    /// public static MyClass myInstance = null;
    /// using (new RunBlockInCriticalSection(myInstance))
    /// {
    ///   // Here goes the protected code
    /// }
    /// </example>
    public class RunBlockInCriticalSection : IDisposable
    {
        /// <summary>
        /// Enters the monitor when constructed and leaves it in Dispose. Use it only in a using
        /// block so the exit runs on the same thread even when an exception is thrown.
        /// </summary>
        public RunBlockInCriticalSection(object protectedObject)
        {
            this.protectedObject = protectedObject;
            System.Threading.Monitor.Enter(this.protectedObject); // lock for mutex
        }

        public void Dispose()
        {
            // Calling Dispose twice, or from another thread, makes Monitor.Exit throw
            // SynchronizationLockException.
            System.Threading.Monitor.Exit(protectedObject); // unlock mutex
        }

        private object protectedObject;
    }
}
