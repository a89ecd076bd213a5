// Stand-in for the .NET Framework's System.Activities (Windows Workflow Foundation), which Mono does
// not have: the code activity, its context and arguments, and a WorkflowInvoker in place of the
// workflow runtime that runs a build's activities.
namespace System.Activities
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// An activity whose work is done by <see cref="Execute"/>.
    /// </summary>
    public abstract class CodeActivity
    {
        protected abstract void Execute(CodeActivityContext context);

        internal void Run(CodeActivityContext context)
        {
            Execute(context);
        }
    }

    /// <summary>
    /// What a running activity sees: the values of its arguments and the host's extensions.
    /// </summary>
    public sealed class CodeActivityContext
    {
        private readonly IEnumerable<object> extensions;

        internal CodeActivityContext(IEnumerable<object> extensions)
        {
            this.extensions = extensions;
        }

        /// <summary>
        /// An argument that was given no input reads as the default of its type.
        /// </summary>
        public T GetValue<T>(InArgument<T> argument)
        {
            return argument == null ? default(T) : argument.Value;
        }

        public T GetExtension<T>() where T : class
        {
            return extensions.OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>
    /// An input of an activity, holding the value the runtime passed in.
    /// </summary>
    public sealed class InArgument<T>
    {
        public InArgument(T value)
        {
            Value = value;
        }

        internal T Value { get; private set; }
    }

    /// <summary>
    /// Marks an argument that a run must be given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RequiredArgumentAttribute : Attribute
    {
    }

    /// <summary>
    /// Runs one activity to its end on the calling thread, as the workflow runtime does.
    /// </summary>
    public sealed class WorkflowInvoker
    {
        private readonly CodeActivity activity;

        public WorkflowInvoker(CodeActivity activity)
        {
            this.activity = activity;
            Extensions = new List<object>();
        }

        public List<object> Extensions { get; private set; }

        /// <summary>
        /// Sets each input on the activity's InArgument property of that name, then runs it.
        /// </summary>
        /// <exception cref="ArgumentException">A required argument has no input.</exception>
        public void Invoke(IDictionary<string, object> inputs)
        {
            foreach (var property in activity.GetType().GetProperties())
            {
                object value;
                if (inputs.TryGetValue(property.Name, out value))
                {
                    property.SetValue(activity, Activator.CreateInstance(property.PropertyType, value));
                }
                else if (property.IsDefined(typeof(RequiredArgumentAttribute), true))
                {
                    throw new ArgumentException("The required argument " + property.Name + " has no input.", "inputs");
                }
            }

            activity.Run(new CodeActivityContext(Extensions));
        }
    }
}
