using System;

namespace ImageGear.Windows.Controls
{
    /// <summary>
    /// A command of the page view's context menu: the view's delegate command.
    /// </summary>
    internal class PageViewCommand : ImGearDelegateCommand
    {
        public PageViewCommand(Action<object> execute, ImGearFunc<object, bool> canExecute, IImGearCommandManager owner)
            : base(execute, canExecute, owner)
        {
        }
    }
}
