/*
 * Declares an exception type that can only be created without a message or inner exception.
 */
using System;

namespace Vector.CaplIntrinsics
{
    public class CriticalUnmanagedException : Exception
    {
        /// <summary>
        /// This is the only constructor, so the base Exception supplies the default message.
        /// </summary>
        public CriticalUnmanagedException()
        { }
    }
}
