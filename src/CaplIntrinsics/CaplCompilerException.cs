using System;

namespace Vector.CaplIntrinsics
{
    /// <summary>
    /// CaplCompilerException
    /// </summary>
    /// <remarks>
    /// If this exception is thrown, it is unchecked, and should never cause a dialog box to be pop up,
    /// because the compiler should be able to handle the situation of wrongly defined __temporary test.
    /// </remarks>
    public class CaplCompilerException : Exception
    {
        /// <summary>
        /// Carries no message or inner exception; only the type tells the cause.
        /// </summary>
        public CaplCompilerException()
        {}
    }
}
