/*
 * Declares static members that do no work: every string-returning method, including the one taking
 * a value, returns null, and both void methods return at once. The native class beside them has no
 * members.
 */
namespace DevToDev
{
    public class MacOSHelperNative
    {
    }

    public class MacOSHelper
    {
        public static string dtd_g()
        {
            return null;
        }

        public static string dtd_o()
        {
            return null;
        }

        public static string dtd_p()
        {
            return null;
        }

        public static string dtd_a()
        {
            return null;
        }

        public static string dtd_e()
        {
            return null;
        }

        public static string dtd_f()
        {
            return null;
        }

        public static string dtd_d()
        {
            return null;
        }

        public static void dtd_z()
        {
        }

        /// <summary>
        /// The argument is ignored, so callers get null whatever they pass.
        /// </summary>
        public static string dtd_i(string value)
        {
            return null;
        }

        public static void dtd_j(string value)
        {
        }
    }
}
