/*
 * Declares a platform error log that can be read as one string and reset.
 */
namespace PriviLor.Interface
{
    public interface IErrorLogs
    {
        string GetError { get; }

        void ResetErrorLog();
    }
}
