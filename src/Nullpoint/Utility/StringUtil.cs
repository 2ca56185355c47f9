namespace RENNOTIA.Nullpoint.Utility
{
    public static class StringUtil
    {
        /// <summary>
        /// True when all of 'text' matches 'pattern', where '*' stands for any run of characters
        /// (also none) and '?' for exactly one; everything else matches itself, case included.
        /// </summary>
        public static bool MatchWildcardString(string pattern, string text)
        {
            int p = 0, t = 0;
            int starP = -1, starT = 0;
            while (t < text.Length)
            {
                if (p < pattern.Length && (pattern[p] == '?' || pattern[p] == text[t]))
                {
                    p++;
                    t++;
                }
                else if (p < pattern.Length && pattern[p] == '*')
                {
                    // Remember the star and first let it match nothing.
                    starP = p++;
                    starT = t;
                }
                else if (starP >= 0)
                {
                    // Backtrack: the last star takes one more character.
                    p = starP + 1;
                    t = ++starT;
                }
                else
                {
                    return false;
                }
            }

            while (p < pattern.Length && pattern[p] == '*')
            {
                p++;
            }
            return p == pattern.Length;
        }
    }
}
