/*
 * Declares an interface requiring two parameterless void methods, OnPoolAwake and OnPoolSleep.
 */
namespace com.torvinex.utils
{
    public interface IInstancePoolable
    {
        void OnPoolAwake();
        void OnPoolSleep();
    }
}
