using Quest.Tuning.Common.Business;
using Quest.Tuning.Common.Business.DebugLog;
using System.Reflection;
using System;

namespace Quest.Tuning.Common.Presentation
{
    /// <summary>
    /// Binds to a named event of another object by reflection, so that raising that event opens
    /// context help for HelpTopicID.
    /// </summary>
    internal class HelpExecuterEventActuator : IDisposable
    {
        private IHelpExecuter FHelpExecuter;
        private string FHelpTopicID;       
        private bool disposed = false;

        public string EventName { get; private set; }

        public IHelpExecuter HelpExecuter
        {
            get { return FHelpExecuter; }
            set { FHelpExecuter = value; }
        }

        public string HelpTopicID
        {
            get { return FHelpTopicID; }

            set { FHelpTopicID = value; }
        }

        public object Owner { get; private set; }

        public EventInfo Event { get; private set; }

        public Delegate EventHandler { get; private set; }

        /// <summary>
        /// Binds the helper method to the named event of the supplied object.
        /// </summary>
        /// <param name="aOwner">The object containing the event</param>
        /// <param name="aEventName">Name of the event</param>
        public void BindEvent(object aOwner, string aEventName)
        {
            this.EventName = aEventName;
            this.Owner = aOwner;
            // Failures such as an unknown event name or an incompatible handler type are logged.
            // Event and EventHandler then stay unset, so Dispose detaches nothing.
            try
            {
                // Obtain the EventInfo for our event
                EventInfo aRequestedEvent = aOwner.GetType().GetEvent(this.EventName);

                // Obtain a reference to the private event-handler called EventProxy
                MethodInfo aMethodInfo = GetType().GetMethod("EventProxy", BindingFlags.NonPublic | BindingFlags.Instance);

                // Create our event-handler delegate with EventProxy as the callback
                Delegate aEventHandler = Delegate.CreateDelegate(aRequestedEvent.EventHandlerType, this, aMethodInfo);

                // In case we're already bound, remove our event-handler to be safe
                aRequestedEvent.RemoveEventHandler(aOwner, aEventHandler);

                // Attach out delegate to the event so it is raised any time the event is raised
                aRequestedEvent.AddEventHandler(aOwner, aEventHandler);

                // These are assigned only after the handler is attached, so Dispose removes only a
                // handler that was really added.
                this.Event = aRequestedEvent;
                this.EventHandler = aEventHandler;
            }
            catch (Exception exc)
            {
                TBaseLogMessage.SendException(LogCategory.Exception, exc);
            }
        }

        /// <summary>
        /// The (object, EventArgs) signature lets the same proxy bind to any event whose arguments
        /// derive from EventArgs.
        /// </summary>
        private void EventProxy(object o, EventArgs e)
        {
            // These exceptions are thrown inside the event raise and reach whatever code raised
            // the owner's event.
            if (this.HelpExecuter == null)
            {
                throw new InvalidOperationException("HelpExecuter cannot be null");
            }

            if (this.CanNavigateToHelpTopic())
            {
                this.NavigateToHelpTopic();
            }
        }

        /// <summary>
        /// Help opens only when an owner is bound and a help file path is available; otherwise the
        /// event is silently ignored.
        /// </summary>
        private Boolean CanNavigateToHelpTopic()
        {
            if (this.Owner != null)
            {
                String aFile = this.HelpExecuter.GetHelpFilePath();
                if (!string.IsNullOrEmpty(aFile))
                {
                    return true;
                }
            }

            return false;
        }

        private void NavigateToHelpTopic()
        {
            if (string.IsNullOrWhiteSpace(this.HelpTopicID))
            {
                throw new InvalidOperationException("HelpTopicID cannot be null or empty");
            }

            this.HelpExecuter.ShowContextHelp(this.HelpExecuter.GetHelpFilePath(), this.HelpTopicID);
        }

        /// <summary>
        /// Detaching drops the owner's reference to this instance. A second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                if (this.Event != null)
                {
                    this.Event.RemoveEventHandler(this.Owner, this.EventHandler);
                }

                this.disposed = true;
            }
        }            
    }
}
