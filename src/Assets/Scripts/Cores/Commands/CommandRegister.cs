/*
 * Maps command types to lists of callbacks. AddCallback appends a callback under T. Execute walks
 * from the command's runtime type up to, but not including, Command, and calls each type's
 * callbacks. RemoveCallbackAll drops every registration.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Cores.Commands
{
    public static class CommandRegister
    {
        private static readonly Dictionary<Type, List<CommandCallback>> _callbacks = new Dictionary<Type, List<CommandCallback>>();

        public static void AddCallback<T>(CommandCallback callback) where T : Command
        {
            List<CommandCallback> list;
            if (!_callbacks.TryGetValue(typeof(T), out list))
            {
                list = new List<CommandCallback>();
                _callbacks[typeof(T)] = list;
            }
            // There is no duplicate check, so the same callback added twice runs twice.
            list.Add(callback);
        }

        public static void RemoveCallbackAll()
        {
            _callbacks.Clear();
        }

        /// <summary>
        /// Calls the callbacks registered for the command's type and for each of its base types.
        /// </summary>
        internal static void Execute(Command command)
        {
            // For a command of type B that derives from A, which derives from Command, B's
            // callbacks run first and then A's. Callbacks registered under Command itself are
            // never reached.
            for (Type type = command.GetType(); type != typeof(Command); type = type.BaseType)
            {
                List<CommandCallback> list;
                if (_callbacks.TryGetValue(type, out list))
                {
                    foreach (CommandCallback callback in list.ToArray())
                        callback(command);
                }
            }
        }
    }
}
