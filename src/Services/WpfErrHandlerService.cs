/*
 * Turns error and exception reports into logging and user feedback, all through the shared
 * TErrHandler state. The XML entry points clear TErrHandler, load the XML into it, then branch on
 * its Type. The setter methods fill the same state directly. An error is written to the log with
 * whichever location fields are present, and only its message is shown to the user. An exception
 * is passed as a full detail block, together with its call stack, to the log message service.
 * HandleError and HandleException read whatever TErrHandler holds at that moment, so a load or a
 * set must come first.
 */
using System;
using System.Text;
using System.ComponentModel.Composition;
using Quest.Tuning.Common.Applications.Interfaces;
using Quest.Tuning.Common.Applications.Services;
using Quest.Tuning.Common.Business;
using Quest.Tuning.Common.Business.DebugLog;

namespace Quest.Tuning.Common.Presentation.Services
{
    /// <summary>
    /// MEF shares one instance per container, and both services arrive through the importing
    /// constructor.
    /// </summary>
    [Export(typeof(IWpfErrHandlerService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WpfErrHandlerService : IWpfErrHandlerService
    {
        readonly IShowMessageService FShowMessageService;
        readonly IWpfLogMessageService FWpfLogMessageService;

        [ImportingConstructor]
        public WpfErrHandlerService(IShowMessageService aShowMessageService,
                                IWpfLogMessageService aWpfLogMessageService)
        {
            FShowMessageService = aShowMessageService;
            FWpfLogMessageService = aWpfLogMessageService;
        }

        /// <summary>
        /// The exception check runs first and then the error check, and each one reloads the same
        /// XML into TErrHandler. The result is false when the XML is neither kind.
        /// </summary>
        public bool HandleErrorAndExceptionXML(string aXML, TProcessUpdateActivePage _ProcessUpdateActivePage)
        {
            if (HandleExceptionXML(aXML))
            {
                return true;
            }
            if (HandleErrorXML(aXML, _ProcessUpdateActivePage))
            {
                return true;
            } 
            return false;
        }

        /// <summary>
        /// Only for the Error type does the callback receive the raw XML, and it gets it before the
        /// error is logged and shown.
        /// </summary>
        public bool HandleErrorXML(string aXML, TProcessUpdateActivePage _ProcessUpdateActivePage)
        {
            TErrHandler.Clear();
            TErrHandler.LoadXML(aXML);
            if (TErrHandler.Type == TErrType.Error)
            {
                _ProcessUpdateActivePage(aXML);
                HandleError();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the error path, this one takes no page-update callback.
        /// </summary>
        public bool HandleExceptionXML(string aXML)
        {
            TErrHandler.Clear();
            TErrHandler.LoadXML(aXML);
            if (TErrHandler.Type == TErrType.Exception)
            {
                HandleException();
                return true;
            }
            return false;
        }

        /// <summary>
        /// When aHandle is false the error is only stored in TErrHandler, and a later HandleError
        /// call reports it.
        /// </summary>
        public void SetErrorMessage(string aClass, string aMethod, string aModule, string aMessage, bool aHandle)
        {
            TErrHandler.SetErrorMessage(aClass, aMethod, aModule, aMessage);
            if (aHandle)
            {
                HandleError();
            }
        }

        public void SetExceptionMessage(string aClass, string aMethod, string aModule, string aMessage, bool aHandle, string aCallStack)
        {
            TErrHandler.SetExceptionMessage(aClass, aMethod, aModule, aMessage, aCallStack);
            if (aHandle)
            {
                HandleException();
            }
        }

        /// <summary>
        /// This does nothing unless the stored Type is Error. Empty Class, Method, Module or
        /// Message lines are left out, so a report with only Message set gives two lines.
        /// </summary>
        public void HandleError()
        {
            if (TErrHandler.Type != TErrType.Error)
            {
                return;
            }
            
            StringBuilder lDetail = new StringBuilder();
            lDetail.AppendLine("Error happens at");
            if (TErrHandler.Class != "")
            {
                lDetail.AppendLine("Class  : " + TErrHandler.Class);
            }
            if (TErrHandler.Method != "")
            {
                lDetail.AppendLine("Method : " + TErrHandler.Method);
            }
            if (TErrHandler.Module != "")
            {
                lDetail.AppendLine("Module : " + TErrHandler.Module);
            }
            if (TErrHandler.Message != "")
            {
                lDetail.AppendLine("Message: " + TErrHandler.Message);
            }
            TBaseLogMessage.SendError(LogCategory.Exception, lDetail.ToString());
            // The user sees only the message, while the log keeps the location detail.
            FShowMessageService.ShowError(null, TErrHandler.Message);
        }

        /// <summary>
        /// Every field is written even when it is empty, and nothing is shown directly: the detail
        /// and call stack go to the log service instead.
        /// </summary>
        void HandleException()
        {
            if (TErrHandler.Type != TErrType.Exception)
            {
                return;
            }

            StringBuilder lDetail = new StringBuilder();
            lDetail.AppendLine("Exception happens at");
            lDetail.AppendLine("Class  : " + TErrHandler.Class);
            lDetail.AppendLine("Method : " + TErrHandler.Method);
            lDetail.AppendLine("Module : " + TErrHandler.Module);
            lDetail.AppendLine("Message: " + TErrHandler.Message);
            FWpfLogMessageService.HandleException(lDetail.ToString(), TErrHandler.CallStack);
        }
    }
}
