// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction) (Unity is not on this machine); only what the game's scripts and layouts use.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        class Call
        {
            public Object target;
            public string method, argument;
        }

        readonly List<Call> persistent = new List<Call>();
        readonly List<Delegate> runtime = new List<Delegate>();

        public void AddPersistentListener(Object target, string methodName, string argument)
        {
            persistent.Add(new Call { target = target, method = methodName, argument = argument });
        }

        protected void AddDelegate(Delegate d)
        {
            runtime.Add(d);
        }

        internal UnityEventBase CloneRemapped(Func<Object, Object> remap)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Call c in persistent)
            {
                e.persistent.Add(new Call { target = remap(c.target), method = c.method, argument = c.argument });
            }
            return e;
        }

        protected Delegate[] Prepare(object[] args)
        {
            Delegate[] snapshot = runtime.Count == 0 ? Array.Empty<Delegate>() : runtime.ToArray();
            foreach (Call c in persistent.ToArray())
            {
                if (c.target != null)
                {
                    InvokePersistent(c, args);
                }
            }
            return snapshot;
        }

        protected static bool Alive(Delegate d)
        {
            return !(d.Target is Object o) || o != null;
        }

        /// <summary>
        /// With a stored argument, this takes only a one-parameter method or property setter of
        /// that name whose parameter type the string converts to: string, int, float, bool or a
        /// defined enum name. Without one, it takes an overload whose parameters fit the event's
        /// arguments, or else the first parameterless one. Unity instead binds by the listener mode
        /// and argument type saved with the call, and also accepts Object arguments, which this
        /// stub cannot pass.
        /// </summary>
        static void InvokePersistent(Call c, object[] args)
        {
            MethodInfo chosen = null;
            object[] pass = null;
            foreach (MethodInfo m in c.target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.Name != c.method && m.Name != "set_" + c.method)
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                if (c.argument != null)
                {
                    if (ps.Length == 1 && TryConvert(c.argument, ps[0].ParameterType, out object v))
                    {
                        chosen = m;
                        pass = new[] { v };
                        break;
                    }
                }
                else if (ps.Length == args.Length && args.Length > 0 && Fits(ps, args))
                {
                    chosen = m;
                    pass = args;
                    break;
                }
                else if (ps.Length == 0 && chosen == null)
                {
                    chosen = m;
                    pass = Array.Empty<object>();
                }
            }
            // When no method matches, this throws out of Prepare, so neither the later persistent
            // calls nor any runtime listener runs for that Invoke. Unity skips such a persistent
            // call instead.
            if (chosen == null)
            {
                throw new MissingMethodException(c.target.GetType().Name, c.method);
            }
            try
            {
                chosen.Invoke(c.target, pass);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            for (int i = 0; i < ps.Length; i++)
            {
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        static bool TryConvert(string s, Type t, out object v)
        {
            v = null;
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            if (t == typeof(string))
            {
                v = s;
            }
            else if (t == typeof(int) && int.TryParse(s, System.Globalization.NumberStyles.Integer, inv, out int i))
            {
                v = i;
            }
            else if (t == typeof(float) && float.TryParse(s, System.Globalization.NumberStyles.Float, inv, out float f))
            {
                v = f;
            }
            else if (t == typeof(bool) && bool.TryParse(s, out bool b))
            {
                v = b;
            }
            else if (t.IsEnum && Enum.IsDefined(t, s))
            {
                v = Enum.Parse(t, s);
            }
            return v != null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }

        public void Invoke()
        {
            foreach (Delegate d in Prepare(Array.Empty<object>()))
            {
                if (Alive(d)) ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Prepare(new object[] { arg0 }))
            {
                if (Alive(d)) ((UnityAction<T0>)d)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Prepare(new object[] { arg0, arg1 }))
            {
                if (Alive(d)) ((UnityAction<T0, T1>)d)(arg0, arg1);
            }
        }
    }
}
