/*
 * Two integer flag constants, 1 and 2, each a distinct single bit.
 */
using System.Security.Cryptography;

namespace LuaInterface
{
    public static class ToLuaFlags {
        public const int INDEX_ERROR = 1;

        public const int USE_INT64 = 2;
    }
}
