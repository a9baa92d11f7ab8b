using System.Reflection;
using System.Windows.Forms;

namespace IXRIRIO.E33_Utils.Exception
{
    /// <summary>
    /// An error of the program itself; its text starts with the error number.
    /// </summary>
    public class GPException : System.Exception
    {
        public GPException(int code, string message)
            : base(code + ": " + message)
        {
        }

        public GPException(string message, System.Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>The exception itself when it is a GPException, else one that wraps it with the context.</summary>
        public static GPException CastException(System.Exception ex, string context)
        {
            GPException gpEx = ex as GPException;
            if (gpEx != null) return gpEx;
            return new GPException(context + ": " + ex.Message, ex);
        }
    }

    public static class Func
    {
        /// <summary>Throws a GPException with the code and text when the condition holds.</summary>
        public static void CHECK(bool failed, int code, string msg)
        {
            if (failed) throw new GPException(code, msg);
        }

        /// <summary>Disposes a dialog after it was shown modally.</summary>
        public static void CHECK_DISPOSE(Form f, MethodBase caller)
        {
            if (f != null && !f.IsDisposed) f.Dispose();
        }
    }
}
