namespace ixroza.Applications.Installer.ViewModels.Event
{
    /// <summary>
    /// Provides the base class for all events.
    /// </summary>
    internal class BaseEvent
    {
        /// <summary>
        /// Gets the application context.
        /// </summary>
        /// <value>The application context.</value>
        internal IApplicationContext Context { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseEvent" /> class.
        /// </summary>
        /// <param name="context">The application context.</param>
        public BaseEvent(IApplicationContext context)
        {
            // Every derived event shares this context and reads its state through it.
            this.Context = context;
        }
    }
}
