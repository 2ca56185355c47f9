using System;

namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// A value that command actions read and others watch: Updated is raised on every set.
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
                this.value = value;
                if (Updated != null)
                {
                    Updated(value);
                }
            }
        }
    }
}
