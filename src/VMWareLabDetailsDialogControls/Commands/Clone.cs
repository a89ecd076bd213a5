namespace VMWareLabWorkflowsDataContracts.VMWareLabDetailsDialogControls.Commands
{
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Runtime.Serialization;
    using System.Reflection;

    /// <summary>
    /// Utility class to clone deeply serializable objects within a class.
    /// </summary>
    public static class ObjectCloner
    {
        /// <summary>
        /// Clones a serializable object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static T Clone<T>(T source)
        {
            // The check is on the static type T, not the runtime type, so a serializable base type
            // can still hold a non-serializable object that fails inside Serialize.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            IFormatter formatter = new BinaryFormatter();
            using (Stream stream = new MemoryStream())
            {
                // Serialization happens before the binder is set; the binder only affects type
                // lookup during Deserialize.
                formatter.Serialize(stream, source);
                formatter.Binder = new ThisAssemblyDeserializationBinder();
                // The stream must be rewound to the start, otherwise Deserialize reads from the
                // end and fails.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
    }

    sealed class ThisAssemblyDeserializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Although we are versioning the assembly, we are just building against it. We don't actually care about
            // the version of the data our current assembly is trying to deserialize. Therefore, we compute
            // a new typeName that includes our current version of the assembly instead.
            Type resolvedType = null;
            // The type is resolved against the currently loaded assembly first, so data written by
            // a different version of this assembly still binds to the current types.
            string executingAssemblyName = Assembly.GetExecutingAssembly().FullName;
            resolvedType = Type.GetType(String.Format("{0}, {1}" , typeName, executingAssemblyName));
            // The type could not be found in the current assembly, so fall back to the original assembly name.
            if (resolvedType == null)
            {
                // Returns null when neither name resolves, leaving the formatter to handle the
                // missing type.
                resolvedType = Type.GetType(String.Format("{0}, {1}" , typeName, assemblyName));
            }
            return resolvedType;
        }
    }
}
