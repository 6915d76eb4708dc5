using System;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// A delegate that does not keep its target alive: once the target is collected, Invoke reports the
    /// delegate dead instead of calling it. Static methods are always alive.
    /// </summary>
    public class WeakDelegate
    {
        private readonly WeakReference _target;
        private readonly MethodInfo _method;

        public WeakDelegate(Delegate action)
        {
            _method = action.Method;
            _target = action.Target == null ? null : new WeakReference(action.Target);
        }

        /// <summary>Calls the method with args; isAlive is false (and nothing is called) when the target is gone.</summary>
        public object Invoke(ref bool isAlive, params object[] args)
        {
            var target = _target?.Target;
            isAlive = _target == null || target != null;
            return isAlive ? _method.Invoke(target, args) : null;
        }
    }
}
