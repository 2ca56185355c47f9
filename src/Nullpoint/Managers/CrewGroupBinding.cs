/*
 * Serializable holder for one selection group. It copies the given selectables into its own list
 * when constructed and hands out a fresh array copy on each read, so callers cannot change the
 * stored group.
 */
using RENNOTIA.Core;
using RENNOTIA.Nullpoint.SimpleSelect;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENNOTIA.Nullpoint.Managers
{
    [Serializable]
    public class CrewGroupBinding
    {
        private static readonly Notify Log = NotifyManager.GetInstance<CrewGroupBinding>();

        private List<Selectable> collection;

        public Selectable[] Collection
        {
            get { return collection.ToArray(); }
        }

        public CrewGroupBinding(Selectable[] selection)
        {
            this.collection = new List<Selectable>(selection);
        }
    }
}
