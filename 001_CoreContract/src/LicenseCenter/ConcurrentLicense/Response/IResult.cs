/*
 * Defines result shapes: a success flag with messages, and a typed variant that adds Data.
 */
using System.Collections.Generic;

namespace Core.Contract.LicenseCenter.ConcurrentLicense.Response
{
    public interface IResultBase
    {
        List<string> Messages { get; set; }

        bool Succeeded { get; set; }
    }

    /// <summary>
    /// T is covariant (out), so an IResult&lt;string&gt; can be used where an IResult&lt;object&gt;
    /// is expected; Data has a getter only.
    /// </summary>
    public interface IResult<out T> : IResultBase
    {
        T Data { get; }
    }
}
