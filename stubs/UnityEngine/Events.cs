// Stand-in for the engine's UnityEngine.Events: events that call the persistent listeners a prefab
// wires to them, with the event's arguments or the listener's one fixed argument.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        internal List<(GameObject target, string method, JToken argument)> calls = new List<(GameObject, string, JToken)>();

        protected void InvokeCalls(params object[] args)
        {
            foreach (var (target, method, argument) in calls.ToArray())
            {
                var component = target.components.FirstOrDefault(c => c.GetType().GetMethod(method) != null);
                var methodInfo = component.GetType().GetMethod(method);
                methodInfo.Invoke(component, argument == null ? args : new[] { argument.ToObject(methodInfo.GetParameters()[0].ParameterType) });
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokeCalls();
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokeCalls(arg0, arg1);
        }
    }
}
