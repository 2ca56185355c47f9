using System;
using System.Collections.Generic;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// A value that command actions read and others watch: Updated is raised when a set changes it.
    /// </summary>
    public class CommandActionPropertyMonitor<T>
    {
        private T value;

        public event Action<T> Updated;

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                if (Updated != null)
                {
                    Updated(value);
                }
            }
        }
    }
}
