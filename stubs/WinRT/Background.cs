// Stand-in for the Windows Runtime's Windows.ApplicationModel.Background, which exists only on
// Windows. It also stands in for the system: on a network address change, and when
// SystemTrigger.Signal is called, each registered task whose trigger has that type and whose
// conditions hold now is created from its entry point name, run, and its Completed raised.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Windows.Networking.Connectivity;

namespace Windows.ApplicationModel.Background
{
    public enum SystemTriggerType
    {
        NetworkStateChange
    }

    public enum SystemConditionType
    {
        InternetAvailable,
        InternetNotAvailable
    }

    public interface IBackgroundTaskInstance
    {
    }

    public interface IBackgroundTask
    {
        void Run(IBackgroundTaskInstance taskInstance);
    }

    public sealed class BackgroundTaskCompletedEventArgs : EventArgs
    {
    }

    public delegate void BackgroundTaskCompletedEventHandler(BackgroundTaskRegistration sender, BackgroundTaskCompletedEventArgs args);

    public interface IBackgroundTaskRegistration
    {
        string Name { get; }

        event BackgroundTaskCompletedEventHandler Completed;

        void Unregister(bool cancelTask);
    }

    public sealed class SystemTrigger
    {
        public SystemTrigger(SystemTriggerType triggerType, bool oneShot)
        {
            TriggerType = triggerType;
        }

        public SystemTriggerType TriggerType { get; }

        /// <summary>
        /// Makes the system react as to an event of this type.
        /// </summary>
        public static void Signal(SystemTriggerType triggerType)
        {
            foreach (BackgroundTaskRegistration registration in BackgroundTaskRegistration.Registered.Values)
            {
                registration.RunIfDue(triggerType);
            }
        }
    }

    public sealed class SystemCondition
    {
        public SystemCondition(SystemConditionType conditionType)
        {
            ConditionType = conditionType;
        }

        public SystemConditionType ConditionType { get; }

        internal bool Holds()
        {
            bool online = NetworkInformation.GetInternetConnectionProfile() != null;
            return ConditionType == SystemConditionType.InternetAvailable ? online : !online;
        }
    }

    public sealed class BackgroundTaskBuilder
    {
        private readonly List<SystemCondition> conditions = new List<SystemCondition>();
        private SystemTrigger trigger;

        public string Name { get; set; }

        public string TaskEntryPoint { get; set; }

        public void SetTrigger(SystemTrigger trigger)
        {
            this.trigger = trigger;
        }

        public void AddCondition(SystemCondition condition)
        {
            conditions.Add(condition);
        }

        public BackgroundTaskRegistration Register()
        {
            var registration = new BackgroundTaskRegistration(Name, TaskEntryPoint, trigger, conditions.ToArray());
            BackgroundTaskRegistration.Registered[registration.TaskId] = registration;
            return registration;
        }
    }

    public sealed class BackgroundTaskRegistration : IBackgroundTaskRegistration
    {
        internal static readonly ConcurrentDictionary<Guid, BackgroundTaskRegistration> Registered =
            new ConcurrentDictionary<Guid, BackgroundTaskRegistration>();

        private readonly string entryPoint;
        private readonly SystemTrigger trigger;
        private readonly SystemCondition[] conditions;

        static BackgroundTaskRegistration()
        {
            NetworkChange.NetworkAddressChanged += (sender, e) => SystemTrigger.Signal(SystemTriggerType.NetworkStateChange);
        }

        internal BackgroundTaskRegistration(string name, string entryPoint, SystemTrigger trigger, SystemCondition[] conditions)
        {
            Name = name;
            this.entryPoint = entryPoint;
            this.trigger = trigger;
            this.conditions = conditions;
        }

        /// <summary>
        /// A snapshot of the registered tasks.
        /// </summary>
        public static IReadOnlyDictionary<Guid, IBackgroundTaskRegistration> AllTasks
        {
            get { return Registered.ToDictionary(item => item.Key, item => (IBackgroundTaskRegistration)item.Value); }
        }

        public Guid TaskId { get; } = Guid.NewGuid();

        public string Name { get; }

        public event BackgroundTaskCompletedEventHandler Completed;

        public void Unregister(bool cancelTask)
        {
            Registered.TryRemove(TaskId, out _);
        }

        internal void RunIfDue(SystemTriggerType triggerType)
        {
            if (trigger.TriggerType != triggerType || !conditions.All(condition => condition.Holds()))
            {
                return;
            }
            Type taskType = AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(entryPoint))
                .First(type => type != null);
            ((IBackgroundTask)Activator.CreateInstance(taskType)).Run(null);
            Completed?.Invoke(this, new BackgroundTaskCompletedEventArgs());
        }
    }
}
