// Stand-in for System.Activities, the Windows Workflow Foundation engine that CRM runs custom
// workflow activities in (not served for .NET). Only what the activities call, plus the invoker
// that the host uses to run one activity with its inputs and extensions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace System.Activities
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RequiredArgumentAttribute : Attribute
    {
    }

    public abstract class Argument
    {
        public TValue Get<TValue>(CodeActivityContext context)
        {
            var value = context.GetValue(this);
            return value == null ? default : (TValue)value;
        }
    }

    public sealed class InArgument<T> : Argument
    {
        public T Get(CodeActivityContext context)
        {
            return Get<T>(context);
        }
    }

    public sealed class OutArgument<T> : Argument
    {
        public void Set(CodeActivityContext context, T value)
        {
            context.SetValue(this, value);
        }
    }

    public sealed class CodeActivityContext
    {
        private readonly IList<object> extensions;
        private readonly Dictionary<Argument, object> values = new Dictionary<Argument, object>();

        internal CodeActivityContext(IList<object> extensions, Guid workflowInstanceId)
        {
            this.extensions = extensions;
            WorkflowInstanceId = workflowInstanceId;
            ActivityInstanceId = "1";
        }

        public string ActivityInstanceId { get; }

        public Guid WorkflowInstanceId { get; }

        public T GetExtension<T>() where T : class
        {
            return extensions.OfType<T>().FirstOrDefault();
        }

        internal object GetValue(Argument argument)
        {
            return values.TryGetValue(argument, out var value) ? value : null;
        }

        internal void SetValue(Argument argument, object value)
        {
            values[argument] = value;
        }
    }

    public abstract class CodeActivity
    {
        protected abstract void Execute(CodeActivityContext context);

        internal void Run(CodeActivityContext context)
        {
            Execute(context);
        }
    }

    /// <summary>Runs one activity with its inputs by property name and hands back its outputs, as WF's WorkflowInvoker.</summary>
    public sealed class WorkflowInvoker
    {
        private readonly CodeActivity activity;

        public WorkflowInvoker(CodeActivity activity)
        {
            this.activity = activity;
        }

        public IList<object> Extensions { get; } = new List<object>();

        public static IDictionary<string, object> Invoke(CodeActivity activity, IDictionary<string, object> inputs)
        {
            return new WorkflowInvoker(activity).Invoke(inputs);
        }

        public IDictionary<string, object> Invoke(IDictionary<string, object> inputs = null)
        {
            inputs = inputs ?? new Dictionary<string, object>();
            var context = new CodeActivityContext(Extensions, Guid.NewGuid());
            var arguments = activity.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => typeof(Argument).IsAssignableFrom(p.PropertyType)).ToList();
            foreach (var name in inputs.Keys.Where(n => arguments.All(p => p.Name != n)))
            {
                throw new ArgumentException("The activity has no argument named " + name);
            }
            foreach (var property in arguments)
            {
                var argument = (Argument)property.GetValue(activity) ?? (Argument)Activator.CreateInstance(property.PropertyType);
                property.SetValue(activity, argument);
                bool isIn = property.PropertyType.GetGenericTypeDefinition() == typeof(InArgument<>);
                // Input values are stored as given, with no check against the argument's type;
                // WF's WorkflowInvoker refuses a value of the wrong type with an ArgumentException
                // before running, while this stub only fails when Get casts it, or not at all if
                // the activity never reads it.
                if (isIn && inputs.TryGetValue(property.Name, out var value))
                {
                    context.SetValue(argument, value);
                }
                else if (isIn && property.GetCustomAttribute<RequiredArgumentAttribute>() != null)
                {
                    throw new ArgumentException("Required argument " + property.Name + " was not supplied.");
                }
            }
            activity.Run(context);
            var outputs = new Dictionary<string, object>();
            foreach (var property in arguments.Where(p => p.PropertyType.GetGenericTypeDefinition() == typeof(OutArgument<>)))
            {
                var argument = (Argument)property.GetValue(activity);
                var type = property.PropertyType.GetGenericArguments()[0];
                outputs[property.Name] = context.GetValue(argument) ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            }
            return outputs;
        }
    }
}
