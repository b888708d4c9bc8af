/*
 * Declares a platform service that dials a phone number given as text.
 */
namespace PriviLor.Interface
{
    public interface IDialer
    {
        void Dial(string number);
    }
}
