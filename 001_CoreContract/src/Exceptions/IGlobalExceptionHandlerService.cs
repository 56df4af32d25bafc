/*
 * Sets up exception handling for a WPF Application instance supplied by the caller.
 */
using System.Windows;

namespace Core.Contract.Exceptions
{
    public interface IGlobalExceptionHandlerService
    {
        void Setup(Application currentApplication);
    }
}
