namespace RENNOTIA.Core.Lock
{
    /// <summary>
    /// Keeps a reference count of objects using a shared resource. The resource should contain an instance of
    /// ReferenceCount and use it to determine if the resource can be cleaned up.
    /// </summary>
    public class ReferenceCount
    {
        int _refCount = 0;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceCount"/> class.
        /// </summary>
        public ReferenceCount()
        {
            _refCount = 0;
        }
        
        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public int Count
        {
            get { return _refCount; }
        }
        
        /// <summary>
        /// Increment the reference counter.
        /// </summary>
        public void Increment()
        {
            ++_refCount;
        }
        
        /// <summary>
        /// Decrement the reference counter. 
        /// </summary>
        /// <remarks>
        /// Do not decrement past zero
        /// </remarks>
        public bool Decrement()
        {
			// The count never goes below zero. Extra calls leave it at 0.
			if (_refCount > 0)
			{
				--_refCount;
			}
            // Returns true whenever the count ends at zero, even if it was already zero. For
            // example, 1 -> 0 returns true, 2 -> 1 returns false, and 0 stays 0 and returns true.
            return (_refCount <= 0);
        }
            
        /// <summary>
        /// Convert the instance to string
        /// </summary>
        public override string ToString ()
        {
            return string.Format ("RefCount={0}", _refCount);
        }
    }
}
