/*
 * Declares an empty class holding no state, with only a parameterless constructor.
 */
using System.Collections.Concurrent;

namespace TORTEZA.DDReader
{
    class Common
    {
        public Common()
        {
        }
    }
}
