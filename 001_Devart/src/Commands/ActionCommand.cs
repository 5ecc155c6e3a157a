/*
 * Wraps a parameterless delegate as a command: Execute runs the base Execute, then calls the
 * delegate, ignoring the parameter.
 */
using System;

namespace Commands
{
    internal class ActionCommand : Vh4qBGb27ohM3pE4nQ.Command2
    {
        private Action action;

        public ActionCommand(Action action)
        {
            this.action = action;
        }

        public override void Execute(object parameter)
        {
            base.Execute(parameter);
            action();
        }
    }
}
