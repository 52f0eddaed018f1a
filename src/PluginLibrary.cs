using System;

namespace PluginLibrary
{
    /// <summary>
    /// Method to call when a callback is requested. Returns an int.
    /// </summary>
    /// <param name="CallbackType">Class of callback being requested.</param>
    /// <param name="CallbackParameter">Parameter used in the callback. Type depends on CallbackType.</param>
    public delegate int ApplicationCallbackDelegate( ApplicationCallbackFunction CallbackType, object CallbackParameter );

    /// <summary>
    /// Types of application callbacks.
    /// </summary>
    public enum ApplicationCallbackFunction
    {
        /// <summary>
        /// Numbers are set explicitly, so reordering or adding members leaves existing callback
        /// values unchanged.
        /// </summary>
        RegisterMenu = 4,
        RegistryRead = 5,
        RegistryWrite = 6,
        Types = 7,
    }

    public class RegistryRead : Registry
    {
        /// <summary>
        /// Fallback value carried with the read request.
        /// </summary>
        public string DefaultValue;
    }
}
