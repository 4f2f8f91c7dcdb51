using Windows.ApplicationModel.Background;

namespace Com.ZalnoVel.Common
{
    public static class BackgroundTaskHelper
    {
        /// <summary>
        /// Returns the registration named taskName, registering the task first when none exists.
        /// </summary>
        public static IBackgroundTaskRegistration RegisterBackgroundTask(string taskName, string taskEntryPoint,
            SystemTrigger trigger, SystemCondition condition)
        {
            foreach (var task in BackgroundTaskRegistration.AllTasks.Values)
            {
                if (task.Name == taskName)
                {
                    return task;
                }
            }

            var builder = new BackgroundTaskBuilder();
            builder.Name = taskName;
            builder.TaskEntryPoint = taskEntryPoint;
            builder.SetTrigger(trigger);
            if (condition != null)
            {
                builder.AddCondition(condition);
            }
            return builder.Register();
        }

        public static void UnregisterBackgroundTasks(string taskName)
        {
            foreach (var task in BackgroundTaskRegistration.AllTasks.Values)
            {
                if (task.Name == taskName)
                {
                    task.Unregister(true);
                }
            }
        }
    }
}
