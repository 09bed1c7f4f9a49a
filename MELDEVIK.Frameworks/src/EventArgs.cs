using System;

namespace MELDEVIK.Frameworks
{
    /// <summary>
    /// Event arguments carrying the one value they were made with.
    /// </summary>
    public class EventArgs<T> : EventArgs
    {
        private readonly T _value;

        public T Value
        {
            get { return _value; }
        }

        public EventArgs(T value)
        {
            _value = value;
        }
    }
}
