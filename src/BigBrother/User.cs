/*
 * Value type for one watched host; entry records creation time.
 */
using System;

namespace BigBrother
{
    struct User
    {
        public DateTime entry;
        public string Name;
        public string Hostname;
    }
}
