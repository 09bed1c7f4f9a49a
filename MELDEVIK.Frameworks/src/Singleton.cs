using System;

namespace MELDEVIK.Frameworks
{
    /// <summary>
    /// One instance per type, made once through the type's private constructor.
    /// </summary>
    public static class Singleton<T> where T : class
    {
        private static readonly Lazy<T> _instance =
            new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));

        public static T Instance
        {
            get { return _instance.Value; }
        }
    }
}
