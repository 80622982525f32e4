// Stand-in for MonoMod's hook generator: HookEndpointManager.Add hands on to Harmony. A hook takes the
// original as a delegate, then the instance; a later hook on the same method wraps the earlier one.
// Only void instance methods are hooked, and only in the net10.0 build that the hosts run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
#if NET
using HarmonyLib;
#endif

namespace MonoMod.RuntimeDetour.HookGen
{
    public static class HookEndpointManager
    {
#if NET
        // Each hooked method's outermost call: the latest hook, which wraps the earlier ones and the original.
        private static readonly Dictionary<MethodBase, Action<object, object[]>> calls = new Dictionary<MethodBase, Action<object, object[]>>();

        // Set while the original body is being called, so that its prefix lets it run.
        [ThreadStatic]
        private static MethodBase callingOriginal;

        public static void Add(MethodBase method, Delegate hookDelegate)
        {
            if (!calls.TryGetValue(method, out Action<object, object[]> inner))
            {
                inner = (self, args) =>
                {
                    callingOriginal = method;
                    method.Invoke(self, args);
                };
                new Harmony("MonoMod.RuntimeDetour.HookGen").Patch(method, new HarmonyMethod(typeof(HookEndpointManager).GetMethod(nameof(Prefix), BindingFlags.NonPublic | BindingFlags.Static)));
            }
            calls[method] = Wrap(hookDelegate, inner);
        }

        private static bool Prefix(MethodBase __originalMethod, object __instance, object[] __args)
        {
            if (callingOriginal == __originalMethod)
            {
                callingOriginal = null;
                return true;
            }
            calls[__originalMethod](__instance, __args);
            return false;
        }

        // Gives the hook the inner call as a delegate of the type its first parameter asks for.
        private static Action<object, object[]> Wrap(Delegate hook, Action<object, object[]> inner)
        {
            Type origType = hook.GetType().GetMethod("Invoke").GetParameters()[0].ParameterType;
            ParameterExpression[] parameters = origType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Delegate orig = Expression.Lambda(origType,
                Expression.Invoke(Expression.Constant(inner),
                    Expression.Convert(parameters[0], typeof(object)),
                    Expression.NewArrayInit(typeof(object), parameters.Skip(1).Select(p => Expression.Convert(p, typeof(object))))),
                parameters).Compile();
            return (self, args) => hook.DynamicInvoke(new[] { orig, self }.Concat(args).ToArray());
        }
#else
        public static void Add(MethodBase method, Delegate hookDelegate) => throw new PlatformNotSupportedException();
#endif
    }
}
