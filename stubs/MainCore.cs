// Stand-in for the licence checker MainCore.CheckKey, whose code is not part of this project.
// It always refuses: no key is valid here, so a licence key is never stored.
using System;
using System.Collections.Generic;

namespace CALVARA.Library
{
    public static class MainCore
    {
        public static bool CheckKey(DateTime? experDate, DateTime createDate, List<string> keys, string domain)
        {
            return false;
        }
    }
}
