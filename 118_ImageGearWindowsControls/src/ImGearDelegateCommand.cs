using System;
using System.Windows.Input;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// A command that runs a method of the control that owns it; whether it can run is asked
    /// again whenever the owner suggests it (its RequerySuggested event).
    /// </summary>
    public class ImGearDelegateCommand : ICommand
    {
        private readonly Action<object> execute;

        private readonly ImGearFunc<object, bool> canExecute;

        private readonly IImGearCommandManager owner;

        public ImGearDelegateCommand(Action<object> execute, ImGearFunc<object, bool> canExecute, IImGearCommandManager owner)
        {
            this.execute = execute;
            this.canExecute = canExecute;
            this.owner = owner;
        }

        public event EventHandler CanExecuteChanged
        {
            add { if (owner != null) owner.RequerySuggested += value; }
            remove { if (owner != null) owner.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                execute(parameter);
        }
    }
}
