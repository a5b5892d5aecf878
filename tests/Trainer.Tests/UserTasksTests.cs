/*
 * Checks that TasksContext logs user actions into its current task only between Start and Stop.
 */
using System.Linq;
using Trainer.UserTasksEngine;
using Trainer.UserTasksEngine.AmbientContext;
using Xunit;

namespace Trainer.Tests
{
    public sealed class UserTasksTests
    {
        private const string Item = "Form1.Valve 1";

        [Fact]
        public void ActionsAreLoggedOnlyWhileTaskRuns()
        {
            TasksContext context = TasksContext.Instance;
            context.Start();
            UserTask task = context.CurrentTask;
            task.TimeSeconds = 42;
            context.AddUserAction(Item, UserActionItem.InitAction.ApplyMessage("V1", "Задвижка", "Закрыта"));
            context.AddUserAction(Item, UserActionItem.DefaultAction.ApplyMessage("V1", "Задвижка", "Открыть"));
            // A null action is ignored; only the two real actions are logged.
            context.AddUserAction(Item, null);

            context.Stop();
            // Logged after Stop, so it must not reach the task.
            context.AddUserAction(Item, UserActionItem.DefaultAction.ApplyMessage("V1", "Задвижка", "Закрыть"));

            Assert.Null(context.CurrentTask);
            Assert.Equal(new[] { true, false }, task.Actions.Select(e => e.IsInit));
            UserActionItem action = task.Actions[1];
            // Each action takes the task's time in seconds at the moment it was added, here 42.
            Assert.Equal((Item, "Открыть", 42), (action.ItemFullName, action.Message, action.TaskTimeSeconds));
        }
    }
}
