/*
 * Builds a context from a string map by passing each key and value to SetContext; a null map sets
 * nothing.
 */
using System.Collections.Generic;
using MineRo.Utility;

namespace MineRo.Classes
{
    public class Context : Ctx
    {
        public Context(IDictionary<string, string> ctxMap)
        {
            if (ctxMap == null)
                return;
            foreach (KeyValuePair<string, string> entry in ctxMap)
                SetContext(entry.Key, entry.Value);
        }
    }
}
