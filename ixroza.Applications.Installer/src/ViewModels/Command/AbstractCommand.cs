/*
 * Base for the wizard commands. Each subclass supplies Execute and CanExecute, and the constructor
 * wraps them in a Prism DelegateCommand exposed as UICommand, next to the shared application
 * context and wizard views.
 */
using Prism.Commands;

namespace ixroza.Applications.Installer.ViewModels.Command
{
    internal abstract class AbstractCommand
    {
        internal DelegateCommand UICommand { get; set; }
        internal IApplicationContext Context { get; set; }
        internal IApplicationViews ApplicationViews { get; set; }

        public AbstractCommand(IApplicationContext context, IApplicationViews applicationViews)
        {
            UICommand = new DelegateCommand(Execute, CanExecute);
            Context = context;
            ApplicationViews = applicationViews;
        }

        internal abstract void Execute();
        internal abstract bool CanExecute();
    }
}
