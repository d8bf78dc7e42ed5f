/*
 * Provides a string comparer that ignores case and surrounding spaces, plus a small mutable holder
 * for two values.
 */
using System.Collections.Generic;

namespace KTVConsole2.Util
{
    public class CompareOnly: IEqualityComparer<string>
    {
        public int GetHashCode(string t)
        {
            // Hashes the same trimmed, upper-cased form that Equals compares, so " abc" and "ABC "
            // land together in sets and dictionaries.
            return t.Trim().ToUpper().GetHashCode();
        }

        public bool Equals(string x, string y)
        {
            return x.Trim().ToUpper() == y.Trim().ToUpper();
        }
    }

    public class Pair<T1, T2>
    {
        public T1 fst;
        public T2 snd;
        public Pair(T1 f, T2 s)
        {
            fst = f;
            snd = s;
        }
        public Pair()
        {
        }
    }
}
