using System;

namespace Vector.CaplIntrinsics
{
    /// <summary>
    /// Thrown when a value of the system environment cannot be parsed
    /// </summary>
    public class SysEnvParsingException : Exception
    {
        /// <summary>
        /// Raised by ComponentVersion when the version text is missing or malformed.
        /// </summary>
        public SysEnvParsingException(string message)
            : base(message)
        { }

        public SysEnvParsingException(string message, Exception inner)
            : base(message, inner)
        { }
    }
}
