using Quest.Tuning.Common.Business;

namespace Quest.Tuning.Common.Applications.Interfaces
{
    /// <summary>
    /// Reports errors to the user and exceptions to the log.
    /// </summary>
    public interface IWpfErrHandlerService
    {
        bool HandleErrorAndExceptionXML(string aXML, TProcessUpdateActivePage _ProcessUpdateActivePage);

        bool HandleErrorXML(string aXML, TProcessUpdateActivePage _ProcessUpdateActivePage);

        bool HandleExceptionXML(string aXML);

        void SetErrorMessage(string aClass, string aMethod, string aModule, string aMessage, bool aHandle);

        void SetExceptionMessage(string aClass, string aMethod, string aModule, string aMessage, bool aHandle, string aCallStack);

        void HandleError();
    }

    /// <summary>
    /// Shows messages to the user; the program that uses the library hands it in.
    /// </summary>
    public interface IShowMessageService
    {
        void ShowError(object aOwner, string aMessage);
    }

    /// <summary>
    /// Logs exceptions; the program that uses the library hands it in.
    /// </summary>
    public interface IWpfLogMessageService
    {
        void HandleException(string aDetail, string aCallStack);
    }
}
